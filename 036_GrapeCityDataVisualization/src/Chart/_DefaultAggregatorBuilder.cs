/*
 * Supplies the shared default aggregator through the builder interface and answers interface
 * queries for its own name.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public class _DefaultAggregatorBuilder : IAggregatorBuilder, IQueryInterface
    { 
        public IAggregator _buildAggregator()
        {
            return _DefaultAggregator._defaultAggregator;
        }
        public IQueryInterface queryInterface(string name)
        {
            // Any name other than "gc_aggregatorBuilder" yields null.
            return (name == "gc_aggregatorBuilder") ? this : null;
        }
        /// <summary>
        /// Shared instance, and the only initial entry of the built-in builder collection.
        /// </summary>
        public static readonly _DefaultAggregatorBuilder _defaultAggregatorBuilder = new _DefaultAggregatorBuilder();
    }
    #endregion
}
