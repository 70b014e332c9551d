/*
 * Wraps another drawing canvas, passing drawing, state and resource calls through to it while
 * recording interactive regions on the side. When a layout area finishes rendering, PostRender
 * walks the chart data points of that area and turns each point's image-map coordinates into a
 * rectangle offset by the area's position. It sends each rectangle through RenderAction, then
 * closes the recorder's links and adds toggle and sorting regions for the whole area. RenderAction
 * first forwards to the inner canvas when that canvas supports the extended interface, then
 * records bookmark, hyperlink and drill-through rectangles when a recorder was supplied. Some
 * degenerate shapes are filtered before they reach the inner canvas, and four-point axis-aligned
 * polygons are drawn as rectangles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Extended members are implemented explicitly, so callers reach them only through the
    /// interfaces. Each one checks whether the wrapped canvas also implements IDrawingCanvasEx, and
    /// falls back or skips that step when it does not.
    /// </summary>
    internal sealed class ActionTrackingCanvas : IDrawingCanvasEx, IDrawingCanvas, IDisposable
    {
        /// <summary>
        /// The wrapped canvas receives the drawing calls and is dereferenced without a null check.
        /// </summary>
        private readonly IDrawingCanvas _canvas;
        /// <summary>
        /// Optional; when null, delayed text is not recorded, and delayed-content support depends
        /// only on the wrapped canvas.
        /// </summary>
        private readonly DelayedContentRenderer _delayedContentRenderer;
        /// <summary>
        /// Optional link recorder; when null, PostRender and RenderAction only forward to the
        /// wrapped canvas and record nothing.
        /// </summary>
        private readonly ActionLinkRecorder _actionsRenderer;

        public ActionTrackingCanvas(IDrawingCanvas graphics, DelayedContentRenderer delayedContentRenderer = null, ActionLinkRecorder actionsRenderer = null)
        {
            _canvas = graphics;
            _delayedContentRenderer = delayedContentRenderer;
            _actionsRenderer = actionsRenderer;
        }

        /// <summary>
        /// Returns true by default when the wrapped canvas lacks the extended interface.
        /// </summary>
        bool IDrawingCanvasEx.PreRender(ILayoutArea layoutArea)
        {
            return (_canvas as IDrawingCanvasEx)?.PreRender(layoutArea) ?? true;
        }

        void IDrawingCanvasEx.PostRender(ILayoutArea layoutArea)
        {
            (_canvas as IDrawingCanvasEx)?.PostRender(layoutArea);
            // Nothing is recorded without a recorder or without a page, since every recorded
            // rectangle needs a page number.
            if (_actionsRenderer == null)
                return;
            if (layoutArea.Page == null)
                return;

            // This wrapper is passed in, so chart data-point links go through its own
            // RenderAction. That way they reach the wrapped canvas too and are recorded before
            // FinishLinks is called.
            AddChartDataPointActions(this, layoutArea);
            _actionsRenderer.FinishLinks();
            int pageNumber = layoutArea.Page.PageNumber;
            // Toggle and sorting regions cover the whole layout area; for example, an area at
            // (10,20) sized 100x50 yields a rectangle spanning (10,20) to (110,70).
            var rect = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
            // A region is added only for items with a non-empty action key, and an item
            // implementing both controller interfaces gets both regions.
            if (layoutArea.ReportItem is IToggleController toggleController &&
                !string.IsNullOrEmpty(toggleController.ActionKey))
                _actionsRenderer.AddToggle(toggleController.ActionKey, pageNumber, rect);

            if (layoutArea.ReportItem is ISortingController sortController && !string.IsNullOrEmpty(sortController.ActionKey))
                _actionsRenderer.AddSorting(sortController.ActionKey, pageNumber, rect);
        }

        /// <summary>
        /// The delayed record captures this wrapper and the wrapped canvas's transform as it stands
        /// at the time of the call.
        /// </summary>
        void IDrawingCanvasEx.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
            (_canvas as IDrawingCanvasEx)?.DrawStringWithDelayedContent(font, brush, layoutRectangle, format, textBox);
            // Delayed content is recorded only when a delayed content renderer was supplied.
            _delayedContentRenderer?.AddDelayedContent(this, _canvas.Transform, font, brush, layoutRectangle, format, textBox);
        }

        /// <summary>
        /// Canvases without the extended interface still get the value drawn, through a plain
        /// DrawString on the wrapped canvas rather than through this wrapper's DrawString.
        /// </summary>
        void IDrawingCanvasEx.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
            if (_canvas is IDrawingCanvasEx canvas)
                canvas.DrawDelayedString(value, font, brush, layoutRectangle, format, textBox);
            else
                _canvas.DrawString(value, font, brush, layoutRectangle, format);
        }

        /// <summary>
        /// Support is reported if this wrapper can record delayed content or the wrapped canvas
        /// supports it itself; the comparison with true treats a missing extended interface as
        /// false.
        /// </summary>
        bool IDrawingCanvasEx.IsDrawStringWithDelayedContentSupported => _delayedContentRenderer != null || (_canvas as IDrawingCanvasEx)?.IsDrawStringWithDelayedContentSupported == true;

        void IDrawingCanvasEx.RenderAction(IAction action, RectangleF area, int pageNumber)
        {
            (_canvas as IDrawingCanvasEx)?.RenderAction(action, area, pageNumber);
            if (_actionsRenderer == null)
                return;
            var x = area.Left;
            var y = area.Top;
            var w = area.Width;
            var h = area.Height;
            var rect = new RectangleF(x, y, w, h);
            // Each action kind is recorded only when its target is present, and other action types
            // are ignored. An empty bookmark or hyperlink records nothing, and neither does a
            // missing drill-through or one without a report name.
            switch (action.ActionType)
            {
                case ActionType.BookmarkLink:
                    if (string.IsNullOrEmpty(action.BookmarkLink))
                        return;
                    _actionsRenderer.AddBookmarkLink(action.BookmarkLink, pageNumber, rect);
                    return;
                case ActionType.HyperLink:
                    if (string.IsNullOrEmpty(action.HyperLink))
                        return;
                    _actionsRenderer.AddHyperLink(action.HyperLink, pageNumber, rect);
                    return;
                // This guarded case must come before the plain DrillThrough case, because cases
                // are tried in order and the next one dereferences Drillthrough.
                case ActionType.DrillThrough when action.Drillthrough == null || string.IsNullOrEmpty(action.Drillthrough.ReportName):
                    return;
                case ActionType.DrillThrough:
                {
                    // The capacity is only a hint; omitted or unnamed parameters are skipped, and
                    // a repeated name keeps its last value.
                    var parameters = new Dictionary<string, object>(action.Drillthrough.NumberOfParameters);
                    foreach (var p in action.Drillthrough.Parameters)
                    {
                        if (p.Omit || string.IsNullOrEmpty(p.Name))
                            continue;
                        parameters[p.Name] = p.Value;
                    }

                    _actionsRenderer.AddDrillThroughLink(action.Drillthrough.ReportName, parameters, pageNumber, rect);
                    break;
                }
            }
        }

        /// <summary>
        /// Resource creation, rendering modes, clipping and state calls pass straight through to
        /// the wrapped canvas.
        /// </summary>
        BrushEx IDrawingCanvas.CreateSolidBrush(Color color) => _canvas.CreateSolidBrush(color);
        BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend) => _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
        BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor) => _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
        BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor) => _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
        PenEx IDrawingCanvas.CreatePen(Color color, float width) => _canvas.CreatePen(color, width);
        PenEx IDrawingCanvas.CreatePen(Color color) => _canvas.CreatePen(color);
        ImageEx IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image) => _canvas.CreateImage(image);
        ImageEx IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image, string cacheId) => _canvas.CreateImage(image, cacheId);

        void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity) => _canvas.DrawImage(image, x, y, width, height, opacity);

        void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
        {
            // Boxes with a negative width or height are dropped, while zero-size boxes still pass
            // through.
            if (layoutRectangle is { Width: < 0 } or { Height: < 0 })
                return;
            _canvas.DrawString(value, font, brush, layoutRectangle, format);
        }

        TextRenderingHintEx IDrawingCanvas.TextRenderingHint
        {
            get => _canvas.TextRenderingHint;
            set => _canvas.TextRenderingHint = value;
        }

        SmoothingModeEx IDrawingCanvas.SmoothingMode
        {
            get => _canvas.SmoothingMode;
            set => _canvas.SmoothingMode = value;
        }

        RectangleF IDrawingCanvas.ClipBounds => _canvas.ClipBounds;
        void IDrawingCanvas.IntersectClip(RectangleF rect) => _canvas.IntersectClip(rect);

        void IDrawingCanvas.IntersectClip(PathEx path) => _canvas.IntersectClip(path);

        /// <summary>
        /// The transform is not stored here; setting it changes the wrapped canvas, whose value
        /// DrawStringWithDelayedContent captures.
        /// </summary>
        Matrix3x2 IDrawingCanvas.Transform
        {
            get => _canvas.Transform;
            set => _canvas.Transform = value;
        }

        void IDrawingCanvas.PushState() => _canvas.PushState();
        void IDrawingCanvas.PopState() => _canvas.PopState();

        void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to) => _canvas.DrawLine(pen, from, to);
        void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect) => _canvas.DrawRectangle(pen, rect);
        void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect) => _canvas.FillRectangle(brush, rect);
        void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect) => _canvas.DrawEllipse(pen, rect);
        void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect) => _canvas.FillEllipse(brush, rect);

        /// <summary>
        /// Fewer than two points draws nothing, and a four-point axis-aligned polygon becomes a
        /// DrawRectangle call.
        /// </summary>
        void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] polygon)
        {
            if (polygon.Length < 2)
                return;
            if (IsRect(polygon, out var r))
                _canvas.DrawRectangle(pen, r);
            else
                _canvas.DrawPolygon(pen, polygon);
        }

        /// <summary>
        /// Same filtering as DrawPolygon, except that a recognized rectangle is filled with
        /// FillRectangle.
        /// </summary>
        void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
        {
            if (polygon.Length < 2)
                return;

            if (IsRect(polygon, out var r))
                _canvas.FillRectangle(brush, r);
            else
                _canvas.FillPolygon(brush, polygon);
        }

        /// <summary>
        /// A polyline needs at least two points, so shorter ones are skipped.
        /// </summary>
        void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
        {
            if (polyLine.Length < 2)
                return;
            _canvas.DrawLines(pen, polyLine);
        }

        /// <summary>
        /// Empty paths are skipped before they reach the wrapped canvas.
        /// </summary>
        void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx pathEx)
        {
            if (pathEx.IsEmpty)
                return;
            _canvas.DrawAndFillPath(pen, brush, pathEx);
        }

        /// <summary>
        /// Recognizes four points that trace an axis-aligned rectangle, with the first edge either
        /// vertical or horizontal; for anything else it returns false and an empty rectangle.
        /// </summary>
        private static bool IsRect(PointF[] polyLine, out RectangleF rect)
        {
            rect = RectangleF.Empty;
            if (polyLine == null)
                return false;
            if (polyLine.Length != 4)
                return false;
            // Case where edge 0-1 is vertical: for example, (0,0),(0,5),(8,5),(8,0) gives X 0, Y
            // 0, width 8 and height 5.
            if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X && 
                polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
            {
                rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[2].X), Math.Min(polyLine[0].Y, polyLine[1].Y),
                    Math.Abs(polyLine[0].X - polyLine[2].X), Math.Abs(polyLine[0].Y - polyLine[1].Y));
                return true;
            }

            // Case where edge 0-1 is horizontal: for example, (0,0),(8,0),(8,5),(0,5) gives the
            // same 8 by 5 rectangle.
            if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X
                && polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
            {
                rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[1].X), Math.Min(polyLine[0].Y, polyLine[2].Y),
                    Math.Abs(polyLine[0].X - polyLine[1].X), Math.Abs(polyLine[0].Y - polyLine[2].Y));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The canvas is typed as IDrawingCanvasEx, so each region goes through the explicit
        /// RenderAction.
        /// </summary>
        private static void AddChartDataPointActions(IDrawingCanvasEx canvas, ILayoutArea layoutArea)
        {
            if (!(layoutArea.ReportItem is IChart chart))
                return;

            if (layoutArea.Page == null)
                return;
            // Series are walked in ascending order, while categories are walked from last to
            // first.
            for (int s = 0, sLen = chart.DataPointCollection.SeriesCount; s < sLen; s++)
            {
                for (int c = chart.DataPointCollection.CategoryCount - 1; c >= 0; c--)
                {
                    var p = chart.DataPointCollection[s, c];
                    // Points without an action or without any map areas are skipped.
                    if (p?.Action == null || p.MapAreas == null || p.MapAreas.Count == 0)
                        continue;
                    
                    foreach (ImageMapArea area in p.MapAreas)
                    {
                        // Coordinates are read as flat x,y pairs, starting the bounding box at the
                        // first pair; the loop advances i twice per pass. For example,
                        // 2,3,10,3,10,9 gives x from 2 to 10 and y from 3 to 9, so width 8 and
                        // height 6.
                        float xMin = area.Coordinates[0], yMin = area.Coordinates[1];
                        float xMax = area.Coordinates[0], yMax = area.Coordinates[1];

                        for (int i = 0; i < area.Coordinates.Length; i++)
                        {
                            var x = area.Coordinates[i];
                            xMin = Math.Min(xMin, x);
                            xMax = Math.Max(xMax, x);
                            i++;
                            var y = area.Coordinates[i];
                            yMin = Math.Min(yMin, y);
                            yMax = Math.Max(yMax, y);
                        }

                        // Areas with zero width or height, such as a single point or a flat line,
                        // produce no region.
                        if (xMin == xMax || yMin == yMax)
                            continue;

                        // Map coordinates are offset by the layout area's left and top before
                        // being recorded with the area's page number.
                        canvas.RenderAction(p.Action, new RectangleF(
                            layoutArea.Left + xMin,
                            layoutArea.Top + yMin,
                            xMax - xMin,
                            yMax - yMin
                        ), layoutArea.Page.PageNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Disposal is passed to the wrapped canvas when it is disposable; the recorders are not
        /// disposed here.
        /// </summary>
        public void Dispose() => (_canvas as IDisposable)?.Dispose();
    }
}
