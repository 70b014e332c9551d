namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Context handed to table, row and cell rendering; renderers cast it to the context they draw
	/// with (GraphicsRenderContext on a Graphics, PagesRenderContext on section pages).
	/// </summary>
	public interface IRenderContext
	{
	}
}
