namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the annotation's visual effect - the highlighting mode - when using the mouse to press it.
	/// </summary>
	public enum HighlightingMode
	{
		/// <summary>
		/// No highlighting.
		/// </summary>
		None,
		/// <summary>
		/// Invert the colors of the annotation.
		/// </summary>
		Invert,
		/// <summary>
		/// Invert the colors of the border of the annotation.
		/// </summary>
		Outline,
		/// <summary>
		/// Display the annotation’s down appearance.
		/// </summary>
		Push
	}
}
