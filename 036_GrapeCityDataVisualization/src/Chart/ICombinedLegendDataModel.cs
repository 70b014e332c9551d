using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICombinedLegendDataModel : IItemizedLegendDataModel
    {
        List<ILegendDataModel> _legends { get; }
    }
}
