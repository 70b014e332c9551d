/*
 * Wraps another drawing canvas and passes every drawing call through unchanged, while recording
 * links, actions and tooltips into a shared InteractiveActionCollection that a viewer can hit-test
 * later. PreRender and PostRender bracket each layout area. PreRender tracks the target device of
 * the area's owning item on a stack. PostRender restores the enclosing device and records the
 * area's interactivity only when the device it was drawn under includes Screen. RenderAction and
 * RenderInteractiveArea record without any device check. Report-specific calls reach the inner
 * canvas only when it also implements IReportDrawingCanvas. PreRender and PostRender must come in
 * matched, nested pairs, or the device stack drifts.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    using RegionEx = GrapeCity.QuaveRen.Drawing.RegionEx;

    internal class InteractiveDrawingCanvas : Drawing.IDrawingCanvas, Rendering.GraphicalRenderers.IReportDrawingCanvas, Rendering.GraphicalRenderers.IInteractiveAreaRenderer
    {
        /// <summary>
        /// Shared with the creator of this canvas. This canvas only appends to it and never clears
        /// it.
        /// </summary>
        private readonly InteractiveActionCollection _actions;
        private readonly Drawing.IDrawingCanvas _drawingCanvas;
        /// <summary>
        /// The device kind in effect for the innermost area that changed it. PostRender reads it to
        /// decide whether the area that just finished was drawn for the screen.
        /// </summary>
        private PageReportModel.TargetDeviceKind _currentDevice = PageReportModel.TargetDeviceKind.All;
        /// <summary>
        /// Holds only the areas whose owner switched the device. When such an area ends, PostRender
        /// pops it to fall back to the enclosing device.
        /// </summary>
        private readonly System.Collections.Generic.Stack<Extensibility.Layout.ILayoutArea> _areas = new System.Collections.Generic.Stack<Extensibility.Layout.ILayoutArea>();

        public InteractiveDrawingCanvas(Drawing.IDrawingCanvas drawingCanvas, InteractiveActionCollection interactivity)
        {
            _drawingCanvas = drawingCanvas;
            _actions = interactivity;
        }

        /// <summary>
        /// Records an area handed in directly, using its region's bounds as the coarse rectangle.
        /// </summary>
        void Rendering.GraphicalRenderers.IInteractiveAreaRenderer.RenderInteractiveArea(Rendering.Components.InteractiveArea area)
        {
            _actions.AddAction(new InteractiveActionInfo(new System.Collections.Generic.List<Rendering.Components.InteractiveArea>
            {
                area
            }, area.Region.GetBounds()));
        }

        /// <summary>
        /// Pushes an area only when its owner's device differs from the current one. For example,
        /// with the current device All, a Screen item is pushed and Screen becomes current. A
        /// nested Screen item then pushes nothing, and neither does an area without an owner.
        /// </summary>
        bool Rendering.GraphicalRenderers.IReportDrawingCanvas.PreRender(Extensibility.Layout.ILayoutArea layoutArea)
        {
            var item = layoutArea.ContentRange?.Owner;
            if (item != null)
            {
                var newDevice = item.TargetDevice;
                if (_currentDevice != newDevice)
                {
                    _areas.Push(layoutArea);
                    _currentDevice = newDevice;
                }
            }
            // Forwards only when the inner canvas is itself a report canvas. The result returned
            // here is true either way.
            if (_drawingCanvas is Rendering.GraphicalRenderers.IReportDrawingCanvas renderer)
                renderer.PreRender(layoutArea);

            return true;
        }

        void Rendering.GraphicalRenderers.IReportDrawingCanvas.PostRender(Extensibility.Layout.ILayoutArea layoutArea)
        {
            // The inner canvas finishes the area before the device is restored below.
            if (_drawingCanvas is Rendering.GraphicalRenderers.IReportDrawingCanvas renderer)
                renderer.PostRender(layoutArea);
            // Captured before any pop, so an area that set the device itself is still judged by
            // that device.
            var renderedDevice = _currentDevice;

            // Reference equality means only the area that pushed itself pops here. The new top's
            // ReportItem then supplies the device, or All once the stack is empty.
            if (_areas.Count > 0 && _areas.Peek() == layoutArea)
            {
                _areas.Pop();
                var currentTarget = _areas.Count > 0 ? _areas.Peek().ReportItem.TargetDevice : PageReportModel.TargetDeviceKind.All;
                _currentDevice = currentTarget;
            }
            // Areas drawn for a device without the Screen flag add no interactivity. For example,
            // a print-only device ANDed with Screen gives 0, so the method returns here.
            if ((renderedDevice & PageReportModel.TargetDeviceKind.Screen) == 0)
                return;

            // The area's own rectangle serves both as the coarse hit rectangle and as the tooltip
            // region.
            var viewerArea = new System.Drawing.RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
            var rectToAdd = new System.Collections.Generic.List<Rendering.Components.InteractiveArea>();
            // An area without interactivity areas is allowed and contributes nothing from this
            // step.
            if (layoutArea.InteractivityAreas != null)
            {
                rectToAdd.AddRange(layoutArea.InteractivityAreas);
            }
            var owner = layoutArea.ContentRange?.Owner;
            // A tooltip covering the whole area is added only when the owner has non-empty tooltip
            // text and targets Screen. The text itself is read from layoutArea.ReportItem.
            if (!string.IsNullOrEmpty(owner?.ToolTip) && (owner.TargetDevice & PageReportModel.TargetDeviceKind.Screen) != 0)
            {
                rectToAdd.Add(new Rendering.Components.InteractiveArea("", RegionEx.CreateRegion(viewerArea), null, new Rendering.Components.Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
            }
            // Areas that end up with nothing to record add no entry to the collection.
            if (rectToAdd.Count > 0)
            {
                _actions.AddAction(new InteractiveActionInfo(rectToAdd, viewerArea));
            }
        }

        /// <summary>
        /// Forwards to the inner report canvas when there is one, then always records the action
        /// over the given rectangle. Only the inner canvas sees pageNumber.
        /// </summary>
        void Rendering.GraphicalRenderers.IReportDrawingCanvas.RenderAction(Extensibility.Rendering.Components.IAction action, System.Drawing.RectangleF area, int pageNumber)
        {
            if (_drawingCanvas is Rendering.GraphicalRenderers.IReportDrawingCanvas renderer)
                renderer.RenderAction(action, area, pageNumber);

            var interactiveArea = new Rendering.Components.InteractiveArea("", RegionEx.CreateRegion(area), action, null);
            _actions.AddAction(new InteractiveActionInfo(new System.Collections.Generic.List<Rendering.Components.InteractiveArea>
            {
                interactiveArea
            }, area));
        }

        /// <summary>
        /// Delayed-content text is dropped silently when the inner canvas is not a report canvas.
        /// The same holds for DrawDelayedString below.
        /// </summary>
        void Rendering.GraphicalRenderers.IReportDrawingCanvas.DrawStringWithDelayedContent(Drawing.FontInfo font, Drawing.BrushEx brush, System.Drawing.RectangleF layoutRectangle, Drawing.StringFormatEx format, Extensibility.Rendering.Components.ITextItem textBox)
        {
            (_drawingCanvas as Rendering.GraphicalRenderers.IReportDrawingCanvas)?.DrawStringWithDelayedContent(font, brush, layoutRectangle, format, textBox);
        }

        void Rendering.GraphicalRenderers.IReportDrawingCanvas.DrawDelayedString(string value, Drawing.FontInfo font, Drawing.BrushEx brush, System.Drawing.RectangleF layoutRectangle, Drawing.StringFormatEx format, Extensibility.Rendering.Components.ITextItem textBox)
        {
            (_drawingCanvas as Rendering.GraphicalRenderers.IReportDrawingCanvas)?.DrawDelayedString(value, font, brush, layoutRectangle, format, textBox);
        }

        /// <summary>
        /// Reports false when the inner canvas is not a report canvas, which matches the two
        /// methods above doing nothing in that case.
        /// </summary>
        bool Rendering.GraphicalRenderers.IReportDrawingCanvas.IsDrawStringWithDelayedContentSupported => (_drawingCanvas as Rendering.GraphicalRenderers.IReportDrawingCanvas)?.IsDrawStringWithDelayedContentSupported ?? false;

        /// <summary>
        /// From here on, every member passes straight to the inner canvas, including brushes, pens,
        /// clipping, state and transform. None of them records interactivity.
        /// </summary>
        Drawing.BrushEx Drawing.IDrawingCanvas.CreateSolidBrush(System.Drawing.Color color)
        {
            return _drawingCanvas.CreateSolidBrush(color);
        }

        Drawing.BrushEx Drawing.IDrawingCanvas.CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.Color color1, System.Drawing.Color color2, Drawing.BlendEx blend)
        {
            return _drawingCanvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
        }

        Drawing.BrushEx Drawing.IDrawingCanvas.CreateRadialGradientBrush(System.Drawing.PointF centerPoint, float radiusX, float radiusY, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor)
        {
            return _drawingCanvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
        }

        Drawing.BrushEx Drawing.IDrawingCanvas.CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.Color color1, System.Drawing.Color color2, System.Collections.Generic.IEnumerable<Drawing.GradientStopColor> stops)
        {
            return _drawingCanvas.CreateLinearGradientBrush(point1, point2, color1, color2, stops);
        }

        Drawing.BrushEx Drawing.IDrawingCanvas.CreateRadialGradientBrush(System.Drawing.PointF centerPoint, System.Drawing.PointF focusPoint, System.Drawing.PointF centerRadius, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor, System.Collections.Generic.IEnumerable<Drawing.GradientStopColor> stops, System.Drawing.RectangleF? brushBounds, System.Numerics.Matrix3x2? brushTransform)
        {
            return _drawingCanvas.CreateRadialGradientBrush(centerPoint, focusPoint, centerRadius, centerColor, surroundingColor, stops, brushBounds, brushTransform);
        }

        Drawing.BrushEx Drawing.IDrawingCanvas.CreateHatchBrush(Drawing.HatchStyleEx hatchStyle, System.Drawing.Color foreColor, System.Drawing.Color backColor)
        {
            return _drawingCanvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
        }

        Drawing.PenEx Drawing.IDrawingCanvas.CreatePen(System.Drawing.Color color, float width)
        {
            return _drawingCanvas.CreatePen(color, width);
        }

        Drawing.PenEx Drawing.IDrawingCanvas.CreatePen(System.Drawing.Color color)
        {
            return _drawingCanvas.CreatePen(color);
        }

        Drawing.ImageEx Drawing.IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image)
        {
            return _drawingCanvas.CreateImage(image);
        }

        Drawing.ImageEx Drawing.IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image, string cacheID)
        {
            return _drawingCanvas.CreateImage(image, cacheID);
        }

        void Drawing.IDrawingCanvas.DrawImage(Drawing.ImageEx image, float x, float y, float width, float height, float opacity)
        {
            _drawingCanvas.DrawImage(image, x, y, width, height, opacity);
        }

        void Drawing.IDrawingCanvas.DrawLine(Drawing.PenEx pen, System.Drawing.PointF from, System.Drawing.PointF to)
        {
            _drawingCanvas.DrawLine(pen, from, to);
        }

        void Drawing.IDrawingCanvas.DrawString(string value, Drawing.FontInfo font, Drawing.BrushEx brush, System.Drawing.RectangleF layoutRectangle, Drawing.StringFormatEx format)
        {
            _drawingCanvas.DrawString(value, font, brush, layoutRectangle, format);
        }

        void Drawing.IDrawingCanvas.DrawRectangle(Drawing.PenEx pen, System.Drawing.RectangleF rect)
        {
            _drawingCanvas.DrawRectangle(pen, rect);
        }

        void Drawing.IDrawingCanvas.FillRectangle(Drawing.BrushEx brush, System.Drawing.RectangleF rect)
        {
            _drawingCanvas.FillRectangle(brush, rect);
        }

        void Drawing.IDrawingCanvas.IntersectClip(System.Drawing.RectangleF rect)
        {
            _drawingCanvas.IntersectClip(rect);
        }

        void Drawing.IDrawingCanvas.IntersectClip(Drawing.PathEx path)
        {
            _drawingCanvas.IntersectClip(path);
        }

        /// <summary>
        /// State pushes and pops belong to the inner canvas, so callers must balance them there as
        /// usual.
        /// </summary>
        void Drawing.IDrawingCanvas.PushState()
        {
            _drawingCanvas.PushState();
        }

        void Drawing.IDrawingCanvas.PopState()
        {
            _drawingCanvas.PopState();
        }

        void Drawing.IDrawingCanvas.DrawEllipse(Drawing.PenEx pen, System.Drawing.RectangleF rect)
        {
            _drawingCanvas.DrawEllipse(pen, rect);
        }

        void Drawing.IDrawingCanvas.FillEllipse(Drawing.BrushEx brush, System.Drawing.RectangleF rect)
        {
            _drawingCanvas.FillEllipse(brush, rect);
        }

        void Drawing.IDrawingCanvas.DrawPolygon(Drawing.PenEx pen, System.Drawing.PointF[] polygon)
        {
            _drawingCanvas.DrawPolygon(pen, polygon);
        }

        void Drawing.IDrawingCanvas.FillPolygon(Drawing.BrushEx brush, System.Drawing.PointF[] polygon)
        {
            _drawingCanvas.FillPolygon(brush, polygon);
        }

        void Drawing.IDrawingCanvas.DrawLines(Drawing.PenEx pen, System.Drawing.PointF[] polyLine)
        {
            _drawingCanvas.DrawLines(pen, polyLine);
        }

        void Drawing.IDrawingCanvas.DrawAndFillPath(Drawing.PenEx pen, Drawing.BrushEx brush, Drawing.PathEx path)
        {
            _drawingCanvas.DrawAndFillPath(pen, brush, path);
        }

        Drawing.TextRenderingHintEx Drawing.IDrawingCanvas.TextRenderingHint
        {
            get => _drawingCanvas.TextRenderingHint;
            set => _drawingCanvas.TextRenderingHint = value;
        }

        Drawing.SmoothingModeEx Drawing.IDrawingCanvas.SmoothingMode
        {
            get => _drawingCanvas.SmoothingMode;
            set => _drawingCanvas.SmoothingMode = value;
        }

        /// <summary>
        /// The transform is applied by the inner canvas only. Rectangles recorded above come from
        /// layout coordinates as given.
        /// </summary>
        System.Numerics.Matrix3x2 Drawing.IDrawingCanvas.Transform
        {
            get => _drawingCanvas.Transform;
            set => _drawingCanvas.Transform = value;
        }
    }
}
