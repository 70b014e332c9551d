namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Provides methods to retrieve renderers.
	/// </summary>
	public interface IReportItemRenderersFactory
	{
		/// <summary>
		/// Gets the renderer with given type.
		/// </summary>
		/// <typeparam name="TRenderer">Type of renderer requested.</typeparam>
		/// <returns>Renderer object.</returns>
		TRenderer GetRenderer<TRenderer>() where TRenderer : class, IRenderer;
	}
}
