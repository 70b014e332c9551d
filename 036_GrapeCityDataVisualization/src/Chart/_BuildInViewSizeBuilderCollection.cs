/*
 * Picks a view-size policy for a layout view from a shared, lazily created set of builders seeded
 * with _DefaultViewSizePolicy, plus any configured plugins. Builders are asked in turn, and the
 * first non-null policy is used.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInViewSizeBuilderCollection : _BuildInObjectCollection<IViewSizePolicyBuilder>
    {
        private static _BuildInViewSizeBuilderCollection s_collection;
        public const string _pluginType = "ViewSizePolicy";
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInViewSizeBuilderCollection _defaultBuildInViewSizeBuilders()
        {
            // The set is built once under the Synchronized lock and then shared by every caller.
            if (s_collection == null) {
                s_collection = new _BuildInViewSizeBuilderCollection(new System.Collections.Generic.List<IViewSizePolicyBuilder>() {
                    (IViewSizePolicyBuilder)new _DefaultViewSizePolicy()
                }, _BuildInViewSizeBuilderCollection._pluginType);
            }
            return s_collection;
        }
        public _BuildInViewSizeBuilderCollection(
            System.Collections.Generic.List<IViewSizePolicyBuilder> objects,
            string type)
            : base(objects, type)
        {}
        protected override IViewSizePolicyBuilder _convert(IPlugin plugin)
        {
            // Plugins of any other kind yield null.
            if ((object)plugin is IViewSizePolicyBuilder) {
                return (object)plugin as IViewSizePolicyBuilder;
            }

            return null;
        }

        public IViewSizePolicy _viewSizePolicy(ILayoutView layoutView, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var item in _objects(options, pluginCollection)) {
                IViewSizePolicy viewSizePolicy = item.item.build(layoutView);
                if (viewSizePolicy != null) {
                    return viewSizePolicy;
                }
            }

            // Even when every builder declines, callers still get a pass-through default policy,
            // so the result is never null. One case is the default builder itself, which declines
            // any view whose type is not chart.
            return new _DefaultViewSizePolicy();
        }
    }
}
