namespace GrapeCity.QuaveRen.Export.Image.Page
{
	/// <summary>
	/// Specifies the image format.
	/// </summary>
	public enum ImageFormats
	{
		/// <summary>
		/// Output formats for the page image export. Tiff can be paired with TiffCompressionType.
		/// </summary>
		Png,
		Jpeg,
		Gif,
		Bmp,
		Tiff
	}

	/// <summary>
	/// Specifies the TIFF compression type.
	/// </summary>
	public enum TiffCompressionType
	{
		/// <summary>
		/// None is the first member and so the default of this enum. Unlike Compression, its member
		/// order puts None ahead of Ccitt3.
		/// </summary>
		None,
		Ccitt3,
		Rle,
		Lzw
	}
}
