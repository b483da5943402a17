/*
 * Serializable settings for one body part: its name and number, up to two type settings each with
 * an image or raw flag, and toggles for colors, edits and layers.
 */
using System;
using UnityEngine;

[Serializable]
public class PartDetails
{
    public string bodyPartName;
    public string number;
    public bool settingsTypes;
    public string typeName;
    public bool imageType; //true-image, false-raw

    public bool settingsTypes_2;
    public string typeName_2;
    public bool imageType_2; //true-image, false-raw

    public bool settingsColors;
    public bool settingsEdits;
    public bool settingsLayers;
}
