using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianEncodingsDefinition : IEncodingsDefinition
    {
        List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; }
        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; }
        ICartesianCategoryEncodingDefinition _getCartesianCategoryEncodingDefinition();
    }
}
