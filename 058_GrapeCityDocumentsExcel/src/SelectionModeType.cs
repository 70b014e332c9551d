namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 表示工作簿的选择区域模式是单一的还是多重的。
    /// Represents the select mode of the seleting range in the workbook.
    /// </summary>
    public enum SelectionModeType
    {
        /// <summary>
        /// 单一的选择模式。
        /// Specify the select range mode is Single.
        /// </summary>
        Single,
        /// <summary>
        /// 多重的选择模式。
        /// Specify the select range mode is Multiple.
        /// </summary>
        Multiple
    }
}
