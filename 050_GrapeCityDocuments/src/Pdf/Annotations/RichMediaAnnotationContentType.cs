namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies rich media content that is meant to be visually playable.
	/// </summary>
	internal enum RichMediaAnnotationContentType
	{
		/// <summary>
		/// (PDF 2.0) Video rich media content.
		/// </summary>
		Video,
		/// <summary>
		/// (PDF 2.0) Sound rich media content.
		/// </summary>
		Sound
	}
}
