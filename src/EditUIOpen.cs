/*
 * Animation event handlers that open the part name or load details, each only while "isOpen" is
 * true.
 */
using UnityEngine;

public class EditUIOpen : MonoBehaviour
{
    public AnimationManager am;
    public UIManager uim;

    public void Opened()
    {
        if (GetComponent<Animator>().GetBool("isOpen"))
            am.PartNameOpen();
    }

    public void Closed()
    {
        if (GetComponent<Animator>().GetBool("isOpen"))
            uim.LoadDetails();
    }
}
