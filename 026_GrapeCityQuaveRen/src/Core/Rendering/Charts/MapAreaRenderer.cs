/*
 * Draws a map layout area onto a canvas and records its clickable regions on the layout area.
 * Render checks the canvas, content range and visibility, then RenderMap clips to the area, moves
 * the canvas origin by the area offset, picks a drawing size and hands off to MapRenderer, which
 * fills a list of interactive areas. Those areas are shifted by the same offset and added to the
 * layout area's interactivity list. The frame is drawn last, after the pushed canvas state has
 * been restored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;
using InteractiveArea = GrapeCity.QuaveRen.Rendering.Components.Map.InteractiveArea;
using PageInteractiveArea = GrapeCity.QuaveRen.Rendering.Components.InteractiveArea;
using GraphicsRenderContext = GrapeCity.QuaveRen.Drawing.GraphicsRenderContext;


namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapAreaRenderer :
		IGraphicsRenderer
	{
		private MapAreaRenderer() { }

		public void Render(GraphicsRenderContext context, ILayoutArea area)
		{
			if (context?.Canvas == null) return;
			if (area?.ContentRange == null) return;
			var layoutAreaCollapsible = area as ILayoutAreaCollapsible;
			if (layoutAreaCollapsible != null)
				if (!layoutAreaCollapsible.Visible)
					return;
			var map = area.ContentRange.Owner as IMap;
			if (map == null) return;
			RenderMap(map, context.MetricsProvider, context.Canvas, area);
			// Runs after RenderMap has popped its state, so the frame uses the unclipped,
			// untranslated canvas; borders are skipped inside a CellListArea or when DoBorders is
			// off.
			FrameRenderer.RenderFrame(context.Canvas, area, false,
				!(area.Parent is CellListArea) && context.DoBorders);
		}

		public static readonly MapAreaRenderer Instance = new MapAreaRenderer();

		private static void RenderMap(IMap map,
			ITextMetricsProvider metricsProvider,
			IDrawingCanvas canvas, ILayoutArea area)
		{
			try
			{
				canvas.PushState();
				canvas.IntersectClip(new RectangleF(area.Left,
					area.Top, area.Width, area.Height));
				ApplyOffset(canvas, area);
				float x = 0;
				float y = 0;
				var width = map.Width.ToTwips();
				var height = map.Height.ToTwips();
				var region = new RectangleF(x, y, width, height);
				// RectangleF.IsEmpty is true when width or height is zero or less, e.g. a
				// zero-width map in a 1440 by 720 area with no static range draws into
				// 0,0,1440,720.
				if (region.IsEmpty)
				{
					var staticContentRange =
						area.ContentRange as IStaticContentRange;
					region = staticContentRange == null
						? new RectangleF(0, 0, area.Width, area.Height)
						: new RectangleF(0, 0,
							staticContentRange.ItemWidth,
							staticContentRange.ItemHeight);
				}
				var interactiveAreas = new List<InteractiveArea>();
				string banner = null;
				if (map is Map)
					banner = (map as Map).MapLicenseBanner;
				MapRenderer.Render(map, banner, metricsProvider, canvas,
					interactiveAreas, region, area.Page?.PageNumber);
				var interactiveArea = area as LayoutArea2;
				if (interactiveArea != null)
					AddInteractivityAreas(interactiveArea, interactiveAreas);
			}
			finally { canvas.PopState(); }
		}

		private static void AddInteractivityAreas(InteractiveLayoutArea area, IEnumerable<InteractiveArea> regions)
		{
			var areas = area.InteractivityAreas;
			if (areas == null)  return;
			var topLeft = GetOffset(area);
			foreach (var interactiveArea in regions)
			{
				// Cloned so translating does not move the path MapRenderer produced; the shift
				// matches ApplyOffset so regions line up with where the map was drawn.
				var path = interactiveArea.Path.Clone();
				path.Translate(topLeft.X, topLeft.Y);
				areas.Add(new PageInteractiveArea(interactiveArea.Id,
					RegionEx.CreateRegion(path), interactiveArea.Action, null));

			}
		}

		private static void ApplyOffset(IDrawingCanvas canvas, ILayoutArea area)
		{
			var t = GetOffset(area);
			// Prepend applies the shift before the existing transform, so map coordinates are
			// moved in area space first.
			canvas.Transform = MatrixEx.Translate(
				canvas.Transform, t.X, t.Y, MatrixOrderEx.Prepend);
		}

		private static PointF GetOffset(ILayoutArea area)
		{
			var staticContentRange =
				area.ContentRange as IStaticContentRange;
			var startHorzRange = staticContentRange?.StartHorzRange ?? 0;
			var startVertRange = staticContentRange?.StartVertRange ?? 0;
			// With Left 1000 and StartHorzRange 300 the origin is 700, so the map's first 300
			// twips fall outside the clip; zero, missing or negative starts use the plain
			// top-left.
			return startHorzRange > 0 || startVertRange > 0
				? new PointF(area.Left - startHorzRange,
					area.Top - startVertRange)
				: new PointF(area.Left, area.Top);
		}
	}
}
