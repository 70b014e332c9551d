namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Gives the cells of a worksheet as ranges (Worksheet3.Range; RangeFactory implements it): by
    /// reference text, by one cell, or by a block of cells. A negative row or column stands for
    /// whole columns or rows.
    /// </summary>
    internal interface IRangeFactory
    {
        IRange2 this[string reference] { get; }

        IRange2 this[int row, int column] { get; }

        IRange2 this[int row, int column, int rowCount, int columnCount] { get; }
    }
}
