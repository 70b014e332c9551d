/*
 * Accepts both renderer calls and does nothing in either, so an item mapped to this renderer
 * leaves no cells, styles, shapes or links on the sheet.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	/// <summary>
	/// Renders nothing 
	/// </summary>
	internal class InvisibleReportItemExcelRenderer : IExcelRenderer
	{
		public void Render(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea layoutArea)
		{
			// nothing to do
		}

		public void OnAfterChildrenRendered(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea layoutArea)
		{
			// nothing to do
		}
	}
}
