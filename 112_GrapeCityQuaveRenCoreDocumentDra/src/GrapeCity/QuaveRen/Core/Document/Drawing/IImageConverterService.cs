using System.IO;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Drawing
{
    /// <summary>
    /// Converts an image stream to one of the allowed formats (in no part; written from GcImageConverterService and
    /// its callers).
    /// </summary>
    public interface IImageConverterService
    {
        /// <summary>
        /// Gives the image in its own format when that is allowed, else converted to the first allowed format.
        /// </summary>
        ImageData Convert(MemoryStream imageStream, ImageFormat[] allowedFormats, bool fixRotation);
    }
}
