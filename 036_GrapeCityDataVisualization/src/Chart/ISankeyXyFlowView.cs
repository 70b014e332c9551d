/*
 * A Sankey flow laid out in x/y space that links x/y source and target node views. Its start
 * point, end point and curve width each have a getter and a setter, and it links back to its plot
 * view.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyXyFlowView : ISankeyFlowView, IPointView
  {
    ISankeyXyNodeView _source { get; }

    ISankeyXyNodeView _target { get; }

    IPoint _getStart();

    void _setStart(IPoint value);

    IPoint _getEnd();

    void _setEnd(IPoint value);

    double _getCurveWidth();

    void _setCurveWidth(double value);

    ISankeyXyPlotView _sankeyPlotView();
  }
}
