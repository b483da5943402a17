/*
 * Three sliders edit one hue, saturation and value held in the static csb. Any user move rebuilds
 * csb from all three sliders, sends the RGB color to ColorManager and raises the save-color-state
 * event. SetToValues loads a state without triggering any of that.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSlider : MonoBehaviour
{
    public static ColorSlider instance;
    public static ColorStateBodypart csb = new ColorStateBodypart();

    public Slider hueSlider;
    public Slider saturationSlider;
    public Slider valueSlider;

    void Awake()
    {
        instance = this;

        hueSlider.onValueChanged.AddListener(SliderMoved);
        saturationSlider.onValueChanged.AddListener(SliderMoved);
        valueSlider.onValueChanged.AddListener(SliderMoved);
    }

    public void SetToValues(ColorStateBodypart state)
    {
        // Copies the state, so later slider moves never change the caller's object.
        csb = new ColorStateBodypart(state);

        // WithoutNotify keeps SliderMoved from firing, so loading a state neither repaints nor
        // saves.
        hueSlider.SetValueWithoutNotify(csb.hue);
        saturationSlider.SetValueWithoutNotify(csb.saturation);
        valueSlider.SetValueWithoutNotify(csb.value);
    }

    void SliderMoved(float ignored)
    {
        csb = new ColorStateBodypart();
        csb.hue = hueSlider.value;
        csb.saturation = saturationSlider.value;
        csb.value = valueSlider.value;

        ColorManager.instance.ChangeColor(Color.HSVToRGB(csb.hue, csb.saturation, csb.value));
        EventsManager.ExecOnSaveColorState();
    }
}
