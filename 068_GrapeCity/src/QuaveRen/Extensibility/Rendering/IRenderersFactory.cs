using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Provides methods to retrieve renderers.
	/// </summary>
	public interface IRenderersFactory
	{
		/// <summary>
		/// Gets the renderer with given type for specified report item.
		/// </summary>
		/// <typeparam name="TRenderer">Type of renderer requested.</typeparam>
		/// <param name="reportItem">Report item to render.</param>
		/// <returns>Renderer object.</returns>
		TRenderer GetRenderer<TRenderer>(IReportItem reportItem) where TRenderer : class, IRenderer;
	}
}
