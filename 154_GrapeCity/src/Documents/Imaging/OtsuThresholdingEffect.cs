/*
 * Turns pixels into opaque black or white using a threshold found by Otsu's method, computed by
 * GcBitmap.OtsuThresholdFromHistogram from a 256-bin histogram of the lowest byte of each pixel.
 * Both Apply overloads pass the pixels to one of two static routines: a flat pass over a
 * contiguous run, or a row-by-row pass that skips the stride gap between rows. Each routine reads
 * the pixels twice. The first pass builds the histogram and the second overwrites every pixel, so
 * the threshold depends only on the region being processed.
 */
using System.Numerics;
using System.Runtime.CompilerServices;


namespace GrapeCity.Documents.Imaging
{
    internal class OtsuThresholdingEffect : BaseInplaceEffect
    {
        /// <summary>
        /// Both colors have alpha 0xFF, so the result is fully opaque whatever the source alpha
        /// was.
        /// </summary>
        private const uint black = 0xFF000000u;
        private const uint white = 0xFFFFFFFFu;

        /// <summary>
        /// Returns a new instance on every call.
        /// </summary>
        public static OtsuThresholdingEffect Get()
        {
            return new OtsuThresholdingEffect();
        }

        private OtsuThresholdingEffect()
        {
        }

        protected internal override unsafe void Apply(GcBitmap bitmap)
        {
            // Treats the whole bitmap as one contiguous run of PixelWidth*PixelHeight pixels.
            ThresholdPixels(bitmap.PixelPointer, bitmap.PixelWidth * bitmap.PixelHeight);
        }

        protected internal override unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
        {
            var bmpWidth = bitmap.PixelWidth;
            // A region as wide as the bitmap has its rows back to back in memory, so it can take
            // the flat path starting at row y. For example, a 100-wide bitmap with y=10 and height
            // 5 gives an offset of 1000 and 500 pixels.
            if (bmpWidth != width)
            {
                // Pointer arithmetic on uint* counts whole pixels, so y*bmpWidth+x is the index of
                // the region's top-left pixel.
                ThresholdPixelRows(bitmap.PixelPointer + y * bmpWidth + x, width, height, bmpWidth);
            }
            else
            {
                ThresholdPixels(bitmap.PixelPointer + y * bmpWidth, width * height);
            }
        }

        internal static unsafe void ThresholdPixels(uint* image, int pixels)
        {
            var thresh = 0u;
            var p = image;
            // Bin k counts pixels whose lowest byte equals k, and masking with 0xff keeps every
            // index within 0..255.
            var histogramSrc = stackalloc int[256];
            int i = pixels;
            // Unrolled by 8, and the loop below handles the remainder. For example, 21 pixels
            // gives two blocks of 8 and then 5 single steps.
            for (; i >= 8; i -= 8)
            {
                histogramSrc[*p & 0xff]++;
                histogramSrc[p[1] & 0xff]++;
                histogramSrc[p[2] & 0xff]++;
                histogramSrc[p[3] & 0xff]++;
                histogramSrc[p[4] & 0xff]++;
                histogramSrc[p[5] & 0xff]++;
                histogramSrc[p[6] & 0xff]++;
                histogramSrc[p[7] & 0xff]++;
                p += 8;
            }
            for (; i > 0; i--)
            {
                histogramSrc[*p & 0xff]++;
                p++;
            }
            // The pixel count passed here must equal the number of samples in the histogram.
            thresh = (uint)GcBitmap.OtsuThresholdFromHistogram(histogramSrc, pixels);
            // The second pass starts again at the first pixel.
            p = image;
            int n = pixels;
            for (; n >= 8; n -= 8)
            {
                // assume A is 0xff
                *p = (*p & 0xff) < thresh ? black : white;
                p[1] = (p[1] & 0xff) < thresh ? black : white;
                p[2] = (p[2] & 0xff) < thresh ? black : white;
                p[3] = (p[3] & 0xff) < thresh ? black : white;
                p[4] = (p[4] & 0xff) < thresh ? black : white;
                p[5] = (p[5] & 0xff) < thresh ? black : white;
                p[6] = (p[6] & 0xff) < thresh ? black : white;
                p[7] = (p[7] & 0xff) < thresh ? black : white;
                p += 8;
            }
            for (; n > 0; n--)
            {
                // assume A is 0xff
                *p = (*p & 0xff) < thresh ? black : white;
                p++;
            }
        }

        internal static unsafe void ThresholdPixelRows(uint* image, int width, int height, int stride)
        {
            var thresh = 0u;
            var p = image;
            var histogramSrc = stackalloc int[256];
            // This is the number of pixels between the end of one region row and the start of the
            // next. For example, a stride of 100 and a width of 30 give a gap of 70.
            var gap = stride - width;
            for (int j = 0; j < height; j++)
            {
                int i = width;
                for (; i >= 8; i -= 8)
                {
                    histogramSrc[*p & 0xff]++;
                    histogramSrc[p[1] & 0xff]++;
                    histogramSrc[p[2] & 0xff]++;
                    histogramSrc[p[3] & 0xff]++;
                    histogramSrc[p[4] & 0xff]++;
                    histogramSrc[p[5] & 0xff]++;
                    histogramSrc[p[6] & 0xff]++;
                    histogramSrc[p[7] & 0xff]++;
                    p += 8;
                }
                for (; i > 0; i--)
                {
                    histogramSrc[*p & 0xff]++;
                    p++;
                }
                p += gap;
            }
            // width*height is the number of pixels counted in the row loop above.
            thresh = (uint)GcBitmap.OtsuThresholdFromHistogram(histogramSrc, width * height);
            p = image;
            for (int j = 0; j < height; j++)
            {
                int i = width;
                for (; i >= 8; i -= 8)
                {
                    // assume A is 0xff
                    *p = (*p & 0xff) < thresh ? black : white;
                    p[1] = (p[1] & 0xff) < thresh ? black : white;
                    p[2] = (p[2] & 0xff) < thresh ? black : white;
                    p[3] = (p[3] & 0xff) < thresh ? black : white;
                    p[4] = (p[4] & 0xff) < thresh ? black : white;
                    p[5] = (p[5] & 0xff) < thresh ? black : white;
                    p[6] = (p[6] & 0xff) < thresh ? black : white;
                    p[7] = (p[7] & 0xff) < thresh ? black : white;
                    p += 8;
                }
                for (; i > 0; i--)
                {
                    // assume A is 0xff
                    *p = (*p & 0xff) < thresh ? black : white;
                    p++;
                }
                // Jumps over the gap, the same way the histogram pass does, so both passes visit
                // the same pixels.
                p += gap;
            }
        }
    }
}
