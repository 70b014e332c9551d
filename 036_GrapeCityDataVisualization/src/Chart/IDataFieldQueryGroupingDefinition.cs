using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IDataFieldQueryGroupingDefinition : IQueryGroupingDefinition
    {
        DateMode? _dateMode { get; }
        IDataFieldDefinition _groupingFieldDefinition { get; }
    }
}
