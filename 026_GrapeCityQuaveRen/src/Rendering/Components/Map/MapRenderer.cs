/*
 * Renders a map onto a drawing canvas and can also collect clickable areas for its parts. The
 * first Render wraps the caller's canvas in a device whose canvas forwards each draw call and also
 * records the drawn shape into every tracked element open at that moment. The second Render saves
 * the canvas quality settings, applies the map's anti-aliasing choices and runs the layout and
 * drawing pass, then restores the settings. That pass makes one renderer per sub-item, measures
 * each through a layout, and draws the viewport, then the docked items in z-order, then the
 * viewport errors. Recorded elements that have both a name and an action become interactive areas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class MapRenderer
	{
		/// <summary>
		/// Picks a renderer by the runtime type of the sub-item and returns null for any type not
		/// listed. The viewport renderer is the only one given the map's layers, the license
		/// provider and the tile provider factory that the map offers as a service.
		/// </summary>
		private static ComponentRenderer Decorate(IMapSubItem item, IMap map, IMapLicenseProvider licenseProvider)
		{
			switch (item ?? null)
			{
				case IMapViewport viewport:
					return new MapRenderer2(viewport, licenseProvider, map.Layers, map, (IMapTileProviderFactory) map.GetService(typeof(IMapTileProviderFactory)));

				case IMapColorScale colorScale:
					return new ColorScaleRenderer2(colorScale);

				case IMapDistanceScale distanceScale:
					return new MapDistanceScaleRenderer(distanceScale);

				case IMapLegend legend:
					return new MapLegendRenderer(legend);

				case IMapTitle title:
					return new MapTitleRenderer(title);

				default:
					return null;
			}
		}

        public static void Render(IMap map, string mapLicenseBanner, ITextMetricsProvider metricsProvider, IDrawingCanvas canvas, IList<InteractiveArea> interactivityAreas, RectangleF renderBounds, int? pageNumber)
        {
            // A null list means the caller wants no interactivity, so the tracker records nothing
            // and the method returns right after drawing.
            var needInteraction = interactivityAreas != null;

            MapRenderDevice device = new MapRenderDevice(map, mapLicenseBanner, metricsProvider, canvas, needInteraction);
            canvas.RenderBackdrop(map.Style, renderBounds);
            Render(map, device, renderBounds);

            if (!needInteraction)
            {
                return;
            }

            IDrawingCanvasEx canvasEx = canvas as IDrawingCanvasEx;

            // Tracked elements are visited in reverse enumeration order, so the list receives them
            // in the opposite order to the one in which they were recorded.
            foreach (var interactiveElement in device.InteractiveElements.Reverse())
            {
                var name = interactiveElement.Name;
                var action = Map.ResolveElementAction(interactiveElement.Element);

                // Elements with no name, or whose resolved action is empty, give no area.
                if (string.IsNullOrEmpty(name) || action.IsActionEmpty())
                {
                    continue;
                }

                // The path is cloned, so the area keeps its own copy of the geometry gathered by
                // the tracker.
                var i = new InteractiveArea(name, action, interactiveElement.Path.Clone());
                interactivityAreas.Add(i);

                // Only docked items such as titles and legends get a page action, and only when a
                // page number is given and the caller's canvas implements IDrawingCanvasEx.
                if (!(interactiveElement.Element is IMapDockableSubItem subItem) || pageNumber == null)
                {
                    continue;
                }

                canvasEx?.RenderAction(i.Action, i.Path.GetBounds(), pageNumber.Value);
            }
        }

		/// <summary>
		/// The previous smoothing and text hints are read before any change, and the finally block
		/// puts them back before PopState. The canvas is therefore restored even when RenderImpl
		/// throws, for example on empty bounds.
		/// </summary>
		public static void Render(IMap map, IMapRenderDevice device, RectangleF renderBounds)
		{
			var canvas = device.Canvas;
			var oldSmoothingMode = canvas.SmoothingMode;
			var oldTextRenderingHints = canvas.TextRenderingHint;
			try
			{
				canvas.PushState();
				ConfigureOutputQuality(map, canvas);
				RenderImpl(map, device, renderBounds);
			}
			finally
			{
				canvas.TextRenderingHint = oldTextRenderingHints;
				canvas.SmoothingMode = oldSmoothingMode;
				canvas.PopState();
			}
		}

		private static void RenderImpl(IMap map, IMapRenderDevice device, RectangleF renderBounds)
		{
			// RectangleF.IsEmpty is true when the width or the height is zero or less, so a 100x0
			// area throws here.
			if(renderBounds.IsEmpty)
				throw new ArgumentOutOfRangeException(nameof(renderBounds), "Render bounds can not be empty.");

			// The cache lets the renderer created while measuring a sub-item be reused when that
			// same sub-item is drawn, so each sub-item gets one renderer for the whole pass.
			var cache = new Dictionary<IMapSubItem, ComponentRenderer>();
			Func<IMapSubItem, ComponentRenderer> lookup = item =>
				{
					if(!cache.TryGetValue(item, out var result))
						cache[item] = result = Decorate(item, map, device.LicenseProvider);
					return result;
				};

			var mapSubitem = map.Viewport;
			var dockableItems = GatherDockableSubItems(map);
			// The layout asks each sub-item's renderer for its size through the device's text
			// metrics and canvas.
			var layout = new MapLayout((item, size) => lookup(item).Measure(device.TextMetricsProvider, device.Canvas, size));
			// Layout runs on a rectangle at the origin that takes only the width and height of
			// renderBounds.
			var layouts = layout.Layout(new RectangleF(0, 0, renderBounds.Width, renderBounds.Height), mapSubitem, dockableItems);

			var viewPortDecorated = lookup(mapSubitem) as MapRenderer2;
			viewPortDecorated?.Render(device, layouts[mapSubitem]);
			viewPortDecorated?.RenderTileCopyrights(device);

			// Docked items come already sorted by z-order, so items later in the sequence are
			// drawn over earlier ones and over the viewport.
			foreach(var dockableSubItem in dockableItems)
				lookup(dockableSubItem).Render(device, layouts[dockableSubItem]);

            // Errors are drawn last, so they appear above every other part of the map.
            viewPortDecorated?.RenderErrors(device);
        }

		private static void ConfigureOutputQuality(IMap map, IDrawingCanvas canvas)
		{
			// Shapes and text are set by two independent switches. For example, AntiAliasing.Text
			// gives HighSpeed shapes but anti-aliased text.
			switch(map.AntiAliasing)
			{
				case AntiAliasing.Graphics:
				case AntiAliasing.All:
					canvas.SmoothingMode = SmoothingModeEx.AntiAlias;
					break;

				default:
					canvas.SmoothingMode = SmoothingModeEx.HighSpeed;
					break;
			}

			switch(map.AntiAliasing)
			{
				case AntiAliasing.Text:
				case AntiAliasing.All:
					// If the quality value is none of the three listed cases, the text hint keeps
					// whatever value the canvas already had.
					switch(map.TextAntiAliasingQuality)
					{
						case TextAntiAliasingQuality.High:
							canvas.TextRenderingHint = TextRenderingHintEx.ClearTypeGridFit;
							break;

						case TextAntiAliasingQuality.Normal:
							canvas.TextRenderingHint = TextRenderingHintEx.AntiAlias;
							break;

						case TextAntiAliasingQuality.SystemDefault:
							canvas.TextRenderingHint = TextRenderingHintEx.SystemDefault;
							break;
					}

					break;

				default:
					canvas.TextRenderingHint = TextRenderingHintEx.SingleBitPerPixelGridFit;
					break;
			}
		}

		private static IEnumerable<IMapDockableSubItem> GatherDockableSubItems(IMap map)
		{
			List<IMapDockableSubItem> items = new List<IMapDockableSubItem>();
			items.AddRange(map.Titles.Cast<IMapDockableSubItem>());
			items.AddRange(map.Legends.Cast<IMapDockableSubItem>());
			items.Add(map.ColorScale);
			items.Add(map.DistanceScale);
			// Null and hidden items are dropped before sorting. The comparer gets the full
			// unfiltered list, so ties are broken by the order in which the items were added:
			// titles, then legends, then the color scale, then the distance scale.
			return items.Where(x => x != null && !x.Hidden).OrderBy(x => x, new ZOrderSort(items));
		}

		/// <summary>
		/// Orders docked items by ZIndex, and on equal ZIndex by position in the list it was given.
		/// For example, a title and a legend both at ZIndex 2 sort title first because titles were
		/// added first.
		/// </summary>
		private class ZOrderSort : IComparer<IMapDockableSubItem>
		{
			private readonly IList<IMapDockableSubItem> _collection;

			public ZOrderSort(IList<IMapDockableSubItem> collection)
			{
				_collection = collection;
			}

			int IComparer<IMapDockableSubItem>.Compare(IMapDockableSubItem x, IMapDockableSubItem y)
			{
				var xIndex = x.ZIndex;
				var yIndex = y.ZIndex;

				if (xIndex == yIndex)
				{
					xIndex = _collection.IndexOf(x);
					yIndex = _collection.IndexOf(y);
				}

				if (xIndex > yIndex)
				{
					return 1;
				}

				if (xIndex < yIndex)
				{
					return -1;
				}

				return 0;
			}
		}

		private sealed class MapRenderDevice : IMapRenderDevice
		{
			private readonly DrawingCanvas _canvas;
			private readonly InteractiveElementTracker _tracker;

			public MapRenderDevice(
				IMap map,
				string mapLicenseBanner,
                ITextMetricsProvider textMetricsProvider,
				IDrawingCanvas canvas,
				bool needInteraction)
			{
				if (map is null)
					throw new ArgumentNullException(nameof(map));

				if (canvas is null)
					throw new ArgumentNullException(nameof(canvas));

				// The tracker and the tracking canvas share state. Every shape drawn through
				// Canvas is added to the paths of the elements the tracker currently has open.
				_tracker = new InteractiveElementTracker(needInteraction);
				_canvas = new DrawingCanvas(canvas, _tracker);
				TextMetricsProvider = textMetricsProvider;
				// The culture is derived from the language set in the map style.
				Culture = TextLayoutService.CultureFromLanguage(map.Style.Language);
				// When the map offers no IReport service, the license level passed on is null.
				var report = map.GetService(typeof(IReport)) as IReport;
				LicenseProvider = new MapLicenseProvider(report?.LicenseLevel, mapLicenseBanner);
			}

			public IDrawingCanvas Canvas => _canvas;
			public ITextMetricsProvider TextMetricsProvider { get; }
			public IFormatProvider Culture { get; }
			public IMapLicenseProvider LicenseProvider { get; }

			public IInteractiveScope TrackInteractiveArea(object element, bool transparent)
			{
				return _tracker.TrackInteractiveArea(element, transparent);
			}

			public IInteractiveScope TrackInteractiveArea(object element, bool transparent, RectangleF bounds)
			{
				return _tracker.TrackInteractiveArea(element, transparent, bounds);
			}

			public IEnumerable<InteractiveElement> InteractiveElements => _tracker.InteractiveElements;

			private class InteractiveElementTracker
			{
				private readonly bool _needInteraction;
				/// <summary>
				/// Holds one entry per tracked element object, so entering the same element again
				/// reuses its entry instead of adding a new one.
				/// </summary>
				private readonly IDictionary<object, InteractiveElement> _interactiveElements = new Dictionary<object, InteractiveElement>();
				/// <summary>
				/// Holds the elements whose scopes are open, with the innermost element on top.
				/// </summary>
				private readonly Stack<InteractiveElement> _stack = new Stack<InteractiveElement>();

				public InteractiveElementTracker(bool needInteraction)
				{
					_needInteraction = needInteraction;
				}

				public IEnumerable<InteractiveElement> InteractiveElements => _interactiveElements.Values;

				public IInteractiveScope TrackInteractiveArea(object element, bool transparent)
				{
					return new ElementScope(() => StartProcess(element, null, transparent), () => EndProcess(element));
				}

				public IInteractiveScope TrackInteractiveArea(object element, bool transparent, RectangleF bounds)
				{
					return new ElementScope(() => StartProcess(element, bounds, transparent), () => EndProcess(element));
				}

				/// <summary>
				/// Each drawn path goes to every open element that takes part in tracking, so an
				/// outer element's area also covers what its nested elements draw.
				/// </summary>
				public void Track(PathEx path)
				{
					if (path.IsEmpty)
						return;

					foreach (InteractiveElement element in _stack.Where((element) => element.ParticipatesInTracking))
						element.Path.AddPath(path);
				}

				private void StartProcess(object element, RectangleF? bounds, bool transparent)
				{
					// With interaction off, nothing is ever pushed, so Track finds an empty stack
					// and records nothing.
					if (!_needInteraction)
						return;

					// An element entered more than once keeps one entry, and its path gathers the
					// bounds from every entry. Its name is fixed on the first entry from the
					// innermost open element's name, which already holds its ancestors, joined with
					// dots, for example a parent named "Layer1.Pt3" and an element named "Marker"
					// give "Layer1.Pt3.Marker".
					if (!_interactiveElements.TryGetValue(element, out var current))
					{
						var name = _stack.Take(1).Select(x => x.Name).Concat(new[] { Map.ResolveElementName(element) }).Aggregate((a, x) => a + "." + x);
						// The participation flag is fixed on the first entry. A transparent
						// element is still pushed, so it still passes its name on to nested
						// elements, but it gathers no geometry.
						_interactiveElements.Add(element, current = new InteractiveElement(element, name, new PathEx(), !transparent));
					}

					if (bounds != null && current.ParticipatesInTracking)
						current.Path.AddRectangle(new RectangleF(bounds.Value.X, bounds.Value.Y, bounds.Value.Width, bounds.Value.Height));

					_stack.Push(current);
				}

				private void EndProcess(object element)
				{
					if (!_needInteraction)
						return;

					// Scopes must be closed in reverse order of opening. Closing an outer scope
					// while an inner one is still open throws here.
					var current = _stack.Peek();
					if(current.Element != element)
						throw new InvalidOperationException("The scope was resolved in incorrect order.");

					_stack.Pop();
				}

				/// <summary>
				/// Tracking starts as soon as the scope is constructed, and the end action runs on
				/// the first Dispose only. A later Dispose does nothing.
				/// </summary>
				private class ElementScope : IInteractiveScope
				{
					private Action _action;

					public ElementScope(Action startAction, Action endAction)
					{
						startAction();
						_action = endAction;
					}

					public void Dispose()
					{
						if (_action == null)
							return;

						_action();
						_action = null;
					}
				}
			}

			private sealed class DrawingCanvas : IDrawingCanvasEx
			{
				private readonly IDrawingCanvas _canvas;
				private readonly InteractiveElementTracker _tracker;

				public DrawingCanvas(IDrawingCanvas canvas, InteractiveElementTracker tracker)
				{
					if (canvas == null)
						throw new ArgumentNullException(nameof(canvas));

					if (tracker == null)
						throw new ArgumentNullException(nameof(tracker));

					_canvas = canvas;
					_tracker = tracker;
				}

				private void TrackLine(PointF[] line, float width)
				{
					var path = new PathEx();
					path.AddLines(line);
					TrackPath(path, width);
				}

				private void TrackPolygon(PointF[] polygon)
				{
					var path = new PathEx();
					path.AddLines(polygon);
					path.CloseAllFigures();
					TrackPath(path);
				}

				private void TrackPolygon(PointF[] polygon, float width)
				{
					var path = new PathEx();
					path.AddLines(polygon);
					path.CloseAllFigures();
					TrackPath(path, width);
				}

				private void TrackRectangle(RectangleF rect)
				{
					var path = new PathEx();
					path.AddRectangle(rect);
					TrackPath(path);
				}

				private void TrackRectangle(RectangleF rect, float width)
				{
					var path = new PathEx();
					path.AddRectangle(rect);
					TrackPath(path, width);
				}

				private void TrackEllipse(RectangleF rect)
				{
					var path = new PathEx();
					path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
					TrackPath(path);
				}

				private void TrackEllipse(RectangleF rect, float width)
				{
					var path = new PathEx();
					path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
					TrackPath(path, width);
				}

				private void TrackPath(PathEx path)
				{
					TrackPath(path, null);
				}

				/// <summary>
				/// A stroked shape is widened by the pen width, so the recorded area covers the
				/// drawn outline and not just its centre line.
				/// </summary>
				private void TrackPath(PathEx path, float? width)
				{
					if (width != null)
						path.Widen(width.Value);

					_tracker.Track(path);
				}

				#region IDrawingCanvas

				public TextRenderingHintEx TextRenderingHint { get => _canvas.TextRenderingHint; set => _canvas.TextRenderingHint = value; }
				public SmoothingModeEx SmoothingMode { get => _canvas.SmoothingMode; set => _canvas.SmoothingMode = value; }
				public BrushEx CreateSolidBrush(Color color) => _canvas.CreateSolidBrush(color);
				public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null) => _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
				public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor) => _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
				public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor) => _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
				public PenEx CreatePen(Color color, float width) => _canvas.CreatePen(color, width);
				public PenEx CreatePen(Color color) => _canvas.CreatePen(color);
				public ImageEx CreateImage(ImageInfo image) => _canvas.CreateImage(image);
				public ImageEx CreateImage(ImageInfo image, string cacheID) => _canvas.CreateImage(image, cacheID);
				public RectangleF ClipBounds => _canvas.ClipBounds;
				public void IntersectClip(RectangleF rect) => _canvas.IntersectClip(rect);
				public void IntersectClip(PathEx path) => _canvas.IntersectClip(path);
				public System.Numerics.Matrix3x2 Transform { get => _canvas.Transform; set => _canvas.Transform = value; }
				public void PushState() => _canvas.PushState();
				public void PopState() => _canvas.PopState();

				public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
				{
					_canvas.DrawImage(image, x, y, width, height, opacity);
					TrackRectangle(new RectangleF(x, y, width, height));
				}

				public void DrawLine(PenEx pen, PointF x, PointF y)
				{
					// A single line goes through DrawLines, so it is drawn and tracked in the same
					// way as a polyline.
					DrawLines(pen, new[] { x, y });
				}

				public void DrawLines(PenEx pen, PointF[] polyline)
				{
					_canvas.DrawLines(pen, polyline);
					TrackLine(polyline, pen.Width);
				}

				public void DrawRectangle(PenEx pen, RectangleF rect)
				{
					_canvas.DrawRectangle(pen, rect);
					TrackRectangle(rect, pen.Width);
				}

				public void FillRectangle(BrushEx brush, RectangleF rect)
				{
					_canvas.FillRectangle(brush, rect);
					TrackRectangle(rect);
				}

				public void DrawEllipse(PenEx pen, RectangleF rect)
				{
					_canvas.DrawEllipse(pen, rect);
					TrackEllipse(rect, pen.Width);
				}

				public void FillEllipse(BrushEx brush, RectangleF rect)
				{
					_canvas.FillEllipse(brush, rect);
					TrackEllipse(rect);
				}

				public void DrawPolygon(PenEx pen, PointF[] polygon)
				{
					_canvas.DrawPolygon(pen, polygon);
					TrackPolygon(polygon, pen.Width);
				}

				public void FillPolygon(BrushEx brush, PointF[] polygon)
				{
					_canvas.FillPolygon(brush, polygon);
					TrackPolygon(polygon);
				}

				/// <summary>
				/// The path is recorded as drawn, without being widened by the pen.
				/// </summary>
				public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
				{
					_canvas.DrawAndFillPath(pen, brush, path);
					TrackPath(path);
				}

				/// <summary>
				/// Text drawn here is forwarded only, so it adds nothing to any tracked area.
				/// </summary>
				public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
				{
					_canvas.DrawString(value, font, brush, layoutRectangle, format);
				}

                #endregion IDrawingCanvas

                #region IDrawingCanvasEx

                /// <summary>
                /// When the wrapped canvas lacks the extended interface, the calls in this region
                /// do nothing or fall back. Delayed content is skipped, a delayed string is drawn
                /// as plain text, support reports false and PreRender reports true.
                /// </summary>
                public void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textItem)
                {
                    (_canvas as IDrawingCanvasEx)?.DrawStringWithDelayedContent(font, brush, layoutRectangle, format, textItem);
                }

                public void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
                {
                    if (_canvas is IDrawingCanvasEx canvasEx)
                    {
                        canvasEx.DrawDelayedString(value, font, brush, layoutRectangle, format, textBox);
                    }
                    else
                    {
                        _canvas.DrawString(value, font, brush, layoutRectangle, format);
                    }
                }

                public bool IsDrawStringWithDelayedContentSupported => (_canvas as IDrawingCanvasEx)?.IsDrawStringWithDelayedContentSupported ?? false;

                public void RenderAction(IAction action, RectangleF area, int pageNumber) => (_canvas as IDrawingCanvasEx)?.RenderAction(action, area, pageNumber);

                public bool PreRender(ILayoutArea layoutArea) => (_canvas as IDrawingCanvasEx)?.PreRender(layoutArea) ?? true;

                public void PostRender(ILayoutArea layoutArea) => (_canvas as IDrawingCanvasEx)?.PostRender(layoutArea);
                #endregion IDrawingCanvasEx
            }
		}

		/// <summary>
		/// Holds one tracked element: the source object, its dotted name, the geometry gathered
		/// while its scopes were open, and whether it gathers geometry at all.
		/// </summary>
		private class InteractiveElement
		{
			public InteractiveElement(object element, string name, PathEx path, bool participatesInTracking)
			{
				Element = element;
				Name = name;
				Path = path;
				ParticipatesInTracking = participatesInTracking;
			}

			public object Element { get; private set; }
			public string Name { get; private set; }
			public PathEx Path { get; private set; }
			public bool ParticipatesInTracking { get; private set; }
		}
	}
}
