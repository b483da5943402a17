/*
 * Animation event handlers that act only when the Animator's "isOpen" flag matches the transition
 * that just ended.
 */
using UnityEngine;

public class BodypartListOpen : MonoBehaviour
{
    public AnimationManager am;
    public GameManager gm;

    public void Closed()
    {
        if (!GetComponent<Animator>().GetBool("isOpen"))
        {
            // GameManager.back decides whether closing moves to the next phase or returns to the
            // previous one.
            if (!GameManager.back)
            {
                gm.NextPhase();
            }
            else
            {
                gm.PreviousPhase();
            }
        }
    }

    public void Opened()
    {
        if (GetComponent<Animator>().GetBool("isOpen"))
        {
            am.PartNameOpen();
            Debug.Log("Otvoreno");
        }
    }
}
