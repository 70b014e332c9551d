namespace GrapeCity.QuaveRen.Rendering.Components.Dashboard
{
	/// <summary>
	/// The gradient of a dashboard fill, as its "GradientStyle" property names it (the names of the
	/// report model's background gradients).
	/// </summary>
	public enum GradientType
	{
		None,
		LeftRight,
		TopBottom,
		Center,
		DiagonalLeft,
		DiagonalRight,
		HorizontalCenter,
		VerticalCenter
	}
}
