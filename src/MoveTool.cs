/*
 * Turns a drag on this UI element into inverted vertical and horizontal moves on ToolsManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveTool : MonoBehaviour , IDragHandler {

    public void OnDrag(PointerEventData _data)
    {
        ToolsManager.instance.MoveVertical(-_data.delta.y);
        ToolsManager.instance.MoveHorizontal(-_data.delta.x);
    }
}
