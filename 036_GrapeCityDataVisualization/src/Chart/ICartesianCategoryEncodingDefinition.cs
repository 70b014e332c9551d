using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianCategoryEncodingDefinition : IHierarchicalCategoryEncodingDefinition
    {
        ISortDefinition _dataSliceSortDefinition { get; }
        DateMode? _dateMode { get; }
        bool _excludeNulls { get; }
        ISortDefinition _sortDefinition { get; }
    }
}
