using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// Prints sheets' cells (up to the last row and column holding a value) as the grid paints them, without
    /// headers: each sheet is cut into pages that fit inside its PrintInfo margins at its ZoomFactor, down the
    /// rows first, then across the columns.
    /// </summary>
    internal class SheetPrintDocument : PrintDocument
    {
        // the grid's sizes are pixels at 96 dpi; a printer page is laid out in hundredths of an inch
        private const float PixelsPerInch = 96f;

        private readonly IList<SheetView> sheets;
        private readonly List<Page> pages = new List<Page>();
        private int pageIndex;

        private class Page
        {
            public SheetView Sheet;
            public int Row, RowEnd, Column, ColumnEnd;
        }

        public SheetPrintDocument(IList<SheetView> sheets)
        {
            this.sheets = sheets;
        }

        /// <summary>The pages of the last print run.</summary>
        public int PageCount => pages.Count;

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            pages.Clear();
            pageIndex = 0;
        }

        /// <summary>The pages of all sheets in the page bounds (hundredths of an inch).</summary>
        private void Paginate(Rectangle bounds)
        {
            foreach (SheetView sheet in sheets)
            {
                PrintInfo info = sheet.PrintInfo;
                float scale = Scale(info);
                List<int> rowBreaks = Breaks(sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1, sheet.GetRowHeight, (bounds.Height - info.Margin.Top - info.Margin.Bottom) / scale);
                List<int> columnBreaks = Breaks(sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data) + 1, sheet.GetColumnWidth, (bounds.Width - info.Margin.Left - info.Margin.Right) / scale);
                for (int c = 0; c < columnBreaks.Count - 1; c++)
                    for (int r = 0; r < rowBreaks.Count - 1; r++)
                        pages.Add(new Page { Sheet = sheet, Row = rowBreaks[r], RowEnd = rowBreaks[r + 1], Column = columnBreaks[c], ColumnEnd = columnBreaks[c + 1] });
            }
        }

        private static float Scale(PrintInfo info) => 100f / PixelsPerInch * (info.ZoomFactor > 0 ? info.ZoomFactor : 1f);

        /// <summary>The first row (column) of each page and the end after the last: as many as fit in the room, at least one a page; an empty sheet gives one blank page.</summary>
        private static List<int> Breaks(int count, Func<int, int> size, float room)
        {
            var breaks = new List<int> { 0 };
            for (int i = 0, used = 0; i < count; i++)
            {
                if (used > 0 && used + size(i) > room)
                {
                    breaks.Add(i);
                    used = 0;
                }
                used += size(i);
            }
            breaks.Add(count);
            return breaks;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // laid out on the first page's bounds (Mono's PageSettings.Bounds are the margin bounds, and its paper size needs a printer)
            if (pages.Count == 0)
                Paginate(e.PageBounds);
            Page page = pages[pageIndex++];
            SheetView sheet = page.Sheet;
            PrintInfo info = sheet.PrintInfo;
            Graphics g = e.Graphics;
            float scale = Scale(info);
            // Mono hands one page's graphics on to the next: its unit, transform and clip are set back after the page
            GraphicsState state = g.Save();
            // hundredths of an inch drawn as points on a printer: Mono's printer surface clips a text's box in the wrong place
            // in its Display unit, and its preview's bitmap clips a text's box in points
            if (!PrintController.IsPreview)
            {
                g.PageUnit = GraphicsUnit.Point;
                g.ScaleTransform(0.72f, 0.72f);
            }
            g.TranslateTransform(e.PageBounds.X + info.Margin.Left, e.PageBounds.Y + info.Margin.Top);
            g.ScaleTransform(scale, scale);
            int width = 0, height = 0;
            for (int c = page.Column; c < page.ColumnEnd; c++) width += sheet.GetColumnWidth(c);
            for (int r = page.Row; r < page.RowEnd; r++) height += sheet.GetRowHeight(r);
            g.SetClip(new Rectangle(0, 0, width, height));
            var painted = new HashSet<long>();
            for (int r = page.Row, y = 0; r < page.RowEnd; y += sheet.GetRowHeight(r), r++)
            {
                for (int c = page.Column, x = 0; c < page.ColumnEnd; x += sheet.GetColumnWidth(c), c++)
                {
                    // a span is painted once a page from its first cell, also where that cell lies on an earlier page
                    CellRange span = sheet.GetSpanCell(r, c) ?? new CellRange(r, c, 1, 1);
                    if (!painted.Add(((long)span.Row << 32) | (uint)span.Column))
                        continue;
                    int sx = x, sy = y, w = 0, h = 0;
                    for (int i = span.Column; i < c; i++) sx -= sheet.GetColumnWidth(i);
                    for (int i = span.Row; i < r; i++) sy -= sheet.GetRowHeight(i);
                    for (int i = span.Column; i < span.Column + span.ColumnCount; i++) w += sheet.GetColumnWidth(i);
                    for (int i = span.Row; i < span.Row + span.RowCount; i++) h += sheet.GetRowHeight(i);
                    PaintCell(g, sheet, span.Row, span.Column, new Rectangle(sx, sy, w, h));
                }
            }
            g.Restore(state);
            e.HasMorePages = pageIndex < pages.Count;
        }

        /// <summary>One cell as RalraNo.OnPaint paints it: back colour, grid lines, border, then its cell type.</summary>
        private static void PaintCell(Graphics g, SheetView sheet, int row, int column, Rectangle rect)
        {
            Cell cell = sheet.Cells[row, column];
            using (var back = new SolidBrush(cell.BackColor))
                g.FillRectangle(back, rect);
            sheet.HorizontalGridLine.Paint(g, sheet.GridLineColor, rect.X, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1, 0, -1);
            sheet.VerticalGridLine.Paint(g, sheet.GridLineColor, rect.Right - 1, rect.Y, rect.Right - 1, rect.Bottom - 1, -1, 0);
            (sheet.GetBorder(row, column) as ComplexBorder)?.Paint(g, rect);
            object value = cell.Value;
            cell.CellType.PaintCell(g, rect, cell, value is GrapeCity.CalcEngine.CalcError ? cell.Text : value);
        }
    }
}
