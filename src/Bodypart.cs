/*
 * Drives one expandable settings row for a named part (DESIGN, NECK, SHOULDER, NUMBER or NAME) in
 * either the jersey or the shorts phase. SetDetails must run after Awake: it fills up to two
 * horizontal strips of type buttons, using counts and icons loaded from Resources, and shows or
 * hides the color, edit and layer panels. Static EventsManager events drive everything else:
 * selecting and deselecting, saving slider state, closing the color wheel on a layer press, save,
 * load and defaults. Every row receives each selection broadcast and compares the shared
 * UIManager.bodypartId with its own id, so pressing one row opens it and closes any other open
 * row. The chosen type indices oldType and oldType_2 are the state shared by button highlighting,
 * scroll position, visible color swatches and saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Bodypart : MonoBehaviour {
    /// <summary>
    /// Compared with UIManager.bodypartId on every broadcast, and copied into
    /// GameManager.currentBodypart when this row opens.
    /// </summary>
    private int id;

    public Transform positioner;

    /// <summary>
    /// Stays unset until SetDetails runs, and nearly every method and event handler reads it, so
    /// SetDetails has to come before any event reaches this row.
    /// </summary>
    private PartDetails details;

    public GameObject prefabImage;
    public GameObject prefabNumber;


    public Text partName;
    public Text number;

    public Text typeName;
    public Text typeName_2;

    public Image color_1;
    /// <summary>
    /// Each swatch keeps its own slider state. ColorPressed pushes it into ColorSlider when that
    /// swatch opens, and SetColorState replaces it with the slider's current values.
    /// </summary>
    private ColorStateBodypart color_1_State;
    public Image color_2;
    private ColorStateBodypart color_2_State;
    public Image color_3;
    private ColorStateBodypart color_3_State;

    public Animator settingsTypes;
    public Animator settingsTypes_2;
    public Animator settingsColors;
    public Animator settingsEdits;
    public Animator settingsLayers;


    public GameObject typesContainer;
    public GameObject typesContainer_2;

    public GameObject numberPrefab;
    public GameObject imagePrefab;

    public ScrollRect horizontal;
    public ScrollRect horizontal_2; //for the neck we need to scroll for neck patterns and neck outline

    /// <summary>
    /// Zero-based index into typesButtons of the highlighted type, or -1 before the first
    /// ChooseType. TypeChooser and the pattern loaders number the same types from 1.
    /// </summary>
    private int oldType = -1;
    private int oldType_2 = -1;

    /// <summary>
    /// Captured once in SetDetails. Comparing it with GameManager.gamePhase lets only the rows of
    /// the current phase open.
    /// </summary>
    private GameManager.PHASE phase;

    /// <summary>
    /// True while this row's panels are open. BodypartSelectDeselectEvent flips it, and the delayed
    /// camera coroutine reads it.
    /// </summary>
    private bool selected;

    [HideInInspector]
    public int colorPressed;

    private bool leftClicked, rightClicked;

    private bool leftClicked_2, rightClicked_2;

    public float speedHorizontalScroll;

    private List<Button> typesButtons;
    private List<Button> typesButtons_2;

    /// <summary>
    /// ColorBlock is a struct, so ChooseType copies it out of a button, edits the copy and assigns
    /// it back. Editing it in place would not change the button.
    /// </summary>
    private ColorBlock buttonColors;
    private ColorBlock buttonColors_2;

    public Color selectedColor;
    public Color deselectedColor;
    
    /// <summary>
    /// A value of 0 selects the jersey variants, such as the J pattern count, the jersey camera and
    /// the NUMBER save and load path. Any other value selects shorts. Set it before SetDetails,
    /// because PopulateTypes reads it for DESIGN.
    /// </summary>
    public int Mode { get; set; }

    /// <summary>
    /// The last swatch opened or closed. It is kept after the wheel closes so that SetColorState
    /// still knows which slot to store into.
    /// </summary>
    private int oldColorPressed;

    /// <summary>
    /// Holds whichever stage is running, WaitALittle or the PositionObjectInScroll it starts, so
    /// that a deselect can stop the current stage.
    /// </summary>
    private Coroutine positioning;


    /// <summary>
    /// Subscribes to six static events; OnDestroy removes the same six so a destroyed row is not
    /// called again.
    /// </summary>
    void Awake() {
        EventsManager.OnBodypartPressed += BodypartSelectDeselectEvent;
        EventsManager.OnSaveColorState += SetColorState;
        EventsManager.OnLayerPressed += CloseColorWheel;
        EventsManager.OnSaveData += Save;
        EventsManager.OnLoadData += Load;
        EventsManager.OnDefault += ChooseDefault;


        typesButtons = new List<Button>();
        typesButtons_2 = new List<Button>();

        color_1_State = new ColorStateBodypart();
        color_2_State = new ColorStateBodypart();
        color_3_State = new ColorStateBodypart();

        colorPressed = -1;
    }

    

    /// <summary>
    /// Arrow handlers act only when passed true and move the strip one button width.
    /// </summary>
    public void LeftClicked(bool t) {
        if (t) {
            MoveScrollOneBy(-1);
        }
    }

    public void RightClicked(bool t) {
        if (t) {
            MoveScrollOneBy(1);
        }
    }

    public void LeftClicked_2(bool t) {
        if (t) {
            MoveScrollTwoBy(-1);
        }
    }

    public void RightClicked_2(bool t) {
        if (t) {
            MoveScrollTwoBy(1);
        }
    }

    /// <summary>
    /// One step equals the width of the first child divided by the content width, in normalized
    /// units. Every button is taken to be as wide as the first. Example: content 1000 wide and
    /// buttons 200 wide give a step of 1/(1000/200) = 0.2, so element -1 moves by -0.2. With
    /// toPosition the position is set to 0.2 * (element - 1), so element 3 gives 0.4. The
    /// childCount check avoids GetChild(0) on an empty strip.
    /// </summary>
    public void MoveScrollOneBy(int element, bool toPosition = false) {
        if (!toPosition) {
            if (horizontal.content.childCount > 0) {
                horizontal.horizontalNormalizedPosition += (1f / (horizontal.content.sizeDelta.x / horizontal.content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * element;
            }
        } else {
            if (horizontal.content.childCount > 0) {
                horizontal.horizontalNormalizedPosition = (1f / (horizontal.content.sizeDelta.x / horizontal.content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * (element - 1);
            }
        }
    }

    /// <summary>
    /// Same step arithmetic as MoveScrollOneBy, applied to the second strip.
    /// </summary>
    public void MoveScrollTwoBy(int element, bool toPosition = false) {
        if (!toPosition) {
            if (horizontal_2.content.childCount > 0) {
                horizontal_2.horizontalNormalizedPosition += (1f / (horizontal_2.content.sizeDelta.x / horizontal_2.content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * element;
            }
        } else {
            if (horizontal_2.content.childCount > 0) {
                horizontal_2.horizontalNormalizedPosition = (1f / (horizontal_2.content.sizeDelta.x / horizontal_2.content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * (element - 1);
            }
        }
    }


    public void SetID(int i) {
        id = i;
    }


    public int GetID() {
        return id;
    }


    /// <summary>
    /// details must be assigned before PopulateTypes, which reads it. phase is taken from the
    /// global phase at this moment.
    /// </summary>
    public void SetDetails(PartDetails pd) {
        details = pd;

        partName.text = details.bodyPartName;

        number.text = details.number;

        PopulateTypes();
        settingsColors.gameObject.SetActive(details.settingsColors);
        settingsEdits.gameObject.SetActive(details.settingsEdits);
        settingsLayers.gameObject.SetActive(details.settingsLayers);

        phase = GameManager.gamePhase;
    }

    /// <summary>
    /// For each enabled strip, reads the button count from a TextAsset. A missing file or
    /// unparsable text leaves the count at 0. Image strips load textures named 1i, 2i and so on,
    /// and skip any that are missing, so the list can hold fewer buttons than the count and later
    /// indices shift down. Number strips create one button per count. DESIGN reads the J or S count
    /// file depending on Mode.
    /// </summary>
    public void PopulateTypes() {
        TextAsset txt;
        Texture tex;

        if (details.settingsTypes) {
            typeName.text = details.typeName;

            settingsTypes.gameObject.SetActive(details.settingsTypes);

            int typeCount = 0;
            if (details.imageType) {
                // The image strip's count file holds the number of icons, each loaded below as
                // "<n>i" with n starting at 1.
                txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfIcons") as TextAsset;

                if (txt != null)
                    int.TryParse(txt.text,out typeCount);

                for (int i = 0; i < typeCount; i++) {
                    tex = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/" + (i + 1) + "i") as Texture;

                    if (tex != null) {
                        GameObject typeButton = Instantiate(imagePrefab);

                        typeButton.GetComponent<TypeChooser>().SetData(this, i+1, details.bodyPartName, tex);

                        typeButton.transform.SetParent(typesContainer.transform, false);

                        typesButtons.Add(typeButton.GetComponent<Button>());
                    }
                }
            } else {
                // Only DESIGN has separate jersey and shorts pattern counts. Every other part
                // reads the single pattern count file.
                if (!details.bodyPartName.Equals("DESIGN")) {
                    txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfPatterns") as TextAsset;
                } else {
                    if (Mode == 0)
                        txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfPatternsJ") as TextAsset;
                    else
                        txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfPatternsS") as TextAsset;
                }

                if (txt != null)
                    int.TryParse(txt.text, out typeCount);

                for (int i = 0; i < typeCount; i++) {
                    GameObject typeButton = Instantiate(numberPrefab);

                    typeButton.GetComponent<TypeChooser>().SetData(this, i + 1, details.bodyPartName, null);

                    typeButton.transform.SetParent(typesContainer.transform, false);

                    typesButtons.Add(typeButton.GetComponent<Button>());
                }
            }

            // On the first fill oldType is still -1, so this call only highlights and scrolls. It
            // skips CheckForColorButtons.
            ChooseType(0);
        }

        if (details.settingsTypes_2) {
            typeName_2.text = details.typeName_2;

            settingsTypes_2.gameObject.SetActive(details.settingsTypes_2);

            int typeCount = 0;
            // The second strip's image branch reads the same icon count file and textures as the
            // first strip. The buttons differ only in being flagged with SetType(false).
            if (details.imageType_2) {
                txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfIcons") as TextAsset;

                if (txt != null)
                    int.TryParse(txt.text, out typeCount);

                for (int i = 0; i < typeCount; i++) {
                    tex = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/" + (i + 1) + "i") as Texture;

                    if (tex != null) {
                        GameObject typeButton = Instantiate(imagePrefab);

                        typeButton.GetComponent<TypeChooser>().SetData(this, i + 1, details.bodyPartName, tex);
                        // Marks this button as belonging to the second strip, to tell it apart
                        // from the first-strip buttons created with the same SetData call.
                        typeButton.GetComponent<TypeChooser>().SetType(false);
                        typeButton.transform.SetParent(typesContainer_2.transform, false);

                        typesButtons_2.Add(typeButton.GetComponent<Button>());
                    }
                }
            } else {
                txt = Resources.Load("Parts/Patterns/" + details.bodyPartName + "/#NumberOfPatterns") as TextAsset;

                if (txt != null)
                    int.TryParse(txt.text, out typeCount);

                for (int i = 0; i < typeCount; i++) {
                    GameObject typeButton = Instantiate(numberPrefab);

                    typeButton.GetComponent<TypeChooser>().SetData(this, i + 1, details.bodyPartName, null);
                    typeButton.GetComponent<TypeChooser>().SetType(false);

                    typeButton.transform.SetParent(typesContainer_2.transform, false);

                    typesButtons_2.Add(typeButton.GetComponent<Button>());
                }
            }

            ChooseType_2(0);
        }
    }


    

    /// <summary>
    /// Resets the previous button to deselectedColor and paints the new one selectedColor, for both
    /// normal and highlighted states. It then records the index and scrolls the strip to it.
    /// Color-button visibility is rechecked only when a previous choice existed, so the initial
    /// ChooseType(0) leaves the swatches untouched.
    /// </summary>
    public void ChooseType(int index) {
        if (oldType != -1) {
            buttonColors = typesButtons[oldType].colors;
            buttonColors.normalColor = deselectedColor;
            buttonColors.highlightedColor = deselectedColor;
            typesButtons[oldType].colors = buttonColors;

            buttonColors = typesButtons[index].colors;
            buttonColors.normalColor = selectedColor;
            buttonColors.highlightedColor = selectedColor;
            typesButtons[index].colors = buttonColors;


            oldType = index;

            CheckForColorButtons();

            // Passes the zero-based index with toPosition, so index 2 sets the position to one
            // step (step * (2 - 1)).
            MoveScrollOneBy(index, true);
        } else {
            buttonColors = typesButtons[index].colors;
            buttonColors.normalColor = selectedColor;
            buttonColors.highlightedColor = selectedColor;
            typesButtons[index].colors = buttonColors;

            oldType = index;

            MoveScrollOneBy(index, true);
        }
    }

    /// <summary>
    /// Mirrors ChooseType for the second strip, using oldType_2, buttonColors_2 and the second
    /// scroll view. CheckForColorButtons reads oldType_2 only for NECK.
    /// </summary>
    public void ChooseType_2(int index) {
        if (oldType_2 != -1) {
            buttonColors_2 = typesButtons_2[oldType_2].colors;
            buttonColors_2.normalColor = deselectedColor;
            buttonColors_2.highlightedColor = deselectedColor;
            typesButtons_2[oldType_2].colors = buttonColors_2;

            buttonColors_2 = typesButtons_2[index].colors;
            buttonColors_2.normalColor = selectedColor;
            buttonColors_2.highlightedColor = selectedColor;
            typesButtons_2[index].colors = buttonColors_2;


            oldType_2 = index;

            CheckForColorButtons();

            MoveScrollTwoBy(index, true);
        } else {
            buttonColors_2 = typesButtons_2[index].colors;
            buttonColors_2.normalColor = selectedColor;
            buttonColors_2.highlightedColor = selectedColor;
            typesButtons_2[index].colors = buttonColors_2;

            oldType_2 = index;

            MoveScrollTwoBy(index, true);
        }
    }

    

    /// <summary>
    /// Runs on every layer press but acts only for the current row, and only when the current layer
    /// index is not -1. Passing colorPressed back into ColorPressed always reaches its closing
    /// branch: with -1 the first test fails because id is -1, and with 1 to 3 the id equals
    /// colorPressed.
    /// </summary>
    public void CloseColorWheel() {
        if (UIManager.bodypartId == id && LayersManager.currentLayer.layerIndex != -1) {
            ColorPressed(colorPressed);
        }
    }

    /// <summary>
    /// Closes the wheel without the toggle logic, and keeps the closed swatch in oldColorPressed
    /// for SetColorState.
    /// </summary>
    public void CloseColorWheelBodypartOnly() {
        oldColorPressed = colorPressed;
        colorPressed = -1;
        GameManager.instance.uiManager.ColorPressed(false, false);
    }

    /// <summary>
    /// Replaces the current layer with a new LayerID and broadcasts a layer press so listeners see
    /// the reset.
    /// </summary>
    public void CloseLayerTool() {
        LayersManager.currentLayer = new LayerID();
        EventsManager.ExecOnLayerPressed();
    }

    /// <summary>
    /// Three cases, traced from the code. With nothing open, pressing 2 opens the wheel with (true,
    /// false) and binds swatch 2 and its saved slider state. With 2 open, pressing 3 switches with
    /// (true, true). Pressing 3 again closes the wheel. UIManager.currentColorId is updated even
    /// when closing. An id outside 1 to 3 still opens the wheel but binds no swatch.
    /// </summary>
    public void ColorPressed(int id) {
        UIManager.currentColorId = id;
        if (colorPressed == -1 && id != -1) { //no color is pressed
            oldColorPressed = id;

            colorPressed = id;
            GameManager.instance.uiManager.ColorPressed(true, false);

            switch (colorPressed) {
                case 1: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_1);
                    ColorSlider.instance.SetToValues(color_1_State);
                    break;
                }
                case 2: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_2);
                    ColorSlider.instance.SetToValues(color_2_State);
                    break;
                }
                case 3: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_3);
                    ColorSlider.instance.SetToValues(color_3_State);
                    break;
                }
                default:
                    break;
            }
        } else if (colorPressed != id) {//a color is pressed but it's a new different one
            oldColorPressed = id;

            colorPressed = id;
            GameManager.instance.uiManager.ColorPressed(true, true);

            switch (colorPressed) {
                case 1: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_1);
                    ColorSlider.instance.SetToValues(color_1_State);
                    break;
                }
                case 2: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_2);
                    ColorSlider.instance.SetToValues(color_2_State);
                    break;
                }
                case 3: {
                    ColorManager.instance.SetBodypartAndColor(partName.text, colorPressed, color_3);
                    ColorSlider.instance.SetToValues(color_3_State);
                    break;
                }
                default:
                    break;
            }
        } else {
            oldColorPressed = colorPressed;

            colorPressed = -1;
            GameManager.instance.uiManager.ColorPressed(false, false);
        }
    }



    /// <summary>
    /// Looks up how many colors the chosen pattern uses. DESIGN uses the jersey or shorts table
    /// according to phase, NECK uses the second-strip index, and SHOULDER uses the first. A count
    /// of 1 hides swatches 2 and 3, 2 hides only swatch 3, and 3 shows both. Any other value,
    /// including -1 for other parts, leaves visibility as it was. Swatch 1 is never hidden.
    /// </summary>
    private void CheckForColorButtons() {
        int colorCount = -1;

        if (details.bodyPartName.Equals("DESIGN")) {
            if (phase.Equals(GameManager.PHASE.JERSEY))
                colorCount = GameManager.instance.JerseyPatternColors[oldType];

            if (phase.Equals(GameManager.PHASE.SHORTS))
                colorCount = GameManager.instance.ShortsPatternColors[oldType];
        }

        if (details.bodyPartName.Equals("NECK")) {
            colorCount = GameManager.instance.NeckPatternColors[oldType_2];
        }

        if (details.bodyPartName.Equals("SHOULDER")) {
            colorCount = GameManager.instance.NeckPatternColors[oldType];
        }


        switch (colorCount) {
            case 1:
                color_2.gameObject.SetActive(false);
                color_3.gameObject.SetActive(false);
                break;
            case 2:
                color_2.gameObject.SetActive(true);
                color_3.gameObject.SetActive(false);
                break;
            case 3:
                color_2.gameObject.SetActive(true);
                color_3.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every row receives this broadcast, and each first resets its own strips to the chosen type.
    /// The row whose id matches in the current phase toggles: opening sets currentBodypart and
    /// opens its panels, and closing shuts the panels, the color wheel and the layer tool. Any
    /// other row that is open closes, so at most one row stays open after a press.
    /// </summary>
    public void BodypartSelectDeselectEvent() {
        ResetScrollPosition();

        if (UIManager.bodypartId.Equals(id) && phase.Equals(GameManager.gamePhase)) {
            CheckForColorButtons();

            if (selected) {
                selected = false;
                EnableDisableRenderCamera(selected);

                if (details.settingsTypes)
                    settingsTypes.SetBool("isOpen", false);

                if (details.settingsTypes_2)
                    settingsTypes_2.SetBool("isOpen", false);

                if (details.settingsColors) {
                    settingsColors.SetBool("isOpen", false);
                }

                if (details.settingsEdits) {
                    settingsEdits.SetBool("isOpen", false);
                }

                if (details.settingsLayers) {
                    settingsLayers.SetBool("isOpen", false);
                }

                CloseColorWheelBodypartOnly();

                CloseLayerTool();

                StopCoroutine(positioning);
            } else {
                selected = true;

                GameManager.currentBodypart = id;

                // The camera is switched on only after a 0.2 second delay, while closing switches
                // it off at once.
                StartCoroutine(WaitForEnablingRenderCanvas());

                if (details.settingsTypes)
                    settingsTypes.SetBool("isOpen", true);

                if (details.settingsTypes_2)
                    settingsTypes_2.SetBool("isOpen", true);

                if (details.settingsColors) {
                    // NUMBER and NAME show two swatches, and the camera is turned 180 degrees when
                    // they open.
                    if (details.bodyPartName.Equals("NUMBER") || details.bodyPartName.Equals("NAME")) {
                        color_3.gameObject.SetActive(false);
                        GameManager.instance.RotateCamera(180f);
                    }
                    settingsColors.SetBool("isOpen", true);
                }

                if (details.settingsEdits) {
                    settingsEdits.SetBool("isOpen", true);
                }

                if (details.settingsLayers) {
                    settingsLayers.SetBool("isOpen", true);
                }

                // Starts the two-stage scroll into view. The handle is stored so a later close can
                // stop it.
                positioning = StartCoroutine(WaitALittle());
            }
        } else {
            if (selected) {
                selected = false;
                EnableDisableRenderCamera(selected);

                if (details.settingsTypes) {
                    settingsTypes.SetBool("isOpen", false);
                }
                if (details.settingsTypes_2) {
                    settingsTypes_2.SetBool("isOpen", false);
                }
                if (details.settingsColors) {
                    settingsColors.SetBool("isOpen", false);
                }

                if (details.settingsEdits) {
                    settingsEdits.SetBool("isOpen", false);
                }

                if (details.settingsLayers) {
                    settingsLayers.SetBool("isOpen", false);
                }

                CloseColorWheelBodypartOnly();

                CloseLayerTool();

                StopCoroutine(positioning);
            }
        }
    }
    
    /// <summary>
    /// Reads selected after the wait, so a row closed within 0.2 seconds turns its camera off
    /// rather than on.
    /// </summary>
    IEnumerator WaitForEnablingRenderCanvas() {
        yield return new WaitForSeconds(0.2f);
        EnableDisableRenderCamera(selected);
    }

    /// <summary>
    /// Button entry point. It writes the shared id first, because every listener compares against
    /// it when the event fires.
    /// </summary>
    public void BodypartSelectDeselect() {
        UIManager.bodypartId = id;

        EventsManager.ExecOnBodypartPressed();
    }

    /// <summary>
    /// Waits 0.6 seconds, then overwrites positioning with the inner coroutine so StopCoroutine
    /// targets the stage that is running.
    /// </summary>
    IEnumerator WaitALittle() {
        yield return new WaitForSeconds(0.6f);

        positioning = StartCoroutine(PositionObjectInScroll());
    }


    /// <summary>
    /// Scrolls the grandparent's vertical ScrollRect by 0.05 per frame until this row's positioner
    /// is within 0.05 units vertically of the grandparent's child named Positioner. When the row
    /// sits too low, the normalized position is lowered, and when too high, it is raised. The loop
    /// also stops at either end, below 0.01 or above 0.99. The hierarchy must provide that
    /// ScrollRect and that child.
    /// </summary>
    IEnumerator PositionObjectInScroll() {
        while (positioner.position.y < transform.parent.parent.Find("Positioner").position.y - 0.05f || positioner.position.y > transform.parent.parent.Find("Positioner").position.y + 0.05f) {
            if (positioner.position.y < transform.parent.parent.Find("Positioner").position.y) {
                if(transform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition > 0.01f)
                    transform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition -= 0.05f;
                else
                    break;
            } else if (positioner.position.y > transform.parent.parent.Find("Positioner").position.y) {
                if (transform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition < 0.99f)
                    transform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition += 0.05f;
                else
                    break;
            }
            
            

            yield return null;
        }

        yield return null;
    }


    /// <summary>
    /// Moves both strips back to their chosen type, using the same zero-based index convention as
    /// ChooseType.
    /// </summary>
    public void ResetScrollPosition() {
        MoveScrollOneBy(oldType, true);
        MoveScrollTwoBy(oldType_2, true);
    }


    /// <summary>
    /// Maps the part to its render camera. DESIGN and NUMBER pick jersey or shorts by Mode, NAME
    /// always uses the jersey camera, and NECK and SHOULDER have their own.
    /// </summary>
    public void EnableDisableRenderCamera(bool b) {
        if (details.bodyPartName.Equals("DESIGN")) {
            if (Mode == 0) {
                RenderCamerasController.instance.SetJerseyCamera(b);
            }
            else {
                RenderCamerasController.instance.SetShortsCamera(b);
            }
        }

        if (details.bodyPartName.Equals("NECK")) {
            RenderCamerasController.instance.SetNeckCamera(b);
        }

        if (details.bodyPartName.Equals("SHOULDER")) {
            RenderCamerasController.instance.SetShoulderCamera(b);
        }

        if (details.bodyPartName.Equals("NUMBER")) {
            if (Mode == 0) {
                RenderCamerasController.instance.SetJerseyCamera(b);
            } else {
                RenderCamerasController.instance.SetShortsCamera(b);
            }
        }

        if (details.bodyPartName.Equals("NAME")) {
            RenderCamerasController.instance.SetJerseyCamera(b);
        }
    }

    /// <summary>
    /// Writes only NECK, NUMBER in Mode 0, and NAME. Types are stored as zero-based indices, and
    /// colors as RGBA hex strings without a leading '#'.
    /// </summary>
    public void Save() {
        if (details.bodyPartName.Equals("NECK")) {
            GameDetails.instance.NeckType = oldType;
        }
        if (details.bodyPartName.Equals("NUMBER")) {
            if (Mode == 0) {
                GameDetails.instance.NumberOutline_J = FontManager.outline;
                GameDetails.instance.NumberFont_J = oldType;
                GameDetails.instance.NumberColor_J = new string[2] {ColorUtility.ToHtmlStringRGBA(color_1.color),ColorUtility.ToHtmlStringRGBA(color_2.color)};
            }
        }
        if (details.bodyPartName.Equals("NAME")) {
            GameDetails.instance.NameOutline = FontManager.outlineName;
            GameDetails.instance.NameFont = oldType;
            GameDetails.instance.NameColor = new string[2] { ColorUtility.ToHtmlStringRGBA(color_1.color), ColorUtility.ToHtmlStringRGBA(color_2.color) };
        }
    }

    /// <summary>
    /// Reverses Save. ChooseType takes the stored zero-based index, LoadPattern receives index + 1
    /// to match the one-based pattern numbering, and '#' is prepended so TryParseHtmlString accepts
    /// the hex. Swatch 2 is shown only when the stored outline flag is set.
    /// </summary>
    public void Load() {
        if (details.bodyPartName.Equals("NECK")) {
            ChooseType(GameDetails.instance.NeckType);
            DesignManager.instance.LoadPattern(GameDetails.instance.NeckType + 1, details.bodyPartName, 0, true);
        }
        if (details.bodyPartName.Equals("NUMBER")) {
            if (Mode == 0) {
                ChooseType(GameDetails.instance.NumberFont_J);
                Color c;
                ColorUtility.TryParseHtmlString("#"+ GameDetails.instance.NumberColor_J[0], out c);
                color_1.color = c;
                ColorUtility.TryParseHtmlString("#" + GameDetails.instance.NumberColor_J[1], out c);
                color_2.color = c;
                ColorManager.instance.LoadColors(1, color_1.color, 0, details.bodyPartName);
                ColorManager.instance.LoadColors(2, color_2.color, 0, details.bodyPartName);
                FontManager.outline = GameDetails.instance.NumberOutline_J;
                color_2.gameObject.SetActive(FontManager.outline);

                DesignManager.instance.LoadPattern(GameDetails.instance.NumberFont_J + 1, details.bodyPartName, 0, false);
            }
        }
        if (details.bodyPartName.Equals("NAME")) {
            ChooseType(GameDetails.instance.NameFont);
            Color c;
            ColorUtility.TryParseHtmlString("#" + GameDetails.instance.NameColor[0], out c);
            color_1.color = c;
            ColorUtility.TryParseHtmlString("#" + GameDetails.instance.NameColor[1], out c);
            color_2.color = c;
            ColorManager.instance.LoadColors(1, color_1.color, 0, details.bodyPartName);
            ColorManager.instance.LoadColors(2, color_2.color, 0, details.bodyPartName);
            FontManager.outlineName = GameDetails.instance.NameOutline;
            color_2.gameObject.SetActive(FontManager.outlineName);

            DesignManager.instance.LoadPattern(GameDetails.instance.NameFont + 1, details.bodyPartName, 0, false);
        }
    }

    /// <summary>
    /// Applies defaults by selecting type 0 and fixed swatch colors. NUMBER and NAME use the parsed
    /// hex color c with black for the outline swatch. Only the swatch images change. The per-swatch
    /// slider states are left as they were.
    /// </summary>
    private void ChooseDefault() {
        Color c;
        ColorUtility.TryParseHtmlString("#4965CAFF", out c);

        if (details.bodyPartName.Equals("DESIGN")) {
            if (Mode == 0) {
                ChooseType(0);
                color_1.color = Color.blue;
                color_3.color = Color.red;
                color_2.color = Color.white;
            }
            else {
                ChooseType(0);
                color_1.color = Color.blue;
                color_3.color = Color.red;
                color_2.color = Color.white;
            }
        }
        if (details.bodyPartName.Equals("NECK")) {
            ChooseType(0);
            ChooseType_2(0);
            color_1.color = Color.blue;
            color_3.color = Color.red;
            color_2.color = Color.white;
        }
        if (details.bodyPartName.Equals("SHOULDER")) {
            ChooseType(0);
            color_1.color = Color.blue;
            color_3.color = Color.red;
            color_2.color = Color.white;
        }
        if (details.bodyPartName.Equals("NUMBER")) {
            ChooseType(0);
            color_2.gameObject.SetActive(FontManager.outline);
            color_1.color = c;
            color_2.color = Color.black;
        }
        if (details.bodyPartName.Equals("NAME")) {
            ChooseType(0);
            color_2.gameObject.SetActive(FontManager.outlineName);
            color_1.color = c;
            color_2.color = Color.black;
        }
    }

    /// <summary>
    /// Copies the slider's current state into the slot named by oldColorPressed. It acts only when
    /// this row is current, Mode matches the phase (0 for jersey, 1 otherwise), and the color is
    /// not being edited inside a layer.
    /// </summary>
    public void SetColorState() {
        if (GameManager.gamePhase == GameManager.PHASE.JERSEY) {
            if (UIManager.bodypartId.Equals(id) && Mode==0 && !LayerEdit.colorInLayer) {
                switch (oldColorPressed) {
                    case 1:
                        color_1_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                    case 2:
                        color_2_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                    case 3:
                        color_3_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                }
            }
        } else {
            if (UIManager.bodypartId.Equals(id) && Mode == 1 && !LayerEdit.colorInLayer) {
                switch (oldColorPressed) {
                    case 1:
                        color_1_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                    case 2:
                        color_2_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                    case 3:
                        color_3_State = new ColorStateBodypart(ColorSlider.csb);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes the same six handlers that Awake added.
    /// </summary>
    void OnDestroy() {
        EventsManager.OnSaveColorState -= SetColorState;
        EventsManager.OnBodypartPressed -= BodypartSelectDeselectEvent;
        EventsManager.OnLayerPressed -= CloseColorWheel;
        EventsManager.OnSaveData -= Save;
        EventsManager.OnLoadData -= Load;
        EventsManager.OnDefault -= ChooseDefault;
    }
}
