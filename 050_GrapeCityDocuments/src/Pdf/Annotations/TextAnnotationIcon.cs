namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies one of the standardized text icons provided by PDF viewer applications.
	/// </summary>
	/// <remarks>
	/// Viewer applications may provide additional named icons.
	/// </remarks>
	internal enum TextAnnotationIcon
	{
		/// <summary>
		/// A note.
		/// </summary>
		Note,
		/// <summary>
		/// A comment.
		/// </summary>
		Comment,
		/// <summary>
		/// A key.
		/// </summary>
		Key,
		/// <summary>
		/// A help balloon.
		/// </summary>
		Help,
		/// <summary>
		/// New paragraph symbol.
		/// </summary>
		NewParagraph,
		/// <summary>
		/// Paragraph symbol.
		/// </summary>
		Paragraph,
		/// <summary>
		/// A caret symbol.
		/// </summary>
		Insert
	}
}
