using System;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Size = GrapeCity.Drawing.Size;
using Point = GrapeCity.Drawing.Point;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// How a shape is drawn and hit: its geometry paths become the geometries of a visual shape
    /// the drawing context makes (kept as VisualElement while the size and the context fit), with
    /// the fill, line and effects of its properties; the text goes into the text rectangle, the
    /// children into their rectangles. The kinds override the steps (a group, a frame, a control,
    /// a chart part).
    /// </summary>
    public partial class Shape
    {
        /// <summary>
        /// Paints the shape into <paramref name="rect"/>: the shape itself (PaintShape), then, when
        /// the context paints children apart from their parent's visual, the children.
        /// </summary>
        protected internal override void PaintCore(Workbook workbook, IDrawingContext context, Rectangle rect)
        {
            PaintShape(workbook, context, ref rect);
            if (ChildCount > 0 && (VisualElement == null || context.ShouldPaintChildren(VisualElement)))
                PaintChildren(workbook, context, rect, rect);
        }

        /// <summary>
        /// Draws the visual when the kind lets it and there is something to draw (OnDrawBackground),
        /// then the text into the text rectangle unless the user is editing it.
        /// </summary>
        private protected virtual void PaintShape(Workbook workbook, IDrawingContext context, ref Rectangle rect)
        {
            IVisualShape visualShape = GetOrDrawShape(workbook, context, rect.Size);
            if (visualShape == null)
                return;
            visualShape.Bounds = rect;
            if (CanPaintShape(workbook, context, visualShape, rect.Size) && IsPaintBackground())
                OnDrawBackground(workbook, context, rect, visualShape);
            if (_txBody != null && !IsEditingText)
            {
                TextDocument text = GetPaintingTextDocument(context, _txBody);
                Rectangle textRect = GetTextRectangle(rect, Utils.ZoomScaleIncludeDpi(context));
                if (text != null && !textRect.IsEmpty && !visualShape.DrawText(context, text, textRect))
                    context.DrawText(text, textRect);
            }
        }

        /// <summary>
        /// Paints the shape into a new visual of the format: <paramref name="shapeRect"/>'s size times
        /// <paramref name="scale"/>, rounded up to whole pixels, drawn from the visual's origin (as
        /// RasterShape does); without effects when <paramref name="ignoreApplyEffect"/> is set; without
        /// <paramref name="includeText"/> only the visual (fill, line, effects) is drawn. The offset is
        /// the origin and the size the unrounded one.
        /// </summary>
        internal virtual IDrawingVisual CopyPicture(CopyPictureFormat format, Workbook workbook, Rectangle shapeRect, IDrawingContext context, double scale, out Point bitmapOffset, out Size bitmapSize, WorksheetDrawing worksheetDrawing = null, bool ignoreApplyEffect = false, bool includeText = true)
        {
            double width = shapeRect.Width * scale, height = shapeRect.Height * scale;
            IDrawingVisual drawingVisual = workbook.WorkbookSet._factory.CreateDrawingVisual((int)Math.Ceiling(width), (int)Math.Ceiling(height), format, RequireCompatibleBitmap, this, false);
            IDrawingContext drawingContext = drawingVisual.RenderOpen(workbook, 0);
            drawingContext.Effectless = ignoreApplyEffect;
            drawingContext.Stateless = true;
            var rect = new Rectangle(0, 0, width, height);
            if (includeText)
                PaintCore(workbook, drawingContext, rect);
            else
            {
                IVisualShape visualShape = GetOrDrawShape(workbook, drawingContext, rect.Size);
                if (visualShape != null)
                {
                    visualShape.Bounds = rect;
                    drawingContext.DrawVisualShape(visualShape, rect);
                }
            }
            drawingContext.Dispose();
            bitmapOffset = new Point(0, 0);
            bitmapSize = new Size(width, height);
            return drawingVisual;
        }

        /// <summary>A picture of the shape at its size (a chart's frames become pictures this way).</summary>
        internal IDrawingVisual CopyPicture(CopyPictureFormat format, WorksheetDrawing worksheetDrawing, bool ignoreApplyEffect = false)
        {
            Rectangle bounds = Bounds;
            return CopyPicture(format, worksheetDrawing.Worksheet._workbook, new Rectangle(0, 0, bounds.Width, bounds.Height), null, 1, out _, out _, worksheetDrawing, ignoreApplyEffect);
        }

        /// <summary>
        /// The outline the selection is drawn around and the size of its marks: the shape's paths
        /// within <paramref name="shapeRect"/>, marks of 3 (the size chart parts other than axes,
        /// legend entries, labels and markers use).
        /// </summary>
        public virtual IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            IVisualShape visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            if (_shapeProperties != null)
            {
                for (int i = 0, n = _shapeProperties._paths._size; i < n; i++)
                {
                    ref Geometry path = ref _shapeProperties._paths._innerArray[i];
                    BuildGeometry(visualShape.CreateGeometry(true), shapeRect, path._segments._innerArray, path, path._segments._size);
                }
            }
            return visualShape.GetGeometries();
        }

        /// <summary>Whether the shape is the part its parent is anchored by; only chart parts are (in a chart shape).</summary>
        internal virtual bool IsAnchorShape(DrawingObject parent)
        {
            return false;
        }

        /// <summary>Whether the parent's flips are composed into the shape's (a chart label's text keeps its own).</summary>
        public virtual bool FlipComposition => true;

        /// <summary>Whether the shape's visual is drawn at all; a form control draws itself instead.</summary>
        private protected virtual bool CanPaintShape(Workbook workbook, IDrawingContext context, IVisualShape visualShape, Size paperSize)
        {
            return true;
        }

        /// <summary>
        /// Whether the background pass runs: the shape has a fill or a line that shows, or effects
        /// (a series also runs it for its points' effects).
        /// </summary>
        protected virtual bool IsPaintBackground()
        {
            GrapeCity.Core.Theme theme = AssociatedWorkbook?.Theme;
            if (IsFillVisible(GetFillBrush(theme, this, true, true, false, false)))
                return true;
            Pen pen = GetOutlinePen(this, theme, true, true);
            return pen != null && pen.Visible || _shapeProperties != null && _shapeProperties._effects._size > 0;
        }

        /// <summary>Draws the visual (fill, line and effects); a control draws its own background first.</summary>
        private protected virtual void OnDrawBackground(Workbook workbook, IDrawingContext context, Rectangle rect, IVisualShape visualShape)
        {
            context.DrawVisualShape(visualShape, rect);
        }

        /// <summary>
        /// Paints the visible children (those printed when printing) into their rectangles within
        /// <paramref name="rect"/>, skipping those outside <paramref name="clipRect"/>.
        /// </summary>
        private protected virtual void PaintChildren(Workbook workbook, IDrawingContext context, Rectangle rect, Rectangle clipRect)
        {
            var drawing = WorksheetDrawing ?? Root.WorksheetDrawing;
            for (int i = 0, n = _childShapes._size; i < n; i++)
            {
                Shape child = _childShapes._innerArray[i];
                if (!child.Visible || context.IsPrinting && !child.PrintObject)
                    continue;
                Rectangle childRect = CalculateRect(context, child, rect, 1d);
                if (!context.RetainedGraphicsMode)
                    drawing?.RefinePaintingRectangle(child, ref childRect);
                if (childRect.IntersectsWith(clipRect))
                    child.PaintCore(workbook, context, childRect);
            }
        }

        /// <summary>
        /// The visual of the shape at <paramref name="size"/>: the kept one while its size and the
        /// context still fit it, else a new one (DrawShape), kept when the context caches.
        /// </summary>
        internal IVisualShape GetOrDrawShape(Workbook workbook, IDrawingContext context, Size size)
        {
            IVisualShape visualShape = VisualElement;
            if (visualShape != null && visualShape.Bounds.Width == size.Width && visualShape.Bounds.Height == size.Height && visualShape.IsCompatible(context))
                return visualShape;
            visualShape = DrawShape(workbook, context, size);
            if (context.Cacheable)
                VisualElement = visualShape;
            return visualShape;
        }

        /// <summary>
        /// Builds the visual: the fill, line and effects to paint with, each geometry path
        /// evaluated at <paramref name="shapeSize"/> (guides, path sizes, arcs in degrees), then the
        /// shape's rotation and flips.
        /// </summary>
        private protected virtual IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            IVisualShape visualShape = drawingContext.CreateVisualShape(this, shapeSize);
            GetPaintingProperties(workbook, out Brush fill, out Pen stroke, out Effect[] effects);
            visualShape.Fill = fill;
            visualShape.Stroke = stroke;
            visualShape.Effects = effects;
            visualShape.AntiAlias = AntiAlias;
            visualShape.DpiAwareness = DpiAwareness;
            var bounds = new Rectangle(default(Point), shapeSize);
            if (_shapeProperties != null)
            {
                for (int i = 0, n = _shapeProperties._paths._size; i < n; i++)
                    AddGeometry(visualShape, ref _shapeProperties._paths._innerArray[i], ref bounds);
            }
            visualShape.ApplyTransform(this, bounds);
            return visualShape;
        }

        private void AddGeometry(IVisualShape visualShape, ref Geometry path, ref Rectangle bounds)
        {
            IGeometry geometry = visualShape.CreateGeometry(true);
            geometry.FillMode = path._fillMode;
            geometry.Stroke = path._stroke;
            BuildGeometry(geometry, bounds, path._segments._innerArray, path, path._segments._size);
        }

        /// <summary>
        /// Adds the first <paramref name="count"/> segments of the path, evaluated within
        /// <paramref name="bounds"/>, to <paramref name="geometry"/> (a chart series adds all its
        /// paths into one geometry).
        /// </summary>
        internal void BuildGeometry(IGeometry geometry, Rectangle bounds, GeometrySegment[] segments, Geometry path, int count)
        {
            for (int j = 0; j < count; j++)
            {
                ref GeometrySegment segment = ref segments[j];
                switch (segment._type)
                {
                    case GeometrySegmentType.MoveTo:
                        geometry.MoveTo(segment.EvaluatePoint(this, ref bounds, ref path, 0));
                        break;
                    case GeometrySegmentType.LineTo:
                        geometry.LineTo(segment.EvaluatePoint(this, ref bounds, ref path, 0));
                        break;
                    case GeometrySegmentType.ArcTo:
                        segment.EvaluateArcRadius(this, ref bounds, ref path, out double radiusX, out double radiusY);
                        // Angles are kept in 60000ths of a degree.
                        geometry.ArcTo(radiusX, radiusY, segment._arcStartAngle.Evaluate(this, ref bounds, true) / 60000.0, segment._arcSwingAngle.Evaluate(this, ref bounds, true) / 60000.0);
                        break;
                    case GeometrySegmentType.QuadraticBezierTo:
                        geometry.QuadraticBezierTo(segment.EvaluatePoint(this, ref bounds, ref path, 0), segment.EvaluatePoint(this, ref bounds, ref path, 1));
                        break;
                    case GeometrySegmentType.CubicBezierTo:
                        geometry.CubicBezierTo(segment.EvaluatePoint(this, ref bounds, ref path, 0), segment.EvaluatePoint(this, ref bounds, ref path, 1), segment.EvaluatePoint(this, ref bounds, ref path, 2));
                        break;
                    default:
                        geometry.Close();
                        break;
                }
            }
        }

        /// <summary>
        /// The fill (with the style's reference and the binding's fill), the line (GetPaintingPen)
        /// and the effects (the properties' list) the shape is painted with.
        /// </summary>
        internal void GetPaintingProperties(Workbook workbook, out Brush fill, out Pen pen, out Effect[] effects)
        {
            GrapeCity.Core.Theme theme = workbook?.Theme;
            fill = GetFillBrush(theme, this, true, true, false, false);
            pen = GetPaintingPen(workbook);
            effects = _shapeProperties != null && _shapeProperties._effects._size > 0 ? _shapeProperties._effects.ToArray() : null;
        }

        /// <summary>A copy of the line the shape is painted with (a control squares its corners).</summary>
        protected virtual Pen GetPaintingPen(Workbook workbook)
        {
            return GetOutlinePen(this, workbook?.Theme, true, true)?.Clone(cloneBrush: false);
        }

        /// <summary>The text the shape paints; chart parts paint theirs as it is.</summary>
        internal virtual TextDocument GetPaintingTextDocument(IDrawingContext drawingContext, TextDocument txBody)
        {
            return txBody;
        }

        /// <summary>Gets whether the shape is drawn smoothed; chart parts may decide per part.</summary>
        internal virtual bool AntiAlias
        {
            get { return true; }
        }

        /// <summary>Snaps the painting rectangle to whole pixels (chart parts shift thin edges as well).</summary>
        protected internal virtual void RefinePaintingRectangle(ref Rectangle rect)
        {
            Round(ref rect);
        }

        /// <summary>Rounds the rectangle's edges to whole pixels; chart parts keep the size.</summary>
        protected internal virtual void Round(ref Rectangle rect)
        {
            rect.Round();
        }

        /// <summary>
        /// The rectangle the text is laid out in: the geometry's text rectangle within
        /// <paramref name="shapeRect"/>, less the body's insets (points, at the zoom).
        /// </summary>
        public virtual Rectangle GetTextRectangle(Rectangle shapeRect, double zoomScale = 1)
        {
            Rectangle rect = _shapeProperties != null ? _shapeProperties._textRect.Evaluate(this, ref shapeRect) : shapeRect;
            var bodyProperties = _txBody?.BodyProperties;
            if (bodyProperties != null)
            {
                rect.left = Math.Min(rect.right, rect.left + bodyProperties.InsetLeft * zoomScale);
                rect.top = Math.Min(rect.bottom, rect.top + bodyProperties.InsetTop * zoomScale);
                rect.right = Math.Max(rect.left, rect.right - bodyProperties.InsetRight * zoomScale);
                rect.bottom = Math.Max(rect.top, rect.bottom - bodyProperties.InsetBottom * zoomScale);
            }
            return rect;
        }

        /// <summary>
        /// Tests the point against the shape's geometry: the point is taken back through the
        /// shape's rotation and flips first; a point on the visual hits the shape.
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            RevertMouseLocation(ref x, ref y, rect);
            IVisualShape visualShape = GetOrDrawShape(context.Workbook as Workbook, context, rect.Size);
            if (visualShape == null)
                return HitTestInfo.Transparent;
            if (visualShape.Bounds.IsEmpty)
                visualShape.Bounds = new Rectangle(default(Point), rect.Size);
            return visualShape.HitTest(x, y, this, rect) ? new HitTestInfo((int)HitTestInfo.Hit.Default, this) : HitTestInfo.Transparent;
        }

        /// <summary>
        /// Takes a point back into the unturned shape: turned back by the rotation about the
        /// rectangle's centre, then mirrored where the shape is flipped.
        /// </summary>
        internal void RevertMouseLocation(ref double x, ref double y, Rectangle rect)
        {
            var center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            double rotation = Rotation;
            if (rotation != 0)
            {
                Point point = GeometryHelper.Rotate(center, new Point(x, y), GeometryHelper.ToRadians(-rotation));
                x = point.X;
                y = point.Y;
            }
            if (HorizontalFlip)
                x = 2 * center.X - x;
            if (VerticalFlip)
                y = 2 * center.Y - y;
        }

        /// <summary>The painting rectangle grows by the line: the pen's outer half (see InflateBoundsForPen).</summary>
        private protected override void InflateBorderRectangle(ref Rectangle rect)
        {
            InflateLineBounds(ref rect);
        }

        /// <summary>Grows the rectangle by the line drawn around the shape; a control asks its control.</summary>
        private protected virtual void InflateLineBounds(ref Rectangle rect)
        {
            InflateBoundsForPen(ref rect);
        }

        /// <summary>Grows the rectangle by half the width of a visible line (a centred pen's outer half).</summary>
        private protected virtual void InflateBoundsForPen(ref Rectangle rect)
        {
            Pen pen = Pen;
            if (pen != null && pen.Visible)
            {
                double half = pen.Width / 2;
                rect.Inflate(half, half);
            }
        }

        /// <summary>Whether a preview of the resized shape is drawn while the user resizes it; frames and chart parts say yes.</summary>
        public virtual bool ShowResizingPreview()
        {
            return false;
        }

        /// <summary>The size of the shape's picture for a display size: the display size itself (frames ask their graphic).</summary>
        internal virtual Size GetPictureSize(Size displaySize)
        {
            return displaySize;
        }
        /// <summary>
        /// The start of the names the drawing generates for the shape ("Name 1", ...): its kind as
        /// the language package shows it (a note, a control and a slicer show theirs).
        /// </summary>
        internal virtual string GetPrefixName(Worksheet worksheet)
        {
            return worksheet._workbookSet.LanguagePackage.GetDisplayText(Type);
        }

        /// <summary>Which id space the shape's id comes from: the drawing's (legacy groups and controls take the legacy one).</summary>
        internal virtual IDType IdType
        {
            get { return IDType.Drawing; }
        }
    }
}
