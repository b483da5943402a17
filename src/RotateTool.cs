/*
 * Turns horizontal drag, negated, into rotation through ToolsManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateTool : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData _data)
    {
        ToolsManager.instance.Rotate(-_data.delta.x);
    }
}
