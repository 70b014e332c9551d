using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Defines an interface for renderers that supports layout generation.
	/// </summary>
	public interface IGraphicsRenderer : IRenderer
	{
		/// <summary>
		/// Renders the report area.
		/// </summary>
		/// <param name="context">Render context.</param>
		/// <param name="area">Report area.</param>
		void Render(GraphicsRenderContext context, ILayoutArea area);
	}
}
