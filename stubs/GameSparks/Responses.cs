// Stand-in for the GameSparks client responses: an answer of the in-process backend read through GSData.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        internal JsonObject data = new JsonObject();

        public bool HasErrors { get { return data["error"] != null; } }
        public GSData Errors { get { return Wrap("error"); } }
        public GSData ScriptData { get { return Wrap("scriptData"); } }

        protected GSData Wrap(string key) { return data[key] is JsonObject o ? new GSData(o) : null; }
        protected string Text(string key) { return new GSData(data).GetString(key); }
    }

    public class AuthenticationResponse : GSResponse
    {
        public string UserId { get { return Text("userId"); } }
        public string DisplayName { get { return Text("displayName"); } }
    }

    public class LogEventResponse : GSResponse { }

    public class ChangeUserDetailsResponse : GSResponse { }

    public class BuyVirtualGoodResponse : GSResponse { }

    public class LeaderboardDataResponse : GSResponse
    {
        public List<GSData> Data { get { return new GSData(data).GetGSDataList("data") ?? new List<GSData>(); } }
    }
}
