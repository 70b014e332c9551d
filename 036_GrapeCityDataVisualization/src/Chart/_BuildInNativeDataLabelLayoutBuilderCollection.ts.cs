/*
 * Holds the registered builders of native data label layouts and picks a layout policy for a plot
 * view. A process-wide instance is created lazily. _nativeDataLabelLayout asks each builder that
 * _objects yields for the given plugin options and plugin collection, and returns the first
 * non-null policy.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInNativeDataLabelLayoutBuilderCollection : _BuildInObjectCollection<INativeDataLabelLayoutBuilder>
    {
        private static _BuildInNativeDataLabelLayoutBuilderCollection _m_builders = null!;

        public const string _pluginType = ("DataLabelLayoutPlugin");

        /// <summary>
        /// The lock makes the null check and the creation one step, so threads calling at the same
        /// time get the same instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInNativeDataLabelLayoutBuilderCollection _builders()
        {
            if (_m_builders == null)
            {
                _m_builders = new _BuildInNativeDataLabelLayoutBuilderCollection(new System.Collections.Generic.List<INativeDataLabelLayoutBuilder>(), ("TWF"));
            }
            return _m_builders;
        }

        public _BuildInNativeDataLabelLayoutBuilderCollection(System.Collections.Generic.List<INativeDataLabelLayoutBuilder>? objects, string type) : base(objects, type)
        {
        }

        protected override INativeDataLabelLayoutBuilder? _convert(IPlugin plugin)
        {
            // Plugins that do not implement the builder interface convert to null.
            if (plugin is INativeDataLabelLayoutBuilder)
            {
                return plugin as INativeDataLabelLayoutBuilder;
            }
            return null;
        }

        public IPlotDataLabelViewListLayoutPolicy? _nativeDataLabelLayout(IPlotView plotView, System.Collections.Generic.List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null!)
        {
            foreach (var obj in this._objects(pluginOptions, pluginCollection))
            {
                IPlotDataLabelViewListLayoutPolicy? layout = obj.item._buildDataLabelLayout(plotView);
                if (layout != null)
                {
                    return layout;
                }
            }

            // Null when there are no builders or when every builder declines this plot view.
            return null;
        }
    }
}
