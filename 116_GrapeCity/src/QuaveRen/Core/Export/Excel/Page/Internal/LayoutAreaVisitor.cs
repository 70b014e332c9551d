/*
 * Walks the layout tree and renders each area with the renderer the Excel renderer factory gives
 * for it. Each area is pushed onto the shared parent-area stack before rendering and popped after
 * its children, so renderers of child areas see their ancestors.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class LayoutAreaVisitor : ILayoutTreeVisitor
	{
		private readonly PageMapState _sheetCtx;

		private readonly ExportContext _context;

		private readonly IRendererFactory _renderersFactory;

		public LayoutAreaVisitor(ExportContext context, PageMapState sheetContext)
		{
			this._context = context;
			this._renderersFactory = context.ExcelRenderersFactory;
			this._sheetCtx = sheetContext;
		}

		private IRenderer GetRenderer(ILayoutArea area)
		{
			return this._renderersFactory.GetRenderer(area);
		}

		public bool SkipVisiting(ILayoutTreeItem item)
		{
			var area = item.Area;
			// A subtree is skipped when it has no area or its renderer is a placeholder.
			return area == null || GetRenderer(area) is PlaceholderRenderer;
		}

		public void VisitBeforeChildren(ILayoutTreeItem item)
		{
			var area = item.Area;
			if (area != null)
			{
				_sheetCtx.ParentAreas.Push(area);
				GetRenderer(area).Render(_context, _sheetCtx, area);
			}
		}

		public void VisitAfterChildren(ILayoutTreeItem item)
		{
			var area = item.Area;
			if (area != null)
			{
				// Runs before the pop, so the area is still on the parent stack during this call.
				GetRenderer(area).OnAfterChildrenRendered(_context, _sheetCtx, area);
				_sheetCtx.ParentAreas.Pop();
			}
		}
	}
}
