using System;

namespace GrapeCity.Documents.Imaging
{
    public unsafe partial class GrayscaleBitmap
    {
        // The pixel buffer (one byte a pixel, rows of PixelWidth bytes) under the names the
        // renderers read it by.
        internal byte* fm_ => _data;
        internal byte* PixelData => _data;
        internal byte* PixelPointer => _data;
        internal byte* Scan0 => _data;
        internal byte* BitmapBytes => _data;

        /// <summary>
        /// Grows the non-zero area by the inflation radius (each pixel takes the largest value
        /// within that distance) and then blurs it, for the glow of GcBitmap.AddGlow.
        /// </summary>
        public void ApplyGlow(int inflationRadius, int gaussianBlurRadius)
        {
            if (inflationRadius > 0)
            {
                int w = PixelWidth, h = PixelHeight, r = inflationRadius;
                var src = new byte[w * h];
                fixed (byte* s = src)
                    Buffer.MemoryCopy(_data, s, src.Length, src.Length);
                var rows = new byte[w * h];
                // Horizontal pass, then vertical: a square neighbourhood.
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        byte m = 0;
                        for (int k = Math.Max(0, x - r); k <= Math.Min(w - 1, x + r); k++)
                            if (src[y * w + k] > m) m = src[y * w + k];
                        rows[y * w + x] = m;
                    }
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        byte m = 0;
                        for (int k = Math.Max(0, y - r); k <= Math.Min(h - 1, y + r); k++)
                            if (rows[k * w + x] > m) m = rows[k * w + x];
                        _data[y * w + x] = m;
                    }
            }
            if (gaussianBlurRadius > 0)
                ApplyGaussianBlur(gaussianBlurRadius);
        }
    }
}
