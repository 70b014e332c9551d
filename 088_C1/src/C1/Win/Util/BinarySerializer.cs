/*
 * Turns images into Base64 text, either returned as a string or written through an XmlWriter, and
 * back into images. Both writing paths go through SaveImageIntoMemoryStream, which picks the
 * encoded format.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using C1.Win.Interop;

namespace C1.Win.Util
{
    static class BinarySerializer
    {
        public static string ImageToBase64String(Image image)
        {
            if (image == null)
            {
                // A null image gives an empty string, which ImageFromBase64String maps back to
                // null.
                return string.Empty;
            }

            using (var ms = new MemoryStream())
            {
                SaveImageIntoMemoryStream(image, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static Image ImageFromBase64String(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            // The stream is not disposed, because Image.FromStream needs its stream kept open for
            // the life of the image.
            return Image.FromStream(new MemoryStream(Convert.FromBase64String(base64String)));
        }

        public static void SaveImage(XmlWriter writer, Image image)
        {
            if (image != null)
            {
                using (var memStream = new MemoryStream())
                {
                    SaveImageIntoMemoryStream(image, memStream);
                    // GetBuffer avoids a copy, but its array can be longer than the data, so
                    // Length bounds the count.
                    writer.WriteBase64(memStream.GetBuffer(), 0, (int)memStream.Length);
                }
            }
        }

        public static Image LoadImage(XmlNode node)
        {
            return ImageFromBase64String(node.InnerText);
        }

        private static void SaveImageIntoMemoryStream(Image image, MemoryStream memoryStream)
        {
            var format = image.RawFormat;
            if (ImageFormat.Emf.Equals(format) ||
                ImageFormat.Exif.Equals(format) ||
                ImageFormat.Icon.Equals(format) ||
                ImageFormat.MemoryBmp.Equals(format) ||
                ImageFormat.Wmf.Equals(format))
            {
                // Images in these formats are encoded as PNG; all other formats keep their raw
                // format.
                format = ImageFormat.Png;
            }

            image.Save(memoryStream, format);
        }
    }
}
