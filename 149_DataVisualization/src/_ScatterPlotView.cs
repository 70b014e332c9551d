/*
 * A Cartesian plot view that always shows point symbols and builds its data as _ScatterPlotData.
 */
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    internal class _ScatterPlotView : _CartesianPlotView
    {
        
        /// <summary>
        /// Fixed to true, so scatter plots show symbols regardless of configuration.
        /// </summary>
        protected override bool symbols
        {
            get
            {
                return true;
            }
        }


        public _ScatterPlotView(_LayoutView layoutView, _PlotOption option) : base(layoutView, option)
        {
        }

        protected override _PlotData _createData(_DataSource dataSource)
        {
            return new _ScatterPlotData(this, dataSource, _option());
        }

        protected _CartesianPlot CreateData(_DataSource dataSource)
        {
            return _createData(dataSource) as _ScatterPlotData;
        }
    }
}
