/*
 * Tells from a LayoutScope whether text counts as in a cell: true when the scope is not inside a
 * cell and either is not Fpl or is inside a data region.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class TextLayoutScopeExtensions
	{
		public static bool InsideCell(this LayoutScope ctx)
		{
			return !ctx.InsideCell && ( !ctx.IsFpl || ctx.InsideDataRegion );
		}
	}
}
