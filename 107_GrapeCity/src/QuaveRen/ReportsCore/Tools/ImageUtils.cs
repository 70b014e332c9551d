/*
 * Loads licensed GcBitmap images from streams and straightens them according to their EXIF
 * orientation tag. FixRotation maps each non-default orientation to one flip or rotate action,
 * builds a new bitmap from it and disposes the input.
 */
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Exif;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class ImageUtils
    {
        internal static GcBitmap LoadUsingRenriNo(Stream stream)
        {
            var img = new GcBitmap();
            // The license key is applied before loading, as ImageRenderer does for its bitmaps.
            img.ApplyLicenseKey(QuaveRenLicense.Text);
            img.Load(stream, 0);
            return img;
        }

        internal static GcBitmap FixRotation(this GcBitmap gcBitmap)
        {
            // Images without EXIF data, or with the TopLeft orientation, come back as the same
            // instance, untouched.
            if (gcBitmap.ExifProfile == null)
            {
                return gcBitmap;
            }

            var orientation = gcBitmap.ExifProfile.Orientation;
            if (orientation == ExifOrientation.TopLeft)
            {
                return gcBitmap;
            }

            // An orientation outside the listed cases keeps NoAction, yet it still produces a new
            // bitmap and disposes the original below.
            var flipRotateAction = FlipRotateAction.NoAction;
            switch (orientation)
            {
                case ExifOrientation.TopRight:
                    flipRotateAction = FlipRotateAction.FlipHorizontal;
                    break;
                case ExifOrientation.BottomRight:
                    flipRotateAction = FlipRotateAction.Rotate180;
                    break;
                case ExifOrientation.BottomLeft:
                    flipRotateAction = FlipRotateAction.FlipVertical;
                    break;
                case ExifOrientation.LeftTop:
                    flipRotateAction = FlipRotateAction.Rotate90FlipH;
                    break;
                case ExifOrientation.RightTop:
                    flipRotateAction = FlipRotateAction.Rotate90;
                    break;
                case ExifOrientation.RightBottom:
                    flipRotateAction = FlipRotateAction.Rotate90FlipV;
                    break;
                case ExifOrientation.LeftBottom:
                    flipRotateAction = FlipRotateAction.Rotate270;
                    break;
            }

            var rotated = gcBitmap.FlipRotate(flipRotateAction);
            // The input is disposed here, so callers must keep only the returned bitmap, as in img
            // = img.FixRotation().
            gcBitmap.Dispose();
            // no need to remove Exif profile for rotated image, unlike System.Drawing.RotateFlip()
            gcBitmap = rotated;
            return gcBitmap;
        }
    }
}
