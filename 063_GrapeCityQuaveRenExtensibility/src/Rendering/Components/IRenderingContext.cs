namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Context a report item is rendered in. Declared in no part: DelegatingGraphicsRenderer names it
	/// (as BasicReportItemRenderContext) and uses no member of it, so it has none.
	/// </summary>
	public interface IRenderingContext
	{
	}
}
