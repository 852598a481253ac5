// Stand-in for the GameSparks client requests: each request is sent to the in-process backend and answered on the next frame.
using System;
using System.Text.Json.Nodes;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public abstract class GSRequest<TResponse> where TResponse : GSResponse, new()
    {
        internal readonly JsonObject body = new JsonObject();

        protected GSRequest(string type) { body["@class"] = type; }

        public void Send(Action<TResponse> callback)
        {
            GS.Send(body, answer => callback?.Invoke(new TResponse { data = answer }));
        }
    }

    public class DeviceAuthenticationRequest : GSRequest<AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest") { }
        public DeviceAuthenticationRequest SetDeviceId(string deviceId) { body["deviceId"] = deviceId; return this; }
    }

    public class FacebookConnectRequest : GSRequest<AuthenticationResponse>
    {
        public FacebookConnectRequest() : base("FacebookConnectRequest") { }
        public FacebookConnectRequest SetAccessToken(string accessToken) { body["accessToken"] = accessToken; return this; }
    }

    public class ChangeUserDetailsRequest : GSRequest<ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest") { }
        public ChangeUserDetailsRequest SetDisplayName(string displayName) { body["displayName"] = displayName; return this; }
    }

    public class LogEventRequest : GSRequest<LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest") { }
        public LogEventRequest SetEventKey(string eventKey) { body["eventKey"] = eventKey; return this; }
        public LogEventRequest SetEventAttribute(string key, string value) { body[key] = value; return this; }
        public LogEventRequest SetEventAttribute(string key, long value) { body[key] = value; return this; }
    }

    public class LeaderboardDataRequest : GSRequest<LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base("LeaderboardDataRequest") { }
        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { body["leaderboardShortCode"] = shortCode; return this; }
        public LeaderboardDataRequest SetEntryCount(long count) { body["entryCount"] = count; return this; }
        // When the player ranks below the first entries, the answer also carries the player's own entry.
        public LeaderboardDataRequest SetIncludePlayer(bool includePlayer) { body["includePlayer"] = includePlayer; return this; }
    }

    public class GooglePlayBuyGoodsRequest : GSRequest<BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest() : base("GooglePlayBuyGoodsRequest") { }
        public GooglePlayBuyGoodsRequest SetSignature(string signature) { body["signature"] = signature; return this; }
        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) { body["signedData"] = signedData; return this; }
    }

    public class IOSBuyGoodsRequest : GSRequest<BuyVirtualGoodResponse>
    {
        public IOSBuyGoodsRequest() : base("IOSBuyGoodsRequest") { }
        public IOSBuyGoodsRequest SetReceipt(string receipt) { body["receipt"] = receipt; return this; }
    }
}
