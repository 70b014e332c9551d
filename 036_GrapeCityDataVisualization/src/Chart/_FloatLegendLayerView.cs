/*
 * A layer view gathers every legend view whose position is Float and groups them by equal legends
 * options. It builds one _FloatLegendListView per group, in the order each option first appears.
 * Layout, render, hit test and dispose are then forwarded to those list views. All list views are
 * laid out against the same copy of the layer rectangle, so floating legends take no space away
 * from it.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	internal class FloatLegendLayerViewBuilder : ILegendLayerViewBuilder
	{
		/// <summary>
		/// Each call returns a new layer view for the given plot area and legend views.
		/// </summary>
		public ILegendLayerView _buildLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews) => new _FloatLegendLayerView(plotAreaView, legendViews);
	}

	public class _FloatLegendLayerView : _BaseView<IPlotAreaView>, ILegendLayerView
	{
		#region Internal Fields

		private readonly List<_FloatLegendListView> _legendListViews;

		#endregion

		/** @internal */
		public _FloatLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews)
			: base(plotAreaView)
		{
			var classifiedLegendViews = new List<LegendViewGroup>();
			foreach (var legendView in legendViews)
			{
				// Legend views at any other position are ignored here.
				if (legendView._position() == LegendPosition.Float)
				{
					// Options are matched through the shared equality comparer, so separate but
					// equal option objects join one group.
					var classifiedLegendView = _Shared.Find(classifiedLegendViews, group => _LegendsOptionEqualityComparer._legendsOptionEqualityComparer._equalsWith(group.LegendsOption, legendView._legendsOption()));
					if (classifiedLegendView == null)
					{
						classifiedLegendViews.push(new LegendViewGroup(legendView._legendsOption(), new List<ILegendView>() { legendView }));
					}
					else
					{
						classifiedLegendView.LegendViews.push(legendView);
					}
				}
			}

			var legendListViews = new List<_FloatLegendListView>();

			foreach (var classifiedLegendView in classifiedLegendViews)
			{
				legendListViews.push(new _FloatLegendListView(this, classifiedLegendView.LegendViews, classifiedLegendView.LegendsOption));
			}
			_legendListViews = legendListViews;
		}

		/** @internal @~chinese
		 * <summary>获取所有的图例视图</summary>
		 * <returns>图例视图列表</returns>
		 */
		/** @internal */
		public List<ILegendView> _getLegendViews()
		{
			// Flattens the views of all groups into a new list, in group order.
			var legendViews = new List<ILegendView>();
			foreach (var viewItem in _legendListViews)
			{
				legendViews.push(viewItem._legendViews().toArray());
			}
			return legendViews;
		}

		/** @internal @~chinese
		 * <summary>图例布局方法</summary>
		 * <param name="render">渲染器</param>
		 * <param name="rectangle">布局矩形区域</param>
		 * <param name="context">渲染上下文</param>
		 * <returns>布局矩形区域</returns>
		 */
		/** @internal */
		public IRectangle _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			// Every list view gets the same copy, and that copy is returned, so the caller's
			// rectangle is not changed by this method.
			var remainRect = rectangle.clone();
			foreach (var listView in _legendListViews)
			{
				if (listView != null)
				{
					listView._layout(render, remainRect, context);
				}
			}

			return remainRect;
		}

		/** @internal @~chinese
		 * <summary>渲染</summary>
		 * <param name="render">渲染器</param>
		 * <param name="context">渲染上下文</param>
		 * <returns>nothing</returns>
		 */
		/** @internal */
		public override void _render(IRender render, IRenderContext context)
		{
			// Drawing happens only on the pass whose z-level matches this view's.
			if (_zLevel != context._currentZLevel)
			{
				return;
			}
			if (_legendListViews.Count > 0)
			{
				// The first list view's container rectangle serves as the clip region for all of
				// them. They share it because _layout passes one rectangle to each; nothing is
				// drawn when its width or height is zero.
				var containerRect = _legendListViews.@get(0)._containerRect();
				if (containerRect.width > 0 && containerRect.height > 0)
				{
					IRegion region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(containerRect.left, containerRect.top, containerRect.width, containerRect.height);
					render.drawGroup(null, region, null, a =>
					{
						foreach (var listView in _legendListViews)
						{
							listView._render(a, context);
						}
					});
				}
			}
		}

		/** @internal @~chinese
		 * <summary>命中测试方法</summary>
		 * <param name="point">待匹配点</param>
		 * <param name="currentZLevel">参与匹配的Z层级</param>
		 * <param name="prediction">匹配条件判断函数</param>
		 * <returns>命中测试结果</returns>
		 */
		/** @internal */
		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (_zLevel != currentZLevel)
			{
				return null;
			}

			HitTestResult hitTestResult = null;
			// slice copies the list before reverse, so the stored order stays intact. Groups drawn
			// later are tested first, and the first hit is returned.
			foreach (var legendListView in _legendListViews.slice().reverse())
			{
				hitTestResult = legendListView != null ? legendListView._hitTest(point, currentZLevel, prediction) : null;
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
			}
			return null;
		}

		/** @internal @~chinese
		 * <summary>查询接口方法</summary>
		 * <param name="name">接口名称</param>
		 * <returns>接口对象</returns>
		 */
		/** @internal */
		public override IQueryInterface queryInterface(string name)
		{
			// This layer answers only to the legend layer interface name; any other name gets
			// null.
			if (name == ViewName.LegendLayer)
			{
				return this;
			}
			return null;
		}

		/** @internal */
		public IPlotAreaView _getPlotAreaView()
		{
			return _ownerView;
		}

		/** @internal */
		public void dispose()
		{
			// Null entries are skipped, as in _layout and _hitTest.
			foreach (var listView in _legendListViews)
			{
				if (listView != null)
				{
					listView.dispose();
				}
			}
		}
	}
}
