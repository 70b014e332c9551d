/*
 * Renders a layout area into an image through GDI+, either as PNG or, when EMF is requested and a
 * metafile can be created, as EMF. Render draws content and background, and RenderBackground draws
 * only the background. Both go through RenderInternal. RenderInternal sizes the image from the
 * area and the dpi, draws through a canvas translated to the area's origin, and saves the result.
 * If creating or exporting a metafile fails, the error goes to the console and the same path falls
 * back to a PNG bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GdiImageRenderer : IImageRenderer, IRenderer
	{

		private const int PixelsPerInch = 96; // Windows default size

		readonly IRenderersFactory _renderersFactory;
		readonly IFontsFactory _fonts;

		public GdiImageRenderer(IRenderersFactory renderersFactory, IFontsFactory fonts)
		{
            var dummy1 = typeof(Metafile).AssemblyQualifiedName;
            var dummy3 = typeof(Drawing.Gdi.GraphicsCanvasFactory).AssemblyQualifiedName;
			_renderersFactory = renderersFactory;
			// A null fonts factory falls back to the global font collection.
			_fonts = fonts ?? GlobalFonts.Fonts;
		}

		public ImageInfo Render(ILayoutArea layoutArea, string mimeType, SizeF dpi)
		{
			return RenderInternal(layoutArea, mimeType, dpi);
		}

		public ImageInfo RenderBackground(ILayoutArea layoutArea, string mimeType, SizeF dpi)
		{
			// Passing false for doContent leaves doBackground true and doBorders false, so only
			// the background is drawn.
			return RenderInternal(layoutArea, mimeType, dpi, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ImageInfo RenderInternal(
			ILayoutArea layoutArea, string mimeType, SizeF dpi,
			bool doContent = true, bool doBackground = true, bool doBorders = false)
		{


            // Non-positive dpi values fall back to 96 on each axis independently.
            dpi.Width = dpi.Width <= default(float) ? PixelsPerInch : dpi.Width;
            dpi.Height = dpi.Height <= default(float) ? PixelsPerInch : dpi.Height;

			// Layout sizes are divided by 1440 per inch. For example, a width of 2880 at 96 dpi
			// gives 2880 * 96 / 1440 = 192 pixels.
			var imageSize = new Size(
				(int)(layoutArea.Width * dpi.Width / 1440),
				(int)(layoutArea.Height * dpi.Height / 1440));

            if (imageSize.Width < 1 || imageSize.Height < 1)
            {
                // return empty image info as mono fails on generating images with size < 1px
                return new ImageInfo();
            }

            Image image = null;

            // The metafile is only attempted for the two EMF mime types; if creation throws, image
            // stays null and the bitmap below is used instead.
            if (mimeType == "image/emf" || mimeType == "image/x-emf")
			{
				try
				{
					image = CreateMetafile(imageSize);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
			}

			if (image == null)
			{
				image = new Bitmap(imageSize.Width, imageSize.Height);
                ((Bitmap)image).SetResolution(dpi.Width, dpi.Height);   // must be after image due to mono
            }

			var outputStream = new MemoryStream();

			try
			{

				using (Graphics gfx = Graphics.FromImage(image))
				{
					gfx.CompositingQuality = CompositingQuality.HighQuality;
					gfx.InterpolationMode = InterpolationMode.Bicubic;
					gfx.SmoothingMode = SmoothingMode.HighQuality;
					gfx.PixelOffsetMode = PixelOffsetMode.Half;
					gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

					gfx.Clear(Color.Transparent);

                    var lineBreaking = layoutArea.GetLineBreaking();
                    var canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(gfx, _fonts, new Drawing.Gdi.GraphicsCanvasFactory.CanvasSettings
                        // canvas size == image size, therefore we don't need to apply scale
                        { LineBreaking = lineBreaking, GraphicsUnit = GraphicsUnit.Point});
                    var metricsProvider = new TextMetricsProvider(_fonts, new TextMetricsProvider.TextSettings { LineBreaking = lineBreaking });


					// Shifting by the negative left and top maps the area's top-left corner to
					// pixel (0, 0) of the image.
					canvas.Transform = Drawing.MatrixEx.Translate(canvas.Transform, -layoutArea.Left, -layoutArea.Top);

					Rendering.GraphicalRenderer.Instance.Render(CreateRenderContext(canvas, metricsProvider, _renderersFactory, doContent, doBackground, doBorders), layoutArea);
                    (canvas as IDisposable)?.Dispose();
				}

				// If metafile export throws, execution falls through and the same image is saved
				// as PNG into the stream.
				if (mimeType == "image/emf" || mimeType == "image/x-emf")
				{
					try
					{
						return SaveMetafile(mimeType, image, outputStream);
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
					}
				}

				image.Save(outputStream, ImageFormat.Png);

				outputStream.Position = 0;

				return new ImageInfo(outputStream, "image/png");
			}
			finally
			{
				// The image is disposed on every path, while the output stream is handed over with
				// the returned ImageInfo.
				image?.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Image CreateMetafile(Size imageSize)
		{
			// The 1x1 bitmap only supplies a reference device context; the metafile frame is set
			// in pixels to the requested image size, and the HDC is released before the bitmap is
			// disposed.
			using (var bitmap = new Bitmap(1, 1))
			{
				using (Graphics refGraphics = Graphics.FromImage(bitmap))
				{
					var hDc = refGraphics.GetHdc();
					var refRect = new Rectangle(0, 0, imageSize.Width, imageSize.Height);
					Image image = new Metafile(hDc, refRect, MetafileFrameUnit.Pixel,
						EmfType.EmfPlusDual);
					refGraphics.ReleaseHdc(hDc);
					return image;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ImageInfo SaveMetafile(string mimeType, Image nonScaledImage, MemoryStream output)
		{
			IntPtr hEmf = ((Metafile)nonScaledImage).GetHenhmetafile();

			// The first call, made with a null buffer, returns the needed byte count; the second
			// call fills the buffer. If the second call returns 0, nothing is written and an empty
			// stream is still returned with the EMF mime type.
			var nSize = GetEnhMetaFileBits(hEmf.ToInt32(), 0, null);
			var data = new byte[nSize];
			var length = GetEnhMetaFileBits(hEmf.ToInt32(), nSize, data);

			if (length > 0)
			{
				output.Write(data, 0, nSize);
				output.Flush();
			}
			// Frees the enhanced metafile handle obtained from GetHenhmetafile.
			DeleteEnhMetaFile(hEmf.ToInt32());

			output.Position = 0;

			return new ImageInfo(output, mimeType);
		}

		[DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
		private static extern int GetEnhMetaFileBits(Int32 hemf, int cbBuffer, byte[] lpbBuffer);

		[DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile")]
		private static extern bool DeleteEnhMetaFile(Int32 hemf);


		/// <summary>
		/// Reports only the ExportMode feature as supported, with the printer export mode kind;
		/// every other feature comes back unsupported.
		/// </summary>
		private class DefaultTargetDevice : ITargetDevice
		{
			public DeviceCapabilities this[Features feature]
			{
				get
				{
					if (feature == Features.ExportMode)
						return new DeviceCapabilities(true, PageReportModel.TargetDeviceKind.PrinterExportMode);
                    return new DeviceCapabilities(false, default);
				}
			}
		}

		private static Drawing.GraphicsRenderContext CreateRenderContext(Drawing.IDrawingCanvas canvas, Drawing.ITextMetricsProvider metricsProvider,
			IRenderersFactory renderersFactory, bool doContent = true, bool doBackground = true, bool doBorders = false)
		{
			return new Drawing.GraphicsRenderContext(
				new DefaultTargetDevice(),
				canvas,
				metricsProvider,
				renderersFactory,
				null,
				null,
				doContent, doBackground, doBorders);
		}
	}
}
