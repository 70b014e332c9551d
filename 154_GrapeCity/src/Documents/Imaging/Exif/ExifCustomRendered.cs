namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the kind of processing used for the image..
    /// </summary>
    internal enum ExifCustomRendered
    {
        /// <summary>
        /// Normal processing.
        /// </summary>
        NormalProcess = 0,

        /// <summary>
        /// Custom processing.
        /// </summary>
        CustomProcess = 1,

        /// <summary>
        /// Unknown processing.
        /// </summary>
        Unknown
    }
}
