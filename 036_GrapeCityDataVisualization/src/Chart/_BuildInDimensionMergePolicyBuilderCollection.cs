/*
 * Holds the shared set of dimension merge policy builders and picks a policy for a list of
 * dimensions. The single instance is created lazily with an empty builder list under the
 * "DimensionMerge" plugin type. _convert narrows plugins to builders, and _dimensionMergePolicy
 * asks each builder from the base _objects enumeration for a policy in turn.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInDimensionMergePolicyBuilderCollection : _BuildInObjectCollection<IDimensionMergePolicyBuilder>
    {
        private static _BuildInDimensionMergePolicyBuilderCollection _BuildInDimensionMergePolicyBuilders;

        public const string _pluginType = "DimensionMerge";

        /// <summary>
        /// Synchronized puts the null check and the creation under one lock, so concurrent first
        /// calls share one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInDimensionMergePolicyBuilderCollection _defaultBuildInDimensionMergePolicyBuilders()
        {
            if (_BuildInDimensionMergePolicyBuilders == null)
            {
                _BuildInDimensionMergePolicyBuilders = new _BuildInDimensionMergePolicyBuilderCollection(
                    new List<IDimensionMergePolicyBuilder>(),
                    _pluginType
                );
            }

            return _BuildInDimensionMergePolicyBuilders;
        }

        public _BuildInDimensionMergePolicyBuilderCollection(List<IDimensionMergePolicyBuilder> objects, string type) : base(objects, type)
        {
        }

        protected override IDimensionMergePolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IDimensionMergePolicyBuilder)
                return plugin as IDimensionMergePolicyBuilder;

            return null;
        }

        /// <summary>
        /// Returns the first policy that a builder produces and that accepts the dimensions through
        /// _canMerge. A null policy or a refusal moves on to the next builder, and null comes back
        /// when none fits.
        /// </summary>
        public IDimensionMergePolicy _dimensionMergePolicy(List<IDimension> dimensions, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach(var info in this._objects(options,pluginCollection))
            {
                var policy = info.item._build(dimensions);
                
                if(policy!=null && policy._canMerge(dimensions))
                {
                    return policy;
                }
            }

            return null;
        }
    }
}
