/*
 * Keeps the colors of a kit preview in sync. It caches the material of each kit renderer once at
 * start, then writes colors into shader color properties or into the fill and outline of two text
 * objects. UI code first records which part and slot is being edited with SetBodypartAndColor, and
 * ChangeColor then paints that target and its swatch image. ChangeColor branches on the global
 * game phase, so the same part name can mean jersey or shorts. LoadColors instead takes an
 * explicit mode flag, and DefaultColors uses it to seed the starting kit, while GetColorForButton
 * reads the current values back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the active manager; if a scene holds two of these,
    /// whichever Awake runs last wins.
    /// </summary>
    public static ColorManager instance;

    /// <summary>
    /// Objects whose MeshRenderer materials are cached in Start; each must carry a MeshRenderer or
    /// Start throws.
    /// </summary>
    public GameObject jerseyCanvas;
    public GameObject shortsCanvas;
    public GameObject neckCanvas;
    public GameObject shoulderCanvas;
    public GameObject waistCanvas;
    /// <summary>
    /// Text objects for the back number and player name; each must carry a TextMeshProUGUI, which
    /// is fetched on every color read or write rather than cached.
    /// </summary>
    public GameObject backNumber;
    public GameObject playerName;

    /// <summary>
    /// Hidden from the Inspector, these hold the LAYER fill and outline colors set through
    /// ChangeColor, and listeners of the layer color event read them after it fires.
    /// </summary>
    [HideInInspector]
    public Color layerText, layerOutlineText;

    /// <summary>
    /// Material instances taken in Start; they stay null until Start runs, so any color call before
    /// then throws.
    /// </summary>
    Material jersey, shorts, neck, shoulder, waist;

    /// <summary>
    /// Selection stored by SetBodypartAndColor and consumed by ChangeColor: part name, slot number
    /// (1, 2 or 3) and the swatch Image that mirrors the picked color.
    /// </summary>
    string currentBodypart;
    int colorIndex;
    Image color;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Reading renderer.material gives each renderer its own material copy, so color changes
        // here don't spread to other objects that share the source material.
        jersey = jerseyCanvas.GetComponent<MeshRenderer>().material;
        shorts = shortsCanvas.GetComponent<MeshRenderer>().material;
        neck = neckCanvas.GetComponent<MeshRenderer>().material;
        shoulder = shoulderCanvas.GetComponent<MeshRenderer>().material;
        waist = waistCanvas.GetComponent<MeshRenderer>().material;
    }

    /// <summary>
    /// Must be called before ChangeColor, because ChangeColor writes straight to the stored Image
    /// and throws if it is still null.
    /// </summary>
    public void SetBodypartAndColor(string name, int colorId, Image color)
    {
        currentBodypart = name;
        colorIndex = colorId;
        this.color = color;
    }

    /// <summary>
    /// Seeds the starting kit through LoadColors with explicit targets, so it depends on neither
    /// the current phase nor the current selection. Mode 0 covers jersey design, neck, shoulder and
    /// the two text objects, while mode 1 covers only the shorts design and leaves the waist
    /// material as it was.
    /// </summary>
    public void DefaultColors()
    {
        /* Jersey */
        LoadColors(1, Color.blue, 0, "DESIGN");
        // Slot 3 writes _G and slot 2 writes _B, so this sequence ends with _R blue, _G red and _B
        // white.
        LoadColors(3, Color.red, 0, "DESIGN");
        LoadColors(2, Color.white, 0, "DESIGN");

        LoadColors(1, Color.blue, 0, "NECK");
        LoadColors(3, Color.red, 0, "NECK");
        LoadColors(2, Color.white, 0, "NECK");

        LoadColors(1, Color.blue, 1, "DESIGN");
        LoadColors(3, Color.red, 1, "DESIGN");
        LoadColors(2, Color.white, 1, "DESIGN");

        LoadColors(1, Color.blue, 0, "SHOULDER");
        LoadColors(3, Color.red, 0, "SHOULDER");
        LoadColors(2, Color.white, 0, "SHOULDER");

        Color blue;
        // The parse result is ignored; the parsed color becomes the fill of both the name and
        // number text, each with a black outline.
        ColorUtility.TryParseHtmlString("#4965CAFF", out blue);
        LoadColors(1, blue, 0, "NAME");
        LoadColors(2, Color.black, 0, "NAME");

        LoadColors(1, blue, 0, "NUMBER");
        LoadColors(2, Color.black, 0, "NUMBER");
    }

    /// <summary>
    /// Mode 0 targets the jersey side and mode 1 the shorts side. Any other mode, unknown part name
    /// or unlisted slot falls through every switch and changes nothing; for example LoadColors(2,
    /// c, 1, "NECK") does nothing because mode 1 only knows DESIGN and WAIST.
    /// </summary>
    public void LoadColors(int colorIndex, Color c, int mode, string currentBodypart)
    {
        if (mode == 0)
        {
            switch (currentBodypart)
            {
                case "DESIGN":
                    // Slots map to shader color properties as 1 to _R, 2 to _B and 3 to _G.
                    // ChangeColor and GetColorForButton use the same mapping, so a change here
                    // must be made in all three.
                    switch (colorIndex)
                    {
                        case 1:
                            jersey.SetColor("_R", c);
                            break;
                        case 2:
                            jersey.SetColor("_B", c);
                            break;
                        case 3:
                            jersey.SetColor("_G", c);
                            break;
                    }
                    break;
                case "NECK":
                    switch (colorIndex)
                    {
                        case 1:
                            neck.SetColor("_R", c);
                            break;
                        case 2:
                            neck.SetColor("_B", c);
                            break;
                        case 3:
                            neck.SetColor("_G", c);
                            break;
                    }
                    break;
                case "SHOULDER":
                    switch (colorIndex)
                    {
                        case 1:
                            shoulder.SetColor("_R", c);
                            break;
                        case 2:
                            shoulder.SetColor("_B", c);
                            break;
                        case 3:
                            shoulder.SetColor("_G", c);
                            break;
                    }
                    break;
                case "NUMBER":
                    // Text targets have only two slots: 1 sets the text's own color, 2 sets
                    // _OutlineColor on its font material, and slot 3 is ignored.
                    switch (colorIndex)
                    {
                        case 1:
                            backNumber.GetComponent<TextMeshProUGUI>().color = c;
                            break;
                        case 2:
                            backNumber.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", c);
                            break;
                    }
                    break;
                case "NAME":
                    switch (colorIndex)
                    {
                        case 1:
                            playerName.GetComponent<TextMeshProUGUI>().color = c;
                            break;
                        case 2:
                            playerName.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", c);
                            break;
                    }
                    break;
            }
        }

        // A separate if rather than else if; since mode can't be both 0 and 1, at most one block
        // runs.
        if (mode == 1)
        {
            switch (currentBodypart)
            {
                case "DESIGN":
                    switch (colorIndex)
                    {
                        case 1:
                            shorts.SetColor("_R", c);
                            break;
                        case 2:
                            shorts.SetColor("_B", c);
                            break;
                        case 3:
                            shorts.SetColor("_G", c);
                            break;
                    }
                    break;
                case "WAIST":
                    switch (colorIndex)
                    {
                        case 1:
                            waist.SetColor("_R", c);
                            break;
                        case 2:
                            waist.SetColor("_B", c);
                            break;
                        case 3:
                            waist.SetColor("_G", c);
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Applies a picked color to the target chosen by the last SetBodypartAndColor call, with the
    /// current game phase deciding whether DESIGN means the jersey or the shorts material.
    /// </summary>
    public void ChangeColor(Color c)
    {
        // The swatch is updated before any phase check, so it changes even when no branch below
        // matches the phase or part.
        color.color = c;

        if (GameManager.PHASE.JERSEY.Equals(GameManager.gamePhase))
        {
            switch (currentBodypart)
            {
                case "DESIGN":
                    switch (colorIndex)
                    {
                        case 1:
                            jersey.SetColor("_R", c);
                            break;
                        case 2:
                            jersey.SetColor("_B", c);
                            break;
                        case 3:
                            jersey.SetColor("_G", c);
                            break;
                    }
                    break;
                case "NECK":
                    switch (colorIndex)
                    {
                        case 1:
                            neck.SetColor("_R", c);
                            break;
                        case 2:
                            neck.SetColor("_B", c);
                            break;
                        case 3:
                            neck.SetColor("_G", c);
                            break;
                    }
                    break;
                case "SHOULDER":
                    switch (colorIndex)
                    {
                        case 1:
                            shoulder.SetColor("_R", c);
                            break;
                        case 2:
                            shoulder.SetColor("_B", c);
                            break;
                        case 3:
                            shoulder.SetColor("_G", c);
                            break;
                    }
                    break;
                case "NUMBER":
                    switch (colorIndex)
                    {
                        case 1:
                            backNumber.GetComponent<TextMeshProUGUI>().color = c;
                            break;
                        case 2:
                            backNumber.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", c);
                            break;
                    }
                    break;
                case "NAME":
                    switch (colorIndex)
                    {
                        case 1:
                            playerName.GetComponent<TextMeshProUGUI>().color = c;
                            break;
                        case 2:
                            playerName.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", c);
                            break;
                    }
                    break;
                // LAYER colors are kept in fields rather than on a material, and the event then
                // tells listeners to read them. The event fires even when the slot is neither 1
                // nor 2, leaving both fields unchanged.
                case "LAYER":
                    switch (colorIndex)
                    {
                        case 1:
                            layerText = c;
                            break;
                        case 2:
                            layerOutlineText = c;
                            break;
                    }

                    EventsManager.ExecOnLayerColorChange();
                    break;
            }
        }

        // In the shorts phase only DESIGN and LAYER are matched here; any other part name leaves
        // every material as it was.
        if (GameManager.PHASE.SHORTS.Equals(GameManager.gamePhase))
        {
            switch (currentBodypart)
            {
                case "DESIGN":
                    switch (colorIndex)
                    {
                        case 1:
                            shorts.SetColor("_R", c);
                            break;
                        case 2:
                            shorts.SetColor("_B", c);
                            break;
                        case 3:
                            shorts.SetColor("_G", c);
                            break;
                    }
                    break;
                case "LAYER":
                    switch (colorIndex)
                    {
                        case 1:
                            layerText = c;
                            break;
                        case 2:
                            layerOutlineText = c;
                            break;
                    }

                    EventsManager.ExecOnLayerColorChange();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads back the current color behind a part and slot so a button can show it, using the same
    /// phase split and slot mapping as ChangeColor. A match returns from inside the switch, and
    /// every break leads on to the fallback at the end.
    /// </summary>
    public Color GetColorForButton(string part, int colorId)
    {
        if (GameManager.PHASE.JERSEY.Equals(GameManager.gamePhase))
        {
            switch (part)
            {
                case "DESIGN":
                    switch (colorId)
                    {
                        case 1:
                            return jersey.GetColor("_R");
                        case 2:
                            return jersey.GetColor("_B");
                        case 3:
                            return jersey.GetColor("_G");
                    }
                    break;
                case "NECK":
                    switch (colorId)
                    {
                        case 1:
                            return neck.GetColor("_R");
                        case 2:
                            return neck.GetColor("_B");
                        case 3:
                            return neck.GetColor("_G");
                    }
                    break;
                case "SHOULDER":
                    switch (colorId)
                    {
                        case 1:
                            return shoulder.GetColor("_R");
                        case 2:
                            return shoulder.GetColor("_B");
                        case 3:
                            return shoulder.GetColor("_G");
                    }
                    break;
                case "NUMBER":
                    switch(colorId)
                    {
                        case 1:
                            return backNumber.GetComponent<TextMeshProUGUI>().color;
                        case 2:
                            return backNumber.GetComponent<TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");
                    }
                    break;
                case "NAME":
                    switch (colorId)
                    {
                        case 1:
                            return playerName.GetComponent<TextMeshProUGUI>().color;
                        case 2:
                            return playerName.GetComponent<TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");
                    }
                    break;
            }
        }
        // A separate if after the jersey block; only one phase can be current, so the jersey block
        // either returned already or matched nothing.
        if (GameManager.PHASE.SHORTS.Equals(GameManager.gamePhase))
        {
            switch (part)
            {
                case "DESIGN":
                    switch (colorId)
                    {
                        case 1:
                            return shorts.GetColor("_R");
                        case 2:
                            return shorts.GetColor("_B");
                        case 3:
                            return shorts.GetColor("_G");
                    }
                    break;
                case "WAIST":
                    switch (colorId)
                    {
                        case 1:
                            return waist.GetColor("_R");
                        case 2:
                            return waist.GetColor("_B");
                        case 3:
                            return waist.GetColor("_G");
                    }
                    break;
            }
        }
        // Fallback when phase, part or slot has no match, for example NECK in the shorts phase,
        // LAYER in any phase or slot 3 for NAME.
        return Color.red;
    }
}
