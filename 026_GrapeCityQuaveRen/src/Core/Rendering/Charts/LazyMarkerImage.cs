/*
 * Wraps a map marker image whose data is fetched through an image locator only when Image is first
 * read, while the transparent color is converted at construction and the resize mode is stored as
 * given.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Tools;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{/// <summary>
	/// represents IMapMarkerImage
	/// </summary>
	internal sealed class LazyMarkerImage : IMapMarkerImage
	{
		private readonly Lazy<ImageInfo> _image;
		private readonly Color _transparentColor;
		public LazyMarkerImage(
			IMapImageLocator imageLocator,
			ImageSource source,
			string mimeType,
			object value,
			string transparentColor,
			MapImageResizeMode resizeMode)
		{
			if (imageLocator == null)
				throw new ArgumentNullException(nameof(imageLocator));
			_transparentColor = transparentColor.ToColor();
			_image = new Lazy<ImageInfo>(() =>

			{
				var info = imageLocator.GetImageInfo(source, mimeType, value);
				// A missing result, or a result without a stream, is reported as a trace warning
				// and turned into null; Lazy caches that null, so the lookup and the warning
				// happen once per instance.
				if (info == null || info.Stream == null)
				{
					System.Diagnostics.Trace.TraceWarning("Image for map marker was not loaded.");
					return null;
				}
				return info;
			});
			ResizeMode = resizeMode;
		}

		public ImageInfo Image => _image.Value;
		public Color TransparentColor => _transparentColor;
		public MapImageResizeMode ResizeMode { get; private set; }
	}
}
