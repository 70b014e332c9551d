namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Sets the sequence in which pages of a print job are printed.
	/// </summary>
	public enum PageOrder
	{
		/// <summary>
		/// Prints pages horizontally, starting from the top left corner of the page.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Prints pages horizontally, starting from the top right corner of the page. 
		/// </summary>
		HorizontalReversed,
		/// <summary>
		/// Prints pages vertically, starting from the top left corner of the page. 
		/// </summary>
		Vertical,
		/// <summary>
		/// Prints pages vertically, starting from the bottom left corner of the page. 
		/// </summary>
		VerticalReversed
	}
}
