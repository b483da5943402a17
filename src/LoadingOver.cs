/*
 * Relays animation events to LoaderScreen to end loading or start the camera animation.
 */
using UnityEngine;

public class LoadingOver : MonoBehaviour
{
    public LoaderScreen ls;

    public void LoadingEnd()
    {
        ls.DisableLoading();
    }

    public void StartCamera()
    {
        ls.StartCameraAnimation();
    }
}
