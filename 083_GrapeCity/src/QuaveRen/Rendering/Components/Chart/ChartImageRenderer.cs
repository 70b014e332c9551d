/*
 * Renders a chart report item to a PNG or EMF+ image stream and records clickable image-map areas
 * on the chart's data points. The Render overloads check the mime type, item and builder, fill in
 * default resolution and size, then call GetImage, which builds a bitmap or metafile, maps its
 * Graphics to twips, paints the background, then measures, lays out and draws the chart through a
 * measuring device and a drawing device. While drawing, the device collects shapes into an
 * ImageMap, which FillImageMapAreas turns into polygon areas for single points or, through
 * AddComplexRegionToImageMapAreas, into per-point rectangles cut from merged series regions.
 * Background painting, chart drawing and map filling all run under a lock on the chart object.
 */
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Extensibility.Rendering.Tokens;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ProjectionType = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType;
using Vector3d = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Vector3d;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Holds no instance state; every overload ends in the static GetImage, so each call works only
    /// on its own locals and the chart it is given.
    /// </summary>
    internal sealed class ChartImageRenderer : IImageRenderer
    {
        /// <summary>
        /// Only this and EmfMimeType are accepted; any other mime string makes the main Render
        /// overload fail and return an empty ImageInfo.
        /// </summary>
        private const string DefaultMimeType = "image/png";
        private const string EmfMimeType = "image/emf";

        /// <summary>
        /// Twips are 1/20 of a point, so an inch is 1440 of them; used to turn an image's pixel
        /// size at its own dpi into twips.
        /// </summary>
        private const int TwipsPerInch = 1440;

        /// <summary>
        /// Called twice in GetImage: first with a zero size and null buffer to learn the byte
        /// count, then to copy the metafile bytes.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
        private static extern int GetEnhMetaFileBits(int hemf, int cbBuffer, byte[] lpbBuffer);

        /// <summary>
        /// Releases the enhanced metafile handle taken from the Metafile in GetImage, after its
        /// bytes have been copied.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile")]
        private static extern bool DeleteEnhMetaFile(int hemf);

        /// <summary>
        /// Defaults to PNG output with no layout area.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem)
        {
            return Render(reportItem, DefaultMimeType);
        }

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea)
        {
            return Render(reportItem, layoutArea, DefaultMimeType);
        }

        /// <summary>
        /// Passes a null layout area, so the chart's own Width and Height are used when they are
        /// defined.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem, string mimeType)
        {
            return Render(reportItem, null, mimeType);
        }

        /// <summary>
        /// An empty dpi tells the main overload to use the chart's own resolution.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType)
        {
            return Render(reportItem, layoutArea, mimeType, SizeF.Empty);
        }

        /// <summary>
        /// Checks run in order (mime type, item type, chart builder, stream), and each failure is
        /// reported and yields an empty ImageInfo rather than an exception.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            if (mimeType != DefaultMimeType && mimeType != EmfMimeType)
            {
                DiagContext.Data.Fail("Invalid mime type for chart rendering");
                return new ImageInfo();
            }

            if (!(reportItem is IChart chart))
            {
                DiagContext.Data.Fail("Invalid report item for chart rendering");
                return new ImageInfo();
            }

            var chartBuilder = chart.GetChartBuilder();
            if (chartBuilder == null)
            {
                DiagContext.Data.Fail("Invalid chart item for chart rendering");
                return new ImageInfo();
            }

            // SizeF.Empty is the marker for "no dpi given"; the chart's horizontal and vertical
            // resolutions are used instead.
            if (dpi.IsEmpty)
                dpi = new SizeF(chart.HorizontalResolution, chart.VerticalResolution);

            var item = chartBuilder.Chart;
            // An undefined chart width or height falls back to the layout area's size; both values
            // are in twips, matching what GetImage expects.
            var width = item.Width.IsUndefined ? layoutArea.Width : item.Width.ToTwips();
            var height = item.Height.IsUndefined ? layoutArea.Height : item.Height.ToTwips();

            // The image-map flag is discarded here; only the stream is returned.
            var stream = GetImage(chartBuilder, mimeType == EmfMimeType ? ImageType.EmfPlus : ImageType.Png, out var _, dpi.Width, dpi.Height, width, height);
            if (stream == null)
            {
                DiagContext.Data.Fail("Invalid non-seekable stream for chart rendering");
                return new ImageInfo();
            }
            // Rewound because saving or writing leaves the position at the end of the data.
            stream.Position = 0;
            return new ImageInfo(stream, mimeType);
        }

        /// <summary>
        /// Uses the chart's own Width and Height converted to twips as the content size.
        /// </summary>
        public static MemoryStream GetImage(CoreChartBuilderBase chartBuilder, ImageType type, out bool hasImageMap, float scaleDpiX, float scaleDpiY)
        {
            var chart = chartBuilder.Chart;
            return GetImage(chartBuilder, type, out hasImageMap, scaleDpiX, scaleDpiY,
                chart.Width.ToTwips(), chart.Height.ToTwips());
        }

        /// <summary>
        /// contentWidth and contentHeight are in twips; the pixel size is twips / 1440 × dpi, e.g.
        /// 2880 × 1440 twips at 96 dpi gives a 192 × 96 pixel image. Returns a new stream the
        /// caller owns, and sets hasImageMap when any map area was added.
        /// </summary>
        public static MemoryStream GetImage(CoreChartBuilderBase chartBuilder, ImageType type, out bool hasImageMap,
            float scaleDpiX, float scaleDpiY, float contentWidth, float contentHeight)
        {
            var chart = chartBuilder.Chart;
            hasImageMap = false;
            var clipRect = new SizeF(contentWidth, contentHeight);
            // Input and output regions both span the content size in twips, since the page
            // transform below makes one drawing unit equal one twip.
            var inputRect = new Bar((int)clipRect.Width, (int)clipRect.Height, 100);
            var outputRect = new Rectangle(0, 0, (int)clipRect.Width, (int)clipRect.Height);
            var imageSize = new Size((int)(clipRect.Width / 1440f * scaleDpiX), (int)(clipRect.Height / 1440f * scaleDpiY));
            Image imageMetafile;
            if (type == ImageType.EmfPlus)
            {
                // The 1×1 bitmap exists only to lend a reference device context to the metafile;
                // the context is released before the bitmap and its Graphics are disposed.
                using (var bmp = new Bitmap(1, 1))
                using (var graphics = Graphics.FromImage(bmp))
                {
                    var hdc = graphics.GetHdc();
                    var rect = new Rectangle(0, 0, imageSize.Width, imageSize.Height);
                    // EmfPlusDual records both EMF+ and plain EMF records, with the frame sized in
                    // pixels from the dpi-scaled size.
                    imageMetafile = new Metafile(hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    graphics.ReleaseHdc(hdc);
                }
            }
            else
            {
                imageMetafile = new Bitmap(imageSize.Width, imageSize.Height);
                ((Bitmap)imageMetafile).SetResolution(scaleDpiX, scaleDpiY);
            }
            using (var graphics = Graphics.FromImage(imageMetafile))
            {
                GdiCanvas canvas = null;
                try
                {
                    canvas = new GdiCanvas();
                    canvas.Graphics = graphics;

                    //Map units to twips
                    canvas.Graphics.PageUnit = GraphicsUnit.Point;
                    // With points as the page unit, a scale of 0.05 makes one unit 1/20 point,
                    // i.e. one twip, so all later drawing coordinates are twips.
                    canvas.Graphics.PageScale = 0.05f;

                    canvas.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                    // Stays transparent unless FillBackground reports a solid fill color; read
                    // later to decide whether to knock the background out of the bitmap.
                    var backgroundColor = Color.Transparent;

                    // Prefers a text metrics provider registered as a chart service and creates a
                    // default one only when none is found.
                    var textMetricsProvider = (ITextMetricsProvider)chart.GetService(typeof(ITextMetricsProvider)) ?? new TextMetricsProvider(chart);

                    // The measuring device and drawing device get identical regions, projection
                    // and plane so that the layout measured in Prepare matches what Draw produces.
                    var measuringDevice = new MeasuringDevice(textMetricsProvider, chart);
                    var devices = new Device2d(canvas);
                    devices.InputRegion = measuringDevice.InputRegion = inputRect;
                    devices.OutputRegion = measuringDevice.OutputRegion = outputRect;
                    measuringDevice.Projection = devices.Projection = ProjectionType.Pixel;
                    // The plane's origin sits at the content height with the Y axis negated,
                    // flipping the vertical direction between chart space and the top-down
                    // Graphics surface.
                    measuringDevice.SetPlane(new Vector3d(0, clipRect.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);
                    devices.SetPlane(new Vector3d(0, clipRect.Height, 0), Vector3d.OrtX, -Vector3d.OrtY);

                    // Locking on the chart serializes concurrent renders of the same chart, since
                    // preparing, laying out and drawing change the core chart and map filling adds
                    // to the data points' map areas.
                    lock (chart)
                    {
                        // The rectangle carries the chart's Left and Top, but only its width and
                        // height are used for the solid or gradient fill, which starts at the
                        // origin.
                        FillBackground(chart, canvas, new RectangleF(chart.Left.ToTwips(), chart.Top.ToTwips(), clipRect.Width, clipRect.Height), ref backgroundColor, scaleDpiX, scaleDpiY);

                        var item = chartBuilder.CoreChart;

                        // Order matters: Prepare measures, SetBoundRect lays out within the
                        // content size, and only then can Draw render.
                        item.Prepare(measuringDevice);
                        item.SetBoundRect(measuringDevice, new RectangleF(PointF.Empty, clipRect));

                        // A fresh image map collects the drawn shapes that FillImageMapAreas turns
                        // into data-point areas.
                        devices.ImageMap = new ImageMap();
                        item.Draw(devices, null);

                        hasImageMap = FillImageMapAreas(chart, devices.ImageMap);
                    }

                    // Only bitmaps get this: every pixel of exactly the background color,
                    // including any inside the chart, becomes transparent. Metafiles keep the fill
                    // as drawn.
                    if (backgroundColor != Color.Transparent && type != ImageType.EmfPlus)
                        ((Bitmap)imageMetafile).MakeTransparent(backgroundColor);
                }
                finally
                {
                    // Detaches the Graphics from the canvas before the using block disposes it.
                    if (canvas != null)
                        canvas.Graphics = null;
                }
            }
            var stream = new MemoryStream();
            if (type == ImageType.EmfPlus)
            {
                //workaround for saving emfplus metafile to emf 
                var henhmetafile = ((Metafile)imageMetafile).GetHenhmetafile().ToInt32();
                // The first call with a null buffer returns the needed byte count; the second
                // fills the buffer and returns a positive value on success.
                var size = GetEnhMetaFileBits(henhmetafile, 0, null);
                var buffer = new byte[size];
                var result = GetEnhMetaFileBits(henhmetafile, size, buffer);
                // On success the stream holds raw EMF bytes; otherwise it holds PNG data instead.
                if (result > 0)
                {
                    stream.Write(buffer, 0, size);
                    stream.Flush();
                    stream.Position = 0;
                }
                else
                    imageMetafile.Save(stream, ImageFormat.Png);
                // The handle is deleted whichever branch ran.
                DeleteEnhMetaFile(henhmetafile);
            }
            else
                imageMetafile.Save(stream, ImageFormat.Png);
            // The image is no longer needed once serialized; only the stream leaves this method.
            imageMetafile.Dispose();
            return stream;
        }

        /// <summary>
        /// Paints either the style's background image or its color. If no image locator service
        /// exists, it reports failure and paints nothing, leaving color transparent. The image is
        /// used only when BackgroundColor resolves to transparent; any solid color takes precedence
        /// over it.
        /// </summary>
        private static void FillBackground(IReportItem chart, GdiCanvas canvas, RectangleF rectangle, ref Color color, float scaleDpiX, float scaleDpiY)
        {
            if (!(chart.GetService(typeof(IImageLocatorService)) is IImageLocatorService imageService))
            {
                DiagContext.Render.Fail("image service is null");
                return;
            }

            var hasBackgroundImage = false;
            var origin = chart.Style.BackgroundColor;
            var fillColor = Utils.ColorFromString(origin, Color.Transparent);
            // The background image is disposed right after use, whether or not it was drawn.
            using (var drawImage = GetBackgroundImage(chart, imageService, out var originalBounds, out var backgroundRepeatOption, out var cacheId))
                if (drawImage != null && fillColor == Color.Transparent)
                {
                    hasBackgroundImage = true;
                    FillBackground(drawImage, cacheId, canvas, backgroundRepeatOption, originalBounds, rectangle, scaleDpiX, scaleDpiY);
                }

            if (!hasBackgroundImage)
            {
                // Reported back through color so GetImage can later make that color transparent in
                // a bitmap.
                color = GetBackgroundColor(chart);
                // Without a gradient end color, the whole content area is filled with the solid
                // color.
                if (string.IsNullOrEmpty(chart.Style.BackgroundGradientEndColor))
                {
                    using (Brush backgroundbrush = new SolidBrush(color))
                    {
                        canvas.Graphics.FillRectangle(backgroundbrush, 0, 0, rectangle.Width, rectangle.Height);
                    }
                }
                else
                {
                    var graphicsCanvas = new GraphicsCanvas(canvas.Graphics);
                    var rectangleFEx = new RectangleFEx(0, 0, rectangle.Width, rectangle.Height);
                    // Builds a possibly gradient brush from the style over the content rectangle;
                    // if it is not a GDI-backed brush, the solid color is used instead.
                    using (var brush = GraphicalUtils.CreateBrush(graphicsCanvas, chart.Style, rectangleFEx, 0d))
                    {
                        if (brush is GraphicsCanvas.GraphicsBrush b)
                        {
                            canvas.Graphics.FillRectangle(b.Brush, 0, 0, rectangle.Width, rectangle.Height);
                        }
                        else
                        {
                            using (Brush backgroundbrush = new SolidBrush(color))
                            {
                                canvas.Graphics.FillRectangle(backgroundbrush, 0, 0, rectangle.Width, rectangle.Height);
                            }
                        }
                    }
                }
            }
            else
                color = fillColor;
        }

        /// <summary>
        /// Tiles drawImage over area, both rectangles in twips, starting at area's top-left, and
        /// paints only the parts inside targetArea. Positions are relative to targetArea's
        /// top-left, which maps to the canvas origin. The private overload passes the chart bounds
        /// as area and the chart position plus content size as targetArea.
        /// </summary>
        public static void FillBackground(Image drawImage, string imageCacheId, GdiCanvas canvas, BackgroundRepeatOption repeatOption, RectangleF area, RectangleF targetArea, float scaleDpiX, float scaleDpiY)
        {
            DiagContext.Render.Assert(drawImage != null && canvas != null, "Invalid parameters");
            DiagContext.Render.Assert(area.Contains(targetArea), "Invalid target area");

            // Image size in twips from its own dpi, e.g. 96 pixels at 96 dpi is 1440 twips.
            var imageWidthTwips = drawImage.Width * TwipsPerInch / drawImage.HorizontalResolution;
            var imageHeightTwips = drawImage.Height * TwipsPerInch / drawImage.VerticalResolution;

            int verticalCount;
            if (repeatOption == BackgroundRepeatOption.Repeat || repeatOption == BackgroundRepeatOption.RepeatY)
            {
                // Rounds up so tiles cover the whole height: an area of 3000 twips with 1440-twip
                // tiles gives 2, then 2880 < 3000 makes it 3.
                verticalCount = (int)(area.Height / imageHeightTwips);
                if (verticalCount * imageHeightTwips < area.Height) verticalCount++;
            }
            else
                verticalCount = 1;

            int horizontalCount;
            if (repeatOption == BackgroundRepeatOption.Repeat || repeatOption == BackgroundRepeatOption.RepeatX)
            {
                horizontalCount = (int)(area.Width / imageWidthTwips);
                if (horizontalCount * imageWidthTwips < area.Width) horizontalCount++;
            }
            else
                horizontalCount = 1;

            // columnIndex steps down the tile rows and rowIndex steps across them, as the offsets
            // below show.
            for (int columnIndex = 0; columnIndex < verticalCount; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < horizontalCount; rowIndex++)
                {
                    var imageLeftTwips = area.Left + rowIndex * imageWidthTwips;
                    var imageTopTwips = area.Top + columnIndex * imageHeightTwips;
                    var bounds = new RectangleF(imageLeftTwips, imageTopTwips, imageWidthTwips, imageHeightTwips);

                    // Tiles that miss the target area are skipped entirely.
                    if (bounds.IntersectsWith(targetArea))
                    {
                        var intersectionTwips = RectangleF.Intersect(bounds, targetArea);

                        // imagePosition is the offset inside the tile and bitmapPosition the
                        // offset inside the target area; e.g. an intersection 720 twips into a 96
                        // dpi tile starts 48 source pixels in.
                        var imagePosition = new PointF(intersectionTwips.Left - imageLeftTwips, intersectionTwips.Top - imageTopTwips);
                        var bitmapPosition = new PointF(intersectionTwips.Left - targetArea.Left, intersectionTwips.Top - targetArea.Top);
                        // The destination is in twips through the page transform. The source
                        // rectangle is converted to pixels at the image's own dpi.
                        canvas.Graphics.DrawImage(drawImage, bitmapPosition.X, bitmapPosition.Y,
                            new RectangleF(imagePosition.X / TwipsPerInch * drawImage.HorizontalResolution, imagePosition.Y / TwipsPerInch * drawImage.VerticalResolution,
                            intersectionTwips.Width / TwipsPerInch * drawImage.HorizontalResolution, intersectionTwips.Height / TwipsPerInch * drawImage.VerticalResolution), GraphicsUnit.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the style's background image with its bounds, repeat mode and cache key, or null
        /// with default outputs when the item is null or has none. The caller disposes the returned
        /// image.
        /// </summary>
        private static Image GetBackgroundImage(IReportItem reportItem, IImageLocatorService imageService, out RectangleF rectangle,
            out BackgroundRepeatOption backgroundRepeatOption, out string imageKey)
        {
            rectangle = new RectangleF();
            backgroundRepeatOption = BackgroundRepeatOption.Repeat;
            imageKey = string.Empty;

            if (reportItem == null)
                return null;

            if (ImageLocator.HasBackgroundImage(reportItem))
            {
                rectangle = new RectangleF(reportItem.Left.ToTwips(), reportItem.Top.ToTwips(),
                    reportItem.Width.ToTwips(), reportItem.Height.ToTwips());
                // Repeat is supplied as the default used when the style's BackgroundRepeat value
                // is not recognized.
                backgroundRepeatOption = ParseUtils.ParseBackgroundRepeat(reportItem.Style.BackgroundRepeat, BackgroundRepeatOption.Repeat);

                imageKey = imageService.GetImageKey(reportItem.Style);
                return imageService.GetImageData(reportItem.Style, false);
            }
            return null;
        }

        /// <summary>
        /// Returns the style's background color, or transparent when the item or its style is null,
        /// with transparent passed as the parse default.
        /// </summary>
        private static Color GetBackgroundColor(IReportItem reportItem)
        {
            Color color = Color.Transparent;
            if (reportItem == null)
                return color;

            if (reportItem.Style != null)
            {
                color = Utils.ColorFromString(reportItem.Style.BackgroundColor, Color.Transparent);
            }
            return color;
        }

        /// <summary>
        /// Turns drawn shapes into map areas on data points that have an action or tooltip,
        /// offsetting coordinates by dx and dy, and returns true only if a new area was added.
        /// Shapes without a point index but with a transform and axis are series-wide; consecutive
        /// ones of the same series merge into one pending region, later split per point by
        /// AddComplexRegionToImageMapAreas.
        /// </summary>
        internal static bool FillImageMapAreas(IChart chart, ImageMap imageMap, float dx = 0f, float dy = 0f)
        {
            bool result = false;

            if (imageMap == null)
            {
                DiagContext.Data.Fail("Chart.FillInteractivityMap: Invalid image map");
                return result;
            }
            if (chart.DataPointCollection == null || chart.DataPointCollection.Count == 0)
            {
                DiagContext.Data.TraceWarning("Chart.FillInteractivityMap: DataPoint collection is undefined or an empty");
                return result;
            }

            ComplexInteractivityRegion complexRegion = null;

            // Shapes are walked from last to first, so merging applies to runs that are adjacent
            // in that reverse order.
            int i = imageMap.Shapes.Count;
            while (--i >= 0)
            {
                var shapeArea = imageMap.Shapes[i];
                if (shapeArea.Region == null || shapeArea.DrawParams == null)
                    continue;

                if (!(shapeArea.Handler is SeriesView))
                    continue;

                var seriesIndex = (shapeArea.Handler as SeriesView).DataSeriesIndex;
                if (shapeArea.DrawParams.ItemIndex < 0 && shapeArea.InvertedTransform != null && shapeArea.DrawParams.CoordReverser != null)
                {
                    if (complexRegion != null)
                    {
                        if (complexRegion.SeriesIndex == seriesIndex)
                        {
                            // Mismatched matrices or axes only raise a warning; the merged region
                            // keeps the first shape's matrix and axis.
                            if (complexRegion.InvertedMatrix != shapeArea.InvertedTransform || !ReferenceEquals(shapeArea.DrawParams.CoordReverser, complexRegion.Axis))
                                DiagContext.Layout.TraceWarning("Chart.FillInteractivityMap: different matrices or axes for regions");
                            complexRegion.Region.Union(shapeArea.Region);
                        }
                        else
                        {
                            // A new series ends the pending region: it is written out and the
                            // current shape starts a new one below.
                            if (AddComplexRegionToImageMapAreas(chart, complexRegion, dx, dy)) result = true;
                            complexRegion = null;
                        }
                    }
                    if (complexRegion == null)
                        complexRegion = new ComplexInteractivityRegion(shapeArea, seriesIndex);
                }
                else if (shapeArea.DrawParams.ItemIndex >= 0)
                {
                    var pointIndex = shapeArea.DrawParams.ItemIndex;
                    // The overall point index becomes the area's id, formatted with the invariant
                    // culture.
                    var index = ChartRenderer.GetPointIndex(chart, seriesIndex, pointIndex);

                    var dataPoint = chart.DataPointCollection[seriesIndex, pointIndex];
                    if (ChartRenderer.IsActionSpecified(dataPoint) || ChartRenderer.IsToolTipSpecified(dataPoint))
                    {
                        if (complexRegion != null)
                            AddComplexRegionToImageMapAreas(chart, complexRegion, dx, dy);

                        var id = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        var shape = ImageMapShape.Polygon;
                        // The shape starts as a polygon; GetCoords may change the shape kind
                        // through the ref argument to match the coordinates it returns.
                        IVisualShape visualShape = VisualShape.Region(RegionEx.CreateRegion(shapeArea.Region));
                        if (dx != 0f || dy != 0f) visualShape = VisualShape.Translate(visualShape, dx, dy);
                        var coords = VisualShape.GetCoords(visualShape, ref shape);
                        if (coords != null)
                            if (!dataPoint.MapAreas.OfType<ImageMapArea>().Any(x => x.Coordinates.SequenceEqual(coords)))
                            {
                                dataPoint.MapAreas.Add(new ImageMapArea(coords, id, shape));
                                result = true;
                            }
                    }
                }
            }
            // The last pending series region is written out once the walk ends.
            if (complexRegion != null && AddComplexRegionToImageMapAreas(chart, complexRegion, dx, dy)) result = true;
            return result;
        }

        /// <summary>
        /// Splits a merged series region into one rectangle per data point along the region's axis,
        /// only for points with an action or tooltip, and returns true if any area was added.
        /// </summary>
        private static bool AddComplexRegionToImageMapAreas(IChart chart, ComplexInteractivityRegion region, float dx, float dy)
        {
            bool result = false;
            if (region == null)
                return result;

            // Cloned because Invert changes the matrix in place, while the stored InvertedMatrix
            // is still needed unchanged below.
            var invertedRegionMatrix = (Matrix)region.InvertedMatrix.Clone();
            invertedRegionMatrix.Invert();

            region.Axis.GetPointsRange(out var firstPointIndex, out var count);
            // The four corners of the region's bounds, mapped through InvertedMatrix to find its
            // horizontal extent in axis space.
            var points = new[]{
                new PointF(region.Bounds.Left, region.Bounds.Top),
                new PointF(region.Bounds.Left, region.Bounds.Bottom),
                new PointF(region.Bounds.Right, region.Bounds.Bottom),
                new PointF(region.Bounds.Right, region.Bounds.Top)
                };
            region.InvertedMatrix.TransformPoints(points);
            var left = points[0].X;
            var right = points[0].X;
            foreach (var point in points)
            {
                left = Math.Min(left, point.X);
                right = Math.Max(right, point.X);
            }
            for (var pointNumber = 0; pointNumber < count; pointNumber++)
            {
                var seriesIndex = region.SeriesIndex;
                var pointIndex = firstPointIndex + pointNumber;
                var index = ChartRenderer.GetPointIndex(chart, seriesIndex, pointIndex);

                var dataPoint = chart.DataPointCollection[seriesIndex, pointIndex];
                if (ChartRenderer.IsActionSpecified(dataPoint) || ChartRenderer.IsToolTipSpecified(dataPoint))
                {
                    region.Axis.GetPointBounds(firstPointIndex + pointNumber, out var lo, out var hi);
                    // Points whose axis span does not overlap the region's extent are skipped,
                    // e.g. a point spanning 10–20 when the region spans 25–60.
                    if (lo >= right || hi <= left)
                        continue;

                    //Region should be computed before some transformations
                    //already applied to region.Matrix
                    //Region.Intersect should be called after Region.Transform
                    var invertedInterectionRegion = RegionEx.CreateRegion(new RectangleF(lo, 0f, hi - lo, chart.Height.ToTwips()));
                    invertedInterectionRegion.Transform(invertedRegionMatrix);
                    invertedInterectionRegion.Region.Intersect(region.Region);
                    // An empty intersection means the point's strip lies outside the actual region
                    // shape.
                    if (invertedInterectionRegion.GetBounds().IsEmpty)
                        continue;

                    var id = index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    var bounds = invertedInterectionRegion.GetBounds();
                    if (dx != 0f || dy != 0f) bounds.Offset(dx, dy);
                    var coords = GetCoordsFromBounds(bounds);
                    if (coords != null)
                        if (!dataPoint.MapAreas.OfType<ImageMapArea>().Any(x => x.Coordinates.SequenceEqual(coords)))
                        {
                            dataPoint.MapAreas.Add(new ImageMapArea(coords, id, ImageMapShape.Rectangle));
                            result = true;
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// Produces [left, top, right, bottom]; bounds at (10, 20) sized 30 × 40 give [10, 20, 40,
        /// 60].
        /// </summary>
        private static float[] GetCoordsFromBounds(RectangleF bounds)
        {
            var points = new PointF[2];
            points[0] = bounds.Location;
            points[1] = bounds.Location + bounds.Size;
            return GetCoordsFromPoints(points);
        }

        /// <summary>
        /// Flattens points into x, y pairs in order; two points yield four values, and an empty
        /// array yields an empty result.
        /// </summary>
        private static float[] GetCoordsFromPoints(PointF[] points)
        {
            var res = new float[points.Length * 2];
            var i = 0;
            foreach (var point in points)
            {
                res[i++] = point.X;
                res[i++] = point.Y;
            }
            return res;
        }
    }
}
