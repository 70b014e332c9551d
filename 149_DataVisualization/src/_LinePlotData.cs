/*
 * Supplies line-plot data: it chooses the padding of the X site model and creates the series
 * objects for each value definition.
 */
using DataVisualization.models;
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization
{
    internal class _LinePlotData : _CartesianPlot
    {
        public _LinePlotData(_CartesianPlotView plotView, _DataSource dataSource, IPlotOption option)
            : base(plotView, dataSource, option)
        {

        }

        /// <summary>
        /// The incoming padding argument is never used; the padding is chosen from the X definition
        /// instead.
        /// </summary>
        public override ISiteModel _createXSite(List<object> items, double padding = 0)
        {
            // Categorical dimensions, and X fields holding strings or booleans, get padding 0.5;
            // any other X field, or no X definition at all, gets 0.
            if (_categoriedDimensionDefinition() != null)
            {
                return base._createXSite(items, 0.5);
            }
            else if (_xFieldDefinition() != null)
            {
                _FieldInfo fieldInfo = _xFieldDefinition()._field();
                if (fieldInfo is _StringFieldInfo || fieldInfo is _BooleanFieldInfo)
                {
                    return base._createXSite(items, 0.5);
                }
            }
            return base._createXSite(items, 0);
        }

        public ISiteModel CreateXSite(List<object> items)
        {
            return _createXSite(items);
        }

        protected override _CartesianSeries _createSeries(List<object> items, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, Group group)
        {
            // Aggregate and single value definitions both produce an _XyValueSeriesData; any other
            // definition type yields null, so no series is created for it.
            if (valueDefinition is _AggregateCartesianValueDefinition)
            {
                return new _XyValueSeriesData(this, valueDefinition, detailDimension, items, group);
            }
            else if (valueDefinition is _SingleCartesianValueDefinition)
            {
                return new _XyValueSeriesData(this, valueDefinition,detailDimension,  items, group);
            }
            return null;
        }
    }
}
