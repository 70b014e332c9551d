using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The Obsolete attribute has no error flag, so uses still compile, with a warning instead of
    /// an error.
    /// </summary>
    [Obsolete("The PdfImageBase class replaces this interface.")]
    internal interface IPdfImage : IImage, IDisposable
    {
        int BitsPerPixel { get; }
        bool InlineImage { get; }
        bool ImageMask { get; }

        GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor);
        /// <summary>
        /// Returns an object to be used as a dictionary key to store the image to a cache.
        /// </summary>
        /// <returns>An object associated with the image.</returns>
        object GetCacheKey();
    }
}
