/*
 * Plot view for geographic data that reports the "Geography" coordinate system and builds a
 * _BaseMapPlot model from its data source. After loading, it runs legend generation and
 * conditional formatting over that model. Subclasses swap in more specific model types by
 * overriding _createData and _data.
 */
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.Map.models;
using System.Collections.Generic;

namespace DataVisualization.Map
{
    class _BaseMapPlotView : _PlotView
    {
        public _BaseMapPlotView(_LayoutView layoutView, IPlotOption option) : base(layoutView, option)
        {
        }

        public override string _coordinateSystemType()
        {
            return "Geography";
        }

        public override _PlotData _data()
        {
            return Data();
        }
        public DataVisualization.Map.models._BaseMapPlot Data()
        {
            // The as-cast yields null when the stored model is not a _BaseMapPlot.
            return base._data() as DataVisualization.Map.models._BaseMapPlot;
        }
        public _GeographyCoordinateSystemView _coordinateSystemView()
        {
            return _layoutView()._coordinateSystemView(this._coordinateSystemType()) as _GeographyCoordinateSystemView;
        }

        public override void _loadData(_DataSource dataSource)
        {
            // The legend and formatting steps below read this.Data(), so they run after the base
            // load.
            base._loadData(dataSource);
            models._BaseMapPlot plotData = this.Data();
            List<models._BaseMapPlot> datasourceList = new List<models._BaseMapPlot>();
            datasourceList.Add(plotData);
            // The generator receives both this plot's legend manager and the plot area's legend
            // manager.
            _MapLegendGenerator generator = new _MapLegendGenerator(this._legendManager(), this._plotAreaView()._legendManager());
            generator._generate(datasourceList);
            var runner = new _MapConditionalFormattingRuleRunner();
            runner._apply(plotData);
        }
        protected override _PlotData _createData(_DataSource dataSource)
        {
            return CreateData(dataSource);
        }
        protected models._BaseMapPlot CreateData(_DataSource dataSource)
        {
            return new models._BaseMapPlot(this, dataSource, _option());
        }

       
        /// <summary>
        /// The rules are ignored and an empty list is always returned.
        /// </summary>
        public override List<_PointData> Query(string rules)
        {
            return new List<_PointData>();
        }
    }
}
