/*
 * Raises the loading-animation-end event, then destroys this object's Animator.
 */
using UnityEngine;

public class CameraAnimationEnd : MonoBehaviour
{
    public void AnimationEnd()
    {
        EventsManager.ExecOnLoadingAnimationEnd();
        Destroy(GetComponent<Animator>());
    }
}
