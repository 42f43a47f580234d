// Stand-in for the TextureScale plug-in: rescales a texture's pixels in place, bilinearly.
using UnityEngine;

/// <summary>
/// Resamples pixels bilinearly, mapping corner to corner, then resizes the texture, writes the
/// result and applies it.
/// </summary>
public static class TextureScale
{
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        Color[] source = texture.GetPixels();
        int w = texture.width, h = texture.height;
        Color[] result = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
            for (int x = 0; x < newWidth; x++)
            {
                float fx = newWidth > 1 ? x * (w - 1f) / (newWidth - 1f) : 0f;
                float fy = newHeight > 1 ? y * (h - 1f) / (newHeight - 1f) : 0f;
                int x0 = (int)fx, y0 = (int)fy;
                int x1 = Mathf.Min(x0 + 1, w - 1), y1 = Mathf.Min(y0 + 1, h - 1);
                Color top = Color.Lerp(source[y0 * w + x0], source[y0 * w + x1], fx - x0);
                Color bottom = Color.Lerp(source[y1 * w + x0], source[y1 * w + x1], fx - x0);
                result[y * newWidth + x] = Color.Lerp(top, bottom, fy - y0);
            }
        texture.Resize(newWidth, newHeight);
        texture.SetPixels(result);
        texture.Apply();
    }
}
