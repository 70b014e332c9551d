/*
 * Rasterizes a map report item into a PNG bitmap and, when a layout area is given, records its
 * clickable regions as polygon image-map areas. Each Render overload fills in defaults and ends in
 * the five-argument one. That one sizes the bitmap from the item's size and resolution, sets up a
 * Graphics that draws in twips, and lets MapRenderer draw the map while collecting interactive
 * areas. Those areas are then turned from twip paths into pixel polygons, one per closed figure,
 * and added to the layout area's interactivity table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapImageRenderer : IImageRenderer
    {
        private const string DefaultMimeType = "image/png";

        /// <summary>
        /// The overloads supply, in turn, PNG as the MIME type, no layout area and an empty
        /// resolution.
        /// </summary>
        public ImageInfo Render(IReportItem reportItem) => Render(reportItem, DefaultMimeType);

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea) => Render(reportItem, layoutArea, DefaultMimeType);

        public ImageInfo Render(IReportItem reportItem, string mimeType) => Render(reportItem, null, mimeType);

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType) => Render(reportItem, layoutArea, mimeType, SizeF.Empty);

        public ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi)
        {
            // A non-map item is reported through the diagnostics context and yields a default
            // ImageInfo rather than an exception.
            if (!(reportItem is IMap map))
            {
                DiagContext.Data.Fail("Invalid report item for map rendering.");
                return default(ImageInfo);
            }

            mimeType = mimeType ?? DefaultMimeType;
            // An empty dpi means none was given, so the default resolution from Utils is used.
            if (dpi.IsEmpty)
                dpi = new SizeF(Utils.DefaultDpi.HorizontalResolution, Utils.DefaultDpi.VerticalResolution);
            // Pixels are inches times dots per inch, truncated: a 2 by 1 inch item at 96 dpi gives
            // 192 by 96. If both come out zero, the layout area's size in twips (1440 per inch) is
            // used instead.
            var imgSize = new Size((int)(reportItem.Width.ToInches() * dpi.Width), (int)(reportItem.Height.ToInches() * dpi.Height));
            if (imgSize.IsEmpty)
                imgSize = new Size((int)(layoutArea.Width / 1440f * dpi.Width),
                    (int)(layoutArea.Height / 1440f * dpi.Height));
            var image = new Bitmap(imgSize.Width, imgSize.Height);
            image.SetResolution(dpi.Width, dpi.Height);
            var interactiveAreas = new List<InteractiveArea>();

            using (var graphics = Graphics.FromImage(image))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                // A unit of 0.05 point is 1/1440 inch, one twip: 1440 units make 72 points, one
                // inch, matching the twip rectangle below.
                graphics.PageScale = 0.05f;
                var canvas = new GraphicsCanvas(graphics);
                var rect = new RectangleFEx(0f, 0f, reportItem.Width.ToTwips(), reportItem.Height.ToTwips());
                if (rect.IsEmpty)
                    rect = new RectangleFEx(0f, 0f, layoutArea.Width, layoutArea.Height);
                // MapRenderer appends hit regions, with paths in twips, to interactiveAreas.
                MapRenderer.Render(map, canvas, interactiveAreas, rect, null);
            }

            if (layoutArea != null)
                RegisterInteractivity(layoutArea, interactiveAreas, dpi);

            // The stream stays open because ImageInfo carries it. Its data is always PNG; mimeType
            // is only stored alongside.
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            image.Dispose();
            return new ImageInfo(stream, mimeType);
        }

        private static void RegisterInteractivity(
            ILayoutArea area,
            IEnumerable<InteractiveArea> interactiveAreas,
            SizeF dpi)
        {
            if (area.InteractivityAreas == null)
                return;

            var areas = CreateImageMapAreas(interactiveAreas, dpi);
            var existingIds = area.InteractivityAreas.Where(x => x.Key != null).Select(x => x.Key.Id).ToList();
            foreach (var areaInfo in areas)
            {
                // Skips any area whose id was registered before this call, so all figures of one
                // shape are added while earlier registrations are kept.
                if (existingIds.Contains(areaInfo.Key.Id))
                {
                    continue;
                }

                area.InteractivityAreas.Add(areaInfo.Key, areaInfo.Value);
            }
        }

        /// <summary>
        /// Runs lazily and yields one polygon per closed figure, converting twips to pixels: an x
        /// of 720 at 96 dpi becomes 720 / 1440 * 96 = 48.
        /// </summary>
        private static IEnumerable<KeyValuePair<ImageMapArea, IAction>> CreateImageMapAreas(IEnumerable<InteractiveArea> interactiveAreas, SizeF dpi)
        {
            foreach (var interactiveArea in interactiveAreas)
            {
                var gdiPath = interactiveArea.Path.Path;
                // A point ends a figure when its path type has the CloseSubpath flag; points after
                // the last such flag produce no area.
                var points = gdiPath
                    .PathPoints
                    .Select((p, i) => new { Coordinate = p, IsLastInShape = (gdiPath.PathTypes[i] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath })
                    .ToList();
                List<float> controlPointCoordinates = new List<float>();
                foreach (var p in points)
                {
                    controlPointCoordinates.Add(p.Coordinate.X / 1440f * dpi.Width);
                    controlPointCoordinates.Add(p.Coordinate.Y / 1440f * dpi.Height);
                    if (p.IsLastInShape)
                    {
                        yield return new KeyValuePair<ImageMapArea, IAction>(
                            new ImageMapArea(controlPointCoordinates.ToArray(), interactiveArea.Id, ImageMapShape.Polygon),
                            interactiveArea.Action);
                        // ToArray copied the coordinates, so the list can be reused for the next
                        // figure.
                        controlPointCoordinates.Clear();
                    }
                }
            }
        }
    }
}
