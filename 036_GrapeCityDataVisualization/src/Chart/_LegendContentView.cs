/*
 * Base content area of a legend that scrolls inside its owning legend view. Scrolling needs both
 * the base scroll check and the legend's own permission, the logical size comes from the legend's
 * scroll content size, and the orientation is resolved from three option levels. The sizing,
 * hit-test and enlarge hooks return empty results here for subclasses to override.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _LegendContentView : _ScrollableView<ILegendView>, ILegendContentView
    {
        private readonly string _className = "legend-content";
        public _LegendContentView(ILegendView legendView) : base(legendView) { }
        public ILegendView _legendView()
        {
            return this._ownerView;
        }

        protected override string _getClassName()
        {
            // The class name is only reported while scrolling is possible; otherwise null is
            // returned.
            if (!this._canScroll())
            {
                return null;
            }
            return this._className;
        }

        public virtual Orientation _orientation()
        {
            // The legend's own orientation wins, then the plot area's legend option, then the
            // global config's legend option; a null at the last level falls back to TopBottom.
            var orientation = this._legendView()._option.orientation;
            if (orientation != null)
            {
                return _NativeExtension._toNonNullEnum(orientation, Orientation.TopBottom);
            }

            orientation = this._legendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.orientation;
            if (orientation != null)
            {
                return _NativeExtension._toNonNullEnum(orientation, Orientation.TopBottom);
            }

            orientation = this._legendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.orientation;
            return _NativeExtension._toNonNullEnum(orientation, Orientation.TopBottom);
        }

        public override bool _canScroll()
        {
            if (!base._canScroll())
            {
                return false;
            }
            return this._legendView()._canScroll();
        }

        public virtual bool _intersectWith(_RectangleShape rotatedRectangle)
        {
            return false;
        }

        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            return new _RectangleViewMetricsResult(new _Size(0, 0));
        }
        public override ISize _getLogicSize()
        {
            return this._legendView()._getScrollContentSize();
        }

        /// <summary>
        /// Null means the content cannot be enlarged, which the size arranger treats as a legend to
        /// skip.
        /// </summary>
        public virtual ISize _enlarge()
        {
            return null;
        }

        public virtual void _restore()
        {

        }

        protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            return null;
        }
    }
}
