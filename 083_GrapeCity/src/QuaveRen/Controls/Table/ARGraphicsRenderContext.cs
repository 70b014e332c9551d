/*
 * Bundles what table rendering needs to draw straight onto a graphics surface: the control site,
 * the graphics cache and a pixel offset, which CustomTableRenders adds to every border line point
 * it draws.
 */
namespace GrapeCity.QuaveRen.Controls.Table
{
	using GrapeCity.QuaveRen.Controls.Design;
	using GrapeCity.QuaveRen.Document.Section;
	using System.Drawing;

	/// <summary>
	/// RenderContext specific for ARGraphicsRender. Contains member specific for ARGraphicsRender render.
	/// </summary>
	internal class ARGraphicsRenderContext : IRenderContext
	{
		private IARControlSite surface;
		private GraphicsCache graphics;
		private PointF offset;

		public ARGraphicsRenderContext(IARControlSite surface, GraphicsCache graphics, PointF offset)
		{
			this.surface = surface;
			this.graphics = graphics;
			this.offset = offset;
		}

		public GraphicsCache Graphics { get { return graphics; } }
		public PointF Offset { get { return offset; } }
		public IARControlSite Surface { get { return surface; } }
	}
}
