/*
 * Defines the tree map plot and the plugin that creates it from plot options.
 * _TreeMapPlotPlugin._buildPlotDefinition builds a _TreeMapPlotDefinition only when the option
 * type equals the tree map constant. It finds the data schema for the option's data through the
 * layout definition. It passes a null view builder, so the definition's constructor falls back to
 * a new _TreeMapPlotViewBuilder, which later turns the definition and a hierarchical data model
 * into the plot view. The definition reports the tree map type and a Cartesian coordinate system.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represent definition of a treemap.
    /// </summary>
    public class _TreeMapPlotDefinition<TLayoutDefinition> :
        _HierarchicalPlotDefinition<TLayoutDefinition>,
        ITreeMapPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        /// <summary>
        /// A null plotViewBuilder is replaced with a new _TreeMapPlotViewBuilder before the base
        /// constructor sees it, so the base always receives a builder.
        /// </summary>
        public _TreeMapPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _TreeMapPlotViewBuilder())
        {
        }

        public override string _getType()
        {
            return Constants.TREEMAP;
        }
        public override string _getCoordinateSystemType()
        {
            return Constants.CARTESIAN;
        }
    }

    /// <summary>
    /// Respond IPlotDefinitionBuilder interface.
    /// </summary>
    public class _TreeMapPlotPlugin :
        IPlotDefinitionBuilder, IPlugin
    {
        public _TreeMapPlotPlugin()
        {
            name = "_TreeMapPlotDefinition";
            type = "treemap";
            priority = 0;
        }

        public static readonly _TreeMapPlotPlugin _defaultPlugin = new _TreeMapPlotPlugin();

        #region IPlugin
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        #endregion

        #region IPlotDefinitionBuilder
        /// <summary>
        /// Builds a plot definition.
        /// <seealso cref="IPlotDefinitionBuilder._buildPlotDefinition(IPlotListLayoutDefinition, IPlotOption, IPlotDefinitionBuildContext)"/>
        /// </summary>
        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // Any option type other than tree map yields null.
            if (option.type == Constants.TREEMAP)
            {
                // The null last argument selects the default tree map view builder in the
                // constructor above.
                return new _TreeMapPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option,null);
            }
            return null;
        }
        #endregion

        #region IQueryInterface
        /// <summary>
        /// Answers for the plot definition builder and plot plugin interface IDs, and returns null
        /// for any other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == GcChartCore.IID_ICCPlotDefinitionBuilder
                || name == GcChartCore.IID_ICCPlotPlugin)
            {
                return this;
            }
            return null;
        }
        #endregion
    }
}
