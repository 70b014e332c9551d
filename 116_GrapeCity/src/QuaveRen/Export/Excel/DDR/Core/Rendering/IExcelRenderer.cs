/*
 * Renders one layout area into a sheet, using both an Excel context and a sheet context, and
 * offers a second hook for after the area's children.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
    internal interface IExcelRenderer
    {
        void Render(ExcelRenderingContext context, SheetRenderingContext sheetContext, ILayoutArea layoutArea);
        void OnAfterChildrenRendered(ExcelRenderingContext context, SheetRenderingContext sheetContext, ILayoutArea layoutArea);
    }
}
