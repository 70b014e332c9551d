namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// One row or column line of a rendered page block: the sheet index of the row/column that
    /// starts there, its size, and the line's offset from the block's start (the sum of the sizes
    /// before it). The block keeps one more boundary than rows/columns, as the end line.
    /// </summary>
    internal struct GridBoundary
    {
        public double Offset;
        public double Size;
        public int Index;
    }
}
