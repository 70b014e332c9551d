/*
 * Keeps one shared, lazily created collection of legend data-points policy builders and uses it to
 * choose a policy for a legend data model. _dataPointsPolicy walks the builders that the base
 * class's _objects yields for the given plugin options and plugin collection, in that order. It
 * returns the first non-null policy, and falls back to the shared default policy when none
 * applies. _convert maps a plugin to the builder interface, or to null when the plugin does not
 * implement it.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _BuildInLegendDataPointsPolicyBuilderCollection.
    ///<para>全名：GrapeCity.DataVisualization.Chart._BuildInLegendDataPointsPolicyBuilderCollection。</para>
    ///</summary>
    public class _BuildInLegendDataPointsPolicyBuilderCollection : _BuildInObjectCollection<ILegendDataPointsPolicyBuilder>
    {
        ///<summary>
        ///Field _instance.
        ///<para>全名：GrapeCity.DataVisualization.Chart._BuildInLegendDataPointsPolicyBuilderCollection._instance。</para>
        ///</summary>
        private static _BuildInLegendDataPointsPolicyBuilderCollection _instance;
        
        /// <summary>
        /// Plugin type string; the factory below passes the same literal rather than this constant.
        /// </summary>
        public const string _pluginType = "Compatible";
        
        /// <summary>
        /// Synchronized locks the method, so concurrent first calls create only one instance; that
        /// instance starts with an empty builder list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInLegendDataPointsPolicyBuilderCollection _defaultBuildInLegendDataPointsPolicyBuilders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInLegendDataPointsPolicyBuilderCollection(new List<ILegendDataPointsPolicyBuilder>(), "Compatible");
            }
            return _instance;
        }
        
        public _BuildInLegendDataPointsPolicyBuilderCollection(List<ILegendDataPointsPolicyBuilder> extractors, string pluginType) : base(extractors, pluginType)
        {
        }
        
        protected override ILegendDataPointsPolicyBuilder _convert(IPlugin plugin)
        {
            // Returns the plugin itself when it implements the builder interface, otherwise null.
            if (!(!(plugin is ILegendDataPointsPolicyBuilder)))
            {
                return (ILegendDataPointsPolicyBuilder)plugin;
            }

            return null;
        }

        public ILegendDataPointsPolicy _dataPointsPolicy(ILegendDataModel legendDataModel, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            foreach (var builder in _objects(pluginOptions, pluginCollection))
            {
                // Each entry wraps its builder in item; a builder returns null for models it does
                // not handle, and the loop then tries the next one.
                var dataPointsPolicy = builder.item._buildDataPointsPolicy(legendDataModel);

                if (!(dataPointsPolicy == null))
                {
                    return dataPointsPolicy;
                }
            }

            // Reached when no builders are yielded or every one declined, so callers always
            // receive a policy.
            return _DefaultLegendDataPointsPolicy._legendDataPointsPolicy;
        }
    }
}
