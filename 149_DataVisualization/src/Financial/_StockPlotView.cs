/*
 * Sets up the axes of a stock plot. _initAxisScale picks a scale type for each axis that has none,
 * basing the x choice on the x data type. _initAxis then sets each scale's domain from the data
 * extents, widened by any overlay range. It maps that domain onto the plot rectangle, or, in
 * radial mode, onto radii and angles. It ends by setting axis titles and actual limits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Financial
{
    internal class _StockPlotView : _CartesianPlotView
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="layoutView">布局视图</param>
        /// <param name="option">视图选项</param>
        public _StockPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option)
        {
        }

        public bool radial
        {
            get
            {
                return false;
            }
        }

        public override string _coordinateSystemType()
        {
            return "LineCartesian";
        }

        public override _PlotData _data()
        {
            return this.Data();
        }
        public Financial.models._StockPlot Data()
        {
            return base._data() as Financial.models._StockPlot;
        }

        /// <summary>
        /// Bar width as a fraction clamped to [0,1]. An unset (NaN) width becomes 0.7, and a width
        /// of 1.5 becomes 1.
        /// </summary>
        protected double _barWidth()
        {
            double width = this._plotAreaView()._dvView()._option().bar.width;
            if (double.IsNaN(width))
                width = 0.7;
            if (width > 1)
                width = 1;
            if (width < 0)
                width = 0;
            return width;
        }

        /// <summary>
        /// Returns an empty list for any rule, so a query never matches points of this plot.
        /// </summary>
        public override List<_PointData> Query(string rules)
        {
            return new List<_PointData>();
        }

        public override void _initAxisScale()
        {
            // Runs _layoutStack first, then creates scales only for axes that have none, so a
            // scale set beforehand is kept. For x, dates on a category site get an ordinal scale
            // with one slot per value, other dates get a date scale, strings get an ordinal scale,
            // and anything else gets a linear scale.
            this._layoutStack();
            Financial.models._StockPlot _plot = this.Data();
            _BaseAxisView axisX = this._getAxisX();
            if (axisX._scale() == null)
            {
                if (_plot.xSite.dataType == DataType.DateTime && _plot.xSite is _XCategorySiteModel)
                    axisX._scale(new _OrdinalOldAxisScale(_plot.xSite.valueCount));
                else if (_plot.xSite.dataType == DataType.DateTime)
                    axisX._scale(new _DateOldAxisScale());
                else if (_plot.xSite.dataType == DataType.String)
                    axisX._scale(new _OrdinalOldAxisScale(_plot.xSite.valueCount));
                else
                    axisX._scale(new _LinearOldAxisScale());
            }
            // The y axis gets a linear scale whenever it has none.
            var axisY = this._getAxisY();
            if (axisY._scale() == null)
                axisY._scale(new _LinearOldAxisScale());
        }

        public override void _initAxis(IRender engine, RectangleF rectangle)
        {
            Financial.models._StockPlot model = this.Data();
            _BaseAxisView axisX = this._getAxisX();
            _BaseAxisView axisY = this._getAxisY();
            var overlayRange = this.___getOverlayRange();
            var ymax = model.ySite.max;
            var xmax = model.xSite.max;
            var ymin = model.ySite.min;
            var xmin = model.xSite.min;

            // On a log scale the y minimum comes from the site's ___minValue rather than its plain
            // minimum.
            if (axisY._scale() is _LogOldAxisScale && model.ySite is _YSiteModel _ysite)
                ymin = _ysite.___minValue;
            // Overlay extents only widen the domain and are ignored when NaN. For example, data x
            // in [0,10] with an overlay maxx of 12 gives a domain of [0,12].
            if (!double.IsNaN(overlayRange.maxx) && overlayRange.maxx > xmax)
                xmax = overlayRange.maxx;
            if (!double.IsNaN(overlayRange.maxy) && overlayRange.maxy > ymax)
                ymax = overlayRange.maxy;
            if (!double.IsNaN(overlayRange.minx) && overlayRange.minx < xmin)
                xmin = overlayRange.minx;
            if (!double.IsNaN(overlayRange.miny) && overlayRange.miny < ymin)
                ymin = overlayRange.miny;
            if (_option().config.radial == true)
            {
                // In radial mode x maps to radius, from innerRadius to half the shorter side of
                // the rectangle (150 for 400×300). y maps to angle in radians, so startAngle 90
                // with sweep 180 gives 0.5π to 1.5π.
                var _radius = this.innerRadius;
                var _bound = rectangle.Width < rectangle.Height ? rectangle.Width / 2 : rectangle.Height / 2;
                var _startAngle = this.startAngle * Math.PI * 2 / 360;
                var _endAngle = (this.sweep + this.startAngle) * Math.PI * 2 / 360;
                var xscale = axisX._scale().domain(new List<object> { xmin, xmax });
                xscale.range(new List<double> { _radius, _bound });
                var yscale = axisY._scale().domain(new List<object> { ymin, ymax });
                yscale.range(new List<double> { _startAngle, _endAngle });
                ((_RadialAxis)axisX).startAngle = this.startAngle * Math.PI / 180;
                ((_RadialAxis)axisX).sweep = this.sweep * Math.PI / 180;
                ((_RadialAxis)axisX).innerRadius = this.innerRadius;
                ((_RadialAxis)axisY).startAngle = this.startAngle * Math.PI / 180;
                ((_RadialAxis)axisY).sweep = this.sweep * Math.PI / 180;
                ((_RadialAxis)axisY).innerRadius = this.innerRadius;
            }
            else
            {
                var xscale = axisX._scale().domain(new List<object> { xmin, xmax });
                // The y range runs from bottom to top, so larger values sit higher on screen.
                xscale.range(new List<double> { rectangle.Left, rectangle.Right });
                if (axisY._scale() is _LogOldAxisScale && model.ySite is _YSiteModel)
                {
                    var yscale = axisY._scale().domain(new List<object> { ymin, ymax });
                    yscale.range(new List<double> { rectangle.Bottom, rectangle.Top });
                }
                else
                {
                    var yscale = axisY._scale().domain(new List<object> { ymin, ymax });
                    yscale.range(new List<double> { rectangle.Bottom, rectangle.Top });
                }
            }

            // Turns the y major grid on unless it has been set explicitly.
            if (!axisY.majorGrid.HasValue)
                axisY.majorGrid = true;

            axisX._title(new string[] { model.xSite == null ? null : model.xSite.name });
            if (model.ySite != null)
                axisY._title(new string[] { model.ySite.name });
            else
                axisY._title(null);

            axisX._updateActualLimits(model.xSite);
            axisY._updateActualLimits(model.ySite);
        }
    }
}
