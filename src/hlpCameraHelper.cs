/*
 * Holds a camera helper's body-part ID, a desired field of view and a settable index.
 */
using UnityEngine;

public class hlpCameraHelper : MonoBehaviour
{
    public string helperBodyPartID;
    int actualBodyPartIndex;
    public float desiredFov = 0;
    public int GetIndex()
    {
        return actualBodyPartIndex;
    }

    public void SetIndex(int _index)
    {
        actualBodyPartIndex = _index;
    }
}
