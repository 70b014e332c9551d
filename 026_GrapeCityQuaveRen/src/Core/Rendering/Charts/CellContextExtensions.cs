/*
 * Returns true when the context is not already inside a cell and, if IsFpl is set, is inside a
 * data region.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class CellContextExtensions
	{
		public static bool InsideCell(this RenderContext3 ctx)
		{
			return !ctx.InsideCell && (ctx.IsFpl ? ctx.InsideDataRegion : true);
		}
	}
}
