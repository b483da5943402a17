/// <summary>
/// Holds the hue, saturation and value of a color; a new one is hue 0 at full saturation and value.
/// </summary>
public class ColorStateBodypart
{
    public float hue;
    public float saturation = 1f;
    public float value = 1f;

    public ColorStateBodypart()
    {
    }

    public ColorStateBodypart(ColorStateBodypart other)
    {
        hue = other.hue;
        saturation = other.saturation;
        value = other.value;
    }
}
