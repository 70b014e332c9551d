namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies one of the standardized file icons provided by PDF viewer applications.
	/// </summary>
	/// <remarks>
	/// Viewer applications may provide additional named icons.
	/// </remarks>
	public enum FileAttachmentAnnotationIcon
	{
		/// <summary>
		/// A Paperclip icon.
		/// </summary>
		Paperclip,
		/// <summary>
		/// A Pushpin icon.
		/// </summary>
		PushPin,
		/// <summary>
		/// A Tag icon.
		/// </summary>
		Tag,
		/// <summary>
		/// A Graph icon.
		/// </summary>
		Graph
	}
}
