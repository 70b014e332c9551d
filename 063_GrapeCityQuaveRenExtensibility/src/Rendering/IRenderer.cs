namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Base of the renderers that a renderers factory hands out for a report item
	/// (graphics, text and image renderers).
	/// </summary>
	public interface IRenderer
	{
	}
}
