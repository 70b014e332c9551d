/*
 * Keeps one lazily created, shared collection of waterfall overlay builders, seeded with the
 * default builder and tagged with the "Waterfall" plugin type. Callers get it through _builders
 * and then call _waterfall with a plot definition. _waterfall asks each builder that the inherited
 * _objects yields for the given options and plugin collection, in that order, and returns the
 * first overlay definition any of them builds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInWaterfallOverlayDefinitionBuilderCollection : _BuildInObjectCollection<IWaterfallOverlayDefinitionBuilder>
    {
        private static _BuildInWaterfallOverlayDefinitionBuilderCollection _instance;
        public const string _pluginType = "Waterfall";
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot each
        /// create a separate instance.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public static _BuildInWaterfallOverlayDefinitionBuilderCollection _builders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInWaterfallOverlayDefinitionBuilderCollection(
                    new List<IWaterfallOverlayDefinitionBuilder>()
                    {
                        new _DefaultWaterfallOverlayDefinitionBuilder(),
                    },
                    _pluginType);
            }

            return _instance;
        }

        public _BuildInWaterfallOverlayDefinitionBuilderCollection(List<IWaterfallOverlayDefinitionBuilder> objects, string type) :
            base(objects, type)
        {

        }

        protected override IWaterfallOverlayDefinitionBuilder _convert(IPlugin plugin)
        {
            // A plugin that does not implement the waterfall builder interface converts to null
            // instead of throwing.
            return (plugin is IWaterfallOverlayDefinitionBuilder) ? plugin as IWaterfallOverlayDefinitionBuilder : null;
        }

        public IOverlayDefinition _waterfall(IPlotDefinition plotDefinition, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var @object in _objects(pluginOptions, pluginCollection))
            {
                var triangle = @object.item._buildWaterfallOverlayDefinition(plotDefinition);
                if (triangle != null)
                {
                    return triangle;
                }
            }
            // Null when no builder is yielded or when every builder declines the plot.
            return null;
        }
    }
}
