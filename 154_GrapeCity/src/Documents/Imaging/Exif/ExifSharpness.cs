namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the direction of sharpness on the camera.
    /// </summary>
    internal enum ExifSharpness
    {
        /// <summary>
        /// Normal sharpness.
        /// </summary>
        Normal = 0x0,

        /// <summary>
        /// Soft sharpness.
        /// </summary>
        Soft = 0x1,

        /// <summary>
        /// Hard sharpness.
        /// </summary>
        Hard = 0x2,

        /// <summary>
        /// Unknown sharpness.
        /// </summary>
        Unknown
    }
}
