/*
 * Front legend layer that adds an optional legend list view to the base fixed-legend layer. The
 * list view is disposed, rendered, hit-tested and laid out along with the base layer. Its legends
 * are appended to the layer's legend views. Its size is subtracted from the layout rectangle,
 * which is returned only when the legend must not overlap the chart.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public partial class _SjsFixedLegendLayerView : _FixedLegendLayerView
	{
		private readonly GrapeCity.DataVisualization.Options.ISjsLegendViewManagerOption _sjsOption;
		/// <summary>
		/// Optional extra list view. Every member checks it for null before use.
		/// </summary>
		private readonly ILegendListView _listView;

		public _SjsFixedLegendLayerView(IPlotAreaView plotAreaView, GrapeCity.DataVisualization.Options.ISjsLegendViewManagerOption sjsOption, List<ILegendView> legendViews, ILegendListViewBuilder leftLegendListViewBuilder, ILegendListViewBuilder rightLegendListViewBuilder, ILegendListViewBuilder topLegendListViewBuilder, ILegendListViewBuilder bottomLegendListViewBuilder, ILegendListView listView)
			: base(plotAreaView, legendViews, leftLegendListViewBuilder, rightLegendListViewBuilder, topLegendListViewBuilder, bottomLegendListViewBuilder)
		{
			this._sjsOption = sjsOption;
			this._listView = listView;
		}

		public GrapeCity.DataVisualization.Options.ISjsLegendViewManagerOption _option()
		{
			return this._sjsOption;
		}
		public override void dispose()
		{
			base.dispose();
			if (this._listView != null)
			{
				this._listView.dispose();
			}
		}
		public override List<ILegendView> _getLegendViews()
		{
			var views = base._getLegendViews();
			if (this._listView != null)
			{
				// The list view's legends are appended after the base layer's views.
				views.push(this._listView._legendViews().toArray());
			}
			return views;
		}
		public override void _render(IRender render, IRenderContext context)
		{
			base._render(render, context);
			if (this._listView != null)
			{
				this._listView._render(render, context);
			}
		}
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			// A layer on another z level is never hit.
			if (this._zLevel != currentZLevel)
			{
				return null;
			}
			HitTestResult ret = null;
			// The list view is tested first, so its hits take precedence over the base layer's.
			if (this._listView != null)
			{
				ret = this._listView._hitTest(point, currentZLevel, prediction);
				if (ret != null)
				{
					return ret;
				}
			}
			return base._hitTest(point, currentZLevel, prediction);
		}
		public override IRectangle _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			var rect = base._layout(render, rectangle, context);
			var listView = this._listView;
			if (listView != null)
			{
				listView._layout(render, rect, context);
				// Space is taken from the top only when the list view uses less than half of the
				// given height. For example, 100 of 400 is 0.25, so the space is taken.
				if (listView._getRectangle().height / rectangle.height < (1.0 / 2))
				{
					rect.top += listView._getRectangle().height;
					rect.height -= listView._getRectangle().height;
				}
				// Width is always reduced by the list view's width.
				rect.width -= listView._getRectangle().width;
			}
			// When overlapping is allowed, the original rectangle is returned, so the chart keeps
			// the full area under the legend.
			return this._option().showLegendWithoutOverlappingChart ? rect : rectangle;
		}
	}
}
