namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the type of scene that was shot.
    /// </summary>
    internal enum ExifSceneCaptureType
    {
        /// <summary>
        /// Standard scene capture type.
        /// </summary>
        Standard = 0x0,

        /// <summary>
        /// Landscape scene capture mode.
        /// </summary>
        Landscape = 0x1,

        /// <summary>
        /// Portrait scene capture type.
        /// </summary>
        Portrait = 0x2,

        /// <summary>
        /// Night scene capture type.
        /// </summary>
        NightScene = 0x3,

        /// <summary>
        /// Unknown scene capture type.
        /// </summary>
        Unknown
    }
}
