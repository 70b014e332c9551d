/*
 * Label view owned by an axis view; it keeps one tick value, its formatted title and a rectangle.
 * The rectangle starts as the shared read-only one until a subclass sets it through
 * _updateRectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _ParallelAxisLabelView : _BaseView<_AxisView>, IParallelAxisLabelView
	{
		private readonly string _labelTitle;
		private readonly double _labelTick;
		private IRectangle _labelRectangle;
		public _ParallelAxisLabelView(_AxisView axisView, string title, double tick) : base(axisView)
		{
			_labelRectangle = _Rectangle.ReadOnlyRect;
			_labelTitle = title;
			_labelTick = tick;
		}
		public IRectangle _rectangle()
		{
			return _labelRectangle;
		}

		protected void _updateRectangle(IRectangle value)
		{
			_labelRectangle = value;
		}

		public string _title()
		{
			return _labelTitle;
		}
		public double _tick()
		{
			return _labelTick;
		}
		protected _AxisView _axisView()
		{
			return _ownerView;
		}
	}
}
