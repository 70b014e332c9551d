namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a collection of vertical page breaks on a worksheet.
    /// </summary>
    public interface IVPageBreaks : System.Collections.IEnumerable
    {
        /// <summary>
        /// 垂直分页符的个数。
        /// The number of vertical page breaks in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a page break by its position in the collection; valid positions run from 0 to Count
        /// - 1.
        /// </summary>
        IVPageBreak this[int Index] { get; }
        /// <summary>
        /// 在工作表上添加一个新的垂直页面分页符。
        /// Adds a new vertical page break to the worksheet.
        /// </summary>
        /// <param name="Before">此垂直分页符左侧的一个单元格。 分页符出现在引用的单元格的左边框上。
        /// A cell reference to the cell to the left of which this vertical page break occurs.
        /// The breaks occur on the cell's left border.</param>
        /// <returns></returns>
        IVPageBreak Add(IRange Before);
    }
}
