/*
 * Holds the settings of a Sankey plot drawn in a cartesian coordinate system. The constructor
 * reads the node gap and node width from the config's node option. When that option is absent, it
 * falls back to the default constants. It wires in the Xy view builder and the data model builder.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _SankeyXyPlotDefinition<TLayoutDefinition> : _SankeyPlotDefinition<TLayoutDefinition>,
        ISankeyXyPlotDefinition where TLayoutDefinition : ILayoutDefinition {
        public _SankeyXyPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option) :
            base(layoutDefinition, schema, option, _SankeyXyPlotViewBuilder._defaultBuilder, _SankeyXyPlotDataModelBuilder._defaultBuilder) {
            var opt = _getSankeyPlotConfigOption();

            // Both values are fixed at construction, because their setters are private.
            _nodeGap = _getNodeGap(opt);
            _nodeWidth = _getNodeWidth(opt);
        }

        public double _nodeGap { get; private set; }

        public double _nodeWidth { get; private set; }

        public override string _getCoordinateSystemType() {
            return "cartesian";
        }

        private double _getNodeGap(ISankeyPlotConfigOption option) {
            var nodeOption = option.node;

            // When a node option exists, its value is returned as is, with no fallback for a
            // missing gap.
            if (nodeOption != null) {
                return nodeOption.nodeGap;
            }

            return _Constants._DEFAULT_NODE_GAP;
        }

        private double _getNodeWidth(ISankeyPlotConfigOption option) {
            var nodeOption = option.node;

            if (nodeOption != null) {
                return nodeOption.width;
            }

            return _Constants._DEFAULT_NODE_WIDTH;
        }
    }
}
