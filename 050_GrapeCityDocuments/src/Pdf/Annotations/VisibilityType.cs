namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// Determines a caption layer visibility in different use cases.
	/// </summary>
	internal enum VisibilityType
	{
		/// <summary>
		/// The layer is always visible.
		/// </summary>
		Visible,
		/// <summary>
		/// The layer is always hidden.
		/// </summary>
		Hidden,
		/// <summary>
		/// Add an item to enable/disable the layer.
		/// </summary>
		Toggle
	}
}
