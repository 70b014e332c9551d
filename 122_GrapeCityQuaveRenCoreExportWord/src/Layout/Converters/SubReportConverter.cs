/*
 * Turns a subreport into a Grid: null when it has no report, a single cell holding the no-rows
 * text box when it has no rows and that text is non-empty, and otherwise a grid of the body items
 * from every section. Style, position, bookmark and height always come from the subreport
 * afterwards.
 */
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
    internal static class SubReportConverter
    {
        public static Grid Convert(ISubreport subReport) => Convert(subReport, CancellationToken.None);

        public static Grid Convert(ISubreport subReport, CancellationToken cancel)
        {
            // Callers must handle a null result here.
            if (subReport.Report == null)
                return null;

            Grid layoutItem;
            // Both checks must hold; a no-rows subreport with empty text takes the normal layout
            // path.
            if (subReport.NoRows && !string.IsNullOrEmpty(subReport.NoRowsTextBox.ContentValue))
            {
                layoutItem = Grid.OneCell(subReport.NoRowsTextBox, subReport.Left, subReport.Top, subReport.Report.Width,
                    subReport.Height);
                layoutItem.Rows[0].Cells[0].SetReportItem(subReport.NoRowsTextBox, cancel);
            }
            else
            {
                var report = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.ReportBase) subReport.Report;

                var reportItems = report.ReportSections.SelectMany(s => s.Body.ReportItems);
                // The grid takes the widest section, e.g. sections of width 6 and 8 give 8; Max
                // throws if there are no sections.
                var width = report.ReportSections.Max(x => x.Width);
                layoutItem = reportItems.Any()
                    ? LayoutManager.LayoutAsGrid(reportItems, width, subReport.Height, cancel)
                    : Grid.OneCell(subReport, subReport.Left, subReport.Top, width, subReport.Height);
            }

            layoutItem.Style = subReport.Style;
            layoutItem.Left = subReport.Left;
            layoutItem.Top = subReport.Top;
            layoutItem.Bookmark = subReport.Bookmark;
            // Height is overwritten even when the grid layout computed a different one.
            layoutItem.Height = subReport.Height;
            return layoutItem;
        }
    }
}
