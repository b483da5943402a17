/*
 * Reads and writes a menu's open state as the Animator's isOpen bool.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public bool IsOpen
    {
        get { return GetComponent<Animator>().GetBool("isOpen"); }
        set { GetComponent<Animator>().SetBool("isOpen", value); }
    }
}
