/*
 * Picks a view layout for a view model from the registered view layout builders: _convert keeps
 * only plugins that implement IViewLayoutBuilder, and _viewLayout asks each selected builder in
 * turn until one produces a layout.
 */
using System.Collections.Generic;
using GrapeCity.Common;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInViewLayoutBuilderCollection : _BuildInObjectCollection<IViewLayoutBuilder>
    {
        public new const string _pluginType = "ViewLayout";

        public _BuildInViewLayoutBuilderCollection(List<IViewLayoutBuilder> objects, string type) : base(objects, type)
        {

        }

        protected override IViewLayoutBuilder _convert(IPlugin plugin)
        {
            if (plugin is IViewLayoutBuilder)
            {
                return plugin as IViewLayoutBuilder;
            }

            return null;
        }

        public IQueryInterface _viewLayout(IViewModel owner, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            // The order returned by _objects sets precedence: the first builder whose
            // buildViewLayout returns non-null wins, and null comes back when no builder is
            // selected or every builder declines.
            foreach (var objectInfo in _objects(options, pluginCollection))
            {
                var layout = objectInfo.item.buildViewLayout(owner);
                if (layout != null)
                {
                    return layout;
                }
            }

            return null;
        }
    }
}
