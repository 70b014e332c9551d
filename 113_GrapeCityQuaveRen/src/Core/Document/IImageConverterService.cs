using System.IO;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document
{
	/// <summary>
	/// Gives a picture in one of the allowed formats (the first allowed one when its own isn't), JPEG pictures turned
	/// upright when asked. Written from its users (the section HTML export's image cache) and implementers (the GDI+
	/// and document library converters).
	/// </summary>
	public interface IImageConverterService
	{
		ImageData Convert(MemoryStream imageStream, ImageFormat[] allowedFormats, bool fixRotation);
	}
}
