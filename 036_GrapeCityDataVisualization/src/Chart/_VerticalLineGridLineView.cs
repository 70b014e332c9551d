/*
 * Draws one vertical grid line between two fixed points, styled as major or minor. It supplies a
 * polyline shape and a rectangle for hit testing, and it hides itself when its position matches
 * another axis line exactly.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _VerticalLineGridLineView : _BaseGridLineView
    {
		private readonly IPoint _startPoint;
        private readonly IPoint _endPoint;

		public _VerticalLineGridLineView(
			IAxisView axisView,
			double tick,
			bool isMajor,
			IPoint startPoint,
			IPoint endPoint
		) : base(
			axisView,
			tick,
			isMajor
		)
		{
			_startPoint = startPoint;
			_endPoint = endPoint;
		}
		public override void _unvisualizeGridline(List<double> otherAxisLinePositions)
		{
			// A vertical orientation compares the start x, and any other orientation compares the
			// start y.
			var position = orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical ? _startPoint.x : _startPoint.y;
			if (otherAxisLinePositions.indexOf(position) != -1)
			{
				_visible = false;
			}
		}

		protected override IShape _shape()
		{
			return new _PolylineShape(new List<IPoint> {
				_startPoint,
				_endPoint
			}, _width);
		}

		protected override _BaseShape _hitTestShape()
		{
			// Compared with the horizontal view, the width and height are swapped. For example, a
			// line from (40,10) to (40,310) with width 2 gives a 5 by 300 rectangle centred at
			// (40,160).
			var width = _width < 5 ? 5 : _width;
			return new _RectangleShape(
				(_startPoint.x + _endPoint.x) / 2,
				(_startPoint.y + _endPoint.y) / 2,
				width,
				System.Math.Abs(_startPoint.y - _endPoint.y),
				0
			);
		}

		protected override void _drawView(IRender render, IRenderContext context)
		{
			// Clearing styles before the default, option and axis styles keeps earlier render
			// state from leaking into this line.
			render.beginTransform();
			_StyleUtility._clearStyle(render);
			if (isMajor)
			{
				_StyleUtility._applyStyle(render, _defaultMajorGridStyle());
				_OptionUtility._applyLineStyleFromStyleOption(render, _majorGridStyle());
				_applyAxisStyle(render);
			}
			else
			{
				_StyleUtility._applyStyle(render, _defaultMinorGridStyle());
				_OptionUtility._applyLineStyleFromStyleOption(render, _minorGridStyle());
				_applyAxisStyle(render);
			}

			render.drawGroup("gridLine", default, default, _drawingContext);
			render.restoreTransform();
		}

		private void _drawingContext(IRender a)
		{
			a.drawLine(_startPoint.x, _startPoint.y, _endPoint.x, _endPoint.y);
		}
	}
}
