/*
 * Renders a layout area into an in-memory image: an EMF metafile for the two EMF MIME types, or a
 * PNG bitmap for any other type. RenderImpl sizes the image from the area's twip dimensions and
 * the dpi. It then draws through GraphicalRenderer on a GDI canvas, using a context whose flags
 * choose content, background and borders. Finally it writes the image into a rewound MemoryStream
 * that ImageInfo carries. Render draws content and background, RenderBackground draws only the
 * background, and neither draws borders.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using Color = System.Drawing.Color;
using DrawingImage = System.Drawing.Image;
using DrawingBitmap = System.Drawing.Bitmap;
using DrawingImageFormat = System.Drawing.Imaging.ImageFormat;
using DrawingMetafile = System.Drawing.Imaging.Metafile;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingSize = System.Drawing.Size;
using DrawingGraphics = System.Drawing.Graphics;
using DrawingGraphicsUnit = System.Drawing.GraphicsUnit;
using DrawingMetafileFrameUnit = System.Drawing.Imaging.MetafileFrameUnit;
using DrawingEmfType = System.Drawing.Imaging.EmfType;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
  // we do use gdi32 GetEnhMetaFileBits for image serialization instead of Metafile.Save
  // because it produces correct emf-image for powerpoint and word format:
  // dotnet Save method produces separate header item that is just ignored by office programs and thus image is shifted towards left-top corner of an item it is placed into

  internal class ImageRenderer : IImageRenderer
  {
    private const int TwipsPerInch = 1440;
    private const int PixelsPerInch = 96;

    private readonly IRenderersFactory _renderersFactory;

    public ImageRenderer(IRenderersFactory renderersFactory)
    {
      _renderersFactory = renderersFactory;
    }

    /// <summary>
    /// Device description passed to the render context. Only the TargetDevice feature is reported
    /// as supported, for all device kinds, and every other feature is unsupported.
    /// </summary>
    private class TargetDevice : ITargetDevice
    {
      public DeviceCapabilities this[Features feature]
      {
        get
        {
          switch (feature)
          {
            case Features.TargetDevice:
              return new DeviceCapabilities(true, PageReportModel.TargetDeviceKind.All);
            default:
              return new DeviceCapabilities(false, null);
          }
        }
      }
    }


    [DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
    private static extern int GetEnhMetaFileBits(int hemf, int cbBuffer, byte[] lpbBuffer);

    [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile")]
    private static extern bool DeleteEnhMetaFile(int hemf);

    public ImageInfo Render(ILayoutArea layoutArea, string mimeType, SizeF dpi)
    {
      return RenderImpl(layoutArea, mimeType, dpi);
    }

    public ImageInfo RenderBackground(ILayoutArea layoutArea, string mimeType, SizeF dpi)
    {
      return RenderImpl(layoutArea, mimeType, dpi, false, true, false);
    }

    private ImageInfo RenderImpl(
      ILayoutArea layoutArea, string mimeType, SizeF dpi, bool doContent = true, bool doBackground = true,
      bool doBorders = false)
    {
      // An empty dpi falls back to 96 x 96.
      if (dpi.IsEmpty)
        dpi = new SizeF(PixelsPerInch, PixelsPerInch);

      // Layout sizes are in twips, so pixels = twips * dpi / 1440, truncated; for example, a
      // 2880-twip width at 96 dpi gives 192 pixels.
      DrawingSize imageSize = new DrawingSize(
        (int)(layoutArea.Width * dpi.Width / TwipsPerInch), (int)(layoutArea.Height * dpi.Height / TwipsPerInch));

      DrawingImage image;

      // emf format requires to create a Metafile separately since it must receive a Graphics instance providing correct coordinate mapping, dpi and so on ...
      if (mimeType == "image/emf" || mimeType == "image/x-emf")
      {
        // The 1x1 bitmap only supplies a reference device context for the metafile, whose frame is
        // the computed pixel size.
        using (var bmp = new DrawingBitmap(1, 1))
        using (DrawingGraphics gfx = DrawingGraphics.FromImage(bmp))
        {
          IntPtr hdc = gfx.GetHdc();
          DrawingRectangle r = new DrawingRectangle(0, 0, imageSize.Width, imageSize.Height);
          image = new DrawingMetafile(hdc, r, DrawingMetafileFrameUnit.Pixel, DrawingEmfType.EmfPlusDual);
          // The HDC is released before the reference Graphics is disposed at the end of the using
          // block.
          gfx.ReleaseHdc(hdc);
        }
      }
      else
      {
        image = new DrawingBitmap(imageSize.Width, imageSize.Height);
        ((DrawingBitmap)image).SetResolution(dpi.Width, dpi.Height);
      }

      var ms = new MemoryStream();

      using (image)
      {
        using (var g = DrawingGraphics.FromImage(image))
        {
          var canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(g, DrawingGraphicsUnit.Point);
          var metricsProvider = new TextMetricsProvider(FontsFactory.Instance, true);

          using (BrushEx backBrush = canvas.CreateSolidBrush(Color.Transparent))
          {
            canvas.FillRectangle(backBrush, new RectangleF(0, 0, layoutArea.Width, layoutArea.Height));
            // Prepending a translation by the area's negative Left and Top moves the area's
            // top-left corner to the canvas origin, so its items draw from 0,0.
            canvas.Transform = MatrixEx.Translate(canvas.Transform, -layoutArea.Left, -layoutArea.Top, MatrixOrderEx.Prepend);

            GraphicalRenderer.Instance.Render(
              CreateRenderContext(canvas, metricsProvider, _renderersFactory, doContent, doBackground, doBorders),
              layoutArea);
          }

          (canvas as IDisposable)?.Dispose();
        }

        if (mimeType == "image/emf" || mimeType == "image/x-emf")
        {
          // After GetHenhmetafile the handle belongs to this code, which is why DeleteEnhMetaFile
          // is called below.
          int hEmf = ((DrawingMetafile)image).GetHenhmetafile().ToInt32();
          // The first call, with a null buffer, returns the required size, and the second call
          // copies the bits. If the copy returns 0, nothing is written and the stream stays empty.
          int nSize = GetEnhMetaFileBits(hEmf, 0, null);
          byte[] buffer = new byte[nSize];

          if (GetEnhMetaFileBits(hEmf, nSize, buffer) > 0)
          {
            ms.Write(buffer, 0, nSize);
            ms.Flush();
          }
          DeleteEnhMetaFile(hEmf);

          // The stream is rewound and left open, because ImageInfo hands it to the caller.
          ms.Position = 0;
          return new ImageInfo(ms, mimeType);
        }
        else
        {
          // Any non-EMF type, such as image/jpeg, is encoded as PNG and reported as image/png.
          image.Save(ms, DrawingImageFormat.Png);
          ms.Position = 0;
          return new ImageInfo(ms, "image/png");
        }
      }
    }

    private static GraphicsRenderContext CreateRenderContext(
      IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory,
      bool doContent = true, bool doBackground = true, bool doBorders = false)
    {
      return new GraphicsRenderContext(new TargetDevice(), canvas, metricsProvider, renderersFactory, null, null,
        doContent, doBackground, doBorders);
    }
  }
}
