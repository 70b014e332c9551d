/*
 * Builds one candlestick point of a stock series. The constructor takes the point's date from its
 * dimension, turns its raw items into a FinancailData through the series' value definition, and
 * gives rising candles a hollow fill. The price properties all read from that FinancailData, and
 * the tooltip site reads them back through this point.
 */
using System.Collections.Generic;

using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.plugins;

using DataVisualization.models;

namespace DataVisualization.Financial.models
{
    internal class _StockPoint : _CartesianPoint, IStockPointModel
    {
        private MultiType ___date;

        public _StockPoint(_StockSeries series, List<object> items, _Dimension dimension) 
			: base(series, items, dimension)
        {
            if (dimension != null) {
                ___date = dimension._value();
            } else {
                ___date = null;
            }
            MultiType data = series._valueDefinition()._toItem(_items());
            if (data.IsType<FinancailData>()) {
                _assign(data.GetValue<FinancailData>());
            }
            // A rising period, where open is below close (e.g. open 10, close 12), gets a hollow
            // body; NaN prices compare false and keep the fill.
            if (open < close) {
                style.fill = "none";
            }
        }

        public MultiType date
        {
            get {
                return ___date;
            }
        }

        public double high
        {
            get {
                return item.high;
            }
        }

        public double low
        {
            get {
                return item.low;
            }
        }

        public double open
        {
            get {
                return item.open;
            }
        }

        public double close
        {
            get {
                return item.close;
            }
        }

        public override IContentSite tooltipContentSite
        {
            get {
                return new _tooltipContentSite(this);
            }
        }

        public new FinancailData item
        {
            get {
                return base.item as FinancailData;
            }
        }

        /// <summary>
        /// Positions pass through unchanged, so stock points are never stacked.
        /// </summary>
        public double _stack(double position)
        {
            return position;
        }

        protected void _onColorChanged()
        {
            style.fill = color;
        }
    }
}
