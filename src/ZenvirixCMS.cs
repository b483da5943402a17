/*
 * Bridges the game to a native Android plugin: requests go out through the current Android
 * activity by Java method name, and answers come back as one-string calls to handlers on this
 * object, often with fields joined by '#'. One persistent instance, reached through Instance,
 * holds the shared state: the premium flag, readiness flags and a pending scene change. A scene
 * change can pass through a "loading" scene, where ShowAdInLoading and AdDidWait decide when the
 * target scene loads. Watched reward videos are reported to the game server and credited as
 * tokens, and purchases go to the in-app binding.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity adds an Input component to the same GameObject whenever this component is added.
/// </summary>
[RequireComponent(typeof(Input))]
public class ZenvirixCMS : MonoBehaviour
{

    /// <summary>
    /// Cached by the Instance getter on first use.
    /// </summary>
    private static ZenvirixCMS instance = null;

    public static ZenvirixCMS Instance
    {
        get
        {
            // The lookup runs only while the cache is empty, so a scene search happens at most
            // once per live instance; the getter returns null while no ZenvirixCMS exists.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
            }
            return instance;
        }
    }
    public bool developmentBuild;
    /// <summary>
    /// Set by UserType from the native answer; SharingDone falls back to it when no login result is
    /// available.
    /// </summary>
    [HideInInspector] public bool pro;
    /// <summary>
    /// Filled by NativeAdsResults after Start asks the plugin through GetNativeAdPlacement.
    /// </summary>
    [HideInInspector] public string placementId = string.Empty;
    /// <summary>
    /// nextScene, nextAction and nextShowAd together form the pending scene change:
    /// InitializeLoading sets them, and they are cleared once the target scene is loaded.
    /// </summary>
    [HideInInspector] public string nextScene = string.Empty;
    private string nextAction = string.Empty;
    private bool nextShowAd = false;
    /// <summary>
    /// When true, DontDestroyOnLoad in Awake keeps this object alive, so the pending scene change
    /// survives the trip through the loading scene.
    /// </summary>
    public bool transferObjectsBetweenScenes = true;

    private string statusText;
    private string optionID;
    private string fieldID;

    
    /// <summary>
    /// Static so other scripts can read it without the instance; only onCMSReady changes it.
    /// </summary>
    public static bool cmsReady = false;
    public static bool bannerReady = false;

    private string unlockAllPrice = "4.99$";

    /// <summary>
    /// Stays false until UserType runs, which lets callers tell whether pro holds a real answer
    /// yet.
    /// </summary>
    public static bool gotType = false;
    /// <summary>
    /// Recomputed on every SharingDone call before it is read.
    /// </summary>
    bool shareAd = false;

    void Awake()
    {
        // Renames the GameObject to "ZenvirixCMS", so code that finds or addresses the object by
        // name reaches it whatever it was called in the scene.
        gameObject.name = this.GetType().Name;
        if (transferObjectsBetweenScenes)
        {
            DontDestroyOnLoad(this.gameObject);
        }
        // The answer arrives later through UserType; until then pro and gotType stay false.
        GetUserType();
    }

    void Start()
    {
        GetNativeAdPlacement();
    }

    /// <summary>
    /// For example, InitializeLoading("Game", "Interstitial", true) stores the target scene and the
    /// ad action, then switches to the "loading" scene, which must be in the build settings. Code
    /// in that scene is expected to call ShowAdInLoading.
    /// </summary>
    public void InitializeLoading(string scene, string action, bool showAd)
    {
        nextScene = scene;
        nextAction = action;
        nextShowAd = showAd;
        SceneManager.LoadScene("loading");
    }

    /// <summary>
    /// With an ad pending, this only starts the action, and AdDidWait later loads nextScene;
    /// without one, the target scene loads at once.
    /// </summary>
    public void ShowAdInLoading()
    {
        if (nextShowAd)
        {
            StartCMSAction(nextAction);
        }
        else
        {
            SceneManager.LoadScene(nextScene);
            // Clearing both strings marks the pending change as finished.
            nextScene = string.Empty;
            nextAction = string.Empty;
        }
    }

    void Logger(string text)
    {
        Debug.Log(text);
    }


    /// <summary>
    /// Only the exact strings "true" and "false" change cmsReady; any other message leaves the flag
    /// and statusText as they were and logs the previous text again.
    /// </summary>
    void onCMSReady(string msg)
    {
        switch (msg)
        {
            case "true":
                cmsReady = true;
                statusText = "CMS je inicijalizovan :)";
                break;

            case "false":
                statusText = "Doslo je do greske, CMS jos uvek nije inicijalizovan!";
                cmsReady = false;
                break;
        }

        Logger(statusText);
    }

    public void SetPath(string path)
    {
        // Delegates to GuestModeSave.instance, which must exist by the time this is called.
        GuestModeSave.instance.SetPath(path);
    }


    /// <summary>
    /// Acts only while an ad is pending, so a second call, or a call after the no-ad path in
    /// ShowAdInLoading, does nothing.
    /// </summary>
    public void AdDidWait()
    {
        if (nextShowAd)
        {
            // The flag is cleared before the scene loads, so the next InitializeLoading starts
            // from a clean state.
            nextShowAd = false;
            SceneManager.LoadScene(nextScene);
            nextScene = string.Empty;
            nextAction = string.Empty;
        }
    }

    public void TurnOffUserInteraction()
    {
        Logger("TurnOffUserInteraction");
        Input.TurnOffUserInteraction();
    }

    public void TurnOnUserInteraction()
    {
        Logger("TurnOnUserInteraction");
        Input.TurnOnUserInteraction();
    }

    /// <summary>
    /// Expects "option#field#value", for example "daily#dailyReward#5", which gives option "daily",
    /// field "dailyReward" and value "5". A message with fewer than two '#' throws
    /// IndexOutOfRangeException.
    /// </summary>
    void ValueFromServer(string msg)
    {
        string[] splited = msg.Split('#');
        string option = splited[0];
        string field = splited[1];
        string value = splited[2];

        statusText = "Procitana vrednost za option:" + option + " i field:" + field + " sa servera je: " + value;

        switch (field)
        {
            case "dailyReward":


                break;
            case "facebookPostReward":
                break;
            default:
                break;
        }

        Logger(statusText);
    }

    /// <summary>
    /// "Ready" sets bannerReady, but "Unavailable" does not reset it, so once set the flag stays
    /// true for the rest of the session.
    /// </summary>
    void BannerAlert(string message)
    {
        switch (message)
        {
            case "Ready":
                statusText = "Banner ready!";
				bannerReady = true;
                break;
            case "Unavailable":
                statusText = "Banner unavailable!";
                break;
        }

        Logger(statusText);
    }

    /// <summary>
    /// The incoming string is passed on as the video id for the server call; an empty string, or a
    /// guest, who has no user id, sends nothing.
    /// </summary>
    void RewardFinished(string amount)
    {
        if(amount != string.Empty && !DataFetcher.GuestMode)
        {
             StartCoroutine(RewardSendRequest(amount));
        }

    }

    /// <summary>
    /// Reports the video as watched and credits tokens. The user id comes from the Facebook login
    /// result or the normal one, depending on DataFetcher.fbLogin, so the matching result must
    /// already be filled in.
    /// </summary>
    IEnumerator RewardSendRequest(string id)
    {
        string userUid;
        if (DataFetcher.fbLogin)
            userUid = DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid;
        else
            userUid = DataFetcher.rez.AuthenticateResult.LogonData.UserUid;

        MarkVideoAsWatched videoData = new MarkVideoAsWatched();

        videoData.userUid = userUid;
        videoData.videoId = id;


        string allData = JsonUtility.ToJson(videoData);

        // Encoding.ASCII turns any non-ASCII character in the JSON into '?'.
        byte[] data = System.Text.Encoding.ASCII.GetBytes(allData);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("token", Constants.HeaderToken);

        // Passing a body makes WWW send a POST to serverLink + "MarkVideoAsWatched", with the JSON
        // content type and the token header.
        WWW www = new WWW(GameManager.serverLink + "MarkVideoAsWatched", data, headers);

        yield return www;
        // On a network error the error is logged and no tokens are credited.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }

        MarkVideoAsWatchedResults vData = new MarkVideoAsWatchedResults();
        Debug.Log(www.text);
        JsonUtility.FromJsonOverwrite(www.text, vData);
        www.Dispose();
        // When Status is false, ContextObject carries the server's message, which is only logged.
        if (!vData.MarkVideoAsWatchedResult.Status)
        {
            Debug.Log(vData.MarkVideoAsWatchedResult.ContextObject);
            yield break;
        }
        else
        {
            int resultToken = TokenManager.instance.Tokens;
            // TryParse replaces the preset value in every case: a ContextObject of "25" credits
            // 25, and a non-numeric value gives 0.
            int.TryParse(vData.MarkVideoAsWatchedResult.ContextObject, out resultToken);
            TokenManager.instance.AddReward(resultToken);
        }
    }

    /// <summary>
    /// Expects "message#action", for example "Ready#reward". A "reward" report that is Ready starts
    /// the "Reward" action at once, with a capital R. For other actions only the status text
    /// changes.
    /// </summary>
    void isActionLoadedResult(string fullMessage)
    {
        string[] splited = fullMessage.Split('#');
        string message = splited[0];
        string actionName = splited[1];

        if (actionName == "reward")
        {
            switch (message)
            {
                case "Ready":
                    ZenvirixCMS.Instance.StartCMSAction("Reward");
                    break;
                case "NotReady":
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (message)
            {
                case "Ready":
                    statusText = "Action sa imenom: " + actionName + " je dostupan";
                    break;
                case "NotReady":
                    statusText = "Action sa imenom: " + actionName + " nije dostupan";
                    break;
                default:
                    break;
            }
        }

        // For "reward" and for unknown messages, statusText is not set, so the previous text is
        // logged again.
        Logger(statusText);
    }

    void CurrentTime(string date)
    {
        // The date must match "dd.MM.yyyy HH:mm:ss" exactly, or ParseExact throws FormatException.
        DateTime currentTime = DateTime.ParseExact(date, "dd.MM.yyyy HH:mm:ss",
                                System.Globalization.CultureInfo.InvariantCulture);


        statusText = "Trenutno vreme na serveru je: " + currentTime.ToString();
        Logger(statusText);
    }


    public void NativeAdsResults(string placementId)
    {
        // The parameter has the same name as the field, so "this." is needed to store it.
        this.placementId = placementId;
    }

    /// <summary>
    /// Only the exact string "pro" marks a premium user; any other value, including an empty one,
    /// clears pro.
    /// </summary>
    public void UserType(string type)
    {
        if (type == "pro")
        {
            pro = true;
        }
        else
        {
            pro = false;
        }
        gotType = true;
    }

    /// <summary>
    /// Starts the "Share" action only for users who should see an ad. Guests always get it.
    /// Logged-in users are judged by IsPremiumUser from their login result, chosen by fbLogin, and
    /// fall back to the pro flag when that result is null.
    /// </summary>
    public void SharingDone(string s)
    {
        if (!DataFetcher.GuestMode)
        {
            if (DataFetcher.fbLogin)
            {
                if (DataFetcher.rezFB != null)
                {
                    if (DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.IsPremiumUser)
                    {
                        shareAd = false;
                    }
                    else
                    {
                        shareAd = true;
                    }

                }
                else
                {
                    if (Instance.pro)
                    {
                        shareAd = false;
                    }
                    else
                    {
                        shareAd = true;
                    }
                }
            }
            else
            {
                if (DataFetcher.rez != null)
                {
                    if (DataFetcher.rez.AuthenticateResult.LogonData.IsPremiumUser)
                    {
                        shareAd = false;
                    }
                    else
                    {
                        shareAd = true;
                    }
                }
                else
                {
                    if (Instance.pro)
                    {
                        shareAd = false;
                    }
                    else
                    {
                        shareAd = true;
                    }
                }
            }

        }
        else
        {
            shareAd = true;
        }

        if (shareAd)
        {
            StartCMSAction("Share");
        }
    }
    #region ANDROID

    public void GetUserType()
    {
        try
        {
            // Every native call follows this pattern: take UnityPlayer.currentActivity and call a
            // Java method by name. The using blocks release the Java references after each call.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("GetUserType");
                }
            }
        }
        catch
        {
            // Any failure is caught, including running outside Android where no activity exists,
            // so a native call never throws into the caller.
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// Sends the given type to the native "UserType" method; this class does not update pro itself
    /// at this point.
    /// </summary>
    public void SetUserType(string s)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("UserType", s);
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// The placement id comes back through NativeAdsResults.
    /// </summary>
    public void GetNativeAdPlacement()
    {
        Logger("Pauzirano za native reklamu");

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getNativeId");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    public void PausedForAd()
    {
        Logger("Pauzirano za native reklamu");

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("pauseForNativeAd");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }


    /// <summary>
    /// actionName is passed to the native showBanner; the obsolete ShowBanner(int) overload calls
    /// it with no argument.
    /// </summary>
    public void ShowBanner(string actionName)
    {
        statusText = "Kliknut je ShowBanner";
        Logger(statusText);
        try
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("showBanner", actionName);
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }


    public void HideBanner()
    {
        statusText = "Kliknut je HideBanner";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("hideBanner");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }

    }

    /// <summary>
    /// CurrentTime is the handler here that parses a server time string in "dd.MM.yyyy HH:mm:ss"
    /// form.
    /// </summary>
    public void GetCurrentTimeFromServer()
    {
        statusText = "Kliknuto je GetCurrentTimeFromServer";
        Logger(statusText);

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getCurrentTimeFromServer");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// The single entry point for ads and actions: ShowAdInLoading, isActionLoadedResult,
    /// SharingDone and ShowAd all go through it.
    /// </summary>
    public void StartCMSAction(string actionName)
    {
        statusText = "Kliknut je StartCMSAction za " + actionName;
        Logger(statusText);

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("startAction", actionName);
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// The log line calls actionName.ToString() outside the try, so a null name throws
    /// NullReferenceException before the native call.
    /// </summary>
    public void IsActionLoaded(string actionName)
    {
        statusText = "Kliknut je isActionLoaded za ID " + actionName.ToString();
        Logger(statusText);

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("isActionLoaded", actionName.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    /// <summary>
    /// ValueFromServer handles answers in "option#field#value" form. Null arguments throw in the
    /// log line before the try.
    /// </summary>
    public void GetValueFromServer(string optionName, string valueName)
    {

        statusText = "Kliknut je GetValueFromServer sa optionName-om: : " + optionName.ToString() + " valueName-om: " + valueName.ToString();
        Logger(statusText);

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getValue", optionName, valueName);
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    #endregion

    #region DEPRECIATED


    /// <summary>
    /// Everything in this region is marked Obsolete; the compiler warns at each call so callers
    /// move to the newer methods.
    /// </summary>
    [Obsolete("You should use StartCMSAction()")]
    void VideoADAlert(string message)
    {
        switch (message)
        {
            case "Ready":
                statusText = "VIDEO IS READY";
                break;
            case "NotReady":
                statusText = "VIDEO IS NOT READY";
                statusText = "Video nije dostupan";
                break;

            case "Started":
                statusText = "VIDEO AD STARTED";
                break;
            case "Ended":
                statusText = "VIDEO AD ENDED";
                break;

            case "Reward":
                statusText = "Dobio si nagradu od XXX coin-a";
                break;
        }

        Logger(statusText);
    }

    [Obsolete("You should use isActionLoadedResult()")]
    void InterstitialStatus(string fullMessage)
    {
        // Same "message#id" layout as isActionLoadedResult, with an id in place of the action
        // name.
        string[] splited = fullMessage.Split('#');
        string message = splited[0];
        string ID = splited[1];

        switch (message)
        {
            case "Ready":
                statusText = "Interstitial sa ID-jem: " + ID + " je dostupan";
                break;
            case "NotReady":
                statusText = "Interstitial sa ID-jem: " + ID + " nije dostupan";
                break;
        }

        Logger(statusText);
    }

    [Obsolete("You should use getValue()")]
    void ReturnedValueFromServer(string msg)
    {
        string[] splited = msg.Split('#');
        string value = splited[0];
        string optionID = splited[1];
        string fieldID = splited[2];

        switch (optionID)
        {
            case "10":
                switch (fieldID)
                {
                    case "83":
                        statusText = "Procitana vrednost 1 sa servera je: " + value + " , za optionID: " + optionID + " , za fieldID: " + fieldID;
                        break;
                    case "102":
                        statusText = "Procitana vrednost 2 sa servera je: " + value + " , za optionID: " + optionID + " , za fieldID: " + fieldID;
                        break;
                    default:
                        break;
                }
                break;
            case "12":
                switch (fieldID)
                {
                    case "100":
                        statusText = value + " , optionID: " + optionID + " , fieldID: " + fieldID;
                        break;

                    default:
                        break;
                }
                break;
            default:
                break;
        }

    }

    [Obsolete("You should use showBanner()")]
    public void ShowBanner(int ID)
    {
        statusText = "Kliknut je ShowBanner";

        try
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("showBanner");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }




    [Obsolete("You should use getValue()")]
    public void SetOptionID(int option_ID)
    {
        optionID = option_ID.ToString();
    }

    [Obsolete("You should use getValue()")]
    public void SetFieldID(int field_ID)
    {
        fieldID = field_ID.ToString();
    }

    [Obsolete("You should use startAction()")]
    public void ShowVideoAd(int ID)
    {
    }

    [Obsolete("You should use isActionLoaded()")]
    public void IsVideoReady(int ID)
    {
        statusText = "Kliknut je isVideoReady za ID " + ID.ToString();

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("isVideoReady", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    [Obsolete("You should use isActionLoaded()")]
    public void IsInterstitialReady(int ID)
    {
        statusText = "Kliknut je IsInterstitialReady za ID " + ID.ToString();

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("IsInterstitialReady", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    [Obsolete("You should use getValue()")]
    public void GetValueFromServerWithValues(int option_ID, int field_ID)
    {
        statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + option_ID.ToString() + " , i fieldID-jem: " + field_ID.ToString();

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getValueFromServer", option_ID.ToString(), field_ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

    [Obsolete("You should use getValue()")]
    public void GetValueFromServer()
    {
        // Uses the IDs stored by SetOptionID and SetFieldID.
        statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + optionID.ToString() + " , i fieldID-jem: " + fieldID.ToString();

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }

  

    [Obsolete("You should use startAction()")]
    public void ShowZenvirixCMSInterstial(int ID)
    {
        statusText = "Kliknut je ShowInterstial/VideoAd sa ID-jem: " + ID.ToString();

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("ShowZenvirixCMSInterstitial", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    #endregion

    public void PriceInApp(string message)
    {
    }

    /// <summary>
    /// Only "RemoveAds" has an effect here: it sets NativeAdTest.removeNative, tells the CMS
    /// binding "removeADs" and hides the banner. Any other message is only logged.
    /// </summary>
    public void InAppPurchased(string message)
    {
        Debug.Log("InAppPurchased: " + message);
        if (message == "unlockAll")
        {
        }
        else if (message == "RemoveAds")
        {
            NativeAdTest.removeNative = true;
            ZenvirixCMSBinding.sendMessage("removeADs");
            HideBanner();
        }
    }

    public void ShowAd(string akcija)
    {
        // Goes through Instance rather than this object, so it reaches the cached instance even
        // when called on another copy.
        ZenvirixCMS.Instance.StartCMSAction(akcija);
    }

    //PRICA O KUPOVINAMA
    public void Buy(string product)
    {
        // The product name is passed unchanged to the in-app binding; results come back through
        // InAppPurchased.
        ZenvirixInAppBinding.sendMessage(product);
    }

    public void BuyUnlockAll()
    {
        // "unlockAll" and "RemoveAds" must match the strings that InAppPurchased compares against.
        Buy("unlockAll");
    }

    public void BuyRemoveAds()
    {
        Buy("RemoveAds");
    }

    public void Restore()
    {
        // A restore uses the same channel, as if it were a product name.
        Buy("Restore");
    }

}
