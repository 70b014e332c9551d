using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public interface IExponentialMovingAverageTrendlineOverlayOption : ITrendlineOverlayOption, IOverlayOption, IOption
    {
    }
}
