using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IDataLabelDefinitionBuilder : IPlugin
    {
        IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IPlotConfigTextOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption);
    }
}
