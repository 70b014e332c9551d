namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Represents the distance to a camera subject.
    /// </summary>
    internal enum ExifSubjectDistanceRange
    {
        /// <summary>
        /// Unknown distance.
        /// </summary>
        NotDefined = 0x0,

        /// <summary>
        /// Macro view.
        /// </summary>
        Macro = 0x1,

        /// <summary>
        /// Close view.
        /// </summary>
        CloseView = 0x2,

        /// <summary>
        /// Distant view.
        /// </summary>
        DistantView = 0x3,

        /// <summary>
        /// Unknown distant range.
        /// </summary>
        Unknown
    }
}
