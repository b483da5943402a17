/*
 * Resizes a texture by a scale factor using box averaging. Each output pixel is the mean of the
 * block of source pixels it covers. Every channel is summed in an int and divided by the block's
 * pixel count.
 */
using UnityEngine;

public static class TextureScale
{
    public enum ImageFilterMode
    {
        Average
    }

    public static Texture2D ResizeTexture(Texture2D source, ImageFilterMode filterMode, float scale)
    {
        // The target size is the rounded product, with a minimum of 1; for example, a 10-pixel
        // side at scale 0.3 gives 3.
        int width = Mathf.Max(1, Mathf.RoundToInt(source.width * scale));
        int height = Mathf.Max(1, Mathf.RoundToInt(source.height * scale));
        Color32[] pixels = source.GetPixels32();
        Color32[] result = new Color32[width * height];

        for (int y = 0; y < height; y++)
        {
            int fromY = y * source.height / height;
            // Output row y averages source rows fromY through toY-1, so 10 rows into 3 gives rows
            // 0-2, 3-5 and 6-9; on upscaling, the max keeps at least one row.
            int toY = Mathf.Max(fromY + 1, (y + 1) * source.height / height);

            for (int x = 0; x < width; x++)
            {
                int fromX = x * source.width / width;
                int toX = Mathf.Max(fromX + 1, (x + 1) * source.width / width);
                int r = 0, g = 0, b = 0, a = 0;

                for (int sy = fromY; sy < toY; sy++)
                {
                    for (int sx = fromX; sx < toX; sx++)
                    {
                        Color32 c = pixels[sy * source.width + sx];
                        r += c.r;
                        g += c.g;
                        b += c.b;
                        a += c.a;
                    }
                }

                int count = (toX - fromX) * (toY - fromY);
                result[y * width + x] = new Color32((byte)(r / count), (byte)(g / count), (byte)(b / count), (byte)(a / count));
            }
        }

        Texture2D texture = new Texture2D(width, height);
        texture.SetPixels32(result);
        texture.Apply();
        return texture;
    }
}
