/*
 * An overlap-aware label for a Sankey node that holds its text and lays itself out.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyNodeLabelView : IOverlapLabelView
  {
    string _text { get; }

    void _layout(IRender render, IRenderContext context);
  }
}
