/*
 * Assembles one printed page from up to four row bands and up to four column bands: title rows or
 * columns, the page's body range, an extra repeated block, and a tail block. The constructor
 * decides which bands exist and allocates the regions grid to match. It then fills the grid band
 * by band, top to bottom and left to right, placing each region at running left and top offsets.
 * Title, body and tail regions are PageRenderer instances, and any region that touches the extra
 * rows or columns is a PrintRangeLayout.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Container item whose children are the region renderers, added in row-major grid order once
    /// every region is placed.
    /// </summary>
    class PageRegionGrid : ViewModelItem
    {
        /// <summary>
        /// Grid of regions indexed [band row, band column]. Every slot is filled, because each band
        /// row gets one region for each column band that exists.
        /// </summary>
        readonly ViewModelItem[,] regions;

        public PageRegionGrid(PrintSheetPage page, PageContentInfo info, PageSettings settings, bool printFlag, Dictionary<BorderLineStyle, CustomBorderStyle> customBorders = null, bool shapeOption = false)
        {
            // A title band exists only when its start is non-negative, its end is not before its
            // start, and its rows are not reported hidden. A null from GetRowHiddenState keeps the
            // band; only true drops it. The same test applies to tail rows and to title and tail
            // columns.
            bool? titleRowsHidden = page.Sheet.Core.GetRowHiddenState(info.TitleRowStart, info.TitleRowEnd - info.TitleRowStart + 1);
            bool hasTitleRows =
              (info.TitleRowStart >= 0)
              && (info.TitleRowEnd >= info.TitleRowStart)
              && (!titleRowsHidden.HasValue || !titleRowsHidden.Value);
            bool? tailRowsHidden = page.Sheet.Core.GetRowHiddenState(info.TailRowStart, info.TailRowEnd - info.TailRowStart + 1);
            bool hasTailRows =
              (info.TailRowStart >= 0)
              && (info.TailRowEnd >= info.TailRowStart)
              && (!tailRowsHidden.HasValue || !tailRowsHidden.Value);
            // The extra rows need only a non-negative index and a positive count; their hidden
            // state is not checked.
            bool hasRepeatRows = (info.ExtraRowIndex >= 0) && (info.ExtraRowCount > 0);

            bool? titleColumnsHidden = page.Sheet.Core.GetColumnHiddenState(info.TitleColumnStart, info.TitleColumnEnd - info.TitleColumnStart + 1);
            bool hasTitleColumns =
              (info.TitleColumnStart >= 0)
              && (info.TitleColumnEnd >= info.TitleColumnStart)
              && (!titleColumnsHidden.HasValue || !titleColumnsHidden.Value);
            bool? tailColumnsHidden = page.Sheet.Core.GetColumnHiddenState(info.TailColumnStart, info.TailColumnEnd - info.TailColumnStart + 1);
            bool hasTailColumns =
              (info.TailColumnStart >= 0)
              && (info.TailColumnEnd >= info.TailColumnStart)
              && (!tailColumnsHidden.HasValue || !tailColumnsHidden.Value);
            bool hasRepeatColumns = (info.ExtraColumnIndex >= 0) && (info.ExtraColumnCount > 0);

            // One band always exists for the body, plus one per optional band; e.g. title rows
            // plus tail columns give a 2 by 2 grid.
            int rowCount = 1;
            if (hasTitleRows)
            {
                rowCount++;
            }
            if (hasRepeatRows)
            {
                rowCount++;
            }
            if (hasTailRows)
            {
                rowCount++;
            }
            int columnCount = 1;
            if (hasTitleColumns)
            {
                columnCount++;
            }
            if (hasRepeatColumns)
            {
                columnCount++;
            }
            if (hasTailColumns)
            {
                columnCount++;
            }
            this.regions = new ViewModelItem[rowCount, columnCount];
            // row starts at -1 so that the first band written, title or body, increments it to 0.
            int row = -1;
            int column = 0;
            double left = 0;
            double top = 0;
            // Title band, left to right: the title-column corner, then title rows over the body
            // columns, over the extra columns, and over the tail columns. Every band uses this
            // column order, so each grid column lines up down the page.
            if (hasTitleRows)
            {
                row++;
                column = 0;
                left = 0;
                if (hasTitleColumns)
                {
                    PageRenderer titleCorner = new PageRenderer();
                    titleCorner.Initialize(page, info.TitleRowStart, info.TitleColumnStart, info.TitleRowEnd, info.TitleColumnEnd, settings, printFlag, true, customBorders, false);
                    titleCorner.X = left;
                    titleCorner.Y = top;
                    this.regions[row, column] = titleCorner;
                    left += titleCorner.Width;
                    column++;
                }
                PageRenderer titleBody = new PageRenderer();
                titleBody.Initialize(page, info.TitleRowStart, info.Range.Column, info.TitleRowEnd, this.GetLastColumn(info.Range), settings, printFlag, true, customBorders, false);
                titleBody.X = left;
                titleBody.Y = top;
                this.regions[row, column] = titleBody;
                left += titleBody.Width;
                column++;
                if (hasRepeatColumns)
                {
                    // The two flags after settings are (false, true) for regions in the extra
                    // columns, (true, false) for regions in the extra rows, and (true, true) where
                    // the two meet.
                    PrintRangeLayout titleRepeat = new PrintRangeLayout(page, info.TitleRowStart, info.ExtraColumnIndex, info.TitleRowEnd, info.ExtraColumnIndex + info.ExtraColumnCount - 1, settings, false, true, printFlag, customBorders);
                    titleRepeat.X = left;
                    titleRepeat.Y = top;
                    this.regions[row, column] = titleRepeat;
                    left += titleRepeat.Width;
                    column++;
                }
                if (hasTailColumns)
                {
                    PageRenderer titleTail = new PageRenderer();
                    titleTail.Initialize(page, info.TitleRowStart, info.TailColumnStart, info.TitleRowEnd, info.TailColumnEnd, settings, printFlag, true, customBorders, false);
                    titleTail.X = left;
                    titleTail.Y = top;
                    this.regions[row, column] = titleTail;
                }
                // The band's height is taken from its column-0 region only and added to top before
                // the next band is placed.
                top += this.regions[row, 0].Height;
            }

            // The body band always exists. Only its main region receives shapeOption; every other
            // PageRenderer in the grid passes false.
            row++;
            column = 0;
            left = 0;
            if (hasTitleColumns)
            {
                PageRenderer bodyTitle = new PageRenderer();
                // GetLastRow and GetLastColumn turn the page Range into the inclusive end indexes
                // that Initialize expects.
                bodyTitle.Initialize(page, info.Range.Row, info.TitleColumnStart, this.GetLastRow(info.Range), info.TitleColumnEnd, settings, printFlag, true, customBorders, false);
                bodyTitle.X = left;
                bodyTitle.Y = top;
                this.regions[row, column] = bodyTitle;
                left += bodyTitle.Width;
                column++;
            }
            PageRenderer body = new PageRenderer();
            body.Initialize(page, info.Range.Row, info.Range.Column, this.GetLastRow(info.Range), this.GetLastColumn(info.Range), settings, printFlag, true, customBorders, shapeOption);
            body.X = left;
            body.Y = top;
            this.regions[row, column] = body;
            left += body.Width;
            column++;
            if (hasRepeatColumns)
            {
                PrintRangeLayout bodyRepeat = new PrintRangeLayout(page, info.Range.Row, info.ExtraColumnIndex, this.GetLastRow(info.Range), info.ExtraColumnIndex + info.ExtraColumnCount - 1, settings, false, true, printFlag, customBorders);
                bodyRepeat.X = left;
                bodyRepeat.Y = top;
                this.regions[row, column] = bodyRepeat;
                left += bodyRepeat.Width;
                column++;
            }
            if (hasTailColumns)
            {
                PageRenderer bodyTail = new PageRenderer();
                bodyTail.Initialize(page, info.Range.Row, info.TailColumnStart, this.GetLastRow(info.Range), info.TailColumnEnd, settings, printFlag, true, customBorders, false);
                bodyTail.X = left;
                bodyTail.Y = top;
                this.regions[row, column] = bodyTail;
            }
            top += this.regions[row, 0].Height;

            // The extra rows band comes after the body and before the tail and spans ExtraRowIndex
            // through ExtraRowIndex + ExtraRowCount - 1; e.g. index 3 with count 2 covers rows 3
            // and 4.
            if (hasRepeatRows)
            {
                int repeatStart = info.ExtraRowIndex;
                int repeatEnd = info.ExtraRowIndex + info.ExtraRowCount - 1;
                row++;
                column = 0;
                left = 0;
                if (hasTitleColumns)
                {
                    PrintRangeLayout repeatTitle = new PrintRangeLayout(page, repeatStart, info.TitleColumnStart, repeatEnd, info.TitleColumnEnd, settings, true, false, printFlag, customBorders);
                    repeatTitle.X = left;
                    repeatTitle.Y = top;
                    this.regions[row, column] = repeatTitle;
                    left += repeatTitle.Width;
                    column++;
                }
                PrintRangeLayout repeatBody = new PrintRangeLayout(page, repeatStart, info.Range.Column, repeatEnd, this.GetLastColumn(info.Range), settings, true, false, printFlag, customBorders);
                repeatBody.X = left;
                repeatBody.Y = top;
                this.regions[row, column] = repeatBody;
                left += repeatBody.Width;
                column++;
                if (hasRepeatColumns)
                {
                    PrintRangeLayout repeatCorner = new PrintRangeLayout(page, repeatStart, info.ExtraColumnIndex, repeatEnd, info.ExtraColumnIndex + info.ExtraColumnCount - 1, settings, true, true, printFlag, customBorders);
                    repeatCorner.X = left;
                    repeatCorner.Y = top;
                    this.regions[row, column] = repeatCorner;
                    left += repeatCorner.Width;
                    column++;
                }
                if (hasTailColumns)
                {
                    // This region passes the shared customBorders dictionary like the other
                    // regions.
                    PrintRangeLayout repeatTail = new PrintRangeLayout(page, repeatStart, info.TailColumnStart, repeatEnd, info.TailColumnEnd, settings, true, false, printFlag, customBorders);
                    repeatTail.X = left;
                    repeatTail.Y = top;
                    this.regions[row, column] = repeatTail;
                }
                top += this.regions[row, 0].Height;
            }

            // The tail band mirrors the title band and ends with the corner where tail rows meet
            // tail columns.
            if (hasTailRows)
            {
                row++;
                column = 0;
                left = 0;
                if (hasTitleColumns)
                {
                    PageRenderer tailTitle = new PageRenderer();
                    tailTitle.Initialize(page, info.TailRowStart, info.TitleColumnStart, info.TailRowEnd, info.TitleColumnEnd, settings, printFlag, true, customBorders, false);
                    tailTitle.X = left;
                    tailTitle.Y = top;
                    this.regions[row, column] = tailTitle;
                    left += tailTitle.Width;
                    column++;
                }
                PageRenderer tailBody = new PageRenderer();
                tailBody.Initialize(page, info.TailRowStart, info.Range.Column, info.TailRowEnd, this.GetLastColumn(info.Range), settings, printFlag, true, customBorders, false);
                tailBody.X = left;
                tailBody.Y = top;
                this.regions[row, column] = tailBody;
                left += tailBody.Width;
                column++;
                if (hasRepeatColumns)
                {
                    PrintRangeLayout tailRepeat = new PrintRangeLayout(page, info.TailRowStart, info.ExtraColumnIndex, info.TailRowEnd, info.ExtraColumnIndex + info.ExtraColumnCount - 1, settings, false, true, printFlag, customBorders);
                    tailRepeat.X = left;
                    tailRepeat.Y = top;
                    this.regions[row, column] = tailRepeat;
                    left += tailRepeat.Width;
                    column++;
                }
                if (hasTailColumns)
                {
                    PageRenderer tailCorner = new PageRenderer();
                    tailCorner.Initialize(page, info.TailRowStart, info.TailColumnStart, info.TailRowEnd, info.TailColumnEnd, settings, printFlag, true, customBorders, false);
                    tailCorner.X = left;
                    tailCorner.Y = top;
                    this.regions[row, column] = tailCorner;
                }
                top += this.regions[row, 0].Height;
            }

            // Children are added row by row, so their order is title band, body band, extra band,
            // tail band, each from left to right.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    this.Children.Add(this.regions[rowIndex, columnIndex]);
                }
            }
            // Total width sums the regions in the first grid row only; top already holds the
            // summed band heights.
            left = 0;
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                left += this.regions[0, columnIndex].Width;
            }
            this.Width = left;
            this.Height = top;
        }

        /// <summary>
        /// Inclusive last row of range, e.g. Row 4 with RowCount 10 gives 13. The explicit cast
        /// throws InvalidCastException when range is not a CellRange.
        /// </summary>
        int GetLastRow(IRange range)
        {
            CellRange cells = (CellRange)range;
            return cells.Row + cells.RowCount - 1;
        }

        /// <summary>
        /// Inclusive last column, computed the same way as GetLastRow.
        /// </summary>
        int GetLastColumn(IRange range)
        {
            CellRange cells = (CellRange)range;
            return cells.Column + cells.ColumnCount - 1;
        }
    }
}
