/*
 * Builds a table's layout from a render context by handing both to TableLayoutBuilder and
 * returning its doubly deferred cell result.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal static class TableLayoutExtensions
	{
		public static DeferredResult<DeferredResult<LayoutCell>> TableLayout(this RenderContext context, ITable table)
		{
			// A null IsLastPlace falls back to a predicate that returns true for every argument.
			var layourBuilder = new TableLayoutBuilder(context, table, context.IsLastPlace ?? (_ => true));
			return layourBuilder.BuildLayout();
		}
	}
}
