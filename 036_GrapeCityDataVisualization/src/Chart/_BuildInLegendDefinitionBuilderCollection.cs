/*
 * Keeps one lazily created, process-wide collection of the four built-in legend definition
 * builders and uses it to turn an encoding option into a legend definition.
 * _buildInLegendDefinitionBuilders creates the default instance on its first call.
 * _legendDefinition walks the entries that the base _objects method returns for the given plugin
 * options and plugin collection, and asks each builder in turn until one produces a definition.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Definition Builder的内置对象集合。
    /// </summary>
    public class _BuildInLegendDefinitionBuilderCollection: _BuildInObjectCollection<ILegendDefinitionBuilder>
    {
        static _BuildInLegendDefinitionBuilderCollection _default;

        public const string _pluginType = "LegendDefinitionBuilder";

        /// <summary>
        /// Synchronized locks the whole static method, so concurrent first calls cannot create two
        /// default instances; later calls return the same cached object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInLegendDefinitionBuilderCollection _buildInLegendDefinitionBuilders()
        {
            if (_default == null)
            {
                _default = new _BuildInLegendDefinitionBuilderCollection(new List<ILegendDefinitionBuilder>
                {
                    _NumbericLegendEncodingDefinitionBuilder._legendEncodingDefinitionBuilder,
                    _BinItemizedRangeLegendEncodingDefinitionBuilder._legendEncodingDefinitionBuilder,
                    _ItemizedSingleDataFieldLegendEncodingDefinitionBuilder._legendEncodingDefinitionBuilder,
                    _ItemizedRangeLegendEncodingDefinitionBuilder._legendEncodingDefinitionBuilder,
                }, _pluginType);
            }
            return _default;
        }

        public _BuildInLegendDefinitionBuilderCollection(List<ILegendDefinitionBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that do not implement ILegendDefinitionBuilder map to null.
        /// </summary>
        protected override ILegendDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILegendDefinitionBuilder)
            {
                return plugin as ILegendDefinitionBuilder;
            }
            return null;
        }

        public ILegendDefinition _legendDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IEncodingOption encodingOption, IEncodingsDefinitionContext context, ILegendAdopter adopter, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (_BuildInObjectInfo<ILegendDefinitionBuilder> _objectInfo in _objects(pluginOptions, pluginCollection))
            {
                // Each builder gets its own option from the entry. A null result means the builder
                // does not handle this encoding, so the loop moves on, and the method returns null
                // only when no builder answers.
                ILegendDefinition legendDefinition = _objectInfo.item._buildLegendDefinition(plotDefinition, encodingOption, adopter, context, _objectInfo.option);
                if (legendDefinition != null)
                {
                    return legendDefinition;
                }
            }
            return null;
        }
    }
}
