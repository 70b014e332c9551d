/*
 * Lays out the column-heading strip of one printed page as side-by-side segments. The constructor
 * gathers up to three column groups in print order: repeated title columns, the page's own
 * columns, then tail columns. BuildSegments turns each group into a ColumnHeaderBuilder placed at
 * a running X offset. Each group's width is the sum of its pair values, and the planner's Width is
 * the total of all groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel.ViewModel
{
    class PageColumnPlanner : ViewModelItem
    {
        public PageColumnPlanner(PrintSheetPage ssDoc, PageContentInfo pageContentInfo, bool autoFitColumnWidths)
        {
            var headerRange = pageContentInfo.Range;
            var hStartColumn = headerRange.Column;
            var hEndColumn = headerRange.Column + headerRange.ColumnCount - 1;

            double pageWidth = pageContentInfo.GetColumnHeaderHeight(ssDoc);

            List<IndexValuePair[]> hGroups = new List<IndexValuePair[]>();
            // A negative TitleColumnStart means there are no title columns; TailColumnStart below
            // follows the same rule.
            if (pageContentInfo.TitleColumnStart >= 0)
            {
                hGroups.Add(GetOrderedCellRanges(ssDoc, pageContentInfo.TitleColumnStart, pageContentInfo.TitleColumnEnd));
            }
            hGroups.Add(GetOrderedCellRanges(ssDoc, hStartColumn, hEndColumn));
            if (pageContentInfo.TailColumnStart >= 0)
            {
                hGroups.Add(GetOrderedCellRanges(ssDoc, pageContentInfo.TailColumnStart, pageContentInfo.TailColumnEnd));
            }

            this.BuildSegments(ssDoc, hGroups.ToArray(), pageWidth, autoFitColumnWidths);
        }

        IndexValuePair[] GetOrderedCellRanges(PrintSheetPage pssDoc, int startColumn, int endColum)
        {
            int startColumnIndex = pssDoc.ViewModel.RowRuns.ToCompactIndex(startColumn);
            // Mapping endColum + 1 and then subtracting one gives the last compact index inside
            // the range, so both ends are inclusive.
            int endColumnIndex = pssDoc.ViewModel.RowRuns.ToCompactIndex(endColum + 1) - 1;
            return pssDoc.ViewModel.RowRuns.GetItems(startColumnIndex, endColumnIndex);
        }

        public void BuildSegments(PrintSheetPage ssDoc, IndexValuePair[][] groups, double pageWidth, bool autoFitColumnWidths)
        {
            // Clearing first lets BuildSegments be called again without old segments piling up.
            this.Children.Clear();
            double offset = 0d;
            foreach (IndexValuePair[] group in groups)
            {
                if (group != null)
                {
                    ColumnHeaderBuilder builder = new ColumnHeaderBuilder();
                    builder.Load(ssDoc, group, pageWidth, autoFitColumnWidths);
                    builder.X = offset;
                    this.Children.Add(builder);
                    // For groups 40 and 60 wide, the second builder gets X = 40 and the final
                    // Width is 100; null groups are skipped and take no space.
                    offset += this.GetTotalWidth(group);
                }
            }
            // pageWidth holds the column heading height (GetColumnHeaderHeight).
            this.Height = pageWidth;
            this.Width = offset;
        }

        double GetTotalWidth(IndexValuePair[] group)
        {
            double total = 0d;
            foreach (IndexValuePair pair in group)
            {
                total += pair.Value;
            }
            return total;
        }
    }
}
