namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents a type of sensitivity for a camera.
    /// </summary>
    internal enum ExifSensitivityType
    {
        /// <summary>
        /// Sensitivity not defined.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// Sensitivity is an SOS value.
        /// </summary>
        SOS = 0x1,

        /// <summary>
        /// Sensitivity is an REI value.
        /// </summary>
        REI = 0x2,

        /// <summary>
        /// Sensitivity is an ISOSpeed value.
        /// </summary>
        ISOSpeed = 0x3,

        /// <summary>
        /// sensitivity is an SOS and REI value.
        /// </summary>
        SOSAndREI = 0x4,

        /// <summary>
        /// sensitivity is an SOS and ISOSpeed value.
        /// </summary>
        SOSAndISOSpeed = 0x5,

        /// <summary>
        /// sensitivity is an REI and ISOSpeed value.
        /// </summary>
        REIAndISOSpeed = 0x6,

        /// <summary>
        /// sensitivity is an SOS and REI and ISOSpeed value.
        /// </summary>
        SOSAndREIAndISOSpeed = 0x7,

        /// <summary>
        /// Unknown sensitivity.
        /// </summary>
        Unknown
    }
}
