/*
 * Starts table layout for a render context by passing the table to a layout builder and returning
 * its nested page remainders of layout items.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using ITable = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class TableLayoutExtensions
	{
		/// <summary>
		/// Entry function to Table Layout process.
		/// </summary>
		public static PageRemainder<PageRemainder<LayoutItem>> TableLayout(this RenderContext3 context, ITable table)
		{
			// When the context has no IsLastPlace predicate, the builder gets one that returns
			// true for every input.
			var tableArea = new TableLayoutBuilder(context, table, context.IsLastPlace ?? (_ => true));
			return tableArea.BuildLayout();
		}
	}
}
