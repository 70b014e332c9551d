using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Framework.Toolkit
{
    /// <summary>
    /// Extension of <see cref="Image"/> used to rendering
    /// GDI+ image to WPF <see cref="BitmapImage"/>.
    /// </summary>
    internal static class ImageExtension
    {
        /// <summary>
        /// Converts GDI+ image to WPF <see cref="BitmapImage"/>.
        /// </summary>
        /// <param name="image">Image that must be converted.</param>
        /// <returns><see cref="BitmapImage"/> created on the base of gdi+ image.</returns>
        public static BitmapImage ToBitmapImage(this Image image)
        {
            // The stream is disposed on return; OnLoad below copies the pixels during EndInit so
            // the BitmapImage stays usable after that.
            using (MemoryStream stream = new MemoryStream())
            {
                var rawFormat = image.RawFormat;
                if (rawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid)
                {
                    rawFormat = System.Drawing.Imaging.ImageFormat.Png;
                }
#pragma warning disable CA2000 // Dispose objects before losing scope
                image.Save(stream, rawFormat);
#pragma warning restore CA2000 // Dispose objects before losing scope

                // Save leaves the position at the end; without rewinding, the decoder would read
                // nothing.
                stream.Position = 0;

                var result = new BitmapImage();

                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();

                // release all resources
                return result;
            }
        }
    }
}
