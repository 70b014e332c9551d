using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Describes a single-page printer sheet view model.
    /// </summary>
    internal class PageRowLayout : ViewModelItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageRowLayout"/> class.
        /// </summary>
        /// <param name="context">The page context.</param>
        /// <param name="pageContent">The part of the worksheet printed on this page.</param>
        public PageRowLayout(PrintSheetPage context, PageContentInfo pageContent)
        {
            CellRange range = ((CellRange)pageContent.Range);
            int startRow = range.Row;
            int endRow = range.LastRow;
            // The row heading width, passed on so each row block is laid out at the same width.
            double fromLeft = pageContent.GetRowHeaderWidth(context);
            var lstHeaderRow = new List<IndexValuePair[]>();
            if (pageContent.TitleRowStart >= 0)
            {
                // Blocks are stacked in order: title rows, then the page's own rows, then tail
                // rows.
                lstHeaderRow.Add(GetRowItems(context, pageContent.TitleRowStart, pageContent.TitleRowEnd));
            }

            lstHeaderRow.Add(GetRowItems(context, startRow, endRow));

            if (pageContent.TailRowStart >= 0)
            {
                lstHeaderRow.Add(GetRowItems(context, pageContent.TailRowStart, pageContent.TailRowEnd));
            }

            LayoutRows(context, lstHeaderRow.ToArray(), fromLeft);
        }

        private IndexValuePair[] GetRowItems(PrintSheetPage context, int start, int end)
        {
            var fromHeaderStart = context.ViewModel.ColumnRuns.ToCompactIndex(start);
            // Takes the item before the index of end + 1, so the last row's whole run is included
            // even when several rows share one compact entry.
            var fromHeaderEnd = context.ViewModel.ColumnRuns.ToCompactIndex(end + 1) - 1;
            return context.ViewModel.ColumnRuns.GetItems(fromHeaderStart, fromHeaderEnd);
        }

        /// <summary>
        /// Loads the worksheet rows into the given page.
        /// </summary>
        /// <param name="context">The pageContext.</param>
        /// <param name="rows">Array of rows to load.</param>
        /// <param name="fromLeft">The width of the row headings.</param>
        public void LayoutRows(PrintSheetPage context, IndexValuePair[][] rows, double fromLeft)
        {
            // 录入行至Page，同时直接计算出行TOP
            Children.Clear();
            // Each block's top is the sum of the heights of the blocks above it, so the page
            // height is their total.
            double calculateTop = 0;
            foreach (var eachRows in rows)
            {
                if (eachRows != null)
                {
                    var vmrgRow = new RowHeaderBuilder();
                    vmrgRow.Load(context, eachRows, fromLeft);

                    vmrgRow.Y = calculateTop;
                    Children.Add(vmrgRow);
                    calculateTop += this.SumHeights(eachRows);
                }
            }

            // 页面高
            Height = calculateTop;

            Width = fromLeft;
        }

        private double SumHeights(IndexValuePair[] a)
        {
            double calculateTop = 0;
            foreach (var it in a)
            {
                calculateTop += it.Value;
            }

            return calculateTop;
        }
    }
}
