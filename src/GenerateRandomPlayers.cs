/*
 * Holds only an inspector reference to a player's skinned mesh renderer.
 */
using UnityEngine;

public class GenerateRandomPlayers : MonoBehaviour
{
    public SkinnedMeshRenderer skmPlayer;
}
