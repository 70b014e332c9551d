using GrapeCity.QuaveRen.Core.Rendering.I;
using GrapeCity.QuaveRen.Core.Rendering.I.Layouting;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Layouting;

namespace GrapeCity.QuaveRen.Core.Rendering.I
{
	/// <summary>
	/// Extension entry point that hands table layout work to TableLayoutBuilder.
	/// </summary>
	static class CreatingTableLayouts
	{
		/// <summary>
		/// This method provides the ability to generate the layout of a table.
		/// </summary>
		/// <param name="context">The layouting context in which this method shall be carried out.</param>
		/// <param name="table">The table for which the layout shall be computed.</param>
		public static LayoutList<LayoutList<ILayoutBox>> TableLayout(this ILayoutingContext context, ITable table)
		{
			// When the context supplies no IsLastPlace rule, the fallback predicate returns true
			// for every position, so the builder treats each one as the last place.
			var builder = new TableLayoutBuilder(context, table, context.IsLastPlace ?? ((b) => true));
			return builder.BuildLayout();
		}
	}
}
