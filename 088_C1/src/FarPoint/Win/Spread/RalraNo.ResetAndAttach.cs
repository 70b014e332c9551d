using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>Taking split panes away and painting the bars between them (see SpreadView.docs5); Reset(bool); Attach(IWorkbook).</summary>
    public partial class RalraNo
    {
        /// <summary>
        /// Removes the active sheet's row viewport at the row index and column viewport at the column
        /// index; -1 removes every viewport but the first in that direction (the split goes). The last
        /// viewport of a direction stays.
        /// </summary>
        public void RemoveViewport(int rowViewportIndex, int columnViewportIndex)
        {
            ViewportLayout layout = ActiveSheet.Viewports;
            int top = Remove(layout.TopRow, layout.PreferredHeight, rowViewportIndex, viewportTopRow);
            int left = Remove(layout.LeftColumn, layout.PreferredWidth, columnViewportIndex, viewportLeftColumn);
            SetViewportTopRow(0, 0, top);
            SetViewportLeftColumn(0, left);
        }

        // gives viewport 0's first row/column afterwards (the next one's when viewport 0 goes)
        private static int Remove(List<int> first, List<int> preferred, int index, int scrolled)
        {
            if (index == -1)
            {
                first.RemoveRange(1, first.Count - 1);
                preferred.RemoveRange(1, preferred.Count - 1);
                preferred[0] = -1;
            }
            else if (index >= 0 && index < first.Count && first.Count > 1)
            {
                first[0] = scrolled;
                first.RemoveAt(index);
                preferred.RemoveAt(index);
                preferred[preferred.Count - 1] = -1;
                return first[0];
            }
            return scrolled;
        }

        /// <summary>
        /// Reset() and the control's own settings back to a new grid's: a new set of engine switches (Features,
        /// all off), no legacy behaviours, scrolled to the first row and column (the ribbon's Reset puts the
        /// host's switches back afterwards). The bool's meaning shows in no caller (the ribbon passes false): not read.
        /// </summary>
        public void Reset(bool flag)
        {
            Reset();
            features = new GridFeatures();
            LegacyBehaviors = LegacyBehaviors.None;
            SetViewportTopRow(0, 0, 0);
            SetViewportLeftColumn(0, 0);
        }

        /// <summary>
        /// Takes a workbook made elsewhere as the control's (AsWorkbook() gives it from then on): the sheets are
        /// made again from its worksheets, with their names, values and formulas, in its order, its active sheet
        /// active; each sheet writes through to its worksheet as the control's own workbook's sheets do.
        /// </summary>
        public void Attach(IWorkbook workbook)
        {
            StopCellEditing();
            var book = (Workbook)workbook;
            Sheets.Clear();
            this.workbook = book;
            IWorksheets worksheets = workbook.Worksheets;
            for (int i = 0; i < worksheets.Count; i++)
            {
                var sheet = new SheetView(worksheets[i].Name);
                sheet.Attach((Worksheet)worksheets[i]);
                Sheets.Add(sheet);
            }
            if (Sheets.Count > 0)
                ActiveSheetIndex = Math.Max(0, Math.Min(book.ActiveSheetIndex, Sheets.Count - 1));
            Invalidate();
        }

        /// <summary>The bars between the active sheet's row viewports and between its column viewports.</summary>
        private void PaintSplitBars(Graphics g, SheetView sheet)
        {
            ViewportLayout layout = sheet.Viewports;
            Point origin = ViewportOrigin;
            using (var brush = new SolidBrush(SystemColors.ControlDark))
            {
                foreach (int y in SplitPositions(layout.PreferredHeight, origin.Y, ClientSize.Height))
                    g.FillRectangle(brush, 0, y - 2, ClientSize.Width, 4);
                foreach (int x in SplitPositions(layout.PreferredWidth, origin.X, ClientSize.Width))
                    g.FillRectangle(brush, x - 2, 0, 4, ClientSize.Height);
            }
        }

        // where each viewport but the last ends: its preferred size on from where it starts, or an even share of what is left
        private static IEnumerable<int> SplitPositions(List<int> preferred, int start, int end)
        {
            int at = start;
            for (int i = 0; i < preferred.Count - 1; i++)
            {
                at += preferred[i] >= 0 ? preferred[i] : Math.Max(0, end - at) / (preferred.Count - i);
                yield return at;
            }
        }
    }
}
