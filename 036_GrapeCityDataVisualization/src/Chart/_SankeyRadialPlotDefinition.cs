/*
 * Defines a radial Sankey plot on top of the general Sankey plot definition, wiring in the radial
 * view and data-model builders and reporting the "sankey-radial" coordinate system type. The
 * constructor reads the Sankey config once and stores two derived sizes: node thickness as a
 * fraction of the radius, and the angular gap between nodes in radians.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialPlotDefinition<TLayoutDefinition> : _SankeyPlotDefinition<TLayoutDefinition>,ISankeyRadialPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _SankeyRadialPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema,
            GrapeCity.DataVisualization.Options.IPlotOption option)
            : base(layoutDefinition, schema, option, _SankeyRadialPlotViewBuilder._defaultBuilder,
                _SankeyRadialPlotDataModelBuilder._defaultBuilder)
        {
            var sankeyPlotConfigOption = this._getSankeyPlotConfigOption();
            this._nodeHeightInPercentageOfRadius = this._getNodeHeightOption(sankeyPlotConfigOption);
            this._nodeGapInRadian = this._getNodeGapOption(sankeyPlotConfigOption);
        }

        public double _nodeHeightInPercentageOfRadius { get; private set; }

        public double _nodeGapInRadian { get; private set; }

        public override string _getCoordinateSystemType()
        {
            return "sankey-radial";
        }

        private double _getNodeHeightOption(GrapeCity.DataVisualization.Options.ISankeyPlotConfigOption sankeyPlotConfigOption)
        {
            var innerRadius = sankeyPlotConfigOption.innerRadius;

            if (innerRadius.HasValue)
                return 1.0 - (double) innerRadius.Value;

            // Without innerRadius the node thickness defaults to 0.1 of the radius.
            return 0.1;
        }

        private double _getNodeGapOption(
            GrapeCity.DataVisualization.Options.ISankeyPlotConfigOption sankeyPlotConfigOption)
        {
            var nodeOption = sankeyPlotConfigOption.node;
            if (nodeOption != null)
                return _Utility._degreeToRadian(nodeOption.padAngle);

            // Without node options the gap is 1 degree, about 0.0175 radians.
            return _Utility._degreeToRadian(1.0);
        }
    }
}
