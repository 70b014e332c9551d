/*
 * Copies a bitmap's raw pixel rows into a byte array, locking it read-only in its own pixel
 * format.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Win.Tools
{
	internal static class Utilities
	{
		public static byte[] ToBytes(this Bitmap rtfBitmap)
		{
			var bitmapData = rtfBitmap.LockBits(new Rectangle(0, 0, rtfBitmap.Width, rtfBitmap.Height), ImageLockMode.ReadOnly, rtfBitmap.PixelFormat);
			// Stride includes row padding: a 3-pixel 24bpp row has 9 data bytes but a stride of
			// 12, so a height of 2 yields 24 bytes.
			var imageSize = bitmapData.Stride * bitmapData.Height;
			var rgbValues = new byte[imageSize];
			System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, rgbValues, 0, imageSize);
			rtfBitmap.UnlockBits(bitmapData);
			return rgbValues;
		}
	}
}
