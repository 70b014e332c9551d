/*
 * Converts images between the chart image type and System.Drawing.Image by passing the encoded
 * image bytes through memory streams.
 */
using Native = GrapeCity.QuaveRen.Chart.Drawing;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	static partial class ImageConverter
	{
		public static Image ToSystemImage(this Native.Image image)
		{
			return Image.FromStream(new MemoryStream(image.Data));
		}

		public static Native.Image ToChartImage(this Image image)
		{
			using (var ms = new MemoryStream())
			{
				// In-memory bitmaps have no file format of their own to save in, so they are saved
				// as PNG instead.
				var format = image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat;
				image.Save(ms, format);
				ms.Position = 0;
				return Native.Image.FromStream(ms);
			}
		}
	}
}
