/*
 * Drives one editable layer: it listens to the editor's move, scale, rotate, color, font, curve
 * and outline events and applies them to its own transform and first child, but only while movable
 * is set. SetMovable(true) starts a coroutine that pulses the child's image and text between red
 * and white. The first event handled afterwards clears waiting, which ends that pulse, and
 * restores the colors. Slider states for the text and outline colors are kept so ReturnColors can
 * hand them back to the editor.
 */
using UnityEngine;
using TMPro;
using TMPro.Examples;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class IconMover : MonoBehaviour
{
    /// <summary>
    /// Every event handler checks this flag first; all instances subscribe, so only layers with it
    /// set react.
    /// </summary>
    public bool movable;
    public float speed, maxScale, minScale;
    RawImage rawImage; TextMeshProUGUI text; WarpTextExample warpText;
    /// <summary>
    /// True while the selection blink should keep running; the SelectedLayer loop checks it every
    /// frame.
    /// </summary>
    bool waiting;
    /// <summary>
    /// Slider states last applied to the text fill and to the outline, handed out by ReturnColors.
    /// </summary>
    ColorStateBodypart csbText, csbOutline;
    /// <summary>
    /// Resting text color that ResetColors restores; taken from the text in Awake and updated when
    /// the fill color changes.
    /// </summary>
    [HideInInspector]public Color def = Color.white;
    public float outlineWidth = 0.25f;
    float speedForPlatforms;
    /// <summary>
    /// Outline flag pushed to FontManager before each font rebuild; starts on.
    /// </summary>
    bool outline = true;
    /// <summary>
    /// Handle of the blink started by SetMovable(true), used to stop it on deselect.
    /// </summary>
    Coroutine blink;

    private void Awake()
    {

        // These subscriptions are removed in OnDestroy.
        EventsManager.OnMoveHorizontal += MoveHorizontal;
        EventsManager.OnMoveVertical += MoveVertical;
        EventsManager.OnScaleHorizontal += ScaleHorizontal;
        EventsManager.OnScaleVertical += ScaleVertical;
        EventsManager.OnRotate += Rotate;
        EventsManager.OnLayerColorChange += ChangeColor;
        EventsManager.OnLayerFontChange += ChangeFont;
        EventsManager.OnLayerCurveChange += ChangeCurve;
        EventsManager.OnLayerOutlineChange += ChangeOutline;

        csbText = new ColorStateBodypart();
        csbOutline = new ColorStateBodypart();

        // Image, text and warp components are looked up on the first child only; with no children
        // all three stay null and the handlers skip them.
        if (transform.childCount > 0)
        {
            rawImage = transform.GetChild(0).GetComponent<RawImage>();
            text = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            warpText = transform.GetChild(0).GetComponent<WarpTextExample>();
        }

        if (text != null)
        {
            def = text.color;
        }
    }

    public ColorStateBodypart ReturnColors(bool outlineCSB)
    {
        if (outlineCSB)
        {
            return csbOutline;
        }
        return csbText;
    }

    public void SetMovable(bool t)
    {
        // waiting mirrors movable so the blink loop runs only while selected.
        movable = t;
        waiting = t;

        if (movable)
        {
            blink = StartCoroutine(SelectedLayer());
        }
        else
        {
            // Stops the stored blink handle; ResetColors then clears any half-faded red.
            StopCoroutine(blink);
            ResetColors();
        }
    }

    void Update()
    {
        
    }

    public void MoveUp()
    {
        // Moves speed units per second regardless of frame rate, e.g. speed 2 at 0.02 s per frame
        // moves 0.04.
        transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
    }
    public void MoveDown()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - speed * Time.deltaTime, transform.position.z);
    }
    public void MoveLeft()
    {
        transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
    }
    public void MoveRight()
    {
        transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
    }

    public void ScaleUp()
    {
        // Grows by deltaTime as a fraction of the current size, e.g. 2% at 0.02 s, so growth
        // compounds rather than being linear.
        transform.localScale += transform.localScale * Time.deltaTime;
    }
    public void ScaleDown()
    {
        transform.localScale -= transform.localScale * Time.deltaTime;
    }
    public void Rotate()
    {
        if (movable)
        {
            // Clearing waiting makes the SelectedLayer loop exit on its next frame, and
            // ResetColors removes the blink tint, so the first edit ends the selection highlight.
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            // Turns about the screen-facing axis by a fifteenth of the tool's rotation value each
            // call, e.g. 30 gives 2 degrees.
            transform.Rotate(Vector3.forward, ToolsManager.instance.rotation / 15f);
        }
    }
    public void MoveHorizontal()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }

            // Scaled by deltaTime so the drag is frame-rate independent; a positive horizontal
            // value moves the layer left, e.g. 100 at 0.016 s shifts x by -1.6.
            speedForPlatforms = Time.deltaTime;
            transform.position = new Vector3(transform.position.x - ToolsManager.instance.horizontal * speedForPlatforms, transform.position.y, transform.position.z);
        }
    }
    public void MoveVertical()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            speedForPlatforms = Time.deltaTime;
            // Likewise a positive vertical value moves the layer down.
            transform.position = new Vector3(transform.position.x, transform.position.y - ToolsManager.instance.vertical * speedForPlatforms, transform.position.z);
        }
    }
    public void ScaleHorizontal()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            // Both scale handlers pass both axes; Scale decides which one counts.
            Scale(ToolsManager.instance.horizontalScale, ToolsManager.instance.verticalScale);
        }
    }
    public void ScaleVertical()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            Scale(ToolsManager.instance.horizontalScale, ToolsManager.instance.verticalScale);
        }
    }

    /// <summary>
    /// Scales uniformly using whichever input axis has the larger magnitude, with ties going to
    /// vertical; a negative value shrinks and a positive one grows, with localScale.x as the size
    /// checked against the limits.
    /// </summary>
    void Scale(float h, float v)
    {
        if (Mathf.Abs(h) - Mathf.Abs(v) > 0)
        {
            if (h < 0)
            {
                if (transform.localScale.x > minScale)
                {
                    // Adds the scale times the signed input times deltaTime, e.g. size 1, input
                    // -0.5 and deltaTime 0.02 give 0.99.
                    transform.localScale += transform.localScale * ToolsManager.instance.horizontalScale * Time.deltaTime;
                }
                else
                {
                    // At or below minScale the size snaps to minScale on all axes, so shrinking
                    // stops there.
                    transform.localScale = new Vector3(minScale, minScale, minScale);
                }
            }
            else
            {
                // Growth runs only while below maxScale, so the last step may end a little above
                // it.
                if (transform.localScale.x < maxScale)
                {
                    transform.localScale += transform.localScale * ToolsManager.instance.horizontalScale * Time.deltaTime;
                }
            }
        }
        else
        {
            if (v < 0)
            {
                if (transform.localScale.x > minScale)
                {
                    transform.localScale += transform.localScale * ToolsManager.instance.verticalScale * Time.deltaTime;
                }
                else
                {
                    transform.localScale = new Vector3(minScale, minScale, minScale);
                }
            }
            else
            {
                if (transform.localScale.x < maxScale)
                {
                    transform.localScale += transform.localScale * ToolsManager.instance.verticalScale * Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Image goes back to plain white and text to def.
    /// </summary>
    void ResetColors()
    {
        if (rawImage != null)
        {
            rawImage.color = Color.white;
        }
        if (text != null)
        {
            text.color = def;
        }
    }

    /// <summary>
    /// Pulses the image and then the text toward red and back: each frame halves the distance to
    /// the current target and flips direction once the color compares equal to it, with the one and
    /// two flags shared by both components.
    /// </summary>
    IEnumerator SelectedLayer()
    {
        bool one = true, two = false;
        // The loop ends when waiting is cleared by SetMovable(false) or by any handler.
        while (waiting)
        {
            if (rawImage != null)
            {
                if (rawImage.color != Color.red && one)
                {
                    rawImage.color = Color.Lerp(rawImage.color, Color.red, 0.5f);
                }
                else
                {
                    one = false;
                    two = true;
                }
                if (rawImage.color != Color.white && two)
                {
                    rawImage.color = Color.Lerp(rawImage.color, Color.white, 0.5f);
                }
                else
                {
                    one = true;
                    two = false;
                }
            }

            if (text != null)
            {
                if (text.color != Color.red && one)
                {
                    text.color = Color.Lerp(text.color, Color.red, 0.5f);
                }
                else
                {
                    one = false;
                    two = true;
                }
                if (text.color != Color.white && two)
                {
                    text.color = Color.Lerp(text.color, Color.white, 0.5f);
                }
                else
                {
                    one = true;
                    two = false;
                }
            }
            yield return null;
        }
        yield return null;
    }

    public void ChangeColor()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            if (text != null)
            {

                // A colorPressed value of 1 means the fill color is being edited; any other value
                // edits the outline.
                if (LayerEdit.instance.colorPressed == 1)
                {
                    csbText = new ColorStateBodypart(ColorSlider.csb);
                    text.color = ColorManager.instance.layerText;
                    // Updating def keeps ResetColors from reverting to the earlier color.
                    def = text.color;
                }
                else
                {
                    csbOutline = new ColorStateBodypart(ColorSlider.csb);
                    text.fontMaterial.SetColor("_OutlineColor", ColorManager.instance.layerOutlineText);
                    // Outline color lives in the font material, so a font change event is raised
                    // to rebuild it through ChangeFont.
                    EventsManager.ExecOnLayerFontChange();
                }
            }
        }
    }

    public void ChangeFont()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            if (text != null)
            {
                // FontManager reads this static flag during ChangeFont, so it must be set just
                // before the call.
                FontManager.outlineLayer = outline;
                FontManager.instance.ChangeFont(text.gameObject, outlineWidth, 2);
            }
        }
    }

    public void ChangeOutline()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            if (text != null)
            {
                // Takes the outline toggle from LayerEdit and keeps it so later font changes reuse
                // it.
                outline = LayerEdit.outlineLayer;

                FontManager.outlineLayer = outline;

                FontManager.instance.ChangeFont(text.gameObject, outlineWidth, 2);
            }
        }
    }

    public void ChangeCurve()
    {
        if (movable)
        {
            if (waiting)
            {
                StopCoroutine(SelectedLayer());
                waiting = false;
                ResetColors();
            }
            if (warpText != null)
            {
                // Copies the curve slider value straight into the warp effect's curve scale.
                warpText.CurveScale = LayerEdit.instance.curve.value;
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribes every handler added in Awake so the event source holds no reference to a
        // destroyed layer.
        EventsManager.OnMoveHorizontal -= MoveHorizontal;
        EventsManager.OnMoveVertical -= MoveVertical;
        EventsManager.OnScaleHorizontal -= ScaleHorizontal;
        EventsManager.OnScaleVertical -= ScaleVertical;
        EventsManager.OnRotate -= Rotate;
        EventsManager.OnLayerColorChange -= ChangeColor;
        EventsManager.OnLayerFontChange -= ChangeFont;
        EventsManager.OnLayerCurveChange -= ChangeCurve;
        EventsManager.OnLayerOutlineChange -= ChangeOutline;
    }
}
