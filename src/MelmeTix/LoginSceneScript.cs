/*
 * Runs the login screen. A user can sign in with email and password, with a saved token, or
 * through the Facebook SDK, or can continue as a guest; scene 1 loads once login data is ready.
 * Each login path calls DataFetcher.Instance and ends in LoginFinished, which either hands the
 * result to DataManager and starts SwitchToNextScene or shows an error and re-enables login. The
 * loginInProgress flag blocks overlapping attempts, and startedNewScene lets the scene switch
 * start only once. Awake creates the shared manager objects if needed and starts SDK
 * initialisation; Update handles Enter, Tab, Escape and dismissing the error popup.
 */
using System.Collections;
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Security.Cryptography;

namespace MelmeTix
{
    public class LoginSceneScript : MonoBehaviour
    {
        public GameObject tcpServer;
        public InputField emailField, passwordField;
        public GameObject emailError, passwordError, errorPopUp, loginholder;
        public Image checkBoxMark;

        /// <summary>
        /// Refreshed every frame in Update before the Tab handling uses it.
        /// </summary>
        EventSystem system;
        bool error;
        /// <summary>
        /// Remember-me choice. Awake flips it once, so it starts true with the check mark shown.
        /// </summary>
        bool remeberMe;
        /// <summary>
        /// Set at the start of each login attempt and cleared on failure. On success it stays set,
        /// so no second attempt can start while the next scene loads.
        /// </summary>
        bool loginInProgress;
        /// <summary>
        /// True while the error popup is shown. Update then treats a mouse release as dismissing
        /// the popup, and Enter does not log in.
        /// </summary>
        bool errorOccured;

        object loginCallBack;

        string userId;

        public GameObject waitHourglass;
        bool startedNewScene;

        bool isPro;

        public GameObject helpHolder;

        /// <summary>
        /// Saved token credentials loaded in Start. While hasToken is set, LoginRegular uses them
        /// instead of the typed fields.
        /// </summary>
        string key, uid;
        bool hasToken;

        public string facebookLoginFinishLink = "https://www.facebook.com/connect/login_success.html";
        public string facebookGameID = "YOUR_FACEBOOK_APP_ID";
        string loginLink = "https://www.facebook.com/v2.10/dialog/oauth?client_id=#####&redirect_uri=https://www.facebook.com/connect/login_success.html&display=popup&response_type=token";

        public string registerLink = "https://portal.example/Landing/Register";
        public void RegisterNow()
        {
            Application.OpenURL(registerLink);
        }

        public void ShowWait()
        {
            waitHourglass.SetActive(true);
        }
        public void HideWait()
        {
            waitHourglass.SetActive(false);
        }

        /// <summary>
        /// Requests the three read permissions. AuthCallback runs when the SDK login finishes,
        /// whether or not it succeeded.
        /// </summary>
        public void LoginWithFacebook()
        {
            if (loginInProgress) return;

            loginInProgress = true;

            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }

        private void AuthCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                ShowWait();
                AccessToken accessToken = AccessToken.CurrentAccessToken;

                // The user id from the SDK result is passed to the backend together with the
                // remember-me choice.
                userId = result.ResultDictionary["user_id"].ToString();

                DataFetcher.Instance.FacebookBBMLogin(userId, remeberMe, LoginFinished);
            }
            else
            {
                // No backend call was made, so LoginFinished will not run for this attempt and the
                // flag must be cleared here.
                loginInProgress = false;
                ErrorOccured(GlobalVariables.loginError);
            }
        }

        void APICallback(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                string id = result.ResultDictionary["id"].ToString();
                string first = result.ResultDictionary["name"].ToString();
                string email = result.ResultDictionary["email"].ToString();
            }
        }

        /// <summary>
        /// Ignored if another attempt is already in progress.
        /// </summary>
        public void LoginWithToken(string uid, string token)
        {
            if (loginInProgress) return;

            ShowWait();

            loginInProgress = true;

            DataFetcher.Instance.Login(uid, token, LoginFinished);
        }

        public void LoginRegular()
        {
            if (loginInProgress) return;

            loginInProgress = true;

            if (hasToken)
            {
                hasToken = false;
                // The flag is cleared before calling LoginWithToken, which would otherwise see the
                // flag set above and return without doing anything. The saved token is used once;
                // later attempts use the fields.
                loginInProgress = false;
                LoginWithToken(uid, key);
                return;
            }

            string email = emailField.text;
            string password = passwordField.text;

            // The email is saved or erased before it is validated, so an invalid address is still
            // remembered when remember-me is on.
            if (remeberMe)
            {
                PlayerPrefs.SetString("email", email);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.DeleteKey("email");
                PlayerPrefs.Save();
            }

            if (DataFetcher.CheckEmail(email))
            {
                ShowWait();
                loginInProgress = true;
                DataFetcher.Instance.Login(email, password, remeberMe, LoginFinished);
            }
            else
            {
                // Nothing was sent, so the attempt is released here and only the email error
                // marker is shown.
                loginInProgress = false;

                error = true;
                emailError.SetActive(true);
            }
        }

        /// <summary>
        /// Shared completion handler for all three login paths. A null args or an error falls
        /// through to clearing the flag and hiding the hourglass. Success returns early and leaves
        /// both in place while the next scene loads.
        /// </summary>
        public void LoginFinished(object sender, DataFetcher.AuthentificationEventArgs args)
        {
            if (args != null)
            {
                if (string.IsNullOrEmpty(args.error))
                {
                    if (DataFetcher.fbLogin)
                    {
                        if (DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.IsPremiumUser)
                        {
                            isPro = true;
                        }
                        else { isPro = false; }
                    }
                    else
                    {
                        if (DataFetcher.rez.AuthenticateResult.LogonData.IsPremiumUser)
                        {
                            isPro = true;
                        }
                        else { isPro = false; }
                    }

                    // Stops a second success callback from starting a second data hand-off and
                    // scene switch.
                    if (!startedNewScene)
                    {
                        startedNewScene = true;
                        DataManager.Instance.SetData(args.result);
                        StartCoroutine(SwitchToNextScene());
                    }

                    return;
                }
                else
                {
                    // A silent login failure only clears the password field. Any other error goes
                    // to the popup through ErrorOccured.
                    if(!(args.exception is DataFetcher.LoginFailedSilentException))
                    {
                        ErrorOccured(GlobalVariables.loginError);
                    }
                    else
                    {
                        passwordField.text = string.Empty;
                    }
                }
            }

            loginInProgress = false;
            HideWait();
        }

        /// <summary>
        /// Clears the field error markers and drops any saved token, so the next login uses what
        /// the user types.
        /// </summary>
        public void TurnOffError()
        {
            if (error)
            {
                error = false;
                emailError.SetActive(false);
                passwordError.SetActive(false);
            }
            if (hasToken)
            {
                Debug.Log("What?");
                hasToken = false;
            }
        }

        /// <summary>
        /// Turns on guest mode and loads scene 1 directly, with no login call and no wait for
        /// DataManager.
        /// </summary>
        public void ContinueAsGuest()
        {
            DataFetcher.GuestMode = true;
            ShowWait();
            SceneManager.LoadSceneAsync(1);
        }

        public void BecomePRO()
        {
            Application.OpenURL("https://portal.example/Home/Profile");
        }

        public void Help()
        {
            helpHolder.SetActive(true);
        }

        public void OnClickCheckBox()
        {
            remeberMe = !remeberMe;

            checkBoxMark.enabled = remeberMe;
        }
        /// <summary>
        /// A non-empty "Key" preference means a saved token exists. "date" is read as a DateTime
        /// tick count. The token is used only while the current time is before that date; otherwise
        /// the "Key" and "UID" entries are deleted.
        /// </summary>
        void Start()
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Key")))
            {
                // long.Parse throws if "date" is missing or not a number, so a stored key needs a
                // matching date entry.
                long number = long.Parse(PlayerPrefs.GetString("date"));

                DateTime otherDate = new DateTime(number);

                if(DateTime.Now < otherDate)
                {
                    key = EncryptedPlayerPrefs.instance.GetString("Key");
                    uid = EncryptedPlayerPrefs.instance.GetString("UID");

                    // The masked text signals a saved login. LoginRegular ignores the fields while
                    // hasToken is set.
                    passwordField.text = "*****";
                    hasToken = true;
                }
                else
                {
                    PlayerPrefs.DeleteKey("Key");
                    PlayerPrefs.DeleteKey("UID");
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Called when SDK initialisation finishes. A non-empty "autoLogin" preference starts a
        /// Facebook login at once.
        /// </summary>
        void OnInitComplete()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();

                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("autoLogin")))
                {
                    LoginWithFacebook();
                }
            }
        }

        void Awake()
        {
            system = EventSystem.current;

            FB.Init(OnInitComplete);

            // Each shared manager is created from Resources only when no object with the searched
            // name exists. The encrypted-prefs object is searched for by the "(Clone)" name that
            // Instantiate gives it.
            if (GameObject.Find("DataFetcher") == null)
            {
                Instantiate(Resources.Load("DataFetcher"));
            }

            if (GameObject.Find("DataManager") == null)
            {
                Instantiate(Resources.Load("DataManager"));
            }

            if (GameObject.Find("LanguageManager") == null)
            {
                Instantiate(Resources.Load("LanguageManager"));
            }

            if(GameObject.Find("EncryptPrefs(Clone)") == null)
            {
                Instantiate(Resources.Load("EncryptPrefs"));
            }

            emailField.text = PlayerPrefs.GetString("email");
            // Called once so remember-me turns on and the mark is shown, since the field starts
            // false.
            OnClickCheckBox();

            PlayerPrefs.Save();
        }
        
        void Update()
        {
            system = EventSystem.current;

            // While help is open, the only input handled is Escape, which closes it.
            if (!helpHolder.activeSelf)
            {
                if (errorOccured)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        errorOccured = false;
                        errorPopUp.GetComponent<Menu>().IsOpen = false;
                    }
                }
                else
                {
                    // Enter logs in only when no error popup is showing.
                    if (Input.GetKeyDown(KeyCode.KeypadEnter) == true || Input.GetKeyDown(KeyCode.Return) == true)
                    {
                        LoginRegular();
                    }
                }

                // Tab moves from email to password and stays on password. From anything else it
                // selects email.
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    if (system.currentSelectedGameObject == emailField.gameObject)
                    {
                        system.SetSelectedGameObject(passwordField.gameObject);
                    }
                    else if (system.currentSelectedGameObject == passwordField.gameObject) { }
                    else
                    {
                        system.SetSelectedGameObject(emailField.gameObject);
                    }
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // exit is false for a premium user. Premium status comes from the Facebook or
                    // regular authentication result, or from the CMS pro flag when that result is
                    // null. Guests and non-premium users get exit true.
                    bool exit;

                    if (!DataFetcher.GuestMode)
                    {
                        if (DataFetcher.fbLogin)
                        {
                            if (DataFetcher.rezFB != null)
                            {
                                if (DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.IsPremiumUser)
                                {
                                    exit = false;
                                }
                                else { exit = true; }
                            }
                            else
                            {
                                if(ZenvirixCMS.Instance.pro)
                                {
                                    exit = false;
                                }
                                else { exit = true; }
                            }
                        }
                        else
                        {
                            if (DataFetcher.rez != null)
                            {
                                if (DataFetcher.rez.AuthenticateResult.LogonData.IsPremiumUser)
                                {
                                    exit = false;
                                }
                                else { exit = true; }
                            }
                            else
                            {
                                if (ZenvirixCMS.Instance.pro)
                                {
                                    exit = false;
                                }
                                else { exit = true; }
                            }
                        }
                    }
                    else
                    {
                        exit = true;
                    }

                    // Users with exit true go to the CMS "Exit" action instead of quitting;
                    // premium users quit directly.
                    if (exit)
                    {
                        ZenvirixCMS.Instance.StartCMSAction("Exit");
                    }
                    else
                    {
                        Application.Quit();
                    }
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    helpHolder.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Handles the first error kind the string contains, checked in this order: not found, no
        /// host, login error, not-pro. The title and body texts are reached by fixed child paths,
        /// so the popup must keep that hierarchy. A no-host error shows the popup only when the
        /// device has no network.
        /// </summary>
        void ErrorOccured(string error)
        {
            errorOccured = true;

            if (error.Contains(GlobalVariables.errorNotFound))
            {
                errorPopUp.SetActive(true);
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.errorTitle;
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.errorDataNotAvaiable;

                errorPopUp.GetComponent<Menu>().IsOpen = true;
            }
            else if (error.Contains(GlobalVariables.errorNoHost))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    errorPopUp.SetActive(true);
                    errorPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.errorTitle;
                    errorPopUp.transform.GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.problemWithConnection;

                    errorPopUp.GetComponent<Menu>().IsOpen = true;
                }
            }
             else if (error.Contains(GlobalVariables.loginError))
            {
                errorPopUp.SetActive(true);
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.errorTitle;
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.loginFailedText;

                errorPopUp.GetComponent<Menu>().IsOpen = true;

                // this.error refers to the field, because the parameter named error hides it.
                // TurnOffError reads the field to clear the marker.
                this.error = true;
                emailError.SetActive(true);
            }
            else if (error.Contains(GlobalVariables.notProError))
            {
                errorPopUp.SetActive(true);
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.errorTitle;
                errorPopUp.transform.GetChild(0).GetChild(0).GetChild(1).Text().text = LanguageManager.notProText;

                errorPopUp.GetComponent<Menu>().IsOpen = true;
            }
        }

        /// <summary>
        /// The coroutine runs synchronously up to its first yield, so dataReady is cleared right
        /// after SetData was called. The loop then waits one frame at a time until dataReady is
        /// true before it turns off guest mode and loads scene 1.
        /// </summary>
        private IEnumerator SwitchToNextScene()
        {
            DataManager.Instance.dataReady = false;

            while (!DataManager.Instance.dataReady)
            {
                yield return null;
            }

            DataFetcher.GuestMode = false;
            SceneManager.LoadSceneAsync(1);
        }
    }
}
