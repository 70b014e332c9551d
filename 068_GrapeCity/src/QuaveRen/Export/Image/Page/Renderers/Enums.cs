using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Image.Page.Renderers
{
	/// <summary>
	/// Specifies the compression of the image.
	/// </summary>
	[TypeConverter(typeof(RedorraVioumConverter))]
	public enum Compression
	{
		/// <summary>
		/// Ccitt3 comes first, so a default Compression is Ccitt3, not None. The member order
		/// differs from TiffCompressionType, so convert by name, never by casting the integer
		/// value.
		/// </summary>
		Ccitt3,
		None,
		Rle,
		Lzw
	}

	/// <summary>
	/// Specifies the type of the image.
	/// </summary>
	[TypeConverter(typeof(RedorraVioumConverter))]
	public enum ImageType
	{
		/// <summary>
		/// Member order differs from ImageFormats, so map between these enums by name, not by
		/// casting the integer value.
		/// </summary>
		BMP,
		GIF,
		JPEG,
		TIFF,
		PNG
	}
}
