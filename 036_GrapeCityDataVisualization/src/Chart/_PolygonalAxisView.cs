/*
 * Lays out and draws an axis of a polar chart whose circular parts are drawn as straight-edged
 * polygons. The vertices come from the ticks mapped to angles by __angles. In the x orientation
 * the scale maps values to distances from the centre (cx, cy). The axis is a straight ray, and its
 * gridlines are polygons whose corners sit at the tick angles of the paired axis given to
 * _setOtherAxisView. In the other orientation the scale maps values to angles, and the axis line,
 * its hit shape and its minor ticks and gridlines follow polygon edges. _getIntersection projects
 * a tick onto those edges.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _PolygonalAxisView : _RadialAxisView, IPolygonalAxisView
	{
		/// <summary>
		/// The paired axis whose tick angles give the corners of this axis's polygonal gridlines;
		/// it is read by _getGridlineAngles during major and minor gridline layout in the x
		/// orientation.
		/// </summary>
		private IAxisView _otherAxisView;

		public _PolygonalAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition definition) : base(coordinateSystemView, definition)
		{
		}

		/// <summary>
		/// Must be called before gridlines are laid out in the x orientation, because __angles
		/// reads the scale model of the axis passed here.
		/// </summary>
		public void _setOtherAxisView(IAxisView otherAxisView)
		{
			this._otherAxisView = otherAxisView;
		}

		protected List<double> _getGridlineAngles()
		{
			return __angles(_otherAxisView);
		}

		/// <summary>
		/// Returns the hit shape of the axis: a rotated rectangle along the start ray in the x
		/// orientation, otherwise a polygon band following the tick angles.
		/// </summary>
		public override IShape _shape()
		{
			var xHeight = 0.0d;
			var xInnerRaidus = 0.0d;

			if (this._orientation() == Orientation.x)
			{
				var xAngle = this._startAngle();
				// Length of the ray from the inner to the outer radius; for radius 100 and
				// _innerRadius 0.2 it is 80.
				xInnerRaidus = (1 - this._innerRadius) * this._radius;
				xHeight = this._getAxisHeight();

				// Uses the point halfway along the ray, at distance 100 - 40 = 60 in the example
				// above, shifted by half the axis height along the perpendicular (sin, -cos).
				var x = this._cx + Math.cos(xAngle) * (this._radius - xInnerRaidus / 2) +
					 Math.sin(xAngle) * xHeight / 2;
				var y = this._cy + Math.sin(xAngle) * (this._radius - xInnerRaidus / 2) -
					 Math.cos(xAngle) * xHeight / 2;

				return new _RectangleShape(x, y, xInnerRaidus, xHeight, xAngle);
			}
			else
			{
				// The band is one unit thick when labels are off, otherwise as thick as the larger
				// side of the annotation size.
				var xRadius = 1d;
				var labels = this._labels();
				if (labels != AxisPosition.none)
				{
					xRadius = Math.max(this._annoSize.width, this._annoSize.height);
				}
				// With the near position the band extends outward from the radius, so the variable
				// named inner holds the larger radius.
				var xOuterR = this._radius;
				var xInnerR = this._radius + xRadius;

				if (this._position() == AxisPosition.far)
				{
					// With the far position the band extends inward from the inner radius and is
					// clamped at the centre.
					xInnerR = this._innerRadius * this._radius;
					xOuterR = xInnerR - xRadius;
					if (xOuterR < 0)
						xOuterR = 0;
				}
				var xPoints = new List<IPoint>();
				var xAngles = __angles(this);

				// With two or fewer angles no band is built and the polygon has no points.
				if (xAngles.Count > 2)
				{
					// Walks the angles forward on one radius and back on the other, so the points
					// run once around a closed ring segment.
					for (int i = 0; i < xAngles.Count; i++)
					{
						var r = xAngles.get(i);
						var X = Math.cos(r) * xInnerR + this._cx;
						var Y = Math.sin(r) * xInnerR + this._cy;

						xPoints.push(new _Point(X, Y));
					}
					for (int j = xAngles.Count - 1; j >= 0; j--)
					{
						var r = xAngles.get(j);
						var X = Math.cos(r) * xOuterR + this._cx;
						var Y = Math.sin(r) * xOuterR + this._cy;

						xPoints.push(new _Point(X, Y));
					}
				}
				return new _PolygonShape(xPoints);
			}
		}

		/// <summary>
		/// Maps the ticks of the given axis to scale values, adding the scale minimum and maximum
		/// when they are not ticks. For min 0, max 10 and ticks 2, 4, 6 and 8 the result holds the
		/// values of 0, 2, 4, 6, 8 and 10. Ticks that map to null or NaN are dropped, and an empty
		/// tick list gives an empty result.
		/// </summary>
		public List<double> __angles(IAxisView axisView)
		{
			List<double> values = axisView._scaleModel._ticks();
			if (values.Count <= 0)
				return new List<double>();

			List<double> xResult = new List<double>();

			if (axisView._scaleModel._minimum != values.get(0))
			{
				double? xVal = axisView._scaleModel._value(axisView._scaleModel._minimum);
				xResult.push(xVal.Value);
			}
			for (int i = 0; i < values.Count; i++)
			{
				double? xVal = axisView._scaleModel._value(values.get(i));
				if (Functions.isNaN(xVal) == false && xVal != null)
					xResult.push(xVal.Value);
			}
			if (axisView._scaleModel._maximum != values.get(values.Count - 1))
			{
				double? xVal = axisView._scaleModel._value(axisView._scaleModel._maximum);
				xResult.push(xVal.Value);
			}
			return xResult;
		}

		/// <summary>
		/// Intersects the infinite lines through p1-p2 and p3-p4, returning null when the
		/// denominator, a cross product of the two directions, is zero because the lines are
		/// parallel.
		/// </summary>
		private IPoint _getIntersection(IPoint p1, IPoint p2, IPoint p3, IPoint p4)
		{
			double denominator = (p2.y - p1.y) * (p4.x - p3.x) - (p1.x - p2.x) * (p3.y - p4.y);
			if (denominator == 0)
				return null;
			double x = ((p2.x - p1.x) * (p4.x - p3.x) * (p3.y - p1.y) + (p2.y - p1.y) * (p4.x - p3.x) * p1.x - (p4.y - p3.y) * (p2.x - p1.x) * p3.x) / denominator;
			double y = -((p2.y - p1.y) * (p4.y - p3.y) * (p3.x - p1.x) + (p2.x - p1.x) * (p4.y - p3.y) * p1.y - (p4.x - p3.x) * (p2.y - p1.y) * p3.y) / denominator;

			return new _Point(x, y);
		}

		/// <summary>
		/// Adds a tick view for each minor tick that is not also a major tick and whose value maps
		/// to a number and yields a line.
		/// </summary>
		protected override void _layoutMinorTickViews()
		{
			bool isNear = this._position() == AxisPosition.near;

			var xAngle = this._calStartAngle();
			var isRadial = this._orientation() == Orientation.x;
			var xTickSize = this._minorTickSize();
			var heightBelowAxis = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
			var xTickAxisLineWidth = this._calAxisLineWidth(this._minorTicks());
			var xAxisRadius = this._calTickAxisRadius(xTickAxisLineWidth);
			var majorT = this._scaleModel._scale._getMajorTicks();
			var minorT = this._scaleModel._scale._getMinorTicks();
			var deltaRadius = this._getRadiusOffset();
			var radius = this._radius;
			var cx = this._cx;
			var cy = this._cy;

			for (int i = 0; i < minorT.Count; i++)
			{
				var xTick = minorT.get(i);
				int index = majorT.indexOf(xTick);
				if (index >= 0)
					continue;
				// In the x orientation the radius offset shifts the tick before mapping, so values
				// are distances from the centre.
				var xValue = this._scaleModel._value(xTick + (isRadial ? deltaRadius : 0));
				if (xValue == null || Functions.isNaN(xValue))
					continue;
				var xLine = this._createMinorTickLine(isRadial, xValue.Value, cx, cy, radius, xAngle, xTickSize, heightBelowAxis, xTickAxisLineWidth, xAxisRadius, majorT, minorT, i, isNear);
				if (xLine == null)
					continue;
				var xTickView = this._createTickView(xTick, xLine);
				this._minorTickViews().push(xTickView);
			}
		}

		/// <summary>
		/// Builds the line for one minor tick, or returns null when it falls out of range or no
		/// intersection exists. In the x orientation the tick is placed along the start ray, offset
		/// sideways by the line width, and the near position puts the part below the axis on the
		/// other side. Otherwise the tick is moved onto the straight polygon edge between the
		/// enclosing major ticks.
		/// </summary>
		private _RotatedLine _createMinorTickLine(bool isRadial, double value, double cx, double cy, double radius, double angle, double tickSize, double heightBelowAxis, double lineWidth, double axisRadius, List<double> majorTicks, List<double> minorTicks, int index, bool isNear)
		{
			if (isRadial)
			{
				// Rejects distances more than 50 before the centre or more than 50 beyond the
				// radius, for example -60 or radius + 60.
				if (value < 0 && Math.abs(value) > 50)
					return null;
				if (value - radius > 50)
					return null;
				var x = Math.cos(angle) * value + cx + Math.sin(angle) * lineWidth * (isNear ? 1 : -1);
				var y = Math.sin(angle) * value + cy - Math.cos(angle) * lineWidth * (isNear ? 1 : -1);
				if (isNear)
					return new _RotatedLine(x, y, tickSize - heightBelowAxis, heightBelowAxis, angle);
				else
					return new _RotatedLine(x, y, heightBelowAxis, tickSize - heightBelowAxis, angle);
			}

			// Starts one step to each side of the tick and scans outward until an entry of the
			// minor list is also a major tick, which marks a polygon corner.
			var startIndex = index > 0 ? index - 1 : 0;
			var endIndex = index < minorTicks.Count - 1 ? index + 1 : minorTicks.Count - 1;

			while (startIndex > 0)
			{
				if (majorTicks.indexOf(minorTicks.get(startIndex)) < 0)
					startIndex--;
				else
					break;
			}

			// This scan can stop at minorTicks.Count, in which case endV stays null.
			while (endIndex < minorTicks.Count)
			{
				if (majorTicks.indexOf(minorTicks.get(endIndex)) < 0)
					endIndex++;
				else
					break;
			}

			double? startV = null;
			double? endV = null;

			if (startIndex >= 0 && startIndex < minorTicks.Count)
				startV = minorTicks.get(startIndex);

			if (endIndex >= 0 && endIndex < minorTicks.Count)
				endV = minorTicks.get(endIndex);

			var v = this._scaleModel._value(startV);
			var w = this._scaleModel._value(endV);
			// Places both corners on the circle of axisRadius; the tick lies on the chord between
			// them where the ray from the centre at the tick's angle crosses it.
			IPoint p1 = new _Point(cx + Math.cos(v) * axisRadius, cy + Math.sin(v) * axisRadius);
			IPoint p2 = new _Point(cx + Math.cos(w) * axisRadius, cy + Math.sin(w) * axisRadius);

			var a1 = value;
			var x2 = cx + Math.cos(a1) * axisRadius;
			var y2 = cy + Math.sin(a1) * axisRadius;

			// When both corners coincide there is no chord to intersect, so the corner itself is
			// used.
			var p = (p1.equalsWith(p2)) ? p1 : this._getIntersection(p1, p2, new _Point(x2, y2), new _Point(cx, cy));
			if (p != null)
			{
				if (isNear)
					return new _RotatedLine(p.x, p.y, heightBelowAxis, tickSize - heightBelowAxis, a1 - Math.PI / 2);
				else
					return new _RotatedLine(p.x, p.y, tickSize - heightBelowAxis, heightBelowAxis, a1 - Math.PI / 2);
			}
			return null;
		}

		/// <summary>
		/// Adds a major gridline per major tick: a polygon at the tick's distance in the x
		/// orientation, otherwise a straight spoke from the outer to the inner radius.
		/// </summary>
		protected override void _layoutMajorGridLineViews()
		{
			double xAngle = this._startAngle();
			// An origin angle, when set, replaces the start angle as the ray the gridline
			// distances are measured along.
			if (this._getOriginAngle().HasValue)
				xAngle = this._getOriginAngle().Value;

			var isRadial = this._orientation() == Orientation.x;
			if (this._majorGrid())
			{
				var xTicks = this._scaleModel._scale._getMajorTicks();
				var deltaRadius = this._getRadiusOffset();
				var radius = this._radius;
				var innerRadius = this._innerRadius;
				var cx = this._cx;
				var cy = this._cy;
				var sweep = this._sweep;

				foreach (var xTick in xTicks)
				{
					var xValue = this._scaleModel._value(xTick + (isRadial ? deltaRadius : 0));
					if (xValue == null || Functions.isNaN(xValue))
						continue;

					if (isRadial)
					{
						var v = xValue.Value;
						// Uses the same 50-unit margin as the minor tick lines.
						if (!(v < 0 && Math.abs(v) > 50) && !(v - radius > 50))
						{
							var x = Math.cos(xAngle) * v + cx;
							var y = Math.sin(xAngle) * v + cy;
							// This equals the absolute distance v, since the point lies on the
							// unit direction scaled by v; v = -30 gives a polygon at 30.
							var xw = Math.sqrt(Math.pow(x - cx, 2) + Math.pow(y - cy, 2));
							// A NaN sweep is treated as a full turn.
							var xr = Functions.isNaN(sweep) ? 2 * Math.PI : sweep;
							var polyline = this._getGridlineAngles();

							IGridLineView xLine = new _PolygonalGridLineView(this, xTick, true, new _Point(cx, cy), xw, xAngle, xr, polyline);
							this._majorGridLineViews().push(xLine);
						}
					}
					else
					{
						var v = xValue.Value;
						// These expand to cx + cos(v)*radius and cy + sin(v)*radius, so the spoke
						// lies at angle v while the view is given v - PI/2.
						var x1 = cx - Math.sin(v - Math.PI / 2) * radius;
						var y1 = cy + Math.cos(v - Math.PI / 2) * radius;
						var x2 = cx - Math.sin(v - Math.PI / 2) * innerRadius * radius;
						var y2 = cy + Math.cos(v - Math.PI / 2) * innerRadius * radius;

						IGridLineView xLine = new _RadialGridLineView(this, xTick, true, new _Point(x1, y1), new _Point(x2, y2), v - Math.PI / 2);
						this._majorGridLineViews().push(xLine);
					}
				}
			}
		}

		/// <summary>
		/// Adds minor gridlines in the same way as major ones, skipping minor ticks that are also
		/// major ticks.
		/// </summary>
		protected override void _layoutMinorGridLineViews()
		{
			double xAngle = this._startAngle();
			if (this._getOriginAngle().HasValue)
				xAngle = this._getOriginAngle().Value;

			var isRadial = this._orientation() == Orientation.x;
			if (this._minorGrid())
			{
				var majorTicks = this._scaleModel._scale._getMajorTicks();
				var minorTicks = this._scaleModel._scale._getMinorTicks();
				var offset = this._getRadiusOffset();
				var radius = this._radius;
				var innerRadius = this._innerRadius;
				var cx = this._cx;
				var cy = this._cy;
				var sweep = this._sweep;

				for (int i = 0; i < minorTicks.Count; i++)
				{
					var tick = minorTicks.get(i);
					if (majorTicks.indexOf(tick) >= 0)
						continue;

					var xValue = this._scaleModel._value(tick + (isRadial ? offset : 0));
					if (xValue == null || Functions.isNaN(xValue))
						continue;

					if (isRadial)
					{
						var v = xValue.Value;
						if (!(v < 0 && Math.abs(v) > 50) &&
							!(v - radius > 50))
						{
							var x = Math.cos(xAngle) * v + cx;
							var y = Math.sin(xAngle) * v + cy;
							var xw = Math.sqrt(Math.pow(x - cx, 2) + Math.pow(y - cy, 2));
							var xr = Functions.isNaN(sweep) ? 2 * Math.PI : sweep;
							var polyline = this._getGridlineAngles();
							IGridLineView xLine = new _PolygonalGridLineView(this, tick, false, new _Point(cx, cy), xw, xAngle, xr, polyline);

							this._minorGridLineViews().push(xLine);
						}
					}
					else
					{
						// Finds the enclosing major ticks as the tick layout does, but both scans
						// stop at the list ends.
						var startIndex = i > 0 ? i - 1 : 0;
						var endIndex = i < minorTicks.Count - 1 ? i + 1 : minorTicks.Count - 1;

						while (startIndex > 0)
						{
							if (majorTicks.indexOf(minorTicks.get(startIndex)) < 0)
								startIndex--;
							else
								break;
						}

						while (endIndex < minorTicks.Count - 1)
						{
							if (majorTicks.indexOf(minorTicks.get(endIndex)) < 0)
								endIndex++;
							else
								break;
						}

						// Both indices are clamped above, so these reads stay in range.
						var startTick = minorTicks.get(startIndex);
						var endTick = minorTicks.get(endIndex);
						var tickAngle = xValue.Value;
						var startAngle = this._scaleModel._value(startTick).Value;
						var endAngle = this._scaleModel._value(endTick).Value;

						// The tick's point on the outer circle, used with the centre as the ray
						// that crosses the polygon edges.
						var x5 = cx + Math.cos(tickAngle) * radius;
						var y5 = cy + Math.sin(tickAngle) * radius;
						IPoint p1 = new _Point(cx + Math.cos(startAngle) * radius, cy + Math.sin(startAngle) * radius);
						IPoint p2 = new _Point(cx + Math.cos(endAngle) * radius, cy + Math.sin(endAngle) * radius);
						IPoint p3 = new _Point(cx + Math.cos(startAngle) * innerRadius * radius, cy + Math.sin(startAngle) * innerRadius * radius);
						IPoint p4 = new _Point(cx + Math.cos(endAngle) * innerRadius * radius, cy + Math.sin(endAngle) * innerRadius * radius);
						IPoint p5 = new _Point(x5, y5);

						// Intersects that ray with the outer and inner chords so the gridline runs
						// between the two polygon edges; coinciding corners are used directly.
						var p11 = p1.equalsWith(p2) ? p1 : this._getIntersection(p1, p2, p5, new _Point(cx, cy));
						var p33 = p3.equalsWith(p4) ? p3 : this._getIntersection(p3, p4, p5, new _Point(cx, cy));

						IGridLineView xLine = new _RadialGridLineView(this, tick, false, p11, p33, tickAngle);
						this._minorGridLineViews().push(xLine);
					}
				}
			}
		}

		/// <summary>
		/// Draws the axis line: a straight segment along the start or origin ray in the x
		/// orientation, otherwise an unfilled polyline through the tick angles. Nothing is drawn
		/// during the label pass, when the axis line is off or when the position is none.
		/// </summary>
		protected override void _renderAxisLine(IRender render, IRenderContext context)
		{
			if (context._renderLabel || this._axisLine() == false || this._position() == AxisPosition.none)
				return;
			var xAngle = this._startAngle();

			render.beginTransform();
			_OptionUtility._applyTextStyleOption(render, this._definition._option.titleStyle);

			var xLineWidth = this._getAxisLineWidth();
			if (this._orientation() == Orientation.x)
			{
				if (this._getOriginAngle().HasValue)
					xAngle = this._getOriginAngle().Value;
				// Both ends are shifted half the line width along the perpendicular so the stroke
				// sits on one side of the ray.
				var x1 = this._cx + Math.sin(xAngle) * xLineWidth / 2 + Math.cos(xAngle) * this._radius;
				var y1 = this._cy - Math.cos(xAngle) * xLineWidth / 2 + Math.sin(xAngle) * this._radius;
				var x2 = this._cx + Math.sin(xAngle) * xLineWidth / 2 + Math.cos(xAngle) * this._innerRadius * this._radius;
				var y2 = this._cy - Math.cos(xAngle) * xLineWidth / 2 + Math.sin(xAngle) * this._innerRadius * this._radius;

				// The inner transform scopes the line styles, applied in order: cleared, default,
				// this axis, then the line style option.
				render.beginTransform();
				_StyleUtility._clearStyle(render);
				_StyleUtility._applyStyle(render, this._defaultLineStyle());
				_applyStyle(render);
				_OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
				render.drawLine(x2, y2, x1, y1, null, null);
				render.restoreTransform();
			}
			else
			{
				render.beginTransform();
				_StyleUtility._clearStyle(render);
				_StyleUtility._applyStyle(render, this._defaultLineStyle());
				_applyStyle(render);
				_OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());

				double xR;
				// Far axes draw just inside the inner radius and near axes just outside the
				// radius, each by half the line width, clamped at zero; an origin radius overrides
				// both.
				if (this._position() == AxisPosition.far)
					xR = this._radius * this._innerRadius - xLineWidth / 2;
				else
					xR = this._radius + xLineWidth / 2;
				if (xR < 0)
					xR = 0;
				if (this._getOriginRadius().HasValue)
					xR = this._getOriginRadius().Value + xLineWidth / 2;

				var xAngles = this.__angles(this);
				var polyline = new _Polyline(new List<double>(), new List<double>());

				if (xAngles != null)
				{
					for (var j = 0; j < xAngles.Count; j++)
					{
						var p = xAngles.get(j);
						var x = Math.cos(p) * xR + this._cx;
						var y = Math.sin(p) * xR + this._cy;

						polyline._xs.push(x);
						polyline._ys.push(y);
					}
				}

				// The fill is cleared while the polyline is drawn, so it is not filled, and is
				// restored afterwards.
				var xFill = render.fill;
				_StyleUtility._applyFill(render, _CssColor._none());
				render.drawLines(polyline._xs, polyline._ys, null, null);
				_StyleUtility._applyFill(render, xFill);
				render.restoreTransform();
			}
			render.restoreTransform();
		}
	}
}
