namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Layout generation engine that converts master report object to page layout tree.
	/// </summary>
	public interface ILayoutEngine
	{
		/// <summary>
		/// Converts master report object of render tree to page layout.
		/// </summary>
		/// <param name="layoutInfo">Layout generation settings.</param>
		/// <returns>Root layout are containing page layout (table of contents).</returns>
		ILayoutTree BuildLayout(LayoutInfo layoutInfo);

		/// <summary>
		/// Converts master report object of render tree to page layout.
		/// </summary>
		/// <param name="layoutInfo">Layout generation settings.</param>
		/// <returns>Root layout area containing page layout (table of contents).</returns>
		IReportLayout BuildReportLayout(LayoutInfo layoutInfo);
	}

	/// <summary>
	/// Representation interface for engine factory.
	/// </summary>
	public interface ILayoutEngineFactory
	{
		/// <summary>
		/// Returns an instance of layout engine.
		/// </summary>
		/// <returns></returns>
		ILayoutEngine GetLayoutEngine();
	}
}
