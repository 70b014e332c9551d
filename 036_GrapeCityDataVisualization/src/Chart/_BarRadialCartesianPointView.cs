/*
 * Models one bar of a radial bar chart as an annular segment. _layoutContent turns the point's x
 * and y data domains into axis values through the axis scale models and stores them as center,
 * outer radius, inner radius, start angle and sweep. Each setter raises _shapeChanged when its
 * value differs, and that flag makes the cached outline path and the sampled x/y outline be
 * rebuilt on next use. Drawing, hit testing and visibility read the radii scaled by _scale, and
 * they route geometry through the plot's point space policy when one exists. Trackers, adorners
 * and data labels are built from the same stored geometry.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Global;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BarRadialCartesianPointView : _BaseBarCartesianPointView<ICartesianPointDataModel>, IBarRadialCartesianPointView
	{
		/// <summary>
		/// Moves the segment's center outward along its mid-angle, as a fraction of the radial
		/// thickness; null falls back to the group view's x offset in _layoutContent.
		/// </summary>
		public double? radialOffset { get; set; }

		/// <summary>
		/// The layout argument is kept only if it implements IBarDonutDataPointViewLayout,
		/// otherwise null; _layoutContent uses it for zero-sweep points. Geometry starts at zero
		/// with no cached path until layout runs.
		/// </summary>
		public _BarRadialCartesianPointView(ICartesianSeriesView ownerView, ICartesianPointDataModel data, int index, IQueryInterface pointViewLayout, IPointStyleBuilder pointStyleBuilder) :
			base(ownerView, data, index, pointStyleBuilder)
		{
			_radialCenter = new _Point(0, 0);
			_radialRadius = 0;
			_radialInnerRadius = 0;
			_radialStartAngle = 0;
			_radialSweep = 0;
			_shapeChanged = false;
			_pointViewLayout = pointViewLayout as IBarDonutDataPointViewLayout;
			_shapePath = null;
			// Built once and reused, so drawing, hit testing and visibility all share the one
			// cached path from _calculateShapePath.
			_shapePathCalculateCallback = _createShapePathCalculateCallback();
		}

		/// <summary>
		/// Returns evenly spaced points along the outer arc, then either the center (inner radius
		/// 0) or the same number of points along the inner arc; both arcs run from the start angle
		/// to the end angle. It uses the unscaled radii and the space policy when present.
		/// </summary>
		protected override List<IPoint> _createAdornerLocations()
		{
			var center = _getCenter();
			var radius = _getRadius();
			var innerRadius = _getInnerRadius();
			var startAngle = _getStartAngle();
			var sweepAngle = _getSweep();
			var pointSpacePolicy = (_getPlotView() as IBarCartesianPlotView)._getPointSpacePolicy();

			// A zero sweep is replaced by 1 radian so the points still spread around an arc.
			if (sweepAngle == 0)
				sweepAngle = 1;

			var segmentAngle = sweepAngle;
			// The number of arc segments grows with the sweep: above 4 radians it is 3 segments (4
			// points), above 2 radians it is 2, otherwise 1. Example: sweep 5 gives angles start,
			// start+5/3, start+10/3 and start+5.
			double interpolating = 1;
			if (segmentAngle > 4)
				interpolating = 3;
			else if (segmentAngle > 2)
				interpolating = 2;
			var retPoints = new List<IPoint>();
			for (double i = 0; i <= interpolating; ++i)
			{
				var pointAngle = startAngle + (i / interpolating) * segmentAngle;
				retPoints.push(!(pointSpacePolicy is null) ?
					pointSpacePolicy._getPointCoordOnDonutShapeWithSpace(pointAngle, radius, center.x, center.y, radius, innerRadius, startAngle, sweepAngle) :
					new _Point(center.x + cos(pointAngle) * radius, center.y + sin(pointAngle) * radius)
				);
			}
			// A full pie slice has no inner arc, so a single point at the center (radius 0,
			// mid-angle) closes the outline.
			if (innerRadius == 0)
				retPoints.push(!(pointSpacePolicy is null) ?
					pointSpacePolicy._getPointCoordOnDonutShapeWithSpace(startAngle + sweepAngle / 2, 0, center.x, center.y, radius, innerRadius, startAngle, sweepAngle) :
					new _Point(center.x + cos(startAngle + sweepAngle / 2) * 0, center.y + sin(startAngle + sweepAngle / 2) * 0)
					);
			else
				for (double i = 0; i <= interpolating; ++i)
				{
					var pointAngle = startAngle + (i / interpolating) * sweepAngle;
					retPoints.push(!(pointSpacePolicy is null) ?
						pointSpacePolicy._getPointCoordOnDonutShapeWithSpace(pointAngle, innerRadius, center.x, center.y, radius, innerRadius, startAngle, sweepAngle) :
						new _Point(center.x + cos(pointAngle) * innerRadius, center.y + sin(pointAngle) * innerRadius)
						);
				}
			return retPoints;
		}
		/// <summary>
		/// Hidden when a space policy is active and the cached path has no commands, or when the
		/// scaled outer radius is negative; otherwise the base checks decide.
		/// </summary>
		public override bool _isVisible()
		{
			var pointSpacePolicy = (_getPlotView() as IBarCartesianPlotView)._getPointSpacePolicy();
			var pathDonutSegment = _getShapePath();
			if (!(pointSpacePolicy is null) && !(pathDonutSegment is null) && pathDonutSegment.commands.Count == 0)
				return false;

			if (_getScaledRadius() < 0)
				return false;
			return base._isVisible();
		}
		// 余白対応した極座標系の座標から、絶対的な直交座標系の座標に変換する
		public IPoint _getPointCoordOnDonutShape(double pointAngle, double pointRadius)
		{
			IPoint result = null;
			var pointSpacePolicy = (_getPlotView() as IBarCartesianPlotView)._getPointSpacePolicy();

			if (!(pointSpacePolicy is null))
			{
				result = pointSpacePolicy._getPointCoordOnDonutShapeWithSpace(pointAngle, pointRadius, _radialCenter.x, _radialCenter.y, _radialRadius, _radialInnerRadius, _radialStartAngle, _radialSweep);
			}
			if (result is null)
			{
				result = new _Point(_radialCenter.x + cos(pointAngle) * pointRadius, _radialCenter.y + sin(pointAngle) * pointRadius);
			}
			return result;
		}
		/// <summary>
		/// Draws from the cached path when one exists, otherwise as a donut primitive. A radial
		/// gradient fill is rebuilt only when the plot's gradientFillDirection is set, is not
		/// _default, and the current fill is already a _RadialGradientColor.
		/// </summary>
		public void _renderRadialBar(IRender render, IRenderContext context, IPoint center, double radius, double innerRadius, double startAngle, double sweepAngle, IPathCalculateCallback shapePathCalculateCallback)
		{
			var path = shapePathCalculateCallback();
			var direction = _getCartesianPlotView()._getDefinition()._plotConfigOption.gradientFillDirection;

			if(direction != null)
			{
				if(direction != Options.GradientFillDirection._default)
				{
					if (render.fill is _RadialGradientColor)
					{
						var color = render.fill as _RadialGradientColor;

						render.beginTransform();
						// Color stops are remapped over a radius range: saperateByPerimeter maps
						// them from the inner radius to the outer radius, and any other direction
						// maps them from 0 to the outer radius. The new gradient is centered at
						// (0.5, 0.5) with radius 0.5.
						var colorStops = _GradientColorUtility._calcColorStopWithRadius(color.colorStops, direction == Options.GradientFillDirection.saperateByPerimeter ? innerRadius : 0, radius);
						var p0 = new _Point(0.5, 0.5);
						var gradientColor = new _RadialGradientColor(p0, 0.5, p0, 0.5, colorStops);
						// fillOpacity is read before the fill is replaced and written back
						// afterwards, so the original opacity value stays with the new gradient.
						var fillOpacity = render.fillOpacity;
						render.fill = gradientColor;
						render.fillOpacity = fillOpacity;
						// A full ring whose two radii are equal is drawn directly as a donut.
						if (radius == innerRadius && sweepAngle >= _Utility._PI2)
						{
							render.drawDonut(center.x, center.y, radius, innerRadius, startAngle, sweepAngle, null, null);
						}
						else
						{
							// Otherwise the gradient is painted as an ellipse of the outer radius
							// with stroke disabled, passing the segment's region built from the
							// cached path or from a fresh donut segment. The outline is then drawn
							// again with fill none, so only its stroke is added.
							IRegion path1 = null;
							if (!(path is null))
								path1 = RegionBuilder.defaultRegionBuilder.buildPathRegion(path);
							else
							{
								var path2 = _PathBuilder._defaultPathBuilder._buildDonutSegment(center.x, center.y, radius, innerRadius, startAngle, sweepAngle);
								path1 = RegionBuilder.defaultRegionBuilder.buildPathRegion(path2);
							}

							// This inner transform scope wraps only the ellipse; the outer scope
							// opened above is closed just before returning.
							render.beginTransform();
							render.stroke = _CssColor._none();

							render.drawEllipse(center.x, center.y, radius, radius, path1);
							render.restoreTransform();
							render.fill = _CssColor._none();
							if (path != null)
							{
								render.drawPath(path);
							}
							else
							{
								render.drawDonut(center.x, center.y, radius, innerRadius, startAngle, sweepAngle);
							}
						}

						render.restoreTransform();
						return;
					}
				}
			}

			if(path != null)
			{
				render.drawPath(path);
				return;
			}

			render.drawDonut(center.x, center.y, radius, innerRadius, startAngle, sweepAngle);
		}
		/// <summary>
		/// Hit test in polar terms on the spaced shape. The point must lie between the inner and
		/// outer radius (compared squared) and within half the sweep of the segment's mid-angle,
		/// measured in degrees after normalizing. Shapes with NaN values or negative radii never
		/// match.
		/// </summary>
		public bool _checkRadialBarContains(IPoint point, IPoint center, double radius, double innerRadius, double startAngle, double sweepAngle,IPathCalculateCallback shapePathCalculateCallback)
		{
			var shapeInfo = this._calculateDonutShapeInfo(center.x, center.y, radius, innerRadius, startAngle, sweepAngle);

			if (this.within(shapeInfo))
			{
				var dx = point.x - shapeInfo.center.x;
				var dy = point.y - shapeInfo.center.y;
				var ro = dx * dx + dy * dy;
				var ri = shapeInfo.innerRadius * shapeInfo.innerRadius;
				var r = shapeInfo.radius * shapeInfo.radius;

				if (ro >= ri && ro <= r)
				{
					// Example: start 0 and sweep π/2 give hd = 45 and s = 45. A point at offset
					// (1, 1) has angle 45 and difference 0, so it hits; a point at angle 100
					// differs by -55 and misses.
					var hd = shapeInfo.sweepAngle * 180 / PI / 2;
					var s = this._normalizeAngle(shapeInfo.startAngle * 360 / PI / 2 + hd);
					var pointAngle = Math.atan2(dy, dx) * 360 / PI / 2;
					if (Math.abs(this._normalizeAngle(s - pointAngle)) <= hd)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// With a space policy, the policy returns the shape after spacing; otherwise the given
		/// values are wrapped unchanged.
		/// </summary>
		public IDonutShape _calculateDonutShapeInfo(double viewCenterX, double viewCenterY, double viewRadius, double viewInnerRadius, double viewStartAngle, double viewSweepAngle)
		{
			var pointSpacePolicy = (_getPlotView() as IBarCartesianPlotView)._getPointSpacePolicy();
			return !(pointSpacePolicy is null) ?
				pointSpacePolicy._calculateDonutShapeInfoAfterSpace(viewCenterX, viewCenterY, viewRadius, viewInnerRadius, viewStartAngle, viewSweepAngle) :
				new _DonutShape(new _Point(viewCenterX, viewCenterY), viewRadius, viewInnerRadius, viewStartAngle, viewSweepAngle);
		}
		private bool within(IDonutShape a)
		{
			var center = a.center;
			return !(center is null) && !Global.isNaN(center.x) && !Global.isNaN(center.y) && !Global.isNaN(a.radius) && !Global.isNaN(a.innerRadius) && !Global.isNaN(a.startAngle) && !Global.isNaN(a.sweepAngle) && a.radius >= 0 && a.innerRadius >= 0;
		}
		/// <summary>
		/// Uses the scaled radii, so the reported shape matches what _draw paints.
		/// </summary>
		public override IShape _shape()
		{
			var center = _radialCenter;
			var radius = this._getScaledRadius();
			var innerRadius = this._getScaledInnerRadius();
			var startAngle = _radialStartAngle;
			var sweepAngle = _radialSweep;
			return this._calculateDonutShapeInfo(center.x, center.y, radius, innerRadius, startAngle, sweepAngle);
		}
		public IPoint _getCenter()
		{
			return _radialCenter;
		}
		/// <summary>
		/// Null is ignored. Each geometry setter sets _shapeChanged only when the new value
		/// differs, which invalidates the cached path and outline points, but each one calls
		/// _afterShapeChanged either way.
		/// </summary>
		public void _setCenter(IPoint value)
		{
			if (value is null)
				return;

			if (!(_radialCenter is null) && !_radialCenter.equalsWith(value))
				_shapeChanged = true;

			_radialCenter = value.clone();
			_afterShapeChanged();
		}
		public double _getRadius()
		{
			return _radialRadius;
		}

		public void _setRadius(double? value)
		{
			if (value is null)
				return;

			if (_radialRadius != value)
				_shapeChanged = true;

			_radialRadius = (double)value;

			_afterShapeChanged();
		}
		public double _getInnerRadius()
		{
			return _radialInnerRadius;
		}
		public void _setInnerRadius(double? value)
		{
			if (value is null)
				return;

			// Negative inner radii are clamped to 0 before the change check, so with a stored 0 a
			// value of -5 counts as no change.
			if (value < 0)
			{
				value = 0;
			}

			if (_radialInnerRadius != value)
				_shapeChanged = true;

			_radialInnerRadius = (double)value;

			_afterShapeChanged();
		}
		public double _getStartAngle()
		{
			return _radialStartAngle;
		}

		public void _setStartAngle(double? value)
		{
			if (value is null)
				return;

			if (_radialStartAngle != value)
				_shapeChanged = true;

			_radialStartAngle = (double)value;

			_afterShapeChanged();
		}
		public double _getSweep()
		{
			return _radialSweep;
		}
		public void _setSweep(double? value)
		{
			if (value is null)
				return;
			if (_radialSweep != value)
				_shapeChanged = true;
			_radialSweep = (double)value;

			_afterShapeChanged();
		}
		public override bool _contains(IPoint point)
		{
			var center = _radialCenter;
			var radius = this._getScaledRadius();
			var innerRadius = this._getScaledInnerRadius();
			var startAngle = _radialStartAngle;
			var sweepAngle = _radialSweep;

			return _checkRadialBarContains(point, center, radius, innerRadius, startAngle, sweepAngle, _shapePathCalculateCallback);
		}
		/// <summary>
		/// Maps degrees into [-180, 180). C# % keeps the dividend's sign, so the extra +360 handles
		/// large negatives. Example: -300 gives (-120) - 180 = -300, then 60; 190 gives -170; 180
		/// gives -180.
		/// </summary>
		private double _normalizeAngle(double angle)
		{
			var normalized = (angle + 180) % 360 - 180;
			if (normalized < -180.0)
				normalized += 360;
			return normalized;
		}

		/// <summary>
		/// Base drawing runs first, then the segment is painted with the scaled radii.
		/// </summary>
		public override void _draw(IRender render, IRenderContext context)
		{
			base._draw(render, context);
			var center = _radialCenter;
			var radius = this._getScaledRadius();
			var innerRadius = this._getScaledInnerRadius();
			var startAngle = _radialStartAngle;
			var sweepAngle = _radialSweep;

			_renderRadialBar(render, context, center, radius, innerRadius, startAngle, sweepAngle, _shapePathCalculateCallback);
		}
		/// <summary>
		/// The sampled outline is cached in _xs/_ys and rebuilt only when missing or after a setter
		/// flagged a geometry change.
		/// </summary>
		public override List<double> _getXs()
		{
			if (_xs == null || _shapeChanged)
				this._updatePoints();
			return _xs;
		}
		public override List<double> _getYs()
		{
			if (_ys == null || _shapeChanged)
				this._updatePoints();
			return _ys;
		}
		/// <summary>
		/// This is the only place _shapeChanged is cleared, so until x or y points are requested,
		/// _calculateShapePath rebuilds the path on every call.
		/// </summary>
		private void _updatePoints()
		{
			var polyline = this._createPolyline();
			_setXs(polyline._xs);
			_setYs(polyline._ys);
			_shapeChanged = false;
		}
		private IPathCalculateCallback _createShapePathCalculateCallback()
		{
			return this._calculateShapePath;
		}
		/// <summary>
		/// The outer radius grows and the inner radius shrinks by half of (_scale - 1). Example:
		/// _scale 1.2 gives outer × 1.1 and inner × 0.9; _scale 1 leaves both unchanged.
		/// </summary>
		private double _getScaledRadius()
		{
			return _radialRadius * ((_scale - 1.0) / 2.0 + 1.0);
		}
		private double _getScaledInnerRadius()
		{
			// At _scale 3 this factor is 0, and above 3 it turns negative.
			return _radialInnerRadius * (1.0 - (_scale - 1.0) / 2.0);
		}
		private IPath _getShapePath()
		{
			return _shapePathCalculateCallback();
		}
		/// <summary>
		/// Prefers the space policy's segment. A null result from the policy, or no policy at all,
		/// falls back to _PathUtility with the configured border radius.
		/// </summary>
		private IPath _buildDonutSegment(double centerX, double centerY, double radius, double innerRadius, double startAngle, double sweepAngle, Options.IBorderRadiusOption borderRadius, IPointSpacePolicy pointSpacePolicy)
		{
			IPath result = null;
			if (!(pointSpacePolicy is null))
			{
				result = pointSpacePolicy._buildDonutSegmentWithSpace(centerX, centerY, radius, innerRadius, startAngle, sweepAngle, borderRadius);
				if (result != null)
					return result;
			}
			return _PathUtility._buildDonutSegmentWithBorderRadius(centerX, centerY, radius, innerRadius, startAngle, sweepAngle, borderRadius);
		}
		/// <summary>
		/// Samples the cached path into x/y lists using per-command weights; with no path, a
		/// circular polyline is generated from the unscaled geometry instead. Both pass 10 as the
		/// sampling argument.
		/// </summary>
		private IPolyline _createPolyline()
		{
			var path = this._getShapePath();
			if (!(path is null))
			{
				var commandWeights = this._createCommandWeights();
				return _PathUtility._createPtsFromPath(path, 10, commandWeights);
			}
			return _Shared.GenCirclerPath(_radialStartAngle, _radialSweep + _radialStartAngle, _radialRadius, _radialInnerRadius, _radialCenter, 10);
		}
		/// <summary>
		/// Weights per command type for _createPtsFromPath: close and lineTo get 0; arc, arcTo and
		/// curveTo get 1; bezierCurveTo gets 10.
		/// </summary>
		private _Map<PathCommandType, double> _createCommandWeights()
		{
			var path = new _Map<PathCommandType, double>();
			path._set(PathCommandType.close, 0);
			path._set(PathCommandType.arc, 1);
			path._set(PathCommandType.arcTo, 1);
			path._set(PathCommandType.bezierCurveTo, 10);
			path._set(PathCommandType.curveTo, 1);
			path._set(PathCommandType.lineTo, 0);
			return path;
		}
		/// <summary>
		/// Converts the point's domain values through the axis scale models: the x range gives the
		/// radial band and the y range gives the angles, swapped when the axes are swapped. Any
		/// null or NaN end makes the point invisible, and it is then not added to the plot's visual
		/// views.
		/// </summary>
		protected override void _layoutContent(IRender render, IRenderContext context)
		{
			base._layoutContent(render, context);
			var xDomainValues = _getXDomainValues();
			var yDomainValues = _getYDomainValues();
			var cartesianGroupView = _getCartesianGroupView();
			var xAxisView = cartesianGroupView._xAxisView();
			var yAxisView = cartesianGroupView._yAxisView();
			var xMin = xAxisView._scaleModel._value(xDomainValues._min);
			var xMax = xAxisView._scaleModel._value(xDomainValues._max);
			var yMin = yAxisView._scaleModel._value(yDomainValues._min);
			var yMax = yAxisView._scaleModel._value(yDomainValues._max);

			var plotView = _getPlotView() as IBarCartesianPlotView;

			if (xMin == null || xMax == null || yMin == null || yMax == null || isNaN(xMin) || isNaN(xMax) || isNaN(yMin) || isNaN(yMax))
			{
				_visible = false;
				return;
			}

			// The x position is the midpoint of the x domain; e.g. min 2.6 and max 3.4 give 3.
			if (xDomainValues._min != null && xDomainValues._max != null)
			{
				var xStart = _NativeExtension._toNonNullNumber(xDomainValues._min, 0);
				var xEnd = _NativeExtension._toNonNullNumber(xDomainValues._max, 0);
				_setXPos(xStart + (xEnd - xStart) / 2);
			}

			// After the optional swap, v1 is the radial range and v2 is the angular range.
			var min_v1 = Math.min(xMin, xMax);
			var max_v1 = Math.max(xMin, xMax);
			var min_v2 = Math.min((double)yMin, (double)yMax);
			var max_v2 = Math.max((double)yMin, (double)yMax);

			if (_isSwapedAxes())
			{
				var temp_min = min_v2;
				var temp_max = max_v2;

				min_v2 = min_v1;
				max_v2 = max_v1;

				min_v1 = temp_min;
				max_v1 = temp_max;
			}

			var height = max_v1 - min_v1;
			var width = max_v2 - min_v2;

			// Without swapped axes, the radial thickness is raised to at least 1.
			if (true != _isSwapedAxes() && height < 1)
				height = 1;

			// The offset moves the center by offset × thickness along the mid-angle. Example:
			// offset 0.1, thickness 50 and mid-angle 0 shift cx by 5 and cy by 0.
			var radialOffset = this.radialOffset ?? cartesianGroupView._getXOffset();
			if (radialOffset == null || isNaN(radialOffset))
				radialOffset = 0;
			double cx = cartesianGroupView._cx() + (double)radialOffset * Global.cos(min_v2 + width / 2) * height;
			double cy = cartesianGroupView._cy() + (double)radialOffset * Global.sin(min_v2 + width / 2) * height;

			// For pies with a positive group x offset, the thickness shrinks by that fraction;
			// e.g. 0.2 keeps 80%. The center shift above has already used the unshrunk thickness.
			var isPie = plotView._isPie();
			var xOffset = cartesianGroupView._getXOffset();
			if (xOffset != null && !isNaN(xOffset) && xOffset > 0 && isPie)
			{
				height *= 1.0 - (double)xOffset;
			}

			// Outer radius is min_v1 + height, inner radius is min_v1, start is min_v2 and sweep
			// is width.
			IDonutShape shape = new _DonutShape(new _Point(cx, cy), min_v1 + height, min_v1, min_v2, width);

			// When the y domain collapses to one non-null value and the sweep is 0, the layout
			// object supplies the sweep and the center is recomputed with that sweep's mid-angle.
			// _pointViewLayout is dereferenced here.
			if (true != _isSwapedAxes() && (yDomainValues._max == yDomainValues._min) && (yDomainValues._min != null && width == 0))
			{
				shape = _pointViewLayout.layout(shape, _isSwapedAxes());
				cx = cartesianGroupView._cx() + (double)radialOffset * Global.cos(min_v2 + shape.sweepAngle / 2) * height;
				cy = cartesianGroupView._cy() + (double)radialOffset * Global.sin(min_v2 + shape.sweepAngle / 2) * height;
			}

			// A negative min_v1 yields inner radius 0; each setter flags a change only for values
			// that differ.
			_setCenter(new _Point(cx, cy));
			_setRadius(min_v1 + height);
			_setInnerRadius(min_v1 < 0 ? 0 : min_v1);
			_setStartAngle(min_v2);
			_setSweep(shape.sweepAngle);

			cartesianGroupView._getCartesianPlotView()._visualViews.push(this);
			_visible = true;
		}
		/// <summary>
		/// Computes the x data range the bar occupies within its cluster slot. Both ends are NaN
		/// when either width is unavailable, and null when the point has no x scale value.
		/// </summary>
		public override IDataDomain _getXDomainValues(double? widthRate = null)
		{
			var plotView = _getPlotView() as IBarCartesianPlotView;
			var xScaleValue = _getCartesianGroupView()._getXScaleValue(this);
			var dataDomain = new _DataDomain(double.NaN, double.NaN);
			var cartesianSeriesView = _getCartesianSeriesView() as _BarCartesianSeriesView;
			var cluster = cartesianSeriesView._getCluster();
			var barsExtension = _BarExtension._barExtension(plotView._cartesianCoordinateSystemView());
			double? barWidth = plotView.__getClusterWidth(_getCartesianSeriesView()._getCartesianSeriesDataModel());

			// Falls back to the view's own bar width when the cluster width is null or NaN.
			if (isNaN(barWidth) || barWidth == null)
				barWidth = _getBarWidth();

			var width = plotView._getWidth(barsExtension._clusterCount(cluster), (double)barWidth);
			var barWidthPos = plotView._getWidth(barsExtension._clusterCount(cluster), 1);

			if (width == null || barWidthPos == null)
				return dataDomain;

			var barIndexInCluster = cartesianSeriesView._getBarIndexInCluster();
			double offset = 0;
			var cnt = barsExtension._clusterCount(cluster);

			// With several bars per cluster, perCore is the gap between neighbouring bars and
			// offset places this bar. Example: minDist 1, barWidth 0.8, width 0.2 and cnt 3 give
			// perCore 0.1 and offsets -0.3, 0 and 0.3 for indices 0, 1 and 2.
			if (cnt > 1)
			{
				var minDist = plotView._minDistanceInDimensionValues();
				if (minDist == null)
					minDist = 1;

				var perCore = ((double)minDist * (double)barWidth - (double)width * cnt) / (cnt - 1);
				offset = ((double)width - (double)minDist * (double)barWidth) * 0.5 + ((double)width + perCore) * barIndexInCluster;
			}

			if (xScaleValue is null)
			{
				dataDomain._min = null;
				dataDomain._max = null;
			}
			else if (!_isSwapedAxes())
			{
				// The span is exactly width, since the max term simplifies to xScaleValue + offset
				// + width - barWidthPos/2.
				dataDomain._min = xScaleValue + offset - (double)barWidthPos * 0.5;
				dataDomain._max = xScaleValue + offset + ((double)width - ((double)barWidthPos - (double)width)) * 0.5;
			}
			else
			{
				dataDomain._min = _getMinXValue((double)xScaleValue, offset, (double)width, (double)barWidth);
				dataDomain._max = _getMaxXValue((double)xScaleValue, offset, (double)width, (double)barWidth);
			}


			return dataDomain;
		}

		/// <summary>
		/// The swapped-axes range is centered on xValue - (1 - barWidth)/2 + xOffset, with span
		/// width.
		/// </summary>
		protected virtual double _getMinXValue(double xValue, double xOffset, double width, double barWidth)
		{
			return xValue - (1 - barWidth) * 0.5 + xOffset - width * 0.5;
		}

		protected virtual double _getMaxXValue(double xValue, double xOffset, double width, double barWidth)
		{
			return xValue - (1 - barWidth) * 0.5 + xOffset + width * 0.5;
		}

		/// <summary>
		/// Concatenates the trackers of each configured tracker option, skipping options that yield
		/// none.
		/// </summary>
		public override List<ITracker> _tracker()
		{
			var retTracker = new List<ITracker>();
			foreach (var option in _getDefinition()._plotConfigOption.trackers)
			{
				var tracker = _getTrackersWithOption(option);
				if (tracker == null || tracker.Count <= 0)
					continue;
				tracker.forEach(a => retTracker.push(a));
			}
			return retTracker;
		}
		/// <summary>
		/// Builds tracker lines from the stored, unscaled geometry and the radial x axis. The axis
		/// inner radius is its _innerRadius fraction times _radius; e.g. 0.3 × 200 gives 60.
		/// </summary>
		protected override List<ITracker> _getTrackersWithOption(ITrackerOption option)
		{
			var shape = _shape() as _DonutShape;
			var radialAxisView = _getCartesianGroupView()._xAxisView() as IRadialAxisView;
			var axisInnerRadius = radialAxisView._innerRadius * radialAxisView._radius;
			var axisRadius = radialAxisView._radius;

			switch (option.type)
			{
				// arcAxisMajor marks the bar's middle: a radial line at the mid-angle when axes
				// are swapped, otherwise a circle through the middle of the radial band.
				case Options.TrackerType.arcAxisMajor:
					{
						if (_isSwapedAxes())
						{
							// Subtracting 3π/2 converts to the convention of _getPointOnRadius:
							// sin(θ - 3π/2) = cos θ and -cos(θ - 3π/2) = sin θ, so the point lands
							// where cos/sin of θ would place it.
							var dist = _radialStartAngle + _radialSweep / 2.0 - (PI * 3) / 2.0;
							var pointStartLine = _getPointOnRadius(axisInnerRadius, dist);
							var pointEndLine = _getPointOnRadius(axisRadius, dist);

							return new List<ITracker>() { new _TrackStraightLine(option, pointStartLine, pointEndLine, shape) };
						}
						else
						{
							var radiusCenter = _radialInnerRadius + (_radialRadius - _radialInnerRadius) / 2.0;

							return new List<ITracker>() { new _RadialTrackLine(option, _radialCenter.x, _radialCenter.y, radiusCenter, radialAxisView._startAngle(), radialAxisView._sweep, shape) };
						}
					}
				// valueAxisMajor marks the value end. For XY points this is the outer radius or
				// the end angle, or with _isAlternate the inner radius or the start angle. Range
				// points get two trackers, one per end, each paired with the half of the segment
				// nearest that end. Other data models yield null.
				case Options.TrackerType.valueAxisMajor:
					{
						var dataModel = _data as ICartesianPointDataModel;
						if (dataModel is IXyValuePointDataModel)
						{
							if (!_isAlternate())
							{
								if (_isSwapedAxes())
								{
									var distance = _radialRadius;
									return new List<ITracker>() { (new _RadialTrackLine(option, _radialCenter.x, _radialCenter.y, distance, radialAxisView._startAngle(), radialAxisView._sweep, shape)) };
								}
								else
								{
									var dist = _radialStartAngle + _radialSweep - (PI * 3) / 2.0;
									var pointStartLine = _getPointOnRadius(axisInnerRadius, dist);
									var pointEndLine = _getPointOnRadius(axisRadius, dist);
									return new List<ITracker>() { new _TrackStraightLine(option, pointStartLine, pointEndLine, shape) };
								}
							}
							else
							{
								if (_isSwapedAxes())
								{
									var distance = _radialInnerRadius;
									return new List<ITracker>() { (new _RadialTrackLine(option, _radialCenter.x, _radialCenter.y, distance, radialAxisView._startAngle(), radialAxisView._sweep, shape)) };
								}
								else
								{
									var pointStartLine = _getPointOnRadius(axisInnerRadius, _radialStartAngle);
									var pointEndLine = _getPointOnRadius(axisRadius, _radialStartAngle);
									return new List<ITracker>() { new _TrackStraightLine(option, pointStartLine, pointEndLine, shape) };
								}
							}
						}
						else if (dataModel is IRangeValuePointDataModel)
						{
							var segment = default(_DonutShape);
							var segment2 = default(_DonutShape);
							if (_isSwapedAxes())
							{
								segment = new _DonutShape(_radialCenter, _radialRadius, _radialInnerRadius + (_radialRadius - _radialInnerRadius) / 2.0, _radialStartAngle, _radialSweep);
								segment2 = new _DonutShape(_radialCenter, _radialRadius - (_radialRadius - _radialInnerRadius) / 2.0, _radialInnerRadius, _radialStartAngle, _radialSweep);

								return new List<ITracker>() { new _RadialTrackLine(option, _radialCenter.x, _radialCenter.y, _radialRadius, radialAxisView._startAngle(), radialAxisView._sweep, segment), new _RadialTrackLine(option, _radialCenter.x, _radialCenter.y, _radialInnerRadius, radialAxisView._startAngle(), radialAxisView._sweep, segment2) };
							}
							else
							{
								var dist = _radialStartAngle + _radialSweep - (PI * 3) / 2.0;

								segment = new _DonutShape(_radialCenter, _radialRadius, _radialInnerRadius, _radialStartAngle + _radialSweep / 2.0, _radialSweep / 2.0);
								segment2 = new _DonutShape(_radialCenter, _radialRadius, _radialInnerRadius, _radialStartAngle, _radialSweep / 2.0);

								var pointStartLine = _getPointOnRadius(axisInnerRadius, dist);
								var pointEndLine = _getPointOnRadius(axisRadius, dist);
								var pointStartLine2 = _getPointOnRadius(axisInnerRadius, _radialStartAngle - (PI * 3) / 2.0);
								var pointEndLine2 = _getPointOnRadius(axisRadius, _radialStartAngle - (PI * 3) / 2.0);

								return new List<ITracker>() { new _TrackStraightLine(option, pointStartLine, pointEndLine, segment), new _TrackStraightLine(option, pointStartLine2, pointEndLine2, segment2) };
							}
						}
						return null;
					}
			}
			return null;
		}
		/// <summary>
		/// Measures the angle with sin for x and -cos for y, so angle 0 gives (cx, cy - radius).
		/// </summary>
		private IPoint _getPointOnRadius(double radius, double angle)
		{
			var x = _radialCenter.x + Global.sin(angle) * radius;
			var y = _radialCenter.y - Global.cos(angle) * radius;
			return new _Point(x, y);
		}

		public override AttachmentAgentManager _getAttachmentAgentManager()
		{
			return new AttachmentAgentManager(new _CartesianRadialBarPointViewAttachmentAgent(this));
		}

		public override IDataLabelView _createDataLabelView(Options.IPlotConfigTextOption option)
		{
			var label = _dataLabel();
			if (null != label)
			{
				return new _BarRadialCartesianPointDataLabelView(this, label, option);
			}
			return null;
		}

		/// <summary>
		/// Built on first request and cached; later geometry changes do not rebuild it here.
		/// </summary>
		public override IShape _backgroundShape()
		{
			if (null == ___backgroundShape)
			{
				___backgroundShape = _buildRadialBackgroundShape();
			}
			return ___backgroundShape;
		}

		/// <summary>
		/// These three names resolve to this view; any other name goes to the base.
		/// </summary>
		public override IQueryInterface queryInterface(string name)
		{
			switch (name)
			{
				case "radialBarPointView":
				case "donutView":
				case "cartesianRadialBarPointView":
					return this;
				default:
					return base.queryInterface(name);
			}
		}

		/// <summary>
		/// The cached path is rebuilt from the scaled geometry when a setter flagged a change or
		/// when none exists yet; otherwise the same instance is returned.
		/// </summary>
		private IPath _calculateShapePath()
		{
			var plotView = _getPlotView() as IBarCartesianPlotView;
			var pointSpacePolicy = plotView._getPointSpacePolicy();

			var borderRadius = _getDefinition()._dvConfigOption.bar.borderRadius;
            if (_shapeChanged || (_shapePath is null))
			{
				var point = _radialCenter;
				var outerRadius = this._getScaledRadius();
				var innerRadius = this._getScaledInnerRadius();
				var startAngle = _radialStartAngle;
				var sweepAngle = _radialSweep;

				_shapePath = this._buildDonutSegment(point.x, point.y, outerRadius, innerRadius, startAngle, sweepAngle, borderRadius, pointSpacePolicy);
			}
			return _shapePath;
		}
		/// <summary>
		/// Stored geometry, with angles in radians; the radii are unscaled and get the _scale
		/// factors applied when drawn or hit tested.
		/// </summary>
		private IPoint _radialCenter;
		private double _radialRadius;
		private double _radialInnerRadius;
		private double _radialStartAngle;
		private double _radialSweep;
		/// <summary>
		/// Set by the setters on a real change; it drives the rebuilding of _shapePath and _xs/_ys
		/// and is cleared only in _updatePoints.
		/// </summary>
		private bool _shapeChanged;
		private readonly IBarDonutDataPointViewLayout _pointViewLayout;
		/// <summary>
		/// Cached outline, filled lazily by _calculateShapePath.
		/// </summary>
		private IPath _shapePath;
		private IPathCalculateCallback _shapePathCalculateCallback;
	}
}
