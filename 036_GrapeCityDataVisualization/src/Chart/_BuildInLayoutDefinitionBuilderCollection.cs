/*
 * Holds the built-in layout definition builders and picks one to turn layout encoding, plot and
 * axis options into a layout definition. A single shared instance is created lazily, starting with
 * an empty builder list under the plugin type "Layout", and _convert narrows plugins to builders.
 * _layoutDefinition asks each candidate in turn, uses the first non-null answer, and otherwise
 * falls back to a plot-list layout.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInLayoutDefinitionBuilderCollection : _BuildInObjectCollection<ILayoutDefinitionBuilder>
    {
        public const string _pluginType = "Layout";
        private static _BuildInLayoutDefinitionBuilderCollection _defaultBuildInLayoutDefinitionBuilderCollection;

        /// <summary>
        /// Synchronized on a static method locks on the type, so two first callers cannot create
        /// two instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInLayoutDefinitionBuilderCollection _defaultBuildInLayoutBuilders()
        {
            if (_defaultBuildInLayoutDefinitionBuilderCollection == null)
            {
                _defaultBuildInLayoutDefinitionBuilderCollection = new _BuildInLayoutDefinitionBuilderCollection(new List<ILayoutDefinitionBuilder>(), _pluginType);
            }
            return _defaultBuildInLayoutDefinitionBuilderCollection;
        }

        public _BuildInLayoutDefinitionBuilderCollection(List<ILayoutDefinitionBuilder> objects, string type)
            : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not layout definition builders yield null.
        /// </summary>
        protected override ILayoutDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is ILayoutDefinitionBuilder)
            {
                return (plugin as ILayoutDefinitionBuilder);
            }
            return null;
        }

        public ILayoutDefinition _layoutDefinition(IDefinition definition, ILayoutEncodingOption option, List<IPlotOption> plotOptions, List<IAxisOption> axisOptions, List<IConfigPluginOption> options)
        {
            foreach (_BuildInObjectInfo<ILayoutDefinitionBuilder> info1 in _objects(options, definition._pluginCollection))
            {
                ILayoutDefinition result = info1.item._buildLayoutDefinition(definition, option, plotOptions, axisOptions);
                if (result != null)
                {
                    return result;
                }
            }
            // Reached when there are no candidates or every one returns null. The callback
            // argument is null here.
            return new _PlotListLayoutDefinition(definition, plotOptions, axisOptions, null);
        }
    }
}
