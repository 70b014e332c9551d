using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Chart.Collection;
using GrapeCity.DataVisualization.Chart.PlotElements;
using GrapeCity.DataVisualization.Common;
using GrapeCity.DataVisualization.Core;
using GrapeCity.DataVisualization.Data;
using GrapeCity.DataVisualization.Drawing;
using GrapeCity.DataVisualization.Interfaces;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
}
