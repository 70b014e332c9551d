namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using System.Drawing;

	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Provides functionality to accurately take the needed version of an image for an area to be rendered.
	/// </summary>
	public interface IImageLocatorService
	{
		/// <summary>
		/// Gets the image for a layout area; when useCache is true a cached instance may be
		/// returned.
		/// </summary>
		ImageInfo GetImageData(ILayoutArea area, bool useCache);

		/// <summary>
		/// Gets the image for an image report item, with the same caching rule as the area
		/// overload.
		/// </summary>
		ImageInfo GetImageData(IImage image, bool useCache);

		/// <summary>
		/// Gets the key identifying the image shown by a layout area.
		/// </summary>
		string GetImageKey(ILayoutArea area);

		/// <summary>
		/// Gets the key identifying the image of an image report item.
		/// </summary>
		string GetImageKey(IImage image);

	    /// <summary>
	    /// Gets the key identifying the image referenced by a style.
	    /// </summary>
	    string GetImageKey(IStyle style);

		/// <summary>
		/// Gets the image referenced by a style, with the same caching rule as the other overloads.
		/// </summary>
		ImageInfo GetImageData(IStyle style, bool useCache);

	}
}
