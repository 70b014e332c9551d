using System;

namespace GrapeCity.Documents.Imaging
{
    public unsafe partial class GrayscaleBitmap
    {
        /// <summary>
        /// Blurs the levels with a Gaussian kernel of the given radius (sigma = radius / 3), first
        /// along the rows, then along the columns. Outside the bitmap the border mode decides what
        /// is read: the border color, the edge pixel (Default, RepeatEdge), the other side (Wrap),
        /// or the pixels mirrored at the edge with (Mirror) or without (Bounce) the edge pixel.
        /// </summary>
        public void ApplyGaussianBlur(int borderColor, int radius, GaussianBlurBorderMode borderMode)
        {
            if (radius <= 0 || _width == 0 || _height == 0)
                return;
            int w = _width, h = _height;
            float[] kernel = new float[2 * radius + 1];
            double sigma = Math.Max(radius / 3.0, 0.5), sum = 0;
            for (int i = -radius; i <= radius; i++)
                sum += kernel[i + radius] = (float)Math.Exp(-(i * i) / (2 * sigma * sigma));
            for (int i = 0; i < kernel.Length; i++)
                kernel[i] = (float)(kernel[i] / sum);

            float border = Math.Max(0, Math.Min(255, borderColor)) / 255f;
            float[] levels = new float[256];
            for (int i = 0; i < 256; i++)
                levels[i] = i / 255f;
            float[] image = new float[w * h];
            float[] line = new float[Math.Max(w, h)];
            fixed (float* img = image, cache = levels)
            {
                ConvertGrayscaleToFloatGray(w, h, w, _data, img, cache);
                for (int y = 0; y < h; y++)
                    BlurLine(img + y * w, 1, w, kernel, radius, borderMode, border, line);
                for (int x = 0; x < w; x++)
                    BlurLine(img + x, w, h, kernel, radius, borderMode, border, line);
                ConvertFloatGrayToGrayscale(w, h, w, img, _data);
            }
        }

        private static void BlurLine(float* p, int step, int count, float[] kernel, int radius, GaussianBlurBorderMode mode, float border, float[] result)
        {
            for (int i = 0; i < count; i++)
            {
                float v = 0;
                for (int k = -radius; k <= radius; k++)
                {
                    int j = BorderIndex(i + k, count, mode);
                    v += kernel[k + radius] * (j < 0 ? border : p[(long)j * step]);
                }
                result[i] = v;
            }
            for (int i = 0; i < count; i++)
                p[(long)i * step] = Math.Max(0f, Math.Min(1f, result[i]));
        }

        /// <summary>The pixel read for position i of a line of n pixels; -1 means the border color.</summary>
        private static int BorderIndex(int i, int n, GaussianBlurBorderMode mode)
        {
            if (i >= 0 && i < n)
                return i;
            switch (mode)
            {
                case GaussianBlurBorderMode.BorderColor:
                    return -1;
                case GaussianBlurBorderMode.Wrap:
                    return ((i % n) + n) % n;
                case GaussianBlurBorderMode.Mirror:
                case GaussianBlurBorderMode.Bounce:
                    if (n == 1)
                        return 0;
                    int edge = mode == GaussianBlurBorderMode.Mirror ? 1 : 0;
                    int period = 2 * n - 2 + 2 * edge;
                    int m = ((i % period) + period) % period;
                    return m < n ? m : period - 1 - m + (1 - edge);
                default:
                    return i < 0 ? 0 : n - 1;
            }
        }
    }
}
