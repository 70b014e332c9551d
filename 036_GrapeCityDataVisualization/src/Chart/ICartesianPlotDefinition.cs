using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPlotDefinition : IPlotDefinition
    {
        List<ISingleDataFieldDetailEncodingDefinition> _detailDefinitions();
        ICartesianEncodingsDefinition _encodingsDefinition { get; }
        Options.AxisMode _getAxisMode();
        bool _isStack();
        IValueEncodingDefinition[] _valueDefinitions();
        IComparer<IView> _visualViewOrderComparer { get; }
    }
}
