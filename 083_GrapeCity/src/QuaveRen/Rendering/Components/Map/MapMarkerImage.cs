/*
 * Loads a map marker image on first access, turns it into a bitmap and makes the chosen color
 * transparent. The resize mode is kept as given.
 */
using System;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using DrawingImage = System.Drawing.Image;
using DrawingBitmap = System.Drawing.Bitmap;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapMarkerImage : IMapMarkerImage
	{
		private readonly Lazy<DrawingImage> _image;

		public MapMarkerImage(IImageLocator imageLocator, ImageSource source, string mimeType, object value, string transparentColor, MapImageResizeMode resizeMode)
		{
			if (imageLocator == null)
				throw new ArgumentNullException(nameof(imageLocator));

			// The string-to-color conversion is inside the lambda, so it also waits until the
			// image is first read.
			_image = Lazy.Expr(() => CreateImage(imageLocator, source, mimeType, value, transparentColor.ToColor()));
			ResizeMode = resizeMode;
		}

		public DrawingImage Image => _image.Value;
		public MapImageResizeMode ResizeMode { get; private set; }

		private static DrawingImage CreateImage(IImageLocator locator, ImageSource source, string mimeType, object value, ColorEx transparentColor)
		{
			DrawingImage image = locator.GetImage(source, mimeType, value);

			// A failed load logs a warning and leaves Image null instead of throwing.
			if (image == null)
			{
				DiagContext.Render.TraceWarning("Image for map marker was not loaded.");
				return null;
			}

			// Bitmaps are used as they are; any other image is copied into a new bitmap and the
			// original is disposed.
			if (!(image is DrawingBitmap bmp))
			{
				bmp = new DrawingBitmap(image);
				image.Dispose();
			}

			var color = transparentColor.ToColor();
			bmp.MakeTransparent(color);
			return bmp;
		}
	}
}
