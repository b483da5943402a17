/*
 * Drives the screen flow as a linear machine over the PHASE values, stepping through per-part
 * detail panels inside JERSEY and SHORTS before moving to the next or previous phase. The current
 * phase, the current body-part index and several flags are static, so other classes read them
 * directly, and uiManager.LoadAndShow is called after every phase change to show the matching
 * screen. NextPhase is both a button handler and a listener on the loading-animation event, and
 * the Escape key maps to PreviousPhase. For guest and non-premium users, forward steps past MAIN
 * and exiting also go through StartCMSAction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    /// <summary>
    /// GoToNextPhase and GoToPreviousPhase use these values as integers, so their order and
    /// numbering define the flow.
    /// </summary>
    public enum PHASE
    {
        LOADING = 0,
        MAIN = 1,
        JERSEY = 2,
        SHORTS = 3,
        PREVIEW = 4,
        SAVE = 5,
        END = 6
    }
    public PHASE developerGamePhase;
    public static PHASE gamePhase;

    /// <summary>
    /// back records whether the last phase change went backwards; loaded is true after LoadPreset
    /// and false after NewPreset.
    /// </summary>
    public static bool back, loaded;
    public static int loadNumber;

    public UIManager uiManager;
    public DataManagerJersey dataManager;
    public CameraControlScript css;
    public GameObject miroliaImage, miroliaLogo;
    public InputField saveName;
    public string registerLink = "https://jerseydesigner.example/Landing/Register";

    public int[] JerseyPatternColors;
    public int[] ShortsPatternColors;
    public int[] NeckPatternColors;

    public static bool buyMode;

    public static string serverLink = string.Empty;
    public static string homeAway = "home";
    /// <summary>
    /// Recomputed from the login result right before each use in ExitApp and NextPhase.
    /// </summary>
    bool exit = true;

    public static bool normalSave = true;

    /// <summary>
    /// Index into jerseyDetails or shortsDetails of the selected part; -1 means none is selected.
    /// </summary>
    public static int currentBodypart = -1;
    
    void Awake()
    {
        instance = this;

        // The starting phase comes from the inspector field and is copied into the static so other
        // classes can read it.
        gamePhase = developerGamePhase;

        if (ZenvirixCMS.Instance.developmentBuild)
        {
            serverLink = Constants.DEVLink;
        }
        else
        {
            serverLink = Constants.APILink;
        }
    }

    void Start()
    {
        // Paired with the removal in OnDestroy; the event is static, so the handler would
        // otherwise outlive this object.
        EventsManager.OnLoadingAnimationEnd += NextPhase;

        // Loads saved jerseys only when none are held yet.
        if (instance.dataManager.savedJerseys.Count == 0)
            instance.dataManager.Load();

        if (!DataFetcher.GuestMode)
        {
            // The user type is "pro" or "reg" according to the premium flag of whichever login
            // result applies, Facebook or regular; guests are always "reg".
            if (DataFetcher.fbLogin)
			{
				if (DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.IsPremiumUser)
					ZenvirixCMS.Instance.SetUserType ("pro");
				else
					ZenvirixCMS.Instance.SetUserType ("reg");
			}
			else
			{
				if (DataFetcher.rez.AuthenticateResult.LogonData.IsPremiumUser)
					ZenvirixCMS.Instance.SetUserType ("pro");
				else
					ZenvirixCMS.Instance.SetUserType ("reg");
			}
        }
        else
        {
            ZenvirixCMS.Instance.SetUserType ("reg");
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            PreviousPhase();
    }

    /// <summary>
    /// Premium users quit directly, while guests and non-premium users get StartCMSAction("Exit")
    /// instead of Application.Quit. When the login result object is null, the CMS pro flag decides.
    /// </summary>
    public void ExitApp()
    {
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
                    else
                    {
                        exit = true;
                    }
                }
                else
                {
                    if(ZenvirixCMS.Instance.pro)
                    {
                        exit = false;
                    }
                    else
                    {
                        exit = true;
                    }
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
                    else
                    {
                        exit = true;
                    }
                }
                else
                {
                    if(ZenvirixCMS.Instance.pro)
                    {
                        exit = false;
                    }
                    else
                    {
                        exit = true;
                    }
                }
            }
        }
        else
        {
            exit = true;
        }

        if (exit)
            ZenvirixCMS.Instance.StartCMSAction("Exit");
        else
            Application.Quit();
    }

    public void Logout()
    {
        DataFetcher.Instance.LogOut();
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
    }

    /// <summary>
    /// Advances the load bar by 0.02 per frame, about 50 frames from 0 to 1, then ends the loading
    /// screen.
    /// </summary>
    IEnumerator FakeLoading()
    {
        float progress = 0;

        while (progress < 1)
        {
            LoadScreen.Instance.SetLoadValue(progress);
            yield return null;
            progress += 0.02f;
        }

        LoadScreen.Instance.EndLoading();
    }

    public void NextPhase()
    {
        // For guest and non-premium users, the CMS step runs on forward moves from any phase past
        // MAIN; the phase still advances afterwards either way.
        if (gamePhase != PHASE.LOADING && gamePhase != PHASE.MAIN)
        {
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
                        else
                        {
                            exit = true;
                        }
                    }
                    else
                    {
						if(ZenvirixCMS.Instance.pro)
						{
							exit = false;
						}
						else
						{
							exit = true;
						}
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
                        else
                        {
                            exit = true;
                        }
                    }
                    else
                    {
						if(ZenvirixCMS.Instance.pro)
						{
							exit = false;
						}
						else
						{
							exit = true;
						}
                    }
                }
            }
            else
            {
                exit = true;
            }

            if (exit)
                ZenvirixCMS.Instance.StartCMSAction("Next");

        }

        // In JERSEY and SHORTS each call selects the next detail panel, and the phase changes only
        // once the index passes the last entry. With three jersey details, currentBodypart goes
        // -1, 0, 1, 2, and the fourth call resets it to -1 and moves to SHORTS.
        switch (gamePhase)
        {
            case PHASE.JERSEY:
                currentBodypart++;

                if(uiManager.jerseyDetails.Count > currentBodypart)
                {
                    uiManager.jerseyDetails[currentBodypart].GetComponent<Bodypart>().BodypartSelectDeselect();
                }
                else
                {
                    currentBodypart = -1;
                    GoToNextPhase();
                }
                break;

            case PHASE.SHORTS:
                currentBodypart++;

                if (uiManager.shortsDetails.Count > currentBodypart)
                {
                    uiManager.shortsDetails[currentBodypart].GetComponent<Bodypart>().BodypartSelectDeselect();
                }
                else
                {
                    // Leaving SHORTS stores the count rather than -1, so after PREVIEW steps back
                    // to SHORTS, the next PreviousPhase decrements onto the last shorts entry.
                    currentBodypart = uiManager.shortsDetails.Count;
                    GoToNextPhase();
                }
                break;

            default:
                GoToNextPhase();
                break;
        }
    }

    void GoToNextPhase()
    {
        back = false;
        // PREVIEW wraps to MAIN: phase is set to 0 and then incremented to 1, and the body-part
        // index is cleared. Otherwise the phase rises by one, for example JERSEY (2) to SHORTS
        // (3).
        if (gamePhase.Equals(PHASE.PREVIEW))
            currentBodypart = -1;
        int phase = (gamePhase.Equals(PHASE.PREVIEW) ? 0 : (int)gamePhase);
        phase++;
        gamePhase = (PHASE)phase;
        uiManager.LoadAndShow();
    }

    /// <summary>
    /// Mirrors NextPhase: steps back through the detail panels, opens the exit popup in MAIN
    /// instead of going back, and does nothing in LOADING.
    /// </summary>
    public void PreviousPhase()
    {
        switch (gamePhase)
        {
            case PHASE.JERSEY:
                currentBodypart--;

                if (currentBodypart > -1)
                {
                    uiManager.jerseyDetails[currentBodypart].GetComponent<Bodypart>().BodypartSelectDeselect();
                }
                else
                {
                    currentBodypart = -1;
                    GoToPreviousPhase();
                }
                break;

            case PHASE.SHORTS:
                currentBodypart--;

                if (currentBodypart > -1)
                {
                    uiManager.shortsDetails[currentBodypart].GetComponent<Bodypart>().BodypartSelectDeselect();
                }
                else
                {
                    // Returning to JERSEY sets the index one past the last jersey entry, so the
                    // next back step selects the last jersey panel.
                    currentBodypart = uiManager.jerseyDetails.Count;
                    GoToPreviousPhase();
                }
                break;
            case PHASE.MAIN:
                uiManager.animationManager.ExitPopupOpenClose();
                break;

            default:
                if (!gamePhase.Equals(PHASE.LOADING))
                    GoToPreviousPhase();
                break;
        }
    }

    /// <summary>
    /// Decrements the enum value, for example JERSEY (2) to MAIN (1); PreviousPhase keeps it from
    /// running in LOADING or MAIN.
    /// </summary>
    void GoToPreviousPhase()
    {
        back = true;
        int phase = (int)gamePhase;
        phase--;
        gamePhase = (PHASE)phase;
        uiManager.LoadAndShow();
    }

    public void LoadPreset()
    {
        // Marks the design as loaded and hides the two images, then LoadDesign raises OnLoadData
        // at the end of the frame.
        loaded = true;
        miroliaImage.SetActive(false);
        miroliaLogo.SetActive(false);
        StartCoroutine(LoadDesign());
    }

    IEnumerator LoadDesign()
    {
        yield return new WaitForEndOfFrame();
        EventsManager.ExecOnLoadData();
    }

    /// <summary>
    /// Resets to the default design, clears the save name and the chosen preset, and then advances
    /// with NextPhase, so the next screen starts from defaults; loaded set to false marks it as a
    /// new design rather than a preset.
    /// </summary>
    public void NewPreset()
    {
        DesignManager.instance.DefaultDesign();
        loaded = false;

        saveName.text = string.Empty;

        miroliaImage.SetActive(false);
        miroliaLogo.SetActive(false);

        PresetsLoader.instance.ResetChosenPreset();
        RenderCamerasController.instance.LoadDesign();

        NextPhase();
    }

    /// <summary>
    /// Maps the phase to 0 for jersey, 1 for shorts and -1 for any other phase.
    /// </summary>
    public static int GetObjectId()
    {
        if (gamePhase.Equals(PHASE.JERSEY))
        {
            return 0;
        }
        else if (gamePhase.Equals(PHASE.SHORTS))
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public void RotateCamera(float angle)
    {
        css.RotateToHorizontal(angle);
    }

    public void AddTokens()
    {   
    }

    public void RegisterForMIROLIA()
    {
        Application.OpenURL(registerLink);
    }

    /// <summary>
    /// Reloads scene 0 like Logout but without logging the user out.
    /// </summary>
    public void NoInternet()
    {
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
    }

    void OnDestroy()
    {
        EventsManager.OnLoadingAnimationEnd -= NextPhase;
    }
}
