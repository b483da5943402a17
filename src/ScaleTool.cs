/*
 * Turns drag deltas into ToolsManager scaling at one tenth: 20 pixels gives 2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScaleTool : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData _data)
    {
        ToolsManager.instance.ScaleVertical(_data.delta.y/10);

        ToolsManager.instance.ScaleHorizontal(_data.delta.x/10);
    }
}
