namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the location of the caption text in relation to a line annotation.
	/// </summary>
	internal enum LineAnnotationTextPosition
	{
		/// <summary>
		/// Caption text is centered on the annotation.
		/// </summary>
		None,
		/// <summary>
		/// Caption text is centered inside the annotation.
		/// </summary>
		Inline,
		/// <summary>
		/// Caption text is not centered within the annotation but is instead positioned above it.
		/// </summary>
		Top
	}
}
