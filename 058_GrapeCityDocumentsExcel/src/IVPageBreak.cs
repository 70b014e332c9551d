namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a vertical page break on a worksheet.
    /// </summary>
    public interface IVPageBreak
    {
        /// <summary>
        /// 清除垂直分页符。
        /// Clears the vertical page break.
        /// </summary>
        void Delete();
        /// <summary>
        /// 这个垂直分页符的范围。
        /// The extent of this vertical page break.
        /// </summary>
        PageBreakExtent Extent { get; }
        /// <summary>
        /// 分页符起作用的起始列。
        /// The column that the page break occurs on.
        /// </summary>
        IRange Location { get; }
    }
}
