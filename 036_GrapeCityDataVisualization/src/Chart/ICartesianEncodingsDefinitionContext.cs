using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianEncodingsDefinitionContext : IEncodingsDefinitionContext
    {
        ICartesianCategoryEncodingDefinition _categoryEncodingDefinition { get; set; }
        List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }
        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
    }
}
