namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Turns the pixels gray: R, G and B each get the luma of the pixel, weighted by the chosen
    /// standard (BT.601: 0.299, 0.587, 0.114; BT.709 and BT.2100: 0.2126, 0.7152, 0.0722). Alpha
    /// is kept.
    /// </summary>
    internal class GrayscaleEffect : BaseInplaceEffect
    {
        private readonly int m_R, m_G, m_B;

        private GrayscaleEffect(GrayscaleStandard standard)
        {
            if (standard == GrayscaleStandard.BT601)
            {
                m_R = 19595; m_G = 38470; m_B = 7471;
            }
            else
            {
                m_R = 13933; m_G = 46871; m_B = 4732;
            }
        }

        public static GrayscaleEffect Get(GrayscaleStandard standard = GrayscaleStandard.BT601) => new GrayscaleEffect(standard);

        protected internal override unsafe void Apply(GcBitmap bitmap) => Apply(bitmap, 0, 0, bitmap.PixelWidth, bitmap.PixelHeight);

        protected internal override unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
        {
            int stride = bitmap.PixelWidth;
            for (int row = y; row < y + height; row++)
            {
                uint* p = bitmap.PixelPointer + row * stride + x;
                for (int i = 0; i < width; i++, p++)
                {
                    uint c = *p;
                    uint luma = (uint)((((c >> 16) & 0xFF) * m_R + ((c >> 8) & 0xFF) * m_G + (c & 0xFF) * m_B + 32768) >> 16);
                    if (luma > 255)
                        luma = 255;
                    *p = (c & 0xFF000000) | (luma << 16) | (luma << 8) | luma;
                }
            }
        }
    }

    /// <summary>
    /// Reduces each colour channel to black or white (0 or 255), spreading the rounding error to
    /// the pixels not yet done by the chosen error-diffusion kernel (none: plain threshold at 128).
    /// Alpha is kept.
    /// </summary>
    internal class DitheringEffect : BaseInplaceEffect
    {
        // Kernels: (dx, dy, weight) triples and the divisor.
        private static readonly int[][] s_Kernels =
        {
            new int[0],
            new[] { 1, 0, 7, -1, 1, 3, 0, 1, 5, 1, 1, 1, 16 },
            new[] { 1, 0, 7, 2, 0, 5, -2, 1, 3, -1, 1, 5, 0, 1, 7, 1, 1, 5, 2, 1, 3, -2, 2, 1, -1, 2, 3, 0, 2, 5, 1, 2, 3, 2, 2, 1, 48 },
            new[] { 1, 0, 8, 2, 0, 4, -2, 1, 2, -1, 1, 4, 0, 1, 8, 1, 1, 4, 2, 1, 2, -2, 2, 1, -1, 2, 2, 0, 2, 4, 1, 2, 2, 2, 2, 1, 42 },
            new[] { 1, 0, 1, 2, 0, 1, -1, 1, 1, 0, 1, 1, 1, 1, 1, 0, 2, 1, 8 },
            new[] { 1, 0, 8, 2, 0, 4, -2, 1, 2, -1, 1, 4, 0, 1, 8, 1, 1, 4, 2, 1, 2, 32 },
            new[] { 1, 0, 5, 2, 0, 3, -2, 1, 2, -1, 1, 4, 0, 1, 5, 1, 1, 4, 2, 1, 2, -1, 2, 2, 0, 2, 3, 1, 2, 2, 32 },
            new[] { 1, 0, 4, 2, 0, 3, -2, 1, 1, -1, 1, 2, 0, 1, 3, 1, 1, 2, 2, 1, 1, 16 },
            new[] { 1, 0, 2, -1, 1, 1, 0, 1, 1, 4 },
        };

        private readonly int[] m_Kernel;

        private DitheringEffect(DitheringMethod method)
        {
            int i = (int)method;
            m_Kernel = i >= 0 && i < s_Kernels.Length ? s_Kernels[i] : s_Kernels[1];
        }

        public static DitheringEffect Get(DitheringMethod method = DitheringMethod.FloydSteinberg) => new DitheringEffect(method);

        protected internal override unsafe void Apply(GcBitmap bitmap) => Apply(bitmap, 0, 0, bitmap.PixelWidth, bitmap.PixelHeight);

        protected internal override unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
        {
            int stride = bitmap.PixelWidth;
            var k = m_Kernel;
            int divisor = k.Length > 0 ? k[k.Length - 1] : 1;
            // Three rows of accumulated error per channel, enough for the largest kernel.
            var error = new int[3, 3, width + 4];
            for (int row = 0; row < height; row++)
            {
                uint* p = bitmap.PixelPointer + (y + row) * stride + x;
                for (int col = 0; col < width; col++, p++)
                {
                    uint c = *p;
                    uint result = c & 0xFF000000;
                    for (int ch = 0; ch < 3; ch++)
                    {
                        int shift = 16 - 8 * ch;
                        int value = (int)((c >> shift) & 0xFF) + error[ch, row % 3, col + 2] / divisor;
                        int target = value >= 128 ? 255 : 0;
                        int e = value - target;
                        for (int t = 0; t + 2 < k.Length; t += 3)
                        {
                            int cx = col + k[t], dy = k[t + 1];
                            if (cx >= 0 && cx < width && row + dy < height)
                                error[ch, (row + dy) % 3, cx + 2] += e * k[t + 2];
                        }
                        result |= (uint)target << shift;
                    }
                    *p = result;
                }
                // The row just done becomes the row two ahead.
                for (int ch = 0; ch < 3; ch++)
                    for (int i = 0; i < width + 4; i++)
                        error[ch, row % 3, i] = 0;
            }
        }
    }
}
