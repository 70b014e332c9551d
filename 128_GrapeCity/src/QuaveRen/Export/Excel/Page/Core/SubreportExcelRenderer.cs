/*
 * Renders a subreport by registering it, entering its report in the context, and rendering each
 * named child of the report body into the matching child area of a ContainerRenderingArea. Every
 * path after EnterSubreport calls LeaveSubreport once, so entries and exits on the context stay
 * paired. When the report or its body is missing, an error is logged and the area is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal sealed class SubreportExcelRenderer : ReportItemExcelRenderer
    {
        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            if (!(reportItem is ISubreport subreport))
            {
                return;
            }

            context.RegisterSubreport(subreport);
            context.EnterSubreport(subreport.Report);

            if (!(componentRenderingArea is ContainerRenderingArea containerRenderingArea))
            {
                context.LeaveSubreport();
                return;
            }

            // The items are put in a list once, so the count check and the loop share a single
            // enumeration.
            var reportItems = GetSubReportReportItems(subreport).ToList();
            if (reportItems.Count == 0)
            {
                // An empty body, including a missing report or body, clears the whole container
                // area before leaving the subreport.
                containerRenderingArea.Clear();
                context.LeaveSubreport();
                return;
            }

            foreach (IReportItem child in reportItems)
            {
                if (child == null)
                {
                    continue;
                }

                ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(context.GetName(child), componentRenderingArea);
                if (childRenderingArea == null)
                {
                    continue;
                }

                context.RenderReportItem(child, childRenderingArea);
            }

            // Reached after the loop; the early returns above make this call themselves.
            context.LeaveSubreport();
        }

        /// <summary>
        /// Returns the body's item list. When the report or its body is null, it traces an error
        /// and returns an empty sequence, which sends Render into its clear-and-leave branch.
        /// </summary>
        private static IEnumerable<IReportItem> GetSubReportReportItems(ISubreport subreport)
        {
            var report = subreport.Report;

            if (report != null)
            {
                if (report.Body != null)
                {
                    return ((IReportItemContainer)report.Body).ReportItems;
                }
            }

            Trace.TraceError("Subreport content report items not initialized.");
            return Enumerable.Empty<IReportItem>();
        }
    }
}
