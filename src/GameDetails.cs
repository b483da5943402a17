/*
 * Keeps the active jersey design in one scene-wide instance and exposes its settings and texture
 * bytes as pass-through properties over the container's gd and gtd. Start creates a fresh
 * container, and SetData swaps in another. Saving waits one second before Save hands the container
 * either to the data manager and then moves to the next phase, or to the preset loader's store
 * save, depending on GameManager.normalSave.
 */
using UnityEngine;

public class GameDetails : MonoBehaviour
{
    public static GameDetails instance;
    DataContainer dc;

    public byte[] JerseyTexture
    {
        get { return dc.gtd.jerseyTexture; }
        set { dc.gtd.jerseyTexture = value; }
    }
    public byte[] ShortsTexture
    {
        get { return dc.gtd.shortsTexture; }
        set { dc.gtd.shortsTexture = value; }
    }

    public byte[] NeckTexture
    {
        get { return dc.gtd.neckTexture; }
        set { dc.gtd.neckTexture = value; }
    }

    public int NeckType
    {
        get { return dc.gd.neckType; }
        set { dc.gd.neckType = value; }
    }

    public byte[] ShoulderTexture
    {
        get { return dc.gtd.shoulderTexture; }
        set { dc.gtd.shoulderTexture = value; }
    }

    public int NumberFont_J
    {
        get { return dc.gd.numberFont_J; }
        set { dc.gd.numberFont_J = value; }
    }

    public string[] NumberColor_J
    {
        get { return dc.gd.numberColor_J; }
        set { dc.gd.numberColor_J = value; }
    }

    public bool NumberOutline_J
    {
        get { return dc.gd.numberOutline_J; }
        set { dc.gd.numberOutline_J = value; }
    }

    public int NameFont
    {
        get { return dc.gd.nameFont; }
        set { dc.gd.nameFont = value; }
    }

    public float NameCurve
    {
        get { return dc.gd.nameCurve; }
        set { dc.gd.nameCurve = value; }
    }

    public string[] NameColor
    {
        get { return dc.gd.nameColor; }
        set { dc.gd.nameColor = value; }
    }

    public bool NameOutline
    {
        get { return dc.gd.nameOutline; }
        set { dc.gd.nameOutline = value; }
    }

    public int TeamNameFont
    {
        get { return dc.gd.teamNameFont; }
        set { dc.gd.teamNameFont = value; }
    }

    public string[] TeamNameColor
    {
        get { return dc.gd.teamNameColor; }
        set { dc.gd.teamNameColor = value; }
    }

    public bool TeamNameOutline
    {
        get { return dc.gd.teamNameOutline; }
        set { dc.gd.teamNameOutline = value; }
    }

    public byte[] Thumb
    {
        get { return dc.gtd.thumb; }
        set { dc.gtd.thumb = value; }
    }

    public byte[] JerseyPlayer
    {
        get { return dc.gtd.jerseyPlayer; }
        set { dc.gtd.jerseyPlayer = value; }
    }

    public GameData GD
    {
        get { return dc.gd; }
        set { dc.gd = value; }
    }

    private void Awake()
    {
        // A later Awake on another instance replaces this reference.
        instance = this;        
    }

    void Start()
    {
        // Runs after Awake, so the properties throw NullReferenceException until here unless
        // SetData ran first, and a container set before this Start is overwritten.
        dc = new DataContainer();
    }
    public void SetData(DataContainer dc)
    {
        // Keeps the caller's object, so property writes change that same container.
        this.dc = dc;
    }

    public void Saving()
    {
        // Invoke finds Save by its name, so renaming Save stops saving without a compile error.
        Invoke("Save", 1);
    }

    public void Save()
    {
        if (GameManager.normalSave)
        {
            GameManager.instance.dataManager.Save(dc);
            GameManager.instance.NextPhase();
        }
        else
        {
            PresetsLoader.instance.SaveFromStore(dc);
        }
    }
}
