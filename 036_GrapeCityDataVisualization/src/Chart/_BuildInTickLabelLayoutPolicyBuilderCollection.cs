using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 此类供内部使用，用于进行架构上的改造。
    /// </summary>
    public class _BuildInTickLabelLayoutPolicyBuilderCollection : _BuildInObjectCollection<ITickLabelLayoutPolicyBuilder>
    {
        private static _BuildInTickLabelLayoutPolicyBuilderCollection _default;

        public const string _pluginType = "TickLabelLayout";

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInTickLabelLayoutPolicyBuilderCollection _defaultBuilders()
        {
            if (_default == null)
            {
                _default = new _BuildInTickLabelLayoutPolicyBuilderCollection(new List<ITickLabelLayoutPolicyBuilder>(), _pluginType);
            }
            return _default;
        }

        public _BuildInTickLabelLayoutPolicyBuilderCollection(List<ITickLabelLayoutPolicyBuilder> objects, string type)
            : base(objects, type)
        {
        }

        /// <summary>
        /// which is to convert the plugin to target object, the object maybe a list...
        /// it maybe return null in case of the plugin is not this object which you want to retrieve.
        /// </summary>
        /// <param name="plugin">target plugin</param>
        protected override ITickLabelLayoutPolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is ITickLabelLayoutPolicyBuilder) return plugin as ITickLabelLayoutPolicyBuilder;
            return null;
        }

        public ITickLabelLayoutPolicy _tickLabelLayoutPolicy(IAxisView axis,List<IConfigPluginOption> options,PluginCollection pluginCollection)
        {
            foreach (var objectInfo in _objects(options,pluginCollection))
            {
                var layout = objectInfo.item._buildTickLabelLayoutPolicy(axis,objectInfo.option);
                if (layout != null) return layout;
            }
            return new _DefaultTickLabelLayoutPolicy();
        }
    }
}
