/*
 * When called with "isOpen" false, asks AnimationManager to close the bodypart list.
 */
using UnityEngine;

public class PartNameClose : MonoBehaviour
{
    public AnimationManager am;

    public void Closed()
    {
        if (!GetComponent<Animator>().GetBool("isOpen"))
        {
            am.BodypartListClose();
        }
    }
}
