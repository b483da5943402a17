/*
 * Styles a TextMeshPro team name from and into GameDetails. Load runs on the load event and
 * applies the saved fill colour, font and outline; Save runs on the save event and writes them
 * back. Handlers are added in Start and removed in OnDestroy, so the events never reach a
 * destroyed component.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class TeamNameController : MonoBehaviour {
    TextMeshProUGUI teamName;
    public Toggle outline;
	// Use this for initialization
	void Start () {
        teamName = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        teamName.fontMaterial.SetFloat("_OutlineWidth", 0.25f);

        EventsManager.OnLoadData += Load;
        EventsManager.OnSaveData += Save;
    }

    void Load()
    {
        Color col;
        ColorUtility.TryParseHtmlString("#" + GameDetails.instance.TeamNameColor[0], out col);
        teamName.color = col;
        // Font assets are named as a number followed by "SDF", so stored index 2 loads
        // "Fonts/3SDF".
        TMP_FontAsset asset = Resources.Load<TMP_FontAsset>("Fonts/" + (GameDetails.instance.TeamNameFont + 1) + "SDF");
        teamName.font = null;
        teamName.font = asset;

        teamName.fontMaterial.SetFloat("_OutlineWidth", GameDetails.instance.TeamNameOutline ? 0.25f : 0f) ;
        outline.isOn = GameDetails.instance.TeamNameOutline;

        ColorUtility.TryParseHtmlString("#" + GameDetails.instance.TeamNameColor[1], out col);
        teamName.fontMaterial.SetColor("_OutlineColor", col);
    }

    void Save()
    {
        // Reverses Load's naming: "3SDF" splits on 'S' into "3" and "DF", giving index 3 - 1 = 2.
        // A font whose name does not start with a number before its first 'S' makes int.Parse
        // throw.
        var fontNameParts = teamName.font.name.Split('S');
        // Colours are stored as RGBA hex without '#', which Load adds back before parsing.
        GameDetails.instance.TeamNameColor = new string[] { ColorUtility.ToHtmlStringRGBA(teamName.color), ColorUtility.ToHtmlStringRGBA(teamName.fontMaterial.GetColor("_OutlineColor")) };
        GameDetails.instance.TeamNameFont = int.Parse(fontNameParts[0]) - 1;
        GameDetails.instance.TeamNameOutline = outline.isOn;
    }


    private void OnDestroy()
    {
        EventsManager.OnLoadData -= Load;
        EventsManager.OnSaveData -= Save;
    }

}
