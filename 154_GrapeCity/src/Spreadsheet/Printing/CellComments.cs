namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 表示批注在打印输出时的行为。
    /// </summary>
    public enum CellComments : byte
    {
        /// <summary>
        /// 在打印输出时不显示批注。
        /// </summary>
        None = 0,

        /// <summary>
        /// 在工作表的末尾打印批注。
        /// </summary>
        AtEnd = 1,

        /// <summary>
        /// 显示批注在工作表中显示的状态。
        /// </summary>
        AsDisplayed = 2,

        /// <summary>
        /// Another name of None.
        /// </summary>
        PrintNoComments = None
    }
}
