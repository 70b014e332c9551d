/*
 * A point color builder that can also create a gradient color from a flow's source and target
 * colors.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyFlowPointColorBuilder : IPointColorBuilder
  {
    IColor _createFlowGradientColor(IColor sourceColor, IColor targetColor);
  }
}
