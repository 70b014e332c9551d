/*
 * Lays out and paints a radial form of the cartesian coordinate system. Layout first runs the
 * radial layout policy and keeps the center of the plot's logical rectangle. It then refills the
 * horizontal and vertical axis collections with the axes that have a scale, lays them out and runs
 * the base layout. Plot layout later hands the stored center to each plot view. Rendering fills
 * and outlines the area with one donut per vertical axis. Two traversal methods walk the
 * horizontal and vertical axes and can be cancelled through the context.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCartesianCoordinateSystemView : _CartesianCoordinateSystemView, IRadialCartesianCoordinateSystemView
    {
        /// <summary>
        /// Center taken from the last layout whose policy gave a result; it is null until then, and
        /// it keeps its previous value when the policy returns null.
        /// </summary>
        private IPoint _center;
        public _RadialCartesianCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition) {
			#region
			this._center = null;
			#endregion
		}

        protected override ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy()
        {
			#region
			return new _DefaultRadialCartesianCoordinateSystemViewLayoutPolicy();
			#endregion
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
			#region
			var result = this._getLayoutPolicy()._layoutCoordinateSystem(render, rectangle, context, this);
			if (result != null)
			{
				this._center = result._plotLogicRect.center;
            }

			var horizontalAxisViews = this._horizontalAxesView();
			// Both collections are cleared before being refilled, so repeated layouts do not add
			// the same axis views twice.
			horizontalAxisViews._clear();
			var verticalAxisViews = this._verticalAxesView();
			verticalAxisViews._clear();

			this._getHorizontalAxisViews().filter(a=> a._scaleModel._hasScale()).forEach(a =>
				{
					horizontalAxisViews._add(a);
				});

			this._getVerticalAxisViews().filter(a => a._scaleModel._hasScale()).forEach(a =>
				{
					verticalAxisViews._add(a);
				});

			verticalAxisViews._layout(render, rectangle, context);
			horizontalAxisViews._layout(render, rectangle, context);
			base._layoutContent(render, rectangle, context);

			#endregion
        }

        protected override void _layoutPlotViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
			#region
			var plotViews = this._getPlotViews();
			for (int i = 0; i < plotViews.Length; ++i)
			{
				var cartesianPlotView = plotViews[i] as ICartesianPlotView;
				// Hands over the center stored by _layoutContent, so content layout has to run
				// before plot layout for plots to get a current center.
				cartesianPlotView._setCenter(this._center);
			}

			base._layoutPlotViews(render, rectangle, context);
			#endregion
		}

        public override void _renderCartesianSystem(IRender render, IRenderContext context)
        {
			#region
			// Area painting is skipped during the label rendering pass.
			if (!context._renderLabel)
			{
				render.beginTransform();
				// A stroke width of zero keeps the fill pass from drawing outlines.
				render.strokeWidth = 0;
				this._applyInnerFillStyle(render);
				// A transparent inner fill skips the fill pass entirely.
				if (!_ColorUtility._isTransparent(render.fill))
				{
					var radialAxisViews = this._getVerticalAxisViews();

					foreach (var axisView in radialAxisViews)
					{
						this._renderRadialAxis(render, axisView as IRadialAxisView);				
					}
				}
				// Clearing the fill makes the border pass below draw outlines only.
				_StyleUtility._applyFill(render, _CssColor._none());

				this._applyInnerBorderStyle(render);
				
				// A missing or zero border width skips the outline pass.
				if (render.strokeWidth.HasValue && render.strokeWidth > 0)
				{
					var radialAxisViews = this._getVerticalAxisViews();
					foreach (var axisView in radialAxisViews)
					{
						this._renderRadialAxis(render, axisView as IRadialAxisView);
					}				
				}
				render.restoreTransform();
			}
			#endregion
		}
		private void _renderRadialAxis(IRender render, IRadialAxisView axisView)
		{
			#region
			// _innerRadius is a fraction of the radius; for example, a radius of 100 and an
			// _innerRadius of 0.3 give a hole of radius 30.
			var innerRadius = axisView._innerRadius*axisView._radius;
			var radius = axisView._radius;
			var startAngle = axisView._startAngle();
			var sweep = axisView._sweep;
			var x = axisView._cx;
			var y = axisView._cy;
			render.drawDonut(x, y, radius, innerRadius, startAngle, sweep, null, null);
			#endregion
		}

        public void _traverseRayAxisView<TContext>(ITraverseViewCallBack<IRadialAxisView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            foreach (var axisView in _getHorizontalAxisViews())
            {
				// The cancel flag is checked before each callback, so a callback that sets _cancel
				// stops the walk before the next axis.
				if (context != null)
				{
					if (context._cancel) 
						return;
				}
				callback.Invoke(axisView as IRadialAxisView, context);
            }
        }

        public void _traverseCircleAxisView<TContext>(ITraverseViewCallBack<IRadialAxisView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
			foreach (var axisView in _getVerticalAxisViews())
			{
				if (context != null)
				{
					if (context._cancel)
						return;
				}
				callback.Invoke(axisView as IRadialAxisView, context);
			}
        }
    }
}
