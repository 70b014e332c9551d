namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// The areas of a range (CellRange3.Collection): CellCount is the number of areas and the
    /// indexer gives one area as a range.
    /// </summary>
    internal interface IRangeCollection
    {
        int CellCount { get; }

        IRange2 this[int index] { get; }
    }
}
