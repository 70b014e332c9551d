namespace GrapeCity.Spreadsheet.Metadata
{
    /// <summary>
    /// Error is 0 and the default. Unsupported is last at 3.
    /// </summary>
    internal enum RichValueStructureType
    {
        Error, // #rdarray_local_errorvalue
        WebImage, // #webimagev2
        LocalImage, // #rdarray_localimage,

        Unsupported,
    }

    /// <summary>
    /// Explicit byte values run 0 to 7 with no gaps.
    /// </summary>
    internal enum RichValueValueType : byte
    {
        /// <summary>
        /// e/vn
        /// </summary>
        Number = 0x0,

        /// <summary>
        /// e/vi
        /// </summary>
        Integer = 0x1,
        /// <summary>
        /// e/vb
        /// </summary>
        Boolean = 0x2,

        /// <summary>
        /// e/ve
        /// </summary>
        Error = 0x3,

        /// <summary>
        /// e/vs
        /// </summary>
        Text = 0x4,

        /// <summary>
        /// The last three members have no element tag comment, unlike those above.
        /// </summary>
        RichValue = 0x5,

        RichArray = 0x6,

        PropertyBag = 0x7
    }
}
