namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies rotation of a BarCode object.
    /// </summary>
    public enum Rotation
    {
        /// <summary>
        /// No rotation.
        /// </summary>
        None = 0,

        /// <summary>
        /// Rotates by 90 degrees.
        /// </summary>
        Rotate90Degrees = 2,

        /// <summary>
        /// Rotates by 180 degrees.
        /// </summary>
        Rotate180Degrees = 1,

        /// <summary>
        /// Rotates by 270 degrees.
        /// </summary>
        Rotate270Degrees = 3
    }
}
