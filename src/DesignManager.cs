/*
 * Swaps pattern textures on the jersey, neck, shoulder and shorts materials, and stores the
 * selected font indices for names, numbers and text layers. SetPattern picks jersey or shorts from
 * the current GameManager.gamePhase. LoadPattern instead picks from an explicit mode (0 for
 * jersey, any other value for shorts), so saved or default designs can be applied whatever phase
 * is active. Both call LoadTexture or LoadTextureForSaved, which leave the loaded texture in the
 * shared tex field for the caller to assign, so those two steps must stay in that order. Font
 * changes only store an index and then raise an event or call NameController.
 */
using System.Collections;
using UnityEngine;

public class DesignManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other components can reach this manager through DesignManager.instance;
    /// if several exist, the last one to wake is kept.
    /// </summary>
    public static DesignManager instance;

    public BBCreator bbc;

    public GameObject jerseyPattern;
    public GameObject neckPattern;
    public GameObject shortsPattern;
    public GameObject shoulderPattern;

    /// <summary>
    /// Filled in Start from renderer.material, which gives each renderer its own material instance,
    /// so texture changes affect only that part.
    /// </summary>
    Material shoulderMat;
    Material jerseyMat;
    Material neckMat;
    Material shortsMat;
    /// <summary>
    /// Scratch slot written by LoadTexture and LoadTextureForSaved and read by the caller right
    /// afterwards; it holds null if no Texture2D exists at the built path.
    /// </summary>
    Texture2D tex;

    /// <summary>
    /// Font indices read by FontManager.ChangeFont to build resource paths such as Fonts/1SDF; all
    /// three start at 1.
    /// </summary>
    [HideInInspector]
    public int fontIndex = 1;
    [HideInInspector]
    public int fontNumberIndex = 1;
    [HideInInspector]
    public int fontLayerIndex = 1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The materials are cached here, so DefaultDesign, SetPattern or LoadPattern called before
        // Start would find these fields still null.
        jerseyMat = jerseyPattern.GetComponent<MeshRenderer>().material;
        neckMat = neckPattern.GetComponent<MeshRenderer>().material;
        shortsMat = shortsPattern.GetComponent<MeshRenderer>().material;
        shoulderMat = shoulderPattern.GetComponent<MeshRenderer>().material;
    }

    /// <summary>
    /// Resets every part to pattern 1. The mode 0 calls target the jersey materials, the NECK call
    /// with imageType true swaps the jersey model through bbc.ChangeJersey(1), and the mode 1
    /// DESIGN call sets the shorts. Colors, layers, the OnDefault listeners and the loaded-texture
    /// flag are reset after the patterns.
    /// </summary>
    public void DefaultDesign()
    {
        RenderCamerasController.instance.SetJerseyCamera(true);
        
        LoadPattern(1, "DESIGN", 0);
        LoadPattern(1, "NECK", 0);
        LoadPattern(1, "NECK", 0, true);
        LoadPattern(1, "SHOULDER", 0);
        LoadPattern(1, "DESIGN", 1);

        // Each outline flag is switched on before its font load, so code that rebuilds the text in
        // reaction already reads the flag as set.
        FontManager.outlineName = true;
        LoadPattern(1, "NAME", 0);
        FontManager.outline = true;
        LoadPattern(1, "NUMBER", 0);

        ColorManager.instance.DefaultColors();
        LayersManager.instance.DeleteAll();

        EventsManager.ExecOnDefault();

        SaveHelper.instance.LoadedTextures(false);
    }

    /// <summary>
    /// Applies a user choice to the garment of the current phase. In JERSEY all six part names are
    /// handled; in any other phase only DESIGN (on the shorts material) and LAYER are, and other
    /// names change nothing. For NECK, imageType true treats index as a jersey model type rather
    /// than a neck texture. An unmatched name still schedules the asset cleanup.
    /// </summary>
    public void SetPattern(int index, string partName, bool imageType = false)
    {
        if (GameManager.gamePhase == GameManager.PHASE.JERSEY)
        {
            if (partName.Equals("DESIGN"))
            {
                LoadTexture(index, partName);
                jerseyMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("SHOULDER"))
            {
                LoadTexture(index, partName);
                shoulderMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("NECK"))
            {
                if (imageType)
                {
                    bbc.ChangeJersey(index);
                    ThumbCreator.instance.currentJerseyType = index;
                }
                else
                {
                    LoadTexture(index, partName);
                    neckMat.SetTexture("_DetailPattern", tex);
                }
            }
            if (partName.Equals("NUMBER"))
            {
                fontNumberIndex = index;
                EventsManager.ExecOnNumberFontChanged();
            }
            if (partName.Equals("NAME"))
            {
                fontIndex = index;
                NameController.instance.ChangeFont();
            }
            if (partName.Equals("LAYER"))
            {
                fontLayerIndex = index;
                EventsManager.ExecOnLayerFontChange();
            }
        }
        else
        {
            if (partName.Equals("DESIGN"))
            {
                LoadTexture(index, partName);
                shortsMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("LAYER"))
            {
                fontLayerIndex = index;
                EventsManager.ExecOnLayerFontChange();
            }
        }

        // Runs after every pattern change: the coroutine waits one frame and then calls
        // Resources.UnloadUnusedAssets, so textures no longer assigned to a material can be
        // released. LoadPattern does not schedule this.
        StartCoroutine(ReleaseResources());
    }

    IEnumerator ReleaseResources()
    {
        yield return null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Same dispatch as SetPattern, but driven by mode instead of the phase. For example,
    /// LoadPattern(1, "DESIGN", 1) puts Parts/Patterns/DESIGN/S/1 on the shorts material even while
    /// the jersey phase is active.
    /// </summary>
    public void LoadPattern(int index, string partName, int mode, bool imageType = false)
    {
        if (mode == 0)
        {
            if (partName.Equals("DESIGN"))
            {
                LoadTextureForSaved(index, partName, mode);
                jerseyMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("SHOULDER"))
            {
                LoadTextureForSaved(index, partName, mode);
                shoulderMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("NECK"))
            {
                if (imageType)
                {
                    bbc.ChangeJersey(index);
                    ThumbCreator.instance.currentJerseyType = index;
                }
                else
                {
                    LoadTextureForSaved(index, partName, mode);
                    neckMat.SetTexture("_DetailPattern", tex);
                }
            }
            if (partName.Equals("NUMBER"))
            {
                fontNumberIndex = index;
                EventsManager.ExecOnNumberFontChanged();
            }
            if (partName.Equals("NAME"))
            {
                fontIndex = index;
                NameController.instance.ChangeFont();
            }
            if (partName.Equals("LAYER"))
            {
                fontLayerIndex = index;
                EventsManager.ExecOnLayerFontChange();
            }
        }
        else
        {
            if (partName.Equals("DESIGN"))
            {
                LoadTextureForSaved(index, partName, mode);
                shortsMat.SetTexture("_DetailPattern", tex);
            }
            if (partName.Equals("LAYER"))
            {
                fontLayerIndex = index;
                EventsManager.ExecOnLayerFontChange();
            }
        }
    }

    /// <summary>
    /// Builds a Resources path of Parts/Patterns/&lt;part&gt;/J/&lt;index&gt; in the jersey phase
    /// and Parts/Patterns/&lt;part&gt;/S/&lt;index&gt; otherwise; index 4 for SHOULDER in JERSEY
    /// gives Parts/Patterns/SHOULDER/J/4. The result is null when no Texture2D exists there.
    /// </summary>
    public void LoadTexture(int index, string partName)
    {
        tex = new Texture2D(2, 2);

        if (GameManager.gamePhase == GameManager.PHASE.JERSEY)
            tex = Resources.Load("Parts/Patterns/" + partName + "/J/" + index) as Texture2D;
        else
            tex = Resources.Load("Parts/Patterns/" + partName + "/S/" + index) as Texture2D;
    }

    /// <summary>
    /// Same path scheme, but the J or S folder comes from mode: 0 selects J and any other value
    /// selects S.
    /// </summary>
    public void LoadTextureForSaved(int index, string partName, int mode)
    {
        tex = new Texture2D(2, 2);

        if (mode == 0)
            tex = Resources.Load("Parts/Patterns/" + partName + "/J/" + index) as Texture2D;
        else
            tex = Resources.Load("Parts/Patterns/" + partName + "/S/" + index) as Texture2D;
    }
}
