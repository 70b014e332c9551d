/*
 * View that draws one straight line, one unit wide, between two points fixed at construction,
 * using the core bar line colour.
 */
using System.Drawing;
using DataVisualization.core;
using DataVisualization.options;

namespace DataVisualization
{
	internal class _BarLineView: _View
	{
		private PointF ___start;
		private PointF ___end;
		public _BarLineView(PointF start,PointF end)
		{
			___start = start;
			___end = end;
		}
		protected PointF _start()
		{
			return ___start;
		}
		protected PointF _end()
		{
			return ___end;
		}
		protected override void _renderContent(_RenderContext context)
        {
            context._render().drawLine(_start().X, _start().Y, _end().X, _end().Y, null, new _DataPointStyleOption{stroke= Utils.___Constant_Core_Bar_Lines_Color,strokeWidth =1});
        }
	}
}
