namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents a metering mode, which is the type of measurement used in an exposure meter.
    /// </summary>
    internal enum ExifMeteringMode
    {
        /// <summary>
        /// Metering mode is not defined.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// Average metering mode.
        /// </summary>
        Average = 0x1,

        /// <summary>
        /// Center-weighted average metering mode.
        /// </summary>
        CenterWeightedAverage = 0x2,

        /// <summary>
        /// Spot metering mode.
        /// </summary>
        Spot = 0x3,

        /// <summary>
        /// Multi-spot metering mode.
        /// </summary>
        MultiSpot = 0x4,

        /// <summary>
        /// Pattern metering mode.
        /// </summary>
        Pattern = 0x5,

        /// <summary>
        /// Partial metering mode.
        /// </summary>
        Partial = 0x6,

        /// <summary>
        /// Other metering mode.
        /// </summary>
        Other = 0x7,
        /// <summary>
        /// Unknown takes the value 8, after Other, and stands for any value outside the listed
        /// ones.
        /// </summary>
        Unknown,
    }
}
