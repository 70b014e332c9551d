using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Locates images by their source.
	/// </summary>
	public interface IImageLocator
	{
		/// <summary>
		/// Gets the image for the specified source and value.
		/// </summary>
		/// <param name="imageSource">Source of the image.</param>
		/// <param name="mimeType">MIME type of the image.</param>
		/// <param name="value">Image value.</param>
		/// <returns>Located image.</returns>
		Image GetImage(ImageSource imageSource, string mimeType, object value);
	}
}
