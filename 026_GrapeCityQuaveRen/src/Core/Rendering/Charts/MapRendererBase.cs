namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base of the map's part renderers (ElementRenderer draws a layer's spatial elements level by level). Declared in
	/// no part; its users call nothing on it.
	/// </summary>
	internal abstract class MapRendererBase
	{
	}
}
