namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 定义单元格附注的打印方式。
    /// </summary>
    internal enum PrintLocation : byte
    {
        /// <summary>
        /// 原地打印。
        /// </summary>
        PrintInPlace = 0x10,

        /// <summary>
        /// 不打印。
        /// </summary>
        PrintNoComments = 0,

        /// <summary>
        /// 在工作表的末尾打印。
        /// </summary>
        PrintSheetEnd = 1
    }
}
