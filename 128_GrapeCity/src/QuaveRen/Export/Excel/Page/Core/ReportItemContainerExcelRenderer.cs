/*
 * Renders a container item by giving each non-null child to the context's RenderReportItem, along
 * with the rendering area found by the child's name under the container's area. Nothing is written
 * when the area is not a ContainerRenderingArea or the item has no child list.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal sealed class ReportItemContainerExcelRenderer : ReportItemExcelRenderer
    {
        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            var reportItems = (IReportItemContainer)reportItem;

            if (!(componentRenderingArea is ContainerRenderingArea))
            {
                return;
            }

            if (reportItems.ReportItems == null)
            {
                return;
            }

            foreach (IReportItem child in reportItems.ReportItems)
            {
                if (child == null)
                {
                    continue;
                }

                // Children with no matching area are skipped, so only children that have an area
                // are rendered.
                ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(context.GetName(child), componentRenderingArea);
                if (childRenderingArea == null)
                {
                    continue;
                }

                context.RenderReportItem(child, childRenderingArea);
            }
        }
    }
}
