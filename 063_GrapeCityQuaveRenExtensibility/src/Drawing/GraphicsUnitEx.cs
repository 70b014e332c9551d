namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	/// <summary>
	/// Specifies the unit of measure for the given data.
	/// </summary>
	public enum GraphicsUnitEx
	{
		/// <summary>
		/// Specifies world coordinate unit.
		/// </summary>
		World,
		/// <summary>
		/// Specifies display unit.
		/// </summary>
		Display,
		/// <summary>
		/// Specifies pixels.
		/// </summary>
		Pixel,
		/// <summary>
		/// Specifies point.
		/// </summary>
		Point,
		/// <summary>
		/// Specifies inches.
		/// </summary>
		Inch,
		/// <summary>
		/// Specifies documents unit.
		/// </summary>
		Document,
		/// <summary>
		/// Specifies millimeters.
		/// </summary>
		Millimeter
	}
}
