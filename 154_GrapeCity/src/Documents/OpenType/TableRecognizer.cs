using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Recognition.Model;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Finds a table in the analysed text of a page area: text lines whose boxes overlap
    /// vertically make a row, the horizontal extents of all lines, merged where they overlap or lie
    /// closer than the minimum column width, make the columns, and each cell holds the text of the
    /// lines of its row whose centre falls in its column.
    /// </summary>
    internal sealed class TableRecognizer
    {
        public static readonly TableRecognizer Instance = new TableRecognizer();

        private sealed class Item
        {
            public RotatedPage Page;
            public RectangleF Box;
            public string Text;
        }

        /// <summary>The table of the analysed text, or null when it has no text.</summary>
        public ITable Recognize(Page page, TextLayoutAnalyzer analyzer, TableExtractOptions options, RecognitionOptions recognitionOptions)
        {
            options ??= TableExtractOptions.Default;
            var items = new List<Item>();
            foreach (var group in analyzer.TextDirectionGroups)
            {
                foreach (var line in group.Lines)
                {
                    var text = line.GetText()?.Trim();
                    if (!string.IsNullOrEmpty(text) && line.LineBox.Width > 0 && line.LineBox.Height > 0)
                        items.Add(new Item { Page = group, Box = line.LineBox, Text = text });
                }
            }
            if (items.Count == 0)
                return null;
            var frame = items[0].Page;

            // Rows: lines sorted by top; a line joins the current row when it overlaps its band by
            // at least half of the smaller height.
            var rows = new List<List<Item>>();
            var rowBands = new List<RectangleF>();
            foreach (var item in items.OrderBy(i => i.Box.Top))
            {
                int last = rowBands.Count - 1;
                if (last >= 0)
                {
                    var band = rowBands[last];
                    float overlap = Math.Min(band.Bottom, item.Box.Bottom) - Math.Max(band.Top, item.Box.Top);
                    if (overlap >= 0.5f * Math.Min(band.Height, item.Box.Height))
                    {
                        rows[last].Add(item);
                        rowBands[last] = RectangleF.Union(band, item.Box);
                        continue;
                    }
                }
                rows.Add(new List<Item> { item });
                rowBands.Add(item.Box);
            }

            // Columns: the horizontal extents, merged.
            var cols = new List<(float Left, float Right)>();
            foreach (var item in items.OrderBy(i => i.Box.Left))
            {
                int last = cols.Count - 1;
                if (last >= 0 && item.Box.Left - cols[last].Right < options.MinimumColWidth)
                    cols[last] = (cols[last].Left, Math.Max(cols[last].Right, item.Box.Right));
                else
                    cols.Add((item.Box.Left, item.Box.Right));
            }

            float top = rowBands.Min(b => b.Top), bottom = rowBands.Max(b => b.Bottom);
            float left = cols[0].Left, right = cols[cols.Count - 1].Right;
            var table = new TableModel { Bounds = frame.RotateBounds(RectangleF.FromLTRB(left, top, right, bottom)) };
            foreach (var band in rowBands)
                table.RowList.Add(new TableRow { Bounds = frame.RotateBounds(RectangleF.FromLTRB(left, band.Top, right, band.Bottom)), Extent = band.Height });
            foreach (var col in cols)
                table.ColList.Add(new TableColumn2 { Bounds = frame.RotateBounds(RectangleF.FromLTRB(col.Left, top, col.Right, bottom)), Extent = col.Right - col.Left });
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < cols.Count; c++)
                {
                    var inCell = rows[r].Where(i => i.Box.Left + i.Box.Width / 2 >= cols[c].Left && i.Box.Left + i.Box.Width / 2 <= cols[c].Right)
                        .OrderBy(i => i.Box.Left).ToList();
                    if (inCell.Count == 0)
                        continue;
                    var text = new StringBuilder();
                    foreach (var i in inCell)
                    {
                        if (text.Length > 0)
                            text.Append(' ');
                        text.Append(i.Text);
                    }
                    var area = RectangleF.FromLTRB(cols[c].Left, rowBands[r].Top, cols[c].Right, rowBands[r].Bottom);
                    table.CellList.Add(new TableCell2 { Area = frame.RotateBounds(area), Content = text.ToString(), RowIndex = r, ColIndex = c, RowSpan = 1, ColSpan = 1 });
                }
            }
            return table;
        }
    }
}
