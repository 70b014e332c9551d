namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 指定分页符显示完全还是部分。
    /// Specifies whether a page break is full screen or whether it is part vertical or horizontal.
    /// </summary>
    public enum PageBreakExtent
    {
        /// <summary>
        /// 分页符显示分页符的屏幕大小。
        /// The page break is full screen the size of the screen.
        /// </summary>
        PageBreakFull = 1,
        /// <summary>
        /// 分页符显示与屏幕水平或垂直的新项目。
        /// The page break is part horizontal or vertical with a new item onscreen.
        /// </summary>
        PageBreakPartial = 2
    }
}
