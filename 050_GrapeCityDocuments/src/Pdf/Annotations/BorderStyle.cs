namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies one of the predefined styles for the annotation border.
	/// </summary>
	public enum BorderStyle
	{
		/// <summary>
		/// No border is drawn.
		/// </summary>
		None,
		/// <summary>
		/// A rectangle drawn around the edge of the annotation.
		/// </summary>
		Solid,
		/// <summary>
		/// A dashed rectangle around the annotation.
		/// </summary>
		Dashed,
		/// <summary>
		/// A simulated embossed rectangle that appears to be raised above the surface of the page.
		/// </summary>
		Beveled,
		/// <summary>
		/// A simulated engraved rectangle that appears to be recessed below the surface of the page.
		/// </summary>
		Inset,
		/// <summary>
		/// A single line along the bottom of the annotation rectangle.
		/// </summary>
		Underline,
		/// <summary>
		/// The border style is not one of those listed above.
		/// </summary>
		/// <remarks>
		/// This value is illegal for documents.
		/// </remarks>
		Unknown
	}
}
