namespace FarPoint.Win.Spread
{
    /// <summary>What the row or column headers show where no label is set.</summary>
    public enum HeaderAutoText { Blank, Letters, Numbers }

    /// <summary>The footer rows below a sheet's columns (their settings; the grid draws no footer).</summary>
    public class ColumnFooter
    {
        internal ColumnFooter(SheetView owner) { SheetView = owner; }

        public SheetView SheetView { get; }

        public bool Visible { get; set; }

        public StyleInfo DefaultStyle { get; set; } = new StyleInfo();
    }

    /// <summary>A cell of a column footer (the grid makes none: it has no footer cells).</summary>
    public class CellFooter : Cell
    {
        internal CellFooter(SheetView sheet, int row, int column) : base(sheet, row, column) { }
    }

    /// <summary>The cell over the row headers, left of the column headers (its settings; the grid paints it plain).</summary>
    public class SheetCorner
    {
        internal SheetCorner(SheetView owner) { SheetView = owner; }

        public SheetView SheetView { get; }

        public StyleInfo DefaultStyle { get; set; } = new StyleInfo();
    }

    /// <summary>The filter row under the column headers (its settings; the grid draws no filter bar).</summary>
    public class FilterBar
    {
        public StyleInfo DefaultStyle { get; } = new StyleInfo();
    }

    public partial class SheetView
    {
        private ColumnFooter columnFooter;
        private FilterBar filterBar;

        public ColumnFooter ColumnFooter => columnFooter ?? (columnFooter = new ColumnFooter(this));

        private SheetCorner sheetCorner;

        public SheetCorner SheetCorner => sheetCorner ?? (sheetCorner = new SheetCorner(this));

        public FilterBar FilterBar => filterBar ?? (filterBar = new FilterBar());

        public StyleInfo SheetCornerStyle { get; set; } = new StyleInfo();

        public StyleInfo ColumnFooterSheetCornerStyle { get; set; } = new StyleInfo();

        public StyleInfo FilterBarHeaderStyle { get; set; } = new StyleInfo();

        /// <summary>The row headers' text where a row has no label: numbers from StartingRowNumber, letters, or none.</summary>
        public HeaderAutoText RowHeaderAutoText { get; set; } = HeaderAutoText.Numbers;

        /// <summary>The column headers' text where a column has no label: letters, numbers from StartingColumnNumber, or none.</summary>
        public HeaderAutoText ColumnHeaderAutoText { get; set; } = HeaderAutoText.Letters;

        public int StartingRowNumber { get; set; } = 1;

        public int StartingColumnNumber { get; set; } = 1;

        /// <summary>The header column (row) that shows the automatic text, the sort and the filter marks.</summary>
        public int RowHeaderAutoTextIndex { get; set; }

        public int ColumnHeaderAutoTextIndex { get; set; }

        public int ColumnHeaderAutoSortIndex { get; set; }

        public int ColumnHeaderAutoFilterIndex { get; set; }

        private static string AutoText(HeaderAutoText text, int index, int start)
        {
            switch (text)
            {
                case HeaderAutoText.Blank:
                    return string.Empty;
                case HeaderAutoText.Letters:
                    return ColumnName(index + start - 1);
                default:
                    return (index + start).ToString();
            }
        }
    }
}
