/*
 * Splits a worksheet's print ranges into printed pages: for each range it cuts rows into vertical
 * page segments and columns into horizontal ones, pairs every row page with every column page as a
 * PageInfo, and then numbers the pages and picks their header and footer settings. Both directions
 * follow the same steps: read title and tail rows or columns from the page setup, split at manual
 * breaks when the scale is a percentage or the fit count is not positive, get one scale from
 * CalculateScale, and fill each page using FindEndIndex after reserving room for headings,
 * repeated titles and tails. Row sizes are read from the view model's ColumnRuns and column sizes
 * from its RowRuns. Most instance methods read the sheetPage given to the constructor, and
 * GetPrintRanges writes RowCountOverride into it. A PrintPageRange string such as "1-6, 9" marks
 * the other pages as skipped rather than removing them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Worksheet Paginator.
    /// </summary>
    internal class PagePaginator
    {
        private static readonly ILogger Logger = LogHelper.GetLogger<PagePaginator>();
        /// <summary>
        /// Names of the two capture groups in PageRangeRegex; ParsePageRange reads the matched
        /// digits through them.
        /// </summary>
        private const string StartKey = @"start";
        private const string EndKey = @"end";
        /// <summary>
        /// Built on first use by the PageRangeRegex property and then reused for the life of this
        /// instance.
        /// </summary>
        private Regex pageRangeRegex;

        /// <summary>
        /// Sheet being paginated; its view model supplies row and column sizes, and GetPrintRanges
        /// stores RowCountOverride on it.
        /// </summary>
        private readonly PrintSheetPage sheetPage;

        /// <summary>
        /// Initialize a new instance of the <see cref="PagePaginator"/> class.
        /// </summary>
        /// <param name="context">Worksheet's context.</param>
        public PagePaginator(PrintSheetPage context)
        {
            sheetPage = context;
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="PagePaginator"/> class.
        /// </summary>
        public PagePaginator()
        {
        }

        #region 获取纸张大小

        /// <summary>
        /// 获取纸张大小
        /// </summary>
        /// <param name="pageSetup">Page setup.</param>
        /// <returns>纸张大小</returns>
        private DoubleSize GetPaperSize(PageSetupAdapter pageSetup)
        {
            // Paper dimensions are multiplied by 72, e.g. 8.5 by 11 gives 612 by 792.
            double width = pageSetup.PaperWidth * 72;
            double height = pageSetup.PaperHeight * 72;
            // Landscape swaps the two, so 612 by 792 becomes 792 by 612 and callers never need to
            // look at orientation again.
            if (pageSetup.Orientation == PageOrientation.Landscape)
            {
                double temp = width;
                width = height;
                height = temp;
            }

            // paper width and paper height is already adjusted into orientation.

            return new DoubleSize(width, height);
        }

        #endregion

        #region 获取版心大小

        /// <summary>
        /// 获取版心大小
        /// </summary>
        /// <param name="pageSetup">Page setup.</param>
        /// <returns>版心大小</returns>
        private DoubleSize GetPrintableSize(PageSetupAdapter pageSetup)
        {
            DoubleSize paperSize = GetPaperSize(pageSetup);
            // Margins are subtracted as given, with no factor of 72, and each result is clamped at
            // zero; e.g. width 612 with left and right margins of 54 leaves 504, while margins
            // adding up to more than the paper leave 0.
            double left = pageSetup.LeftMargin;
            double top = pageSetup.TopMargin;
            double right = pageSetup.RightMargin;
            double bottom = pageSetup.BottomMargin;

            // Notes: The margin may exceed the size of the paper.
            double width = Math.Max(0, paperSize.Width - left - right);
            double height = Math.Max(0, paperSize.Height - top - bottom);
            return new DoubleSize(width, height);
        }

        #endregion

        #region 获取所有打印Range

        /// <summary>
        /// 获取所有打印Range
        /// </summary>
        /// <param name="range">Print range</param>
        /// <returns>打印页面</returns>
        public IList<PageInfo> Paginate(IRange range = null)
        {
            // A null range means the sheet's print areas; this call also sets RowCountOverride
            // when none has been set.
            IList<CellRange4> printRanges = GetPrintRanges(range);
            Logger.LogDebug(@"Count of print ranges: " + printRanges.Count);
            foreach (CellRange4 item in printRanges)
            {
                Logger.LogDebug(@"Print range: " + item);
            }

            // With no print ranges an empty list is returned and no heading width or numbering is
            // computed.
            if (printRanges.Count <= 0)
            {
                return new List<PageInfo>();
            }

            // One heading width is computed across all ranges, so the column pages of every range
            // reserve the same room for row headings.
            double rowHeaderWidth = CalculateRowHeaderWidth(printRanges);
            Logger.LogDebug(@"defaultRowHeaderColumnWidth: " + rowHeaderWidth.ToString(CultureInfo.InvariantCulture));
            IList<PageInfo> pages = new List<PageInfo>();
            foreach (var printRange in printRanges)
            {
                // Row pages and column pages are computed independently for this range, and each
                // pairing of the two becomes one page.
                var rowPages = GetRowPages(sheetPage, printRange);
                var columnPages = GetColumnPages(sheetPage, printRange, rowHeaderWidth);

                // Order.DownThenOver walks all row pages of one column strip before moving right;
                // any other order walks across first.
                var sheetPages = BuildSheetPages(rowPages, columnPages, sheetPage.Sheet.PageSetup.Order == Order.DownThenOver);
                FieldDefHelper.AddRange<PageInfo>(pages, sheetPages);

                // Numbering is recomputed over the whole list built so far, so after the last
                // range every page carries its final number and the full page count.
                AssignPageNumbers(pages, null, null);
            }

            Logger.LogDebug(@"Count of pages: " + pages.Count);

            return pages;
        }

        #endregion

        #region 获取最大行

        /// <summary>
        /// Returns the largest exclusive end row (Row + RowCount) over all ranges; e.g. ranges
        /// covering rows 0–9 and 5–19 give 20, and an empty list gives 0.
        /// </summary>
        public int CalculateMaxRow(IList<CellRange4> ranges)
        {
            var maxRow = 0;
            foreach (var range in ranges)
            {
                maxRow = Math.Max(range.Row + range.RowCount, maxRow);
            }

            return maxRow;
        }

        #endregion

        #region 获取打印列表（行列集合）

        /// <summary>
        /// 获取打印列表（行列集合）
        /// </summary>
        /// <param name="range">Print range</param>
        /// <returns>打印的Range集合</returns>
        public IList<CellRange4> GetPrintRanges(IRange range = null)
        {
            IList<CellRange4> printRanges = new List<CellRange4>();
            if (range == null)
            {
                printRanges = sheetPage.GetPrintAreas();
            }
            else
            {
                // A passed range is cast to CellRange and its CellRanges list is used directly, so
                // a range made of several areas yields several print ranges.
                printRanges = ((CellRange)range).CellRanges;
            }

            // An explicit row count override is kept; otherwise it becomes the largest exclusive
            // end row of the print ranges.
            if (sheetPage.HasRowCountOverride == false)
            {
                sheetPage.RowCountOverride = CalculateMaxRow(printRanges);
            }

            return printRanges;
        }

        #endregion

        #region 获取行标题宽度

        public double CalculateRowHeaderWidth(IList<CellRange4> ranges)
        {
            // Starting at 1 means an empty list still yields a three-digit width.
            int maxRow = 1;
            foreach (var item in ranges)
            {
                maxRow = Math.Max(maxRow, item.Row + item.RowCount);
            }

            // One measured unit per digit of the largest exclusive end row, at least three digits,
            // plus a term from the font size of style 0; e.g. an end row of 12345 gives 5 digits,
            // so 5 × MeasureValue + size / 2.75.
            int digits = Math.Max(maxRow.ToString().Length, 3);
            return sheetPage.Context.Workbook.MeasureValue(ExportFormat.Pdf) * digits + 1 / 2.75 * sheetPage.Context.Workbook.GetDefinedStyle(0).Font.Size;
        }

        #endregion

        #region 整理行列

        /// <summary>
        /// Numbers the pages in list order and picks header and footer settings for each. A given
        /// firstPageNumber numbers every page consecutively from it; otherwise numbering starts at
        /// 1 and may restart at a sheet's FirstPageNumber as described below. A null pageCount
        /// becomes the length of the list.
        /// </summary>
        public static void AssignPageNumbers(IList<PageInfo> pages, int? firstPageNumber, int? pageCount)
        {
            // Sheets that have already reset the running number, so each sheet resets at most once
            // even if its pages are not next to each other.
            var pageSheet = new HashSet<Worksheet2>();

            var pageNumber = 0;
            var nextPageNumber = firstPageNumber ?? 1;

            for (var i = 0; i < pages.Count; i++)
            {
                var isFirstPage = false;
                var isEvenPage = false;
                // pageNumber stays 0, so only the first page in the list counts as first, and list
                // positions 1, 3, 5 (the second, fourth, sixth pages) count as even; parity
                // follows list position, not the assigned PageNumber.
                if (pageNumber + i == 0)
                {
                    isFirstPage = true;
                }
                else if ((pageNumber + i + 1) % 2 == 0)
                {
                    isEvenPage = true;
                }

                var pageInfo = pages[i];
                var ws = (Worksheet2)pageInfo.PageContent.Range.Worksheet;
                var pageSetup = ws.PageSetup;

                // Set page number for each page.
                if (firstPageNumber.HasValue == false)
                {
                    var workbook = ws.Core;
                    // A sheet resets the running number only once, on its first page in the list,
                    // and only when its useFirstPageNumber is on (held in printErrors, as PageSetupReader reads it).
                    if (workbook.PageSetup.Setup != null && workbook.PageSetup.Setup.printErrors && pageSheet.Contains(ws) == false)
                    {
                        pageSheet.Add(ws);
                        // e.g. a sheet with first page number 5 numbers its three pages 5, 6, 7,
                        // and a following sheet without the flag continues at 8.
                        nextPageNumber = pageSetup.FirstPageNumber;
                    }
                }

                pageInfo.PageNumber = nextPageNumber++;
                pageInfo.PageCount = pageCount ?? pages.Count;
                var wsSettings = pageInfo.PageContent.Range.Worksheet as Worksheet2;

                // The first-page choice takes precedence over the even-page choice; every other
                // case, including both options being off, uses the odd-page settings.
                if (pageSetup.DifferentFirstPageHeaderFooter && isFirstPage)
                {
                    // Get header/footer for first page.
                    pageInfo.PageSettings = wsSettings.BuildPageSettings(PageType.FirstPage);
                }
                else if (pageSetup.OddAndEvenPagesHeaderFooter && isEvenPage)
                {
                    // Get header/footer for even page.
                    pageInfo.PageSettings = wsSettings.BuildPageSettings(PageType.EvenPage);
                }
                else
                {
                    // Get header/footer for odd page.
                    pageInfo.PageSettings = wsSettings.BuildPageSettings(PageType.OddPage);
                }
            }
        }

        #endregion

        #region 计算缩放

        /// <summary>
        /// Returns the print scale for one range. A percent setting is used as is, e.g. Zoom 85
        /// gives 0.85 with no clamping. Otherwise the vertical and horizontal fit factors are
        /// computed separately and the smaller one is used.
        /// </summary>
        private double CalculateScale(PrintSheetPage page, CellRange4 printRange, int titleRowStart, int titleRowEnd, int titleColumnStart, int titleColumnEnd, int tailRowStart, int tailRowEnd, int tailColumnStart, int tailColumnEnd, DoubleSize howBig, double defaultHeaderWidth)
        {
            // 指定缩放大小
            double d = 1;

            // 自定义缩放百分比
            if (page.Sheet.PageSetup.IsPercentScale)
            {
                d = page.Sheet.PageSetup.Zoom / 100d;
            }
            else
            {
                // Rows are measured with the title and tail row indices and columns with the title
                // and tail column indices; -1 means the setting is absent.
                double h = CalcScale(page, printRange.Row, printRange.Row + printRange.RowCount - 1, titleRowStart, titleRowEnd, tailRowStart, tailRowEnd, howBig, defaultHeaderWidth, true);
                double w = CalcScale(page, printRange.Column, printRange.Column + printRange.ColumnCount - 1, titleColumnStart, titleColumnEnd, tailColumnStart, tailColumnEnd, howBig, defaultHeaderWidth, false);
                // Starting d at 1 means fitting never enlarges; e.g. h 0.4567 and w 0.8 give
                // 0.4567, which the next two steps turn into 0.45, while a result of 0.05 is
                // raised to 0.1.
                d = Math.Min(d, Math.Min(h, w));

                // 最小10%
                d = Math.Max(0.1, d);

                // 精度2位小数
                d = Math.Truncate(d * 100) / 100;
            }

            return d;
        }

        /// <summary>
        /// Computes the scale that fits indices from..to into the configured page count in one
        /// direction. The four index parameters receive the title start, title end, tail start and
        /// tail end from CalculateScale. Rows use ColumnRuns, FitToPagesTall and the printable
        /// height divided by the context's ScaleFactor; columns use RowRuns, FitToPagesWide and the
        /// printable width unchanged.
        /// </summary>
        private double CalcScale(PrintSheetPage page, int from, int to,
            int verticalRowPagebreak, int verticalRowPagebreakLen, int verticalRowPagebreakFrom, int verticalRowPagebreakTo,
            DoubleSize howBig, double defaultHeaderWidth, bool isRow)
        {
            RunLengthMap fp = null;
            int power = 1;
            double usefulLength;
            double rowHeaderWidth;
            var caller = page.ViewModel;
            if (isRow)
            {
                fp = caller.ColumnRuns;
                power = page.Sheet.PageSetup.FitToPagesTall;
                // A page count of 0 sets no limit in this direction, so it does not restrict the
                // scale.
                if (power == 0)
                {
                    return 1;
                }
                // 总页数压缩0到1倍的行
                usefulLength = howBig.Height / sheetPage.Context.ScaleFactor;
                // For rows the heading takes the view model's DefaultSize; for columns the heading
                // width passed by the caller is used.
                rowHeaderWidth = caller.DefaultSize;
            }
            else
            {
                fp = caller.RowRuns;
                power = page.Sheet.PageSetup.FitToPagesWide;
                // Same rule as for rows: a FitToPagesWide of 0 leaves the width unrestricted.
                if (power == 0)
                {
                    return 1;
                }
                // 总页数压缩0到1倍的列
                usefulLength = howBig.Width;
                rowHeaderWidth = defaultHeaderWidth;
            }

            // 行列标题
            if (page.Sheet.PageSetup.PrintHeadings)
            {
                usefulLength -= rowHeaderWidth;
            }

            // 上下多少行的高度
            var urlen = 0.0d;
            // urlen is the combined length of the title and tail blocks, which CalcZoom adds once
            // for every page that has to repeat them.
            if (verticalRowPagebreak != -1 && verticalRowPagebreakLen != -1)
            {
                urlen = fp.SumMappedRange(verticalRowPagebreak, verticalRowPagebreakLen);
            }

            if (verticalRowPagebreakFrom != -1 && verticalRowPagebreakTo != -1)
            {
                urlen += fp.SumMappedRange(verticalRowPagebreakFrom, verticalRowPagebreakTo);
            }

            // Length of the range itself; CalcZoom starts with a repeat count of 0, meaning no
            // page has yet been counted as repeating titles.
            var collen = fp.SumMappedRange(from, to);
            return CalcZoom(collen, power, verticalRowPagebreakLen, verticalRowPagebreakFrom, 0, urlen, usefulLength, from, to, fp);
        }

        /// <summary>
        /// Finds the largest scale at which the range, plus repeated titles and tails, fits in
        /// power pages. The total is split into power equal target shares, FindEndIndex cuts a span
        /// for each share, and the smallest ratio of available length to span length wins.
        /// </summary>
        private double CalcZoom(double collen, int power, int verticalRowPagebreakTo, int verticalRowPagebreakFrom, int singlePageduplicateRows, double urlen, double usefulLength, int from, int to, RunLengthMap p)
        {
            double whenpageChangeZoomOut = collen / power;
            // When no title end is given and the available length exceeds the per-page share,
            // nothing needs shrinking; e.g. a total of 3000 over 2 pages gives 1500 per page, and
            // an available 1600 returns 1.
            if (verticalRowPagebreakTo == -1 && usefulLength / whenpageChangeZoomOut > 1)
            {
                // No Change. 不管几页，也不需要rangeZoomout。
                return 1;
            }

            int currentFrom = from;
            int currentTo = to;
            int sameLinesOnAllPages = 0;
            double scaleNum = 1;

            // 多少页计算多少次
            for (int i = 0; i < power; i++)
            {
                // FindEndIndex turns the target share into a start and end index beginning at
                // currentFrom.
                var tuple = p.FindEndIndex(currentFrom, whenpageChangeZoomOut, false);
                currentFrom = tuple.Item1;
                currentTo = tuple.Item2;

                var len = p.SumMappedRange(currentFrom, currentTo);
                // Counts pages that begin after the title end or finish before the tail start;
                // those are the pages that would repeat rows or columns.
                if ((verticalRowPagebreakTo != -1 && currentFrom > verticalRowPagebreakTo) || (verticalRowPagebreakFrom != -1 && currentTo < verticalRowPagebreakFrom))
                {
                    sameLinesOnAllPages++;
                }

                // A span shorter than the share that is not at the end of the range is followed by
                // an item that did not fit, and its length is added so the scale makes room for
                // it; e.g. share 1500, span 1400 and next item 300 give 1700, and available 1600
                // yields about 0.94.
                if (len < whenpageChangeZoomOut && currentTo < to)
                {
                    len += p.ValueAt(p.ToCompactIndex(currentTo) + 1);
                }

                scaleNum = Math.Min(scaleNum, usefulLength / len);
                currentFrom = currentTo + 1;
            }

            // When the repeat count matches the count used for this pass, the result is stable and
            // is returned.
            if (sameLinesOnAllPages == singlePageduplicateRows)
            {
                return scaleNum;
            }

            // Otherwise the total grows by the repeated length once per such page and the whole
            // pass is redone with the new count.
            return CalcZoom(collen + (sameLinesOnAllPages * urlen), power, verticalRowPagebreakTo, verticalRowPagebreakFrom, sameLinesOnAllPages, urlen, usefulLength, from, to, p);
        }
        #endregion

        #region 获得打印区域
        /// <summary>
        /// Cuts one print range into row pages. Title and tail rows are parsed from the page setup
        /// strings and their heights summed from ColumnRuns, the range is split at manual row
        /// breaks where allowed, and every segment is paginated with the same scale.
        /// </summary>
        public List<RowPageBreak> GetRowPages(PrintSheetPage page, CellRange4 printRange)
        {
            var myPageSetup = page.Sheet.PageSetup as PageSetupAdapter;

            RunLengthMap xyCin = page.ViewModel.ColumnRuns;
            int titleRowStart = -1;
            int titleRowEnd = -1;
            double repeatRowsHeight = 0;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTitleRows))
            {
                CellRange4 repeatRowsRange = CellRange4.Parse(myPageSetup.PrintTitleRows);
                titleRowStart = repeatRowsRange.Row;
                titleRowEnd = repeatRowsRange.Row + repeatRowsRange.RowCount - 1;
                repeatRowsHeight = xyCin.SumMappedRange(repeatRowsRange.Row, titleRowEnd);
            }

            // Row tail is based on vertical page break.
            int tailRowStart = -1;
            int tailRowEnd = -1;
            double rowTailHeight = 0;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTailRows))
            {
                CellRange4 rowTailRange = CellRange4.Parse(myPageSetup.PrintTailRows);
                tailRowStart = rowTailRange.Row;
                tailRowEnd = rowTailRange.Row + rowTailRange.RowCount - 1;
                rowTailHeight = xyCin.SumMappedRange(tailRowStart, tailRowEnd);
            }

            // Title and tail columns are read here only to feed CalculateScale; they do not change
            // where rows break.
            int titleColumnStart = -1;
            int titleColumnEnd = -1;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTitleColumns))
            {
                CellRange4 titleColumnsRange = CellRange4.Parse(myPageSetup.PrintTitleColumns);
                titleColumnStart = titleColumnsRange.Column;
                titleColumnEnd = titleColumnsRange.Column + titleColumnsRange.ColumnCount - 1;
            }

            int tailColumnStart = -1;
            int tailColumnEnd = -1;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTailColumns))
            {
                CellRange4 columnTailRange = CellRange4.Parse(myPageSetup.PrintTailColumns);
                tailColumnStart = columnTailRange.Column;
                tailColumnEnd = columnTailRange.Column + columnTailRange.ColumnCount - 1;
            }

            var rowPages = new List<RowPageBreak>();

            // vbreaks holds segment boundaries: the first row and the exclusive end row, plus any
            // manual breaks; each neighbouring pair forms one segment.
            var vbreaks = new List<int>();
            vbreaks.Add(printRange.Row);
            vbreaks.Add(printRange.Row + printRange.RowCount);

            // FitToPagesTall <= 0. e.g., has been set Zoom value explicitly.
            if (myPageSetup.IsPercentScale || myPageSetup.FitToPagesTall <= 0)
            {
                // Manual row breaks are used only when the scale is a percentage or the tall fit
                // count is not positive, so in fit-to-pages mode they are ignored.
                foreach (PageBreak pagebreak in page.Sheet.Core.PageSetup.RowBreaks)
                {
                    // A break must lie strictly after the first row and no later than the last
                    // row, and its column span must overlap the range; a break on the first row
                    // would otherwise create an empty segment.
                    if (pagebreak.Index > printRange.FirstRow && pagebreak.Index <= printRange.EndRow - 1)
                    {
                        if (pagebreak.FirstColumn <= printRange.EndColumn - 1 && pagebreak.LastColumn >= printRange.FirstColumn)
                        {
                            vbreaks.Add(pagebreak.Index);
                        }
                    }
                }
            }

            // Sort add index
            vbreaks.Sort();

            // Same heading width formula as CalculateRowHeaderWidth, but the digits come from this
            // range's last row index (Row + RowCount - 1) rather than an exclusive end.
            var defaultHeaderWidth = page.Context.Workbook.MeasureValue(ExportFormat.Pdf) * Math.Max((printRange.Row + printRange.RowCount - 1).ToString().Length, 3) + 0.36363636363636365 * page.Context.Workbook.GetDefinedStyle(0).Font.Size;
            var printableSize = GetPrintableSize(myPageSetup);
            var scale = CalculateScale(page, printRange, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd, tailRowStart, tailRowEnd, tailColumnStart, tailColumnEnd, printableSize, defaultHeaderWidth);

            // 每页高度
            var pageHeight = printableSize.Height / scale;
            // Each segment from vbreaks[k-1] to vbreaks[k] - 1 is paginated on its own, so a
            // manual break always starts a new page; e.g. rows 0–99 with a break at 40 give
            // segments 0–39 and 40–99. The page height is printable height over scale, e.g. 700 at
            // scale 0.5 gives 1400.
            for (int paginatorRows = 1; paginatorRows < vbreaks.Count; paginatorRows++)
            {
                var vpageHeights = PaginateRows(page, vbreaks[paginatorRows - 1], vbreaks[paginatorRows] - 1, titleRowStart, titleRowEnd, repeatRowsHeight, tailRowStart, tailRowEnd, rowTailHeight, scale, myPageSetup.PrintHeadings, index => pageHeight);
                foreach (var item in vpageHeights)
                {
                    rowPages.Add(item);
                }
            }

            return rowPages;
        }

        /// <summary>
        /// Fills pages from rangeFrom to rangeTo in turn. Each page's available height loses the
        /// heading and any repeated title rows; FindEndIndex then gives the page's rows, and if the
        /// page ends before the tail rows finish, the tail height is reserved too and the span is
        /// recomputed.
        /// </summary>
        private List<RowPageBreak> PaginateRows(PrintSheetPage page, int rangeFrom, int rangeTo, int titleRowStart, int titleRowEnd, double repeatRowsHeight, int tailRowStart, int tailRowEnd, double rowTailHeight, double zoomResult, bool printHeadings, Func<int, double> pageLength)
        {
            double rowHeaderHeight = page.ViewModel.DefaultSize;
            RunLengthMap fp = page.ViewModel.ColumnRuns;
            var sheetPages = new List<RowPageBreak>();

            // The current row position
            int currentRow = rangeFrom;

            // pageLength is asked only once, for index 0, so every page of the segment gets the
            // same height; it is divided by the context's ScaleFactor as in CalcScale.
            double pageHeight = pageLength.Invoke(sheetPages.Count) / sheetPage.Context.ScaleFactor;

            while (currentRow <= rangeTo)
            {
                double usefulLength = pageHeight;
                double heightForHeader = 0;

                // 行标题高度
                if (printHeadings)
                {
                    heightForHeader = rowHeaderHeight;
                    usefulLength -= heightForHeader;
                }

                // If repeated rows alone fill the page no data row can be placed, so this throws
                // rather than producing empty pages.
                if (repeatRowsHeight >= usefulLength || rowTailHeight >= usefulLength || repeatRowsHeight + rowTailHeight >= usefulLength)
                {
                    var pe = new InvalidOperationException(ResourceStrings.ExceptionPdfRepeatHeightTooLarge2);
                    Logger.LogError(pe, @"Vertical paginate failed.");
                    throw pe;
                }

                // Create new print result
                var printResult = new RowPageBreak();
                printResult.Page = page;
                printResult.HasColumnHeader = printHeadings;
                printResult.Sheet = page.Sheet;

                // 页面除标题行或标题列的可用高度
                double usefulLength1 = usefulLength;

                double titleHeight = 0;
                // Title rows repeat only on pages that start after the first title row: a page
                // starting past the title end repeats the whole block, one starting inside it
                // repeats the title rows above it, and one starting at or before the title start
                // repeats nothing; e.g. titles 0–2: a page at row 30 repeats 0–2, a page at row 1
                // repeats row 0.
                if (titleRowStart >= 0)
                {
                    // If the page start location is after the title position,
                    // then we repeat the heading row
                    if (currentRow > titleRowEnd)
                    {
                        titleHeight = repeatRowsHeight;
                        printResult.TitleRowStart = titleRowStart;
                        printResult.TitleRowEnd = titleRowEnd;
                    }
                    else if (currentRow > titleRowStart)
                    {
                        // Add repeating heading rows to the print range
                        titleHeight = fp.SumMappedRange(titleRowStart, currentRow - 1);
                        printResult.TitleRowStart = titleRowStart;
                        printResult.TitleRowEnd = currentRow - 1;
                    }

                    usefulLength1 -= titleHeight;
                }

                // 确定合适打印的Row区间
                var yspan = fp.FindEndIndex(currentRow, usefulLength1, false);

                // 判断是否会越过Tail Start.
                if (yspan.Item1 == -1 || yspan.Item1 > rangeTo)
                {
                    // A start of -1 or one past rangeTo ends pagination of this segment.
                    break;
                }

                // Tail rows are reserved only when the clamped end of this page comes before the
                // tail end; the span is then recomputed with the smaller height.
                if (tailRowStart >= 0 && Math.Min(rangeTo, yspan.Item2) < tailRowEnd)
                {
                    printResult.TailRowStart = tailRowStart;
                    printResult.TailRowEnd = tailRowEnd;

                    // Tail rows
                    usefulLength1 -= rowTailHeight;
                    yspan = fp.FindEndIndex(currentRow, usefulLength1, false);
                    if (yspan.Item1 == -1 || yspan.Item1 > rangeTo)
                    {
                        break;
                    }
                }

                printResult.StartRow = yspan.Item1;
                // The end is clamped to the segment so a page never crosses a manual break, and
                // the next page starts on the following row.
                printResult.EndRow = Math.Min(rangeTo, yspan.Item2);
                printResult.ZoomFactor = zoomResult;
                sheetPages.Add(printResult);
                currentRow = printResult.EndRow + 1;
            }

            return sheetPages;
        }

        #region 水平错位分页
        /// <summary>
        /// Splits the range's columns using the widths from pageWidth, with no titles, tails or
        /// headings and a zoom of 1, and returns each page's first and last column.
        /// </summary>
        public List<Tuple<int, int>> GetColumnPageRanges(PrintSheetPage page, CellRange4 printRange, Func<int, double> pageWidth)
        {
            var defaultHeaderWidth = page.Context.Workbook.MeasureValue(ExportFormat.Pdf) * Math.Max((printRange.Row + printRange.RowCount - 1).ToString().Length, 3) + 0.36363636363636365 * page.Context.Workbook.GetDefinedStyle(0).Font.Size;

            var columnPages = PaginateColumns(page, printRange.Column, printRange.Column + printRange.ColumnCount - 1, -1, -1, 0, -1, -1, 0, 1, false, defaultHeaderWidth, pageWidth);
            var ranges = new List<Tuple<int, int>>();
            foreach (var item in columnPages)
            {
                ranges.Add(new Tuple<int, int>(item.StartColumn, item.EndColumn));
            }

            return ranges;
        }

        /// <summary>
        /// Column counterpart of GetRowPages: title and tail columns have widths summed from
        /// RowRuns, manual column breaks split the range where allowed, and each segment is
        /// paginated with one scale. Title and tail rows only feed CalculateScale, and
        /// rowHeaderWidth is the shared heading width from Paginate.
        /// </summary>
        public List<ColumnPageBreak> GetColumnPages(PrintSheetPage page, CellRange4 printRange, double rowHeaderWidth)
        {
            var myPageSetup = page.Sheet.PageSetup as PageSetupAdapter;

            var xyCin = page.ViewModel.RowRuns;
            int titleRowStart = -1;
            int titleRowEnd = -1;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTitleRows))
            {
                CellRange4 repeatRowsRange = CellRange4.Parse(myPageSetup.PrintTitleRows);
                titleRowStart = repeatRowsRange.Row;
                titleRowEnd = repeatRowsRange.Row + repeatRowsRange.RowCount - 1;
            }

            // Row tail is based on vertical page break.
            int tailRowStart = -1;
            int tailRowEnd = -1;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTailRows))
            {
                CellRange4 rowTailRange = CellRange4.Parse(myPageSetup.PrintTailRows);
                tailRowStart = rowTailRange.Row;
                tailRowEnd = rowTailRange.Row + rowTailRange.RowCount - 1;
            }

            double colTitleWidth = 0.0;
            int titleColumnStart = -1;
            int titleColumnEnd = -1;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTitleColumns))
            {
                CellRange4 titleRange = CellRange4.Parse(myPageSetup.PrintTitleColumns);
                titleColumnStart = titleRange.Column;
                titleColumnEnd = titleRange.Column + titleRange.ColumnCount - 1;
                colTitleWidth = xyCin.SumMappedRange(titleColumnStart, titleColumnEnd);
            }

            int tailColumnStart = -1;
            int tailColumnEnd = -1;
            double colTailWidth = 0.0;
            if (!string.IsNullOrEmpty(myPageSetup.PrintTailColumns))
            {
                CellRange4 colTailRange = CellRange4.Parse(myPageSetup.PrintTailColumns);
                tailColumnStart = colTailRange.Column;
                tailColumnEnd = colTailRange.Column + colTailRange.ColumnCount - 1;
                colTailWidth = xyCin.SumMappedRange(tailColumnStart, tailColumnEnd);
            }

            var columnPages = new List<ColumnPageBreak>();

            var hbreaks = new List<int>();
            hbreaks.Add(printRange.Column);
            hbreaks.Add(printRange.Column + printRange.ColumnCount);

            IList<PageBreak> columnBreaks = page.Sheet.Core.PageSetup.ColumnBreaks;

            // FitToPagesWide <= 0. e.g., has been set Zoom value explicitly.
            if (myPageSetup.IsPercentScale || myPageSetup.FitToPagesWide <= 0)
            {
                foreach (var pagebreak in columnBreaks)
                {
                    // As with rows, manual column breaks apply only in percent mode or when the
                    // wide fit count is not positive, and a break at or before the first column or
                    // past the last column is skipped.
                    if (pagebreak.Index <= printRange.FirstColumn || pagebreak.Index > printRange.EndColumn - 1)
                    {
                        continue;
                    }

                    if (pagebreak.FirstColumn > printRange.EndRow - 1 || pagebreak.LastColumn < printRange.FirstRow)
                    {
                        continue;
                    }

                    hbreaks.Add(pagebreak.Index);
                }
            }

            // Sort add index
            hbreaks.Sort();

            var howBig = GetPrintableSize(myPageSetup);

            // Check shrink rate.
            var shrinkRate = CalculateScale(page, printRange, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd, tailRowStart, tailRowEnd, tailColumnStart, tailColumnEnd, howBig, rowHeaderWidth);
            // Width per page is printable width over the scale, without the ScaleFactor division
            // used for heights; e.g. 500 at 0.8 gives 625.
            var widthPerPage = howBig.Width / shrinkRate;
            // Each segment between neighbouring boundaries gets its own run of column pages, so a
            // manual break always starts a new page.
            for (var paginatorCols = 1; paginatorCols < hbreaks.Count; paginatorCols++)
            {
                var scHPageWidths = PaginateColumns(page, hbreaks[paginatorCols - 1], hbreaks[paginatorCols] - 1, titleColumnStart, titleColumnEnd, colTitleWidth, tailColumnStart, tailColumnEnd, colTailWidth, shrinkRate, myPageSetup.PrintHeadings, rowHeaderWidth, index => widthPerPage);
                foreach (var item in scHPageWidths)
                {
                    columnPages.Add(item);
                }
            }

            return columnPages;
        }

        /// <summary>
        /// Fills column pages in the same way as PaginateRows: subtract the heading width, subtract
        /// repeated title columns, take the span from FindEndIndex, reserve the tail columns if the
        /// page ends before them, and clamp to rangeTo.
        /// </summary>
        private List<ColumnPageBreak> PaginateColumns(PrintSheetPage page, int rangeFrom, int rangeTo, int titleColFrom, int titleColTo, double colTitleWidth, int tailFrom, int tailTo, double colTailWidth, double zoomResult, bool printHeadings, double rowHeaderWidth, Func<int, double> pageLength)
        {
            var columnRuns = page.ViewModel.RowRuns;

            // The current column position
            var cols = new List<ColumnPageBreak>();
            int currentColumn = rangeFrom;

            // As for rows, the width is asked once for index 0 and reused for every page.
            double pageWidth = pageLength.Invoke(cols.Count);

            // Until we have added all columns to our print range
            while (currentColumn <= rangeTo)
            {
                double usefulLength = pageWidth;
                double heightForHeader = 0;

                // 行标题宽度
                if (printHeadings)
                {
                    heightForHeader = rowHeaderWidth;
                    usefulLength -= heightForHeader;
                }

                // Throws when repeated columns leave no room, since no data column could ever be
                // placed.
                if (colTitleWidth >= usefulLength || colTailWidth >= usefulLength || colTitleWidth + colTailWidth >= usefulLength)
                {
                    var pe = new InvalidOperationException(ResourceStrings.ExceptionPdfRepeatWidthTooLarge2);
                    Logger.LogError(pe, @"Horizontal paginate failed.");
                    throw pe;
                }

                // Create new result to track the page we are printing..
                var printResult = new ColumnPageBreak();
                printResult.Page = page;
                // Stays 0 when headings are off, because heightForHeader is only set inside the
                // branch above.
                printResult.RowHeaderWidth = heightForHeader;
                printResult.HasRowHeader = printHeadings;
                printResult.Sheet = page.Sheet;

                // 除标题行或标题列的可用宽度
                double headerWidthExtractFromUsefulWidth = usefulLength;

                double tailHeaderWidth = 0;
                // e.g. title columns 0–1: a page starting at column 10 repeats 0–1, one starting
                // at column 1 repeats column 0, and one starting at column 0 repeats nothing.
                if (titleColFrom >= 0)
                {
                    // 刚始列位于重复标题后，则重复整个标题列
                    if (currentColumn > titleColTo)
                    {
                        tailHeaderWidth = colTitleWidth;
                        printResult.TitleColumnStart = titleColFrom;
                        printResult.TitleColumnEnd = titleColTo;
                    }
                    else if (currentColumn > titleColFrom)
                    {
                        // calculate total width for repeating column and add it to print range
                        tailHeaderWidth = columnRuns.SumMappedRange(titleColFrom, currentColumn - 1);
                        printResult.TitleColumnStart = titleColFrom;
                        printResult.TitleColumnEnd = currentColumn - 1;
                    }

                    // 页宽度 = 纸张宽度 - 标题列宽度
                    headerWidthExtractFromUsefulWidth -= tailHeaderWidth;
                }

                // 确定合适打印的列区间
                var xspan = columnRuns.FindEndIndex(currentColumn, headerWidthExtractFromUsefulWidth, false);

                // 判断是否会越过Tail Start.
                if (xspan.Item1 == -1 || xspan.Item1 > rangeTo)
                {
                    break;
                }

                // Tail width is reserved only when this page stops before the tail end, after
                // which the span is recomputed.
                if (tailFrom >= 0 && Math.Min(rangeTo, xspan.Item2) < tailTo)
                {
                    printResult.TailColumnStart = tailFrom;
                    printResult.TailColumnEnd = tailTo;

                    headerWidthExtractFromUsefulWidth -= colTailWidth;
                    xspan = columnRuns.FindEndIndex(currentColumn, headerWidthExtractFromUsefulWidth, false);
                    if (xspan.Item1 == -1 || xspan.Item1 > rangeTo)
                    {
                        break;
                    }
                }

                printResult.StartColumn = xspan.Item1;
                printResult.EndColumn = Math.Min(rangeTo, xspan.Item2);
                printResult.ZoomFactor = zoomResult;
                cols.Add(printResult);

                // The next page begins after the clamped end column, so segments do not overlap.
                currentColumn = printResult.EndColumn + 1;
            }

            return cols;
        }
        #endregion
        #region 获取所有打印区域
        /// <summary>
        /// Pairs row pages rw with column pages rx, and every pair must share a sheet or an
        /// InvalidOperationException is thrown. With order true two of each come out as r0c0, r1c0,
        /// r0c1, r1c1; with false as r0c0, r0c1, r1c0, r1c1.
        /// </summary>
        public List<PageInfo> BuildSheetPages(IList<RowPageBreak> rw, IList<ColumnPageBreak> rx, bool order)
        {
            List<PageInfo> result = new List<PageInfo>();
            if (order)
            {
                // down then over, construct by column page
                for (int horiCount = 0; horiCount < rx.Count; horiCount++)
                {
                    for (int vertiCount = 0; vertiCount < rw.Count; vertiCount++)
                    {
                        if (rx[horiCount].Sheet.Equals(rw[vertiCount].Sheet) == false)
                        {
                            var ie = new InvalidOperationException(@"Error on getSheetPages.");
                            Logger.LogError(ie, @"Get sheet pages failed.");
                            throw ie;
                        }

                        result.Add(new PageInfo() { PageContent = new PageContentInfo(rw[vertiCount], rx[horiCount]) });
                    }
                }
            }
            else
            {
                // over then down, construct by row page
                for (int vertiCount = 0; vertiCount < rw.Count; vertiCount++)
                {
                    for (int horiCount = 0; horiCount < rx.Count; horiCount++)
                    {
                        if (rx[horiCount].Sheet.Equals(rw[vertiCount].Sheet) == false)
                        {
                            var ie = new InvalidOperationException(@"Error on getSheetPages.");
                            Logger.LogError(ie, @"Get sheet pages failed.");
                            throw ie;
                        }

                        result.Add(new PageInfo() { PageContent = new PageContentInfo(rw[vertiCount], rx[horiCount]) });
                    }
                }
            }

            // An empty list in either direction yields no pages, and the checks below read rw[0],
            // so they need at least one.
            if (result.Count <= 0)
            {
                return result;
            }

            // 隐藏多余的空白页
            if (string.IsNullOrEmpty(rw[0].Sheet.PageSetup.PrintArea)
                && string.IsNullOrEmpty(rw[0].Sheet.PageSetup.PrintTitleRows)
                && string.IsNullOrEmpty(rw[0].Sheet.PageSetup.PrintTitleColumns))
            {
                // Without a print area, title rows or title columns, pages that IsPrintable
                // rejects are removed from the end until one passes; rejected pages between
                // accepted ones stay.
                while (result.Count > 0)
                {
                    var pi = result[result.Count - 1];
                    if (sheetPage.IsPrintable(pi.PageContent.Range))
                    {
                        break;
                    }

                    result.RemoveAt(result.Count - 1);
                }
            }

            // A null or empty list, from no setting or an invalid string, leaves every page
            // printable.
            var printPageIndexs = ParsePageRange(rw[0].Sheet.PageSetup.PrintPageRange);
            if (printPageIndexs != null && printPageIndexs.Count > 0)
            {
                // Set all pages doesn't need to print ASAP.
                for (int i = 0; i < result.Count; i++)
                {
                    // Every page is marked skipped first and only the listed numbers are cleared;
                    // skipped pages stay in the list.
                    result[i].IsSkippedInPaginate = true;
                }

                for (int index = 0; index < printPageIndexs.Count; index++)
                {
                    // Page numbers are 1-based positions in this list. 0 is ignored, and because
                    // the list is sorted the first number past the end stops the loop; e.g. "2,
                    // 4-5" with four pages clears the second and fourth, and 5 stops the loop.
                    var pageIndex = printPageIndexs[index] - 1;
                    if (pageIndex < 0)
                    {
                        continue;
                    }

                    if (pageIndex >= result.Count)
                    {
                        break;
                    }

                    result[pageIndex].IsSkippedInPaginate = false;
                }
            }

            return result;
        }

        #region Page range
        /// <summary>
        /// Gets the page range from a print page range string.
        /// </summary>
        /// <param name="printPageRange">A valid string to print the page range. string formatted as: "start-end",
        /// The start and end pages to print are separated by a hyphen.
        /// For example:
        /// "1-6, 9, 12-13" represents printing 1 to 6, 9, 12, and 13.
        /// Empty string indicates that all print ranges are printed.
        /// </param>
        /// <returns>Null if an error occurs.</returns>
        List<int> ParsePageRange(string printPageRange)
        {
            // A null or empty string, or any piece that fails validation, returns null, which
            // BuildSheetPages treats as printing every page.
            if (string.IsNullOrEmpty(printPageRange))
            {
                return null;
            }

            if (IsValidPageRange(printPageRange) == false)
            {
                return null;
            }

            // The set drops overlaps, e.g. "1-3, 2-4" yields 1, 2, 3, 4 once each.
            HashSet<int> set = new HashSet<int>();

            var ranges = printPageRange.Split(',');
            foreach (var item in ranges)
            {
                var range = item.Trim();
                if (string.IsNullOrEmpty(range))
                {
                    continue;
                }

                // Each piece passed validation, so it has optional start digits, an optional
                // hyphen and optional end digits.
                var m = PageRangeRegex.Match(range);

                int start = -1;
                int end = -1;
                if (m.Groups[StartKey].Success && string.IsNullOrEmpty(m.Groups[StartKey].Value) == false)
                {
                    // int.Parse throws on digits beyond the int range; that piece is logged and
                    // skipped.
                    try
                    {
                        start = int.Parse(m.Groups[StartKey].Value);
                    }
                    catch (Exception e)
                    {
                        Logger.LogDebug(e, @"Parse Error on getPageRange.");
                        continue;
                    }
                }

                if (m.Groups[EndKey].Success && string.IsNullOrEmpty(m.Groups[EndKey].Value) == false)
                {
                    try
                    {
                        end = int.Parse(m.Groups[EndKey].Value);
                    }
                    catch (Exception e)
                    {
                        Logger.LogDebug(e, @"Parse Error on getPageRange.");
                        continue;
                    }
                }

                // Without a hyphen only start counts, and only when positive, so "0" adds nothing.
                if (range.IndexOf('-') < 0)
                {
                    // single value.
                    if (start > 0)
                    {
                        set.Add(start);
                    }

                    continue;
                }

                // Empty range string is handled in previous step. So we have either a start or end value or both.
                if (start >= 0 && end >= 0)
                {
                    // Both bounds are needed, so "5-" and "-5" add nothing. A reversed range
                    // counts down, e.g. "6-3" adds 6, 5, 4, 3; the loop stops before end, which is
                    // added after it.
                    var advance = end >= start ? 1 : -1;
                    for (var i = start; i != end; i += advance)
                    {
                        set.Add(i);
                    }

                    set.Add(end);
                }
            }

            // Sorted ascending, which BuildSheetPages relies on to stop at the first number past
            // the last page.
            var list = set.ToList();

            // 排序
            list.Sort();
            return list;
        }

        /// <summary>
        /// Validate print page range string.
        /// E.g: 1-6, 9, 12-13
        /// </summary>
        /// <param name="rangeString">Print page range string.</param>
        /// <returns>True if valid.</returns>
        private bool IsValidPageRange(string rangeString)
        {
            // A null or empty string counts as valid here; ParsePageRange has already returned
            // null for it.
            if (string.IsNullOrEmpty(rangeString))
            {
                return true;
            }

            var ranges = rangeString.Split(',');
            if (ranges.Length == 0)
            {
                return false;
            }

            for (var i = 0; i < ranges.Length; i++)
            {
                var range = ranges[i].Trim();
                // One piece that does not match rejects the whole string, e.g. "1-2-3" or "a".
                if (PageRangeRegex.IsMatch(range) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Regex Pattern: match start-end value.
        /// </summary>
        private Regex PageRangeRegex
        {
            get
            {
                if (pageRangeRegex == null)
                {
                    // Anchored pattern: start digits, optional spaces around an optional hyphen,
                    // end digits; every part is optional, so "", "-", "5", "-5", "5-" and "5 - 9"
                    // all match.
                    pageRangeRegex = new Regex(string.Format(CultureInfo.InvariantCulture, @"^(?<{0}>[0-9]*)\s*[-]?\s*(?<{1}>[0-9]*)$", StartKey, EndKey), RegexOptions.CultureInvariant);
                }

                return pageRangeRegex;
            }
        }
        #endregion

        #endregion

        #endregion

    }
}
