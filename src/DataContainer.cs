/*
 * Bundles one jersey's design settings, raw texture bytes and two textures, so they can be passed
 * to and saved as a single object.
 */
using UnityEngine;

public class DataContainer
{
    public GameData gd;
    public GameTexturesData gtd;
    public Texture2D savedJersey;
    public Texture2D storeJersey;

    public DataContainer()
    {
        savedJersey = new Texture2D(1, 1);
        storeJersey = new Texture2D(1, 1);
        gd = new GameData();
        // Each color array gets two empty slots, and the name outline starts on.
        gd.numberColor_J = new string[2];
        gd.nameColor = new string[2];
        gd.teamNameColor = new string[2];
        gd.nameOutline = true;
        gtd = new GameTexturesData();
        gtd.thumb = null;
        gtd.jerseyPlayer = null;
        gtd.jerseyTexture = null;
        gtd.shortsTexture = null;
        gtd.neckTexture = null;
        gtd.shoulderTexture = null;
    }
}
