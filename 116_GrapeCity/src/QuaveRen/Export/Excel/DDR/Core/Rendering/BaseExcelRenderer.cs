/*
 * Base renderer for one layout area in the Excel export. Each public entry point first maps the
 * layout area to a rendering area through the sheet context, and stops when there is none. It then
 * calls protected hooks that are empty by default and that subclasses override. Render calls the
 * content, styles and actions hooks in that order, and OnAfterChildrenRendered calls only the
 * after-children hook.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal abstract class BaseExcelRenderer : IExcelRenderer
	{
		public void Render(ExcelRenderingContext context, SheetRenderingContext sheetContext, ILayoutArea layoutArea)
		{
			var renderingArea = sheetContext.GetRenderingArea(layoutArea);

			if (renderingArea == null)
				return;

			// An area that overflows still gets its styles, but it gets neither content nor
			// actions.
			if (!renderingArea.HasOverflow)
				RenderImplementation(context, sheetContext, renderingArea, layoutArea);

			RenderStyles(context, sheetContext, renderingArea, layoutArea);
			
			if (!renderingArea.HasOverflow)
				RenderActions(context, sheetContext, renderingArea, layoutArea);
		}

		public void OnAfterChildrenRendered(ExcelRenderingContext context, SheetRenderingContext sheetContext, ILayoutArea layoutArea)
		{
			// The rendering area is looked up again rather than kept from Render, so the instance
			// holds no per-area state; RenderersFactory shares one instance among all areas.
			var renderingArea = sheetContext.GetRenderingArea(layoutArea);

			if (renderingArea == null)
				return;

			AfterChildrenRendered(context, sheetContext, renderingArea, layoutArea);
		}

		protected virtual void RenderImplementation(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
		}

		protected virtual void RenderStyles(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
		}

		protected virtual void AfterChildrenRendered(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
		}

		protected virtual void RenderActions(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
		}
	}
}
