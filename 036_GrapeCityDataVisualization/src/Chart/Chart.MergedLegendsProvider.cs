using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Chart.Collection;
using GrapeCity.DataVisualization.Common;
using GrapeCity.DataVisualization.Core;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
}
