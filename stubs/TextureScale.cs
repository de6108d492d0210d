// Stand-in for the TextureScale helper script: rescales a texture's pixels in place with bilinear sampling.
using System;
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Resizes the texture to newWidth x newHeight. Each new pixel's centre is mapped into the old
    /// image and blended from its four nearest old pixels; samples past the edge use the edge pixel.
    /// </summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        if (newWidth <= 0 || newHeight <= 0)
            throw new ArgumentOutOfRangeException(nameof(newWidth), "TextureScale: size must be positive, got " + newWidth + "x" + newHeight);
        int oldWidth = tex.width;
        int oldHeight = tex.height;
        if (oldWidth <= 0 || oldHeight <= 0)
            throw new InvalidOperationException("TextureScale: the texture has no pixels to scale");

        Color[] src = tex.GetPixels();
        Color[] dst = new Color[newWidth * newHeight];
        float xRatio = (float)oldWidth / newWidth;
        float yRatio = (float)oldHeight / newHeight;

        for (int y = 0; y < newHeight; y++)
        {
            float sy = Math.Clamp((y + 0.5f) * yRatio - 0.5f, 0f, oldHeight - 1);
            int y0 = (int)sy;
            int y1 = Math.Min(y0 + 1, oldHeight - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Math.Clamp((x + 0.5f) * xRatio - 0.5f, 0f, oldWidth - 1);
                int x0 = (int)sx;
                int x1 = Math.Min(x0 + 1, oldWidth - 1);
                float fx = sx - x0;
                Color bottom = Color.Lerp(src[y0 * oldWidth + x0], src[y0 * oldWidth + x1], fx);
                Color top = Color.Lerp(src[y1 * oldWidth + x0], src[y1 * oldWidth + x1], fx);
                dst[y * newWidth + x] = Color.Lerp(bottom, top, fy);
            }
        }

        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
