/*
 * Holds the data label definition builders found among plugins, shared through a lazily created
 * default instance. Each query walks the builders that the base _objects yields for the given
 * plugin options and collection, and asks each one to build a definition, where null means the
 * builder declines. _dataLabelDefinition returns the first definition built, while the two overlay
 * methods collect at most one definition per scope. Plugin-driven overlays keep series and chart
 * scopes; text-option-driven overlays keep sec and point scopes.
 */
using String = System.String;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInDataLabelDefinitionBuilderCollection : _BuildInObjectCollection<IDataLabelDefinitionBuilder>
    {
        static _BuildInDataLabelDefinitionBuilderCollection _pDefault;
        /// <summary>
        /// Locks on the type so concurrent first calls create a single instance, which starts with
        /// an empty builder list and an empty type string.
        /// </summary>
        public static _BuildInDataLabelDefinitionBuilderCollection _builders()
        {
            lock (typeof(_BuildInDataLabelDefinitionBuilderCollection))
            {
                if (_pDefault == null)
                {
                    _pDefault = new _BuildInDataLabelDefinitionBuilderCollection(new List<IDataLabelDefinitionBuilder>(), "");
                }

                return _pDefault;
            }
        }

        public _BuildInDataLabelDefinitionBuilderCollection(List<IDataLabelDefinitionBuilder> objects, String type) : base(objects, type)
        {

        }

        public const string _pluginType = "DataLabelPlugin";

        /// <summary>
        /// A plugin that does not implement the builder interface converts to null.
        /// </summary>
        protected override IDataLabelDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is IDataLabelDefinitionBuilder)
            {
                return plugin as IDataLabelDefinitionBuilder;
            }

            return null;
        }

        /// <summary>
        /// The order of _objects sets priority: the first builder that returns a definition wins,
        /// and null is returned if none does.
        /// </summary>
        public IDataLabelDefinition _dataLabelDefinition(IPlotDefinition plotDefinition, IPlotConfigTextOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            foreach (var obj in _objects(pluginOptions, pluginCollection))
            {
                var definition = obj.item._buildDataLabelDefinition(plotDefinition, option, obj.option);
                if (definition != null)
                {
                    return definition;
                }
            }

            return null;
        }

        public List<IDataLabelDefinition> _dataLabelOverlayDefinitionsByPlugin(IPlotDefinition plotDefinition, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            List<IDataLabelDefinition> definitions = new List<IDataLabelDefinition>();
            List<string> scopes = new List<string>();
            foreach (var i in _objects(pluginOptions, pluginCollection))
            {
                var obj = i.item;
                // Only builders that answer the DataLabelOverlayDefinition query take part, and
                // they build without a text option.
                if (obj.queryInterface("DataLabelOverlayDefinition") != null)
                {
                    var definition = obj._buildDataLabelDefinition(plotDefinition, null, i.option);
                    if (definition != null)
                    {
                        var scope = definition._getDataLabelOption().scope;
                        // Scopes other than series and chart are dropped, and the first definition
                        // for each scope is kept; builders yielding series, series, chart give the
                        // first series definition and the chart one.
                        switch (scope)
                        {
                            case _BuildInsDataLabelCollectionScope._series:
                            case _BuildInsDataLabelCollectionScope._chart:
                                 if (scopes.indexOf(scope) == -1)
                                {
                                    definitions.push(definition);
                                    scopes.push(scope);
                                }
                                break;
                        }
                    }
                }
            }

            return definitions;
        }

        public List<IDataLabelDefinition> _dataLabelOverlayDefinitionsByText(IPlotDefinition plotDefinition, List<IPlotConfigTextOption> textOptions, PluginCollection pluginCollection = null)
        {
            List<IDataLabelDefinition> definitions = new List<IDataLabelDefinition>();
            List<string> scopes = new List<string>();
            // No plugin options are passed here; each builder is tried against every text option
            // in turn.
            foreach (var i in _objects(null, pluginCollection))
            {
                var obj = i.item;
                foreach (var o in textOptions)
                {
                    var definition = obj._buildDataLabelDefinition(plotDefinition, o, i.option);
                    if (definition != null)
                    {
                        var scope = definition._getDataLabelOption().scope;
                        // Only sec and point scopes are kept, and the first builder and text
                        // option pair to produce a scope claims it, so later definitions with that
                        // scope are discarded even when they come from a different text option.
                        switch (scope)
                        {
                            case _BuildInsDataLabelCollectionScope._sec:
                            case _BuildInsDataLabelCollectionScope._point:
                                if (scopes.indexOf(scope) == -1)
                                {
                                    definitions.push(definition);
                                    scopes.push(scope);
                                }
                                break;
                        }
                    }
                }
            }

            return definitions;
        }
    }
}
