/*
 * Swaps the TextMeshPro font on a given text object for the asset matching one of the font indices
 * held by DesignManager, and applies or removes the outline according to static flags. The three
 * public static outline flags are shared by every caller and are set elsewhere, for example by
 * DesignManager.DefaultDesign, before fonts are reloaded.
 */
using UnityEngine;
using TMPro;

public class FontManager : MonoBehaviour
{
    public static FontManager instance;

    MeshRenderer mr;
    TypogenicFont tf;
    Material m;
    TMP_FontAsset font;
    Color c;

    public static bool outline = true;
    public static bool outlineName = true;
    public static bool outlineLayer = true;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// textKind selects the source: 0 for name, 1 for number, 2 for layer. Any other value leaves
    /// path empty and isOutlined true, so Fonts/SDF is requested. With fontNumberIndex 2 and
    /// textKind 1, the asset loaded is Fonts/2SDF.
    /// </summary>
    public void ChangeFont(GameObject textObject, float outlineWidth, int textKind = 0)
    {
        bool isOutlined = true;

        string path = string.Empty;

        switch (textKind)
        {
            case 0:
                isOutlined = outlineName;
                path = DesignManager.instance.fontIndex.ToString();
                break;
            case 1:
                isOutlined = outline;
                path = DesignManager.instance.fontNumberIndex.ToString();
                break;
            case 2:
                isOutlined = outlineLayer;
                path = DesignManager.instance.fontLayerIndex.ToString();
                break;
        }

        font = Resources.Load<TMP_FontAsset>("Fonts/" + path + "SDF");
        // The outline color is read before the swap because assigning a new font can replace
        // fontMaterial with that font's material; the color is written back afterwards. When the
        // flag is off, the width is set to 0 instead of outlineWidth.
        Color outlineColor = textObject.GetComponent<TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");

        // Clearing the font first makes the next assignment count as a change even when the same
        // asset is loaded again.
        textObject.GetComponent<TextMeshProUGUI>().font = null;
        textObject.GetComponent<TextMeshProUGUI>().font = font;
        textObject.GetComponent<TextMeshProUGUI>().fontMaterial.SetFloat("_OutlineWidth", isOutlined ? outlineWidth : 0);
        textObject.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", outlineColor);
    }
}
