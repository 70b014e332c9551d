using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Utility
{
	/// <summary>
	/// Picture helpers of the image converters. Written from their callers.
	/// </summary>
	public static class ImageHelper
	{
		/// <summary>
		/// The format of the picture the reader is at, by its first bytes (PNG, JPEG, GIF, BMP, TIFF, icon, EMF, WMF,
		/// SVG); <see cref="ImageFormat.MemoryBmp"/> when none fits. The reader is left where it stopped.
		/// </summary>
		public static ImageFormat GetImageFormat(BinaryReader reader)
		{
			var head = reader.ReadBytes(44);
			bool Starts(params byte[] bytes) => head.Length >= bytes.Length && bytes.Select((b, i) => head[i] == b).All(x => x);
			if (Starts(0x89, 0x50, 0x4E, 0x47))
				return ImageFormat.Png;
			if (Starts(0xFF, 0xD8))
				return ImageFormat.Jpeg;
			if (Starts(0x47, 0x49, 0x46, 0x38))
				return ImageFormat.Gif;
			if (Starts(0x42, 0x4D))
				return ImageFormat.Bmp;
			if (Starts(0x49, 0x49, 0x2A, 0x00) || Starts(0x4D, 0x4D, 0x00, 0x2A))
				return ImageFormat.Tiff;
			if (Starts(0x00, 0x00, 0x01, 0x00))
				return ImageFormat.Icon;
			// An enhanced metafile begins with its header record (type 1) and has the signature " EMF" at 40.
			if (Starts(0x01, 0x00, 0x00, 0x00) && head.Length >= 44 && head[40] == 0x20 && head[41] == 0x45 && head[42] == 0x4D && head[43] == 0x46)
				return ImageFormat.Emf;
			if (Starts(0xD7, 0xCD, 0xC6, 0x9A) || Starts(0x01, 0x00, 0x09, 0x00) || Starts(0x02, 0x00, 0x09, 0x00))
				return ImageFormat.Wmf;
			if (Starts(0x3C))
				return ImageFormat.Svg;
			return ImageFormat.MemoryBmp;
		}
	}
}
