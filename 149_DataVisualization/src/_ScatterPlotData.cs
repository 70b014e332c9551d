/*
 * Supplies scatter-plot data: it chooses the X site model and creates the series objects for each
 * value definition.
 */
using System.Collections.Generic;

namespace DataVisualization
{
    using options;
    using models;
    internal class _ScatterPlotData:_CartesianPlot
    {

        public _ScatterPlotData(_CartesianPlotView plotView,_DataSource dataSource, IPlotOption option)
            : base(plotView, dataSource,option)
        {

        }

        /// <summary>
        /// The incoming padding is ignored. A categorical dimension gets the scatter-specific
        /// category site model with padding 0, and anything else gets the base site model with
        /// padding 0.
        /// </summary>
        public override ISiteModel _createXSite( List<object> items, double padding = 0)
        {
            if (_categoriedDimensionDefinition()!=null)
            {
                return new _XScatterCategorySiteModel(_categoriedDimensionDefinition(), _valueDefinitions(),items, 0);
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
            // definition type returns null.
            if (valueDefinition is _AggregateCartesianValueDefinition)
            {
                return new _XyValueSeriesData(this, valueDefinition, detailDimension, items, group);
            }
            else if(valueDefinition is _SingleCartesianValueDefinition)
            {
                return new _XyValueSeriesData(this, valueDefinition, detailDimension, items, group);
            }
            return null;
        }

    }
}
