/*
 * Describes the image drawn for a map marker. The transparent color and resize mode are set at
 * construction, while the image itself is fetched through the supplied locator only on the first
 * read of Image and kept for later reads.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Tools;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapMarkerImage : IMapMarkerImage
	{
		private readonly Lazy<ImageInfo> _image;
		public MapMarkerImage(IMapImageLocator imageLocator, ImageSource source, string mimeType, object value, string transparentColor, MapImageResizeMode resizeMode)
		{
			// Checked here because the locator is otherwise used only inside the deferred lambda,
			// where a null would surface later.
			if (imageLocator == null)
			{
				throw new ArgumentNullException(nameof(imageLocator));
			}

			TransparentColor = ColorExtension.ToColor(transparentColor);
			_image = new Lazy<ImageInfo>(() => CreateImage(imageLocator, source, mimeType, value));
			ResizeMode = resizeMode;
		}

		public ImageInfo Image => _image.Value;
		public System.Drawing.Color TransparentColor { get; }
		public MapImageResizeMode ResizeMode { get; private set; }

		private static ImageInfo CreateImage(IMapImageLocator locator, ImageSource source, string mimeType, object value)
		{
			var info = locator.GetImageInfo(source, mimeType, value);
			// A null result and a result without a stream both become null, so callers need only
			// one null check before using Stream.
			return info == null || info.Stream == null ? null : info;
		}
	}
}
