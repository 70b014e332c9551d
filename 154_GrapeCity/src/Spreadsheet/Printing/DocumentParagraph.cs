/*
 * Measures a worksheet for printing and lays out its regions on the page. Row and column sizes
 * come from the sheet's layout managers and are scaled by ZoomScale and by the ratio of document
 * resolution to 96 pixels per inch. CalculateDocumentLayout splits MarginBounds into row header,
 * column header and cell rectangles, so MarginBounds must be set before it runs. Repeat-row and
 * repeat-column sizes are computed on first read and cached until the zoom changes. Pages come
 * from the subclass through NewPageCore and are kept in order for Count and the indexer.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Spreadsheet.Data;
using Rectangle = GrapeCity.Drawing.Rectangle;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Represents a paragraph of the document.
    /// </summary>
    public abstract class DocumentParagraph
    {
        /// <summary>
        /// Factor from 96-per-inch pixels to document dots; a 300 resolution gives 3.125, so a 20
        /// pixel row becomes 62.5 dots.
        /// </summary>
        internal double _pixelsToDots;

        /// <summary>
        /// Pages in the order NewPage created them; Count and the indexer read from it.
        /// </summary>
        private DynamicArray<DocumentPage> _pages;
        private double _zoomScale;
        /// <summary>
        /// A value of -1 means not yet computed; the RepeatRowsHeight and RepeatColumnsWidth
        /// getters fill these on first use.
        /// </summary>
        private double _repeatRowsHeight;
        private double _repeatColumnsWidth;

        private Document _document;
        private Rectangle _rowHeaderBounds, _columnHeaderBounds, _cellsBounds, _marginBounds, _pageBounds, _headerBounds, _footerBounds;
        private RTree<DrawingObject> _rTreePrintBoundaryObjects;

        Worksheet _worksheet;

        /// <summary>
        /// Reference.Empty means no rows repeat, which makes RepeatRowsHeight zero.
        /// </summary>
        Reference _repeatRows = Reference.Empty;

        /// <summary>
        /// Gets the repeat rows.
        /// </summary>
        /// <value>The repeat rows.</value>
        internal Reference RepeatRows
        {
            get { return _repeatRows; }
            set { _repeatRows = value; }
        }

        internal RTree<DrawingObject> RTreePrintBoundaryObjects
        {
            get { return _rTreePrintBoundaryObjects; }
            set { _rTreePrintBoundaryObjects = value; }
        }

        internal double RepeatRowsHeight
        {
            get
            {
                // The -1 sentinel is set by the constructor and by the ZoomScale setter, so the
                // height is recomputed at the current zoom. Assigning RepeatRows does not reset
                // it.
                if(_repeatRowsHeight == -1d)
                {
                    var r = RepeatRows;
                    if(r.IsEmpty())
                    {
                        _repeatRowsHeight = 0;
                    }
                    else
                    {
                        // Measures the whole block from Row to Row2 in one distance call, already
                        // scaled and in dots.
                        _repeatRowsHeight = GetRowHeight(r.Row, r.Row2);
                    }
                }
                return _repeatRowsHeight;
            }
        }

        Reference _repeatColumns = Reference.Empty;

        /// <summary>
        /// Gets the repeat columns.
        /// </summary>
        /// <value>The repeat columns.</value>
        internal Reference RepeatColumns
        {
            get { return _repeatColumns; }
            set { _repeatColumns = value; }
        }

        internal double RepeatColumnsWidth
        {
            get
            {
                if(_repeatColumnsWidth == -1d)
                {
                    var r = RepeatColumns;
                    if(r.IsEmpty())
                    {
                        _repeatColumnsWidth = 0;
                    }
                    else
                    {
                        // Same caching as RepeatRowsHeight, measuring the span from Column to
                        // Column2.
                        _repeatColumnsWidth = GetColumnWidth(r.Column, r.Column2);
                    }
                }
                return _repeatColumnsWidth;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal DocumentParagraph(Document document, Worksheet sheet)
        {
            Document = document;
            Worksheet = sheet;
            _pages = new DynamicArray<DocumentPage>(0);

            // Resolution is in dots per inch, and sheet sizes are treated as pixels at 96 per
            // inch.
            _pixelsToDots = document.Resolution / 96d;
            _zoomScale = 1.0;
            // Marks both repeat sizes as not yet computed.
            _repeatColumnsWidth = _repeatRowsHeight = -1d;
        }

        /// <summary>
        /// Gets the <see cref="Document"/> associated with this <see cref="DocumentParagraph"/>.
        /// </summary>
        public Document Document
        {
            get { return _document; }
            private set
            {
                _document = value;
            }
        }

        internal Worksheet Worksheet
        {
            get
            {
                return _worksheet;
            }
            private set
            {
                _worksheet = value;
            }
        }

        public double ZoomScale
        {
            get
            {
                return _zoomScale;
            }
            internal set
            {
                _zoomScale = value;
                // Cached repeat sizes depend on the zoom, so they are cleared and recomputed at
                // the new scale.
                _repeatColumnsWidth = _repeatRowsHeight = -1d;
            }
        }

        /// <summary>
        /// Gets the number of <see cref="DocumentPage"/> objects in this <see cref="DocumentParagraph"/>.
        /// </summary>
        internal int Count
        {
            get { return _pages.Length; }
        }

        /// <summary>
        /// Gets the page at the specified page index.
        /// </summary>
        /// <param name="index">The page index.</param>
        /// <returns></returns>
        internal DocumentPage this[int index]
        {
            // Reads the backing array directly by index.
            get { return _pages._innerArray[index]; }
        }

        /// <summary>
        /// Gets the row header bounds.
        /// </summary>
        /// <value>The row header bounds.</value>
        internal Rectangle RowHeaderBounds
        {
            get { return _rowHeaderBounds; }
            set { _rowHeaderBounds = value; }
        }

        /// <summary>
        /// Gets the column header bounds.
        /// </summary>
        /// <value>The column header bounds.</value>
        internal Rectangle ColumnHeaderBounds
        {
            get { return _columnHeaderBounds; }
            set { _columnHeaderBounds = value; }
        }

        /// <summary>
        /// Gets the cells bounds.
        /// </summary>
        /// <value>The cells bounds.</value>
        internal Rectangle CellsBounds
        {
            get { return _cellsBounds; }
            set { _cellsBounds = value; }
        }

        internal Rectangle MarginBounds
        {
            get { return _marginBounds; }
            set { _marginBounds = value; }
        }

        internal Rectangle PageBounds
        {
            get { return _pageBounds; }
            set { _pageBounds = value; }
        }

        internal Rectangle HeaderBounds
        {
            get { return _headerBounds; }
            set { _headerBounds = value; }
        }
        internal Rectangle FooterBounds
        {
            get { return _footerBounds; }
            set { _footerBounds = value; }
        }

        /// <summary>
        /// Width of a single column in dots. It is zero when the layout manager's column-axis bit
        /// for that column is set.
        /// </summary>
        public double GetColumnWidth(int column)
        {
            var lm = Worksheet._layoutManager;
            if(lm.GetColumnAxisVisibility().Get(column))
            {
                return 0;
            }

            // For example, 64 pixels at zoom 1.5 with a factor of 3.125 gives 300 dots, assuming
            // GetScaleSize multiplies by the zoom.
            double dots = Utils.GetScaleSize(lm.GetColumnWidth(column), ZoomScale) * _pixelsToDots;
            if(!Worksheet.View.DisplayFormulas ) return dots;

            // When printing with DisplayFormulas, the column width should be doubled.
            return dots * 2;
        }

        /// <summary>
        /// Same as GetColumnWidth but for the row header's own columns, and never doubled for
        /// DisplayFormulas.
        /// </summary>
        internal double GetRowHeaderColumnWidth(int column)
        {
            var lm = Worksheet._rowHeader._layoutManager;
            if(lm.GetColumnAxisVisibility().Get(column))
            {
                return 0;
            }
            double result = Utils.GetScaleSize(lm.GetColumnWidth(column), ZoomScale) * _pixelsToDots;

            return result;
        }

        /// <summary>
        /// Adds column widths starting at column until the total reaches width or maxColumn is
        /// included. It returns the last column added, and distance is the running total including
        /// it, so the result can overshoot. With widths 40, 40, 40 and width 100, starting at
        /// column 0, it returns column 2 with distance 120. If the first column alone reaches
        /// width, it returns that column with no advance.
        /// </summary>
        internal int NextColumnFrom(int column, double width, int maxColumn, out double distance)
        {
            var d = GetColumnWidth(column);
            distance = d;
            while ((column < maxColumn) && d < width)
            {
                d += GetColumnWidth(++column);
                distance = d;
            }
            return column;
        }

        /// <summary>
        /// Mirror of NextColumnFrom that walks leftward down to minColumn. Distance also counts the
        /// returned column, so it may exceed width.
        /// </summary>
        internal int PreviousColumnFrom(int column, double width, int minColumn, out double distance)
        {
            var d = GetColumnWidth(column);
            distance = d;
            while ((column > minColumn) && d < width)
            {
                d += GetColumnWidth(--column);
                distance = d;
            }
            return column;
        }

        /// <summary>
        /// Span width from column to column2, measured in one GetDistance call at the current zoom.
        /// It is doubled like the single-column overload so the two agree when DisplayFormulas is
        /// on.
        /// </summary>
        public double GetColumnWidth(int column, int column2)
        {
            double result = Worksheet._layoutManager.GetDistance(column, column2, ZoomScale, false) * _pixelsToDots;
            if(!Worksheet.View.DisplayFormulas ) return result;

            // When printing with DisplayFormulas, the column width should be doubled.
            return result * 2;
        }

        /// <summary>
        /// Row header span width, with no DisplayFormulas doubling.
        /// </summary>
        internal double GetRowHeaderColumnWidth(int column, int column2)
        {
            double result = Worksheet._rowHeader._layoutManager.GetDistance(column, column2, ZoomScale, false) * _pixelsToDots;

            return result;
        }

        /// <summary>
        /// Row height in dots. It is zero when the row-axis bit is set, matching how GetColumnWidth
        /// treats columns.
        /// </summary>
        public double GetRowHeight(int row)
        {
            var lm = Worksheet._layoutManager;
            if(lm.GetRowAxisVisibility().Get(row))
            {
                return 0;
            }
            return Utils.GetScaleSize(lm.GetRowHeight(row), ZoomScale) * _pixelsToDots;
        }

        internal double GetColumnHeaderRowHeight(int row)
        {
            var lm = Worksheet._columnHeader._layoutManager;
            if(lm.GetRowAxisVisibility().Get(row))
            {
                return 0;
            }
            return Utils.GetScaleSize(lm.GetRowHeight(row), ZoomScale) * _pixelsToDots;
        }

        /// <summary>
        /// Span height from row to row2, also used for the repeat-rows height.
        /// </summary>
        public double GetRowHeight(int row, int row2)
        {
            return Worksheet._layoutManager.GetDistance(row, row2, ZoomScale, true) * _pixelsToDots;
        }

        /// <summary>
        /// Column header span height, using the column header's own layout manager.
        /// </summary>
        internal double GetColumnHeaderRowHeight(int row, int row2)
        {
            return Worksheet._columnHeader._layoutManager.GetDistance(row, row2, ZoomScale, true) * _pixelsToDots;
        }

        /// <summary>
        /// A header prints only if it exists and has at least one row or column. A non-null
        /// PageSetup setting overrides the header's Visible flag. Without a page setup value, the
        /// on-screen visibility decides.
        /// </summary>
        internal void GetPrintHeaderValue(out bool printRowHeaderValue, out bool printColumnHeaderValue)
        {
            var worksheet = Worksheet;
            var pageSetup = worksheet.PageSetup;

            printColumnHeaderValue = false;
            if(worksheet._columnHeader != null && worksheet._columnHeader.RowCount > 0)
            {
                var printColumnHeader = pageSetup.PrintColumnHeader;
                if(printColumnHeader != null)
                {
                    printColumnHeaderValue = printColumnHeader.Value;
                }
                else
                {
                    printColumnHeaderValue = worksheet._columnHeader.Visible;
                }
            }

            printRowHeaderValue = false;
            if(worksheet._rowHeader != null && worksheet._rowHeader.ColumnCount > 0)
            {
                var printRowHeader = pageSetup.PrintRowHeader;
                if(printRowHeader != null)
                {
                    printRowHeaderValue = printRowHeader.Value;
                }
                else
                {
                    printRowHeaderValue = worksheet._rowHeader.Visible;
                }
            }
        }

        /// <summary>
        /// Splits MarginBounds into header and cell areas. Any header that is not printed takes
        /// zero space, so CellsBounds fills the margin area.
        /// </summary>
        internal void CalculateDocumentLayout()
        {
            var pageSetup = Worksheet.PageSetup;

            double rowHeaderColumnWidth = 0;
            double columnHeaderRowHeight = 0;

            bool printRowHeaderValue;
            bool printColumnHeaderValue;

            GetPrintHeaderValue(out printRowHeaderValue, out printColumnHeaderValue);

            if(printColumnHeaderValue)
            {
                var header = Worksheet._columnHeader;
                var lm = header._layoutManager;
                // Height of all column header rows, from row 0 to RowCount - 1, in dots.
                columnHeaderRowHeight = lm.GetDistance(0, header.RowCount - 1, ZoomScale, true) * _pixelsToDots;
            }
            if(printRowHeaderValue)
            {
                var header = Worksheet._rowHeader;
                var lm = header._layoutManager;
                // Width of all row header columns, from column 0 to ColumnCount - 1, in dots.
                rowHeaderColumnWidth = lm.GetDistance(0, header.ColumnCount - 1, ZoomScale, false) * _pixelsToDots;
            }

            // MarginBounds must already be set by the caller. Rectangles here are built as left,
            // top, right, bottom.
            var marginBounds = MarginBounds;

            if(printRowHeaderValue)
            {
                // The row header sits below the column header band, so the two do not overlap in
                // the top-left corner.
                RowHeaderBounds = new Rectangle(marginBounds.Left, marginBounds.Top + columnHeaderRowHeight
                    , marginBounds.Left + rowHeaderColumnWidth, marginBounds.Bottom);
            }

            // When a header is not printed, its bounds keep whatever value they held before and
            // are not cleared here.
            if(printColumnHeaderValue)
            {
                ColumnHeaderBounds = new Rectangle(marginBounds.Left + rowHeaderColumnWidth, marginBounds.Top,
                    marginBounds.Right, marginBounds.Top + columnHeaderRowHeight);
            }

            // For example, a margin of 50, 60, 800, 1100 with a 40 dot row header and a 20 dot
            // column header gives cells at 90, 80, 800, 1100.
            CellsBounds = new Rectangle(marginBounds.Left + rowHeaderColumnWidth,
                marginBounds.Top + columnHeaderRowHeight,
                marginBounds.Right,
                marginBounds.Bottom);
        }

        /// <summary>
        /// Lets the subclass create the page, then appends it so later pages get higher indexes.
        /// </summary>
        internal DocumentPage NewPage(int page)
        {
            var result = NewPageCore(page);
            _pages.Add(result);
            return result;
        }
        protected internal abstract DocumentPage NewPageCore(int page);

        internal PaperKind PaperKind
        {
            get
            {
                return _m_PaperKind;
            }
            set
            {
                _m_PaperKind = value;
            }
        }

        internal bool Landscape
        {
            get
            {
                return _m_Landscape;
            }
            set
            {
                _m_Landscape = value;
            }
        }

        PaperKind _m_PaperKind;
        bool _m_Landscape;
    }
}
