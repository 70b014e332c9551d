using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICoordinateSystemDefinition
    {
        List<IAxisDefinition> _axisDefinitions { get; }
        IConfigOption _dvConfigOption { get; }
        string _getType();
        HAlign? _hAlign { get; }
        IPlotAreaOption _plotAreaOption { get; }
        List<IPlotDefinition> _plotDefinitions { get; }
        PluginCollection _pluginCollection { get; }
        VAlign? _vAlign { get; }
        ICoordinateSystemViewBuilder _viewBuilder { get; }
    }
}
