/*
 * Converts a GDI+ image to a WPF BitmapImage by encoding it into a memory stream and decoding it
 * with OnLoad caching, so the stream can be disposed on return.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System.IO;
	using System.Windows.Media.Imaging;

	internal static class ImageExtensions
	{
		public static BitmapImage ToBitmapImage(this System.Drawing.Image image)
		{
			using (var stream = new MemoryStream())
			{
				var format = image.RawFormat;
				// In-memory bitmaps report MemoryBmp, which has no encoder, so they are saved as
				// PNG.
				if (format.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid)
				{
					format = System.Drawing.Imaging.ImageFormat.Png;
				}
				image.Save(stream, format);
				stream.Position = 0;
				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.StreamSource = stream;
				bitmapImage.EndInit();
				return bitmapImage;
			}
		}
	}
}
