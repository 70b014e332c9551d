namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Specifies the order of pages when printing several pages on a sheet.
	/// </summary>
	public enum PageOrder
	{
		/// <summary>
		/// Horizontal order.
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// Reversed horizontal order.
		/// </summary>
		HorizontalReversed = 1,

		/// <summary>
		/// Vertical order.
		/// </summary>
		Vertical = 2,

		/// <summary>
		/// Reversed vertical order.
		/// </summary>
		VerticalReversed = 3
	}
}
