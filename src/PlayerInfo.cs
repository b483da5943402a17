using MelmeTix;
using UnityEngine;
using WCF;

/// <summary>
/// Plaier information are the information which we store into the prefabs of the player on the pitch that we get from web service
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Gets or sets the player info.
    /// </summary>
    /// <value>The player info.</value>
    [HideInInspector]
    public WCF.Player playerInfo;
}
