namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the unit for measuring the XResolution and YResolution values.
    /// </summary>
    public enum ExifResolutionUnit
    {
        /// <summary>
        /// The resolution unit is inches.
        /// </summary>
        Inches = 0x0,

        /// <summary>
        /// The resolution unit is centimeters.
        /// </summary>
        Centimeters = 0x1,

        /// <summary>
        /// The resolution unit it's not specified.
        /// </summary>
        NoUnit = 0x2,
        /// <summary>
        /// Unknown takes the value 3, after NoUnit.
        /// </summary>
        Unknown,
    }
}
