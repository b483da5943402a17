/*
 * Each frame, places this object as the mirror image of the render camera across the reflection
 * plane along one chosen axis. It also turns the object to look back along the mirrored view.
 */
using UnityEngine;

public class ReflectionScript : MonoBehaviour
{
    public enum Direction
    {
        X = 0,
        Y = 1,
        Z = 2
    }

    public int textureHeight;
    public GameObject reflectionPlane;
    public GameObject renderCamera;
    public GameObject verticalRotation;
    public GameObject horizontalRotation;
    RenderTexture rt;
    public Direction direction;
    float offset;
    Quaternion q;
    Camera cam;

    public float scaleX;
    public float scaleY;
    public float scaleZ;

    float aspect;
    int width, height;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Runs after Update, so it uses the camera's and plane's final positions for the frame.
    /// </summary>
    void LateUpdate()
    {
        if (direction == Direction.X)
        {
            // Mirrors by distance: a plane at x 2 and a camera at x 5 give an offset of -3 and a
            // position of x -1.
            offset = reflectionPlane.transform.position.x - renderCamera.transform.position.x;
            transform.position = new Vector3(reflectionPlane.transform.position.x + offset, renderCamera.transform.position.y, renderCamera.transform.position.z);
        }

        if (direction == Direction.Y)
        {
            offset = reflectionPlane.transform.position.y - renderCamera.transform.position.y;
            transform.position = new Vector3(renderCamera.transform.position.x, reflectionPlane.transform.position.y + offset, renderCamera.transform.position.z);
        }
            
        if (direction == Direction.Z)
        {
            offset = reflectionPlane.transform.position.z - renderCamera.transform.position.z;
            transform.position = new Vector3(renderCamera.transform.position.x, renderCamera.transform.position.y, reflectionPlane.transform.position.z + offset);
        }

        q = transform.localRotation;
        // The rotation is fully rebuilt from Euler angles: pitch from verticalRotation, yaw 180
        // degrees past horizontalRotation, and roll 180.
        q.eulerAngles = new Vector3(verticalRotation.transform.eulerAngles.x, 180 + horizontalRotation.transform.eulerAngles.y, 180);
        transform.rotation = q;
    }
}
