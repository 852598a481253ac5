// Stand-in for the Facebook SDK (sign-in): a local test account whose id and first name are settings logs in;
// an empty id makes every login come back cancelled. Facebook.MiniJSON is handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public static AccessToken CurrentAccessToken { get; private set; }
        internal static void LogIn(string userId) { CurrentAccessToken = userId == null ? null : new AccessToken { UserId = userId, TokenString = "test-token-" + userId }; }
    }

    public static class FB
    {
        public static string TestUserId = "100000000000001";
        public static string TestUserFirstName = "Tester";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Engine.Post(() => onInitComplete?.Invoke());
        }

        public static void ActivateApp() { Engine.Print("[facebook] app activated"); }

        /// <summary>
        /// The permissions are ignored, unlike the Facebook SDK, which asks the user for them; here
        /// the test id alone decides the login, with no dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            bool hasAccount = IsInitialized && !string.IsNullOrEmpty(TestUserId);
            if (hasAccount) AccessToken.LogIn(TestUserId);
            Engine.Print("[facebook] login " + (hasAccount ? "as " + TestUserFirstName : "cancelled"));
            Engine.Post(() => callback(new Result { Cancelled = !hasAccount, Error = IsInitialized ? null : "Facebook is not initialized", RawResult = hasAccount ? "{}" : null }));
        }

        /// <summary>
        /// The method is ignored and only the start of the query is read, unlike the SDK, which
        /// sends the request to the Graph API. "/me" gives the test id and first name, and any
        /// other query gives a blank 128 by 128 texture.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (!IsLoggedIn) result.Error = "No access token";
            else if (query.StartsWith("/me")) result.RawResult = JsonSerializer.Serialize(new Dictionary<string, string> { ["id"] = TestUserId, ["first_name"] = TestUserFirstName });
            else
            {
                result.Texture = new Texture2D(128, 128) { name = "picture" };
                result.RawResult = "picture";
            }
            Engine.Post(() => callback(result));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Engine.Print("[analytics] facebook " + logEvent + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
        }

        /// <summary>
        /// Nothing is shared and the title and description are ignored, whereas the SDK opens a
        /// share dialog.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "") { Engine.Print("[facebook] share " + contentURL); }

        public static void LogOut() { AccessToken.LogIn(null); }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null) { Engine.Print("[facebook] invite " + appLinkUrl); }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return Convert(JsonDocument.Parse(json).RootElement); }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
