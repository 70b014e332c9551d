/*
 * Supplies a cartesian plot that builds no series: the constructor passes the plot view, data
 * source and option straight to the base class, and _createSeries returns null for every list of
 * items, value definition, detail dimension and group.
 */
using System.Collections.Generic;
using DataVisualization;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    internal class _EmptyPlotData : _CartesianPlot
    {
        /// <summary>
        /// 对类型进行初始化设置。
        /// </summary>
        /// <param name="plotView"></param>
        /// <param name="dataSource"></param>
        /// <param name="option"></param>
        public _EmptyPlotData(_CartesianPlotView plotView, _DataSource dataSource, IPlotOption option)
            : base(plotView, dataSource, option)
        {
        }

        protected override _CartesianSeries _createSeries(List<object> items, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, Group group)
        {
            return null;
        }

    }
}
