/*
 * Runs the login scene against a local JerseyServer on the port of Constants.DEVLink, keeping
 * every request line in a StringWriter so tests can count POSTs per endpoint. The tests cover
 * password, token and Facebook logins, the email check, the remember-me checkbox and what it
 * leaves in PlayerPrefs and EncryptedPlayerPrefs, expiry, logout and guest mode. Restart reloads
 * the game and runs a frame so the login scene has read any remembered login before assertions.
 * DesignerRanOnce comes first in tests that check stored values across starts, since the
 * designer's first run clears PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MelmeTix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 3: logging in through the login scene (LoginSceneScript, DataFetcher, DataManager,
// EncryptedPlayerPrefs, Crypto) against the web-service stand-in.
public class LoginTests
{
    /// <summary>
    /// The server must listen on the port the game's DEVLink requests go to.
    /// </summary>
    static readonly int Port = new Uri(Constants.DEVLink).Port;

    // A session whose server's requests are kept (its log), so a test can tell which were sent.
    static Session Start(StringWriter requests)
    {
        var s = new Session();
        // The server keeps its data in the session's "server" folder; a later server on another
        // folder starts again from the same seed.
        s.server = JerseyServer.Server.Start(Port, Path.Combine(s.dir, "server"), requests);
        return s;
    }

    // The designer's first run per versionData clears PlayerPrefs (DataManagerJersey.Start): run it once.
    static void DesignerRanOnce(Session s)
    {
        s.Cmd("Login ContinueAsGuest");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the guest's designer");
        // The restart happens after the clear, so logins made from here keep what they store.
        Restart(s);
    }

    // A new start of the game; the login scene's Start runs on its first frame.
    static void Restart(Session s)
    {
        s.Restart();
        EngineHost.Frame();
    }

    static void LogIn(Session s, string email, string password)
    {
        // The fields are filled as values and LoginRegular is pressed; callers then wait in the
        // designer.
        s.Cmd("Email = " + email, "Password = " + password, "Login LoginRegular");
        InDesigner(s);
    }

    static void InDesigner(Session s)
    {
        // The scene switch comes first, then MAIN, so callers can read the designer's UI right
        // away.
        s.Until(() => SceneManager.GetActiveScene().name == "designer", "the designer scene");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
    }

    static bool Shown(string name)
    {
        // activeInHierarchy is false when the object or any parent is inactive.
        return Session.Find(name).activeInHierarchy;
    }

    static string LoginFailedText()
    {
        // The failed-login text is read by reflection from LanguageManager's static field, public
        // or not, so the popup is compared with whatever the current language set.
        return (string)typeof(GameManager).Assembly.GetType("LanguageManager")
            .GetField("loginFailedText", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
    }

    static void Tap(Session s)
    {
        // A press and release with a 0.1 s wait after each, so the popup sees a whole tap.
        EngineHost.SetMouseButton(0, true);
        s.Wait(0.1f);
        EngineHost.SetMouseButton(0, false);
        s.Wait(0.1f);
    }

    static int Requests(StringWriter requests, string endpoint)
    {
        // Counts log lines with "POST /" + endpoint + " "; the trailing space keeps "Authenticate"
        // from also counting "AuthenticateWithToken" or "AuthenticateWithFacebookId".
        return requests.ToString().Split('\n').Count(l => l.Contains("POST /" + endpoint + " "));
    }

    static void AssertLoginFailedPopup()
    {
        Assert.True(Shown("ErrorPopUp"));
        Assert.True(Session.Get<Menu>("ErrorPopUp").IsOpen);
        Assert.Equal(LoginFailedText(), Session.Get<Text>("Message").text);
        Assert.True(Shown("EmailError"));
        // A failed login leaves the popup open with the email error, hides the wait indicator and
        // stays in the login scene.
        Assert.False(Shown("Wait"));
        Assert.Equal("login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASeededUserReachesTheDesignerWithTheTeamNameAndTheTokenBalance()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            // Remember-me starts switched on.
            Assert.True(Session.Get<Image>("CheckMark").enabled);
            LogIn(s, "bob@example.com", "bob123");

            Assert.False(DataFetcher.GuestMode);
            Assert.False(DataFetcher.fbLogin);
            Assert.Equal("7d0c5e6a-0002-4a51-9a40-5eed00000002", DataFetcher.rez.AuthenticateResult.LogonData.UserUid);
            Assert.True(DataManager.Instance.dataReady);
            // "Mountain Lions" cut to 12 characters and upper-cased.
            Assert.Equal("MOUNTAIN LIO", Session.Get<TextMeshProUGUI>("TeamNameLabel").text);
            Assert.Equal("MOUNTAIN LIO", Session.Get<InputField>("TeamNameInput").text);
            Assert.True(Shown("TokenButton"));
            // The seeded user's token balance is shown with a sprite and a plus sign.
            Assert.Equal("300 <sprite=0> +", Session.Get<TextMeshProUGUI>("TokenText").text);
            Assert.Equal(1, Requests(requests, "Authenticate"));
            s.NoErrors();
        }
    }

    [Fact]
    public void AWrongPasswordShowsTheLoginFailedPopupAndTheEmailError()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            s.Cmd("Email = alice@example.com", "Password = wrong", "Login LoginRegular");
            s.Until(() => Shown("ErrorPopUp"), "the error popup");
            AssertLoginFailedPopup();
            // A failed login leaves the result empty.
            Assert.Null(DataFetcher.rez);

            // A tap closes the popup; the right password then logs in.
            Tap(s);
            Assert.False(Session.Get<Menu>("ErrorPopUp").IsOpen);
            LogIn(s, "alice@example.com", "alice123");
            Assert.Equal("HARBOR HAWKS", Session.Get<TextMeshProUGUI>("TeamNameLabel").text);
            s.NoErrors();
        }
    }

    [Fact]
    public void AnEmailWithoutAtOrAnEmptyOneShowsTheEmailErrorAndSendsNoRequest()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            foreach (var email in new[] { "alice.example.com", "" })
            {
                s.Cmd("Email = " + email, "Password = alice123", "Login LoginRegular");
                // The wait gives any request time to be sent before the log is checked.
                s.Wait(0.5f);
                Assert.True(Shown("EmailError"), email);
                Assert.False(Shown("ErrorPopUp"));
                Assert.False(Shown("Wait"));
                // TurnOffError hides the error before the next email is tried.
                s.Cmd("Login TurnOffError");
                Assert.False(Shown("EmailError"));
            }
            // Neither a missing "@" nor an empty email reaches the server.
            Assert.Equal("", requests.ToString());
            Assert.Equal("login", SceneManager.GetActiveScene().name);
            s.NoErrors();
        }
    }

    [Fact]
    public void RememberMeFillsTheStarsAtTheNextStartAndLoginRegularLogsInByToken()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            // Running the designer once first keeps its PlayerPrefs clear from wiping the
            // remembered login.
            DesignerRanOnce(s);
            LogIn(s, "alice@example.com", "alice123");
            string token = DataFetcher.rez.AuthenticateResult.RememberMe.Token;
            Assert.False(string.IsNullOrEmpty(token));

            Restart(s);
            // Key and UID are kept encrypted, the expiry's ticks plain.
            Assert.NotEqual(token, PlayerPrefs.GetString("Key"));
            Assert.Equal(token, EncryptedPlayerPrefs.instance.GetString("Key"));
            Assert.Equal("7d0c5e6a-0001-4a51-9a40-5eed00000001", EncryptedPlayerPrefs.instance.GetString("UID"));
            // "date" holds plain DateTime ticks set about 30 days ahead; more than 29 days from
            // now is accepted.
            Assert.True(new DateTime(long.Parse(PlayerPrefs.GetString("date"))) > DateTime.Now.AddDays(29));
            Assert.Equal("alice@example.com", Session.Get<InputField>("Email").text);
            // Stars stand in the password field in place of the real password.
            Assert.Equal("*****", Session.Get<InputField>("Password").text);

            s.Cmd("Login LoginRegular");
            InDesigner(s);
            Assert.Equal(1, Requests(requests, "AuthenticateWithToken"));
            // The token login makes one AuthenticateWithToken request, and the single Authenticate
            // is still the first login's.
            Assert.Equal(1, Requests(requests, "Authenticate"));
            Assert.Equal(500, DataFetcher.rez.AuthenticateResult.LogonData.TokenBalance);
            Assert.Equal("HARBOR HAWKS", Session.Get<TextMeshProUGUI>("TeamNameLabel").text);
            s.NoErrors();
        }
    }

    [Fact]
    public void AnUnknownTokenClearsThePasswordFieldWithoutAPopup()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            LogIn(s, "alice@example.com", "alice123");

            // The service no longer knows the token: a fresh data folder of the same seed.
            s.server.Stop();
            s.server = JerseyServer.Server.Start(Port, Path.Combine(s.dir, "server2"), requests);
            Restart(s);
            Assert.Equal("*****", Session.Get<InputField>("Password").text);

            s.Cmd("Login LoginRegular");
            // Waits until the token request has been answered and the wait indicator is gone.
            s.Until(() => Requests(requests, "AuthenticateWithToken") == 1 && !Shown("Wait"), "the token login's answer");
            // A rejected token only empties the password field: no popup, no email error and no
            // scene change.
            Assert.Equal("", Session.Get<InputField>("Password").text);
            Assert.False(Shown("ErrorPopUp"));
            Assert.False(Shown("EmailError"));
            Assert.Equal("login", SceneManager.GetActiveScene().name);

            // The next tap logs in with the typed password.
            LogIn(s, "alice@example.com", "alice123");
            // The password login is the second Authenticate of the test.
            Assert.Equal(2, Requests(requests, "Authenticate"));
            s.NoErrors();
        }
    }

    [Fact]
    public void AnExpiredRememberedLoginIsForgottenAtTheStart()
    {
        using (var s = new Session())
        {
            PlayerPrefs.SetString("Key", "stale");
            PlayerPrefs.SetString("UID", "stale");
            // Raw values with an expiry one minute in the past.
            PlayerPrefs.SetString("date", DateTime.Now.AddMinutes(-1).Ticks.ToString());
            PlayerPrefs.Save();
            Restart(s);

            Assert.Equal("", Session.Get<InputField>("Password").text);
            // An expired login is removed at the start instead of filling the fields.
            Assert.False(PlayerPrefs.HasKey("Key"));
            Assert.False(PlayerPrefs.HasKey("UID"));
            s.NoErrors();
        }
    }

    [Fact]
    public void WithTheCheckBoxOffNothingIsRemembered()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            // The checkbox is switched off before logging in.
            s.Cmd("Login OnClickCheckBox");
            Assert.False(Session.Get<Image>("CheckMark").enabled);
            LogIn(s, "alice@example.com", "alice123");

            // With the checkbox off the service returns no remember-me token and nothing is
            // stored, not even the email.
            Assert.Null(DataFetcher.rez.AuthenticateResult.RememberMe.Token);
            Assert.False(PlayerPrefs.HasKey("Key"));
            Assert.False(PlayerPrefs.HasKey("email"));
            Restart(s);
            Assert.Equal("", Session.Get<InputField>("Email").text);
            Assert.Equal("", Session.Get<InputField>("Password").text);
            s.NoErrors();
        }
    }

    [Fact]
    public void FacebookLogsInTheSeededUserAndIsRememberedForTheNextStart()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            // The Facebook login reads this id; it is the seeded user's, as the email checked
            // below shows.
            Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "100000000000002");
            s.Cmd("Login LoginWithFacebook");
            InDesigner(s);

            Assert.True(DataFetcher.fbLogin);
            Assert.Equal("bob@example.com", DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.Email);
            Assert.Equal("MOUNTAIN LIO", Session.Get<TextMeshProUGUI>("TeamNameLabel").text);
            Assert.Equal("300 <sprite=0> +", Session.Get<TextMeshProUGUI>("TokenText").text);
            // A Facebook login stores "autoLogin" for the next start.
            Assert.Equal("true", PlayerPrefs.GetString("autoLogin"));

            // The next start signs in by itself once the Facebook SDK has initialised.
            Restart(s);
            InDesigner(s);
            // The automatic start made the second AuthenticateWithFacebookId request.
            Assert.Equal(2, Requests(requests, "AuthenticateWithFacebookId"));
            Assert.True(DataFetcher.fbLogin);
            s.NoErrors();
        }
    }

    [Fact]
    public void FacebookWithoutAUserShowsTheLoginError()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            s.Cmd("Login LoginWithFacebook");
            s.Until(() => Shown("ErrorPopUp"), "the error popup");
            AssertLoginFailedPopup();
            Assert.False(DataFetcher.fbLogin);
            // Without a Facebook user nothing is sent to the server.
            Assert.Equal("", requests.ToString());

            // A Facebook id the service does not know fails the same way, after asking it.
            Tap(s);
            Assert.False(Session.Get<Menu>("ErrorPopUp").IsOpen);
            Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "100000000000999");
            s.Cmd("Login LoginWithFacebook");
            // An id the service does not know is sent and answered, then fails as above.
            s.Until(() => Requests(requests, "AuthenticateWithFacebookId") == 1 && !Shown("Wait"), "the service's answer");
            AssertLoginFailedPopup();
            Assert.Null(DataFetcher.rezFB);
            s.NoErrors();
        }
    }

    [Fact]
    public void WithoutTheServiceTheLoginPassesOnTheNetworkErrorAndTheSceneShowsTheLoginError()
    {
        using (var s = new Session())
        {
            DataFetcher.AuthentificationEventArgs answer = null;
            // The first true argument is the remember-me flag; the callback gets the error text
            // and a null result.
            DataFetcher.Instance.Login("alice@example.com", "alice123", true, (o, a) => answer = a);
            s.Until(() => answer != null, "the answer");
            // With no server listening the answer's error contains errorNoHost.
            Assert.Contains(GlobalVariables.errorNoHost, answer.error);
            Assert.Null(answer.result);

            // LoginFinished shows any failure but the silent one as a failed login.
            s.Cmd("Email = alice@example.com", "Password = alice123", "Login LoginRegular");
            s.Until(() => Shown("ErrorPopUp"), "the error popup");
            AssertLoginFailedPopup();
            s.NoErrors();
        }
    }

    [Fact]
    public void TheLoginSceneStartsAndAGuestReachesTheDesignerWithoutTokens()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            Assert.Equal("login", SceneManager.GetActiveScene().name);
            foreach (var name in new[] { "LanguageManager", "DataFetcher", "DataManager" })
            {
                // These objects already exist in the login scene.
                Assert.NotNull(GameObject.Find(name));
            }
            Assert.NotNull(EncryptedPlayerPrefs.instance);

            s.Cmd("Login ContinueAsGuest");
            InDesigner(s);
            Assert.True(DataFetcher.GuestMode);
            Assert.Null(DataFetcher.rez);
            Assert.False(Shown("TokenButton"));
            // A guest has no login result, no token button and sends no requests.
            Assert.Equal("", requests.ToString());
            s.NoErrors();
        }
    }

    // Editing a field (TurnOffError) hides the field errors and drops the remembered token.
    [Fact]
    public void TypingAnotherUsersLoginOverARememberedOneSignsInAsThatUser()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            LogIn(s, "alice@example.com", "alice123");
            Restart(s);
            Assert.Equal("*****", Session.Get<InputField>("Password").text);

            // An email without "@" shows the error at once; changing the field hides it.
            s.Cmd("Email = bob", "Login LoginRegular");
            Assert.True(Shown("EmailError"));
            s.Cmd("Email = bob@example.com");
            Assert.False(Shown("EmailError"));
            s.Cmd("Password = bob123", "Login LoginRegular");
            InDesigner(s);
            Assert.Equal("bob@example.com", DataFetcher.rez.AuthenticateResult.LogonData.Email);
            // Editing the field dropped the token, so no token login is attempted and the new
            // user's UID replaces the old one.
            Assert.Equal(0, Requests(requests, "AuthenticateWithToken"));
            Assert.Equal("7d0c5e6a-0002-4a51-9a40-5eed00000002", EncryptedPlayerPrefs.instance.GetString("UID"));
            s.NoErrors();
        }
    }

    [Fact]
    public void ALoginWithTheCheckBoxOffForgetsTheRememberedOne()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            LogIn(s, "alice@example.com", "alice123");
            Restart(s);
            // The checkbox is turned off on the remembered start before logging in as another
            // user.
            s.Cmd("Login OnClickCheckBox");
            LogIn(s, "bob@example.com", "bob123");
            foreach (var key in new[] { "Key", "UID", "date" })
            {
                // The earlier login's key, UID and expiry are all removed.
                Assert.False(PlayerPrefs.HasKey(key), key);
            }

            Restart(s);
            Assert.Equal("", Session.Get<InputField>("Password").text);
            s.NoErrors();
        }
    }

    [Fact]
    public void LogoutReturnsToTheLoginSceneAndTheNextStartRemembersNothing()
    {
        var requests = new StringWriter();
        using (var s = Start(requests))
        {
            DesignerRanOnce(s);
            LogIn(s, "alice@example.com", "alice123");
            Assert.True(PlayerPrefs.HasKey("Key"));

            s.Cmd("GameManager Logout");
            s.Until(() => SceneManager.GetActiveScene().name == "login", "the login scene");
            s.Wait(0.2f);
            Assert.Null(DataFetcher.rez);
            // Logout removes all five stored values, so the next start has nothing to fill.
            foreach (var key in new[] { "Key", "UID", "date", "email", "autoLogin" })
            {
                Assert.False(PlayerPrefs.HasKey(key), key);
            }

            Restart(s);
            Assert.Equal("", Session.Get<InputField>("Email").text);
            Assert.Equal("", Session.Get<InputField>("Password").text);
            s.Cmd("Login LoginRegular");
            s.Wait(0.5f);
            // With empty fields LoginRegular shows the email error and sends nothing: the only
            // Authenticate stays the first login's.
            Assert.True(Shown("EmailError"));
            Assert.Equal(1, Requests(requests, "Authenticate"));
            Assert.Equal(0, Requests(requests, "AuthenticateWithToken"));
            s.NoErrors();
        }
    }
}
