namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// The type of a markup annotation: Highlight, Underline, Squiggly, or StrikeOut.
	/// </summary>
	internal enum TextMarkupType
	{
		/// <summary>
		/// Highlight markup annotation.
		/// </summary>
		Highlight,
		/// <summary>
		/// Underline markup annotation.
		/// </summary>
		Underline,
		/// <summary>
		/// Squiggly markup annotation.
		/// </summary>
		Squiggly,
		/// <summary>
		/// Strikeout markup annotation.
		/// </summary>
		StrikeOut
	}
}
