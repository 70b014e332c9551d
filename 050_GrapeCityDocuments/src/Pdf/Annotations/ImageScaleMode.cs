namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Specifies when to fit the image to the annotation's bounds.
	/// </summary>
	public enum ImageScaleMode
	{
		/// <summary>
		/// Will always scale the image to fit within the annotation's bounds.
		/// </summary>
		Always,
		/// <summary>
		/// Will scale the image to fit within the annotation's bounds, if the image is larger than the annotation.
		/// </summary>
		Bigger,
		/// <summary>
		/// Will scale the image to fit within the annotation's bounds, if the image is smaller than the annotation.
		/// </summary>
		Smaller,
		/// <summary>
		/// Will never scale the image to fit within the annotation's bounds.
		/// </summary>
		Never
	}
}
