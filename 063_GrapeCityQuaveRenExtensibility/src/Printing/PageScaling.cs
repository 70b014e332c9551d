namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Specifies how pages are scaled when printing.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// No scaling.
		/// </summary>
		None = 0,

		/// <summary>
		/// Pages are printed as a booklet.
		/// </summary>
		Booklet = 1,

		/// <summary>
		/// Pages are fit to the printable area.
		/// </summary>
		FitToPrintableArea = 2,

		/// <summary>
		/// Pages are shrunk to the printable area.
		/// </summary>
		ShrinkToPrintableArea = 3,

		/// <summary>
		/// Several pages are printed on a sheet.
		/// </summary>
		MultiplePages = 4
	}
}
