using System;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Provides values to specify how to import a spreadsheet.
    /// </summary>
    [Flags]
    public enum ImportOptions
    {
        /// <summary>
        /// Import bits 0x1 to 0x8 match ExportOptions by value.
        /// </summary>
        Default = 0,
        // following constants are the same as ExportOptions
        ColumnHeader = 0x00000001,
        RowHeader = 0x00000002,
        DataOnly = 0x00000004,
        NoFormulas = 0x00000008,
        Exchangeable = 0x00000010,

        /// <summary>
        /// Do not recalculate.
        /// </summary>
        StopRecalculate = 0x00000400,

        /// <summary>
        /// Bits 29 and 30 are kept well above the low shared bits and StopRecalculate at 0x400.
        /// </summary>
        TruncateEmptyRowsAndColumns = 0x20000000,

        CalculationChain = 0x40000000,

        // Read by 046's shared string reader (rich text kept as is when set); the next free bit.
        PbiCompatible = 0x00000020,
        // Set by 046's workbook set on a legacy clipboard import (with ImportContext.IsLegacyClipboard); the next free bit.
        IsLegacyClipboard = 0x00000040,
        // Read by 046's auto filter (its autoFilter element is read only when set); the next free bit.
        ImportAutoFilter = 0x00000080,
        // 046's names of the values above.
        None = Default,
        LoadDataOnly = DataOnly,
    }
}
