/*
 * Shows one Audience Network native ad inside a UI element unless the player has removed ads or
 * has premium status. CheckForStart decides whether to show the ad, and Init picks the clickable
 * image and calls LoadAd. LoadAd's load callback fills the title, the call-to-action text and the
 * cover or icon sprite, then registers the object for clicks. Update logs one impression per
 * loaded ad once the nearest parent CanvasGroup is fully opaque, and a click hides the first child
 * and loads a fresh ad. Setting the static removeNative flag destroys every instance in
 * LateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public class NativeAdTest : MonoBehaviour
{
    /// <summary>
    /// When true and the session is in guest mode, CheckForStart destroys the object instead of
    /// loading an ad.
    /// </summary>
    [Header("Delete if in GuestMode")]
    public bool overrideMode = false;

    /// <summary>
    /// When true, Start does nothing, and CheckForStart runs from Update each time
    /// ZenvirixCMS.gotType is raised.
    /// </summary>
    [Header("In login scene")]
    public bool yes = false;

    public Camera uiCamera;

    [Header("Text:")]

    public Text title;

    [Header("Images:")]

    public Image coverImage;
    public Image iconImage;

    [Header("Buttons:")]

    public Text callToAction;
    public Button callToActionButton;

    /// <summary>
    /// True shows the cover image and uses its Button as the clickable image. False uses the icon
    /// instead.
    /// </summary>
    public bool cover_or_icon;

    /// <summary>
    /// Set once an impression has been sent for the current ad. LoadAd's load callback clears it.
    /// </summary>
    bool logImpression = false;

    bool loaded = false;

    Button image;
    CanvasGroup cg;

    Transform parent;

    /// <summary>
    /// Static, so setting it removes every instance on the next LateUpdate.
    /// </summary>
    public static bool removeNative = false;

    NativeAd nativeAd;

    int reload = 2;

    bool shouldStart = true;

    /// <summary>
    /// Walks up from parent until it finds a CanvasGroup. If none exists, cg stays null, parent
    /// ends as null and Update never logs an impression.
    /// </summary>
    void FindCanvasGroupInParent()
    {
        cg = parent.GetComponent<CanvasGroup>();

        if (cg != null)
            return;

        parent = parent.parent;

        if (parent != null)
            FindCanvasGroupInParent();
    }

    void Init()
    {
        if (uiCamera == null)
        {
            uiCamera = Camera.main;
        }

        // The chosen image's Button is registered for clicks together with the call-to-action
        // button.
        if(cover_or_icon)
            image = coverImage.gameObject.GetComponent<Button>();
        else
            image = iconImage.gameObject.GetComponent<Button>();

        // The stored data is decrypted and searched for the RemoveAds marker. If the marker is
        // present, the object is destroyed without loading an ad.
        string s = PlayerPrefs.GetString("data", string.Empty);
        string d = Crypto.DecryptStringAES(s, "");

        if (!d.Contains("RemoveAds"))
        {
            Log("NativeAd ready to load.");
            loaded = false;
            LoadAd();
        }
        else
        {
            Destroy(gameObject);
        }  
    }

    public void CheckForStart()
    {
        parent = transform.parent;
        FindCanvasGroupInParent();

        // shouldStart starts true, and guest mode leaves it unchanged. Otherwise premium status
        // comes from the Facebook or regular logon result, or from ZenvirixCMS.Instance.pro when
        // that result is null.
        if (!DataFetcher.GuestMode)
        {
            if (DataFetcher.fbLogin)
            {
                if (DataFetcher.rezFB != null)
                {
                    if (DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.IsPremiumUser)
                        shouldStart = false;
                    else
                        shouldStart = true;
                }
                else
                {
                    if (ZenvirixCMS.Instance.pro)
                        shouldStart = false;
                    else
                        shouldStart = true;
                }
            }
            else
            {
                if (DataFetcher.rez != null)
                {
                    if (DataFetcher.rez.AuthenticateResult.LogonData.IsPremiumUser)
                        shouldStart = false;
                    else
                        shouldStart = true;
                }
                else
                {
                    if (ZenvirixCMS.Instance.pro)
                        shouldStart = false;
                    else
                        shouldStart = true;
                }
            }
        }

        // With overrideMode set, guest mode destroys the object. Without it, a non-premium check
        // goes straight to Init.
        if (shouldStart)
        {
            if (!overrideMode)
            {
                Init();
            }
            else
            {
                if (DataFetcher.GuestMode)
                    Destroy(gameObject);
                else
                {
                    Init();
                }
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        if (!yes)
        {
            CheckForStart();
        }
    }

    private void Update()
    {
        // This runs every frame while the group is opaque, but LogImpression sends only once per
        // loaded ad.
        if (cg != null)
            if (cg.alpha == 1)
                LogImpression();

        if(yes)
            if (ZenvirixCMS.gotType)
            {
                // The flag is cleared first, so one raise triggers exactly one check.
                ZenvirixCMS.gotType = false;
                CheckForStart();
            }
    }

    private void LateUpdate()
    {
        if (removeNative)
        {
            Destroy(gameObject);
        }
    }

    void OnGUI()
    {
    }

    private void OnDestroy()
    {
        Debug.Log("NativeAdTest was destroyed!");
    }

    public void LoadAd()
    {
        // The callbacks capture this local, not the field, so each callback reads the ad it was
        // made for.
        NativeAd nativeAd = new NativeAd(ZenvirixCMS.Instance.placementId);
        this.nativeAd = nativeAd;

        nativeAd.NativeAdDidLoad = (delegate ()
        {
            Log("NativeAd loaded.");
            title.text = nativeAd.Title;
            callToAction.text = nativeAd.CallToAction;

            if (cover_or_icon)
                coverImage.sprite = nativeAd.CoverImage;
            else
                iconImage.sprite = nativeAd.IconImage;

            nativeAd.RegisterGameObjectForImpression(gameObject, new Button[] { callToActionButton, image }, uiCamera);
            // Cleared so the newly loaded ad can log its own impression once.
            logImpression = false;
            loaded = true;
        });
        nativeAd.NativeAdDidFailWithError = (delegate (string error)
        {
            Log("NativeAd failed to load with error: " + error);
        });
        nativeAd.NativeAdWillLogImpression = (delegate ()
        {
            Log("NativeAd logged impression.");
        });
        nativeAd.NativeAdDidClick = NativeClicked;

        nativeAd.LoadAd();
    }

    IEnumerator LoadInTime(float time)
    {
        yield return new WaitForSeconds(time);
        // Clearing loaded before the reload makes LogImpression wait for the new ad's load
        // callback.
        loaded = false;
        LoadAd();
    }

    void Log(string s)
    {
        Debug.Log(s);
    }

    public void AdChoices()
    {
        Application.OpenURL("https://m.facebook.com/ads/ad_choices");
    }

    public void NativeClicked()
    {
        Log("NativeAd clicked.");
        // Hides the first child, then replaces the ad 0.2 seconds later.
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        StartCoroutine(LoadInTime(0.2f));
    }

    public void LogImpression()
    {
        // Needs a loaded ad with no impression sent yet. Example: after a load, the first call
        // sends the impression and later calls do nothing until the next load.
        if (loaded && !logImpression)
        {
            logImpression = true;
            nativeAd.ExternalLogImpression();
        }
    }

    IEnumerator ReloadTime()
    {
        yield return new WaitForSeconds(60);
        loaded = false;
        LoadAd();
    }
}
