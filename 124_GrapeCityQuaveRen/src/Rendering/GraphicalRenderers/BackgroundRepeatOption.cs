namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// How a background image is tiled, as the style's BackgroundRepeat names it; RepeatXY, the
	/// renderers' fallback, is the other name of Repeat (both directions).
	/// </summary>
	public enum BackgroundRepeatOption
	{
		Repeat,
		NoRepeat,
		RepeatX,
		RepeatY,
		RepeatXY = Repeat
	}
}
