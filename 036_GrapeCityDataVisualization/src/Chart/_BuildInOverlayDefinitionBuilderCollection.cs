/*
 * Registry of overlay definition builders taken from plugins of type "Overlay". _builders lazily
 * creates a single shared instance, starting with an empty list. _convert keeps only plugins that
 * implement IOverlayDefinitionBuilder. _overlayDefinition asks each builder in turn and returns
 * the first definition that is not null, or null when no builder produces one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInOverlayDefinitionBuilderCollection
        : _BuildInObjectCollection<IOverlayDefinitionBuilder>
    {
        private static _BuildInOverlayDefinitionBuilderCollection _cachedObject;
        public const string _pluginType = "Overlay";

        /// <summary>
        /// Synchronized on a static method takes a lock on the type, so two threads cannot both see
        /// a null cache and each create an instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInOverlayDefinitionBuilderCollection _builders()
        {
            if (_cachedObject == null)
            {
                _cachedObject = new _BuildInOverlayDefinitionBuilderCollection(
                    new List<IOverlayDefinitionBuilder>(),
                    "Overlay"
                );
            }
            return _cachedObject;
        }

        public _BuildInOverlayDefinitionBuilderCollection(
            List<IOverlayDefinitionBuilder> objects,
            string type
        ) : base(objects, type)
        {
        }

        /// <summary>
        /// Any plugin that does not implement the builder interface maps to null.
        /// </summary>
        protected override IOverlayDefinitionBuilder _convert(IPlugin plugin)
        {
            if (plugin is IOverlayDefinitionBuilder)
            {
                return plugin as IOverlayDefinitionBuilder;
            }
            return null;
        }

        public IOverlayDefinition _overlayDefinition(
            IPlotDefinition plotDefinition,
            IOption option,
            List<IConfigPluginOption> pluginOptions,
            PluginCollection pluginCollection
        )
        {
            // The order that _objects yields decides which builder wins. Once one builder returns
            // a definition, the builders after it are not asked.
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var overlayDefinition = item.item._buildOverlayDefinition(
                    plotDefinition, option, item.option
                );
                if (overlayDefinition != null)
                {
                    return overlayDefinition;
                }
            }

            return null;
        }
    }
}
