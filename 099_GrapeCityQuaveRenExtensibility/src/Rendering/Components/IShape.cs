namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// This interface defines the properties of a shape report item.
	/// </summary>
	public interface IShape : IReportItem
	{
		/// <summary>
		/// Gets the rounding radius for RoundRect style shapes in a report.
		/// </summary>
		IRoundingRadius RoundingRadius { get; }

		/// <summary>
		/// Gets the style of the shape: Rectangle, RoundRect or Ellipse.
		/// </summary>
		ShapeStyle ShapeStyle { get; }
	}
}
