/*
 * Holds built-in symbol definition builders under the Symbol plugin type and turns them into
 * symbol definitions. A lazily created shared instance starts with an empty list. _convert keeps
 * only plugins that are symbol definition builders, and _symbolDefinitions builds one definition
 * for each object returned by _objects.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildinSymbolDefinitionBuilderCollection : _BuildInObjectCollection<ISymbolDefinitionBuilder>
    {
        private static _BuildinSymbolDefinitionBuilderCollection _defaultBuildinSymbolDefinitionBuilders_;

        public const string _pluginType = "Symbol";

        /// <summary>
        /// Synchronized locks on the type for this static method, so concurrent first calls create
        /// a single shared instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildinSymbolDefinitionBuilderCollection _defaultBuildinSymbolDefinitionBuilders()
        {
            if (_defaultBuildinSymbolDefinitionBuilders_ == null)
            {
                _defaultBuildinSymbolDefinitionBuilders_ =
                    new _BuildinSymbolDefinitionBuilderCollection(new List<ISymbolDefinitionBuilder>(),
                        _pluginType);
            }

            return _defaultBuildinSymbolDefinitionBuilders_;
        }

        public _BuildinSymbolDefinitionBuilderCollection(List<ISymbolDefinitionBuilder> objects,
            string type) : base(objects, type)
        {
        }

        protected override ISymbolDefinitionBuilder _convert(IPlugin plugin)
        {
            // Other kinds of plugin give null.
            if (plugin is ISymbolDefinitionBuilder)
            {
                return plugin as ISymbolDefinitionBuilder;
            }

            return null;
        }

        public List<ISymbolDefinition> _symbolDefinitions(List<IConfigPluginOption> pluginOptions,
            PluginCollection pluginCollection = null)
        {
            var symbolDefinitions = new List<ISymbolDefinition>();
            // Passes the plugin options and the optional collection through unchanged.
            var buildInObjects = _objects(pluginOptions, pluginCollection);
            foreach (var item in buildInObjects)
            {
                // Builders that return null add nothing; the rest keep the order that _objects
                // gave.
                var symbolDefinition = item.item.buildSymbolDefinition();
                if (symbolDefinition != null)
                {
                    symbolDefinitions.push(symbolDefinition);
                }
            }
            return symbolDefinitions;
        }
    }
}
