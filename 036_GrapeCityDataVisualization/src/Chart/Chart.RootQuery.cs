using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Chart.Collection;
using GrapeCity.DataVisualization.Chart.Layout;
using GrapeCity.DataVisualization.Common;
using GrapeCity.DataVisualization.Data;
using GrapeCity.DataVisualization.Messages;
using GrapeCity.DataVisualization.Options;

using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
}
