namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the digital camera exposure mode.
    /// </summary>
    internal enum ExifExposureMode
    {
        /// <summary>
        /// Exposure not defined.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// Exposure in Auto mode.
        /// </summary>
        AutoExposure = 0x1,

        /// <summary>
        /// Exposure in Manual mode.
        /// </summary>
        ManualExposure = 0x2,

        /// <summary>
        /// Exposure in Auto bracket mode.
        /// </summary>
        AutoBracket = 0x3,

        /// <summary>
        /// Unknown exposure mode.
        /// </summary>
        Unknown
    }
}
