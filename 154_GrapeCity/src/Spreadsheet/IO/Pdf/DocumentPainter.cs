using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Printing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    /// <summary>
    /// Prints sheets into the printing context's document. Each sheet's print area (else the range
    /// it prints, GetDimension's) is cut into pages that fit the paper's cells area at the page
    /// setup's zoom (or the zoom that fits the pages wide/tall asked for) and at its manual
    /// breaks, taken in its page order; every page gets the repeated title rows and columns, then
    /// the cells (PaintCells), gridlines when the page setup prints them, the drawing objects
    /// over them, and its header and footer. Pages are numbered from firstPageNumber across the sheets; a PDF export's From/To
    /// (-1 for no bound) keep the pages of those numbers.
    /// </summary>
    internal sealed class DocumentPainter
    {
        // PageSetup.FirstPageNumber's automatic value (the pages go on from the sheet before).
        private const int AutomaticFirstPageNumber = -4105;

        private readonly Worksheet[] _sheets;
        private readonly int _firstPageNumber;

        internal DocumentPainter(Worksheet[] sheets, int firstPageNumber)
        {
            _sheets = sheets;
            _firstPageNumber = firstPageNumber;
        }

        internal void Print(PrintingContext context)
        {
            var pdfContext = context as PdfPrintingContext;
            int from = pdfContext?.FromPage ?? -1, to = pdfContext?.ToPage ?? -1;
            bool ignorePrintArea = pdfContext != null && pdfContext.IgnorePrintArea;
            var document = context.NewDocument();
            document.StartPrint(context);
            // Every sheet is cut into pages first, so the headers and footers know the page count.
            var sheets = new List<SheetPages>(_sheets.Length);
            int pageCount = 0;
            foreach (var sheet in _sheets)
            {
                var range = GetPrintRange(sheet, ignorePrintArea);
                var paragraph = document.NewParagraph(sheet);
                SetZoom(paragraph, sheet.PageSetup, range);
                var cells = paragraph.CellsBounds;
                var sheetPages = new SheetPages
                {
                    Sheet = sheet,
                    Paragraph = paragraph,
                    Columns = Split(range.Column, range.Column2, cells.Width - paragraph.RepeatColumnsWidth, paragraph.GetColumnWidth, sheet._layoutManager._columnBreaks),
                    Rows = Split(range.Row, range.Row2, cells.Height - paragraph.RepeatRowsHeight, paragraph.GetRowHeight, sheet._layoutManager._rowBreaks),
                };
                sheets.Add(sheetPages);
                pageCount += sheetPages.Columns.Count * sheetPages.Rows.Count;
            }
            // ordinal counts the printed pages (From/To select by it); number is the page number a
            // header shows, restarted by a sheet whose FirstPageNumber is not automatic.
            int ordinal = _firstPageNumber, number = _firstPageNumber;
            var now = DateTime.Now;
            foreach (var sheetPages in sheets)
            {
                var sheet = sheetPages.Sheet;
                if (sheet.PageSetup.FirstPageNumber != AutomaticFirstPageNumber)
                    number = sheet.PageSetup.FirstPageNumber;
                var paragraph = sheetPages.Paragraph;
                var rows = sheetPages.Rows;
                var columns = sheetPages.Columns;
                bool overThenDown = sheet.PageSetup.Order == Order.OverThenDown;
                int outerCount = overThenDown ? rows.Count : columns.Count, innerCount = overThenDown ? columns.Count : rows.Count;
                int pageIndex = 0;
                for (int outer = 0; outer < outerCount; outer++)
                {
                    for (int inner = 0; inner < innerCount; inner++, ordinal++, number++)
                    {
                        if ((from >= 0 && ordinal < from) || (to >= 0 && ordinal > to))
                            continue;
                        var pageRows = rows[overThenDown ? outer : inner];
                        var pageColumns = columns[overThenDown ? inner : outer];
                        var page = paragraph.NewPage(pageIndex++);
                        page.PrintRange = new Reference(pageRows.Item1, pageColumns.Item1, pageRows.Item2, pageColumns.Item2);
                        context.Page = page;
                        // The drawing context draws on the page it was made for.
                        context.ClearDrawingContext();
                        PaintPage(context, paragraph, sheet, page.PrintRange);
                        PaintHeaderFooter(context, paragraph, sheet, number, pageCount, now);
                    }
                }
            }
            document.EndPrint(context);
        }

        private sealed class SheetPages
        {
            internal Worksheet Sheet;
            internal DocumentParagraph Paragraph;
            internal List<Tuple<int, int>> Rows, Columns;
        }

        /// <summary>
        /// The page setup's left, center and right header at the top of the header bounds and its
        /// footer at the bottom of the footer bounds, in the workbook's normal font; their fields
        /// give this page's number, the number of pages printed, the date and time the printing began,
        /// the sheet's name, the workbook's file name and folder.
        /// </summary>
        private static void PaintHeaderFooter(PrintingContext context, DocumentParagraph paragraph, Worksheet sheet, int page, int pages, DateTime now)
        {
            var pageSetup = sheet.PageSetup;
            var workbook = sheet._workbook;
            var font = workbook._styles.GetNormalStyleRef()._font;
            font.Size = context.GetFontSize(font.Size, 1d);
            string fullName = workbook.FullName;
            var info = PagePrintInfo.FromHeader(pageSetup);
            info.Page = page;
            info.Pages = pages;
            info.DateTime = now;
            info.WorksheetName = sheet.Name;
            info.Name = workbook.Name;
            info.Path = string.IsNullOrEmpty(fullName) ? null : System.IO.Path.GetDirectoryName(fullName);
            var header = paragraph.HeaderBounds;
            var footer = paragraph.FooterBounds;
            PaintSection(context, workbook, pageSetup.LeftHeader, info, font, header, HorizontalAlignment.Left, VerticalAlignment.Top);
            PaintSection(context, workbook, pageSetup.CenterHeader, info, font, header, HorizontalAlignment.Center, VerticalAlignment.Top);
            PaintSection(context, workbook, pageSetup.RightHeader, info, font, header, HorizontalAlignment.Right, VerticalAlignment.Top);
            PaintSection(context, workbook, pageSetup.LeftFooter, info, font, footer, HorizontalAlignment.Left, VerticalAlignment.Bottom);
            PaintSection(context, workbook, pageSetup.CenterFooter, info, font, footer, HorizontalAlignment.Center, VerticalAlignment.Bottom);
            PaintSection(context, workbook, pageSetup.RightFooter, info, font, footer, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        }

        private static void PaintSection(PrintingContext context, Workbook workbook, string code, PagePrintInfo info, Font font,
            Rectangle bounds, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            if (string.IsNullOrEmpty(code))
                return;
            string text = HeaderFooterText.Format(workbook, code, info);
            if (!string.IsNullOrEmpty(text))
                context.DrawText(text, font, bounds, default(Rectangle), horizontalAlignment, verticalAlignment, true);
        }

        /// <summary>
        /// A header or footer section as text: its fields filled in for the page; font, style and
        /// picture codes leave nothing.
        /// </summary>
        private sealed class HeaderFooterText : HeaderFooterParser
        {
            private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();
            private readonly PagePrintInfo _info;

            private HeaderFooterText(IWorkbook workbook, string code, PagePrintInfo info)
                : base(workbook, code)
            {
                _info = info;
            }

            internal static string Format(IWorkbook workbook, string code, PagePrintInfo info)
            {
                var parser = new HeaderFooterText(workbook, code, info);
                parser.ParseSection(Section.Any);
                return parser._text.ToString();
            }

            protected override void Append(Codes code)
            {
                switch (code)
                {
                    case Codes.P: _text.Append(_info.Page); break;
                    case Codes.N: _text.Append(_info.Pages); break;
                    case Codes.D: _text.Append(_info.DateTime.ToShortDateString()); break;
                    case Codes.T: _text.Append(_info.DateTime.ToShortTimeString()); break;
                    case Codes.A: _text.Append(_info.WorksheetName); break;
                    case Codes.F: _text.Append(_info.Name); break;
                    case Codes.Z: _text.Append(_info.Path); break;
                    case Codes.Amp: _text.Append('&'); break;
                }
            }

            protected override void AppendPageNumber(int number, bool isTotalPages)
            {
                _text.Append((isTotalPages ? _info.Pages : _info.Page) + number);
            }

            protected override void AppendText(string text)
            {
                _text.Append(text);
            }

            protected override unsafe void AppendText(char* codePtr, int index, int length)
            {
                _text.Append(codePtr + index, length);
            }
        }

        /// <summary>
        /// The print area, whole rows or columns of it cut to the printed range; else the printed
        /// range (an empty sheet prints its first cell).
        /// </summary>
        private static Reference GetPrintRange(Worksheet sheet, bool ignorePrintArea)
        {
            sheet.GetDimension(out int row, out int column, out int row2, out int column2, out _, out _, sheet._rowCount, sheet._columnCount, true);
            if (row2 < 0)
                row = row2 = 0;
            if (column2 < 0)
                column = column2 = 0;
            var area = sheet.PageSetup.PrintArea;
            if (ignorePrintArea || area.IsEmpty())
                return new Reference(row, column, row2, column2);
            return new Reference(area.Row < 0 ? row : area.Row, area.Column < 0 ? column : area.Column,
                area.Row < 0 ? row2 : area.Row2, area.Column < 0 ? column2 : area.Column2);
        }

        /// <summary>
        /// The page setup's zoom, or with FitToPages the largest zoom up to 100% at which the range
        /// takes no more than FitToPagesWide pages across and FitToPagesTall down (0: any number),
        /// 10% at least. The layout is worked out again at the new zoom.
        /// </summary>
        private static void SetZoom(DocumentParagraph paragraph, PageSetup pageSetup, Reference range)
        {
            double zoom = pageSetup.Zoom > 0 ? pageSetup.Zoom / 100d : 1d;
            if (pageSetup.FitToPages)
            {
                double width = paragraph.GetColumnWidth(range.Column, range.Column2);
                double height = paragraph.GetRowHeight(range.Row, range.Row2);
                zoom = 1d;
                if (pageSetup.FitToPagesWide > 0 && width > 0)
                    zoom = Math.Min(zoom, pageSetup.FitToPagesWide * paragraph.CellsBounds.Width / width);
                if (pageSetup.FitToPagesTall > 0 && height > 0)
                    zoom = Math.Min(zoom, pageSetup.FitToPagesTall * paragraph.CellsBounds.Height / height);
                zoom = Math.Max(zoom, 0.1);
            }
            if (zoom != paragraph.ZoomScale)
            {
                paragraph.ZoomScale = zoom;
                paragraph.CalculateDocumentLayout();
            }
        }

        /// <summary>
        /// Cuts first..last into runs that fit size; a row or column larger than size takes a page
        /// of its own, and a manual break (its id the first row or column after it, as the sheet
        /// reads it) starts a new one.
        /// </summary>
        private static List<Tuple<int, int>> Split(int first, int last, double size, Func<int, double> length, PageBreaks breaks)
        {
            var parts = new List<Tuple<int, int>>();
            int start = first;
            double used = 0;
            for (int i = first; i <= last; i++)
            {
                double l = length(i);
                if (i > start && ((used > 0 && used + l > size) || (breaks != null && (breaks.GetBreak(i) & PageBreak.Manual) != 0)))
                {
                    parts.Add(Tuple.Create(start, i - 1));
                    start = i;
                    used = 0;
                }
                used += l;
            }
            parts.Add(Tuple.Create(start, last));
            return parts;
        }

        /// <summary>
        /// The title rows over the page and the title columns at its left, when they lie before the
        /// page's range (on the first pages they print in place), then the page's cells.
        /// </summary>
        private static void PaintPage(PrintingContext context, DocumentParagraph paragraph, Worksheet sheet, Reference range)
        {
            var cells = paragraph.CellsBounds;
            var titleRows = paragraph.RepeatRows;
            var titleColumns = paragraph.RepeatColumns;
            bool rowTitles = !titleRows.IsEmpty() && titleRows.Row2 < range.Row;
            bool columnTitles = !titleColumns.IsEmpty() && titleColumns.Column2 < range.Column;
            double titleHeight = rowTitles ? paragraph.RepeatRowsHeight : 0;
            double titleWidth = columnTitles ? paragraph.RepeatColumnsWidth : 0;
            // Centred on the page: the printed block moves by half the room it leaves.
            var pageSetup = sheet.PageSetup;
            double dx = pageSetup.CenterHorizontally ? Math.Max(0, (cells.Width - titleWidth - paragraph.GetColumnWidth(range.Column, range.Column2)) / 2) : 0;
            double dy = pageSetup.CenterVertically ? Math.Max(0, (cells.Height - titleHeight - paragraph.GetRowHeight(range.Row, range.Row2)) / 2) : 0;
            cells = new Rectangle(cells.Left + dx, cells.Top + dy, cells.Right + dx, cells.Bottom + dy);
            if (rowTitles && columnTitles)
                PaintCells(context, paragraph, sheet, titleRows.Row, titleRows.Row2, titleColumns.Column, titleColumns.Column2, cells.Left, cells.Top);
            if (rowTitles)
                PaintCells(context, paragraph, sheet, titleRows.Row, titleRows.Row2, range.Column, range.Column2, cells.Left + titleWidth, cells.Top);
            if (columnTitles)
                PaintCells(context, paragraph, sheet, range.Row, range.Row2, titleColumns.Column, titleColumns.Column2, cells.Left, cells.Top + titleHeight);
            PaintCells(context, paragraph, sheet, range.Row, range.Row2, range.Column, range.Column2, cells.Left + titleWidth, cells.Top + titleHeight);
            PaintDrawingObjects(context, paragraph, sheet, range, cells.Left + titleWidth, cells.Top + titleHeight);
        }

        /// <summary>
        /// The sheet's shown, printed drawing objects over the page's cells, clipped to them: each
        /// object's rectangle (sheet pixels) is taken from the page's first cell and scaled as the
        /// cells are, then the object paints itself into it.
        /// </summary>
        private static void PaintDrawingObjects(PrintingContext context, DocumentParagraph paragraph, Worksheet sheet, Reference range, double left, double top)
        {
            var drawing = sheet._drawing;
            if (drawing == null || drawing._drawingObjects._size == 0)
                return;
            var layoutManager = sheet._layoutManager;
            double scale = paragraph.ZoomScale * paragraph._pixelsToDots;
            double x0 = range.Column > 0 ? layoutManager.GetDistance(0, range.Column - 1, 1d, false) : 0;
            double y0 = range.Row > 0 ? layoutManager.GetDistance(0, range.Row - 1, 1d, true) : 0;
            var area = new Rectangle(left, top, left + paragraph.GetColumnWidth(range.Column, range.Column2), top + paragraph.GetRowHeight(range.Row, range.Row2));
            var drawingContext = context.DrawingContext;
            var clip = drawingContext.IntersectClip(area);
            var objects = drawing._drawingObjects;
            for (int i = 0; i < objects._size; i++)
            {
                var drawingObject = objects._innerArray[i];
                if (!drawingObject.Visible || !drawingObject.PrintObject)
                    continue;
                var bounds = drawingObject.Bounds;
                var rect = new Rectangle(left + (bounds.Left - x0) * scale, top + (bounds.Top - y0) * scale,
                    left + (bounds.Right - x0) * scale, top + (bounds.Bottom - y0) * scale);
                if (rect.IntersectsWith(area))
                    drawingObject.PaintCore(sheet._workbook, drawingContext, rect);
            }
            drawingContext.RestoreClip(clip);
        }

        /// <summary>
        /// Each shown cell in its print style: the context's cell renderer first, else its fill, its
        /// conditional data bar and icon, and its text (as displayed, conditional number formats
        /// included; running on over empty neighbours, GetOverflowRect), then its borders; a merge
        /// as one cell.
        /// </summary>
        private static void PaintCells(PrintingContext context, DocumentParagraph paragraph, Worksheet sheet,
            int row, int row2, int column, int column2, double left, double top)
        {
            var styles = sheet._workbook._styles;
            bool gridlines = sheet.PageSetup.PrintGridlines;
            double zoom = paragraph.ZoomScale;
            // Two pixels of the sheet's text margin at each side.
            double margin = 2 * paragraph._pixelsToDots * zoom;
            var padding = new Rectangle(margin, 0, margin, 0);
            double y = top;
            for (int r = row; r <= row2; r++)
            {
                double height = paragraph.GetRowHeight(r);
                if (height <= 0)
                    continue;
                double x = left;
                for (int c = column; c <= column2; c++)
                {
                    double width = paragraph.GetColumnWidth(c);
                    if (width <= 0)
                        continue;
                    var rect = new Rectangle(x, y, x + width, y + height);
                    bool merged = sheet.LayoutManager.FindMergedCell(r, c, out var mergedRange);
                    // A merge is painted once, over its part on this page, from that part's first
                    // cell.
                    bool anchor = !merged || (r == Math.Max(mergedRange.Row, row) && c == Math.Max(mergedRange.Column, column));
                    var paintRect = merged && anchor
                        ? new Rectangle(x, y, x + paragraph.GetColumnWidth(c, Math.Min(mergedRange.Column2, column2)),
                            y + paragraph.GetRowHeight(r, Math.Min(mergedRange.Row2, row2)))
                        : rect;
                    styles.GetRenderStyle(sheet, r, c, CellRenderOptions.Print, out var result);
                    var format = result.Format;
                    var renderer = context.DefaultCellRenderer;
                    if (anchor && (renderer == null || !renderer.Draw(context, ref result, sheet.GetValue(r, c), paintRect)))
                    {
                        context.FillRectangle(paintRect, format._fill);
                        var dataBar = result.DatabarRule;
                        if (dataBar != null && !double.IsNaN(result.DataBarLength))
                            context.DrawDataBar(dataBar, result.DataBarLength, result.DatabarAxisPosition, paintRect);
                        var font = format._font;
                        font.Size = context.GetFontSize(font.Size, zoom);
                        var alignment = format._alignment;
                        var textPadding = padding;
                        var icon = result.Icon;
                        if (!icon.IsNoIcon())
                        {
                            // The icon sits at the cell's left, placed up and down as the text is;
                            // the text starts after it.
                            double size = context.GetCfIconSize(font);
                            double iconTop = alignment.VAlignment == VerticalAlignment.Top ? paintRect.Top
                                : alignment.VAlignment == VerticalAlignment.Center ? paintRect.Top + (paintRect.Height - size) / 2
                                : paintRect.Bottom - size;
                            context.DrawCfIcon(icon, new Rectangle(paintRect.Left + margin, iconTop, paintRect.Left + margin + size, iconTop + size));
                            textPadding = new Rectangle(2 * margin + size, 0, margin, 0);
                        }
                        string text = GetText(sheet, r, c);
                        if (!string.IsNullOrEmpty(text))
                        {
                            var textRect = merged ? paintRect : GetOverflowRect(context, paragraph, sheet, r, c, column, column2, text, font, alignment, paintRect, margin);
                            context.DrawText(text, font, textRect, textPadding, alignment.HAlignment, alignment.VAlignment,
                                alignment.WrapText, alignment.TextRotation, alignment.ShrinkToFit);
                        }
                    }
                    var border = format._border;
                    var drawingContext = context.DrawingContext;
                    // A merge has borders and gridlines along its outline only.
                    if (!merged || c == mergedRange.Column)
                        PaintSide(drawingContext, border._left, gridlines, rect.Left, rect.Top, rect.Left, rect.Bottom);
                    if (!merged || r == mergedRange.Row)
                        PaintSide(drawingContext, border._top, gridlines, rect.Left, rect.Top, rect.Right, rect.Top);
                    if (!merged || c == mergedRange.Column2)
                        PaintSide(drawingContext, border._right, gridlines, rect.Right, rect.Top, rect.Right, rect.Bottom);
                    if (!merged || r == mergedRange.Row2)
                        PaintSide(drawingContext, border._bottom, gridlines, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                    x += width;
                }
                y += height;
            }
        }

        /// <summary>
        /// The cell's text as displayed; an error value as the page setup prints errors (blank,
        /// "--" or "#N/A" in place of the error).
        /// </summary>
        private static string GetText(Worksheet sheet, int row, int column)
        {
            var printErrors = sheet.PageSetup.PrintErrors;
            if (printErrors == PrintErrors.Displayed || !(sheet.GetValue(row, column) is GrapeCity.CalcEngine.CalcError))
                return sheet.GetText(row, column);
            return printErrors == PrintErrors.Dash ? "--" : printErrors == PrintErrors.NotAvailable ? "#N/A" : null;
        }

        /// <summary>
        /// Unwrapped, unrotated text of a text value that is wider than its cell runs on over the
        /// empty cells beside it on the page, when the context allows it: to the right when
        /// left-aligned (or General), to the left when right-aligned, to both sides when centred,
        /// as far as the text needs.
        /// </summary>
        private static Rectangle GetOverflowRect(PrintingContext context, DocumentParagraph paragraph, Worksheet sheet, int row, int column,
            int firstColumn, int lastColumn, string text, Font font, Alignment alignment, Rectangle rect, double margin)
        {
            var align = alignment.HAlignment;
            if (!context.AllowCellOverflow || alignment.WrapText || alignment.ShrinkToFit || alignment.TextRotation != 0
                || !(sheet.GetValue(row, column) is string)
                || (align != HorizontalAlignment.General && align != HorizontalAlignment.Left && align != HorizontalAlignment.Right && align != HorizontalAlignment.Center))
                return rect;
            double need = context.MeasureText(text, font).Width + 2 * margin - rect.Width;
            if (need <= 0)
                return rect;
            bool toRight = align != HorizontalAlignment.Right, toLeft = align == HorizontalAlignment.Right || align == HorizontalAlignment.Center;
            // A centred text needs half its excess on each side.
            double side = toRight && toLeft ? need / 2 : need;
            double left = rect.Left, right = rect.Right;
            for (int c = column + 1; toRight && c <= lastColumn && right - rect.Right < side && IsEmptyCell(sheet, row, c); c++)
                right += paragraph.GetColumnWidth(c);
            for (int c = column - 1; toLeft && c >= firstColumn && rect.Left - left < side && IsEmptyCell(sheet, row, c); c--)
                left -= paragraph.GetColumnWidth(c);
            return new Rectangle(left, rect.Top, right, rect.Bottom);
        }

        private static bool IsEmptyCell(Worksheet sheet, int row, int column)
        {
            return sheet.GetValue(row, column) == null && !sheet.LayoutManager.FindMergedCell(row, column, out _);
        }

        /// <summary>
        /// A side without a border line draws a thin gridline in the automatic colour, when
        /// gridlines print.
        /// </summary>
        private static void PaintSide(IDrawingContext drawingContext, BorderLine line, bool gridlines, double x1, double y1, double x2, double y2)
        {
            if (line.Style == BorderLineStyle.Unset || line.Style == BorderLineStyle.None)
            {
                if (!gridlines)
                    return;
                line = new BorderLine(BorderLineStyle.Thin, Color.Auto);
            }
            drawingContext.DrawBorder(line, x1, y1, x2, y2);
        }
    }
}
