/*
 * A renderer that produces no output: its Render only clears the component area it is given, so
 * nothing from the report item reaches the sheet.
 */
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Excel.Page.Core;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core
{
    internal class NullExcelRenderer : ReportItemExcelRenderer
    {
        public override void Render(ExcelRenderingContext context,
            ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            componentRenderingArea.Clear();
        }
    }
}
