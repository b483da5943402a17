/*
 * Orbits a camera around a pivot point. The public methods only set angles, zoom, strafe, a target
 * field of view and a target pivot, and LateUpdate turns them into the camera's position and
 * rotation each frame, easing pivot and field of view toward their targets.
 */
using UnityEngine;

public class CameraControlScript : MonoBehaviour
{
    public Camera cam;
    public float distance = 10f;
    public float minVertical = -30f;
    public float maxVertical = 60f;
    public float speed = 5f;

    float horizontal;
    float vertical;
    float zoom = 0.4f;
    float strafe;
    float fov;
    Vector3 pivot;
    Vector3 targetPivot;

    void Awake()
    {
        pivot = transform.position;
        targetPivot = pivot;
        // cam must be assigned before Awake; its starting field of view becomes the first target.
        fov = cam.fieldOfView;
    }

    void LateUpdate()
    {
        // At speed 5 and 0.02 s per frame, t is 0.1, so each frame closes a tenth of the remaining
        // gap; at 0.2 s or more t clamps to 1 and the values snap.
        float t = Mathf.Clamp01(speed * Time.deltaTime);
        pivot = Vector3.Lerp(pivot, targetPivot, t);
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fov, t);

        Quaternion rotation = Quaternion.Euler(vertical, horizontal, 0f);
        // With distance 10 and zoom 0.4, the camera sits 4 units behind the pivot along the
        // rotated view and is shifted sideways by strafe.
        cam.transform.position = pivot + rotation * new Vector3(strafe, 0f, -distance * zoom);
        cam.transform.rotation = rotation;
    }

    public void RotateHorizontal(float delta)
    {
        horizontal += delta;
    }

    public void RotateVertical(float delta)
    {
        // The delta is subtracted and then clamped to minVertical..maxVertical, so a delta of 10
        // from 0 gives -10.
        vertical = Mathf.Clamp(vertical - delta, minVertical, maxVertical);
    }

    public void RotateToHorizontal(float angle)
    {
        horizontal = angle;
    }

    public void Zoom(float amount)
    {
        zoom = amount;
    }

    public void StrafeCamera(float offset)
    {
        strafe = offset;
    }

    public void MoveCamera(Transform helper, bool instant)
    {
        targetPivot = helper.position;

        if (instant)
            pivot = targetPivot;
    }

    public void ChangeFOV(float fov)
    {
        // Zero or negative values leave the target unchanged.
        if (fov > 0f)
            this.fov = fov;
    }
}
