namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Stored as a byte. The default value 0 is Number, not Unspecified.
    /// </summary>
    internal enum ExcelCellValues : byte
    {
        /// <summary>
        /// double
        /// </summary>
        Number,

        /// <summary>
        /// bool
        /// </summary>
        Boolean,

        /// <summary>
        /// FormulaError
        /// </summary>
        Error,

        /// <summary>
        /// shared string
        /// </summary>
        SharedString,

        /// <summary>
        /// string
        /// </summary>
        String,

        /// <summary>
        /// inline string
        /// </summary>
        InlineString,

        /// <summary>
        /// DateTime
        /// </summary>
        Date,

        /// <summary>
        /// null or "" of string
        /// Check your excel after opening you will see #N/A in the cell
        /// </summary>
        NullFormula,

        /// <summary>
        /// Members from Char on are numbered implicitly, 8 upward to OverrideNumber at 25.
        /// Inserting a member shifts every later value.
        /// </summary>
        Char,

        Byte,

        SByte,

        Int16,

        UInt16,

        Int32,

        UInt32,

        Int64,

        UInt64,

        Float,

        Decimal,

        TimeSpan,

        DateTime,

        DoubleError,

        DBNull,

        Object,

        OrgShareString,

        OverrideNumber,

        /// <summary>
        /// Explicit 255, so it keeps its value when members are added above it.
        /// </summary>
        Unspecified = 0xff
    }
}
