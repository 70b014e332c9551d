/*
 * Draws an axis tick as a straight line from its rotated line's start point to its end point, and
 * draws nothing when no line was given. The tick value and the line are set only by the
 * constructor.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BaseAxisTickView : _BaseView<IAxisView>, IAxisTickView
	{
		private double _tickField;
		private _RotatedLine _rotateLineField;

		public _BaseAxisTickView(IAxisView axisView, double tick, _RotatedLine rotateLine) : base(axisView)
		{
			this._tick = tick;
			this._rotateLine = rotateLine;
		}

		public double _tick {
			get => this._tickField;
			private set => this._tickField = value;
		}

		public _RotatedLine _rotateLine {
			get => this._rotateLineField;
			private set => this._rotateLineField = value;
		}

		protected override void _drawView(IRender render, IRenderContext context)
		{
			if (this._rotateLine != null)
			{
				render.drawLine(this._rotateLine.startPoint.x, this._rotateLine.startPoint.y, this._rotateLine.endPoint.x, this._rotateLine.endPoint.y, null, null);
			}
		}
	}
}
