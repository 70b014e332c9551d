namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the source of the image.
    /// </summary>
    internal enum ExifFileSource
    {
        /// <summary>
        /// Others.
        /// </summary>
        Others = 0,

        /// <summary>
        /// Scanner of transparent type.
        /// </summary>
        ScannerOfTransparentType = 1,

        /// <summary>
        /// Scanner of reflex type.
        /// </summary>
        ScannerOfReflexType = 2,

        /// <summary>
        /// Digital camera.
        /// </summary>
        DigitalCamera = 3,

        /// <summary>
        /// Unknown source.
        /// </summary>
        Unknown
    }
}
