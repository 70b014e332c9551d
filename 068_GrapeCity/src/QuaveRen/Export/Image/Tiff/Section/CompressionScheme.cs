namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
	/// <summary>
	/// Specifies the TIFF compression scheme.
	/// </summary>
	public enum CompressionScheme
	{
		/// <summary>
		/// The only compression enum here with Ccitt4, and the order is different again.
		/// </summary>
		None,
		Rle,
		Ccitt3,
		Ccitt4,
		Lzw
	}
}
