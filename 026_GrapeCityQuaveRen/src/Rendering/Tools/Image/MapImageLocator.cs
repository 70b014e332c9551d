using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Image;
using ImageSource = GrapeCity.QuaveRen.PageReportModel.ImageSource;


namespace GrapeCity.QuaveRen.Rendering.Tools.Image
{
	/// <summary>
	///  Use the MapImageLocator in an image map creation extension to get image data such as the image's
	///  format and pixel height based on a specified <see cref="ImageSource"/>
	/// </summary>
	public class MapImageLocator : IMapImageLocator
	{
		private readonly IImageLocatorService _service;


		/// <summary>
		/// Constructs a <see cref="MapImageLocator"/> class.
		/// </summary>
		/// <param name="service">Image location service.</param>
		public MapImageLocator(IImageLocatorService service)
		{
			// Not checked for null. A null service only fails when GetImageInfo is first called.
			_service = service;
		}

		/// <summary>
		/// Constructs a <see cref="MapImageLocator"/> class.
		/// </summary>
		/// <param name="resourceLocator">An object used to load external resources.</param>
		///  <param name="imageConverterService">An object that converts images from one format to another</param>
		/// <param name="report">Page report model</param>
		public MapImageLocator(ResourceLocator resourceLocator, IImageConverterService imageConverterService, Report report)
		{
			// Builds the service from the given resources, so this locator resolves images against
			// that report.
			_service = new ImageLocatorService(resourceLocator, imageConverterService, report);
		}


		/// <inheritdoc />
		public ImageInfo GetImageInfo(ImageSource imageSource, string mimeType, object value)
		{
			// The arguments are wrapped in a MemoryImage so the service can treat them like an
			// image item. The boolean is always false from this class.
			return _service.GetImageData(new MemoryImage { Source = imageSource, MimeType = mimeType, Value = value },
				false);
		}
	}
}
