/*
 * Measures and lays out the plot-wide title label, where a configured height fixes the label's
 * height and a configured maxWidth caps its width.
 */
using GrapeCity.DataVisualization.TypeScript;
using G = GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
	public class _RankflowTitleView : _BaseRankflowLabelView<IRankflowPlotView>
	{
		public _RankflowTitleView(IRankflowPlotView ownerView, string title, Options.IRankflowPlotConfigTextOption titleOption) : base(ownerView, title, titleOption)
		{
		}

		/// <summary>
		/// For example, with a suggested size of 500x300, height 40 and maxWidth 200, the base
		/// measure gets 200x40 and the result's height is forced to 40.
		/// </summary>
		public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
		{
			// Cloning keeps the caller's size from being changed.
			ISize actualSuggestedSize = suggestedSize.clone();
			double? userSetHeight = (double?)this._textOption?.height;
			double? userSetMaxWidth = (double?)this._textOption?.maxWidth;
			if (userSetHeight != null)
			{
				actualSuggestedSize.height = (double)userSetHeight;
			}
			if (userSetMaxWidth != null)
			{
				actualSuggestedSize.width = Math.min(actualSuggestedSize.width, (double)userSetMaxWidth);
			}
			IRectangleViewMetricsResult measurements = base._measure(render, actualSuggestedSize);
			if (userSetHeight != null)
				measurements._size.height = (double)userSetHeight;
			return measurements;
		}

		public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			double? maxWidth = (double?)this._textOption?.maxWidth;
			// Width is capped at maxWidth, or at 400 when none is set, and at the rectangle's
			// width.
			double actualWidth = Math.min(rectangle.width, maxWidth != null ? (double)maxWidth : (double)400);
			ISize measureSize = this._measure(render, new _Size(actualWidth, 400))._size;
			// A narrower measured width is widened to the capped width before the policy places
			// the label.
			if (measureSize.width < actualWidth)
				measureSize.width = actualWidth;
			IRectangle actualRectangle = new _Rectangle(rectangle.left, rectangle.top, rectangle.width, measureSize.height);
			_DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(render, actualRectangle, context, this, measureSize);
		}
	}
}
