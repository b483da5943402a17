// Stand-in for TextMesh Pro's TMP_InputField (its body is the UI InputField's) and WarpTextExample, written for this project.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : InputFieldBase
    {
    }
}

namespace TMPro.Examples
{
    // TextMesh Pro's example that bends text along a curve; only its curve scale is kept.
    public class WarpTextExample : MonoBehaviour
    {
        public float CurveScale = 1.0f;
    }
}
