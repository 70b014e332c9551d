/* @internal */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.Extensions;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using static GrapeCity.DataVisualization.TypeScript.Math;
namespace GrapeCity.DataVisualization.Chart
{
	public class _SankeyRadialNodeView : _SankeyNodeView, ISankeyRadialNodeView, ISankeyNodeView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, ISupportConditionalFormattingRuleView
	{
		/// <summary>
		/// Polar position of the node's centre; its radian is the middle angle of the segment, so
		/// the segment spans half the width on each side.
		/// </summary>
		private IPolarCoordinateValue _location;

		private double _widthInRadian;

		/// <summary>
		/// Radial thickness measured inward from the outer radius, so the inner edge sits at radius
		/// minus this value.
		/// </summary>
		private double _heightInRadius;

		public List<ISankeyRadialFlowView> _incomes { get; private set; }

		public List<ISankeyRadialFlowView> _outcomes { get; private set; }

		/* @internal */
		public _SankeyRadialNodeView(ISankeyRadialPlotView ownerView, DataValueType value, ISankeyNodeStyleBuilder nodeStyleBuilder = null) : base(ownerView, value, nodeStyleBuilder)
		{
			_incomes = new List<ISankeyRadialFlowView>();
			_outcomes = new List<ISankeyRadialFlowView>();
			// With height zero the inner and outer radii match, so a new node has no thickness
			// until _setHeightInRadius is called.
			_heightInRadius = 0;
		}

		/* @internal */
		protected override void _drawView(IRender render, IRenderContext context)
		{
			// Drawing is skipped until a location has been assigned and the coordinate system can
			// report a centre.
			if (_location != null)
			{
				var sankeyCoordinateSystemView = _sankeyPlotView()._sankeyCoordinateSystemView();
				var centerPoint = sankeyCoordinateSystemView._getCenter();
				if (centerPoint != null)
				{
					// Paired with restoreTransform at the end of this block; the two must stay
					// balanced.
					render.beginTransform();
					var style = _calculateStyle(_nodeStyleBuilder, this, context);
					_StyleUtility._applyStyle(render, style);
					var r = sankeyCoordinateSystemView._getRadius();
					var ir = r - _heightInRadius;
					var rp = sankeyCoordinateSystemView._adjustPolarCoordinateRadian(_location);
					// Start angle is the adjusted centre radian minus half the width; for example,
					// centre 1.0 with width 0.4 gives start 0.8 and sweep 0.4.
					var sa = rp._radian - _widthInRadian / 2;
					var sn = _widthInRadian;
					var sankeyNodeOption = _sankeyPlotView()._sankeyPlotDefinition()._getSankeyPlotConfigOption().node;
					var borderRadiusOption = sankeyNodeOption != null ? sankeyNodeOption.borderRadius : null;
					IPath segmentPath = _PathUtility._buildDonutSegmentWithBorderRadius(centerPoint.x, centerPoint.y, r, ir, sa, sn, borderRadiusOption);
					// The rounded-corner path builder may return null, in which case a plain donut
					// segment with the same radii and angles is drawn instead.
					if (segmentPath != null)
						render.drawPath(segmentPath, PathFillType.Winding, LineCap.Butt, LineJoin.Miter);
					else
						render.drawDonut(centerPoint.x, centerPoint.y, r, ir, sa, sn);
					render.restoreTransform();
				}
			}
		}

		public IPolarCoordinateValue _getLocation()
		{
			return _location;
		}

		/// <summary>
		/// Each setter calls _afterShapeChanged, so any change to location, angular width or radial
		/// height goes through the same notification.
		/// </summary>
		public void _setLocation(IPolarCoordinateValue value)
		{
			_location = value;
			_afterShapeChanged();
		}

		public double _getWidthInRadian()
		{
			return _widthInRadian;
		}

		public void _setWidthInRadian(double value)
		{
			_widthInRadian = value;
			_afterShapeChanged();
		}

		public double _getHeightInRadius()
		{
			return _heightInRadius;
		}

		public void _setHeightInRadius(double value)
		{
			_heightInRadius = value;
			_afterShapeChanged();
		}

		public ISankeyRadialPlotView _sankeyPlotView()
		{
			return _ownerView as ISankeyRadialPlotView;
		}

		/* @internal */
		public _RectangleShape _getLayoutShape()
		{
			var sankeyCoordinateSystemView = _sankeyPlotView()._sankeyCoordinateSystemView();
			var radius = sankeyCoordinateSystemView._getRadius();
			// p1 and p2 are the start and end corners on the outer radius; p3 and p4 are the same
			// angles on the inner radius.
			_PolarCoordinateValue p1 = new _PolarCoordinateValue(radius, _location._radian - _widthInRadian / 2), p2 = new _PolarCoordinateValue(radius, _location._radian + _widthInRadian / 2);
			_PolarCoordinateValue p3 = new _PolarCoordinateValue(radius - _heightInRadius, _location._radian - _widthInRadian / 2), p4 = new _PolarCoordinateValue(radius - _heightInRadius, _location._radian + _widthInRadian / 2);
			List<IPoint> points = new List<IPoint>();
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p2));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p1));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p3));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p4));

			// The nullable bounds start empty, so the first point sets all four of them.
			double? xMin = null, yMin = null, xMax = null, yMax = null;
			foreach (var point in points)
			{
				if ((xMin == null) || (point.x < xMin))
					xMin = point.x;
				if ((yMin == null) || (point.y < yMin))
					yMin = point.y;
				if ((xMax == null) || (point.x > xMax))
					xMax = point.x;
				if ((yMax == null) || (point.y > yMax))
					yMax = point.y;
			}
			// The rectangle is built from the midpoint and extent of the four corners only; points
			// on the arc between corners are not included in the box.
			return new _RectangleShape((xMax.Value + xMin.Value) / 2, (yMax.Value + yMin.Value) / 2, xMax.Value - xMin.Value, yMax.Value - yMin.Value);
		}

		/* @internal */
		public override double _weight()
		{
			// Flows with a null or NaN weight are left out; for example, incomes 3 and NaN with
			// outcome 2 give 5.
			return _getInWeight() + _getOutWeight();
		}

		/* @internal */
		public override int _getIndex()
		{
			// The index is this view's position in the owning plot's node list.
			return _sankeyPlotView()._nodeViews.indexOf(this);
		}

		public override IQueryInterface queryInterface(string name)
		{
			// Interface lookup is by name string; any other name is passed to the base class.
			if (name == "ISankeyRadialNodeView")
				return this;
			return base.queryInterface(name);
		}

		/* @internal */
		protected override IShape _shape()
		{
			// Describes the same segment that _drawView paints, using the adjusted location
			// radian.
			var sankeyCoordinateSystemView = _sankeyPlotView()._sankeyCoordinateSystemView();
			var centerPoint = sankeyCoordinateSystemView._getCenter();
			var radius = sankeyCoordinateSystemView._getRadius();
			var innerRadius = radius - _heightInRadius;
			var startAngle = sankeyCoordinateSystemView._adjustPolarCoordinateRadian(_location)._radian - _widthInRadian / 2;
			var sweepAngle = _widthInRadian;

			return new _DonutShape(centerPoint, radius, innerRadius, startAngle, sweepAngle);
		}

		/* @internal */
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			// Only views on the z-level currently being tested can be hit.
			if (this._zLevel != currentZLevel)
				return null;

			if (_IsHitDonutSegment(this, point))
			{
				var result = new HitTestResult(point, this, this, ElementType.SankeyNode);
				// A hit that the prediction rejects yields null rather than falling through to the
				// base hit test.
				if (prediction != null && (!prediction.predicate(result) || prediction == null))
					return null;
				return result;
			}
			return base._hitTest(point, currentZLevel, prediction);
		}

		private bool _IsHitDonutSegment(ISankeyRadialNodeView nodeView, IPoint point)
		{
			var sankeyCoordinateSystemView = _sankeyPlotView()._sankeyCoordinateSystemView();
			var centerPoint = sankeyCoordinateSystemView._getCenter();
			var radius = sankeyCoordinateSystemView._getRadius();
			var innerRadius = radius - nodeView._getHeightInRadius();
			var startAngle = nodeView._getLocation()._radian - nodeView._getWidthInRadian() / 2;
			var sweepAngle = nodeView._getWidthInRadian();
			// Radius is tested on squared distances, so no square root is needed.
			var dx = point.x - centerPoint.x;
			var dy = point.y - centerPoint.y;
			var d = dx * dx + dy * dy;
			var ri = innerRadius * innerRadius;
			var r = radius * radius;
			// Angles are converted to degrees; sn is half the sweep, so the point hits when it
			// lies within sn degrees of the segment's middle angle.
			var sa = startAngle * 180 / PI;
			var sn = sweepAngle / 2 * 180 / PI;
			var mPointAngle = atan2(dy, dx) * 180 / PI;
			var midPointAngle = _NormalizeAngle(sa + sn);
			// For example, start 0 and sweep π/2 give sa 0, sn 45 and middle 45; a point at 80
			// degrees differs by -35, whose magnitude is within 45, so it hits.
			bool isHitAngle = abs(_NormalizeAngle(midPointAngle - mPointAngle)) <= sn;
			bool isHitRadius = d >= ri && d <= r;
			return isHitAngle && isHitRadius;
		}

		private double _NormalizeAngle(double angle)
		{
			// C# remainder keeps the sign of the dividend, so the correction below is needed; the
			// result lies in [-180, 180).
			var result = (angle + 180) % 360 - 180;
			// For example, -270 gives (-90 % 360) - 180 = -270, and adding 360 yields 90.
			if (result < -180)
				result = result + 360;
			return result;
		}

		private double _getInWeight()
		{
			var value = 0d;
			foreach (var flow in _incomes)
			{
				if (flow._weight != null && !isNaN(flow._weight))
					value += flow._weight.Value;
			}
			return value;
		}

		private double _getOutWeight()
		{
			var value = 0d;
			foreach (var flow in _outcomes)
			{
				if (flow._weight != null && !isNaN(flow._weight))
					value += flow._weight.Value;
			}
			return value;
		}

		protected override List<IPoint> _createAdornerLocations()
		{
			var sankeyCoordinateSystemView = _sankeyPlotView()._sankeyCoordinateSystemView();
			var radius = sankeyCoordinateSystemView._getRadius();
			_PolarCoordinateValue p1 = new _PolarCoordinateValue(radius, _location._radian - _widthInRadian / 2), p2 = new _PolarCoordinateValue(radius, _location._radian + _widthInRadian / 2);
			_PolarCoordinateValue p3 = new _PolarCoordinateValue(radius - _heightInRadius, _location._radian - _widthInRadian / 2), p4 = new _PolarCoordinateValue(radius - _heightInRadius, _location._radian + _widthInRadian / 2);
			List<IPoint> points = new List<IPoint>();
			// Corners are listed as outer end, outer start, inner start, inner end, the same order
			// _getLayoutShape collects them in.
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p2));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p1));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p3));
			points.push((IPoint)sankeyCoordinateSystemView._toPoint(p4));
			return points;
		}

		protected override string _createTooltipHtmlContent(IPlotConfigTooltipOption tooltipOption)
		{
			// A null template means no tooltip option was given, and no tooltip is produced.
			var templateString = _getTooltipTemplateString(tooltipOption);
			if ((templateString == null))
				return null;
			var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
			var templateExpression = syntaxEngine.parse(templateString);
			// The proxy supplies this node's values to the template expression, which is evaluated
			// with the plot's plugins and plugin collection.
			var proxy = new _SankeyRadialNodeTooltipTextProxy(this);
			var plotView = _sankeyPlotView();
			var plugins = plotView._getDefinition()._plotConfigOption.plugins;
			var pluginManager = plotView._getDefinition()._pluginCollection;
			var textString = syntaxEngine.evaluate(templateExpression, proxy, plugins, pluginManager);
			return _toHtml(textString);
		}

		private string _getTooltipTemplateString(IPlotConfigTooltipOption option)
		{
			if (option != null)
			{
				// An explicit template takes precedence; otherwise a default is built from this
				// node's current flows.
				if (option.template != null)
					return option.template;
				else
					return _BuildDefaultTooltipTemplate(_incomes, _outcomes);
			}
			return null;
		}

		private string _BuildDefaultTooltipTemplate(List<ISankeyRadialFlowView> incomes, List<ISankeyRadialFlowView> outcomes)
		{
			List<string> items = new List<string>();
			{
				items.push("{{#sIncomes}}");
				items.push("{{/sIncomes}}");
				// One paragraph per income flow, addressed by index; two incomes and one outcome
				// give six items in all.
				for (int i = 0; i < incomes.Count; i++)
				{
					var label = "{{sIncomes." + i.toString() + ".fsource }}";
					var value = "{{sIncomes." + i.toString() + ".value }}</p>";
					items.push("<p>From: " + label + ", Weight: " + value);
				}
				// The node's own value line falls between the income lines and the outcome lines.
				items.push("<p>value: {{value}}</p>");
				for (int i = 0; i < outcomes.Count; i++)
				{
					var label = "{{sOutcomes." + i.toString() + ".fsource }}";
					var value = "{{sOutcomes." + i.toString() + ".value }}</p>";
					items.push("<p>From: " + label + ", Weight: " + value);
				}
			}
			// Items are joined with no separator, so the markup comes only from the paragraph tags
			// inside each item.
			return items.join("");
		}
	}
}
