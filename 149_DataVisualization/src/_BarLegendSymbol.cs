/*
 * Legend symbol for bar series: a filled square sized by the shorter side of the legend cell,
 * centred horizontally and aligned to its top.
 */
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.models;
using System.Drawing;

namespace DataVisualization
{
	internal class _BarLegendSymbol:_LegendSymbol
	{
		public override void render(IRender render,RectangleF rectangle,object style=null)
		{
			Render(render,rectangle);
		}
		
		public void Render(IRender render,RectangleF rectangle)
		{
			var width = rectangle.Width < rectangle.Height ? rectangle.Width : rectangle.Height;
			render.beginTransform();
			// The series colour with zero stroke width is merged with the symbol's own style
			// before the square is drawn.
			Utils._applyStyle(render,core.Utils.merge(new _DataPointStyleOption{fill=this.color,strokeWidth=0},this._style));
			render.drawRect( (rectangle.Right+rectangle.Left) / 2f - width/2,rectangle.Top,width,width);
            render.restoreTransform();

		}
	}
}
