/*
 * Holds the same three parts as ISankeyEncodingsDefinition (the category encoding and the detail
 * and value encoding lists), but each part has a setter.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyEncodingsDefinitionContext : IEncodingsDefinitionContext
    {
        ISankeyCategoryEncodingDefinition _sankeyCategoryEncodingDefinition { get; set; }

        List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }

        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
    }
}
