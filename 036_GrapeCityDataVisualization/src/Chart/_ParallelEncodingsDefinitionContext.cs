/*
 * Collects the parallel-specific encodings while the parallel builder runs, next to the shared
 * slots of the base context.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelEncodingsDefinitionContext : _EncodingsDefinitionContext, IParallelEncodingsDefinitionContext
    {
        public List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }
        public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
        public IParallelCategoryEncodingDefinition _categoryEncodingDefinition { get; set; }

        public _ParallelEncodingsDefinitionContext()
        {
            // Both lists start empty rather than null, so the definition constructor gets lists
            // even if no build step replaced them. The category slot stays null until it is set.
            _detailEncodingDefinitions = new List<IDetailEncodingDefinition>();
            _valueEncodingDefinitions = new List<IValueEncodingDefinition>();
        }
    }
}
