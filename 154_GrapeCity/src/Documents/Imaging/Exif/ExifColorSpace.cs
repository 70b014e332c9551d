namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the EXIF ColorSpace property describing its color space.
    /// </summary>
    internal enum ExifColorSpace
    {
        /// <summary>
        /// Undefined color space.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// The sRGB color space.
        /// </summary>
        sRGB = 1,

        /// <summary>
        /// Uncalibrated color space.
        /// </summary>
        Uncalibrated = 2,

        /// <summary>
        /// Unknown color space.
        /// </summary>
        Unknown,
    }
}
