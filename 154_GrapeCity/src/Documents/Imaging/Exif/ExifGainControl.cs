namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Specifies the degree of overall image gain adjustment.
    /// </summary>
    internal enum ExifGainControl
    {
        /// <summary>
        /// Gain control is undefined.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// No gain adjustment.
        /// </summary>
        None = 0x1,

        /// <summary>
        /// Low gain up.
        /// </summary>
        LowGainUp = 0x2,

        /// <summary>
        /// High gain up.
        /// </summary>
        HighGainUp = 0x3,

        /// <summary>
        /// Low gain down.
        /// </summary>
        LowGainDown = 0x4,

        /// <summary>
        /// High gain down.
        /// </summary>
        HighGainDown = 0x5,

        /// <summary>
        /// Unknown gain control.
        /// </summary>
        Unknown
    }
}
