using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Interface for service that returns image data for report item.
	/// </summary>
	public interface IImageLocatorService
	{
		/// <summary>
		/// Gets the image data for the given layout area.
		/// </summary>
		/// <param name="area">Area to get the image data from.</param>
		/// <param name="allowMetafiles">Indicates whether metafile data was allowed.</param>
		/// <returns>Image data.</returns>
		ImageInfo GetImageData(ILayoutArea area, bool allowMetafiles);

		/// <summary>
		/// Gets the image data for the given image report item.
		/// </summary>
		/// <param name="image">Image report item to get the data from.</param>
		/// <param name="allowMetafiles">Indicates whether metafile data was allowed.</param>
		/// <returns>Image data.</returns>
		ImageInfo GetImageData(IImage image, bool allowMetafiles);

		/// <summary>
		/// Gets the image data for the given report item style.
		/// </summary>
		/// <param name="style">Report item style to get the data from.</param>
		/// <param name="allowMetafiles">Indicates whether metafile data was allowed.</param>
		/// <returns>Image data.</returns>
		ImageInfo GetImageData(IStyle style, bool allowMetafiles);
	}
}
