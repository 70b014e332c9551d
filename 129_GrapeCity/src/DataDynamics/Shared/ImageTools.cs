/*
 * Reports whether an image may hold transparency, testing in order a format's opacity, an alpha
 * pixel format, a palette's alpha flag, metafile type and finally the premultiplied-alpha bit.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DataDynamics.Shared
{
    internal class ImageTools
    {
        public static bool ContainsAlpha(Image image)
        {
            var id = image.RawFormat.Guid;
            // These three formats return false even when the pixel format has alpha.
            if (ImageFormat.Bmp.Guid == id ||
                ImageFormat.Jpeg.Guid == id ||
                (ImageFormat.Tiff.Guid == id)) return false;

            if (Image.IsAlphaPixelFormat(image.PixelFormat)) return true;

            if ((image.PixelFormat & PixelFormat.Indexed) != 0)
            {
                if ((image.Palette.Flags & (int)PaletteFlags.HasAlpha) != 0)
                    return true;
                else
                    return false;
            }

            if (image is Metafile) return true;

            return (image.PixelFormat & PixelFormat.PAlpha) != 0;
        }
    }
}
