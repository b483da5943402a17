/*
 * Holds encoded image bytes for each jersey part, the thumbnail and the player image; every field
 * starts null.
 */
using UnityEngine;

public class GameTexturesData
{
    public byte[] jerseyTexture;
    public byte[] shortsTexture;
    public byte[] neckTexture;
    public byte[] shoulderTexture;
    public byte[] thumb;
    public byte[] jerseyPlayer;
}
