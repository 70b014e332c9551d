/*
 * Returns a new bitmap copied from the image with a color made transparent, so the source image is
 * left unchanged.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Tools
{
	internal static class ImageExtensions
	{
		public static Bitmap MakeTransparentCopy(this Image image)
		{
			var result = new Bitmap(image);
			result.MakeTransparent();
			return result;
		}

		public static Bitmap MakeTransparentCopy(this Image image, Color color)
		{
			var result = new Bitmap(image);
			result.MakeTransparent(color);
			return result;
		}
	}
}
