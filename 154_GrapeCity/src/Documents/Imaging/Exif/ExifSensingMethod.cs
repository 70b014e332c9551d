namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the picture sensor.
    /// </summary>
    internal enum ExifSensingMethod
    {
        /// <summary>
        /// Undefined sensing method.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// One-chip color area sensor.
        /// </summary>
        OneChipAreaSensor = 0x1,

        /// <summary>
        /// Two-chip color area sensor.
        /// </summary>
        TwoChipAreaSensor = 0x2,

        /// <summary>
        /// Three-chip color area sensor.
        /// </summary>
        ThreeChipAreaSensor = 0x3,

        /// <summary>
        /// Color sequential area sensor.
        /// </summary>
        SequentialAreaSensor = 0x4,

        /// <summary>
        /// Trilinear sensor.
        /// </summary>
        TrilinearSensor = 0x5,

        /// <summary>
        /// Color sequential linear sensor.
        /// </summary>
        SequentialLinearSensor = 0x6,

        /// <summary>
        /// Unknown sensing method.
        /// </summary>
        Unknown
    }
}
