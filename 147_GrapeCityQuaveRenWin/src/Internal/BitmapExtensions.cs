/*
 * Copies a bitmap's pixel memory, in the bitmap's own pixel format, into a managed byte array.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal static class BitmapExtensions
    {
        public static byte[] ToBytes(this Bitmap rtfBitmap)
        {
            BitmapData bitmapData = rtfBitmap.LockBits(new Rectangle(0, 0, rtfBitmap.Width, rtfBitmap.Height), ImageLockMode.ReadOnly, rtfBitmap.PixelFormat);

            // Stride includes row padding: 3 pixels at 24bpp take 9 bytes but have a stride of 12,
            // so 10 rows give 120 bytes.
            int size = bitmapData.Stride * bitmapData.Height;
            byte[] bytes = new byte[size];

            Marshal.Copy(bitmapData.Scan0, bytes, 0, size);

            rtfBitmap.UnlockBits(bitmapData);

            return bytes;
        }
    }
}
