/*
 * Applies additional axis policies to an axis view. A lazily created shared collection holds the
 * policies, and each entry yielded for the given plugin options is applied together with its own
 * option.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    //is thread safe class
    public class _BuildInAxisAddtionalCollection : _BuildInObjectCollection<IAxisAddtionalPolicy>
    {
        static _BuildInAxisAddtionalCollection _defaultBuildInAxisAddtional;

        public const string _pluginType = "AxisAddtional";
        /// <summary>
        /// Synchronized runs calls one at a time, so only one shared collection is ever created.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInAxisAddtionalCollection _buildInAxisAddtionals()
        {
            if (_defaultBuildInAxisAddtional == null)
            {
                _defaultBuildInAxisAddtional = new _BuildInAxisAddtionalCollection(new List<IAxisAddtionalPolicy>(), _pluginType);
            }
            return _defaultBuildInAxisAddtional;
        }

        public _BuildInAxisAddtionalCollection(List<IAxisAddtionalPolicy> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not axis additional policies convert to null.
        /// </summary>
        protected override IAxisAddtionalPolicy _convert(IPlugin plugin)
        {
            if (plugin is IAxisAddtionalPolicy)
            {
                return plugin as IAxisAddtionalPolicy;
            }
            return null;
        }

        public void _applyAxisViewAddtional(IAxisView axisView, List<IAxisView> axisViews, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            // Every yielded policy runs in turn on the same axisView and axisViews. A later policy
            // therefore works on whatever earlier ones changed, and nothing is returned.
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                item.item.apply(axisView, axisViews, item.option);
            }
        }
    }
}
