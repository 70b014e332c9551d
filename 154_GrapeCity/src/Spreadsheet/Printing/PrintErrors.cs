namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 表示单元格错误值的打印方式。
    /// </summary>
    public enum PrintErrors : byte
    {
        /// <summary>
        /// 错误值单元格按空白方式打印。
        /// </summary>
        Blank = 1,

        /// <summary>
        /// 错误值单元格按 "-" 方式打印。
        /// </summary>
        Dash = 2,

        /// <summary>
        /// 错误值单元格按其原始显示方式打印。
        /// </summary>
        Displayed = 0,

        /// <summary>
        /// 错误值单元格按 "#N/A" 形式打印。
        /// </summary>
        NotAvailable = 3
    }
}
