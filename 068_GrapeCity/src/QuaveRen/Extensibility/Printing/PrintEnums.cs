namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Specifies the order in which pages are printed on a sheet.
	/// </summary>
	public enum PageOrder
	{
		/// <summary>
		/// Pages are placed horizontally.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Pages are placed horizontally in reversed order.
		/// </summary>
		HorizontalReversed,

		/// <summary>
		/// Pages are placed vertically.
		/// </summary>
		Vertical,

		/// <summary>
		/// Pages are placed vertically in reversed order.
		/// </summary>
		VerticalReversed
	}

	/// <summary>
	/// Specifies how pages are scaled when printed.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// No scaling.
		/// </summary>
		None,

		/// <summary>
		/// Pages are printed as a booklet.
		/// </summary>
		Booklet,

		/// <summary>
		/// Pages are fit to the printable area.
		/// </summary>
		FitToPrintableArea,

		/// <summary>
		/// Pages are shrunk to the printable area.
		/// </summary>
		ShrinkToPrintableArea,

		/// <summary>
		/// Multiple pages are printed on one sheet.
		/// </summary>
		MultiplePages
	}
}
