/*
 * Renders a formatted-text report item into an in-memory image stream. The output is either a
 * raster image (PNG, BMP, GIF, TIFF or JPEG) or an EMF metafile. Every Render overload funnels
 * into the five-argument one, which defaults to PNG, no layout area and the default DPI. Bounds
 * come from the given layout area or, when there is none, from a measure-then-layout pass of a
 * fresh FormattedTextLayoutManager; those twip bounds set the pixel size. The drawing surface is
 * scaled so one page unit is one twip and shifted so the content's top-left lands at the image
 * origin, then the item's own renderer draws into it.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;

namespace GrapeCity.QuaveRen.FormattedText
{
    internal sealed class FormattedTextImageRenderer : IImageRenderer
    {
        #region Reflection data

        private const string TargetDeviceCapabilitiesTypeName = "GrapeCity.QuaveRen.Export.Image.Page.TargetDeviceCapabilities";
        private const string SetPageInfoMethodName = "SetPageInfo";

        #endregion

        private const string DefaultMimeType = "image/png";
        private const string Pagination = "Pagination";
        private const string Off = "off";

        #region Meta file data

        /// <summary>
        /// GDI calls used to copy the raw bytes out of an enhanced-metafile handle and then free
        /// that handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
        private static extern int GetEnhMetaFileBits(int hemf, int cbBuffer, byte[] lpbBuffer);

        [System.Runtime.InteropServices.DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile")]
        private static extern bool DeleteEnhMetaFile(int hemf);
        #endregion

        public ImageInfo Render(IReportItem reportItem)
        {
            return Render(reportItem, DefaultMimeType);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea)
        {
            return Render(reportItem, layoutArea, DefaultMimeType);
        }

        public ImageInfo Render(IReportItem reportItem, string mimeType)
        {
            return Render(reportItem, null, mimeType);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType)
        {
            return Render(reportItem, layoutArea, mimeType, SizeF.Empty);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            // Only items that hand out a formatted-text graphical renderer can be drawn; otherwise
            // a diagnostic failure is raised and an empty ImageInfo is returned.
            IFormattedTextGraphicalRenderer renderer = reportItem.GetRenderer(typeof(IGraphicsRenderer)) as IFormattedTextGraphicalRenderer;
            if (renderer == null)
            {
                DiagContext.Render.Fail("graphics renderer for formatted text is null");
                return new ImageInfo();
            }

            var capabilities = new NameValueCollection();
            capabilities[Pagination] = Off;

            // An empty DPI (0 by 0) means the caller gave none, so the default resolution is used
            // for both axes.
            if (dpi.IsEmpty)
                dpi = new SizeF((float)Utils.DefaultDpi.HorizontalResolution, (float)Utils.DefaultDpi.VerticalResolution);

            IContentRange contentRange;
            RectangleFEx contentRect = GetImageBounds(reportItem, layoutArea, out contentRange);
            // Bounds are in twips; for example, 2880 twips wide at 96 DPI gives 2880 * 96 / 1440 =
            // 192 pixels.
            var size = new Size(FromTwipsToPixels(contentRect.Width, dpi.Width), FromTwipsToPixels(contentRect.Height, dpi.Height));
            // A zero pixel dimension in either axis cannot back an image, so an empty ImageInfo is
            // returned before anything is allocated.
            if ((size.Width == 0) || (size.Height == 0))
                return new ImageInfo();

            Image image;
            if (mimeType == "image/x-emf")
            {
                // A 1x1 bitmap supplies a reference device context for the metafile, whose frame
                // is given in pixels; EmfPlusDual records both EMF and EMF+ records.
                using (var g = new Bitmap(1, 1))
                using (var gr = Graphics.FromImage(g))
                {
                    IntPtr hdc = gr.GetHdc();
                    var rect = new Rectangle(0, 0, size.Width, size.Height);
                    image = new Metafile(hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    gr.ReleaseHdc(hdc);
                }
            }
            else
            {
                image = new Bitmap(size.Width, size.Height);
                ((Bitmap)image).SetResolution(dpi.Width, dpi.Height);
            }
            using (image)
            {
                using (var graphics = Graphics.FromImage(image))
                {
                    // 0.05 of a point is 1/20 point, which is one twip, so the renderer can draw
                    // in the same twip units as contentRect.
                    graphics.PageScale = 0.05f;
                    graphics.PageUnit = GraphicsUnit.Point;
                    // Shifting by the negative top-left corner maps the content rectangle's corner
                    // to the image's (0,0).
                    graphics.TranslateTransform(-contentRect.Left, -contentRect.Top);

                    var context = new FormattedTextRenderingContext(new GraphicsCanvas(graphics), null);
                    context.DoBorders = false;


                    // With a layout area, the renderer takes its range from the area; otherwise it
                    // gets the item, the range and the rectangle computed by GetImageBounds.
                    if (layoutArea != null)
                        renderer.Render(context, layoutArea);
                    else
                        renderer.Render(context, reportItem, contentRange, contentRect);
                }
                var stream = new MemoryStream();
                if (mimeType == "image/x-emf")
                {
                    // The metafile's handle is taken only after the Graphics above is disposed, so
                    // that all recorded drawing is in it.
                    IntPtr hemf = ((Metafile)image).GetHenhmetafile();
                    int henhmetafile = hemf.ToInt32();

                    // The first call with a null buffer returns the byte count needed; the second
                    // fills the buffer of that size. On success the bytes are written and the
                    // handle is deleted; if the second call returns 0, the handle is wrapped in a
                    // Metafile that owns it and is saved instead.
                    uint size2 = (uint)GetEnhMetaFileBits(henhmetafile, 0, null);
                    byte[] lpBits = new byte[size2];

                    if (GetEnhMetaFileBits(henhmetafile, (int)size2, lpBits) > 0)
                    {
                        stream.Write(lpBits, 0, (int)size2);
                        DeleteEnhMetaFile(henhmetafile);
                    }
                    else
                        using (var copy = new Metafile(hemf, true))
                            copy.Save(stream, GetImageFormat(mimeType));
                }
                else
                    image.Save(stream, GetImageFormat(mimeType));

                // Rewinding lets the ImageInfo consumer read from the first byte; the stream
                // itself is handed over, not disposed here.
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                return new ImageInfo(stream, mimeType);
            }
        }

        /// <summary>
        /// Matches by substring; the match must be past index 0, which holds for "image/..." types.
        /// Any type naming none of bmp, png, gif or tiff falls through to JPEG.
        /// </summary>
        private static ImageFormat GetImageFormat(string mimeType)
        {
            if (mimeType.IndexOf("bmp") > 0)
                return ImageFormat.Bmp;
            if (mimeType.IndexOf("png") > 0)
                return ImageFormat.Png;
            if (mimeType.IndexOf("gif") > 0)
                return ImageFormat.Gif;
            if (mimeType.IndexOf("tiff") > 0)
                return ImageFormat.Tiff;

            return ImageFormat.Jpeg;
        }

        /// <summary>
        /// With a layout area, its rectangle and range are used directly. Otherwise two passes run:
        /// measure with the item's width and zero height, then lay out with that width and the
        /// measured height. If the layout reports zero width or height, the item's declared size is
        /// used instead. The position is always the item's Left and Top, in twips.
        /// </summary>
        private static RectangleFEx GetImageBounds(IReportItem reportItem, ILayoutArea layoutArea, out IContentRange contentRange)
        {
            if (layoutArea != null)
            {
                contentRange = layoutArea.ContentRange;
                return new RectangleFEx(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
            }

            ILayoutManager manager = new FormattedTextLayoutManager();
            manager.Initialize(reportItem, null);


            var availableSize = new SizeFEx(reportItem.Width.ToTwips(), 0f);

            var layoutContext1 = new LayoutContext(null, LayoutDirection.Vertical, availableSize);
            var result1 = manager.Measure(layoutContext1);

            var availableSize2 = new SizeFEx(reportItem.Width.ToTwips(), result1.ActualSize.Height);
            var layoutContext = new LayoutContext(null, LayoutDirection.Vertical, availableSize2);
            var result = manager.Layout(layoutContext);

            var point = new SizeF(reportItem.Left.ToTwips(), reportItem.Top.ToTwips());
            RectangleFEx r;
            if ((result.ActualSize.Width == 0) || (result.ActualSize.Height == 0))
                r = new RectangleFEx(point.Width, point.Height, reportItem.Width.ToTwips(), reportItem.Height.ToTwips());
            else
                r = new RectangleFEx(point.Width, point.Height, result.ActualSize.Width, result.ActualSize.Height);

            contentRange = result.ContentRange;
            return r;
        }

        /// <summary>
        /// 1440 twips per inch, so pixels = twips * dpi / 1440, rounded to the nearest integer by
        /// Convert.ToInt32.
        /// </summary>
        private static int FromTwipsToPixels(float twips, float dpi)
        {
            return Convert.ToInt32(twips * dpi / 1440);
        }
    }
}
