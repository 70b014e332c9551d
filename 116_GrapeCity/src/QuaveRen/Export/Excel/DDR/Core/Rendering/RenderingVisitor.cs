/*
 * Renders a layout tree to an Excel sheet by visiting its items depth-first. Before an item's
 * children it pushes the item's area onto the sheet context's ParentAreas stack and renders it;
 * after the children it runs the renderer's after-children hook and pops the stack. SkipVisiting
 * reports items that have no area, or whose renderer is InvisibleReportItemExcelRenderer.
 */
using System.Runtime.Remoting.Contexts;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class RenderingVisitor : ILayoutTreeVisitor
	{
		private readonly IExcelRenderersFactory _factory;
		private readonly SheetRenderingContext _sheetContext;
		private readonly ExcelRenderingContext _context;

		public RenderingVisitor(ExcelRenderingContext context, SheetRenderingContext sheetContext)
		{
			_context = context;
			_factory = context.ExcelRenderersFactory;
			_sheetContext = sheetContext;
		}

		private IExcelRenderer GetRenderer(ILayoutArea area) => _factory.GetRenderer(area);

		public bool SkipVisiting(ILayoutTreeItem item)
		{
			ILayoutArea area = item.Area;
			return area == null || GetRenderer(area) is InvisibleReportItemExcelRenderer;
		}

		public void VisitBeforeChildren(ILayoutTreeItem item)
		{
			var area = item.Area;
			if (area == null)
				return;

			_sheetContext.ParentAreas.Push(area);
			GetRenderer(area).Render(_context, _sheetContext, area);
		}

		public void VisitAfterChildren(ILayoutTreeItem item)
		{
			var area = item.Area;
			if (area == null)
				return;
			// Both visit methods return early on the same null-area check, so every Pop here pairs
			// with the Push made before the children.
			GetRenderer(area).OnAfterChildrenRendered(_context, _sheetContext, area);
			_sheetContext.ParentAreas.Pop();
		}
	}
}
