/*
 * Arranges legends in strips on up to four sides of a plot area. The constructor makes one list
 * view per side, from a given builder or a default fixed one. The default returns null when no
 * legend has that position, so every member checks each side for null. _layout cuts the strips off
 * the rectangle left, right, top, bottom and returns what remains. _render draws in that same
 * order, _hitTest probes in reverse, and dispose releases each present side.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
	public class _FixedLegendLayerView : _BaseView<IPlotAreaView>, ILegendLayerView {
		public _FixedLegendLayerView(IPlotAreaView plotAreaView = default, List<ILegendView> legendViews = default, ILegendListViewBuilder leftLegendListViewBuilder = null, ILegendListViewBuilder rightLegendListViewBuilder = null, ILegendListViewBuilder topLegendListViewBuilder = null, ILegendListViewBuilder bottomLegendListViewBuilder = null): base(plotAreaView)
        {
            // Every side builder receives the full legend list; filtering by position is left to
            // the builder.
            this._leftLegendListView = (leftLegendListViewBuilder ?? new _FixedLegendListViewBuilder(Options.LegendPosition.Left))._buildLegendListView(this, legendViews);
            this._rightLegendListView = (rightLegendListViewBuilder ?? new _FixedLegendListViewBuilder(Options.LegendPosition.Right))._buildLegendListView(this, legendViews);
            this._topLegendListView = (topLegendListViewBuilder ?? new _FixedLegendListViewBuilder(Options.LegendPosition.Top))._buildLegendListView(this, legendViews);
            this._bottomLegendListView = (bottomLegendListViewBuilder ?? new _FixedLegendListViewBuilder(Options.LegendPosition.Bottom))._buildLegendListView(this, legendViews);
        }

		private readonly ILegendListView _leftLegendListView;

		private readonly ILegendListView _rightLegendListView;

		private readonly ILegendListView _topLegendListView;

		private readonly ILegendListView _bottomLegendListView;

		/// <summary>
		/// Gathers the legends of the present sides in left, right, top, bottom order.
		/// </summary>
		public virtual List<ILegendView> _getLegendViews()
		{
			var legendViews = new List<ILegendView>();
			if (this._leftLegendListView != null)
			{
                legendViews.push(_leftLegendListView._legendViews().toArray());
			}
			if (this._rightLegendListView != null)
			{
                legendViews.push(_rightLegendListView._legendViews().toArray());
			}
			if (this._topLegendListView != null)
			{
                legendViews.push(_topLegendListView._legendViews().toArray());
			}
			if (this._bottomLegendListView != null)
			{
				legendViews.push(_bottomLegendListView._legendViews().toArray());
			}
			return legendViews;
		}

		public virtual IRectangle _layout(IRender render, IRectangle rectangle, IRenderContext context)
		{
			// Works on a clone, so the caller's rectangle keeps its original values.
			var viewRect = rectangle.clone();
			var leftLegendListView = this._leftLegendListView;
			if (leftLegendListView != null)
			{
				leftLegendListView._layout(render, viewRect, context);
				// Example: a rectangle with left 0 and width 500 and a left strip 80 wide leaves
				// left 80 and width 420. A right strip 60 wide then leaves width 360.
				viewRect.left += leftLegendListView._getRectangle().width;
				viewRect.width -= leftLegendListView._getRectangle().width;
			}
			var rightLegendListView = this._rightLegendListView;
			if (rightLegendListView != null)
			{
				rightLegendListView._layout(render, viewRect, context);
				// The right strip sits at the far edge, so only the width shrinks and the left
				// edge stays.
				viewRect.width -= rightLegendListView._getRectangle().width;
			}
			var topLegendListView = this._topLegendListView;
			if (topLegendListView != null)
			{
				// Top and bottom are laid out after the side strips are removed, so they span only
				// the width between them.
				topLegendListView._layout(render, viewRect, context);
				viewRect.top += topLegendListView._getRectangle().height;
				viewRect.height -= topLegendListView._getRectangle().height;
			}
			var bottomLegendListView = this._bottomLegendListView;
			if (bottomLegendListView != null)
			{
				bottomLegendListView._layout(render, viewRect, context);
				viewRect.height -= bottomLegendListView._getRectangle().height;
			}
			// The reduced rectangle is the space left over for the plot area.
			return viewRect;
		}

		public override void _render(IRender render, IRenderContext context)
		{
			// Draws only during the pass for its own z level; every other pass is skipped.
			if (this._zLevel != context._currentZLevel)
			{
				return;
			}
			if (this._leftLegendListView != null)
			{
				this._leftLegendListView._render(render, context);
			}
			if (this._rightLegendListView != null)
			{
				this._rightLegendListView._render(render, context);
			}
			if (this._topLegendListView != null)
			{
				this._topLegendListView._render(render, context);
			}
			if (this._bottomLegendListView != null)
			{
				this._bottomLegendListView._render(render, context);
			}
		}

		public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
		{
			if (this._zLevel != currentZLevel)
			{
				return null;
			}
			HitTestResult hitTestResult = null;
			// Probes in the reverse of drawing order, bottom first, and returns the first hit.
			if (this._bottomLegendListView != null)
			{
				hitTestResult = this._bottomLegendListView._hitTest(point, currentZLevel, prediction);
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
			}
			if (this._topLegendListView != null)
			{
				hitTestResult = this._topLegendListView._hitTest(point, currentZLevel, prediction);
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
			}
			if (this._rightLegendListView != null)
			{
				hitTestResult = this._rightLegendListView._hitTest(point, currentZLevel, prediction);
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
			}
			if (this._leftLegendListView != null)
			{
				hitTestResult = this._leftLegendListView._hitTest(point, currentZLevel, prediction);
				if (hitTestResult != null)
				{
					return hitTestResult;
				}
			}
			return null;
		}

		public override IQueryInterface queryInterface(string name)
		{
			// Only the exact class name resolves; any other name yields null.
			if (name == "_FixedLegendLayerView")
			{
				return this;
			}
			return null;
		}

		public IPlotAreaView _getPlotAreaView() {
			// The plot area view passed to the base constructor is the owner view.
			return this._ownerView;
		}

		public virtual void dispose() {
			if (this._leftLegendListView != null)
			{
				this._leftLegendListView.dispose();
			}
			if (this._rightLegendListView != null)
			{
				this._rightLegendListView.dispose();
			}
			if (this._topLegendListView != null)
			{
				this._topLegendListView.dispose();
			}
			if (this._bottomLegendListView != null)
			{
				this._bottomLegendListView.dispose();
			}
		}
    }
}
