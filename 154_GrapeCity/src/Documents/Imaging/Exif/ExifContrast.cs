namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the contrast type used for the image..
    /// </summary>
    internal enum ExifContrast
    {
        /// <summary>
        /// Normal contrast.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Soft contrast.
        /// </summary>
        Soft = 1,

        /// <summary>
        /// Hard contrast.
        /// </summary>
        Hard = 2,

        /// <summary>
        /// Unknown contrast.
        /// </summary>
        Unknown
    }
}
