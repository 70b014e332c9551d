/*
 * Accepts both renderer calls and does nothing in either, so using it for an item leaves the sheet
 * unchanged.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	/// <summary>
	/// Does nothing
	/// </summary>
	internal class StubExcelRenderer : IExcelRenderer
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
