namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Sets the method and options (relative to the printable area of the paper) that are used to scale each printed page.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// Prints pages in their actual size.
		/// </summary>
		None,
		/// <summary>
		/// Each printed page contains two pages of the print job. If not set, <see cref="PageOrder"/> defaults to HorizontalReversed. 
		/// </summary>
		Booklet,
		/// <summary>
		/// Prints pages scaled up or down to fit the printable area, using <see cref="PageOrder"/> to determine the order in which pages are printed.
		/// </summary>
		FitToPrintableArea,
		/// <summary>
		/// Prints pages scaled down to fit the printable area, using <see cref="PageOrder"/> to determine the order in which pages are printed.
		/// </summary>
		ShrinkToPrintableArea,
		/// <summary>
		/// Allows you to specify the number of pages to print on each sheet.
		/// </summary>
		MultiplePages
	}
}
