namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 表示页面打印的方向。
    /// </summary>
    public enum PageOrientation : byte
    {
        /// <summary>
        /// 自动。
        /// </summary>
        Auto = 0,

        /// <summary>
        /// 横向打印。
        /// </summary>
        Landscape = 2,

        /// <summary>
        /// 纵向打印。
        /// </summary>
        Portrait = 1
    }
}
