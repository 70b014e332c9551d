/*
 * Shared helpers: zoom and DPI scale factors measured against a 96-DPI baseline, typed and generic
 * swaps, and an ordering of two streams by length and then by content.
 */
using System;
using System.ComponentModel;
using GrapeCity.Drawing;
using System.IO;
using System.Security;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class Utils
    {
        // Sometimes we need to keep some pixels on the right/bottom edge of the drawing area, we need to scale these size.
        public static double GetScaleSize(double size, double zoomFactor)
        {
            // At zoom 1 the size is returned unchanged. Otherwise the product is rounded to two
            // decimals before Ceiling, so 15.004 becomes 15.00 and stays 15, while 15.45 rounds up
            // to 16.
            if (zoomFactor != 1)
                return Math.Ceiling(Math.Round(size * zoomFactor, 2, MidpointRounding.AwayFromZero));
            else
                return size;
        }

        /// <summary>
        /// Scale value according to ZoomScaleFactor and DpiX.
        /// </summary>
        /// <param name="context">The Drawing context.</param>
        /// <returns>Scale value.</returns>
        public static double ZoomScaleIncludeDpi(this IDrawingContext context)
        {
            // 96 DPI counts as unscaled, so zoom 1.5 at 144 DPI gives 1.5 × 1.5 = 2.25.
            return context.ZoomScale * (context.DpiX / 96d);
        }

        /// <summary>
        /// Zooms scale for adjusting sizes etc.
        /// </summary>
        /// <param name="context">The Drawing context.</param>
        /// <returns> Determine what a pixel is.</returns>
        // Pixel: the smallest unit of a physical device.
        public static double DeviceScaleFactor(this IDrawingContext context)
        {
            return context.DpiX / 96d;
        }

        public static void Swap(ref bool d1, ref bool d2)
        {
            bool temp = d1;
            d1 = d2;
            d2 = temp;
        }

        public static void Swap<T>(ref T v1, ref T v2)
        {
            T temp = v1;
            v1 = v2;
            v2 = temp;
        }

        public static void Swap(ref int d1, ref int d2)
        {
            int temp = d1;
            d1 = d2;
            d2 = temp;
        }

        public static void Swap(ref double d1, ref double d2)
        {
            double temp = d1;
            d1 = d2;
            d2 = temp;
        }

        /// <summary>
        /// Orders two streams: the same instance (or both null) is 0, null sorts first, and a
        /// shorter stream sorts first. Equal lengths are compared by content from the beginning,
        /// which leaves both stream positions moved. Both streams must support Length and Seek.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe int Compare(Stream stream1, Stream stream2)
        {
            if (stream1 == stream2)
                return 0;
            if (stream1 == null)
                return -1;
            if (stream2 == null)
                return 1;

            long length1 = stream1.Length;
            long length2 = stream2.Length;
            if (length1 != length2)
                return length1 < length2 ? -1 : 1;
            if (length1 == 0)
                return 0;

            stream1.Seek(0, SeekOrigin.Begin);
            stream2.Seek(0, SeekOrigin.Begin);
            // The 128-byte blocks are viewed as 16 longs through the pinned pointers, so blocks
            // are checked eight bytes at a time. For differing data, the sign comes from signed
            // 64-bit values in machine byte order rather than from the first differing byte.
            byte[] buffer1 = new byte[128];
            byte[] buffer2 = new byte[128];
            fixed (byte* p1 = buffer1, p2 = buffer2)
            {
                long* l1 = (long*)p1;
                long* l2 = (long*)p2;
                int count;
                while (true)
                {
                    count = stream1.Read(buffer1, 0, 128);
                    stream2.Read(buffer2, 0, 128);
                    // A short read ends the block loop. The remainder is then compared as whole
                    // longs and finally byte by byte, e.g. 13 bytes give one long (bytes 0..7) and
                    // then bytes 8..12.
                    if (count != 128)
                        break;
                    for (int i = 0; i < 16; i++)
                    {
                        if (l1[i] != l2[i])
                            return l1[i] < l2[i] ? -1 : 1;
                    }
                }
                if (count != 0)
                {
                    int longCount = count / 8;
                    for (int i = 0; i < longCount; i++)
                    {
                        if (l1[i] != l2[i])
                            return l1[i] < l2[i] ? -1 : 1;
                    }
                    for (int i = longCount * 8; i < count; i++)
                    {
                        if (p1[i] != p2[i])
                            return p1[i] < p2[i] ? -1 : 1;
                    }
                }
            }
            return 0;
        }
    }
}
