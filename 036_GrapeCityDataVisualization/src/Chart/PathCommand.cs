namespace GrapeCity.DataVisualization.Chart
{
}
