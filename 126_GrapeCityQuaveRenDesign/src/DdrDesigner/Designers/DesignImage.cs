/*
 * Turns an image stream or file into a designer image that knows its size in document units, where
 * PrimitivesExtensions.Inch units make one inch, and can draw itself onto a GDI+ Graphics.
 * FromStream picks the kind from the MIME type or the bytes: SVG data is rasterized once to PNG,
 * metafiles and bitmaps are kept as GDI+ images, and data that fails to decode yields the shared
 * Empty image. Callers then use Draw, DrawUnscaled or FillBackground. When image attributes are
 * given, SVG and metafile drawing go through DrawWithOpacity, which renders to a temporary bitmap
 * and draws that with the attributes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal abstract class DesignImage : IDisposable
	{
		protected DesignImage() { }

		/// <summary>
		/// Set only by FromStream, after the concrete image is built; Empty and instances made by
		/// Copy keep string.Empty.
		/// </summary>
		public string MimeType { get; private set; } = string.Empty;
		public abstract SizeF Size { get; }
		public abstract void Dispose();
		public abstract void Draw(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF source = default, ImageAttributes imageAttributes = null);

		public abstract void DrawUnscaled(Graphics graphics, ITextMetricsProvider metricsProvider, int x, int y);

		public abstract DesignImage Copy();

		public static DesignImage FromStream(Stream stream, string mimeType, IFontsFactory fontsFactory)
		{
			// The helper may replace the caller's MIME type; when it comes back empty, the bytes
			// are tried as GDI+ first and as SVG second.
			mimeType = ImageMimeTypeHelper.GetMimeType(stream, mimeType);

			DesignImage image = null;
			if (mimeType == "image/svg+xml")
			{
				image = new SvgDesignImage(stream, fontsFactory);
			}
			else if (string.IsNullOrEmpty(mimeType))
			{
				// The bytes are buffered so that a failed GDI+ decode can be retried as SVG from
				// the start of the data. An exception from that SVG retry is not caught and
				// reaches the caller.
				var ms = new MemoryStream();
				stream.CopyTo(ms);
				byte[] bts = ms.ToArray();
				ms.Dispose();
				try
				{
					var targetImage = ImageUtils.FixRotation(Image.FromStream(new MemoryStream(bts)));

					if (targetImage is Metafile metafile)
						image = new DesignMetafileImage(metafile);
					else
						image = new DesignBitmapImage(targetImage);
				}
				catch
				{
					image = new SvgDesignImage(new MemoryStream(bts), fontsFactory);
				}
			}
			else
			{
				try
				{
					var targetImage = ImageUtils.FixRotation(Image.FromStream(stream));

					if (targetImage is Metafile metafile)
						image = new DesignMetafileImage(metafile);
					else
						image = new DesignBitmapImage(targetImage);
				}
				catch
				{
					// Returns before MimeType is assigned, so the shared Empty instance never
					// takes a caller's MIME type.
					return Empty;
				}
			}

			image.MimeType = mimeType;
			return image;
		}

		public static DesignImage FromFile(string fileName, string mimeType, IFontsFactory fontsFactory)
		{
			if (!File.Exists(fileName))
			{
				// The missing file is reported by its full path, so a relative name shows where it
				// was looked for.
				fileName = Path.GetFullPath(fileName);
				throw new FileNotFoundException(fileName);
			}

			using (Stream stream = File.OpenRead(fileName))
				return FromStream(stream, mimeType, fontsFactory);
		}

		public static DesignImage Empty => EmptyImage.Instance;

		/// <summary>
		/// Has zero size and draws nothing. Dispose has no effect, and Copy returns the same
		/// singleton.
		/// </summary>
		private class EmptyImage : DesignImage
		{
			public static readonly EmptyImage Instance = new EmptyImage();

			private EmptyImage()
			{
			}

			public override SizeF Size => SizeF.Empty;

			public override void Dispose()
			{
			}

			public override void Draw(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF source = default, ImageAttributes imageAttributes = null)
			{
			}

			public override void DrawUnscaled(Graphics graphics, ITextMetricsProvider metricsProvider, int x, int y)
			{
			}

			public override DesignImage Copy() => Instance;
		}

		public void FillBackground(Graphics graphics, ITextMetricsProvider metricsProvider, BackgroundRepeat repeatOption, Rectangle backgroundBounds)
		{
			if (graphics == null)
				return;

			// Converts the pixel bounds into document units using the device DPI, so they match
			// Size and the Draw target.
			float maxW = backgroundBounds.Width / graphics.DpiX * PrimitivesExtensions.Inch;
			float maxX = backgroundBounds.Left / graphics.DpiX * PrimitivesExtensions.Inch;
			float maxH = backgroundBounds.Height / graphics.DpiY * PrimitivesExtensions.Inch;
			float maxY = backgroundBounds.Top / graphics.DpiY * PrimitivesExtensions.Inch;

			// An image with no size, such as Empty, is stretched over the whole bounds as a single
			// tile.
			float w = Size.Width > 0 ? Size.Width : maxW;
			float h = Size.Height > 0 ? Size.Height : maxH;

			int ny = 1;
			if ((repeatOption == BackgroundRepeat.Repeat) || (repeatOption == BackgroundRepeat.RepeatY))
			{
				// The tile count is rounded up so the last row covers any remainder. Example: maxH
				// 1000 and h 300 give 3, and 900 < 1000 raises it to 4.
				ny = (int)(maxH / h);
				if (ny * h < maxH)
					ny++;
			}
			int nx = 1;
			if ((repeatOption == BackgroundRepeat.Repeat) || (repeatOption == BackgroundRepeat.RepeatX))
			{
				nx = (int)(maxW / w);
				if (nx * w < maxW)
					nx++;
			}

			for (int j = 0; j < ny; j++)
			{
				for (int i = 0; i < nx; i++)
				{
					float x = maxX + i * w;
					float y = maxY + j * h;

					// A negative dw or dh is how far this tile overhangs the bounds. In the
					// example above, the fourth row has dh = 1000 − 1200 = −200.
					float dw = maxW + maxX - (x + w);
					float dh = maxH + maxY - (y + h);
					if (dw >= 0 && dh >= 0)
						Draw(graphics, metricsProvider, new RectangleF(x, y, w, h));
					else
					{
						// An overhanging tile is cropped from the image's top-left corner instead
						// of being squeezed, so 300 − 200 leaves a 100-unit strip drawn at natural
						// scale.
						float sw = dw < 0 ? Size.Width + dw : Size.Width;
						float sh = dh < 0 ? Size.Height + dh : Size.Height;
						Draw(graphics, metricsProvider, new RectangleF(x, y, sw, sh), new RectangleF(0, 0, sw, sh));
					}
				}
			}
		}

		internal class SvgDesignImage : DesignImage
		{
			private readonly Stream _stream;
			private readonly IFontsFactory _fontsFactory;
			private readonly SizeF _size;
			private const string LicenseKey = "YOUR_LICENSE_KEY";

			static SvgDesignImage()
			{
				// Registers the default designer size for SVG components, but only when a culture
				// service is available.
				var culture = (GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService);
				culture?.AddPreferableComponentSize(typeof(SvgDesignImage),
					new DesignSize(culture.SvgImageDefaultWidth, culture.SvgImageDefaultHeight));
			}

			/// <summary>
			/// Used by Copy. The copy shares the same PNG stream, which is never closed, because
			/// Dispose does nothing.
			/// </summary>
			private SvgDesignImage(Stream stream, IFontsFactory fontsFactory, SizeF size)
			{

				_stream = stream;
				_fontsFactory = fontsFactory;
				_size = size;

			}

			public SvgDesignImage(Stream stream, IFontsFactory fontsFactory)
			{
				//We wrap the stream into another stream because GcSvgDocument.FromStream closes the original stream
				using (GrapeCity.Documents.Svg.GcSvgDocument gc = GrapeCity.Documents.Svg.GcSvgDocument.FromStream(stream.MakeUndisposable()))
				{
					stream.Position = 0;
					//_fontsFactory injects fonts that QuaveRen uses to rendering and preview at the designer.
					if (fontsFactory is IGlobalFontsProvider && ((IGlobalFontsProvider)fontsFactory).GetFonts() is { } fonts && fonts.Count > 0)
					{
						// Restricts font lookup to the provider's fonts, but only when a non-empty
						// collection is returned. Otherwise the SVG library's default lookup
						// applies.
						gc.FontCollection = fonts;
						gc.FontFallbackScope = FontFallbackScope.FontCollectionOnly;
						gc.RestrictedFontLookup = true;
					}
					_size = gc.Measure(PointF.Empty, PrimitivesExtensions.Inch).Size;

					// Rasterizes at 96 DPI doubled. Example: an SVG measured at one inch (Inch
					// units) becomes 192 pixels wide.
					using (var image = new Documents.Imaging.GcBitmap((int)(_size.Width * 96f * 2f / PrimitivesExtensions.Inch), (int)(_size.Height * 96f * 2f / PrimitivesExtensions.Inch), true, 96f, 96f))
					{
						image.ApplyLicenseKey(LicenseKey);
						using (var graph = image.CreateGraphics(Color.Transparent))
						{
							graph.DrawSvg(gc, new RectangleF(0, 0, image.Width, image.Height), 100 / 100f);
							var ms = new MemoryStream();
							image.SaveAsPng(ms);
							ms.Position = 0;
							_stream = ms.MakeUndisposable();
						}
					}
				}

			}

			public override SizeF Size => _size;

			public override void Draw(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF source = default, ImageAttributes attributes = null)
			{
				DrawWithOpacity(graphics, metricsProvider, target, source, attributes, DrawInternal);
			}

			public override void DrawUnscaled(Graphics graphics, ITextMetricsProvider metricsProvider, int x, int y)
			{
				// image size in twips
				Draw(graphics, metricsProvider, new RectangleF(x, y, Size.Width, Size.Height));
			}

			private void DrawInternal(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF sourceRect)
			{
				var state = graphics.Save();
				var configuration = GlobalServices.Instance.EnsureConfigurationManager(null);
				var canvas = GraphicsCanvasFactory.Create(LineDrawer.TwipsUnit(graphics), _fontsFactory ?? DefaultFontsFactory.Instance, new GraphicsCanvasFactory.CanvasSettings() { LineBreaking = configuration.GetLineBreaking() });
				// With no source rectangle, the whole measured SVG is the source. The check that
				// follows only fails when the measured size is itself empty.
				if (sourceRect.IsEmpty) sourceRect = new RectangleF(PointF.Empty, _size);
				if (!sourceRect.IsEmpty)
				{
					// The canvas transform maps sourceRect onto target. Target is then rewritten
					// as the source-sized rectangle at the origin, so the full image drawn at
					// _size is clipped down to the requested part.
					canvas.Transform = canvas.Transform
						.Translate(-sourceRect.Left, -sourceRect.Top)
						.Translate(target.Left, target.Top)
						.Scale(target.Width / sourceRect.Width, target.Height / sourceRect.Height);
					target = new RectangleF(0, 0, sourceRect.Width, sourceRect.Height);
				}
				graphics.IntersectClip(target);
				using (var canvasImage = canvas.CreateImage(new ImageInfo(_stream, "image/png")))
					canvas.DrawImage(canvasImage, target.X, target.Y, _size.Width, _size.Height, 100f);
				// Rewinds the shared PNG stream so the next draw, or a copy, can read it again.
				_stream.Position = 0;
				graphics.Restore(state);
			}

			public override void Dispose()
			{
			}

			public override DesignImage Copy() => new SvgDesignImage(_stream, _fontsFactory, _size);
		}

		internal abstract class DesignRasterImage : DesignImage
		{
			/// <summary>
			/// Owned by this instance. Dispose releases it, and Copy clones it so that each copy
			/// owns its own image.
			/// </summary>
			internal readonly Image Image;

			protected DesignRasterImage(Image image)
			{
				Image = image;
			}

			public override void DrawUnscaled(Graphics graphics, ITextMetricsProvider metricsProvider, int x, int y)
			{
				// Draws at the image's own pixel size, with no conversion from document units.
				graphics.DrawImageUnscaled(Image, x, y);
			}
		}

		private class DesignBitmapImage : DesignRasterImage
		{
			public DesignBitmapImage(Image image) : base(image)
			{
			}

			/// <summary>
			/// Pixels are converted through the image's own DPI. Example: 300 px at 150 DPI gives 2
			/// × Inch.
			/// </summary>
			public override SizeF Size => new SizeF(Image.Width * PrimitivesExtensions.Inch / Image.HorizontalResolution, Image.Height * PrimitivesExtensions.Inch / Image.VerticalResolution);

			public override void Draw(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF source = new RectangleF(), ImageAttributes imageAttributes = null)
			{
				// The target is scaled to device pixels and the source to image pixels. This class
				// applies imageAttributes directly instead of using DrawWithOpacity.
				var rdest = target.Scale(graphics.DpiX / PrimitivesExtensions.Inch, graphics.DpiY / PrimitivesExtensions.Inch);
				var rsrc = source.Scale(Image.HorizontalResolution / PrimitivesExtensions.Inch, Image.VerticalResolution / PrimitivesExtensions.Inch);
				// Skips targets of one device pixel or less.
				if (rdest.Width <= 1 || rdest.Height <= 1)
					return;
				if (source.IsEmpty)
					rsrc = new RectangleF(0, 0, Image.Size.Width, Image.Size.Height);
				graphics.DrawImage(Image, rdest.ToRectangle(), rsrc.Left, rsrc.Top, rsrc.Width, rsrc.Height, GraphicsUnit.Pixel, imageAttributes);
			}

			public override void Dispose()
			{
				Image.Dispose();
			}

			public override DesignImage Copy() => new DesignBitmapImage(Image.Clone() as Bitmap);
		}

		private class DesignMetafileImage : DesignRasterImage
		{
			public DesignMetafileImage(Metafile image) : base(image)
			{
			}

			public override SizeF Size => new SizeF(Image.Width * PrimitivesExtensions.Inch / Image.HorizontalResolution, Image.Height * PrimitivesExtensions.Inch / Image.VerticalResolution);

			public override void Draw(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF source = default, ImageAttributes attributes = null)
			{
				DrawWithOpacity(graphics, metricsProvider, target, source, attributes, DrawInternal);
			}

			private void DrawInternal(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF sourceRect)
			{
				// Both rectangles are first converted at the device DPI. The source is then
				// rescaled by the image-to-device DPI ratio, so it ends up in the metafile's own
				// pixels.
				var rdest = target.FromTwipsToPx(graphics.DpiX, graphics.DpiY);
				var rsrc = sourceRect.FromTwipsToPx(graphics.DpiX, graphics.DpiY);
				if (rdest.Width <= 1 || rdest.Height <= 1) return;
				if (rsrc.IsEmpty)
					rsrc = new RectangleF(0, 0, Image.Size.Width, Image.Size.Height);
				rsrc = rsrc.Scale(Image.HorizontalResolution / graphics.DpiX, Image.VerticalResolution / graphics.DpiY);
				// When the source covers the whole metafile within one pixel, the simpler overload
				// is used, which draws the full image into the target.
				if (Math.Abs(rsrc.Width - Image.Width) <= 1 && Math.Abs(rsrc.Height - Image.Height) <= 1)
					graphics.DrawImage(Image, rdest.ToRectangle());
				else
					graphics.DrawImage(Image, rdest.ToRectangle(), rsrc.Left, rsrc.Top, rsrc.Width, rsrc.Height, GraphicsUnit.Pixel);
			}

			public override void Dispose()
			{
				Image.Dispose();
			}

			public override DesignImage Copy() => new DesignMetafileImage(Image.Clone() as Metafile);
		}

		private static void DrawWithOpacity(Graphics graphics, ITextMetricsProvider metricsProvider, RectangleF target, RectangleF sourceRect, ImageAttributes imageAttributes, Action<Graphics, ITextMetricsProvider, RectangleF, RectangleF> draw)
		{
			if (imageAttributes == null)
			{
				draw(graphics, metricsProvider, target, sourceRect);
				return;
			}
			// The temporary bitmap is sized to the target in device pixels. Draw renders into it
			// at the origin, and the result is drawn once with the attributes, for example a color
			// matrix for opacity.
			var dest = target.FromTwipsToPx(graphics.DpiX, graphics.DpiY);
			using (var image = new Bitmap((int)dest.Width, (int)dest.Height))
			{
				using (var g = Graphics.FromImage(image))
				{
					draw(g, metricsProvider, new RectangleF(0, 0, target.Width, target.Height), sourceRect);
					graphics.DrawImage(image, dest.ToRectangle(), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
				}
			}
		}
	}
}
