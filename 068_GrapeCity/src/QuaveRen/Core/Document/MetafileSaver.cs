/*
 * Draws an image onto a transparent bitmap and saves it to a stream in the requested format,
 * enlarging low-resolution images while capping the bitmap size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document
{
	[EditorBrowsable( EditorBrowsableState.Never )]
	public static class MetafileSaver
	{
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static void SaveMetafile(Image image, ImageFormat format, Stream stream)
		{
			float num = 1f;
			float num2 = 1f;
			if (image.HorizontalResolution < 96f)
			{
				// A resolution below 96 dpi gives a whole-number factor; for example, 72 dpi gives
				// ceil(1.33) = 2.
				num = (int)Math.Ceiling(96f / image.HorizontalResolution);
			}
			if (image.VerticalResolution < 96f)
			{
				num2 = (int)Math.Ceiling(96f / image.VerticalResolution);
			}
			// Caps each side at 5000 pixels: a 3000-pixel width turns factor 2 into 1.67, and a
			// 10000-pixel width at 96 dpi shrinks by 0.5.
			num = Math.Min(num, 5000f / (float)image.Width);
			num2 = Math.Min(num2, 5000f / (float)image.Height);
			using Bitmap bitmap = new Bitmap((int)((float)image.Width * num), (int)((float)image.Height * num2));
			// Multiplying the resolution by the same factor keeps the physical size of the image
			// unchanged.
			bitmap.SetResolution(image.HorizontalResolution * num, image.VerticalResolution * num2);
			using Graphics graphics = Graphics.FromImage(bitmap);
			graphics.Clear(Color.Transparent);
			graphics.DrawImage(image, 0, 0, (int)((float)image.Width * num), (int)((float)image.Height * num2));
			bitmap.Save(stream, format);
		}
	}
}
