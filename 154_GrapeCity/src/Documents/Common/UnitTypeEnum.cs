namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Unit of the specific measurement.
    /// </summary>
    internal enum UnitTypeEnum
    {
        /// <summary>
        /// Document.
        /// </summary>
        Document = 0,

        /// <summary>
        /// Inch.
        /// </summary>
        Inch = 1,

        /// <summary>
        /// Millimeter.
        /// </summary>
        Mm = 2,

        /// <summary>
        /// Pica.
        /// </summary>
        Pica = 3,

        /// <summary>
        /// 1/72 of an inch.
        /// </summary>
        Point = 4,

        /// <summary>
        /// 1/1440 of an inch.
        /// </summary>
        Twip = 5,

        /// <summary>
        /// HTML 5th Specification.
        /// </summary>
        InHs = 6,

        /// <summary>
        /// Display.
        /// </summary>
        Display = 7,

        /// <summary>
        /// Cm.
        /// </summary>
        Cm = 8,

        /// <summary>
        /// Dip.
        /// </summary>
        Dip = 9,
    }
}
