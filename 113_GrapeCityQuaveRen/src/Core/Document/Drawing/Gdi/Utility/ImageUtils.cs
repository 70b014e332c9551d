using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility
{
	/// <summary>
	/// GDI+ picture helpers of the GDI image converter. Written from their callers.
	/// </summary>
	internal static class ImageUtils
	{
		private const int OrientationTag = 0x0112;

		/// <summary>
		/// The picture turned upright after its EXIF orientation: a new picture (<paramref name="rotated"/> set), or
		/// the same one when it has no orientation or is upright.
		/// </summary>
		internal static Image FixRotationInternal(Image image, out bool rotated)
		{
			rotated = false;
			if (!image.PropertyIdList.Contains(OrientationTag))
				return image;
			RotateFlipType flip;
			switch (image.GetPropertyItem(OrientationTag).Value[0])
			{
				case 2: flip = RotateFlipType.RotateNoneFlipX; break;
				case 3: flip = RotateFlipType.Rotate180FlipNone; break;
				case 4: flip = RotateFlipType.Rotate180FlipX; break;
				case 5: flip = RotateFlipType.Rotate90FlipX; break;
				case 6: flip = RotateFlipType.Rotate90FlipNone; break;
				case 7: flip = RotateFlipType.Rotate270FlipX; break;
				case 8: flip = RotateFlipType.Rotate270FlipNone; break;
				default: return image;
			}
			var result = new Bitmap(image);
			result.RotateFlip(flip);
			rotated = true;
			return result;
		}

		/// <summary>
		/// Writes the picture to the stream in the format.
		/// </summary>
		internal static void ImageToStream(Image image, ImageFormat format, Stream stream)
		{
			image.Save(stream, format);
		}
	}
}
