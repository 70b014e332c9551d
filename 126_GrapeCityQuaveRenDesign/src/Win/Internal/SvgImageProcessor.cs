/*
 * Resizes and rasterizes SVG images held in memory streams with the GcImaging and GcSvg libraries.
 * ConvertToPng draws an SVG onto a transparent bitmap of the given size and returns it as PNG.
 * ApplyImageSizingToSvg redraws an SVG onto a new SVG canvas the size of a target rectangle. Its
 * overload first divides the target by a scaling factor; when clipping, CalculateAlignmentViewBox
 * shifts the view box. Both methods rewind the input stream and return a new stream positioned at
 * 0.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class SvgImageProcessor
	{
		private const float DefaultResolution = 96;
		private const string LicenseKey = "YOUR_LICENSE_KEY";
		internal static MemoryStream ConvertToPng(MemoryStream svgStream, RectangleF rectangleSize)
		{
			//Moving the svgStream to the Initial Position
			svgStream.Position = 0;

			using (var document = GcSvgDocument.FromStream(svgStream))
			{
				// Width and height are truncated to int, so a width of 99.7 gives a 99-pixel
				// bitmap.
				using (var bitmap = new GcBitmap((int) rectangleSize.Width, (int) rectangleSize.Height, false, DefaultResolution, DefaultResolution))
				{
					bitmap.ApplyLicenseKey(LicenseKey);

					using (GcBitmapGraphics graphics = bitmap.CreateGraphics(Color.Transparent))
					{
						graphics.DrawSvg(document, new RectangleF(0, 0, rectangleSize.Width, rectangleSize.Height));
					}

					var stream = new MemoryStream();
					bitmap.SaveAsPng(stream);
					stream.Position = 0;
					return stream;
				}
			}
		}
		/// <summary>
		/// Apply Scale Factor to Image Container Size This is Required for SVG due to its XML based nature
		/// </summary>
		internal static RectangleF ApplyScaleFactorToTargetArea(RectangleF target, SizeF scalingFactor)
		{
			// A zero or negative factor returns the target unchanged, which avoids dividing by
			// zero. With a target of (10,20,200,100) and a factor of (2,2), the result is
			// (5,10,100,50).
			if (scalingFactor.Width <= 0f || scalingFactor.Height <= 0f)
				return target;

			return new RectangleF(
				target.X / scalingFactor.Width,
				target.Y / scalingFactor.Height,
				target.Width / scalingFactor.Width,
				target.Height / scalingFactor.Height);
		}
		internal static MemoryStream ApplyImageSizingToSvg(MemoryStream stream, RectangleF target, PictureAlignment alignment, bool isClipped, bool resizable, SizeF scalingFactor)
		{
			target = ApplyScaleFactorToTargetArea(target, scalingFactor);
			return ApplyImageSizingToSvg(stream, target, alignment, isClipped, resizable);
		}
		internal static MemoryStream ApplyImageSizingToSvg(MemoryStream stream, RectangleF target, PictureAlignment alignment, bool isClipped, bool resizable)
		{
			// Null, unreadable or empty input is returned as is, and no new stream is created.
			if (stream == null || !stream.CanRead || stream.Length <= 0)
			{
				return stream;
			}

			stream.Position = 0;

			var applyImageSizingToSvg = new MemoryStream();

			using (var rootGraphics = new GcSvgGraphics(target.Width, target.Height))
			{
				using (var document = GcSvgDocument.FromStream(stream))
				{
					rootGraphics.ApplyLicenseKey(LicenseKey);
					if (resizable)
					{
						// Setting None lets the SVG stretch to fill destRect without keeping its
						// aspect ratio.
						document.RootSvg.PreserveAspectRatio = SvgPreserveAspectRatio.None;
					}

					RectangleF destRect;
					if (isClipped)
					{
						// When clipping, the view box keeps the SVG's natural measured size but
						// moves its origin for the alignment. Drawing at that size onto the
						// target-sized canvas then crops whatever falls outside.
						var sizeBeforeApplyingTransform = document.Measure(PointF.Empty, DefaultResolution);
						var viewBox = CalculateAlignmentViewBox(sizeBeforeApplyingTransform, target, alignment);
						document.RootSvg.ViewBox = new SvgViewBox(viewBox.X, viewBox.Y, sizeBeforeApplyingTransform.Width,
							sizeBeforeApplyingTransform.Height);
						destRect = new RectangleF(0f, 0f, sizeBeforeApplyingTransform.Width, sizeBeforeApplyingTransform.Height);
					}
					else
					{
						destRect = new RectangleF(0, 0, target.Width, target.Height);
					}

					rootGraphics.DrawSvg(document, destRect);
					rootGraphics.ToSvgDocument().Save(applyImageSizingToSvg);
					applyImageSizingToSvg.Position = 0;
				}
			}

			return applyImageSizingToSvg;
		}
		internal static RectangleF CalculateAlignmentViewBox(
			RectangleF sourceImageSize,
			RectangleF targetImageSize,
			PictureAlignment pictureAlignment)
		{
			var x = sourceImageSize.X;
			var y = sourceImageSize.Y;
			// Only x and y shift, while the width and height come from the target. For a 200x100
			// source and a 100x50 target, Center gives x = 100 - 50 = 50 and y = 50 - 25 = 25.
			// Alignments without a case keep the source origin.
			var w = targetImageSize.Width;
			var h = targetImageSize.Height;
			switch (pictureAlignment)
			{
				case PictureAlignment.BottomRight:
					x += sourceImageSize.Width - targetImageSize.Width;
					y += sourceImageSize.Height - targetImageSize.Height;
					break;
				case PictureAlignment.BottomLeft:
					y += sourceImageSize.Height - targetImageSize.Height;
					break;
				case PictureAlignment.TopRight:
					x += sourceImageSize.Width - targetImageSize.Width;
					break;
				case PictureAlignment.Center:
					var sourceCenterX = sourceImageSize.Width / 2;
					var sourceCenterY = sourceImageSize.Height / 2;

					x += sourceCenterX - targetImageSize.Width / 2;
					y += sourceCenterY - targetImageSize.Height / 2;
					break;
				default:
					break;
			}

			return new RectangleF(x, y, w, h);
		}
	}
}
