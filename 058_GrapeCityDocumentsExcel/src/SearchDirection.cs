namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 指定相对于起始范围搜索是进行正向还是反向的。
    /// Searches for the next range or previous range in the specified range.
    /// </summary>
    public enum SearchDirection
    {
        /// <summary>
        /// 查找下一个范围。
        /// Searches for the next range in the specified range.
        /// </summary>
        Next,
        /// <summary>
        /// 查找上一个范围。
        /// Searches for the previous range in the specified range.
        /// </summary>
        Previous
    }
}
