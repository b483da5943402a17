using UnityEngine;

public class CameraAnimationEnd : MonoBehaviour
{
    Animator anim;
    public void AnimationEnd()
    {
        EventsManager.ExecOnLoadingAnimationEnd();
        anim = GetComponent<Animator>();
        Destroy(anim);
    }
}
