namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Creates layout engines.
	/// </summary>
	public interface ILayoutEngineFactory
	{
		/// <summary>
		/// Gets a layout engine.
		/// </summary>
		/// <returns>Layout engine instance.</returns>
		ILayoutEngine GetLayoutEngine();
	}
}
