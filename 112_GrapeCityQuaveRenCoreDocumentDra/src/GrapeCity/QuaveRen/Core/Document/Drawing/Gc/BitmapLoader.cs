using System;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
    /// <summary>
    /// The whole document's fonts, which a font factory may also give (in no part; the renderer asks for it when it draws
    /// SVG images).
    /// </summary>
    public interface IDocumentGlobalFontsProvider
    {
        FontCollection GetFonts();
    }
}

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
    // Image helpers of the section renderer and its image converter (in no part; written from their calls).

    /// <summary>Loads and saves bitmaps through the document library's <see cref="GcBitmap"/>.</summary>
    internal static class BitmapLoader
    {
        public static GcBitmap Load(Stream stream)
        {
            var bitmap = new GcBitmap();
            bitmap.Load(stream);
            return bitmap;
        }

        public static GcBitmap ToGcBitmap(GcBitmap bitmap)
        {
            return bitmap;
        }

        /// <summary>The bitmap turned as its EXIF orientation says; the same bitmap when it needs no turn.</summary>
        public static GcBitmap AdjustOrientation(GcBitmap bitmap)
        {
            var rotation = bitmap.Rotation;
            return rotation == FlipRotateAction.None ? bitmap : bitmap.FlipRotate(rotation);
        }

        public static bool IsMetafile(ImageFormat format)
        {
            return format.Guid == ImageFormat.Emf.Guid || format.Guid == ImageFormat.Wmf.Guid;
        }

        public static void SaveAs(GcBitmap bitmap, Stream stream, ImageFormat format)
        {
            if (format.Guid == ImageFormat.Png.Guid)
                bitmap.SaveAsPng(stream);
            else if (format.Guid == ImageFormat.Jpeg.Guid)
                bitmap.SaveAsJpeg(stream);
            else if (format.Guid == ImageFormat.Bmp.Guid)
                bitmap.SaveAsBmp(stream);
            else if (format.Guid == ImageFormat.Gif.Guid)
                bitmap.SaveAsGif(stream);
            else if (format.Guid == ImageFormat.Tiff.Guid)
                bitmap.SaveAsTiff(stream);
            else
                throw new NotSupportedException(format.ToString());
        }
    }

    /// <summary>Metafiles drawn into PNG pictures through System.Drawing.</summary>
    internal static class MetafileImageExtensions
    {
        /// <summary>
        /// The PNG picture of a metafile stream, drawn on <paramref name="background"/>; any other stream as it is. Text
        /// in the metafile is drawn with the system's fonts.
        /// </summary>
        public static Stream ConvertToPngIfMetafile(this Stream stream, Color background, FontProviderBase fonts)
        {
            var position = stream.Position;
            if (!BitmapLoader.IsMetafile(Utility.ImageHelper.GetImageFormat(new BinaryReader(stream))))
            {
                stream.Position = position;
                return stream;
            }
            stream.Position = position;
            using (var metafile = new System.Drawing.Imaging.Metafile(stream))
            using (var bitmap = new Bitmap(Math.Max(1, metafile.Width), Math.Max(1, metafile.Height)))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(background);
                    graphics.DrawImage(metafile, 0, 0, bitmap.Width, bitmap.Height);
                }
                var png = new MemoryStream();
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                return png;
            }
        }
    }
}
