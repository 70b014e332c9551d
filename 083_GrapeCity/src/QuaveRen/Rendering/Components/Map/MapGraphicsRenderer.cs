/*
 * Draws a map layout area onto a canvas. Render checks the context, the area and its visibility,
 * then passes the IMap that owns the area's content range to RenderMap, and draws the area's frame
 * afterwards. RenderMap clips to the area, moves the origin by the offset from CalcOffset, and
 * chooses the map bounds. It then collects interactive paths from MapRenderer, which
 * RegisterInteractivity shifts by that same offset. The canvas state pushed for drawing is popped
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Layout;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Drawing.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapGraphicsRenderer : IGraphicsRenderer
    {
        /// <summary>
        /// The report-item overload only throws NotSupportedException; drawing happens through the
        /// layout-area overload.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Render(IGraphicsRenderContext context, IReportItem reportItem)
            => throw new NotSupportedException("Render for ReportItem is not implemented yet.");

        public void Render(IGraphicsRenderContext context, ILayoutArea area)
        {
            if (context?.Canvas == null)
                return;
            if (area == null || area.ContentRange == null)
                return;

            if (area is ILayoutAreaCollapsible la)
            {
                if (!la.Visible)
                    return;

                la.ProcessDescendants();
            }

            // Areas whose content range is not owned by an IMap are skipped without drawing
            // anything, not even the frame.
            if (!(area.ContentRange.Owner is IMap map))
                return;

            IDrawingCanvas canvas = context.Canvas;

            RenderMap(map, canvas, area);
            // RenderMap has already popped its canvas state, so the frame is drawn without the
            // map's clip or translation.
            GraphicalUtils.RenderFrame(canvas, area, false, true);
        }

        private static void RenderMap(IMap map, IDrawingCanvas canvas, ILayoutArea area)
        {
            try
            {
                canvas.PushState();
                // The clip is set before Translate, so it is given in the area's untranslated page
                // coordinates.
                canvas.IntersectClip(new RectangleFEx(
                    area.Left, area.Top,
                    area.Width, area.Height
                ));

                Translate(canvas, area);

                RectangleFEx areaBounds = new RectangleFEx(
                    0, 0,
                    map.Width.ToTwips(), map.Height.ToTwips()
                );
                // If the map's own Width and Height give an empty rectangle, the map is laid out
                // to the area's width and height.
                if (areaBounds.IsEmpty)
                {
                    areaBounds = new RectangleFEx(0, 0, area.Width, area.Height);
                }

                List<InteractiveArea> iAreas = new List<InteractiveArea>();
                MapRenderer.Render(map, canvas, iAreas, areaBounds, area.Page.PageNumber);
                // Only a concrete LayoutArea gets interactive regions; other ILayoutArea
                // implementations draw the map but register none.
                if (area is LayoutArea layoutArea)
                    RegisterInteractivity(layoutArea, iAreas);
            }
            finally
            {
                canvas.PopState();
            }
        }

        private static void RegisterInteractivity(
            ILayoutAreaInternal area,
            IEnumerable<InteractiveArea> regions
        )
        {
            MetadataDictionary interactive = InteractivityBuilder.InteractivityMap(area);
            // Without an interactivity map, the collected regions are dropped.
            if (interactive == null)
                return;

            PointFEx offset = CalcOffset(area);
            RegionEx region;
            foreach (var iArea in regions)
            {
                region = RegionEx.CreateRegion(iArea.Path);
                // The paths are built in the translated drawing space, so adding the offset used
                // by Translate places each region on the page.
                region.Translate(offset.X, offset.Y);
                interactive.Add(new GrapeCity.QuaveRen.Rendering.Components.InteractiveArea(
                    iArea.Id,
                    area,
                    VisualShape.Region(region)
                ));
            }
        }

        private static void Translate(IDrawingCanvas canvas, ILayoutArea area)
        {
            PointFEx offset = CalcOffset(area);
            canvas.TranslateTransform(offset.X, offset.Y);
        }

        private static PointFEx CalcOffset(ILayoutArea area)
        {
            // Example: Left 100, Top 50, StartHorzRange 0, StartVertRange 30 gives an offset of
            // (100, 20), so map content before the range start lies above the area and is clipped.
            // Any other range, or starts of zero, uses the area's corner.
            if (area.ContentRange is IStaticContentRange sCtx)
            {
                float offsetV = sCtx.StartVertRange;
                float offsetH = sCtx.StartHorzRange;
                if (offsetH > 0 || offsetV > 0)
                    return new PointFEx(area.Left - offsetH, area.Top - offsetV);
            }
            return new PointFEx(area.Left, area.Top);
        }
    }
}
