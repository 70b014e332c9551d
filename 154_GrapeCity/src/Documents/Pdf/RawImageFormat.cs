// RawImageFormat.cs

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Jpeg is 0, so default(RawImageFormat) is Jpeg, not Jpeg2000.
    /// </summary>
    internal enum RawImageFormat
    {
        /// <summary>
        /// The raw image data is a JPEG image.
        /// </summary>
        Jpeg,
        /// <summary>
        /// The raw image data is a JPEG2000 image.
        /// </summary>
        Jpeg2000,
    }
}
