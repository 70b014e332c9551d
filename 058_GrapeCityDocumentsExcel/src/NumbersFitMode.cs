namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 指定数据如何超出工作表边界。
    /// Represents a value indicating how data should be displayed if it overflows the cell width.
    /// </summary>
    public enum NumbersFitMode
    {
        /// <summary>
        /// 使用 # 截断超出范围的值。
        /// Used to mask values that overflow cell width using #.
        /// </summary>
        Mask,
        /// <summary>
        /// 数字可以自由溢出相邻单元格，表示为其真实值。
        /// Allows numbers to overflow freely into adjacent cells to be displayed in their true values.
        /// </summary>
        Overflow
    }
}
