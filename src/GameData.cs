/*
 * Serializable jersey design settings: neck type, font indexes, name curve, two-entry color arrays
 * and outline flags for number, player name and team name.
 */
using System;
using UnityEngine;

[Serializable]
public class GameData
{
    public int neckType;
    public int numberFont_J;
    public string[] numberColor_J;
    public bool numberOutline_J;
    public int nameFont;
    public float nameCurve;
    public string[] nameColor;
    public bool nameOutline;
    public int teamNameFont;
    public string[] teamNameColor;
    public bool teamNameOutline;
}
