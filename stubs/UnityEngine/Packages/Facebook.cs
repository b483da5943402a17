// Stand-in for the Facebook SDK for Unity, written for this project: Init succeeds at once (its callback
// comes on the next frame, as the SDK's comes after Init returns), and a login
// signs in as the user id in the environment variable FACEBOOK_USER_ID, or is cancelled when it is unset.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
            LastRefresh = lastRefresh;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public string UserId { get; private set; }
        public DateTime? LastRefresh { get; private set; }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        private const string UserIdVariable = "FACEBOOK_USER_ID";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
            // The SDK answers once it is set up, not inside Init: on the next frame.
            if (onInitComplete != null)
            {
                Engine.nextFrame.Add((Engine.frame, () => onInitComplete()));
            }
        }

        public static void ActivateApp()
        {
            // Only logs, whereas the SDK also sends an app activation event.
            Debug.Log("[Facebook] ActivateApp");
        }

        // Each login stands for a whole new session: a cancelled one leaves no one logged in.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var granted = new List<string>(permissions ?? new string[0]);
            string userId = Environment.GetEnvironmentVariable(UserIdVariable);
            var result = new LoginResult();

            if (string.IsNullOrEmpty(userId))
            {
                AccessToken.CurrentAccessToken = null;
                result.Cancelled = true;
                result.ResultDictionary = new Dictionary<string, object> { { "cancelled", true } };
                Debug.Log("[Facebook] LogInWithReadPermissions(" + string.Join(", ", granted) + "): cancelled");
            }
            else
            {
                var token = new AccessToken("standin-token-" + userId, userId, DateTime.Now.AddDays(60), granted, DateTime.Now);
                AccessToken.CurrentAccessToken = token;
                result.AccessToken = token;
                // Every requested permission is granted and none is declined; in the SDK the
                // person can decline some.
                result.ResultDictionary = new Dictionary<string, object>
                {
                    { "user_id", userId },
                    { "access_token", token.TokenString },
                    { "granted_permissions", string.Join(",", granted) },
                    { "declined_permissions", string.Empty }
                };
                Debug.Log("[Facebook] LogInWithReadPermissions(" + string.Join(", ", granted) + "): logged in as " + userId);
            }

            result.RawResult = JsonConvert.SerializeObject(result.ResultDictionary);
            if (callback != null)
            {
                // The callback runs before this method returns, whereas the SDK calls it only
                // after its login dialog closes.
                callback(result);
            }
        }
    }
}
