using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Image
{
	/// <summary>
	/// Converts a report image into a form that a drawing back end or an export can take (for
	/// example metafiles into bitmaps); the canvases and exports keep the image as it is when the
	/// service gives null.
	/// </summary>
	public interface IImageConverterService
	{
		/// <summary>
		/// Gives the converted image.
		/// </summary>
		ImageInfo Convert(ImageInfo imageInfo);
	}
}
