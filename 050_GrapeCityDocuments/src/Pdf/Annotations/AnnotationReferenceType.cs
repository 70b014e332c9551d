namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies the annotation reference type.
	/// </summary>
	public enum AnnotationReferenceType
	{
		/// <summary>
		/// The annotation represents the reply to a comment in another annotation.
		/// </summary>
		Reply,
		/// <summary>
		/// A group of annotations representing the same comment.
		/// </summary>
		Group
	}
}
