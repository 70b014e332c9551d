namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies the content type of a metadata entry.
	/// </summary>
	public enum MetadataType
	{
		/// <summary>
		/// The entry stores text.
		/// </summary>
		MetaText = 1,
		/// <summary>
		/// The entry stores a BLOB.
		/// </summary>
		MetaBlob = 2
	}
}
