/*
 * Holds a string id on a scene object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsComponent : MonoBehaviour
{
    public string id;
}
