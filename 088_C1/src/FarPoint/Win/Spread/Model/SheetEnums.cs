namespace FarPoint.Win.Spread.Model
{
    public enum SortIndicator { None, Ascending, Descending }

    /// <summary>What a click selects: a cell, its whole row or its whole column.</summary>
    public enum SelectionUnit { Cell, Row, Column }

    /// <summary>Which header rows or columns a text file holds.</summary>
    public enum IncludeHeaders { None, BothVisible, BothCustomOnly, ColumnHeadersVisible, ColumnHeadersCustomOnly, RowHeadersVisible, RowHeadersCustomOnly }

    /// <summary>What makes a cell count as not empty.</summary>
    public enum NonEmptyItemFlag { Data, Style, Tag }
}
