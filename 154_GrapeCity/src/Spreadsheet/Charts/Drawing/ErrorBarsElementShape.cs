/*
 * Draws one error bar as stroked line segments inside the shape's own box and builds its selection
 * outline. The constructor fixes the direction, which sides to draw (plus, minus or both) and
 * whether end caps are drawn. Callers assign _centerPos, _plusSize and _minusSize before drawing,
 * and DrawShape turns them into coordinates. For the Y direction the bar lies along the width at
 * mid-height. For the other direction it lies along the height at mid-width.
 */
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class ErrorBarsElementShape : ChartElementShape
    {
        bool _noEndCap;
        ErrorBarInclude _errorBarType;
        ErrorBarDirection _errorDirection;
        /// <summary>
        /// _plusSize and _minusSize stay NaN until assigned and are used as lengths in shape units.
        /// _centerPos is a 0 to 1 fraction of the width or height.
        /// </summary>
        internal double _minusSize;
        internal double _plusSize;
        internal double _centerPos;
        internal bool _reverse;

        public ErrorBarsElementShape(ShapeProperties spPr, ErrorBarInclude errorBarType, ErrorBarDirection direction, bool noEndcap, bool reverse)
            :base(spPr, AutoShapeType.Unspecified, ChartElement.ErrorBar)
        {
            _noEndCap = noEndcap;
            _errorBarType = errorBarType;
            _errorDirection = direction;
            IsAbsoluteSize = true;

            _plusSize = _minusSize = double.NaN;

            _reverse = reverse;
        }

        /// <summary>
        /// Takes the shape from base.DrawShape and adds line geometries to it; with no shape
        /// properties the base result is returned unchanged.
        /// </summary>
        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            var shape = base.DrawShape(workbook, drawingContext, shapeSize);

            if (_shapeProperties == null)
                return shape;

            Pen pen;
            Effect[] effects;
            Brush fill;
            GetPaintingProperties(workbook, out fill, out pen, out effects);
            shape.Stroke = pen;
            shape.Effects = effects;

            // Geometry is only added when the pen has a visible brush; otherwise the shape keeps
            // just the stroke and effects that were set.
            if (pen != null && pen.Brush != Brush.Empty)
            {
                var rect = new Rectangle(new Point(), shapeSize);
                IGeometry geometry;

                double centerY = rect.CenterY;
                double centerX = rect.CenterX;

                if (_errorDirection == ErrorBarDirection.Y)
                {
                    // Example: width 100 and _centerPos 0.4 give center 40. A _plusSize of 15
                    // draws from 40 to 55, and a _minusSize of 10 draws from 40 to 30.
                    double center = _centerPos * shapeSize.Width;
                    double top1 = 0;
                    double top2 = shapeSize.Height;

                    // Reversing swaps the two ends of each end cap, so the cap runs from the full
                    // height to 0 instead of 0 to the full height.
                    if (_reverse)
                    {
                        Utils.Swap(ref top1, ref top2);
                    }

                    if (_errorBarType == ErrorBarInclude.Both || _errorBarType == ErrorBarInclude.PositiveValues)
                    {
                        double barTop = center;
                        double barBottom = barTop + _plusSize;

                        geometry = shape.CreateGeometry(true);
                        DrawingHelper.DrawLine(geometry, barTop, centerY, barBottom, centerY);

                        // The end cap is a line across the whole height at the far end of the bar.
                        if (!_noEndCap)
                        {
                            geometry = shape.CreateGeometry(true);
                            DrawingHelper.DrawLine(geometry, barBottom, top1, barBottom, top2);
                        }
                    }

                    if (_errorBarType == ErrorBarInclude.Both || _errorBarType == ErrorBarInclude.NegativeValues)
                    {
                        double barTop = center;
                        double barBottom = barTop - _minusSize;

                        geometry = shape.CreateGeometry(true);
                        DrawingHelper.DrawLine(geometry, barTop, centerY, barBottom, centerY);

                        if (!_noEndCap)
                        {
                            geometry = shape.CreateGeometry(true);
                            DrawingHelper.DrawLine(geometry, barBottom, top1, barBottom, top2);
                        }
                    }
                }
                else
                {
                    // Here the plus side goes toward smaller coordinates. With height 80,
                    // _centerPos 0.5 and _plusSize 15, the bar runs from 40 to 25. A _minusSize of
                    // 10 runs from 40 to 50.
                    double center = _centerPos * shapeSize.Height;
                    double bottom1 = 0f;
                    double bottom2 = shapeSize.Width;

                    if (_reverse)
                    {
                        Utils.Swap(ref bottom1, ref bottom2);
                    }

                    if (_errorBarType == ErrorBarInclude.Both || _errorBarType == ErrorBarInclude.PositiveValues)
                    {
                        double barRight = center;
                        double barLeft = barRight - _plusSize;

                        geometry = shape.CreateGeometry(true);
                        DrawingHelper.DrawLine(geometry, centerX, barRight, centerX, barLeft);

                        if (!_noEndCap)
                        {
                            geometry = shape.CreateGeometry(true);
                            DrawingHelper.DrawLine(geometry, bottom1, barLeft, bottom2, barLeft);
                        }
                    }

                    if (_errorBarType == ErrorBarInclude.Both || _errorBarType == ErrorBarInclude.NegativeValues)
                    {
                        double barRight = center;
                        double barLeft = barRight + _minusSize;

                        geometry = shape.CreateGeometry(true);
                        DrawingHelper.DrawLine(geometry, centerX, barRight, centerX, barLeft);

                        if (!_noEndCap)
                        {
                            geometry = shape.CreateGeometry(true);
                            DrawingHelper.DrawLine(geometry, bottom1, barLeft, bottom2, barLeft);
                        }
                    }
                }
            }

            return shape;
        }

        /// <summary>
        /// The selection outline does not depend on the bar sizes; it is built only from shapeRect
        /// and the direction and end-cap settings.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geometry = visualShape.CreateGeometry(true);

            if (_errorDirection == ErrorBarDirection.Y)
            {
                // Without end caps, the outline is one line through the middle of the rectangle,
                // matching the bar's axis.
                if (_noEndCap)
                {

                    Point StartPoint = new Point(shapeRect.X + shapeRect.Width / 2.0, shapeRect.Y);
                    Point EndPoint = new Point(shapeRect.X + shapeRect.Width / 2.0, shapeRect.Bottom);

                    geometry.MoveTo(StartPoint);
                    geometry.LineTo(EndPoint);
                }
                else
                {
                    // With end caps, the outline only moves to the four corners and draws no
                    // segments.
                    geometry.MoveTo(shapeRect.Location);
                    geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Y));
                    geometry.MoveTo(new Point(shapeRect.X, shapeRect.Bottom));
                    geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Bottom));
                }
            }
            else
            {
                if (_noEndCap)
                {
                    Point StartPoint = new Point(shapeRect.X, shapeRect.Y + shapeRect.Height / 2);
                    Point EndPoint = new Point(shapeRect.Right, shapeRect.Y + shapeRect.Height / 2);

                    geometry.MoveTo(StartPoint);
                    geometry.LineTo(EndPoint);
                }
                else
                {
                    geometry.MoveTo(shapeRect.Location);
                    geometry.MoveTo(new Point(shapeRect.X, shapeRect.Bottom));
                    geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Y));
                    geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Bottom));
                }
            }

            return visualShape.GetGeometries();
        }
    }
}
