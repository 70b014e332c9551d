/*
 * Draws high-low lines or drop lines for a series, with one vertical segment per category. The
 * constructor converts the axis range to scale values and stores the category layout. GetPoints
 * maps each high and low value pair to two points. BuildGeometry either adds those pairs to one
 * path, or turns each pair into a child LineChartElementShape when the line brush is a gradient.
 * Selection follows the same split: one rebuilt path, or the child shapes.
 */
using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class HiLowDropLinesShape : LineChartElementShape
    {
        double[] _hiValues;
        double[] _lowValues;
        double _axisMax;
        double _axisMin;
        double _xOffset;
        double _categoryWidth;
        bool _reverseOrder;
        bool _reverseCatOrder;
        /// <summary>
        /// _crossPosition is compared with the y fractions from GetPoints, so it uses the same
        /// scale: 0 at the top of the shape, 1 at the bottom.
        /// </summary>
        double _crossPosition;
        Axis _axis;
        DisplayBlanksAs _displayBlanksAs;

        /// <summary>
        /// Minimum segment length, as a fraction of the height, so equal high and low values still
        /// give a segment of non-zero length.
        /// </summary>
        const double Dz = 1e-5;

        public HiLowDropLinesShape(ChartElement element, ShapeProperties spPr, int chartIndex, int seriesIndex, double[] hiValues, double[] lowValues, DisplayBlanksAs displayBlanksAs, ChartAxisLayout axisLayout, double crossPosition, double xOffset, double categoryWidth, bool reverseOrder, bool reverseCatOrder)
            : base(spPr, AutoShapeType.Custom, chartIndex, seriesIndex, element)
        {
            var axis = axisLayout.Axis;

            _axis = axis;

            _hiValues = hiValues;
            _lowValues = lowValues;
            _displayBlanksAs = displayBlanksAs;
            _axisMax = axis.GetScaleValue(axisLayout.Max);
            _axisMin = axis.GetScaleValue(axisLayout.Min);

            _xOffset = xOffset;
            _categoryWidth = categoryWidth;
            _reverseOrder = reverseOrder;
            _reverseCatOrder = reverseCatOrder;

            _crossPosition = crossPosition;

            ClipToBounds = true;
        }


        /// <summary>
        /// A gradient brush makes each segment its own child shape instead of one shared path.
        /// </summary>
        bool PaintAsSeparatedLines => ShapeProperties._lineProperties.Brush is GradientBrush;

        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            IVisualShape visualShape;
            IGeometry geometry;

            var paintAsSeparatedLines = PaintAsSeparatedLines;

            // In separated mode no path is needed: BuildGeometry adds child shapes instead of
            // touching the null geometry, and base.DrawShape runs only after the children exist.
            if (paintAsSeparatedLines)
            {
                visualShape = null;
                geometry = null;
            }
            else
            {
                visualShape = base.DrawShape(workbook, drawingContext, shapeSize);
                geometry = visualShape.CreateGeometry(true);
            }

            BuildGeometry(geometry, new Rectangle(new Point(), shapeSize));

            if (paintAsSeparatedLines)
            {
                visualShape = base.DrawShape(workbook, drawingContext, shapeSize); ;
            }

            return visualShape;
        }

        private void BuildGeometry(IGeometry geometry, Rectangle shapeRect)
        {
            var shapePoints = GetPoints(shapeRect);

            if (shapePoints != null)
            {
                var paintAsSeparatedLines = PaintAsSeparatedLines;
                var shapeProperties = ShapeProperties;

                if (paintAsSeparatedLines)
                {
                    // Clearing first stops earlier children from piling up when the geometry is
                    // built again.
                    _childShapes.Clear();
                }

                // GetPoints always adds points in pairs, so stepping by 2 reads each segment's
                // start and end.
                for (int i = 0; i < shapePoints.Length; i += 2)
                {
                    if (paintAsSeparatedLines)
                    {
                        ChartElementShape childShape = new LineChartElementShape(shapeProperties, AutoShapeType.Line, ChartIndex, -1, _chartElement);
                        childShape.BoundsCore = new Rectangle(shapePoints[i].X, shapePoints[i].Y, shapePoints[i + 1].X, shapePoints[i + 1].Y);
                        AddChild(childShape, -1);
                    }
                    else
                    {
                        geometry.MoveTo(shapePoints[i]);
                        geometry.LineTo(shapePoints[i + 1]);
                    }
                }
            }
        }

        internal Point[] GetPoints(Rectangle shapeRect)
        {
            var size = shapeRect.Size;
            var paintAsSeparatedLines = PaintAsSeparatedLines;
            var hiValues = _hiValues;
            var lowValues = _lowValues;
            var element = _chartElement;

            var isHiLowLine = element == ChartElement.HiLoLine;
            var axisMin = _axisMin;
            var axisMax = _axisMax;
            var delta = axisMax - axisMin;
            var reverseOrder = _reverseOrder;
            var reverseCatOrder = _reverseCatOrder;
            var crossPosition = _crossPosition;
            var width = size.Width;
            // In separated mode, height is 1 and categoryWidth and xOffset are not scaled below.
            // The points therefore stay as fractions of the shape, offset by shapeRect.
            var height = paintAsSeparatedLines ? 1 : size.Height;

            var categoryWidth = _categoryWidth;
            var xOffset = _xOffset;

            if (!paintAsSeparatedLines)
            {
                // Example: width 400 with categoryWidth 0.25 and xOffset 0.125 gives 100 and 50.
                // Category 1 of 4 sits at x 150, or at (3-1)*100+50 = 250 when the category order
                // is reversed.
                categoryWidth *= width;
                xOffset *= width;
            }

            bool zeroAsEmpty = _displayBlanksAs == DisplayBlanksAs.Zero;

            var axis = _axis;

            DynamicArray<Point> plist = new DynamicArray<Point>();

            for (int i = 0, count = hiValues.Length - 1; i <= count; i++)
            {
                double hi = hiValues[i];

                // When GetScaleValue reports true but leaves NaN and blanks display as zero, a
                // missing high becomes the axis maximum and a missing low becomes the axis
                // minimum.
                if (axis.GetScaleValue(ref hi, double.NaN))
                {
                    if (zeroAsEmpty && double.IsNaN(hi))
                        hi = axisMax;
                }

                double lo = lowValues[i];

                if (axis.GetScaleValue(ref lo, double.NaN))
                {
                    if (zeroAsEmpty && double.IsNaN(lo))
                        lo = axisMin;
                }

                // Drop lines are kept inside the axis range; high-low lines are left unclamped and
                // are cut off by ClipToBounds.
                if (!isHiLowLine)
                {
                    hi = MathHelper.Clamp(axisMin, axisMax, hi);
                    lo = MathHelper.Clamp(axisMin, axisMax, lo);
                }

                // A category with a NaN high or low value gets no segment.
                if (!(double.IsNaN(hi) || double.IsNaN(lo)))
                {
                    var x1 = (reverseCatOrder ? (count - i) : i) * categoryWidth + xOffset;
                    // y is the distance from the top as a fraction of the axis range. With a range
                    // of 0 to 100, hi 80 and lo 20 give y1 0.2 and y2 0.8; a reversed axis gives
                    // 0.8 and 0.2, which the swap below puts in order.
                    var y1 = (reverseOrder ? (hi - axisMin) : (axisMax - hi)) / delta;
                    var y2 = (reverseOrder ? lo - axisMin : axisMax - lo) / delta;

                    if (y1 > y2)
                    {
                        var temp = y2;

                        y2 = y1;
                        y1 = temp;
                    }

                    y2 = Math.Max(y2, y1 + Dz);

                    // A drop line is stretched to reach the cross position. Example: hi = lo = 80
                    // gives y1 0.2 and y2 0.20001, and with crossPosition 1.0, y2 becomes 1.0. A
                    // segment lying wholly below the cross position has its top raised to it
                    // instead.
                    if (!isHiLowLine)
                    {
                        if (y1 > crossPosition)
                        {
                            y1 = crossPosition;
                        }
                        else if (y2 < crossPosition)
                        {
                            y2 = crossPosition;
                        }
                    }

                    plist.Add(new Point(x1 + shapeRect.X, y1 * height + shapeRect.Y));
                    plist.Add(new Point(x1 + shapeRect.X, y2 * height + shapeRect.Y));
                }
            }

            return plist.ToArray();
        }

        /// <summary>
        /// Separated mode uses the base corner outline for the whole rectangle; otherwise the
        /// segments are rebuilt directly in shapeRect coordinates.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            if (PaintAsSeparatedLines)
                return base.GetSelectionGeometries(drawingContext, shapeRect, out indicatorSize);

            var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geometry = visualShape.CreateGeometry(true);

            BuildGeometry(geometry, shapeRect);

            return visualShape.GetGeometries();
        }

        /// <summary>
        /// Returns null when all segments share one path, since there are no children to select.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            if (!PaintAsSeparatedLines)
                return null;
            return _childShapes.ToArray();
        }
    }
}
