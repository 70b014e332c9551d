/*
 * Holds the shared collection of point space policy builders, created once on first request, and
 * asks each builder from the plugin options, passing that builder's own option, for a policy. The
 * first non-null policy is returned; unlike the axis scale collection there is no built-in
 * fallback, so null means no builder supplied one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInPointSpacePolicyBuilderCollection : _BuildInObjectCollection<IPointSpacePolicyBuilder>
    {
        private static _BuildInPointSpacePolicyBuilderCollection _instance;
        /// <summary>
        /// The lock on the type taken by Synchronized means only one instance is created, even when
        /// this is first called from several threads.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInPointSpacePolicyBuilderCollection _buildInPointSpacePolicyBuilders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInPointSpacePolicyBuilderCollection(new List<IPointSpacePolicyBuilder>(), "PointSpacePolicy");
            }
            return _instance;
        }
        public const string _pluginType = "PointSpacePolicy";
        public _BuildInPointSpacePolicyBuilderCollection(
            List<GrapeCity.DataVisualization.Chart.IPointSpacePolicyBuilder> objects, string type) : base(objects, type)
        {

        }
        /// <summary>
        /// Returns null for plugins that are not point space policy builders.
        /// </summary>
        protected override IPointSpacePolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IPointSpacePolicyBuilder)
            {
                return plugin as IPointSpacePolicyBuilder;
            }
            return null;
        }

        public IPointSpacePolicy _pointSpacePolicy(IPlotView plotView, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            foreach (var info in this._objects(pluginOptions, pluginCollection))
            {
                IPointSpacePolicy pointSpacePolicy = info.item._buildPointSpacePolicy(plotView, info.option);
                if (pointSpacePolicy != null)
                {
                    return pointSpacePolicy;
                }
            }
            return null;
        }
    }
}
