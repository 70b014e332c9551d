/*
 * Builds a table's layout through TableImpl; when the scope gives no IsLastPlace function, every
 * place counts as last.
 */
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class TableLayoutExt
	{
		public static LFunc<LFunc<IFragment>> TableLayout(this LayoutScope context, ITable table)
		{
			var tableContext = new TableImpl(context, table,
				context.IsLastPlace ?? ((_) => true)
			);
			return tableContext.BuildLayout();
		}
	}
}
