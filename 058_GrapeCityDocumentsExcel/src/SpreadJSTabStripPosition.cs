namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 定义DorviNix中工作簿选项卡的位置。
    /// The position of the spreadJS tabs.
    /// </summary>
    public enum SpreadJSTabStripPosition
    {
        /// <summary>
        /// 选项卡位于工作簿的底部。
        /// Sheet tabs are at the bottom of the spreadsheet.
        /// </summary>
        Bottom,
        /// <summary>
        /// 选项卡位于工作簿的顶部。
        /// Sheet tabs are at the top of the spreadsheet.
        /// </summary>
        Top,
        /// <summary>
        /// 选项卡位于工作簿的左侧。
        /// Sheet tabs are at the left side of the spreadsheet.
        /// </summary>
        Left,
        /// <summary>
        /// 选项卡位于工作簿的右侧。
        /// Sheet tabs are at the right side of the spreadsheet.
        /// </summary>
        Right
    }
}
