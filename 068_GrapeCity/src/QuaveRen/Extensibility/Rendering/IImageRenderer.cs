using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Specifies the image rendering service.
	/// </summary>
	/// <remarks>IImageRenderer service must support several image formats like BMP, PNG, TIFF, JPEG.</remarks>
	public interface IImageRenderer : IRenderer
	{
		/// <summary>
		/// Renders the layout area as raster or metafile image.
		/// </summary>
		/// <param name="layoutArea">Layout area with content for rendering.</param>
		/// <param name="mimeType">Name of mime-type to use for rendering this image.</param>
		/// <param name="dpi">Pixel resolution of raster or metafile surface for rendering.</param>
		/// <returns>Image object with raster image.</returns>
		ImageInfo Render(ILayoutArea layoutArea, string mimeType, SizeF dpi);

		/// <summary>
		/// Renders the layout area as raster or metafile image.
		/// </summary>
		/// <param name="layoutArea">Layout area with content for rendering.</param>
		/// <param name="mimeType">Name of mime-type to use for rendering this image.</param>
		/// <param name="dpi">Pixel resolution of raster or metafile surface for rendering.</param>
		/// <returns>Image object with raster image.</returns>
		ImageInfo RenderBackground(ILayoutArea layoutArea, string mimeType, SizeF dpi); 
	}
}
