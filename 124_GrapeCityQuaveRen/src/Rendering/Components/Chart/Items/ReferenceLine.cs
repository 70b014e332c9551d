/*
 * Draws a horizontal reference line across the plot area at a Y-axis value, and can record a
 * widened hit area for it. Layout stores the world size and derives the value-to-world scale from
 * the axis range. Prepare fills in the axis midpoint when no value was set. Draw clamps the value
 * into the axis range and draws the line; when a measurements context is given, it also adds the
 * line's inflated device-space bounds as a chart part area. Layout must run before Draw, because
 * until then the scale and width are zero and the line collapses to a point.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    internal sealed class ReferenceLine : Drawable
    {
        /// <summary>
        /// Corner pair of the last measured hit area, reused and overwritten on every measured
        /// Draw.
        /// </summary>
        private readonly PointF[] _lineCoordinates = new PointF[2];

        internal ReferenceLine(Axis axisY)
        {
            _axisY = axisY;
        }

        public override void Prepare(MeasuringDevice device)
        {
            if (!Visible)
            {
                return;
            }
            if (Double.IsNaN(Value))
            {
                // The midpoint of the axis range; for Min 10 and Max 30 it gives 20.
                Value = _axisY.Min + (_axisY.Max - _axisY.Min) / 2;
            }
        }

        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
        {
            if (!Visible)
            {
                return;
            }
            // Both end points use -yValue, so larger values map to more negative world Y.
            // MeasureLineBounds negates the same offset, so the hit area matches the drawn line.
            float yValue = ToWorldFromValue(Value);
            device.Draw(new Polyline(_line, new PointF(0, -yValue), new PointF(_worldWidth, -yValue)));
            if (measurementsContext == null)
            {
                return;
            }
            MeasureLineBounds(yValue, device);
            // The four floats are the two stored corners, each divided by the context's
            // TwipsPerPixel value for its own axis.
            float pixelPerTwipsX = measurementsContext.TwipsPerPixelX;
            float pixelPerTwipsY = measurementsContext.TwipsPerPixelY;
            var partArea = new List<float>(4);
            partArea.Add(_lineCoordinates[0].X / pixelPerTwipsX);
            partArea.Add(_lineCoordinates[0].Y / pixelPerTwipsY);
            partArea.Add(_lineCoordinates[1].X / pixelPerTwipsX);
            partArea.Add(_lineCoordinates[1].Y / pixelPerTwipsY);
            measurementsContext.AddMeasure(new ChartPartArea(ChartParts.ReferenceLine, partArea, 0));
        }

        private void MeasureLineBounds(float offset, DrawingDevice device)
        {
            // isUnitsMatch is true only when ConvertToLTRB leaves both transformed end points
            // unchanged. In that case the inflated rectangle is stored as left-top and
            // right-bottom, otherwise as left-bottom and right-top. Inflating by 20 per side gives
            // a horizontal line a 40-unit tall area: points (0,100) and (200,100) become -20..220
            // by 80..120.
            PointF[] points = device.TransformPoints(new[] { new PointF(0, -offset), new PointF(_worldWidth, -offset) });
            PointF first = points[0];
            PointF second = points[1];
            PointF firstStart = first;
            PointF secondStart = second;
            DrawingUtils.ConvertToLTRB(ref first, ref second);
            bool isUnitsMatch = firstStart == first && secondStart == second;
            RectangleF r = RectangleF.FromLTRB(first.X, first.Y, second.X, second.Y);
            r.Inflate(20f, 20f);
            _lineCoordinates[0] = _lineCoordinates[1] = PointF.Empty;
            if (isUnitsMatch)
            {
                _lineCoordinates[0] = new PointF(r.Left, r.Top);
                _lineCoordinates[1] = new PointF(r.Right, r.Bottom);
                return;
            }
            _lineCoordinates[0] = new PointF(r.Left, r.Bottom);
            _lineCoordinates[1] = new PointF(r.Right, r.Top);

        }

        public Line Line
        {
            set { _line = value; }
            get { return _line; }
        }

        public double Value
        {
            set { _value = value; }
            get { return _value; }
        }

        /// <summary>
        /// Clamps the value into the axis range, including a reversed axis where Min is above Max,
        /// then scales its distance from Min. With Min 0, Max 100 and world height 200 the factor
        /// is 2, so 150 clamps to 100 and gives 200. With Min 100 and Max 0 the factor is -2, so 25
        /// gives (25-100)*-2 = 150.
        /// </summary>
        private float ToWorldFromValue(double val)
        {
            if (_axisY.Min > _axisY.Max)
            {
                val = Math.Max(_axisY.Max, Math.Min(_axisY.Min, val));
            }
            else
            {
                val = Math.Min(Math.Max(val, _axisY.Min), _axisY.Max);
            }
            return (float)((val - _axisY.Min) * _scaleFactor);
        }

        /// <summary>
        /// A zero, infinite or NaN axis span, or a non-finite quotient, leaves the factor at 0,
        /// which puts every value at world Y 0.
        /// </summary>
        private void RecalcScaleFactor()
        {
            double temp = _axisY.Max - _axisY.Min;
            if (Double.IsInfinity(temp) || Double.IsNaN(temp))
            {
                temp = 0;
            }
            if (temp != 0)
            {
                temp = (double)_worldHeight / temp;
            }
            if (Double.IsInfinity(temp) || Double.IsNaN(temp))
            {
                temp = 0;
            }
            _scaleFactor = temp;
        }

        public void Layout(float worldWidth, float worldHeight)
        {
            _worldWidth = worldWidth;
            _worldHeight = worldHeight;
            RecalcScaleFactor();
        }

        private Line _line;
        private double _value;
        private double _scaleFactor;
        private float _worldWidth;
        private float _worldHeight;
        private readonly Axis _axisY;
    }
}
