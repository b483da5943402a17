/*
 * Turns pointer input into camera moves through cameraScript. Dragging rotates except while
 * loading, and mouse scroll or a two-finger pinch zooms except in the main phase. Scroll and pinch
 * share ZoomAmount, which starts at 0.4 and is always clamped to 0.1–0.65 before it is passed to
 * Zoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class TouchCameraRotator : MonoBehaviour,  IDragHandler, IScrollHandler
{

    public CameraControlScript cameraScript;
    public float perspectiveZoomSpeed = 0.002f;
    private float ZoomAmount=0.4f; 


    public void OnDrag(PointerEventData _data)
    {
        if (!GameManager.PHASE.LOADING.Equals(GameManager.gamePhase))
        {
            // Drag deltas are halved, so a 10-pixel horizontal drag rotates by 5.
            cameraScript.RotateVertical(_data.delta.y / 2.0f);
            cameraScript.RotateHorizontal(_data.delta.x / 2.0f);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        if (!GameManager.PHASE.MAIN.Equals(GameManager.gamePhase))
        {
            // The wheel axis is halved before it is added, and the clamp keeps repeated scrolling
            // within range.
            ZoomAmount += Input.GetAxis("Mouse ScrollWheel") / 2.0f;
            ZoomAmount = Mathf.Clamp(ZoomAmount, 0.1f, 0.65f);
            cameraScript.Zoom(ZoomAmount);
        }
    }

    void Update() {
        if (!GameManager.PHASE.MAIN.Equals(GameManager.gamePhase))
        {
            if (Input.touchCount == 2)
            {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                ZoomAmount += deltaMagnitudeDiff * perspectiveZoomSpeed;
                ZoomAmount = Mathf.Clamp(ZoomAmount, 0.1f, 0.65f);
                cameraScript.Zoom(ZoomAmount);
            }
        }
    }
}
