/*
 * Draws a map report item onto a page canvas and records its clickable regions on the layout area.
 * Render skips missing, hidden or non-map areas. RenderMap clips and shifts the canvas to the area
 * and passes drawing to MapRenderer. The regions MapRenderer collects are shifted by the same
 * CalcOffset offset before being added to the area. Canvas state is restored after drawing the
 * map, so the frame drawn afterwards uses the caller's transform and clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Layout;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  /// <summary>
  /// GraphicsRenderer for IMap
  /// </summary>
  internal sealed class MapGraphicsRenderer : IGraphicsRenderer, IRenderer
  {
    /// <summary>
    /// One shared instance is enough, because the class holds no per-instance state.
    /// </summary>
    public static readonly MapGraphicsRenderer Instance = new MapGraphicsRenderer();

    private MapGraphicsRenderer()
    {
    }

    public void Render(GraphicsRenderContext context, ILayoutArea area)
    {
      if (context == null || context.Canvas == null)
        return;

      if (area == null || area.ContentRange == null)
        return;

      if (area is ILayoutAreaCollapsible collapsibleArea && !collapsibleArea.Visible)
        return;

      if (!(area.ContentRange.Owner is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap map))
        return;

      RenderMap(map, context.MetricsProvider, context.Canvas, area);

      // The frame is drawn after the map and outside its saved canvas state; borders are skipped
      // when the area's parent is a row.
      GraphicalUtils.RenderFrame(context, area, false, !(area.Parent is LRow) && context.DoBorders);
    }

    private static void RenderMap(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap map, ITextMetricsProvider metricsProvider, IDrawingCanvas canvas, ILayoutArea area)
    {
      try
      {
        canvas.PushState();
 
        canvas.IntersectClip(new RectangleF(area.Left, area.Top, area.Width, area.Height));
        Translate(canvas, area);
        var rect = new RectangleF(0, 0, map.Width.ToTwips(), map.Height.ToTwips());
        // When the map's own size gives an empty rectangle, the full item size of a static content
        // range is used, or else the area size.
        if (rect.IsEmpty)
        {
          rect = area.ContentRange is IStaticContentRange content
            ? new RectangleF(0, 0, content.ItemWidth, content.ItemHeight)
            : new RectangleF(0, 0, area.Width, area.Height);
        }

        var interactives = new List<InteractiveArea>();
        string logo = null;
        if (map is Map reportMap)
          logo = reportMap.MapLicenseBanner;

        // Falls back to a default locator when the report item provides none.
        ResourceLocator locator = area.ReportItem?.GetService(typeof(ResourceLocator)) as ResourceLocator;
        if (locator == null)
          locator = new DefaultResourceLocator();

        MapRenderer.Render(map, logo, metricsProvider, canvas, locator, interactives, rect, area.Page?.PageNumber);

        if (area is LayoutArea layoutArea)
          RegisterInteractivity(layoutArea, interactives);
      }
      finally
      {
        // Runs even if drawing throws, so the clip and transform do not carry over to later items.
        canvas.PopState();
      }
    }

    private static void RegisterInteractivity(ILayoutAreaInternal area, IEnumerable<InteractiveArea> regions)
    {
      var areas = area.InteractivityAreas;
      if (areas == null)
        return;

      PointF offset = CalcOffset(area);
      foreach (InteractiveArea map in regions)
      {
        // Collected paths are in map coordinates; each is cloned before being shifted to page
        // coordinates, so the collected region's own path is left unchanged.
        var path = map.Path.Clone();
        path.Translate(offset.X, offset.Y);
        areas.Add(new Rendering.Components.InteractiveArea(
          map.Id,
          RegionEx.CreateRegion(path),
          map.Action,
          null));
      }
    }

    private static void Translate(IDrawingCanvas canvas, ILayoutArea area)
    {
      PointF offset = CalcOffset(area);
      // Prepending applies the offset in map coordinates, before any transform already on the
      // canvas.
      canvas.Transform = MatrixEx.Translate(canvas.Transform, offset.X, offset.Y, MatrixOrderEx.Prepend);
    }

    private static PointF CalcOffset(ILayoutArea area)
    {
      // For an item split across pages, such as area.Top 5000 with StartVertRange 3000, the origin
      // moves to 2000. The part of the map below 3000 then starts at the area top, and the clip
      // hides the rest.
      if (area.ContentRange is IStaticContentRange content)
      {
        var vertOffsetInItem = content.StartVertRange;
        var horzOffsetInItem = content.StartHorzRange;

        if (horzOffsetInItem > 0 || vertOffsetInItem > 0)
        {
          return new PointF(
            area.Left - horzOffsetInItem,
            area.Top - vertOffsetInItem);
        }
      }
      return new PointF(area.Left, area.Top);
    }
  }
}
