/*
 * Holds the built-in aggregator builders as one shared collection and resolves an aggregator from
 * them. The shared instance is created on first use, holding only the default aggregator builder
 * under the type "gc_aggregator". _getAggregator walks the objects the base collection yields for
 * a plugin collection. It returns the first non-null aggregator that one of those builders
 * produces.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 */
    public class _BuildInAggregatorBuilderCollections : _BuildInObjectCollection<IAggregatorBuilder>
    {
        /// <summary>
        /// Shared instance, created on the first request and reused after that.
        /// </summary>
        static _BuildInAggregatorBuilderCollections __default;
        /// <summary>
        /// Synchronized makes concurrent first calls wait on each other, so only one instance is
        /// ever created and stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInAggregatorBuilderCollections _defaultBuildInAggregatorBuilders()
        {
            if ((__default == null))
            {
                __default = new _BuildInAggregatorBuilderCollections(new List<IAggregatorBuilder>() { _DefaultAggregatorBuilder._defaultAggregatorBuilder }, "gc_aggregator");
            }
            return __default;
        }
        public const string _pluginType = "Aggregator";
        public _BuildInAggregatorBuilderCollections(List<IAggregatorBuilder> objects, string type) : base(objects, type)
        {
        }
        protected override IAggregatorBuilder _convert(IPlugin plugin)
        {
            // A plugin that is not an aggregator builder maps to null.
            return ((plugin is IAggregatorBuilder)) ? (plugin as IAggregatorBuilder) : null;
        }
        public IAggregator _getAggregator(PluginCollection pluginCollection = null)
        {
            foreach (var objectInfo in this._objects(null, pluginCollection))
            {
                // The first builder that returns an aggregator wins, and later builders are not
                // asked; null comes back if none does, including when nothing is yielded.
                var aggregator = objectInfo.item._buildAggregator();
                if ((aggregator != null))
                {
                    return aggregator;
                }
            }
            return null;
        }
    }
    #endregion
}
