/*
 * Holds the built-in axis definition builders and picks one to produce an axis definition. One
 * shared instance is created lazily with an empty builder list. _axisDefinition asks each builder
 * resolved from the plugin options and the plot's plugin collection, and returns the first
 * definition produced.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInAxisDefinitionBuilderCollection : _BuildInObjectCollection<IAxisDefinitionBuilder>
    {
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls create only
        /// one instance, and later calls return the cached one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInAxisDefinitionBuilderCollection _defaultBuildInAxisDefinitionBuilders()
        {
            if (_BuildInAxisDefinitionBuilderCollection._instance == null)
            {
                _BuildInAxisDefinitionBuilderCollection._instance = new _BuildInAxisDefinitionBuilderCollection(
                    new List<IAxisDefinitionBuilder>() {
                    }, "Axis");
            }
            return _BuildInAxisDefinitionBuilderCollection._instance;
        }

        private static _BuildInAxisDefinitionBuilderCollection _instance;
        public const string _pluginType = "Axis";

        public _BuildInAxisDefinitionBuilderCollection(List<IAxisDefinitionBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not axis definition builders map to null.
        /// </summary>
        protected override IAxisDefinitionBuilder _convert(IPlugin plugin) =>
            plugin is IAxisDefinitionBuilder ? plugin as IAxisDefinitionBuilder : null;

        public IAxisDefinition _axisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, IAxisOption axisOption, List<IConfigPluginOption> options)
        {
            var objectInfos = _objects(options, plotDefinition._pluginCollection);
            foreach (var objectInfo in objectInfos)
            {
                var axisDefinition = objectInfo.item._buildAxisDefinition(coordinateSystemDefinition, plotDefinition,
                    axisOption, objectInfo.option);
                // A null result means that builder declines, so the next one is tried; null is
                // returned only when every builder declines or none are resolved.
                if (axisDefinition != null)
                {
                    return axisDefinition;
                }
            }

            return null;
        }
    }
}
