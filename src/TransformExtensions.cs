/*
 * Shorthands that return the UI Text or Image component on a transform, or null when it has none.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TransformExtensions
{
    public static Text Text(this Transform transform)
    {
        return transform.GetComponent<Text>();
    }

    public static Image Image(this Transform transform)
    {
        return transform.GetComponent<Image>();
    }
}
