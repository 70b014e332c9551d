/*
 * A disposable raster image that exposes its size, resolution, rotation and EXIF data, and can be
 * converted to a GcBitmap.
 */
using System;

using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Exif;

namespace GrapeCity.Documents.Drawing
{
    public interface IImage : IDisposable
    {
        bool Disposed { get; }
        int Width { get; }
        int Height { get; }
        float HorizontalResolution { get; }
        float VerticalResolution { get; }
        FlipRotateAction Rotation { get; }
        /// <summary>
        /// The out flag tells the caller whether it must dispose the returned bitmap after use.
        /// </summary>
        GcBitmap ToGcBitmap(out bool disposeAfterUse);
        GcBitmap ToGcBitmap(bool applyExifOrientation, out bool disposeAfterUse);
        /// <summary>
        /// Writes into a bitmap the caller supplies instead of returning a new one.
        /// </summary>
        void ToGcBitmap(GcBitmap bmp);
        ExifProfile? ExifProfile { get; }
    }
}
