using UnityEngine;
using TMPro;

public class FontManager : MonoBehaviour
{
    public static FontManager instance;

    MeshRenderer mr;
    TypogenicFont tf;
    Material m;
    TMP_FontAsset f;
    Color c;

    public static bool outline = true;
    public static bool outlineName = true;
    public static bool outlineLayer = true;

    void Awake()
    {
        instance = this;
    }

    public void ChangeFont(GameObject gm, float outlineWidth, int number = 0)
    {
        bool isOutlined = true;

        string path = string.Empty;

        switch (number)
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

        f = Resources.Load<TMP_FontAsset>("Fonts/" + path + "SDF");
        Color clr = gm.GetComponent<TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");

        gm.GetComponent<TextMeshProUGUI>().font = null;
        gm.GetComponent<TextMeshProUGUI>().font = f;
        gm.GetComponent<TextMeshProUGUI>().fontMaterial.SetFloat("_OutlineWidth", isOutlined ? outlineWidth : 0);
        gm.GetComponent<TextMeshProUGUI>().fontMaterial.SetColor("_OutlineColor", clr);
    }
}
