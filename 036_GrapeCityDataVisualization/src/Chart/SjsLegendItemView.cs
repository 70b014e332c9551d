/*
 * Item view for the Sjs legend that takes its spacing from the owning `SjsItemizedLegendView` and
 * sizes its symbol from the label font, the item's explicit size or the `symbolSize` option.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class SjsLegendItemView : _LegendItemView
	{
		public SjsLegendItemView(ILegendView ownerView, IItemizedLegendItemDataModel data)
        : base(ownerView, data)
		{
		}
		protected override double _itemSpace()
		{
			// Assumes the owning legend view is an `SjsItemizedLegendView`.
			return (this._getLegendView() as SjsItemizedLegendView)._itemSpace();
		}


		protected override ISize _calculateSymbolSize(IRender render, ISize labelSize)
		{
			// Applies the label style inside a transform only to read its font size, then restores
			// the render state. Falls back to 12 if the size cannot be parsed.
			render.beginTransform();
			this._applyLegendItemLabelStyle(render);
			var fs = Functions.parseFloat(render.fontSize);
			if (Functions.isNaN(fs))
			{
				fs = 12;
			}
			render.restoreTransform();
			var symbol = this._data._getSymbol();
			// An explicit item size wins, but only when the symbol is shown.
			if (this._data._size != null)
			{
				if (symbol._showSymbol())
				{
					return symbol._measureSymbolSize(render, this._data._size.Value);
				}
			}
			//这里的高度和宽度实际上对应了linePlot的链接线的长度以及circle的半径
			var margin = (this._getLegendView() as SjsItemizedLegendView)._sjsOption().symbolSize;
			// Default height is 80% of the font size, for example 9.6 for size 12.
			var height = fs * 0.8;
			if (margin != null)
			{
				if (margin.height != null)
				{
					height = margin.height.Value;
				}
			}
			double width = 5;
			if (margin != null)
			{
				if (margin.width != null)
				{
					// Width stays 5 unless `symbolSize.width` is set, and then it is never less
					// than the height.
					width = Math.max(margin.width.Value, height);
				}
			}
			// Only line-type symbols use the width. Every other symbol is a square of the height.
			if (symbol is _CartesianLineLegendSymbolView || symbol is _LineLegendSymbolView || symbol is _OverlayLineSymbol)
			{
				return new _Size(width, height);
			}
			return new _Size(height, height);
		}
	}
}
