namespace FarPoint.Win.Spread.DrawingSpace
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// A shape that shows a range of a sheet (a camera picture): it takes the range's size, the sum of
    /// its columns' widths and its rows' heights.
    /// </summary>
    public class SpreadCameraShape : PSShape
    {
        public SpreadCameraShape(SheetView sheet, CellRange range)
        {
            Sheet = sheet;
            Range = range;
            int width = 0, height = 0;
            for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
                width += sheet.GetColumnWidth(c);
            for (int r = range.Row; r < range.Row + range.RowCount; r++)
                height += sheet.GetRowHeight(r);
            SetBounds(0, 0, width, height);
        }

        /// <summary>The sheet whose cells the shape shows.</summary>
        public SheetView Sheet { get; }

        /// <summary>The cells the shape shows.</summary>
        public CellRange Range { get; }
    }
}
