/*
 * Keeps the first instance as the shared one and removes this component from later copies. On
 * request it applies font 0 with its outline width to this object.
 */
using UnityEngine;

public class NameController : MonoBehaviour {

    public static NameController instance;

    public float outlineWidth = 0.25f;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;
    }

    public void ChangeFont()
    {
        FontManager.instance.ChangeFont(gameObject, outlineWidth, 0);
    }
}
