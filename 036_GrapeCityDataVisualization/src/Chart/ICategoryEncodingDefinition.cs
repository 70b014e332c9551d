using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICategoryEncodingDefinition : IEncodingDefinition
    {
        ISortDefinition _dataSliceSortDefinition { get; }
        bool _excludeNulls { get; }
        ISortDefinition _sortDefinition { get; }
    }
}
