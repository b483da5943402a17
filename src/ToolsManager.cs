/*
 * Holds the current edit-tool values and the edit-mode flag for the layer editor. Each setter
 * stores its value and then raises the matching EventsManager event, so listeners read the new
 * value from these fields. Accept and Delete both end edit mode and close layer editing.
 */
using UnityEngine;

public class ToolsManager : MonoBehaviour
{
    public static ToolsManager instance;

    public static bool editMode;

    public AnimationManager animationManager;
    public GameObject editTools;
    public GameObject editButton;

    [HideInInspector]
    public float horizontal = 0;
    [HideInInspector]
    public float vertical = 0;
    [HideInInspector]
    public float horizontalScale = 0;
    [HideInInspector]
    public float verticalScale = 0;
    [HideInInspector]
    public float rotation = 0;


    private void Awake()
    {
        // Each Awake replaces the instance, so the last manager to load wins, and edit mode starts
        // off.
        instance = this;
        editMode = false;
    }

    public void ToggleTools(bool b)
    {
        animationManager.ToggleTools(b);
    }

    public void Rotate(float h)
    {
        rotation = h;
        EventsManager.ExecOnRotate();
    }

    public void MoveHorizontal(float h)
    {
        horizontal = h;
        EventsManager.ExecOnMoveHorizontal();
    }

    public void MoveVertical(float v)
    {
        vertical = v;
        EventsManager.ExecOnMoveVertical();
    }

    public void ScaleHorizontal(float h)
    {
        horizontalScale = h;
        EventsManager.ExecOnScaleHorizontal();
    }

    public void ScaleVertical(float v)
    {
        verticalScale = v;
        EventsManager.ExecOnScaleVertical();
    }

    public void Accept()
    {
        // The current layer is cleared before the layer event fires, so listeners see no layer
        // selected.
        LayerEdit.colorInLayer = false;
        LayersManager.currentLayer = new LayerID();
        EventsManager.ExecOnLayerPressed();

        ToggleTools(false);

        editMode = false;
        LayerEdit.instance.ToggleLayerEdit(false);
    }

    public void Edit()
    {
        // Set before the popup, so TextEntered updates the existing layer instead of calling
        // GetText.
        editMode = true;
        EventsManager.ExecOnTextInputPopup();
    }

    public void Delete()
    {
        LayerEdit.colorInLayer = false;

        editMode = false;
        LayerEdit.instance.ToggleLayerEdit(false);
        LayersManager.instance.DeleteLayer();
    }

    public void ToggleEdit(bool b)
    {
        editButton.SetActive(b);
        LayerEdit.instance.ToggleLayerEdit(b);
    }
}
