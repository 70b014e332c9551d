/*
 * Chooses and builds the point view for each data point of a bar series, and works out the series'
 * bar top and bottom width fractions. _createCartesianPointView branches on the axis mode. Polar
 * and polygonal modes get radial bar views. Other modes get one of three funnel views when the
 * global funnel type asks for one, or else a plain or range bar view. The top and bottom widths
 * are looked up from the plot and global bar options, clamped to 0..1 and cached in fields for
 * later calls. Each created point view's index is the count of point views the series already
 * holds at the time of the call. The cluster name and index-in-cluster are only stored and
 * returned here.
 */
using System;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Functions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BarCartesianSeriesView :
      _BaseCartesianSeriesView<ICartesianGroupView, IBarCartesianPointView>,
      IBarCartesianSeriesView
    {
        /// <summary>
        /// Cached results of _barBottom and _barTop; null means the width has not been resolved
        /// yet, and nothing in this class resets them once set.
        /// </summary>
        private double? _barBottomWidth;
        private double? _barTopWidth;

        /// <summary>
        /// Defaults are 0 and an empty string until the setters below are called; this class only
        /// stores and returns them.
        /// </summary>
        private double _barIndexInCluster = 0;
        private string _cluster = "";

        public _BarCartesianSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {
        }

        protected override IBarCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // Polar and polygonal both go to _createRadialBarPointView, which checks the mode
            // again to pick the polygonal or the plain radial view.
            var mode = this._getAxisMode();
            switch (mode)
            {
                case AxisMode.polar:
                    {
                        return this._createRadialBarPointView(seriesView, data);
                    }
                case AxisMode.polygonal:
                    {
                        return this._createRadialBarPointView(seriesView, data);
                    }
                default:
                    {
                        // These checks repeat _isFunnel's conditions on purpose: a Zero funnel is
                        // only built when bottom and top widths differ, so Zero with bottom 0.8
                        // and top 0.8 falls through to a plain bar view.
                        if (_isFunnel())
                        {
                            var funnelType = this._globalBarOption().funnelType;
                            if (funnelType == FunnelType.Zero
                                && _barBottom() != _barTop())
                            {
                                return this._createFunnelPointView(seriesView, data);
                            }
                            else if (funnelType == FunnelType.Flat)
                            {
                                return this._createEqualBarFunnelPointView(seriesView, data);
                            }
                            else if (funnelType == FunnelType.Sloped)
                            {
                                return this._createBarFunnelPointView(seriesView, data);
                            }
                        }
                        // Reached for every non-funnel type and for a Zero funnel whose top and
                        // bottom widths are equal.
                        return _createBarPointView(seriesView, data);
                    }
            }
        }

        protected _BarXyCartesianPointView _createBarPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // When the group's y value definition is a range encoding definition, a range bar view
            // is built; the data is cast with as, so a data model that is not an
            // IRangeValuePointDataModel is passed on as null.
            var rawData = _getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();
            if (rawData != null)
            {
                var axisDefinition = rawData as IRangeValueEncodingDefinition;
                if (axisDefinition != null)
                {
                    return new _RangeBarCartesianPointView(seriesView, data as IRangeValuePointDataModel, seriesView._getCartesianPointViews().Count, this._getCartesianPlotView()._pointViewLayouter, null);
                }
            }
            return new _BarXyCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, this._getCartesianPlotView()._pointViewLayouter, null);
        }

        protected IBarRadialCartesianPointView _createRadialBarPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            if (_getAxisMode() == AxisMode.polygonal)
            {
                return new _PolygonalBarCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, this._getCartesianPlotView()._pointViewLayouter, null);
            }
            return new _BarRadialCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, this._getCartesianPlotView()._pointViewLayouter, null);
        }

        protected _FunnelCartesianPointView _createFunnelPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            // Funnel views get no layouter, unlike bar views, which receive the plot view's
            // _pointViewLayouter.
            return new _FunnelCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
        }

        protected _FunnelCartesianPointView _createEqualBarFunnelPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            return new _EqualBarFunnelCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
        }

        protected _BarFunnelPointView _createBarFunnelPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            return new _BarFunnelPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
        }

        /// <summary>
        /// True for Flat and Sloped whatever the widths, and for Zero only when _barBottom differs
        /// from _barTop; any other funnel type gives false.
        /// </summary>
        public bool _isFunnel()
        {
            var funnelType = this._globalBarOption().funnelType;
            if (funnelType == FunnelType.Zero
                && _barBottom() != _barTop())
            {
                return true;
            }
            else if (funnelType == FunnelType.Flat)
            {
                return true;
            }
            else if (funnelType == FunnelType.Sloped)
            {
                return true;
            }
            return false;
        }

        public IBarOption _globalBarOption()
        {
            // Chart-wide bar option; _plotBarOption below reads this plot's own bar option, which
            // the width lookups try first.
            return this._getDefinition()._dvConfigOption.bar;
        }

        public IPlotBarOption _plotBarOption()
        {
            return this._getDefinition()._plotConfigOption.bar;
        }

        /// <summary>
        /// Lookup order is plot bottomWidth, global bottomWidth, plot width, global width, and the
        /// first non-null value wins. A missing or NaN value falls back to
        /// DefaultTheme._defaultBarWidthPercent without clamping. Any other value is clamped to
        /// [0,1], so 1.4 becomes 1 and -0.2 becomes 0. The result is cached.
        /// </summary>
        public double _barBottom()
        {
            if (this._barBottomWidth != null) return (double)this._barBottomWidth;

            double? width = this._plotBarOption().bottomWidth;
            if (width == null)
                width = this._globalBarOption().bottomWidth;
            if (width == null)
                width = this._plotBarOption().width;
            if (width == null)
                width = this._globalBarOption().width;

            if (width == null || isNaN(width))
                this._barBottomWidth = DefaultTheme._defaultBarWidthPercent;
            else
            {
                if (width > 1)
                    width = 1;
                if (width < 0)
                    width = 0;
                this._barBottomWidth = (double)width;
            }

            return (double)this._barBottomWidth;
        }

        /// <summary>
        /// Same as _barBottom except the first two lookups use topWidth; when only a shared width
        /// is set, top equals bottom, which keeps a Zero funnel from being chosen.
        /// </summary>
        public double _barTop()
        {
            if (this._barTopWidth != null) return (double)this._barTopWidth;

            double? width = this._plotBarOption().topWidth;
            if (width == null)
                width = this._globalBarOption().topWidth;
            if (width == null)
                width = this._plotBarOption().width;
            if (width == null)
                width = this._globalBarOption().width;

            if (width == null || isNaN(width))
                this._barTopWidth = DefaultTheme._defaultBarWidthPercent;
            else
            {
                if (width > 1)
                    width = 1;
                if (width < 0)
                    width = 0;
                this._barTopWidth = (double)width;
            }

            return (double)this._barTopWidth;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
        }

        public double _getBarIndexInCluster()
        {
            return this._barIndexInCluster;
        }

        public void _setBarIndexInCluster(double value)
        {
            this._barIndexInCluster = value;
        }

        public string _getCluster()
        {
            return this._cluster;
        }

        public void _setCluster(string value)
        {
            this._cluster = value;
        }
    }
}
