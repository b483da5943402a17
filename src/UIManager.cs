/*
 * Drives the kit editor's menus. At Start it builds one Bodypart item per shorts and jersey part
 * into their pools, and LoadAndShow sets the camera, text fade and menu animation for the current
 * GameManager phase. Held scroll buttons scroll both part lists each frame. The color, layer-text
 * and text-entry handlers set LayersManager state and raise EventsManager events. SaveDesign sets
 * the custom jersey price and opens the token and upload popups. The static bodypartId and
 * currentColorId use -1 for no selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    public static int bodypartId = -1;
    public static int currentColorId = -1;

    public PresetsLoader presetsLoader;
    public AnimationManager animationManager;
    public LayersManager layersManager;

    public Text currentPart;

    public List<PartDetails> jerseyParts;
    public List<PartDetails> shortsParts;
    public GameObject partHolder;
    public GameObject partPrefab;
    public GameObject jerseyPool;
    public GameObject shortsPool;
    public List<GameObject> jerseyDetails;
    public List<GameObject> shortsDetails;

    public GameObject colorWheel;

    public TextController rotirajuciTekst;

    /// <summary>
    /// Both flags can be true at once, and then the two changes in Update cancel out.
    /// </summary>
    private bool upClicked;
    private bool downClicked;

    public ScrollRect bodypartList;
    public ScrollRect bodypartList_shorts;

    public float speedOfScrollForButtons;

    public CameraControlScript ccs;

    public hlpCameraHelper jerseyHelper;
    public hlpCameraHelper shortsHelper;
    public hlpCameraHelper defaultHelper;

    public Text saveName;

    public Button saveB;
    public Button backB;

    public TextMeshProUGUI priceScreen;

    private GameObject temp;

    private void Start()
    {
        jerseyDetails = new List<GameObject>();
        shortsDetails = new List<GameObject>();

        InitializeParts();
    }

    private void Update()
    {
        if (upClicked)
        {
            // Moves both lists by speed times frame time. Example: a speed of 0.5 at 60 frames a
            // second shifts the position by 0.5/60 per frame, covering the full 0 to 1 range in
            // two seconds. Up lowers the normalized position.
            bodypartList.verticalNormalizedPosition -= Time.deltaTime * speedOfScrollForButtons;
            bodypartList_shorts.verticalNormalizedPosition -= Time.deltaTime * speedOfScrollForButtons;
        }

        if (downClicked)
        {
            bodypartList.verticalNormalizedPosition += Time.deltaTime * speedOfScrollForButtons;
            bodypartList_shorts.verticalNormalizedPosition += Time.deltaTime * speedOfScrollForButtons;
        }
    }

    public void UpClicked(bool t)
    {
        upClicked = t;
    }

    public void DownClicked(bool t)
    {
        downClicked = t;
    }

    public void LoadAndShow()
    {

        // Each phase sets the rotating text's target transparency and the camera. GameManager.back
        // chooses between the back and next menu animations.
        switch (GameManager.gamePhase)
        {
            case GameManager.PHASE.MAIN:

                rotirajuciTekst.transparent = 1.0f;
                rotirajuciTekst.change = true;

                ccs.StrafeCamera(-0.9f);
                bodypartId = -1;

                // Only the back path returns the camera to the default view and raises the body
                // part event. Going forward keeps the camera where it is.
                if (!GameManager.back)
                    animationManager.NextMenu();
                else
                {
                    animationManager.BackMenu();
                    EventsManager.ExecOnBodypartPressed();
                    ccs.MoveCamera(defaultHelper.transform, false);

                    ccs.ChangeFOV(defaultHelper.desiredFov);

                }
                
                break;
            case GameManager.PHASE.JERSEY:

                rotirajuciTekst.transparent = 0.0f;
                rotirajuciTekst.change = true;

                backB.interactable = true;
                saveB.interactable = true;

                ccs.StrafeCamera(-0.25f);
                ccs.MoveCamera(jerseyHelper.transform, false);

                ccs.ChangeFOV(jerseyHelper.desiredFov);
                // Clearing the layer and the body part and raising both events makes listeners
                // drop any earlier selection when this phase is entered.
                LayersManager.currentLayer = new LayerID();
                EventsManager.ExecOnLayerPressed();
                bodypartId = -1;
                EventsManager.ExecOnBodypartPressed();
                if (!GameManager.back)
                    animationManager.NextMenu();
                else
                {
                    animationManager.BackMenu();
                }

                break;
            case GameManager.PHASE.SHORTS:

                rotirajuciTekst.transparent = 0.0f;
                rotirajuciTekst.change = true;

                ccs.StrafeCamera(-0.25f);
                ccs.MoveCamera(shortsHelper.transform, false);

                ccs.ChangeFOV(shortsHelper.desiredFov);
                LayersManager.currentLayer = new LayerID();
                EventsManager.ExecOnLayerPressed();
                bodypartId = -1;
                EventsManager.ExecOnBodypartPressed();
                if (!GameManager.back)
                    animationManager.NextMenu();
                else
                {
                    animationManager.BackMenu();
                }

                break;
            case GameManager.PHASE.PREVIEW:

                rotirajuciTekst.transparent = 1.0f;
                rotirajuciTekst.change = true;

                // Preview always plays the next-menu animation and ignores GameManager.back.
                animationManager.NextMenu();
                bodypartId = -1;
                EventsManager.ExecOnBodypartPressed();

                ccs.MoveCamera(defaultHelper.transform, false);
                ccs.ChangeFOV(defaultHelper.desiredFov);

                break;
            default:
                break;
        }

        
    }

    
    public void LoadDetails()
    {
    }

    public void LoadJersey()
    {
        StartCoroutine(LoadingJersey());
    }

    public void LoadShorts()
    {
        StartCoroutine(LoadingShorts());
    }

    IEnumerator LoadingShorts()
    {
        // Items are built only when the list is empty, one per frame, and the pool becomes the
        // list's scroll content.
        if (shortsDetails.Count == 0)
        {
            for (int i = 0; i < shortsParts.Count; i++)
            {
                yield return new WaitForEndOfFrame();

                temp = Instantiate(partPrefab);
                temp.GetComponent<Bodypart>().SetDetails(shortsParts[i]);

                temp.GetComponent<Bodypart>().SetID(i);

                temp.transform.SetParent(shortsPool.transform, false);

                shortsDetails.Add(temp);

                shortsPool.transform.SetParent(bodypartList.transform, false);

                bodypartList.content = shortsPool.GetComponent<RectTransform>();

            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        currentPart.text = "SHORTS";
        yield return new WaitForEndOfFrame();
    }

    IEnumerator LoadingJersey()
    {
        // Going back waits a frame, shows the jersey pool in the list, hides the shorts pool and
        // clears the body part selection.
        if (GameManager.back)
        {
            yield return new WaitForEndOfFrame();
            bodypartList.content = jerseyPool.GetComponent<RectTransform>();

            shortsPool.SetActive(false);
            bodypartId = -1;
            EventsManager.ExecOnBodypartPressed();
        }

        if (jerseyDetails.Count == 0)
        {
            for (int i = 0; i < jerseyParts.Count; i++)
            {
                yield return new WaitForEndOfFrame();

                temp = Instantiate(partPrefab);
                temp.GetComponent<Bodypart>().SetDetails(jerseyParts[i]);

                temp.GetComponent<Bodypart>().SetID(i);

                temp.transform.SetParent(jerseyPool.transform, false);

                jerseyDetails.Add(temp);

                jerseyPool.transform.SetParent(bodypartList.transform, false);

                bodypartList.content = jerseyPool.GetComponent<RectTransform>();

            }

            Debug.Log(jerseyDetails.Count);
        }
        else
        {
            yield return new WaitForEndOfFrame();
            // Existing items are reused, and the pool is only reactivated.
            jerseyPool.SetActive(true);
        }

        currentPart.text = "JERSEY";

        yield return new WaitForEndOfFrame();
    }

    public void InitializeParts()
    {
        // gamePhase is SHORTS while shorts items are made and JERSEY while jersey items are made,
        // and it ends as LOADING. Mode is 1 for shorts and 0 for jersey.
        GameManager.gamePhase = GameManager.PHASE.SHORTS;

        for (int i = 0; i < shortsParts.Count; i++)
        {
            temp = Instantiate(partPrefab);
            temp.GetComponent<Bodypart>().Mode = 1;
            temp.GetComponent<Bodypart>().SetDetails(shortsParts[i]);

            // IDs are indexes within their own list, so shorts IDs and jersey IDs both start at 0.
            temp.GetComponent<Bodypart>().SetID(i);

            temp.transform.SetParent(shortsPool.transform, false);

            shortsDetails.Add(temp);
        }

        GameManager.gamePhase = GameManager.PHASE.JERSEY;

        for (int i = 0; i < jerseyParts.Count; i++)
        {
            temp = Instantiate(partPrefab);
            temp.GetComponent<Bodypart>().Mode = 0;
            temp.GetComponent<Bodypart>().SetDetails(jerseyParts[i]);

            temp.GetComponent<Bodypart>().SetID(i);

            temp.transform.SetParent(jerseyPool.transform, false);

            jerseyDetails.Add(temp);
        }

        GameManager.gamePhase = GameManager.PHASE.LOADING;
    }

    public void ColorPressed(bool open, bool reopen)
    {
        // With reopen set, the toggle is skipped and the wheel is only reopened. Opening it fresh
        // also clears the current layer and raises the layer event.
        if (!reopen)
        {
            animationManager.ToggleColorWheel(open);

            if (open)
            {
                LayersManager.currentLayer = new LayerID();
                EventsManager.ExecOnLayerPressed();
            }
        }
        else
        {
            animationManager.ReopenColorWheel();
        }
    }

    /// <summary>
    /// Same as ColorPressed but keeps the current layer selected.
    /// </summary>
    public void ColorPressedLayer(bool open, bool reopen)
    {
        if (!reopen)
        {
            animationManager.ToggleColorWheel(open);
        }
        else
        {
            animationManager.ReopenColorWheel();
        }
    }

    public void LayerTypeText()
    {
        // Layer type 1 is set before both popups are raised.
        LayersManager.layerType = 1;
        EventsManager.ExecOnLayerPopup();
        EventsManager.ExecOnTextInputPopup();
    }

    public void TextEntered(string input)
    {
        // Empty input becomes the default text, and all input is uppercased, so "abc" becomes
        // "ABC". Edit mode chooses UpdateText, and GetText is used otherwise.
        if (input.Equals(string.Empty))
            input = "ZENVIRIX";

        if (!ToolsManager.editMode)
            layersManager.GetText(input.ToUpper());
        else
            layersManager.UpdateText(input.ToUpper());
    }

    public void SaveDesign()
    {
        saveName.text = string.Empty;

        GameManager.buyMode = false;

        // Buy mode is switched off first. The price comes from the custom jersey price in the
        // fetched jerseys result.
        SetPrice(GameManager.instance.dataManager.GetJerseysResult.GetJerseysResult.CustomJerseyPrice);

        GameManager.instance.uiManager.animationManager.TokenPopupOpenClose();
        GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
    }

    public void SetPrice(int amount)
    {
        DataManagerJersey.priceForBought = amount;
        // Stores the price for the purchase and shows it negated with a TextMeshPro sprite tag.
        // Example: 150 gives "-150 <sprite=0>".
        priceScreen.SetText("-" + amount.ToString() + " <sprite=0>");
    }

    public void LoadDesign()
    {
        // Only raises the load event, so the loading itself happens in its listeners.
        EventsManager.ExecOnLoadData();
    }
}
