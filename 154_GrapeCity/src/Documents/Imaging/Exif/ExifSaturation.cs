namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the direction of saturation on the camera.
    /// </summary>
    internal enum ExifSaturation
    {
        /// <summary>
        /// Normal saturation.
        /// </summary>
        Normal = 0x0,

        /// <summary>
        /// Low saturation.
        /// </summary>
        LowSaturation = 0x1,

        /// <summary>
        /// High saturation.
        /// </summary>
        HighSaturation = 0x2,

        /// <summary>
        /// Unknown saturation.
        /// </summary>
        Unknown
    }
}
