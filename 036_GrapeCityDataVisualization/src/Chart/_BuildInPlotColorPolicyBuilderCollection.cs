/*
 * Keeps one shared collection of plot color policy builders for the "PlotColorPolicy" plugin type
 * and uses it to choose a color policy for a plot view. The base class's _objects yields each
 * builder paired with its option. _plotColorPolicy asks each builder in turn and returns the first
 * policy that is not null.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 内置颜色策略构造方法集合。
    /// </summary>
    public class _BuildInPlotColorPolicyBuilderCollection : _BuildInObjectCollection<IPlotColorPolicyBuilder>
    {
        /// <summary>
        /// Shared instance, created on the first call to _defaultBuilders and reused after that.
        /// </summary>
        static _BuildInPlotColorPolicyBuilderCollection _defaults;
        /// <summary>
        /// 类型。
        /// </summary>
        public const string _pluginType = "PlotColorPolicy";

        /// <summary>
        /// 默认的颜色策略。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInPlotColorPolicyBuilderCollection _defaultBuilders()
        {
            // The Synchronized attribute on this static method locks on the type, so concurrent
            // first calls cannot create two instances.
            if (_defaults == null)
            {
                // The default starts with an empty builder list and the plugin type name.
                _defaults = new _BuildInPlotColorPolicyBuilderCollection(new List<IPlotColorPolicyBuilder>(), 
                _pluginType);
            }
            return _defaults;
        }

        /// <summary>
        /// 创建颜色策略绑定类型适配器集合。
        /// </summary>
        /// <param name="objects">各类型构造方法。</param>
        /// <param name="type">类型。</param>
        public _BuildInPlotColorPolicyBuilderCollection(List<IPlotColorPolicyBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// 根据插件转换为构造方法。
        /// </summary>
        /// <param name="plugin">插件。</param>
        /// <returns>构造方法。</returns>
        protected override IPlotColorPolicyBuilder _convert(IPlugin plugin)
        {
            // A plugin that does not implement IPlotColorPolicyBuilder becomes null here.
            return plugin as IPlotColorPolicyBuilder;
        }

        /// <summary>
        /// 利用插件配置构造颜色策略。
        /// </summary>
        /// <param name="plotView">当前系列。</param>
        /// <param name="pluginOptions">插件配置。</param>
        /// <param name="pluginCollection">指定的插件集合，如果为空使用默认</param>
        /// <returns>颜色策略。</returns>
        public IPlotColorPolicy _plotColorPolicy(IPlotView plotView, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            // A null pluginCollection is passed to _objects unchanged.
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var colorPolicy = item.item._buildPlotColorPolicy(plotView, item.option);
                // A builder that returns null declines. If the first builder returns null and the
                // second returns a policy, the second's policy is used and later builders are
                // never called.
                if (colorPolicy != null)
                {
                    return colorPolicy;
                }
            }
            // Reached when no builder produces a policy, including when there are no builders at
            // all.
            return null;
        }
    }
}
