/*
 * Splits workbooks, worksheets and ranges into printable pages, and draws ranges, page contents
 * and pages onto PDF pages. Pagination goes from workbooks through their visible worksheets and
 * each worksheet's print areas down to a range. That range is cut into row breaks and column
 * breaks independently, and BuildPages crosses them into PageInfo objects; every Paginate level
 * renumbers the list it returns. Layout state is cached per workbook in a dictionary and looked up
 * by sheet name, so one PrintManager reuses it across calls. The keep-together and repeat
 * overloads first search for a zoom with trial paginations, and the page-count variants bisect a
 * zoom toward a requested page count.
 */
using GrapeCity.Documents.Excel.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Excel.PDF;
using GrapeCity.Documents.Pdf;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Provides the method to support the print with continuous printing pages and printing ranges.
    /// </summary>
    public class PrintManager
    {
        /// <summary>
        /// Gets the font size used to shrink the content of the first cell of the range to fit.
        /// </summary>
        /// <param name="range">the range whose first cell is measured.</param>
        /// <param name="options">the rendering parameters.</param>
        /// <returns>the font size.</returns>
        public double GetShrinkToFitFontSize(IRange range, PdfSaveOptions options)
        {
            // The page belongs to a fresh document that is never saved. The draw on it matters
            // only for the font size it leaves in options, so options must not be null, because
            // the return reads it.
            GrapeCity.Documents.Pdf.Page page = new EldeRaDocument((string)null).NewPage();
            // Only the top-left cell is measured: a range of more than one row or column, such as
            // 3 rows by 4 columns, is narrowed to Cells[0, 0].
            if (range.RowCount > 1 || range.ColumnCount > 1)
            {
                range = range.Cells[0, 0];
            }
            // Drawing at the origin sizes the target rectangle from GetSize, so the cell is drawn
            // against its own measured size rather than against a page.
            DrawRangeAtPoint(page, new PointF(0f, 0f), range, options);
            // ShrinkToFitFontSize only changes when drawing gave a font size above zero; otherwise
            // the value already in options is returned.
            return options.ShrinkToFitFontSize;
        }

        /// <summary>
        /// Saves the workbooks to a pdf stream.
        /// </summary>
        public void SavePDF(Stream stream, IEnumerable<Workbook> workbooks, PdfSaveOptions options = null)
        {
            // All workbooks go into one Paginate call, so their pages form a single list that is
            // numbered together. The cast picks the IEnumerable<IWorkbook> overload through
            // interface covariance.
            SavePDF(stream, Paginate((IEnumerable<IWorkbook>)workbooks), options);
        }

        /// <summary>
        /// Saves the workbooks to a pdf stream.
        /// </summary>
        public void SavePDF(Stream stream, params Workbook[] workbooks)
        {
            // The params array is passed on as a sequence with no options and reaches the stream
            // overload above.
            SavePDF(stream, (IEnumerable<Workbook>)workbooks, null);
        }

        /// <summary>
        /// Saves the workbooks to a pdf file.
        /// </summary>
        public void SavePDF(string fileName, IEnumerable<Workbook> workbooks, PdfSaveOptions options = null)
        {
            // StringHelper.IsValidSheetName gates the name. When it returns false, an
            // ArgumentException is thrown with the name appended to the resource message, and no
            // file is created.
            if (!StringHelper.IsValidSheetName(fileName))
            {
                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
            }
            // File.Create truncates any existing file. The using block closes the stream even when
            // pagination or writing throws, and in that case the file can be left partly written.
            using (Stream stream = File.Create(fileName))
            {
                SavePDF(stream, workbooks, options);
            }
        }

        /// <summary>
        /// Saves the workbooks to a pdf file.
        /// </summary>
        public void SavePDF(string fileName, params Workbook[] workbooks)
        {
            SavePDF(fileName, (IEnumerable<Workbook>)workbooks, null);
        }

        /// <summary>
        /// Saves the pages to a pdf file.
        /// </summary>
        public void SavePDF(string fileName, IList<PageInfo> pages, PdfSaveOptions options = null)
        {
            // The pages go to WritePdfPages as given; this method does not renumber them itself.
            using (Stream stream = File.Create(fileName))
            {
                PdfExportHelper.WritePdfPages(this, stream, pages, options);
            }
        }

        /// <summary>
        /// Saves the pages to a pdf stream.
        /// </summary>
        public void SavePDF(Stream stream, IList<PageInfo> pages, PdfSaveOptions options = null)
        {
            // This method does not dispose the stream; the caller keeps ownership of it.
            PdfExportHelper.WritePdfPages(this, stream, pages, options);
        }

        /// <summary>
        /// Split the workbooks to pages.
        /// </summary>
        public IList<PageInfo> Paginate(IEnumerable<IWorkbook> workbooks)
        {
            // Each workbook's list comes back already numbered on its own. The final
            // UpdatePageNumberAndPageSettings call runs numbering again over the joined list so
            // that it spans all workbooks. An empty sequence yields an empty list.
            List<PageInfo> pages = new List<PageInfo>();
            foreach (IWorkbook workbook in workbooks)
            {
                pages.AddRange(Paginate(workbook));
            }
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Split the visible worksheets of a workbook to pages.
        /// </summary>
        public IList<PageInfo> Paginate(IWorkbook workbook)
        {
            List<PageInfo> pages = new List<PageInfo>();
            foreach (IWorksheet worksheet in workbook.Worksheets)
            {
                // Only sheets whose Visibility is exactly Visible are paginated; every other value
                // is skipped. Sheets keep their workbook order.
                if (worksheet.Visible == Visibility.Visible)
                {
                    pages.AddRange(Paginate(worksheet));
                }
            }
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Split the print areas of a worksheet to pages.
        /// </summary>
        public IList<PageInfo> Paginate(IWorksheet worksheet)
        {
            List<PageInfo> pages = new List<PageInfo>();
            // RowCountOverride is set to the furthest exclusive row end among the print areas
            // before any area is paginated. For example, areas starting at rows 0 and 19 with 10
            // and 6 rows give Max(10, 25) = 25.
            IList<IRange> printAreas = GetWorksheetContext(worksheet).GetPrintRanges();
            GetWorksheetContext(worksheet).RowCountOverride = GetMaxRowEnd(printAreas);
            foreach (IRange printArea in printAreas)
            {
                pages.AddRange(Paginate(printArea));
            }
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Split the print areas of a worksheet to pages, keeping ranges together and repeating titles.
        /// </summary>
        public IList<PageInfo> Paginate(IWorksheet worksheet, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            List<PageInfo> pages = new List<PageInfo>();
            IList<IRange> printAreas = GetWorksheetContext(worksheet).GetPrintRanges();
            // The zoom is found once for the whole worksheet, over all its print areas, and every
            // area is then paginated at that same scale.
            double zoomScale = CalculateZoomScale(worksheet, keepTogetherRanges, repeatSettings);
            foreach (IRange printArea in printAreas)
            {
                pages.AddRange(PaginateRange(printArea, zoomScale, keepTogetherRanges, repeatSettings));
            }
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Generates the content information of a page that starts at the given row and column.
        /// </summary>
        public PageContentInfo GeneratePageContentInfo(IRange printArea, SizeF availableSize, int rowStart, int columnStart, bool rowHeaderVisible, bool columnHeaderVisible)
        {
            // Passing -1 for every title and tail bound means no rows or columns repeat, and
            // inPagination and generatePageContentInfo are false. The actual fitting happens in
            // PageContentInfo.Layout.
            return CreatePageContentInfo(printArea, availableSize, rowStart, columnStart, rowHeaderVisible, columnHeaderVisible, -1, -1, -1, -1, -1, -1, -1, -1, -1, 1, false, false);
        }

        /// <summary>
        /// Updates the page numbers and page settings of the pages.
        /// </summary>
        public void UpdatePageNumberAndPageSettings(IList<PageInfo> pages)
        {
            // Numbering itself lives in PdfExportHelper; each Paginate overload calls this on the
            // list it returns.
            PdfExportHelper.ApplyPageNumbering(pages);
        }

        /// <summary>
        /// Updates the page numbers and page settings of the pages.
        /// </summary>
        public void UpdatePageNumberAndPageSettings(IList<PageInfo> pages, int firstPageNumber, int pageCount)
        {
            PdfExportHelper.ApplyPageNumberingRange(pages, firstPageNumber, pageCount);
        }

        /// <summary>
        /// Appends a new page to the document and draws the page information on it.
        /// </summary>
        public void AppendPage(EldeRaDocument doc, PageInfo pageInfo, PdfSaveOptions options = null)
        {
            // The new PDF page takes its size from the page's paper settings. The whole page,
            // margins included, is the rectangle handed to DrawPageInfoInRectangle.
            GrapeCity.Documents.Pdf.Page page = doc.NewPage();
            PageSettings pageSetting = pageInfo.GetPageSettings();
            float pageWidth = (float)pageSetting.PaperWidth;
            float pageHeight = (float)pageSetting.PaperHeight;
            page.Size = new SizeF(pageWidth, pageHeight);
            DrawPageInfoInRectangle(page, new RectangleF(0, 0, pageWidth, pageHeight), pageInfo, options);
        }

        /// <summary>
        /// Draws several pages on one pdf page in a grid of rows and columns.
        /// </summary>
        public void Draw(GrapeCity.Documents.Pdf.Page page, IList<PageInfo> pages, int rows, int columns, Order order = Order.OverThenDown, PdfSaveOptions options = null)
        {
            // In OverThenDown, columns must be positive, and in DownThenOver, rows must be, or the
            // integer % and / throw DivideByZeroException once there is a page to place.
            int index = 0;
            float cellWidth = page.Size.Width / columns;
            float cellHeight = page.Size.Height / rows;
            foreach (PageInfo pageInfo in pages)
            {
                int column = 0;
                int row = 0;
                // Grid position comes from the running index. With rows 2 and columns 3, index 4
                // is column 1, row 1 in OverThenDown and column 2, row 0 in DownThenOver. Pages
                // past rows × columns are not wrapped: index 6 in OverThenDown lands in row 2,
                // whose top is at the page's full height.
                if (order == Order.OverThenDown)
                {
                    column = index % columns;
                    row = index / columns;
                }
                else
                {
                    column = index / rows;
                    row = index % rows;
                }
                RectangleF rect = new RectangleF(column * cellWidth, row * cellHeight, cellWidth, cellHeight);
                DrawPageInfoInRectangle(page, rect, pageInfo, options);
                index++;
            }
        }

        /// <summary>
        /// Returns whether the range has content to print.
        /// </summary>
        public bool HasPrintContent(IRange range)
        {
            return GetWorksheetContext(range.Worksheet).IsPrintable(range);
        }

        /// <summary>
        /// Gets the size of the page content.
        /// </summary>
        public SizeF GetSize(PageContentInfo contentInfo)
        {
            return contentInfo.GetPageSize(GetWorksheetContext(contentInfo.Range.Worksheet)).ToSizeF();
        }

        /// <summary>
        /// Gets the size of the range.
        /// </summary>
        public SizeF GetSize(IRange range)
        {
            PrintSheetPage context = GetWorksheetContext(range.Worksheet);
            // Bounds cover the whole range. Only the height is multiplied by ScaleFactor, and the
            // width stays as laid out: a ScaleFactor of 0.5 turns a 200-high range into 100 and
            // leaves its width unchanged.
            DoubleRect bounds = context.ViewModel.GetRangeBoundsFromCells(new CellRange4(range.Row, range.Column, range.RowCount, range.ColumnCount));
            bounds.Height *= context.Context.ScaleFactor;
            return new SizeF((float)bounds.Width, (float)bounds.Height);
        }

        /// <summary>
        /// Gets the last row or column index of each page in the given orientation.
        /// </summary>
        public IList<int> GetPaginationInfo(IWorksheet worksheet, PaginationOrientation orientation)
        {
            // Horizontal returns the column break list and any other orientation returns the row
            // break list, both read from the worksheet's cached context.
            if (orientation == PaginationOrientation.Horizontal)
            {
                return PdfExportHelper.GetColumnPageIndexes(GetWorksheetContext(worksheet));
            }
            return PdfExportHelper.GetRowPageIndexes(GetWorksheetContext(worksheet));
        }

        /// <summary>
        /// Gets the last row or column index of each page in the given orientation, keeping ranges together and repeating titles.
        /// </summary>
        public IList<int> GetPaginationInfo(IWorksheet worksheet, PaginationOrientation orientation, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            // With no print areas this returns null, not an empty list.
            IList<IRange> printAreas = GetWorksheetContext(worksheet).GetPrintRanges();
            if (printAreas.Count <= 0)
            {
                return null;
            }
            bool allowZoomVertical = true;
            bool allowZoomHorizontal = true;
            // A direction may change zoom while paginating only when scaling is fit-to-pages
            // rather than a percentage and the fit count for that direction is positive.
            // PaginateRange uses the same rule.
            if (worksheet.PageSetup.IsPercentScale || worksheet.PageSetup.FitToPagesTall <= 0)
            {
                allowZoomVertical = false;
            }
            if (worksheet.PageSetup.IsPercentScale || worksheet.PageSetup.FitToPagesWide <= 0)
            {
                allowZoomHorizontal = false;
            }
            double zoomScale = CalculateZoomScale(worksheet, keepTogetherRanges, repeatSettings);
            List<int> result = new List<int>();
            foreach (IRange printArea in printAreas)
            {
                // Content size is the paper size minus margins from the odd-page settings, the
                // same for every area of the sheet.
                PageSettings pageSetting = GetPageSettings(worksheet, PageType.OddPage);
                double pageWidth = pageSetting.PaperWidth - pageSetting.LeftMargin - pageSetting.RightMargin;
                double pageHeight = pageSetting.PaperHeight - pageSetting.TopMargin - pageSetting.BottomMargin;
                if (orientation == PaginationOrientation.Horizontal)
                {
                    // inPagination is false, so a page that cannot advance throws instead of
                    // returning null, and the list can be enumerated directly. End indexes from
                    // all print areas are collected into one list.
                    foreach (ColumnPageBreak page in PaginateColumns(printArea, pageWidth, keepTogetherRanges, repeatSettings, zoomScale, allowZoomHorizontal, false))
                    {
                        result.Add(page.EndColumn);
                    }
                    continue;
                }
                foreach (RowPageBreak page in PaginateRows(printArea, pageHeight, keepTogetherRanges, repeatSettings, zoomScale, allowZoomVertical, false))
                {
                    result.Add(page.EndRow);
                }
            }
            return result;
        }

        /// <summary>
        /// Contexts are built on first request and then reused for the PrintManager's lifetime;
        /// none is ever removed. The workbook must be a Workbook, because the as-casts are
        /// dereferenced. The third constructor argument is 1 when the model's LayoutFlags exist and
        /// are enabled, and 0.96 otherwise.
        /// </summary>
        internal WorkbookContext2 GetWorkbookContext(IWorkbook wb)
        {
            WorkbookContext2 cache = null;
            if (!this.workbookContexts.TryGetValue(wb, out cache))
            {
                cache = new WorkbookContext2(wb as Workbook, null, (wb as Workbook).WorkbookModel.LayoutFlags != null && (wb as Workbook).WorkbookModel.LayoutFlags.Enabled ? 1 : 0.96);
                this.workbookContexts.Add(wb, cache);
            }
            return cache;
        }
        private readonly Dictionary<IWorkbook, WorkbookContext2> workbookContexts = new Dictionary<IWorkbook, WorkbookContext2>();
        /// <summary>
        /// Looks a worksheet up by its name inside its workbook's cached context, so sheets are
        /// told apart by name only.
        /// </summary>
        internal PrintSheetPage GetWorksheetContext(IWorksheet a) => this.GetWorkbookContext(a.Workbook).Pages[a.Name];

        /// <summary>
        /// Split the continuous printing areas of a  <see cref="Excel.IWorksheet"/> to split pages that will properly fit in the given page settings.
        /// </summary>
        /// <param name="printArea">Continuous print area of the worksheet.</param>
        /// <returns>the list of <see cref="Excel.PageInfo"/> objects, each of them representing a page information.</returns>
        public IList<PageInfo> Paginate(IRange printArea)
        {
            // PdfExportHelper.PaginateRange breaks the area using the cached context, and the
            // result is numbered before it is returned.
            var pages = PdfExportHelper.PaginateRange(this.GetWorksheetContext(printArea.Worksheet), printArea);
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Rows and columns are split independently at the same zoom and then crossed by BuildPages
        /// in the sheet's print order; with 3 row breaks and 2 column breaks, the area yields up to
        /// 6 pages. Only the odd-page settings size the content area.
        /// </summary>
        internal IList<PageInfo> PaginateRange(IRange worksheetPrintArea, double zoomScale, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            PageSettings pageSetting = GetPageSettings(worksheetPrintArea.Worksheet, PageType.OddPage);
            DoubleSize size = new DoubleSize(pageSetting.PaperWidth - pageSetting.LeftMargin - pageSetting.RightMargin, pageSetting.PaperHeight - pageSetting.TopMargin - pageSetting.BottomMargin);
            bool allowZoomVertical = true;
            bool allowZoomHorizontal = true;
            if (worksheetPrintArea.Worksheet.PageSetup.IsPercentScale || worksheetPrintArea.Worksheet.PageSetup.FitToPagesTall <= 0)
            {
                allowZoomVertical = false;
            }
            if (worksheetPrintArea.Worksheet.PageSetup.IsPercentScale || worksheetPrintArea.Worksheet.PageSetup.FitToPagesWide <= 0)
            {
                allowZoomHorizontal = false;
            }
            // allowZoom reaches CreateRowPageBreak and CreateColumnPageBreak as useMinScale and
            // useMaxScale. So when a direction may zoom, the repeat-span adjustment there is
            // skipped.
            var vpages = this.PaginateRows(worksheetPrintArea, size.Height, keepTogetherRanges, repeatSettings, zoomScale, allowZoomVertical);
            var hpages = this.PaginateColumns(worksheetPrintArea, size.Width, keepTogetherRanges, repeatSettings, zoomScale, allowZoomHorizontal);
            var pages = this.BuildPages(vpages, hpages, worksheetPrintArea.Worksheet.PageSetup.Order);
            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Returns the largest Row + RowCount, which is an exclusive end; an empty list gives 0.
        /// </summary>
        private int GetMaxRowEnd(IList<IRange> printAreas)
        {
            int maxRowEnd = 0;
            foreach (IRange printArea in printAreas)
            {
                maxRowEnd = Math.Max(printArea.Row + printArea.RowCount, maxRowEnd);
            }
            return maxRowEnd;
        }

        /// <summary>
        /// Builds row breaks page by page from the area's first row, honoring repeated title and
        /// tail rows and keep-together ranges. With inPagination true, a page that repeats the
        /// previous one makes it return null, which the zoom search reads as failure; otherwise
        /// that case throws.
        /// </summary>
        private List<RowPageBreak> PaginateRows(IRange worksheetPrintArea, double pageHeight, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings, double zoomScale, bool allowZoom, bool inPagination = false)
        {
            var pages = new List<RowPageBreak>();
            int rowStart = worksheetPrintArea.Row;
            RowPageBreak lastPage = null;
            var worksheetPrintInfo = this.GetWorksheetContext(worksheetPrintArea.Worksheet);
            // pls mirrors PageSetup.PrintHeadings and tells CreateRowPageBreak to reserve room for
            // the column heading row.
            bool pls = false;
            if (worksheetPrintArea.Worksheet.PageSetup.PrintHeadings)
            {
                pls = true;
            }
            while (true)
            {
                // The first repeat setting whose Range covers rowStart decides the titles. With
                // titles at rows 0-1, rowStart 0 prints no titles because row 0 is itself the
                // title, and rowStart 30 repeats rows 0-1. rowStart 1, inside the title block, is
                // moved back to 0 so the block prints whole as body rows.
                int titleRowStart = -1;
                int titleRowEnd = -1;
                // Print title rows
                if (repeatSettings != null && repeatSettings.Count > 0)
                {
                    foreach (var titleRowSetting in repeatSettings)
                    {
                        if (titleRowSetting.Range.Row <= rowStart && titleRowSetting.Range.LastRow >= rowStart)
                        {
                            if (rowStart > titleRowSetting.TitleRowEnd)
                            {
                                titleRowStart = titleRowSetting.TitleRowStart;
                                titleRowEnd = titleRowSetting.TitleRowEnd;
                                break;
                            }
                            else if (rowStart <= titleRowSetting.TitleRowStart)
                            {
                                break;
                            }
                            else
                            {
                                rowStart = titleRowSetting.TitleRowStart;
                                break;
                            }

                        }
                    }
                }

                // The first attempt reserves no tail. A null result means there is no room or no
                // rows are left, and it ends the loop.
                var page = this.CreateRowPageBreak(worksheetPrintArea, zoomScale, titleRowStart, titleRowEnd, -1, -1, pls, rowStart, pageHeight, allowZoom, false);
                if (page == null) break;
                int pageEndRow = page.EndRow;
                int tailRowStart = -1;
                int tailRowEnd = -1;
                // Tail rows are reserved only when the page end falls inside a setting's Range and
                // before that setting's TailRowEnd. The page is then rebuilt with that space
                // taken, which can make it end earlier.
                if (repeatSettings != null && repeatSettings.Count > 0)
                {
                    foreach (var tailRowSetting in repeatSettings)
                    {
                        if (tailRowSetting.Range.Row <= pageEndRow && tailRowSetting.Range.LastRow >= pageEndRow)
                        {
                            if (pageEndRow >= tailRowSetting.TailRowEnd)
                            {
                                break;
                            }
                            tailRowStart = tailRowSetting.TailRowStart;
                            tailRowEnd = tailRowSetting.TailRowEnd;
                            break;
                        }
                    }
                }
                if (tailRowStart >= 0)
                {
                    page = this.CreateRowPageBreak(worksheetPrintArea, zoomScale, titleRowStart, titleRowEnd, tailRowStart, tailRowEnd, pls, rowStart, pageHeight, allowZoom, false);
                    if (page == null) break;
                }

                // Each keep-together range that is not whole columns is measured from ColumnRuns,
                // the same map CreateRowPageBreak uses for row heights. If it is taller than
                // pageHeight as given, without zoom, this throws. A range that starts on the page
                // but runs past its end pulls the end back to the row before it: rows 40-45 with
                // an end of 42 make the end 39.
                if (keepTogetherRanges != null && keepTogetherRanges.Count > 0)
                {
                    pageEndRow = page.EndRow;
                    foreach (var keepTogetherRange in keepTogetherRanges)
                    {
                        if (((CellRange)keepTogetherRange).AreaRanges[0].IsEntireColumn == false)
                        {
                            var rangePageHeight = worksheetPrintInfo.ViewModel.ColumnRuns.SumMappedRange(keepTogetherRange.Row, keepTogetherRange.LastRow);
                            if (pageHeight < rangePageHeight)
                            {
                                throw new InvalidOperationException(ResourceStrings.ExceptionPdfKeepTogetherHeightTooLarge2);
                            }
                            else
                            {
                                if (keepTogetherRange.Row <= pageEndRow && keepTogetherRange.LastRow > pageEndRow)
                                {
                                    pageEndRow = keepTogetherRange.Row - 1;
                                }
                            }
                        }
                    }

                    page.EndRow = pageEndRow;
                }

                // A keep-together range that starts at the page's first row pulls the end before
                // the start; nothing then fits, and this throws.
                if (page.StartRow > page.EndRow)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionPdfKeepTogetherAndRepeatHeightTooLarge2);
                }

                // A page identical to the previous one means no progress; without this check the
                // loop would produce it forever.
                if (lastPage != null && lastPage.StartRow == page.StartRow && lastPage.EndRow == page.EndRow)
                {
                    if (inPagination)
                    {
                        return null;
                    }
                    throw new InvalidOperationException(ResourceStrings.ExceptionPdfTitleAndTailRowsHeightTooLarge2);
                }

                pages.Add(page);

                lastPage = page;

                // The last page is clamped to the area's last row, because FindEndIndex can end
                // past it.
                if (page.EndRow >= worksheetPrintArea.LastRow)
                {
                    page.EndRow = worksheetPrintArea.LastRow;
                    break;
                }

                if (page.EndRow < worksheetPrintArea.LastRow)
                {
                    // The next page starts on the row after this page's end, which keep-together
                    // may have moved back.
                    rowStart = page.EndRow + 1;
                }
            }

            return pages;
        }

        /// <summary>
        /// Column counterpart of PaginateRows, with the same title, tail, keep-together and
        /// no-progress rules. Here row headings cost width, where a heading row costs height there.
        /// </summary>
        private List<ColumnPageBreak> PaginateColumns(IRange worksheetPrintArea, double pageWidth, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings, double zoomScale, bool allowZoom , bool inPagination =false)
        {
            var pages = new List<ColumnPageBreak>();
            int columnStart = worksheetPrintArea.Column;
            ColumnPageBreak lastPage = null;

            bool printHeading = false;
            double headingWidth = -1;
            if (worksheetPrintArea.Worksheet.PageSetup.PrintHeadings)
            {
                var wb = (Workbook)worksheetPrintArea.Worksheet.Workbook;
                printHeading = true;
                // Heading width scales with the digit count of the area's LastRow index, with a
                // minimum of 3: LastRow 99 gives "99", length 2, raised to 3, and LastRow 12345
                // gives 5. That count multiplies wb.MeasureValue(ExportFormat.Pdf), and a fixed
                // fraction of the default style's font size is added.
                int repeatColumns = Math.Max(worksheetPrintArea.LastRow.ToString().Length, 3);
                headingWidth = wb.MeasureValue(ExportFormat.Pdf) * repeatColumns + 0.36363636363636365 * wb.GetDefinedStyle(0).Font.Size;
            }

            while (true)
            {
                int titleColumnStart = -1;
                int titleColumnEnd = -1;
                // Print title columns
                if (repeatSettings != null && repeatSettings.Count > 0)
                {
                    // Title columns are chosen the way title rows are in PaginateRows. A start
                    // past TitleColumnEnd repeats them, a start at or before TitleColumnStart
                    // prints none, and a start inside the block moves columnStart back to
                    // TitleColumnStart.
                    foreach (var titleColumnSetting in repeatSettings)
                    {
                        if (titleColumnSetting.Range.Column <= columnStart && titleColumnSetting.Range.LastColumn >= columnStart)
                        {
                            if (columnStart > titleColumnSetting.TitleColumnEnd)
                            {
                                titleColumnStart = titleColumnSetting.TitleColumnStart;
                                titleColumnEnd = titleColumnSetting.TitleColumnEnd;
                                break;
                            }
                            else if (columnStart <= titleColumnSetting.TitleColumnStart)
                            {
                                break;
                            }
                            else
                            {
                                columnStart = titleColumnSetting.TitleColumnStart;
                                break;
                            }
                        }
                    }
                }

                var page = this.CreateColumnPageBreak(worksheetPrintArea, zoomScale, titleColumnStart, titleColumnEnd, -1, -1, printHeading, headingWidth, columnStart, pageWidth, allowZoom, false);
                if (page == null) break;
                int pageEndColumn = page.EndColumn;
                int tailColumnStart = -1;
                int tailColumnEnd = -1;
                // Tail columns are reserved only when the page's end column is inside a setting's
                // Range and before its TailColumnEnd; the page is then rebuilt.
                if (repeatSettings != null && repeatSettings.Count > 0)
                {
                    foreach (var tailColumnSetting in repeatSettings)
                    {
                        if (tailColumnSetting.Range.Column <= pageEndColumn && tailColumnSetting.Range.LastColumn >= pageEndColumn)
                        {
                            if (pageEndColumn >= tailColumnSetting.TailColumnEnd)
                            {
                                break;
                            }
                            tailColumnStart = tailColumnSetting.TailColumnStart;
                            tailColumnEnd = tailColumnSetting.TailColumnEnd;
                            break;
                        }
                    }
                }
                if (tailColumnStart >= 0)
                {
                    page = this.CreateColumnPageBreak(worksheetPrintArea, zoomScale, titleColumnStart, titleColumnEnd, tailColumnStart, tailColumnEnd, printHeading, headingWidth, columnStart, pageWidth, allowZoom, false);
                    if (page == null) break;
                }

                // Keep-together ranges that are not whole rows are measured by width summed from
                // RowRuns and must fit pageWidth, or this throws. A range crossing the page end
                // pulls the end back to the column before it: columns 8-12 with an end of 10 make
                // the end 7.
                if (keepTogetherRanges != null && keepTogetherRanges.Count > 0)
                {
                    pageEndColumn = page.EndColumn;
                    foreach (var keepTogetherRange in keepTogetherRanges)
                    {
                        if (((CellRange)keepTogetherRange).AreaRanges[0].IsEntireRow == false)
                        { 
                            var rangePageWidth = this.GetWorksheetContext(worksheetPrintArea.Worksheet).ViewModel.RowRuns.SumMappedRange(keepTogetherRange.Column, keepTogetherRange.LastColumn);
                            if (pageWidth < rangePageWidth)
                            {
                                throw new InvalidOperationException(ResourceStrings.ExceptionPdfKeepTogetherWidthTooLarge2);
                            }
                            else
                            {
                                if (keepTogetherRange.Column <= pageEndColumn && keepTogetherRange.LastColumn > pageEndColumn)
                                {
                                    pageEndColumn = keepTogetherRange.Column - 1;
                                }
                            }
                        }
                    }
                    page.EndColumn = pageEndColumn;
                }

                // A keep-together range starting at the page's first column puts the end before
                // the start, and this throws.
                if(page.StartColumn  > page.EndColumn)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionPdfKeepTogetherAndRepeatWidthTooLarge2);
                }

                // No progress from one page to the next returns null in trial mode and throws
                // otherwise.
                if (lastPage != null && lastPage.StartColumn == page.StartColumn && lastPage.EndColumn == page.EndColumn)
                {
                    if (inPagination)
                    {
                        return null;
                    }
                    throw new InvalidOperationException(ResourceStrings.ExceptionPdfTitleAndTailColumnsWidthTooLarge2);
                }

                pages.Add(page);

                lastPage = page;
                // The last page is clamped to LastColumn and the loop stops; otherwise the next
                // page begins after this one's end.
                if (page.EndColumn >= worksheetPrintArea.LastColumn)
                {
                    page.EndColumn = worksheetPrintArea.LastColumn;
                    break;
                }

                if (page.EndColumn < worksheetPrintArea.LastColumn)
                {
                    columnStart = page.EndColumn + 1;
                }
            }
            return pages;
        }

        /// <summary>
        /// Picks a strategy by which counts are positive. If both are at most zero, the manual
        /// break lists from PdfExportHelper are used; if both are positive, a row zoom and a column
        /// zoom are guessed and searched separately. If only rows are positive, the row zoom found
        /// is reused for columns, and if only columns are, the column zoom is reused for rows.
        /// </summary>
        internal IList<PageInfo> PaginateRangeByPageCount(IRange printArea, int rowsPerPage, int columnsPerPage)
        {
            if (rowsPerPage <= 0 && columnsPerPage <= 0)
            {
                IList<RowPageBreak> rows = this.GetManualRowBreaks(printArea);
                IList<ColumnPageBreak> columns = GetManualColumnBreaks(printArea);
                return BuildPages(rows, columns, printArea.Worksheet.PageSetup.Order);
            }
            else if (rowsPerPage > 0 && columnsPerPage > 0)
            {
                var worksheetPrintInfo = this.GetWorksheetContext(printArea.Worksheet);
                PageSettings pageSetting = worksheetPrintInfo.GetPageSettings(PageType.OddPage);
                var sheet = worksheetPrintInfo.ViewModel;
                // The starting zoom is the room for rowsPerPage pages divided by the range height.
                // Margins.Height 700, rowsPerPage 2 and a range height of 2800 give 700 × 2 / 2800
                // = 0.5. A range of zero height makes this division give infinity or NaN.
                double rangeHeight = sheet.ColumnRuns.SumMappedRange(printArea.Row, printArea.LastRow);
                double height = pageSetting.Margins.Height * rowsPerPage / rangeHeight;
                var rows = this.GetRowBreaksForPageCount(printArea, height, rowsPerPage, false);
                double rangeWidth = sheet.RowRuns.SumMappedRange(printArea.Column, printArea.LastColumn);
                double width = pageSetting.Margins.Width * columnsPerPage / rangeWidth;
                // The value from GetPrintHeight is passed as pageContentWidth, which SplitColumns
                // also uses as the heading width; a positive value turns row headings on.
                double pageContentWidth = worksheetPrintInfo.GetPrintHeight();
                var columns = this.GetColumnBreaksForPageCount(printArea, width, columnsPerPage, pageContentWidth, false);
                return this.BuildPages(rows, columns, printArea.Worksheet.PageSetup.Order);
            }
            else if (rowsPerPage > 0)
            {
                var worksheetPrintInfo = this.GetWorksheetContext(printArea.Worksheet);
                PageSettings pageSetting = worksheetPrintInfo.GetPageSettings(PageType.OddPage);
                var sheet = worksheetPrintInfo.ViewModel;
                double rangeHeight = sheet.ColumnRuns.SumMappedRange(printArea.Row, printArea.LastRow);
                double height = pageSetting.Margins.Height * rowsPerPage / rangeHeight;
                var rows = this.GetRowBreaksForPageCount(printArea, height, rowsPerPage, false);
                // rows[0].ZoomFactor, the zoom the row search ended with, becomes the column zoom
                // so both directions print at one scale. This needs at least one row break, or
                // rows[0] throws. columnsPerPage is at most zero here, so the column call does no
                // search.
                height = rows[0].ZoomFactor;
                double pageContentWidth = worksheetPrintInfo.GetPrintHeight();
                var columns = this.GetColumnBreaksForPageCount(printArea, height, columnsPerPage, pageContentWidth, false);
                return this.BuildPages(rows, columns, printArea.Worksheet.PageSetup.Order);
            }
            else
            {
                var worksheetPrintInfo = this.GetWorksheetContext(printArea.Worksheet);
                PageSettings pageSetting = worksheetPrintInfo.GetPageSettings(PageType.OddPage);
                var sheet = worksheetPrintInfo.ViewModel;
                double rangeWidth = sheet.RowRuns.SumMappedRange(printArea.Column, printArea.LastColumn);
                double width = pageSetting.Margins.Width * columnsPerPage / rangeWidth;
                double pageContentWidth = worksheetPrintInfo.GetPrintHeight();
                var columns = this.GetColumnBreaksForPageCount(printArea, width, columnsPerPage, pageContentWidth, false);
                // Mirror of the rows-only branch: the column result's zoom drives the rows, no row
                // search runs, and there must be at least one column break.
                width = columns[0].ZoomFactor;
                var rows = this.GetRowBreaksForPageCount(printArea, width, rowsPerPage, false);
                return this.BuildPages(rows, columns, printArea.Worksheet.PageSetup.Order);
            }
        }

        /// <summary>
        /// Split the rows range of a worksheet at page size of a <see cref="Excel.IRange"/>.
        /// </summary>
        /// <param name="printArea">Print area of the worksheet.</param>
        /// <returns>the list of <see cref="RowPageBreak"/> objects, each of them representing a rows information.</returns>
        internal IList<RowPageBreak> GetManualRowBreaks(IRange printArea)
        {
            // Only the first cell range of the area is used, so the area must be a CellRange.
            return PdfExportHelper.GetRowPageInfos(this.GetWorksheetContext(printArea.Worksheet), ((CellRange)printArea).CellRanges[0]);
        }

        /// <summary>
        /// Split the rows range of a worksheet at page size of a <see cref="Excel.IRange"/>.
        /// </summary>
        /// <param name="printArea">Print area of the worksheet.</param>
        /// <param name="zoomScale">row pagination scale.</param>
        /// <param name="pageCount">Number of pages in the row.</param>
        /// <param name="useMinScale">Whether to use the minimum value of the pagination method.</param>
        /// <returns>the list of <see cref="RowPageBreak"/> objects, each of them representing a rows information.</returns>
        internal IList<RowPageBreak> GetRowBreaksForPageCount(IRange printArea, double zoomScale, int pageCount, bool useMinScale)
        {
            // Splits once at zoomScale and returns that split when pageCount is at most zero or
            // fewer pages result. Otherwise, even when the count equals pageCount, it bisects
            // between 0 and zoomScale: fewer pages than pageCount raises min, and anything else
            // lowers max.
            var worksheetPrintInfo = this.GetWorksheetContext(printArea.Worksheet);
            var pls = worksheetPrintInfo.Sheet.PageSetup.PrintHeadings;
            var headingRowInfo = worksheetPrintInfo.GetPrintTitleRowIndices();
            double pageHeight = worksheetPrintInfo.GetPageSettings(PageType.OddPage).Margins.Height;
            List<RowPageBreak> pages = this.SplitRows(printArea, zoomScale, useMinScale, pageHeight, pls, headingRowInfo);
            if (pageCount <= 0 || pages.Count < pageCount)
                return pages;

            double max = zoomScale;
            double min = 0;

            // The search stops once the interval is 0.1 wide or less; starting from zoomScale 1,
            // that takes four halvings (0.5, 0.25, 0.125, 0.0625). The returned list comes from
            // the last midpoint tried, so its count can fall on either side of pageCount.
            while (max - min > 0.1)
            {
                zoomScale = (min + max) / 2;
                pages = this.SplitRows(printArea, zoomScale, useMinScale, pageHeight, pls, headingRowInfo);
                if (pages.Count < pageCount)
                {
                    min = zoomScale;
                }
                else
                {
                    max = zoomScale;
                }
            }
            return pages;
        }

        /// <summary>
        /// Fills pages from the area's first row using the sheet's print titles and tails, with
        /// inPagination true. So titles overlapped by the start fold into the body, and tail room
        /// is given back once the tail is reached. It stops on a null page or after clamping the
        /// page that reaches LastRow.
        /// </summary>
        List<RowPageBreak> SplitRows(IRange printArea, double zoomScale, bool useMinScale, double pageHeight, bool printHeading, PrintTitleBounds titleRowInfo)
        {
            var pages = new List<RowPageBreak>();
            int rowStart = printArea.Row;
            while (true)
            {
                var page = this.CreateRowPageBreak(printArea, zoomScale, titleRowInfo.TitleStart, titleRowInfo.TitleEnd, titleRowInfo.TailStart, titleRowInfo.TailEnd, printHeading, rowStart, pageHeight, useMinScale, true);
                if (page == null) break;
                if (page.EndRow >= printArea.LastRow)
                {
                    page.EndRow = printArea.LastRow;
                    pages.Add(page);
                    break;
                }
                else
                {
                    pages.Add(page);
                    rowStart = page.EndRow + 1;
                }
            }
            return pages;
        }

        /// <summary>
        /// Split the columns range of a worksheet at page size of a <see cref="Excel.IRange"/>.
        /// </summary>
        /// <param name="printArea">Print area of the worksheet.</param>
        /// <returns>the list of <see cref="ColumnPageBreak"/> objects, each of them representing a columns information.</returns>
        internal IList<ColumnPageBreak> GetManualColumnBreaks(IRange printArea)
        {
            // Only the first cell range of the area is used, so the area must be a CellRange.
            return PdfExportHelper.GetColumnPageInfos(this.GetWorksheetContext(printArea.Worksheet), ((CellRange)printArea).CellRanges[0]);
        }

        /// <summary>
        /// Split the columns range of a worksheet at page size of a <see cref="Excel.IRange"/>.
        /// </summary>
        /// <param name="printArea">Print area of the worksheet.</param>
        /// <param name="zoomScale">column pagination scale.</param>
        /// <param name="pageCount">Number of pages in the column.</param>
        /// <param name="pageContentWidth">column pagination width.</param>
        /// <param name="useMaxScale">Whether to use the maximum value of the pagination method.</param>
        /// <returns>the list of <see cref="ColumnPageBreak"/> objects, each of them representing a columns information.</returns>
        internal IList<ColumnPageBreak> GetColumnBreaksForPageCount(IRange printArea, double zoomScale, int pageCount, double pageContentWidth, bool useMaxScale)
        {
            // Runs the same search as GetRowBreaksForPageCount over column splits. It splits once
            // at zoomScale, returns when pageCount is at most zero or not reached, and otherwise
            // bisects between 0 and zoomScale until the bounds are within 0.1.
            var worksheetPrintInfo = this.GetWorksheetContext(printArea.Worksheet);
            var titleColumnInfo = worksheetPrintInfo.GetPrintTitleRowIndices();
            double pageWidth = worksheetPrintInfo.GetPageSettings(PageType.OddPage).Margins.Width;

            var pages = this.SplitColumns(printArea, zoomScale, useMaxScale, pageWidth, pageContentWidth, titleColumnInfo);
            if (pageCount <= 0 || pages.Count < pageCount)
                return pages;

            double max = zoomScale;
            double min = 0;
            while (max - min > 0.1)
            {
                zoomScale = (min + max) / 2;
                pages = this.SplitColumns(printArea, zoomScale, useMaxScale, pageWidth, pageContentWidth, titleColumnInfo);

                if (pages.Count < pageCount)
                {
                    min = zoomScale;
                }
                else
                {
                    max = zoomScale;
                }
            }
            return pages;
        }

        /// <summary>
        /// Row headings are on exactly when pageContentWidth is positive, and that value is also
        /// the heading width charged against each page.
        /// </summary>
        List<ColumnPageBreak> SplitColumns(IRange printArea, double zoomScale, bool useMaxScale, double pageWidth, double pageContentWidth, PrintTitleBounds titleColumnInfo)
        {
            var pages = new List<ColumnPageBreak>();
            int columnStart = printArea.Column;
            while (true)
            {
                var page = this.CreateColumnPageBreak(printArea, zoomScale, titleColumnInfo.TitleStart, titleColumnInfo.TitleEnd, titleColumnInfo.TailStart, titleColumnInfo.TailEnd, pageContentWidth > 0, pageContentWidth, columnStart, pageWidth, useMaxScale, true);
                if (page == null) break;
                if (page.EndColumn >= printArea.LastColumn)
                {
                    page.EndColumn = printArea.LastColumn;
                    pages.Add(page);
                    break;
                }
                else
                {
                    pages.Add(page);
                    columnStart = page.EndColumn + 1;
                }
            }
            return pages;
        }

        /// <summary>
        /// Crosses row breaks with column breaks. With 2 row and 3 column breaks, DownThenOver
        /// gives (r0,c0), (r1,c0), (r0,c1) and so on, while OverThenDown gives (r0,c0), (r0,c1),
        /// (r0,c2), (r1,c0) and so on. Breaks belonging to different sheets throw
        /// InvalidOperationException.
        /// </summary>
        internal IList<PageInfo> BuildPages(IList<RowPageBreak> rows, IList<ColumnPageBreak> columns, Order order)
        {
            List<PageInfo> pages = new List<PageInfo>();
            if (order == Order.DownThenOver)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    for (int j = 0; j < rows.Count; j++)
                    {
                        if (!columns[i].Sheet.Equals(rows[j].Sheet))
                        {
                            throw new InvalidOperationException();
                        }
                        PageInfo page = new PageInfo
                        {
                            PageContent = new PageContentInfo(rows[j], columns[i])
                        };

                        pages.Add(page);
                    }
                }
            }
            else // Order.OverThenDown
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    for (int j = 0; j < columns.Count; j++)
                    {
                        if (!columns[j].Sheet.Equals(rows[i].Sheet))
                        {
                            throw new InvalidOperationException();
                        }
                        PageInfo page = new PageInfo
                        {
                            PageContent = new PageContentInfo(rows[i], columns[j])
                        };

                        pages.Add(page);
                    }
                }
            }
            // An empty cross product, which comes from an empty row or column list, is returned
            // without numbering.
            if (pages.Count <= 0)
            {
                return pages;
            }
            // When the sheet sets no print area and no title rows or columns, trailing pages with
            // nothing printable are dropped from the end. Empty pages before a printable one stay.
            // rows[0] exists because at least one page was built.
            if (string.IsNullOrEmpty(rows[0].Sheet.PageSetup.PrintArea) &&
                            string.IsNullOrEmpty(rows[0].Sheet.PageSetup.PrintTitleRows) &&
                            string.IsNullOrEmpty(rows[0].Sheet.PageSetup.PrintTitleColumns))
            {
                while (pages.Count > 0)
                {
                    var pageInfo = pages[pages.Count - 1];
                    if (this.GetWorksheetContext(pageInfo.PageContent.Range.Worksheet).IsPrintable(pageInfo.PageContent.Range))
                    {
                        break;
                    }
                    else
                    {
                        pages.RemoveAt(pages.Count - 1);
                    }
                }
            }

            UpdatePageNumberAndPageSettings(pages);
            return pages;
        }

        /// <summary>
        /// Split the print area of a worksheet at page size of a <see cref="Excel.IWorksheet"/>.
        /// </summary>
        /// <param name="worksheet">The worksheet to be split.</param>
        /// <param name="rowsPerPage">page row count.</param>
        /// <param name="columnsPerPage">page column count.</param>
        /// <returns>the list of <see cref="Excel.PageInfo"/> objects, each of them representing a page information.</returns>
        internal IList<PageInfo> PaginateWorksheetByPageCount(IWorksheet worksheet, int rowsPerPage, int columnsPerPage)
        {
            // Only exactly zero for both counts falls back to Paginate. Negative values go on to
            // PaginateRangeByPageCount, where both at most zero means manual breaks. Unlike
            // Paginate(IWorksheet), this path does not set RowCountOverride.
            if (rowsPerPage == 0 && columnsPerPage == 0)
            {
                return Paginate(worksheet);
            }
            var result = new List<PageInfo>();

            var printAreas = this.GetWorksheetContext(worksheet).GetPrintRanges();
            foreach (var printArea in printAreas)
            {
                result.AddRange(this.PaginateRangeByPageCount(printArea, rowsPerPage, columnsPerPage));
            }
            UpdatePageNumberAndPageSettings(result);
            return result;
        }

        /// <summary>
        /// Draw the <see cref="Excel.IRange"/> to a specific <see cref="GrapeCity.Documents.Pdf.Page"/>.
        /// </summary>
        /// <param name="page">the <see cref="GrapeCity.Documents.Pdf.Page"/> instance to draw content.</param>
        /// <param name="location">The location of the point, represented by PointF, relative to the upper-left corner of the pdf page of the PDF page 
        /// at which to draw the content.</param>
        /// <param name="range">the <see cref="Excel.IRange"/> instance to be drawn.</param>
        /// <param name="options">the <see cref="Excel.PdfSaveOptions"/> instance specifying the rendering parameters to be used while drawing the print range to pdf page.</param>
        public void Draw(GrapeCity.Documents.Pdf.Page page, PointF location, IRange range, PdfSaveOptions options = null)
        {
            DrawRangeAtPoint(page, location, range, options);
        }

        /// <summary>
        /// Draw the <see cref="Excel.IRange"/> to a specific <see cref="GrapeCity.Documents.Pdf.Page"/>.
        /// </summary>
        /// <param name="page">the <see cref="GrapeCity.Documents.Pdf.Page"/> instance to draw content.</param>
        /// <param name="rect">A <see cref="System.Drawing.RectangleF"/> (in points) that represents the target rectangle in the PDF page at which to draw the content.</param>
        /// <param name="range">the <see cref="Excel.IRange"/> instance to be drawn.</param>
        /// <param name="options">the <see cref="Excel.PdfSaveOptions"/> instance specifying the rendering parameters to be used while drawing the print range to pdf page.</param>
        public void Draw(GrapeCity.Documents.Pdf.Page page, RectangleF rect, IRange range, PdfSaveOptions options = null)
        {
            DrawRangeInRectangle(page, rect, range, options);
        }

        /// <summary>
        /// Draw the <see cref="Excel.PageContentInfo"/> to a specific <see cref="GrapeCity.Documents.Pdf.Page"/>.
        /// </summary>
        /// <param name="page">the <see cref="GrapeCity.Documents.Pdf.Page"/> instance to draw content.</param>
        /// <param name="rect">A <see cref="System.Drawing.RectangleF"/> (in points) that represents the target rectangle in the PDF page at which to draw the content.</param>
        /// <param name="pageContent">the <see cref="Excel.PageContentInfo"/> instance to be drawn.</param>
        /// <param name="options">the <see cref="Excel.PdfSaveOptions"/> instance specifying the rendering parameters to be used while drawing the print range to pdf page.</param>
        public void Draw(GrapeCity.Documents.Pdf.Page page, RectangleF rect, PageContentInfo pageContent, PdfSaveOptions options = null)
        {
            DrawPageContentInRectangle(page, rect, pageContent, options);
        }

        /// <summary>
        /// Draw the <see cref="Excel.PageInfo"/> to a specific <see cref="GrapeCity.Documents.Pdf.Page"/>.
        /// </summary>
        /// <param name="page">the <see cref="GrapeCity.Documents.Pdf.Page"/> instance to draw content.</param>
        /// <param name="rect">A <see cref="System.Drawing.RectangleF"/> (in points) that represents the target rectangle in the PDF page at which to draw the content.</param>
        /// <param name="pageInfo">the <see cref="Excel.PageInfo"/> instance to be drawn.</param>
        /// <param name="options">the <see cref="Excel.PdfSaveOptions"/> instance specifying the rendering parameters to be used while drawing the print range to pdf page.</param>
        public void Draw(GrapeCity.Documents.Pdf.Page page, RectangleF rect, PageInfo pageInfo, PdfSaveOptions options = null)
        {
            DrawPageInfoInRectangle(page, rect, pageInfo, options);
        }

        /// <summary>
        /// The rectangle starts at location and takes GetSize's width and its ScaleFactor-scaled
        /// height.
        /// </summary>
        internal void DrawRangeAtPoint(GrapeCity.Documents.Pdf.Page page, PointF location, IRange range, PdfSaveOptions options = null)
        {
            SizeF size = GetSize(range);
            DrawRangeInRectangle(page, new RectangleF(location.X, location.Y, size.Width, size.Height), range, options);
        }

        /// <summary>
        /// Renders a range into rect. The renderer is set up over the range's bounds with odd-page
        /// settings and PDF metadata is applied. The grid is then scaled down to fit, centered and
        /// drawn with a PdfFormWriter; options may be null.
        /// </summary>
        internal void DrawRangeInRectangle(GrapeCity.Documents.Pdf.Page page, RectangleF rect, IRange range, PdfSaveOptions options = null)
        {
            PageSettings pageSetting = this.GetPageSettings(range.Worksheet, PageType.OddPage);
            PageRenderer gridView = new PageRenderer();
            var wsPrintInfo = this.GetWorksheetContext(range.Worksheet);
            bool printTransparentCell = (options != null && options.PrintTransparentCell);
            gridView.Initialize(wsPrintInfo, range.Row, range.Column, range.LastRow, range.LastColumn, pageSetting, printTransparentCell, true, null, false);

            // Metadata is applied in this order: workbook properties, then the options' document
            // properties, security and viewer preferences, each only when present.
            PdfExportHelper.ApplyWorkbookProperties(page.Doc, wsPrintInfo.Context.Workbook);
            if (options != null)
            {
                if (options.DocumentProperties != null)
                {
                    PdfExportHelper.ApplyDocumentProperties(page.Doc, options.DocumentProperties);
                }
                if (options.SecurityOptions != null)
                {
                    PdfExportHelper.ApplySecurity(page.Doc, options.SecurityOptions);
                }
                if (options.ViewerPreferences != null)
                {
                    // PickTrayByPDFSize is only ever switched on here; a false or missing value
                    // leaves the document's setting as it was.
                    if (options.ViewerPreferences.PickTrayByPDFSize.HasValue)
                    {
                        if (options.ViewerPreferences.PickTrayByPDFSize.Value)
                        {
                            page.Doc.ViewerPreferences.PickTrayByPDFSize = true;
                        }
                    }
                }
            }

            DrawingContainer paintingView = new DrawingContainer();
            // The background picture spans the whole page bounds, not rect, and is added to the
            // container ahead of the grid element.
            if(options != null && options.PrintBackgroundPicture && range.Worksheet.BackgroundPicture != null)
            {
                var bgPic = new ImageShape(new DoubleRect(0, 0, page.Bounds.Width, page.Bounds.Height));
                bgPic.ImageData = range.Worksheet.BackgroundPicture;
                bgPic.IsRotated = true;
                paintingView.Elements.Add(bgPic);
            }

            PdfFormWriter painter = new PdfFormWriter(page, PdfExportHelper.GetFontCollection(), options, null, wsPrintInfo.Context.Workbook.FormatCulture.cg);

            paintingView.Elements.Add(gridView.CreateElement());

            if (paintingView != null)
            {
                var gcSheet = this.GetWorksheetContext(range.Worksheet).ViewModel;
                // Range size in sheet units: the height is summed from ColumnRuns and multiplied
                // by ScaleFactor, and the width is summed from RowRuns.
                double sheetrangeheight = gcSheet.ColumnRuns.SumMappedRange(range.Row, range.LastRow) * wsPrintInfo.Context.ScaleFactor;
                double sheetrangewidth = gcSheet.RowRuns.SumMappedRange(range.Column, range.LastColumn);

                // Each ratio is capped at 1 and the smaller wins, so content shrinks to fit but is
                // never enlarged. For rect 200 × 100 and a range of 400 × 50, the width ratio is
                // 0.5 and the height ratio is 1, giving zoom 0.5. The scaled 200 × 25 is centered
                // (100 − 25) / 2 = 37.5 below rect.Y.
                double pagerangewidth = 1;
                if (sheetrangewidth > rect.Width)
                    pagerangewidth = rect.Width / sheetrangewidth;

                double pagerangeheight = 1;
                if (sheetrangeheight > rect.Height)
                    pagerangeheight = rect.Height / sheetrangeheight;
                var pagezoom = pagerangewidth < pagerangeheight ? pagerangewidth : pagerangeheight;
                // The vertical scale also carries ScaleFactor, in line with the ScaleFactor
                // already included in the measured height.
                paintingView.ApplyScale(pagezoom, pagezoom * wsPrintInfo.Context.ScaleFactor);
                sheetrangewidth = sheetrangewidth * pagezoom;
                sheetrangeheight = sheetrangeheight * pagezoom;
                paintingView.Translate(rect.X + (rect.Width - sheetrangewidth) /2, rect.Y + (rect.Height - sheetrangeheight) / 2);
                paintingView.Prepare();
                // The font size is reset before drawing so that ShrinkToFitFontSize only takes a value
                // from this draw.
                painter.LastFontSize = -1;
                painter.DrawElement(paintingView);
                if (painter.LastFontSize > 0 && options != null)
                {
                    options.ShrinkToFitFontSize = painter.LastFontSize;
                }
            }
        }

        /// <summary>
        /// Wraps the content in a PageInfo whose paper is exactly the content size and whose
        /// margins are zero, so DrawSheetIntoPage places the content alone in rect.
        /// </summary>
        internal void DrawPageContentInRectangle(GrapeCity.Documents.Pdf.Page page, RectangleF rect, PageContentInfo pageContent, PdfSaveOptions options = null)
        {
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageContent = pageContent;
            pageInfo.PageSettings = this.GetWorksheetContext(pageContent.Range.Worksheet).GetPageSettings(PageType.OddPage);
            SizeF s = GetSize(pageContent);
            pageInfo.PageSettings.PaperWidth = s.Width;
            pageInfo.PageSettings.PaperHeight = s.Height;
            pageInfo.PageSettings.TopMargin = 0;
            pageInfo.PageSettings.BottomMargin = 0;
            pageInfo.PageSettings.LeftMargin = 0;
            pageInfo.PageSettings.RightMargin = 0;

            PdfExportHelper.DrawSheetIntoPage(this.GetWorksheetContext(pageContent.Range.Worksheet), page, rect, pageInfo, options);
        }

        internal void DrawPageInfoInRectangle(GrapeCity.Documents.Pdf.Page page, RectangleF rect, PageInfo pageInfo, PdfSaveOptions options = null)
        {
            PdfExportHelper.DrawSheetIntoPage(this.GetWorksheetContext(pageInfo.PageContent.Range.Worksheet), page, rect, pageInfo, options);
        }

        internal void DrawPageContentAtPoint(GrapeCity.Documents.Pdf.Page page, PointF location, PageContentInfo pageContent)
        {
            // The rectangle takes the content's own size at location, and no options are passed.
            DrawPageContentInRectangle(page, new RectangleF(location, GetSize(pageContent)), pageContent, null);
        }

        internal void DrawPageInfoAtPoint(GrapeCity.Documents.Pdf.Page page, PointF location, PageInfo pageInfo)
        {
            PageSettings pageSetting = pageInfo.GetPageSettings();
            // The rectangle is the page info's full paper size at location, with no options.
            DrawPageInfoInRectangle(page, new RectangleF(location.X, location.Y, (float)pageSetting.PaperWidth, (float)pageSetting.PaperHeight), pageInfo, null);
        }

        /// <summary>
        /// Finds one page of rows starting at currentRowStart. The room is pageHeight divided by
        /// ScaleFactor and by any positive zoom other than 1, minus the heading row (DefaultSize),
        /// title rows and tail rows; if nothing is left, it returns null. pageHeight 720,
        /// ScaleFactor 1 and zoom 0.5 give 1440, and subtracting a 20 heading and 40 of titles
        /// leaves 1380 to fill.
        /// </summary>
        internal RowPageBreak CreateRowPageBreak(IRange worksheetPrintArea, double zoomScale, int titleRowStart, int titleRowEnd, int tailRowStart, int tailRowEnd, bool printHeading, int currentRowStart, double pageHeight, bool useMinScale = false, bool inPagination = false)
        {
            bool repeatTitle = titleRowStart >= 0 && titleRowEnd >= titleRowStart;
            bool repeatTail = tailRowStart >= 0 && tailRowEnd >= tailRowStart;
            // In pagination mode, a start before the title end drops the titles and starts at the
            // earlier of the start and TitleRowStart, so the title rows print as body rows on this
            // page.
            if(inPagination && repeatTitle && currentRowStart < titleRowEnd)
            {
                currentRowStart = Math.Min(currentRowStart, titleRowStart);
                titleRowStart = -1;
                titleRowEnd = -1;
                repeatTitle = false;
            }
            RowPageBreak newPage = new RowPageBreak();
            newPage.Page = this.GetWorksheetContext(worksheetPrintArea.Worksheet);
            newPage.Sheet = worksheetPrintArea.Worksheet;
            newPage.ZoomFactor = zoomScale;
            newPage.TitleRowStart = titleRowStart;
            newPage.TitleRowEnd = titleRowEnd;
            newPage.HasColumnHeader = printHeading;
            pageHeight /= this.GetWorksheetContext(worksheetPrintArea.Worksheet).Context.ScaleFactor;
            if(zoomScale > 0 && zoomScale != 1)
            {
                pageHeight /= zoomScale;
            }
                
            var wsSheetInfo = this.GetWorksheetContext(worksheetPrintArea.Worksheet).ViewModel;
            RunLengthMap rowRuns = wsSheetInfo.ColumnRuns;
            if (printHeading)
            {
                pageHeight -= wsSheetInfo.DefaultSize;
            }
            if (repeatTitle)
            {
                pageHeight -= rowRuns.SumMappedRange(titleRowStart, titleRowEnd);
            }
            if (repeatTail)
            {
                pageHeight -= rowRuns.SumMappedRange(tailRowStart, tailRowEnd);
            }
            if (pageHeight <= 0)
            {
                return null;
            }

            // FindEndIndex fills the room from currentRowStart. A negative bound, or a start past
            // LastRow, means nothing remains and gives null.
            Tuple<int, int> rowRange = rowRuns.FindEndIndex(currentRowStart, pageHeight, false);

            if (rowRange.Item1 < 0 || rowRange.Item2 < 0 || rowRange.Item1 > worksheetPrintArea.LastRow)
            {
                return null;
            }
            newPage.StartRow = rowRange.Item1;
            newPage.EndRow = rowRange.Item2;

            // calc repeat tail
            if (inPagination && repeatTail && newPage.EndRow >= tailRowStart)
            {
                // In pagination mode, once the rows reach the tail block they print as body rows.
                // So the reserved height is given back, the page is found again with the larger
                // room, and the tail bounds are cleared.
                pageHeight += rowRuns.SumMappedRange(tailRowStart, tailRowEnd);
                rowRange = rowRuns.FindEndIndex(currentRowStart, pageHeight, false);
                newPage.StartRow = rowRange.Item1;
                newPage.EndRow = rowRange.Item2;
                newPage.TailRowStart = -1;
                newPage.TailRowEnd = -1;
            }
            else
            {
                newPage.TailRowStart = tailRowStart;
                newPage.TailRowEnd = tailRowEnd;
            }
            newPage.StartY = -1;
            newPage.Height = 0;

            // Unless useMinScale is set, repeat row spans pull the end back. Each span whose Index
            // lies after StartRow and not past the current EndRow, and whose columns overlap the
            // area, sets EndRow to Index − 1, and the loop stops at the first span past EndRow.
            // With no spans, the page returns here, before the tail check below.
            if (!useMinScale)
            {
                var keeRowsAyTogether = this.GetWorksheetContext(worksheetPrintArea.Worksheet).GetRepeatRowSpans();
                if (keeRowsAyTogether == null || keeRowsAyTogether.Count == 0)
                    return newPage;
                foreach (var keepRows in keeRowsAyTogether)
                {
                    if (keepRows.Index > newPage.EndRow)
                    {
                        break;
                    }
                    if (keepRows.Index > newPage.StartRow && keepRows.FirstColumn <= worksheetPrintArea.Column + worksheetPrintArea.Columns.Count - 1 && keepRows.LastColumn > worksheetPrintArea.Column)
                    {
                        newPage.EndRow = keepRows.Index - 1;
                    }
                }
            }

            // If the page ended before the tail block, the tail bounds are set again so the tail
            // rows still repeat on this page.
            if (repeatTail && newPage.EndRow < tailRowStart)
            {
                newPage.TailRowStart = tailRowStart;
                newPage.TailRowEnd = tailRowEnd;
            } 
            return newPage;
        }

        /// <summary>
        /// Column counterpart of CreateRowPageBreak, with two differences: the width is not divided
        /// by ScaleFactor, and tail room is given back once the columns reach the tail block
        /// whether or not inPagination is set. The room is pageWidth over any positive zoom other
        /// than 1, minus headingWidth when headings print, minus title and tail widths from
        /// RowRuns.
        /// </summary>
        internal ColumnPageBreak CreateColumnPageBreak(IRange worksheetPrintArea, double zoomScale, int titleColumnStart, int titleColumnEnd, int tailColumnStart, int tailColumnEnd, bool printHeading, double headingWidth, int currentColumnStart, double pageWidth, bool useMaxScale = false, bool inPagination = false)
        {
            bool repeatTitle = titleColumnStart >= 0 && titleColumnEnd >= titleColumnStart;
            bool repeatTail = tailColumnStart >= 0 && tailColumnEnd >= tailColumnStart;
            if(inPagination && repeatTitle && currentColumnStart < titleColumnEnd)
            {
                currentColumnStart = Math.Min(currentColumnStart, titleColumnStart);
                titleColumnStart = -1;
                titleColumnEnd = -1;
                repeatTitle = false;
            }
            ColumnPageBreak newPage = new ColumnPageBreak();
            newPage.Page = this.GetWorksheetContext(worksheetPrintArea.Worksheet);
            newPage.Sheet = worksheetPrintArea.Worksheet;
            newPage.ZoomFactor = zoomScale;
            newPage.TitleColumnStart = titleColumnStart;
            newPage.TitleColumnEnd = titleColumnEnd;
            newPage.HasRowHeader = printHeading;
            newPage.RowHeaderWidth = headingWidth;
            newPage.Sheet = worksheetPrintArea.Worksheet;

            if(zoomScale>0 && zoomScale != 1 )
            {
                pageWidth /= zoomScale;
            }

            var columnsInfo = this.GetWorksheetContext(worksheetPrintArea.Worksheet).ViewModel.RowRuns;
            if (printHeading)
            {
                pageWidth -= headingWidth;
            }
            if (repeatTitle)
            {
                pageWidth -= columnsInfo.SumMappedRange(titleColumnStart, titleColumnEnd);
            }
            if (repeatTail)
            {
                pageWidth -= columnsInfo.SumMappedRange(tailColumnStart, tailColumnEnd);
            }

            if (pageWidth <= 0)
            {
                return null;
            }
            Tuple<int, int> columnRange = columnsInfo.FindEndIndex(currentColumnStart, pageWidth, false);

            if (columnRange.Item1 < 0 || columnRange.Item2 < 0 || columnRange.Item1 > worksheetPrintArea.LastColumn)
            {
                return null;
            }
            newPage.StartColumn = columnRange.Item1;
            newPage.EndColumn = columnRange.Item2;

            // calc repeat tail
            if (repeatTail && newPage.EndColumn >= tailColumnStart)
            {
                pageWidth += columnsInfo.SumMappedRange(tailColumnStart, tailColumnEnd);
                columnRange = columnsInfo.FindEndIndex(currentColumnStart, pageWidth, false);
                newPage.StartColumn = columnRange.Item1;
                newPage.EndColumn = columnRange.Item2;
                newPage.TailColumnStart = -1;
                newPage.TailColumnEnd = -1;
            }
            else
            {
                newPage.TailColumnStart = tailColumnStart;
                newPage.TailColumnEnd = tailColumnEnd;
            }
            newPage.Width = 0;
            newPage.StartX = -1;
            // Unless useMaxScale is set, spans from GetRepeatColumnSpans pull EndColumn back to
            // the column before a span index that falls inside the page. With no spans, the page
            // returns here, before the tail check.
            if (!useMaxScale)
            {
                var keeRowsAyTogether = this.GetWorksheetContext(worksheetPrintArea.Worksheet).GetRepeatColumnSpans();
                if (keeRowsAyTogether == null || keeRowsAyTogether.Count == 0)
                    return newPage;
                foreach (var keepRows in keeRowsAyTogether)
                {
                    if (keepRows.Index > newPage.EndColumn)
                    {
                        break;
                    }
                    if (keepRows.Index > newPage.StartColumn && keepRows.FirstColumn <= worksheetPrintArea.Row + worksheetPrintArea.Rows.Count - 1 && keepRows.LastColumn > worksheetPrintArea.Row)
                    {
                        newPage.EndColumn = keepRows.Index - 1;
                    }
                }
            }
            if (repeatTail && newPage.EndColumn < tailColumnStart)
            {
                newPage.TailColumnStart = tailColumnStart;
                newPage.TailColumnEnd = tailColumnEnd;
            }
            return newPage;
        }

        /// <summary>
        /// Fills a PageContentInfo with the repeat bounds and header flags and marks extra rows and
        /// columns as none (count 0, index -1). Layout then fits rows and columns from firstPageRow
        /// and firstPageColumn into pageRect.
        /// </summary>
        internal PageContentInfo CreatePageContentInfo(IRange range, SizeF pageRect, int firstPageRow, int firstPageColumn, bool rowHeaderVisible, 
            bool columnHeaderVisible, double scaleOverScaleBounds, int pageTitleRowStart, int pageTitleRowEnd, int pageTailRowStart,
            int pageTailRowEnd, int pageTitleColumnStart, int pageTitleColumnEnd, int pageTailColumnStart, int pageTailColumnEnd,
            double zoomFactor, bool inPagination = false, bool generatePageContentInfo = false)
        {
            PageContentInfo p = new PageContentInfo();
            p.ZoomFactor = zoomFactor;
            p.TitleRowStart = pageTitleRowStart;
            p.TitleRowEnd = pageTitleRowEnd;
            p.TailRowStart = pageTailRowStart;
            p.TailRowEnd = pageTailRowEnd;
            p.ColumnHeaderVisible = columnHeaderVisible;
            p.TitleColumnStart = pageTitleColumnStart;
            p.TitleColumnEnd = pageTitleColumnEnd;
            p.TailColumnStart = pageTailColumnStart;
            p.TailColumnEnd = pageTailColumnEnd;
            p.RowHeaderVisible = rowHeaderVisible;
            p.ZoomFactor = scaleOverScaleBounds;
            p.ExtraRowCount = 0;
            p.ExtraRowIndex = -1;
            p.ExtraColumnCount = 0;
            p.ExtraColumnIndex = -1; 

            p.Layout(this.GetWorksheetContext(range.Worksheet), range, firstPageRow, firstPageColumn, DoubleSize.FromSizeF(pageRect), inPagination, generatePageContentInfo, false);

            return p;
        }

        internal SizeF GetPaperSize(PaperSize paper)
        {
            // The size from GetPaperSizeOf is multiplied by 72 on both axes before conversion to
            // SizeF.
            DoubleSize size = ((IPageSetup2)new PageLayout()).GetPaperSizeOf(paper, false);
            return new SizeF((float)size.Width * 72, (float)size.Height * 72);
        }

        /// <summary>
        /// Return all the print area of a <see cref="Excel.IWorksheet"/> instance.
        /// </summary>
        /// <param name="worksheet">The <see cref="Excel.IWorksheet"/> instance.</param>
        /// <returns>the list of <see cref="Excel.IRange"/> objects, each of them representing a print area of the sheet.</returns>
        public IList<IRange> GetPrintAreas(IWorksheet worksheet)
        {
            // Returns the same list the Paginate overloads iterate, read from the cached context.
            return this.GetWorksheetContext(worksheet).GetPrintRanges();
        }

        internal PageSettings GetPageSettings(IWorksheet worksheet, PageType pageType)
        {
            return this.GetWorksheetContext(worksheet).GetPageSettings(pageType);
        }

        private double CalculateZoomScale(IWorksheet worksheet, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            // No print areas gives 1, and a percent scale gives Zoom / 100, so 85 becomes 0.85;
            // otherwise fitting to pages starts from 1.
            var worksheetPrintAreas = this.GetWorksheetContext(worksheet).GetPrintRanges();
            if (worksheetPrintAreas.Count <= 0)
                return 1;
            if (worksheet.PageSetup.IsPercentScale)
            {
                return worksheet.PageSetup.Zoom / 100.0;
            }

            double zoomScale = 1;
            // Check if need to fit to page
            foreach (var worksheetPrintArea in worksheetPrintAreas)
            {
                PageSettings pageSetting = this.GetPageSettings(worksheet, PageType.OddPage);
                var size = new DoubleSize(pageSetting.PaperWidth - pageSetting.LeftMargin - pageSetting.RightMargin, pageSetting.PaperHeight - pageSetting.TopMargin - pageSetting.BottomMargin);

                zoomScale = this.FitZoomScale(this.GetWorksheetContext(worksheetPrintArea.Worksheet), worksheetPrintArea, size, zoomScale, keepTogetherRanges, repeatSettings);

            }
            // The zoom is truncated, not rounded, to two decimals: 0.8765 becomes 0.87.
            zoomScale = Math.Truncate(zoomScale * 100) / 100;
            return zoomScale;
        }

        /// <summary>
        /// Height is fitted before width, and the width search starts from the height result, so
        /// the return is at most that result.
        /// </summary>
        private double FitZoomScale(PrintSheetPage worksheetPrintInfo, IRange printArea, DoubleSize size, double zoomScale, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            if (worksheetPrintInfo.Sheet.PageSetup.FitToPagesTall > 0)
            {
                zoomScale = FitZoomScaleToHeight(worksheetPrintInfo, printArea, size.Height, worksheetPrintInfo.Sheet.PageSetup.FitToPagesTall, zoomScale, keepTogetherRanges, repeatSettings);
            }
            if (worksheetPrintInfo.Sheet.PageSetup.FitToPagesWide > 0)
            {
                zoomScale = FitZoomScaleToWidth(worksheetPrintInfo, printArea, size.Width, worksheetPrintInfo.Sheet.PageSetup.FitToPagesWide, zoomScale, keepTogetherRanges, repeatSettings);
            }
            return zoomScale;
        }

        /// <summary>
        /// Trial-paginates rows with zoom allowed and inPagination true, so a run that makes no
        /// progress gives null instead of throwing. A zoom that already fits pageCount pages is
        /// kept. Otherwise the first guess scales the zoom by pageCount over the pages produced:
        /// zoom 1 giving 5 pages for a target of 2 tries 0.4, and a null trial starts at half.
        /// </summary>
        private double FitZoomScaleToHeight(PrintSheetPage worksheetPrintInfo, IRange printArea, double pageHeight, int pageCount, double zoomScale, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            var pages = this.PaginateRows(printArea, pageHeight, keepTogetherRanges, repeatSettings, zoomScale, true, true);
            if (pages != null && pages.Count <= pageCount)
                return zoomScale;

            double max = zoomScale;
            double min = 0;
            double mid = pages == null ? zoomScale / 2 : pageCount * zoomScale / pages.Count;

            // Runs up to 20 trials; a null result or too many pages lowers max, anything else
            // raises min, and the search stops when the bounds are within 0.01. If the final trial
            // still had too many pages, min is returned instead: the largest zoom known to fit, or
            // 0.
            for (int i = 0; i++ < 20; )
            {
                pages = this.PaginateRows(printArea, pageHeight, keepTogetherRanges, repeatSettings, mid ,true, true);
                if (pages == null || pages.Count > pageCount)
                    max = mid;
                else
                    min = mid;

                if (Math.Abs(max - min) < 0.01)
                    break;

                mid = (max + min) / 2;
            }
            if (pages != null && pages.Count > pageCount)
                mid = min;

            return mid;
        }

        /// <summary>
        /// Runs the same search as FitZoomScaleToHeight, using column trials against pageWidth.
        /// </summary>
        private double FitZoomScaleToWidth(PrintSheetPage worksheetPrintInfo, IRange printArea, double pageWidth, int pageCount, double zoomScale, IList<IRange> keepTogetherRanges, IList<RepeatSetting> repeatSettings)
        {
            var pages = this.PaginateColumns(printArea, pageWidth, keepTogetherRanges, repeatSettings, zoomScale, true, true);
            if (pages != null && pages.Count <= pageCount)
                return zoomScale;

            double max = zoomScale;
            double min = 0;
            double mid = pages == null ? zoomScale / 2 : pageCount * zoomScale / pages.Count;

            for (int i = 0; i++ < 20;)
            {
                pages = this.PaginateColumns(printArea, pageWidth, keepTogetherRanges, repeatSettings, mid, true, true);
                if (pages == null || pages.Count > pageCount)
                    max = mid;
                else
                    min = mid;

                if (Math.Abs(max - min) < 0.01)
                    break;

                mid = (max + min) / 2;
            }
            if (pages != null && pages.Count > pageCount)
                mid = min;

            return mid;
        }
    }
}
