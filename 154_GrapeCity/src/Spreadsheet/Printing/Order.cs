namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 表示打印页面的顺序。
    /// </summary>
    public enum Order : byte
    {
        /// <summary>
        /// Not set (the reader makes it DownThenOver).
        /// </summary>
        Auto = 0,

        /// <summary>
        /// 自上而下打印，然后从左到右打印页面。
        /// </summary>
        DownThenOver = 1,

        /// <summary>
        /// 从左到右打印页面，然后自上向下打印页面。
        /// </summary>
        OverThenDown = 2
    }
}
