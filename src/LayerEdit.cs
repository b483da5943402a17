/*
 * Drives the text-layer editor panel: a singleton that builds font buttons at start, keeps one
 * highlighted and scrolled into view, and sends the two colour swatches to the shared colour
 * tools. Layer writes moverForColor, the swatches, the curve slider and the font choice through
 * instance when a text layer is loaded or selected, so Awake must run before any Layer uses it.
 * ColorPressed moves between no swatch, swatch 1 and swatch 2, hiding the layer tools while a
 * swatch is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LayerEdit : MonoBehaviour
{
    public static LayerEdit instance;
    public Animator layerEdit;
    public GameObject fontContainer;
    public ScrollRect horizontal;
    public Image color1;
    [HideInInspector]
    public IconMover moverForColor;
    public Image color2;
    public Slider curve;
    public Button toolsOpener;
    List<Button> typesButtons;
    ColorBlock buttonColors;
    public Color selectedColor;
    public Color deselectedColor;
    bool leftClicked = false;
    bool rightClicked = false;
    public float speedHorizontalScroll;
    /// <summary>
    /// SetOutline changes this flag and then fires the outline event.
    /// </summary>
    public static bool outlineLayer = true;
    public GameObject numberPrefab;
    [HideInInspector]
    public int colorPressed;
    private int oldColorPressed;
    public static bool colorInLayer = false;
    /// <summary>
    /// Index of the highlighted font button, -1 until the first ChooseType.
    /// </summary>
    int oldType = -1;
    /// <summary>
    /// Part name passed to the font buttons and to ColorManager.
    /// </summary>
    string partName = "LAYER";
    void Awake()
    {
        instance = this;
        colorPressed = -1;
    }

    void Start()
    {
        typesButtons = new List<Button>();
        LoadFonts();
        ChooseType(0);
    }

    public void SetOutline(bool toggle)
    {
        outlineLayer = toggle;
        EventsManager.ExecOnLayerOutlineChange();
    }

    public void ToggleLayerEdit(bool b)
    {
        if (b)
        {
            // Scrolls back to the selected font before the panel opens.
            ResetScrollPosition();
        }
        layerEdit.SetBool("isOpen", b);
    }

    public void LeftClicked(bool t)
    {
        if (t)
        {
            MoveScrollOneBy(-1);
        }

    }

    public void RightClicked(bool t)
    {
        if (t)
        {
            MoveScrollOneBy(1);
        }


    }
    /// <summary>
    /// One step is the first child's width over the content width: 1000-wide content with 100-wide
    /// children gives 0.1. Relative mode adds element steps, absolute mode sets (element - 1)
    /// steps, so element 3 sets 0.2. Nothing changes when the content has no children.
    /// </summary>
    public void MoveScrollOneBy(int element, bool toPosition = false)
    {

        if (!toPosition)
        {
            if (horizontal.content.transform.childCount > 0)
            {
                horizontal.horizontalNormalizedPosition += (1f / (horizontal.content.sizeDelta.x / horizontal.content.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * element;
            }
        }
        else
        {
            if (horizontal.content.transform.childCount > 0)
            {
                horizontal.horizontalNormalizedPosition = (1f / (horizontal.content.sizeDelta.x / horizontal.content.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)) * (element - 1);
            }
        }
    }

    void Update()
    {
        if (leftClicked)
        {
            // Scrolls continuously at speedHorizontalScroll per second while a flag is set.
            horizontal.horizontalNormalizedPosition -= Time.deltaTime * speedHorizontalScroll;
        }
        if (rightClicked)
        {
            horizontal.horizontalNormalizedPosition += Time.deltaTime * speedHorizontalScroll;
        }
    }




    public void LoadFonts()
    {
        int howMany = 0;
        GameObject temp;
        // The font count is read from a text asset; a missing asset or unparsable text leaves zero
        // buttons.
        TextAsset counter = Resources.Load<TextAsset>("Parts/Patterns/NAME/#NumberOfPatterns");
        if (counter != null)
        {
            int.TryParse(counter.text, out howMany);
        }
        for (int i = 0; i < howMany; ++i)
        {
            temp = Instantiate(numberPrefab);
            // Buttons get one-based numbers, while typesButtons and ChooseType use zero-based
            // indices.
            temp.GetComponent<TypeChooser>().SetLayerData(this, i + 1,partName);
            temp.transform.SetParent(fontContainer.transform, false);
            typesButtons.Add(temp.GetComponent<Button>());
        }
    }


    /// <summary>
    /// Unhighlights the previous button when there is one, then highlights index and scrolls to it;
    /// index must lie inside typesButtons.
    /// </summary>
    public void ChooseType(int index)
    {
        if (oldType != -1)
        {
            buttonColors = typesButtons[oldType].colors;
            buttonColors.normalColor = deselectedColor;
            buttonColors.highlightedColor = deselectedColor;
            typesButtons[oldType].colors = buttonColors;
            buttonColors = typesButtons[index].colors;
            buttonColors.normalColor = selectedColor;
            buttonColors.highlightedColor = selectedColor;
            typesButtons[index].colors = buttonColors;
            oldType = index;
            MoveScrollOneBy(index, true);
        }
        else
        {
            buttonColors = typesButtons[index].colors;
            buttonColors.normalColor = selectedColor;
            buttonColors.highlightedColor = selectedColor;
            typesButtons[index].colors = buttonColors;
            oldType = index;
            MoveScrollOneBy(index, true);
        }

    }

    public void ResetScrollPosition()
    {
        MoveScrollOneBy(oldType, true);
    }

    public void CurveChange()
    {
        EventsManager.ExecOnLayerCurveChange();
    }

    public void ColorPressed(int id)
    {
       
        // Stored before branching, so CloseColor can later resend the same id.
        UIManager.currentColorId = id;
       // Opens a swatch when none is open: 1 fills from color1 with ReturnColors(false), 2 from
       // color2 with ReturnColors(true), and any other id only switches to layer colour mode.
       if(colorPressed == -1 && id != -1)
        {
            oldColorPressed = id;
            colorPressed = id;
            switch (colorPressed)
                {
                    case 1:
                        ColorManager.instance.SetBodypartAndColor(partName, colorPressed, color1);
                        ColorSlider.instance.SetToValues(moverForColor.ReturnColors(false));
                        break;
                    case 2:
                        ColorManager.instance.SetBodypartAndColor(partName, colorPressed, color2);
                        ColorSlider.instance.SetToValues(moverForColor.ReturnColors(true));
                        break;
                }
            colorInLayer = true;
            GameManager.instance.uiManager.ColorPressedLayer(true, false);
            ToolsManager.instance.ToggleTools(false);
            toolsOpener.gameObject.SetActive(true);
        }
        else
        {
            // Switching to a different swatch differs only in the second flag passed to
            // ColorPressedLayer.
            if(colorPressed != id)
            {
                oldColorPressed = colorPressed;
                colorPressed = id;
                switch (colorPressed)
                {
                    case 1:
                        ColorManager.instance.SetBodypartAndColor(partName, colorPressed, color1);
                        ColorSlider.instance.SetToValues(moverForColor.ReturnColors(false));
                        break;
                    case 2:
                        ColorManager.instance.SetBodypartAndColor(partName, colorPressed, color2);
                        ColorSlider.instance.SetToValues(moverForColor.ReturnColors(true));
                        break;
                }
                colorInLayer = true;
                GameManager.instance.uiManager.ColorPressedLayer(true, true);
                ToolsManager.instance.ToggleTools(false);
                toolsOpener.gameObject.SetActive(true);
            }
            else
            {
                // The same id again, or -1 with nothing open, closes the colour picker and shows
                // the tools again.
                oldColorPressed = colorPressed;
                colorPressed = -1;
                GameManager.instance.uiManager.ColorPressedLayer(false, false);
                ToolsManager.instance.ToggleTools(true);
                toolsOpener.gameObject.SetActive(false);
            }
        }
        




    }

    public void CloseColor()
    {
        // When currentColorId still holds the open swatch, this takes the closing branch.
        ColorPressed(UIManager.currentColorId);
    }
}
