/*
 * Wraps another drawing canvas and passes every drawing, brush, pen, image and state call straight
 * to it, while recording clickable regions, actions and tooltips into the shared PageInteractivity
 * so a viewer can hit-test the page later. The report-specific calls (PreRender, PostRender,
 * RenderAction and the delayed-string pair) are forwarded only when the inner canvas also
 * implements IReportDrawingCanvas. PreRender and PostRender must arrive as nested, matching pairs.
 * Together they keep a stack of the layout areas that changed the target device, and PostRender
 * uses the device in force to decide whether an area's interactivity is recorded.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
  /// <summary>
  /// Canvas that catches <see cref="InteractiveArea"/> or <see cref="IAction"/> and adds stores it as an action info with an area.
  /// </summary>
  internal class InteractiveCanvas:IDrawingCanvas, IReportDrawingCanvas, IInteractiveAreaRenderer
  {
    /// <summary>
    /// Shared with the caller, which owns it; this class only appends entries and never reads or
    /// clears them.
    /// </summary>
    private readonly PageInteractivity _actions;
    private readonly IDrawingCanvas _drawingCanvas;

    /// <summary>
    /// Neither argument is checked; a null drawingCanvas fails on the first forwarded drawing call,
    /// and a null interactivity fails on the first recorded action.
    /// </summary>
    public InteractiveCanvas(IDrawingCanvas drawingCanvas, PageInteractivity interactivity)
    {
      _drawingCanvas = drawingCanvas;
      _actions = interactivity;
    }

    void IInteractiveAreaRenderer.RenderInteractiveArea(InteractiveArea area)
    {
      // The region's bounding box becomes the entry's Rect, the coarse test HitTest applies before
      // asking the region itself.
      _actions.AddAction(new ActionInfo(new List<InteractiveArea>(){area}, area.Region.GetBounds()));
    }

    bool IReportDrawingCanvas.PreRender(Extensibility.Layout.ILayoutArea layoutArea)
    {
      // Only areas whose content has an owning item can change the device; areas without one leave
      // the stack and _currentDevice untouched.
      var currentItem = layoutArea.ContentRange?.Owner;
      if( currentItem != null)
      {
        var target = currentItem.TargetDevice;
        // An area is pushed only when its device differs from the current one, so nested items on
        // the same device add no entries. Example: a table marked Display holding a textbox also
        // marked Display pushes just the table, while a child with any other device value pushes
        // again.
        if (_currentDevice != target)
        {
          _areas.Push(layoutArea);
          _currentDevice = target;
        }
      }

      (_drawingCanvas as IReportDrawingCanvas)?.PreRender(layoutArea);
      // Returns true whatever the inner canvas answers, and also when there is no report canvas
      // inside.
      return true;
    }

    void IReportDrawingCanvas.PostRender(Extensibility.Layout.ILayoutArea layoutArea)
    {
       (_drawingCanvas as IReportDrawingCanvas)?.PostRender(layoutArea);
      var isDeviceTarget = IsDeviceTarget();
      // Only the area that pushed the device pops it; for any other area the reference check fails
      // and the stack is left alone. After the pop the device falls back to the item of the new
      // top area, or to Default when the stack is empty.
      if (_areas.Count>0 && _areas.Peek() == layoutArea)
      {
        _areas.Pop();
        var value = (TargetDeviceKind)( _areas.Count>0 ? _areas.Peek().ReportItem.TargetDevice : TargetDeviceKind.Default);
        _currentDevice = value;
      }

      // The device was read before the pop, so an area that set the device is tested against its
      // own device, not its parent's.
      if (isDeviceTarget)
      {
        // The area's own layout rectangle serves both as the coarse hit box and as the region of
        // any tooltip area.
        var bounds = new System.Drawing.RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
        var actions = new List<InteractiveArea>();
        // Areas the layout attached to the item are copied first, so a tooltip added below comes
        // after them in the list.
        if (layoutArea.InteractivityAreas != null)
        {
          actions.AddRange(layoutArea.InteractivityAreas);
        }
        var itemTooltip = layoutArea.ContentRange?.Owner;
        // A tooltip is added only when the owning item has text and its own device includes
        // Display, even though the enclosing device test has already passed.
        if (!string.IsNullOrEmpty(itemTooltip?.ToolTip) && itemTooltip.TargetDevice.HasFlag(TargetDeviceKind.Display))
        { 
          actions.Add(new InteractiveArea(string.Empty, RegionEx.CreateRegion(bounds), null, new Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
        }
        // Nothing is recorded for an area with neither interactivity nor a tooltip, so plain
        // content adds no empty entries.
        if (actions.Count > 0)
        {
          _actions.AddAction(new ActionInfo(actions, bounds));
        }
      }
    }

    void IReportDrawingCanvas.RenderAction(Extensibility.Rendering.Components.IAction action, System.Drawing.RectangleF area, int pageNumber)
    {
      (_drawingCanvas as IReportDrawingCanvas)?.RenderAction(action, area, pageNumber);
      // The action is recorded with no tooltip, and its rectangle is both its region and its
      // coarse Rect; the page number reaches only the inner canvas.
      var actions = new InteractiveArea(string.Empty, RegionEx.CreateRegion(area), action, null);
      _actions.AddAction(new ActionInfo(new List<InteractiveArea>() { actions }, area));
    }

    void IReportDrawingCanvas.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, System.Drawing.RectangleF layoutRectangle, StringFormatEx format, Extensibility.Rendering.Components.ITextItem textBox)
    {
      (_drawingCanvas as IReportDrawingCanvas)?.DrawStringWithDelayedContent(font, brush, layoutRectangle, format, textBox);
    }

    void IReportDrawingCanvas.DrawDelayedString(string value, FontInfo font, BrushEx brush, System.Drawing.RectangleF layoutRectangle, StringFormatEx format, Extensibility.Rendering.Components.ITextItem textBox)
    {
      (_drawingCanvas as IReportDrawingCanvas)?.DrawDelayedString(value, font, brush, layoutRectangle, format, textBox);
    }

    /// <summary>
    /// Reports false when the inner canvas is not a report canvas, because the delayed-string calls
    /// would then go nowhere.
    /// </summary>
    bool IReportDrawingCanvas.IsDrawStringWithDelayedContentSupported => (_drawingCanvas as IReportDrawingCanvas)?.IsDrawStringWithDelayedContentSupported ?? false;

    BrushEx IDrawingCanvas.CreateSolidBrush(System.Drawing.Color color)
    {
      return _drawingCanvas.CreateSolidBrush(color);
    }

    BrushEx IDrawingCanvas.CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.Color color1, System.Drawing.Color color2, BlendEx blend)
    {
      return _drawingCanvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
    }

    BrushEx IDrawingCanvas.CreateRadialGradientBrush(System.Drawing.PointF centerPoint, float radiusX, float radiusY, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor)
    {
      return _drawingCanvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY,
        centerColor, surroundingColor);
    }

    BrushEx IDrawingCanvas.CreateLinearGradientBrush(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.Color color1,
      System.Drawing.Color color2, IEnumerable<GradientStopColor> stops)
    {
      return _drawingCanvas.CreateLinearGradientBrush(point1, point2, color1, color2, stops);
    }

    BrushEx IDrawingCanvas.CreateRadialGradientBrush(System.Drawing.PointF centerPoint, System.Drawing.PointF focusPoint,
      System.Drawing.PointF centerRadius, System.Drawing.Color centerColor, System.Drawing.Color surroundingColor,
      IEnumerable<GradientStopColor> stops, System.Drawing.RectangleF? brushBounds,
      System.Numerics.Matrix3x2? brushTransform)
    {
      return _drawingCanvas.CreateRadialGradientBrush(centerPoint, focusPoint, centerRadius,
        centerColor, surroundingColor, stops, brushBounds, brushTransform);
    }

    BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx hatchStyle, System.Drawing.Color foreColor, System.Drawing.Color backColor)
    {
      return _drawingCanvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
    }

    PenEx IDrawingCanvas.CreatePen(System.Drawing.Color color, float width)
    {
      return _drawingCanvas.CreatePen(color, width);
    }

    PenEx IDrawingCanvas.CreatePen(System.Drawing.Color color)
    {
      return _drawingCanvas.CreatePen(color);
    }

    ImageEx IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image)
    {
      return _drawingCanvas.CreateImage(image);
    }

    ImageEx IDrawingCanvas.CreateImage(Extensibility.Rendering.ImageInfo image, string cacheID)
    {
      return _drawingCanvas.CreateImage(image, cacheID);
    }

    void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
    {
      _drawingCanvas.DrawImage(image, x, y, width, height, opacity);
    }

    void IDrawingCanvas.DrawLine(PenEx pen, System.Drawing.PointF from, System.Drawing.PointF to)
    {
       _drawingCanvas.DrawLine(pen, from, to);
    }

    void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, System.Drawing.RectangleF layoutRectangle, StringFormatEx format)
    {
      _drawingCanvas.DrawString(value, font, brush, layoutRectangle, format);
    }

    void IDrawingCanvas.DrawRectangle(PenEx pen, System.Drawing.RectangleF rect)
    {
      _drawingCanvas.DrawRectangle(pen, rect);
    }

    void IDrawingCanvas.FillRectangle(BrushEx brush, System.Drawing.RectangleF rect)
    {
      _drawingCanvas.FillRectangle(brush, rect);
    }

    void IDrawingCanvas.IntersectClip(System.Drawing.RectangleF rect)
    {
      _drawingCanvas.IntersectClip(rect);
    }

    void IDrawingCanvas.IntersectClip(PathEx path)
    {
      _drawingCanvas.IntersectClip(path);
    }

    void IDrawingCanvas.PushState()
    {
      _drawingCanvas.PushState();
    }

    void IDrawingCanvas.PopState()
    {
      _drawingCanvas.PopState();
    }

    void IDrawingCanvas.DrawEllipse(PenEx pen, System.Drawing.RectangleF rect)
    {
      _drawingCanvas.DrawEllipse(pen, rect);
    }

    void IDrawingCanvas.FillEllipse(BrushEx brush, System.Drawing.RectangleF rect)
    {
      _drawingCanvas.FillEllipse(brush, rect);
    }

    void IDrawingCanvas.DrawPolygon(PenEx pen, System.Drawing.PointF[] polygon)
    {
      _drawingCanvas.DrawPolygon(pen, polygon);
    }

    void IDrawingCanvas.FillPolygon(BrushEx brush, System.Drawing.PointF[] polygon)
    {
      _drawingCanvas.FillPolygon(brush, polygon);
    }

    void IDrawingCanvas.DrawLines(PenEx pen, System.Drawing.PointF[] polyLine)
    {
      _drawingCanvas.DrawLines(pen, polyLine);
    }

    void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
    {
      _drawingCanvas.DrawAndFillPath(pen, brush, path);
    }

    /// <summary>
    /// Rendering hint, smoothing and transform are held only by the inner canvas; this wrapper
    /// keeps no copy.
    /// </summary>
    TextRenderingHintEx IDrawingCanvas.TextRenderingHint { get => _drawingCanvas.TextRenderingHint;
      set => _drawingCanvas.TextRenderingHint = value; }

    SmoothingModeEx IDrawingCanvas.SmoothingMode { get => _drawingCanvas.SmoothingMode; set => _drawingCanvas.SmoothingMode = value; }

    System.Numerics.Matrix3x2 IDrawingCanvas.Transform { get => _drawingCanvas.Transform; set => _drawingCanvas.Transform = value; }

    /// <summary>
    /// Device of the innermost area that changed it. It starts at Default, so before any change
    /// IsDeviceTarget depends on whether Default carries the Display bit.
    /// </summary>
    private TargetDeviceKind _currentDevice =TargetDeviceKind.Default;
    /// <summary>
    /// Layout areas whose PreRender changed the device, innermost on top; PostRender pops an entry
    /// only when handed that same area.
    /// </summary>
    private readonly Stack<Extensibility.Layout.ILayoutArea> _areas = new Stack<Extensibility.Layout.ILayoutArea>();

    private bool IsDeviceTarget()
    {
      // True when the Display bit is set in the current device, whatever other bits it also holds.
      return (_currentDevice & TargetDeviceKind.Display) > 0;
    }
  }
}
