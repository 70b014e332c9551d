using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Provides values to specify how to export a spreadsheet.
    /// </summary>
    [Flags]
    public enum ExportOptions
    {
        /// <summary>
        /// Specifies nothing, and the export options will be defined by a task.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates whether to export column name as table headers. This field is constant.
        /// </summary>
        ColumnHeader = 0x00000001,

        /// <summary>
        /// Indicates whether to export row name as table headers. This field is constant.
        /// </summary>
        RowHeader = 0x00000002,

        /// <summary>
        /// Specifies whether to export data only. This field is constant.
        /// </summary>
        DataOnly = 0x00000004,

        /// <summary>
        /// Specifies whether to export without formulas. This field is constant.
        /// </summary>
        NoFormulas = 0x00000008,

        /// <summary>
        /// Hidden from IntelliSense and property grids but still a settable bit, 0x10.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        SaveAsFiltered = 0x00000010,

        /// <summary>
        /// Specifies whether to export in exchangeable mode. This field is constant.
        /// </summary>
        /// <remarks>
        /// The file saved with <see cref="Exchangeable"/> option has the special extension that 
        /// describe additional information of the objects in the Excel spreadsheet.
        /// This makes a file unreadable in Excel software.
        /// </remarks>
        Exchangeable = 0x00000020,

        /// <summary>
        /// Hidden like SaveAsFiltered. Bit 0x40 sits between ExternalReference and Exchangeable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        ColumnFooter = 0x00000040,

        /// <summary>
        /// Export external referrence. This field is constant.
        /// </summary>
        ExternalReference = 0x00000080,

        /// <summary>
        /// Prefer to export text value. 
        /// </summary>
        PreferTextOnExport = 0x00000100,

        /// <summary>
        /// Whether export automerged cells. This field is constant.
        /// </summary>
        IncludeAutoMergedCells = 0x00000200,

        // Read by 046's cell converter (images kept as values when set); the next free bit.
        SpreadWinAvailable = 0x00000400,

        // Read by 046's axis storage (no row or column data exported when set); the next free bit.
        VisibleOnly = 0x00000800,
        // 046's names of the header options above.
        ColumnHeaderVisible = ColumnHeader,
        RowHeaderVisible = RowHeader,

        // Read by 030's sparkline functions (their cells are not exported as sparkline groups when set); the next free bit.
        PreventSparkline = 0x00001000,

        /// <summary>
        /// The int sign bit. Default therefore equals 0x800000A0, which is -2147483488, so a test
        /// such as options &gt; 0 misses it. Test bits with &amp; or HasFlag.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        Lossless = int.MinValue,

        /// <summary>
        /// Default export options:<br/>
        /// 
        /// + <see cref="Exchangeable"/><br/>
        /// 
        /// + <see cref="ExternalReference"/><br/>
        /// 
        /// + <see cref="Lossless"/>
        /// </summary>
        Default = Exchangeable | ExternalReference | Lossless,
    }
}
