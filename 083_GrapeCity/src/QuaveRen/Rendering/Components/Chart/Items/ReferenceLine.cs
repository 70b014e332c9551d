/*
 * Draws a horizontal line across the plot at a value of the Y axis and, when asked, records the
 * line's pixel bounds for hit areas. Layout must run before Draw: it stores the world size and
 * derives the scale factor that ToWorldFromValue uses. Prepare fills in a NaN value. Draw then
 * clamps the value into the axis range, scales it to a world offset and draws the line at the
 * negated offset across the full world width. It passes the same offset to MeasureLineBounds,
 * which registers an inflated device rectangle with the measurements context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Parameters;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class ReferenceLine : Drawable
	{
		#region fields

		private Line _line;
		private double _value;
		/// <summary>
		/// World units per axis unit, set by RecalcScaleFactor; it is 0 when the axis range is
		/// empty or not finite, which maps every value to offset 0.
		/// </summary>
		private double _scaleFactor;
		private float _worldWidth;
		private float _worldHeight;

		private readonly Axis _axisY;
		/// <summary>
		/// Two corners of the last measured bounds, overwritten by each Draw that has a
		/// measurements context.
		/// </summary>
		private readonly PointF[] _lineCoordinates = new PointF[2];

		#endregion fields

		#region constructors and destructor
		internal ReferenceLine(Axis axisY) : base()
		{
			this._axisY = axisY;
		}

		#endregion constructors and destructor

		#region methods

		public override void Prepare(MeasuringDevice device)
		{

			if (!this.Visible) return;

			// A NaN value falls back to the midpoint of the axis range; e.g. Min 10, Max 50 gives
			// 30.
			if (double.IsNaN(this.Value))
				this.Value = this._axisY.Min + (this._axisY.Max - this._axisY.Min) / 2;
		}

		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			if (!this.Visible) return;

			var worldValue = this.ToWorldFromValue(this.Value);

			var style = this.Line;
			// The offset is negated here and in MeasureLineBounds, so the drawn line and the
			// recorded area use the same points.
			var lineShape = new Polyline(style, new PointF(0, -worldValue), new PointF(this._worldWidth, -worldValue));
			device.Draw(lineShape);

			if (measurementsContext == null) return;

			this.MeasureLineBounds(worldValue, device);
			var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
			var twipsPerPixelY = measurementsContext.TwipsPerPixelY;

			var measureItems = new List<float>(4);
			measureItems.Add(this._lineCoordinates[0].X / twipsPerPixelX);
			measureItems.Add(this._lineCoordinates[0].Y / twipsPerPixelY);
			measureItems.Add(this._lineCoordinates[1].X / twipsPerPixelX);
			measureItems.Add(this._lineCoordinates[1].Y / twipsPerPixelY);

			var referenceLineMeasure = new ChartPartArea(ChartParts.ReferenceLine, measureItems, 0);
			measurementsContext.AddMeasure(referenceLineMeasure);
		}

		private void MeasureLineBounds(float offset, DrawingDevice device)
		{
			var points = device.TransformPoints(new[] { new PointF(0, -offset), new PointF(this._worldWidth, -offset) });

			var pL1 = points[0];
			var pL2 = points[1];

			var l1 = pL1;
			var l2 = pL2;

			GrapeCity.QuaveRen.Tools.Utils.ConvertToLTRB(ref pL1, ref pL2);
			// True when ConvertToLTRB left both points as they were; this picks which corner pair
			// is stored below.
			var isVertical = l1 == pL1 && l2 == pL2;

			var resultRect = RectangleF.FromLTRB(pL1.X, pL1.Y, pL2.X, pL2.Y);
			// Inflating by 20 on each side gives a flat line a non-zero area; a line from
			// (100,300) to (500,300) becomes the rectangle 80,280 to 520,320.
			resultRect.Inflate(20, 20);
			this._lineCoordinates[0] = this._lineCoordinates[1] = PointF.Empty;
			if (isVertical)
			{
				this._lineCoordinates[0] = new PointF(resultRect.Left, resultRect.Top);
				this._lineCoordinates[1] = new PointF(resultRect.Right, resultRect.Bottom);
			}
			else
			{
				this._lineCoordinates[0] = new PointF(resultRect.Left, resultRect.Bottom);
				this._lineCoordinates[1] = new PointF(resultRect.Right, resultRect.Top);
			}
		}

		#endregion methods

		#region properties

		public Line Line
		{
			get { return this._line; }
			set { this._line = value; }
		}

		public double Value
		{
			get { return this._value; }
			set { this._value = value; }
		}

		#endregion properties

		/// <summary>
		/// Clamps into the axis range in either direction, then scales from Min: with Min 0, Max
		/// 100 and scale 2, value 150 clamps to 100 and yields 200; with Min 100, Max 0 and scale
		/// -2, value 25 yields 150.
		/// </summary>
		private float ToWorldFromValue(double val)
		{
			if (this._axisY.Min > this._axisY.Max)
				val = Math.Max(this._axisY.Max, Math.Min(this._axisY.Min, val));
			else
				val = Math.Min(Math.Max(val, this._axisY.Min), this._axisY.Max);

			return (float)((val - this._axisY.Min) * this._scaleFactor);
		}

		private void RecalcScaleFactor()
		{
			double delta = this._axisY.Max - this._axisY.Min;

			if (double.IsInfinity(delta) || double.IsNaN(delta)) delta = 0;
			if (delta != 0) delta = this._worldHeight / delta;
			if (double.IsInfinity(delta) || double.IsNaN(delta)) delta = 0;

			this._scaleFactor = delta;
		}

		public void Layout(
			float worldWidth, float worldHeight)
		{

			this._worldWidth = worldWidth;
			this._worldHeight = worldHeight;

			this.RecalcScaleFactor();
		}
	}
}
