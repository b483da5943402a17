/*
 * Builds and manages the jersey preset list. Saved jerseys and, on request, store jerseys are laid
 * out as buttons under two holders. Existing child objects are reused, and prefabs are created
 * only when a holder runs short. Two selection indices, one per list with -1 meaning none, track
 * the highlighted button. Choosing one clears the other list's selection, pushes that jersey's
 * data to GameDetails, reloads it through GameManager and redraws it via RenderCamerasController.
 * Normal presets can be tagged home or away, and those tags are saved through the data manager;
 * store presets show a price and the buy button instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class PresetsLoader : MonoBehaviour
{
    /// <summary>
    ///     Declaration of variables.
    /// </summary>
    public static PresetsLoader instance;
    public ScrollRect presets;
    public GameObject presetsHolder;
    public GameObject presetPrefab;
    /// <summary>
    /// Child 0 of this holder is never used as a store preset; store item i lives at child i + 1.
    /// </summary>
    public GameObject presetsHolderPremium;
    public GameObject presetPrefabPremium;

    public GameObject teamName;
    public Color selectedColor;
    public Color deselectedColor;
    public int testNumberOfPresets;
    public string testNameOfPresets;
    /// <summary>
    /// Fraction of the scroll range moved per second while an arrow flag is set; see Update.
    /// </summary>
    public float speedOfScrollForButtons;
    public Button loadButton;

    /// <summary>
    /// Button lists are filled in step with savedJerseys and savedPremiums, so a selection index is
    /// also the data index.
    /// </summary>
    private List<Button> presetButtons;
    private List<Button> presetButtonsPremium;
    /// <summary>
    /// Selected index in the normal list, or -1 for none; after any selection call at most one of
    /// this and oldPresetIndexPremium is not -1.
    /// </summary>
    private int oldPresetIndex = -1;
    private int oldPresetIndexPremium = -1;
    private GameObject presetItem;
    private string tempName;
    public int price;
    private bool upClicked;
    private bool downClicked;
    private ColorBlock buttonColors;
    /// <summary>
    /// Positions of the buttons tagged home and away; both start at 0 until Presets or
    /// SetHAIndication assigns them.
    /// </summary>
    private int homeJerseyIndex;
    private int awayJerseyIndex;
    private string chosenPresetName = string.Empty;

    public Button homeButton;
    public Button awayButton;
    public Button buyButton;
    public Transform premiumPool;
    /// <summary>
    /// When not empty, Presets selects the owned jersey with this Uid instead of defaulting to the
    /// first item.
    /// </summary>
    public string selectBoughtJersey = string.Empty;

    private void Awake()
    {
        // The lists must exist before any populate or select call, and Load stays disabled until a
        // preset is chosen.
        instance = this;
        presetButtons = new List<Button>();
        presetButtonsPremium = new List<Button>();
        loadButton.interactable = false;

    }

    public void PopulatePresets()
    {
        // Saved data is read only when nothing is in memory yet, so later calls rebuild from the
        // cached list.
        if(GameManager.instance.dataManager.savedJerseys.Count==0)
        {
            GameManager.instance.dataManager.Load();
        }

        RePopulate();
    }

    public void RePopulate(bool premium = false)
    {
        // Only the normal button list is reset; the child objects stay and are reused by Presets.
        ClearPresets();
        // With both data lists empty no coroutine starts, and the existing children are left as
        // they were.
        if (GameManager.instance.dataManager.savedJerseys.Count > 0 || GameManager.instance.dataManager.savedPremiums.Count>0)
        {
            StartCoroutine(Presets(premium));
        }
    }

    public void ActivatePresetsStarter()
    {
        StartCoroutine(ActivatePresets());
    }

    /// <summary>
    /// Shows holder children one at a time, waiting two frames before and two after each, so every
    /// item takes four frames to appear. Counts come from the owned and store arrays of the jersey
    /// result, and a child is activated only if it exists.
    /// </summary>
    IEnumerator ActivatePresets()
    {
        for(int i =0;i<GameManager.instance.dataManager.GetJerseysResult.GetJerseysResult.OwnedJerseys.Length;++i)
        {
            yield return null;
            yield return null;
            if (presetsHolder.transform.childCount > i)
            {
                presetsHolder.transform.GetChild(i).gameObject.SetActive(true);
            }
            yield return null;
            yield return null;
        }
        for (int i = 0; i < GameManager.instance.dataManager.GetJerseysResult.GetJerseysResult.StoreJerseys.Length; ++i)
        {
            yield return null;
            yield return null;
            // The store holder's first child is skipped, matching the i + 1 offset used in
            // Presets.
            if (presetsHolderPremium.transform.childCount > i + 1)
            {
                presetsHolderPremium.transform.GetChild(i+1).gameObject.SetActive(true);
            }
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// Rebuilds the button lists and fills each item's number label and thumbnail, one item per
    /// frame. Store items are handled only when premium is true, after all normal items.
    /// </summary>
    IEnumerator Presets(bool premium = false)
    {
        for (int i = 0; i < GameManager.instance.dataManager.savedJerseys.Count; ++i)
        {
            // Existing children are reused and reactivated; prefabs are created only past the
            // current child count. With 3 children and 5 saved jerseys, items 0 to 2 reuse
            // children and items 3 and 4 are instantiated.
            if (presetsHolder.transform.childCount > i)
            {
                if(!presetsHolder.transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    presetsHolder.transform.GetChild(i).gameObject.SetActive(true);
                }
                presetItem = presetsHolder.transform.GetChild(i).gameObject;
            }
            else
            {
                presetItem = Instantiate(presetPrefab);
                presetItem.transform.SetParent(presetsHolder.transform, false);
            }

            // Outside guest mode, OwnedJerseys[i] must describe the same jersey as
            // savedJerseys[i]; its type sets the H or A mark and the matching index.
            if (!DataFetcher.GuestMode)
            {
                switch (GameManager.instance.dataManager.GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyType)
                {
                    case 0:
                        presetItem.GetComponent<PresetChooser>().SetHomeAway(string.Empty);
                        break;
                    case (int)JerseyType.HomeJersey:
                        presetItem.GetComponent<PresetChooser>().SetHomeAway("H");
                        homeJerseyIndex = i;
                        break;
                    case (int)JerseyType.AwayJersey:
                        presetItem.GetComponent<PresetChooser>().SetHomeAway("A");
                        awayJerseyIndex = i;
                        break;
                }
            }
            // Labels are two-digit numbers such as 03, and the thumbnail is the saved texture at
            // the same index.
            presetItem.transform.Find("Content").Find("No").Find("Text").GetComponent<Text>().text = StringForNumber(i);
            presetItem.transform.Find("Content").Find("Thumb").GetComponent<RawImage>().texture = GameManager.instance.dataManager.savedJerseys[i].savedJersey;
            presetButtons.Add(presetItem.GetComponent<Button>());
            // After a purchase the item with the matching Uid is selected. Otherwise the first
            // item is chosen only while nothing is selected; that first call sets oldPresetIndex
            // to 0, so later items skip it.
            if(selectBoughtJersey!=string.Empty)
            {
                if(GameManager.instance.dataManager.GetJerseysResult.GetJerseysResult.OwnedJerseys[i].Uid == selectBoughtJersey)
                {
                    ChoosePreset(i, string.Empty, false);
                }
            }
            else if (oldPresetIndex == -1)
            {
                ChoosePreset(0, string.Empty, false);
            }
            // Spreads the work across frames, one item per frame.
            yield return new WaitForEndOfFrame();
        }
        if (premium)
        {
            // Store buttons are reset only here, so with premium false the store list keeps its
            // earlier button references.
            presetButtonsPremium.Clear();
            for (int i = 0; i < GameManager.instance.dataManager.savedPremiums.Count; ++i)
            {

                if (presetsHolderPremium.transform.childCount > i + 1)
                {
                    presetItem = presetsHolderPremium.transform.GetChild(i+1).gameObject;
                }
                else
                {
                    presetItem = Instantiate(presetPrefabPremium);
                    presetItem.transform.SetParent(presetsHolderPremium.transform, false);
                }

                presetItem.transform.Find("Content").Find("No").Find("Text").GetComponent<Text>().text = StringForNumber(i);
                presetItem.transform.Find("Content").Find("Thumb").GetComponent<RawImage>().texture = GameManager.instance.dataManager.savedPremiums[i].storeJersey;
                presetButtonsPremium.Add(presetItem.GetComponent<Button>());

                yield return new WaitForEndOfFrame();
            }

        }



    }

    /// <summary>
    /// Leaves presetButtonsPremium and both selection indices unchanged.
    /// </summary>
    public void ClearPresets()
    {
        presetButtons.Clear();
    }

    /// <summary>
    /// True once the holder has any child, active or not.
    /// </summary>
    public bool IsPopulated()
    {
        return presetsHolder.transform.childCount > 0;
    }

    /// <summary>
    /// Pads single digits: 3 gives "03", while 12 stays "12".
    /// </summary>
    private string StringForNumber(int number)
    {
        if (number <= 9)
        {
            return "0" + number.ToString();
        }
        else
        {
            return number.ToString();
        }
    }

    /// <summary>
    /// Any homeAway value other than "home" picks the away index.
    /// </summary>
    public void ToHomeAway()
    {
        if(GameManager.homeAway=="home")
        {
            ChoosePreset(homeJerseyIndex, string.Empty, false);
        }
        else
        {
            ChoosePreset(awayJerseyIndex, string.Empty, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolling repeats every frame while a flag is set; a speed of 0.5 at 60 frames per
        // second moves about 0.008 of the range per frame. Up lowers verticalNormalizedPosition
        // toward the ScrollRect's bottom end, and both flags together cancel out.
        if (upClicked)
        {
            presets.verticalNormalizedPosition -= Time.deltaTime * speedOfScrollForButtons;
        }
        if (downClicked)
        {
            presets.verticalNormalizedPosition += Time.deltaTime * speedOfScrollForButtons;
        }
    }


    /// <summary>
    /// Scrolling lasts from a true call until a false call.
    /// </summary>
    public void UpClicked(bool t)
    {
        upClicked = t;
    }

    public void DownClicked(bool t)
    {
        downClicked = t;
    }

    /// <summary>
    /// The name is stored as chosenPresetName, and premium decides which list the index addresses.
    /// </summary>
    public void ChoosePreset(int index, string name, bool premium)
    {
        SelectChosenPreset(index, name, premium);
    }


    /// <summary>
    /// Choosing the item already selected in the same list does nothing. Otherwise it clears the
    /// previous tint, tints the new button and enables Load. It sets GameManager.loadNumber to the
    /// one-based index, so index 2 gives 3, then loads and redraws the jersey.
    /// </summary>
    public void SelectChosenPreset(int index, string name, bool premium)
    {    
        if (!premium)
        { 
            if (oldPresetIndex != -1)
            {
                if (index == oldPresetIndex)
                {

                }
                else
                {
                    if (oldPresetIndexPremium!=-1)
                    {
                        buttonColors = presetButtons[oldPresetIndexPremium].colors;
                        buttonColors.normalColor = deselectedColor;
                        buttonColors.highlightedColor = deselectedColor;
                        presetButtonsPremium[oldPresetIndexPremium].colors = buttonColors;
                    }
                    // ColorBlock is a struct, so it is copied, edited and assigned back; editing a
                    // copy alone would not change the button.
                    buttonColors = presetButtons[oldPresetIndex].colors;
                    buttonColors.normalColor = deselectedColor;
                    buttonColors.highlightedColor = deselectedColor;
                    presetButtons[oldPresetIndex].colors = buttonColors;
                    buttonColors = presetButtons[index].colors;
                    buttonColors.normalColor = selectedColor;
                    buttonColors.highlightedColor = selectedColor;
                    presetButtons[index].colors = buttonColors;
                    oldPresetIndex = index;
                    chosenPresetName = name;
                    loadButton.interactable = true;

                    GameManager.loadNumber = index + 1;
                    teamName.SetActive(false);
                    // Data comes from savedJerseys at the same index, so the button and data lists
                    // must stay in step.
                    GameDetails.instance.SetData(GameManager.instance.dataManager.savedJerseys[index]);
                    GameManager.instance.LoadPreset();
                    RenderCamerasController.instance.LoadDesign();

                    // Shows the home and away buttons, hides buy, and disables the side this
                    // preset already holds.
                    SetHomeAwayButtons(index);
                }
            }
            else
            {
                // Reached when no normal preset was selected; only a store highlight may need
                // clearing.
                if (oldPresetIndexPremium != -1)
                {
                    buttonColors = presetButtonsPremium[oldPresetIndexPremium].colors;
                    buttonColors.normalColor = deselectedColor;
                    buttonColors.highlightedColor = deselectedColor;
                    presetButtonsPremium[oldPresetIndexPremium].colors = buttonColors;
                }
                buttonColors = presetButtons[index].colors;
                buttonColors.normalColor = selectedColor;
                buttonColors.highlightedColor = selectedColor;
                presetButtons[index].colors = buttonColors;
                oldPresetIndex = index;
                chosenPresetName = name;
                loadButton.interactable = true;

                GameManager.loadNumber = index + 1;
                teamName.SetActive(false);
                GameDetails.instance.SetData(GameManager.instance.dataManager.savedJerseys[index]);
                GameManager.instance.LoadPreset();
                RenderCamerasController.instance.LoadDesign();

                SetHomeAwayButtons(index);
            }
            // Choosing a normal preset always ends any store selection.
            oldPresetIndexPremium = -1;
        }
        else
        {
            // Mirrors the normal path but reads savedPremiums and shows the team name. It also
            // prices the buy button and hides the home and away buttons, which in turn shows buy.
            if (oldPresetIndexPremium != -1)
            {
                //if the index is the same dont do anything
                if (index == oldPresetIndexPremium)
                {

                }
                else
                {
                    if (oldPresetIndex != -1)
                    {
                        buttonColors = presetButtons[oldPresetIndex].colors;
                        buttonColors.normalColor = deselectedColor;
                        buttonColors.highlightedColor = deselectedColor;
                        presetButtons[oldPresetIndex].colors = buttonColors;
                    }
                    buttonColors = presetButtonsPremium[oldPresetIndexPremium].colors;
                    buttonColors.normalColor = deselectedColor;
                    buttonColors.highlightedColor = deselectedColor;
                    presetButtonsPremium[oldPresetIndexPremium].colors = buttonColors;
                    buttonColors = presetButtonsPremium[index].colors;
                    buttonColors.normalColor = selectedColor;
                    buttonColors.highlightedColor = selectedColor;
                    presetButtonsPremium[index].colors = buttonColors;
                    oldPresetIndexPremium = index;
                    chosenPresetName = name;
                    loadButton.interactable = true;

                    GameManager.loadNumber = index + 1;
                    teamName.SetActive(true);
                    GameDetails.instance.SetData(GameManager.instance.dataManager.savedPremiums[index]);
                    GameManager.instance.LoadPreset();
                    RenderCamerasController.instance.LoadDesign();
                    // The price is looked up by store index through the data manager.
                    buyButton.gameObject.GetComponent<BuyItem>().SetPrice(GameManager.instance.dataManager.GetRightPrice(index));
                    EnableHAButtons(false);
                }
            }
            else
            {
                if (oldPresetIndex != -1)
                {
                    buttonColors = presetButtons[oldPresetIndex].colors;
                    buttonColors.normalColor = deselectedColor;
                    buttonColors.highlightedColor = deselectedColor;
                    presetButtons[oldPresetIndex].colors = buttonColors;
                }
                buttonColors = presetButtonsPremium[index].colors;
                buttonColors.normalColor = selectedColor;
                buttonColors.highlightedColor = selectedColor;
                presetButtonsPremium[index].colors = buttonColors;
                oldPresetIndexPremium = index;
                chosenPresetName = name;
                loadButton.interactable = true;

                GameManager.loadNumber = index + 1;
                teamName.SetActive(true);
                GameDetails.instance.SetData(GameManager.instance.dataManager.savedPremiums[index]);
                GameManager.instance.LoadPreset();
                RenderCamerasController.instance.LoadDesign();
                buyButton.gameObject.GetComponent<BuyItem>().SetPrice(GameManager.instance.dataManager.GetRightPrice(index));
                EnableHAButtons(false);
            }
            // Choosing a store preset always ends any normal selection.
            oldPresetIndex = -1;
        }
    }

    /// <summary>
    /// Returns to a no-selection state: it clears both tints and indices, disables Load, hides the
    /// team name and the three action buttons, and redraws the design.
    /// </summary>
    public void ResetChosenPreset()
    {
        //Reset the preset visuals
        if (oldPresetIndex != -1)
        {
            buttonColors = presetButtons[oldPresetIndex].colors;
            buttonColors.normalColor = deselectedColor;
            buttonColors.highlightedColor = deselectedColor;
            presetButtons[oldPresetIndex].colors = buttonColors;
                    
        }
        if (oldPresetIndexPremium!=-1)
        {
            buttonColors = presetButtonsPremium[oldPresetIndexPremium].colors;
            buttonColors.normalColor = deselectedColor;
            buttonColors.highlightedColor = deselectedColor;
            presetButtonsPremium[oldPresetIndexPremium].colors = buttonColors;
        }

        teamName.SetActive(false);
        chosenPresetName = string.Empty;
        oldPresetIndex = -1;
        oldPresetIndexPremium = -1;
        loadButton.interactable = false;

        // Clears the EventSystem selection so no preset button keeps its selected state.
        EventSystem.current.SetSelectedGameObject(null);

        RenderCamerasController.instance.LoadDesign();
        homeButton.gameObject.SetActive(false);
        awayButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the home or away tag to index and saves it. An untagged index takes the tag from its
    /// old holder, which is left untagged. An index holding the other tag swaps sides: with home 2
    /// and away 5, SetHAIndication(5, true) makes 5 home and 2 away.
    /// </summary>
    public void SetHAIndication(int index, bool home)
    {
        if (home)
        {
            if(index != homeJerseyIndex && index!=awayJerseyIndex)
            {
                presetButtons[index].gameObject.GetComponent<PresetChooser>().SetHomeAway("H");
                presetButtons[homeJerseyIndex].gameObject.GetComponent<PresetChooser>().SetHomeAway(string.Empty);
                homeJerseyIndex = index;
                GameManager.instance.dataManager.SetHomeAwayJersey(homeJerseyIndex, JerseyType.HomeJersey);
            }
            else
            {
                presetButtons[index].gameObject.GetComponent<PresetChooser>().SetHomeAway("H");
                presetButtons[homeJerseyIndex].gameObject.GetComponent<PresetChooser>().SetHomeAway("A");
                awayJerseyIndex = homeJerseyIndex;
                homeJerseyIndex = index;
                GameManager.instance.dataManager.SetHomeAwayJersey(homeJerseyIndex, JerseyType.HomeJersey);
            }
        }
        else
        {
            if (index != homeJerseyIndex && index != awayJerseyIndex)
            {
                presetButtons[index].gameObject.GetComponent<PresetChooser>().SetHomeAway("A");
                presetButtons[awayJerseyIndex].gameObject.GetComponent<PresetChooser>().SetHomeAway(string.Empty);
                awayJerseyIndex = index;
                GameManager.instance.dataManager.SetHomeAwayJersey(awayJerseyIndex, JerseyType.AwayJersey);
            }
            else
            {
                presetButtons[index].gameObject.GetComponent<PresetChooser>().SetHomeAway("A");
                presetButtons[awayJerseyIndex].gameObject.GetComponent<PresetChooser>().SetHomeAway("H");
                homeJerseyIndex = awayJerseyIndex;
                awayJerseyIndex = index;
                GameManager.instance.dataManager.SetHomeAwayJersey(awayJerseyIndex, JerseyType.AwayJersey);
            }
        }
        // Updates which of the two side buttons is enabled for index.
        SetHomeAwayButtons(index);
    }

    /// <summary>
    /// Buy is always the opposite of the home and away pair, so store presets show buy and normal
    /// presets show the side buttons.
    /// </summary>
    public void EnableHAButtons(bool enable)
    {
        homeButton.gameObject.SetActive(enable);
        awayButton.gameObject.SetActive(enable);
        buyButton.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// A preset marked H disables the home button and one marked A disables away; an untagged
    /// preset allows both.
    /// </summary>
    public void SetHomeAwayButtons(int index)
    {
        switch (presetButtons[index].gameObject.GetComponent<PresetChooser>().GetHomeAway())
        {
            case "H":
                homeButton.interactable = false;
                awayButton.interactable = true;
                break;
            case "A":
                homeButton.interactable = true;
                awayButton.interactable = false;
                break;
            default:
                homeButton.interactable = true;
                awayButton.interactable = true;
                break;
        }
        EnableHAButtons(true);
    }

    /// <summary>
    /// Acts on the selected normal preset, so oldPresetIndex must be set; -1 would be used as a
    /// list index.
    /// </summary>
    public void ChangeHomeAway(bool home)
    {
        SetHAIndication(oldPresetIndex, home);
    }

    /// <summary>
    /// Sets buy mode before opening the popups, so ConfirmBuy later takes the store branch.
    /// </summary>
    public void BuyPremiumJersey()
    {

        GameManager.buyMode = true;
        GameManager.instance.uiManager.animationManager.TokenPopupOpenClose();
        GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();


    }

    /// <summary>
    /// Buy mode only decides GameManager.normalSave; in both cases GameDetails is reset to an empty
    /// container and the save event fires.
    /// </summary>
    public void ConfirmBuy()
    {
        if (GameManager.buyMode)
        {
            GameManager.normalSave = false;
            GameDetails.instance.SetData(new DataContainer());
            EventsManager.ExecOnSaveData();
        }
        else
        {
            GameManager.normalSave = true;
            GameDetails.instance.SetData(new DataContainer());
            EventsManager.ExecOnSaveData();
        }

        // Resets both progress bars to zero and shows the waiting indicator while the save runs.
        UploadScreen.instance.SetFillDownloadAmount(0f);
        UploadScreen.instance.SetFillUploadAmount(0f);
        UploadScreen.instance.SetIndicatorVisible(true);
        UploadScreen.instance.SetInformationText("WAIT PLEASE");
    }

    /// <summary>
    /// Uses the current store selection, so oldPresetIndexPremium must still hold the bought item's
    /// index.
    /// </summary>
    public void SaveFromStore(DataContainer dc)
    {
        GameManager.instance.dataManager.DidBuyWithText(dc,oldPresetIndexPremium);
    }

    /// <summary>
    /// Clears the store selection and rebuilds only the normal list, since RePopulate defaults
    /// premium to false.
    /// </summary>
    public void BoughtJersey()
    {
        oldPresetIndexPremium = -1;
        RePopulate();
    }
}
