/*
 * Sends login requests to a web service and keeps the outcome in static fields for the rest of the
 * game. Each login method builds a request object, and Post serializes it to JSON, posts it with
 * the header token and passes the reply text to a method-specific reader. On success that reader
 * records rez or rezFB and the remember-me data, and Post then turns the result into
 * AuthentificationEventArgs for the caller's callback. A single instance survives scene loads, and
 * LogOut clears the stored session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DataFetcher : MonoBehaviour
{
    public static DataFetcher Instance;

    public static bool GuestMode;
    public static bool fbLogin;
    /// <summary>
    /// Password and token logins set this and also set fbLogin to false; LogOut clears it.
    /// </summary>
    public static WCF.AuthenticateResultRootObject rez;
    public static WCF.AuthenticateWithFacebookIdResultRootObject rezFB;

    /// <summary>
    /// Post fills either result, with the LogonData of an authenticated reply, or error; exception
    /// is set when parsing threw or when a silent request failed.
    /// </summary>
    public class AuthentificationEventArgs : EventArgs
    {
        public string error;
        public Exception exception;
        public WCF.LogonData result;
    }

    /// <summary>
    /// Marks a failed silent (token) login, so the callback can tell it apart from a login the user
    /// started.
    /// </summary>
    public class LoginFailedSilentException : Exception
    {
        public LoginFailedSilentException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// JsonUtility serializes these fields by name, so the names are the JSON keys the service
    /// receives.
    /// </summary>
    [Serializable]
    class AuthenticateRequest
    {
        public string email;
        public string password;
        public bool rememberMe;
    }

    [Serializable]
    class AuthenticateWithTokenRequest
    {
        public string userUid;
        public string token;
    }

    [Serializable]
    class AuthenticateWithFacebookIdRequest
    {
        public string facebookId;
        public bool rememberMe;
    }

    void Awake()
    {
        // The first instance becomes Instance and survives scene loads; any later copy destroys
        // itself and returns before the rename.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        transform.name = "DataFetcher";
    }

    public static bool CheckEmail(string email)
    {
        // The @ must be present and not first: "a@b" passes, while "@b" and "ab" fail; nothing
        // after the @ is checked.
        return !string.IsNullOrEmpty(email) && email.IndexOf('@') > 0;
    }

    public void Login(string email, string password, bool rememberMe, EventHandler<AuthentificationEventArgs> callback)
    {
        AuthenticateRequest request = new AuthenticateRequest();
        request.email = email;
        request.password = password;
        request.rememberMe = rememberMe;

        // Not silent, so a failure comes back without LoginFailedSilentException. The reader runs
        // inside Post, and rez and the remembered token are stored only when the reply is
        // authenticated.
        StartCoroutine(Post("Authenticate", request, false, callback, text =>
        {
            WCF.AuthenticateResultRootObject answer = WCF.AuthenticateResultRootObject.CreateFromJSON(text);
            WCF.AuthenticateResult result = answer.AuthenticateResult;

            if (result != null && result.Authenticated)
            {
                rez = answer;
                fbLogin = false;
                Remember(result, rememberMe);
            }
            return result;
        }));
    }

    public void Login(string userUid, string token, EventHandler<AuthentificationEventArgs> callback)
    {
        AuthenticateWithTokenRequest request = new AuthenticateWithTokenRequest();
        request.userUid = userUid;
        request.token = token;

        // Silent, and it makes no Remember call, so a failed attempt leaves the stored Key and UID
        // as they were.
        StartCoroutine(Post("AuthenticateWithToken", request, true, callback, text =>
        {
            WCF.AuthenticateResult result = WCF.AuthenticateWithTokenResultRootObject.CreateFromJSON(text).AuthenticateWithTokenResult;

            if (result != null && result.Authenticated)
            {
                // Wrapped in an AuthenticateResultRootObject so rez has the same shape after a
                // password or a token login.
                rez = new WCF.AuthenticateResultRootObject();
                rez.AuthenticateResult = result;
                fbLogin = false;
            }
            return result;
        }));
    }

    public void FacebookBBMLogin(string facebookUserId, bool rememberMe, EventHandler<AuthentificationEventArgs> callback)
    {
        AuthenticateWithFacebookIdRequest request = new AuthenticateWithFacebookIdRequest();
        request.facebookId = facebookUserId;
        request.rememberMe = rememberMe;

        StartCoroutine(Post("AuthenticateWithFacebookId", request, false, callback, text =>
        {
            WCF.AuthenticateWithFacebookIdResultRootObject answer = WCF.AuthenticateWithFacebookIdResultRootObject.CreateFromJSON(text);
            WCF.AuthenticateResult result = answer.AuthenticateWithFacebookIdResult;

            if (result != null && result.Authenticated)
            {
                rezFB = answer;
                fbLogin = true;

                // Only this login writes autoLogin; the password login leaves it untouched.
                if (rememberMe)
                    PlayerPrefs.SetString("autoLogin", "true");
                else
                    PlayerPrefs.DeleteKey("autoLogin");

                Remember(result, rememberMe);
            }
            return result;
        }));
    }

    public void LogOut()
    {
        rez = null;
        rezFB = null;
        fbLogin = false;

        // Also deletes autoLogin and email, which Remember never writes, and saves at once.
        PlayerPrefs.DeleteKey("Key");
        PlayerPrefs.DeleteKey("UID");
        PlayerPrefs.DeleteKey("date");
        PlayerPrefs.DeleteKey("autoLogin");
        PlayerPrefs.DeleteKey("email");
        PlayerPrefs.Save();
    }

    void Remember(WCF.AuthenticateResult result, bool rememberMe)
    {
        // Stores only when remember-me was asked for and the reply carries a token. Otherwise it
        // removes any earlier Key, UID and date, so a new login without remember-me does not keep
        // an older session.
        if (rememberMe && result.RememberMe != null && !string.IsNullOrEmpty(result.RememberMe.Token))
        {
            EncryptedPlayerPrefs.instance.SetString("Key", result.RememberMe.Token);
            EncryptedPlayerPrefs.instance.SetString("UID", result.LogonData.UserUid);
            // The expiry is kept as DateTime ticks in plain text.
            PlayerPrefs.SetString("date", result.RememberMe.expiresOn.Ticks.ToString());
        }
        else
        {
            PlayerPrefs.DeleteKey("Key");
            PlayerPrefs.DeleteKey("UID");
            PlayerPrefs.DeleteKey("date");
        }
        PlayerPrefs.Save();
    }

    IEnumerator Post(string method, object body, bool silent, EventHandler<AuthentificationEventArgs> callback, Func<string, WCF.AuthenticateResult> read)
    {
        // ZenvirixCMS.Instance must exist before any login starts, or this line throws.
        string link = ZenvirixCMS.Instance.developmentBuild ? Constants.DEVLink : Constants.APILink;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("token", Constants.HeaderToken);
        headers.Add("Content-Type", "application/json");

        WWW www = new WWW(link + method, Encoding.UTF8.GetBytes(JsonUtility.ToJson(body)), headers);
        // Waits here until the request finishes; the login method returns to its caller at this
        // point.
        yield return www;

        AuthentificationEventArgs args = new AuthentificationEventArgs();

        // A transport error skips parsing, so the reader and its side effects do not run.
        if (!string.IsNullOrEmpty(www.error))
        {
            args.error = www.error;
        }
        else
        {
            try
            {
                WCF.AuthenticateResult result = read(www.text);

                // A reply that parses but is not authenticated reports the shared
                // GlobalVariables.loginError.
                if (result != null && result.Authenticated)
                    args.result = result.LogonData;
                else
                    args.error = GlobalVariables.loginError;
            }
            catch (Exception e)
            {
                args.error = GlobalVariables.loginError;
                args.exception = e;
            }
        }

        www.Dispose();

        // Only failures get the silent exception, and it replaces any parse exception stored
        // above.
        if (silent && !string.IsNullOrEmpty(args.error))
            args.exception = new LoginFailedSilentException(args.error);

        // Runs for every finished request, after the WWW has been disposed.
        callback(this, args);
    }
}
