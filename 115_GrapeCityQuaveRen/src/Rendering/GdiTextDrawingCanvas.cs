/*
 * Draws text onto a GDI+ Graphics by rasterising it off-screen. DrawString scales the layout
 * rectangle by 1/(GetTwipsInUnit()·PageScale) and works out how many device pixels it covers under
 * the current transform. It then renders the string into a transparent bitmap of that size through
 * a GraphicsCanvas over a GcBitmap, and draws the bitmap back into the rectangle. On Windows the
 * GcBitmap writes directly into a locked GDI+ bitmap's pixels; on other platforms it renders its
 * own bitmap and passes it over as PNG through a memory stream. The Graphics' interpolation and
 * pixel-offset modes are changed only around the image draw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <inheritdoc />
	internal class GdiTextDrawingCanvas : ITextDrawingCanvas
	{
		/// <summary>
		/// The count of twips per inch.
		/// </summary>
		private const int TwipsPerInch = 1440;

		/// <summary>
		/// The graphics object to which the canvas is bound.
		/// </summary>
		private readonly Graphics _graphics;

		/// <summary>
		/// The scale.
		/// </summary>
		private readonly float _scale;

		/// <summary>
		/// The fonts factory.
		/// </summary>
		private readonly IFontsFactory _fontsFactory;

		/// <summary>
		/// The line breaking algorithm.
		/// </summary>
		private readonly LineBreakingAlgorithm _lineBreaking;

		/// <summary>
		/// License key.
		/// </summary>
		internal const string LicenseKey = @"YOUR-LICENSE-KEY";

		/// <summary>
		/// This is true only on the Win32NT platform, and it selects which bitmap path DrawString
		/// uses.
		/// </summary>
		private static readonly bool IsWindows;

		static GdiTextDrawingCanvas()
		{
			IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GdiTextDrawingCanvas"/> class.
		/// </summary>
		public GdiTextDrawingCanvas(Graphics graphics, IFontsFactory fontsFactory,
			LineBreakingAlgorithm lineBreaking)
		{
			_graphics = graphics;
			_fontsFactory = fontsFactory;
			_lineBreaking = lineBreaking;
			// The scale is captured once here, so it reflects the Graphics' PageScale at
			// construction time.
			_scale = 1 / (graphics.GetTwipsInUnit() * graphics.PageScale);
		}

		/// <inheritdoc />
		public void DrawString(string value, FontInfo font, Color foreColor, RectangleF rect, StringFormatEx format)
		{
			rect = new RectangleF(rect.X * _scale, rect.Y * _scale, rect.Width * _scale, rect.Height * _scale);

			// Skips the work when there is a non-empty clip that the rectangle misses.
			if (!_graphics.ClipBounds.IsEmpty && !_graphics.ClipBounds.IntersectsWith(rect))
				return;

			// Returns the Euclidean length and skips the square root when either part is zero;
			// (3,4) gives 5.
			Func<float, float, float> vectorLength = (elem1, elem2) =>
				elem1 == 0 && elem2 == 0
					? 0
					: elem1 == 0
						? (elem2 > 0 ? elem2 : -elem2)
						: elem2 == 0
							? (elem1 > 0 ? elem1 : -elem1)
							: (float)Math.Sqrt(elem1 * elem1 + elem2 * elem2);

			// elems is the first two rows of the "base units to graphics page units" matrix.
			float[] elems = _graphics.Transform.Elements;

			// Gives the transform's scale along each axis. For a 90° turn with scale 2 the
			// elements are [0,2,-2,0], so scaleX is the length of (0,-2), which is 2.
			var scaleX = vectorLength(elems[0], elems[2]);
			var scaleY = vectorLength(elems[1], elems[3]);

			var gScale = _graphics.GetTwipsInUnit() * _graphics.PageScale;

			// Pixels are page units × transform scale × gScale, divided by 1440 and multiplied by
			// DPI. At scale 1 and 96 DPI, a width whose rect.Width·gScale is 1440 gives 96 pixels.
			var bitmapWidth = (rect.Width * (scaleX) * gScale) / (TwipsPerInch)
				* _graphics.DpiX;
			var bitmapHeight = (rect.Height * (scaleY) * gScale) / (TwipsPerInch)
				* _graphics.DpiY;
			// Text covering less than half a pixel in either direction is not drawn.
			if (bitmapHeight < 0.5 || bitmapWidth < 0.5)
				return;

			// Pads the bitmap width by ceil(scaleX) pixels, and by at least one.
			bitmapWidth +=
					Math.Max(1, (int)Math.Ceiling(scaleX));

			var bitmapWidthInt = (int)Math.Ceiling(bitmapWidth);
			var bitmapHeightInt = (int)Math.Ceiling(bitmapHeight);

			var textImage = IsWindows
				? RenderWindowsBitmap(value, font, foreColor, rect, format, scaleX, scaleY, bitmapWidthInt, bitmapHeightInt, gScale)
				: RenderLinuxBitmap(value, font, foreColor, rect, format, scaleX, scaleY, bitmapWidthInt, bitmapHeightInt, gScale);

			var prevInterpolationMode = _graphics.PixelOffsetMode;
			var prevPixelOffsetMode = _graphics.InterpolationMode;

			try
			{
				// Counts as rotated only when M11 and M12 are both non-zero, so pure scaling and
				// exact 90° turns use NearestNeighbor.
				var hasRotation = Math.Abs(_graphics.Transform.Elements[0] * _graphics.Transform.Elements[1]) > 1E-06;

				_graphics.InterpolationMode = hasRotation ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic : System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				_graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

				// Inverts the pixel calculation, so the whole bitmap, padding included, maps back
				// into page units at the rectangle's origin.
				var imageRect = new RectangleF(new PointF(rect.X, rect.Y),
					new SizeF(textImage.Width * TwipsPerInch / (_graphics.DpiX * scaleX * gScale),
						textImage.Height * TwipsPerInch / (_graphics.DpiY * scaleY * gScale)));

				_graphics.DrawImage(textImage, imageRect);
			}
			finally
			{
				// Restores each mode to the value saved before the try, even if DrawImage throws.
				_graphics.PixelOffsetMode = prevInterpolationMode;
				_graphics.InterpolationMode = prevPixelOffsetMode;
				textImage.Dispose();
			}
		}

		private System.Drawing.Image RenderWindowsBitmap(string value, FontInfo font, Color foreColor, RectangleF rect, StringFormatEx format, float scaleX, float scaleY, int bitmapWidth, int bitmapHeight, float gScale)
		{
			// Sets the bitmap resolution to the device DPI times the transform scale, so the text
			// is drawn at device pixel density.
			Bitmap textImage = new Bitmap(bitmapWidth, bitmapHeight, PixelFormat.Format32bppArgb);
			try
			{
				//Transparent bitmap is required for the correct text drawing
				textImage.SetResolution(_graphics.DpiX * scaleX, _graphics.DpiY * scaleY);
				using (Graphics textImageGraphics = Graphics.FromImage(textImage))
				{
					textImageGraphics.Clear(Color.Transparent);
				}

				// Locking the bits lets GcBitmap wrap the raw Scan0 buffer and draw straight into
				// the GDI+ bitmap; UnlockBits in the finally must run before the bitmap is used.
				var data = textImage.LockBits(new Rectangle(0, 0, bitmapWidth, bitmapHeight),
					ImageLockMode.WriteOnly,
					PixelFormat.Format32bppArgb);

				try
				{
					using (var gcBitmap = new GcBitmap(data.Scan0, bitmapWidth, bitmapHeight, false, false,
						_graphics.DpiX * scaleX, _graphics.DpiY * scaleY))
					{
						gcBitmap.ApplyLicenseKey(LicenseKey);
						using (var bitmapGraphics = gcBitmap.CreateGraphics(Color.Transparent))
						{
							IDrawingCanvas testDrawingCanvas = new GraphicsCanvas(bitmapGraphics, _fontsFactory, new GraphicsCanvas.CanvasSettings{LineBreaking = _lineBreaking});

							using (var brush = testDrawingCanvas.CreateSolidBrush(foreColor))
							{
								// The layout rectangle sits at the origin, sized by the same
								// rect·gScale product that the pixel size came from.
								testDrawingCanvas.DrawString(value, font, brush,
									new RectangleF(0, 0, rect.Width * gScale, rect.Height * gScale), format);
							}
						}
					}
				}
				finally
				{
					textImage.UnlockBits(data);
				}
			}
			catch
			{
				textImage.Dispose();
				throw;
			}

			return textImage;
		}

		private System.Drawing.Image RenderLinuxBitmap(string value, FontInfo font, Color foreColor, RectangleF rect, StringFormatEx format, float scaleX, float scaleY, int bitmapWidth, int bitmapHeight, float gScale)
		{
			using (var gcBitmap = new GcBitmap(bitmapWidth, bitmapHeight, false,
				_graphics.DpiX * scaleX, _graphics.DpiY * scaleY, false))
			{
				gcBitmap.ApplyLicenseKey(LicenseKey);
				using (var bitmapGraphics = gcBitmap.CreateGraphics(Color.Transparent))
				{
					bitmapGraphics.Renderer.Aliased = true;
					IDrawingCanvas testDrawingCanvas = new GraphicsCanvas(bitmapGraphics, _fontsFactory,
						new GraphicsCanvas.CanvasSettings { LineBreaking = _lineBreaking });
					//Transparent bitmap is required for the correct text drawing
					bitmapGraphics.FillRectangle(new Rectangle(0, 0, bitmapWidth, bitmapHeight), Color.Transparent);
					using (var brush = testDrawingCanvas.CreateSolidBrush(foreColor))
					{
						testDrawingCanvas.DrawString(value, font, brush,
							new RectangleF(0, 0, rect.Width * gScale, rect.Height * gScale), format);
					}
				}

				// Position is reset so FromStream reads from the start; the stream stays open
				// because an Image created from a stream reads from it for its lifetime.
				var stream = new MemoryStream();
				gcBitmap.SaveAsPng(stream);
				stream.Position = 0;
				return System.Drawing.Image.FromStream(stream);
			}
		}
	}
}
