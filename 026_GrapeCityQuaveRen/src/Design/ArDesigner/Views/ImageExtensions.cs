using System.Drawing;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// The designers' glyph and tree images: a copy of the image whose background colour (the given
	/// one, else its lower-left pixel, as Bitmap.MakeTransparent takes it) is transparent.
	/// </summary>
	internal static class ImageExtensions
	{
		public static Image MakeTransparent(this Image image)
		{
			var bitmap = new Bitmap(image);
			bitmap.MakeTransparent();
			return bitmap;
		}

		public static Image MakeTransparent(this Image image, Color transparentColor)
		{
			var bitmap = new Bitmap(image);
			bitmap.MakeTransparent(transparentColor);
			return bitmap;
		}
	}
}
