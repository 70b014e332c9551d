using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The model of a cartesian plot: its series.
    /// </summary>
    public interface ICartesianPlotModel : IPlotModel, IViewModel, IModel, IQueryInterface
    {
        List<ICartesianSeriesModel> seriesList { get; }
    }
}
