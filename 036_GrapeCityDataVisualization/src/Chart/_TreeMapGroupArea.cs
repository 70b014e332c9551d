using GrapeCity.DataVisualization.Infrastructure;
using GrapeCity.DataVisualization.Common;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart.COM;

namespace GrapeCity.DataVisualization.Chart
{
    class _TreeMapGroupArea
    {
        public IRectangle _areaSize { get; set; }

        public string _groupKey { get; set; }
    }
}
