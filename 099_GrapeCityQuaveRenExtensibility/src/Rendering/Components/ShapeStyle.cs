namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the style of a shape report item.
	/// </summary>
	public enum ShapeStyle
	{
		/// <summary>
		/// A rectangle.
		/// </summary>
		Rectangle = 0,
		/// <summary>
		/// A rectangle with rounded corners.
		/// </summary>
		RoundRect = 1,
		/// <summary>
		/// An ellipse.
		/// </summary>
		Ellipse = 2
	}
}
