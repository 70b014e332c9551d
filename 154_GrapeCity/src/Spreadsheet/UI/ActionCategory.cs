using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// The flags combine, but General is 0 and so cannot be tested with HasFlag. Bits 17 to 21 and
    /// bit 31 are unused, and bit 30 is the highest that stays within a positive int.
    /// </summary>
    [Flags]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ActionCategory : long
    {
        General = 0,
        /// <summary>
        /// Another name of General: no category.
        /// </summary>
        None = General,
        DataValidation = 1,
        ConditionalFormatting = 1 << 1,
        Table = 1 << 2,
        Theme = 1 << 3,
        AutoFilter = 1 << 4,
        MergedCells = 1 << 5,
        Layout = 1 << 6,
        TabStrip = 1 << 7,
        Data = 1 << 8,
        LanguagePackage = 1 << 9,
        Axis = 1 << 10,
        Border = 1 << 11,
        Selection = 1 << 12,
        DrawingObject = 1 << 13,
        NumberFormats = 1 << 14,
        Hyperlink = 1 << 15,
        ThreadedComment = 1 << 16,

        /// <summary>
        /// These values jump to bit 22. Leave the gap as it is so existing masks keep their
        /// meaning.
        /// </summary>
        DataSource = 1 << 22,
        IME = 1 << 23,
        GridLines = 1 << 24,

        ShowActiveSheet = 1 << 25,
        FormulaBar = 1 << 26,
        View = 1 << 27,
        Sparkline = 1 << 28,

        NamedStyle = 1 << 29,
        StyleFormat = 1 << 30,

        /// <summary>
        /// The callers' other names (no file shows their bits): bit 31, then from bit 32 up (the
        /// enum is long so the gap above stays free).
        /// </summary>
        NotifyAll = 1L << 31,
        AutoFitChanged = 1L << 32,
        ColumnSetting = 1L << 33,
        TableHeader = 1L << 34,
        Sheets = 1L << 35,
        DefaultStyle = 1L << 36
    }
}
