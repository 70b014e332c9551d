/*
 * Holds view-render builder plugins and returns the render from the first builder that accepts a
 * requested type. A shared default collection is created lazily on first access and holds a single
 * bar cartesian point builder under the type "simple". `_convert` keeps only plugins that are
 * view-render builders. `_viewRender` walks the (builder, option) pairs produced by the base
 * class's `_objects` and stops at the first non-null render.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInViewRenderBuilderCollection : _BuildInObjectCollection<IViewRenderBuilder>
    {
        private static _BuildInViewRenderBuilderCollection? _defaultCollection;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls still
        /// create only one default collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInViewRenderBuilderCollection _defaultBuildInViewRenderBuilders()
        {
            if (_defaultCollection == null)
            {
                _defaultCollection = new _BuildInViewRenderBuilderCollection(new System.Collections.Generic.List<IViewRenderBuilder>() { new _DefaultBarCartesianPointViewRender() }, "simple");
            }
            return _defaultCollection;
        }
        public const string _pluginType = "ViewRender";

        public _BuildInViewRenderBuilderCollection(System.Collections.Generic.List<IViewRenderBuilder> objects, string type) : base(objects, type)
        {
        }

        protected override IViewRenderBuilder? _convert(IPlugin plugin)
        {
            if (plugin is IViewRenderBuilder)
            {
                return plugin as IViewRenderBuilder;
            }
            return null;
        }

        public IViewRender? _viewRender(string type, IView owner, List<IConfigPluginOption> options, PluginCollection? pluginCollection = null)
        {
            foreach (var info in _objects(options, pluginCollection))
            {
                var plugin = info.item;
                var option = info.option;
                // Each builder receives its own option entry; a null result means this builder
                // does not handle the type, so the next one is tried.
                var viewRender = plugin._buildViewRender(type, owner, option);
                if (viewRender != null)
                {
                    return viewRender;
                }
            }
            // Reached when no builder accepts the type, including when the sequence is empty.
            return null;
        }
    }
}
