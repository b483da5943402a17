/*
 * Turns on the camera's depth texture at start, setting Depth only when the mode is None, so a
 * mode set earlier stays.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Set();
	}

    private void Set()
    {
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
