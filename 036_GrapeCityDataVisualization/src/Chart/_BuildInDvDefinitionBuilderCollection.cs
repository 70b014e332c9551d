/*
 * Keeps one process-wide collection of definition builders under the plugin type "Dv" and asks
 * them, in turn, to build a chart definition. Plugins become builders through _convert, and
 * _dvDefinition returns the first non-null definition any builder produces.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInDvDefinitionBuilderCollection : _BuildInObjectCollection<IDvDefinitionBuilder>
    {
        static _BuildInDvDefinitionBuilderCollection _instance;

        public const string _pluginType = "Dv";

        /// <summary>
        /// Synchronized locks the method, so concurrent first calls cannot create two instances.
        /// The first call creates the collection with an empty built-in list, and later calls
        /// return that same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInDvDefinitionBuilderCollection _buildInDvDefinitionBuilders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInDvDefinitionBuilderCollection(new List<IDvDefinitionBuilder>(), _pluginType);
            }
            return _instance;
        }

        public _BuildInDvDefinitionBuilderCollection(List<IDvDefinitionBuilder> objects, string type) : base(objects, type)
        {
        }

        protected override IDvDefinitionBuilder _convert(IPlugin plugin)
        {
            // Plugins that are not definition builders map to null.
            return (plugin is IDvDefinitionBuilder) ? (IDvDefinitionBuilder)plugin : null;
        }

        public IDvDefinition _dvDefinition(IDvOption dvOption, IDataSourceDictionary dataSources, IImageInfoBuilder imageInfoBuilder, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            // Builders are tried in the order _objects yields them. If the first returns null and
            // the second returns a definition, the second wins and later builders are not called.
            // No builders, or only null results, give null.
            foreach (var item in this._objects(pluginOptions, pluginCollection))
            {
                var plot = item.item._buildDvDefinition(dvOption, dataSources, pluginCollection, imageInfoBuilder);

                if (plot != null)
                {
                    return plot;
                }
            }
            
            return null;
        }
    }
}
