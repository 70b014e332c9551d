/*
 * Base type for the per-item Excel renderers; each override writes one report item into the
 * rendering area prepared for it.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal abstract class ReportItemExcelRenderer
    {
        public abstract void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem);
    }
}
