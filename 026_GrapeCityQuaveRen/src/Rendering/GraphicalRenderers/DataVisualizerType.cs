namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// The kinds of data visualizer an expression can ask a report item to draw.
	/// </summary>
	public enum DataVisualizerType
	{
		IconSet,
		RangeBar,
		RangeBarProgress,
		DataBar,
		Gradient,
		Hatch,
	}
}
