/*
 * The view of one Sankey flow. It combines hover, selection, identity, conditional formatting,
 * legend and animation behavior with a settable color and an index. It links back to its Sankey
 * plot view and to the node views at its source and target, reports a nullable weight and a plain
 * weight for display, and converts itself to an ISankeyFlowModel.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyFlowView : IPointView,
      IHoverView,
      IAdornerSelectingView,
      ISelectingView,
      IIdentityView,
      ISupportConditionalFormattingRuleView,
      ISupportLegendColorView,
      ISupportLegendShapeView,
      ISupportLegendSizeView,
      ISupportLegendLightnessView,
      ISupportLegendBackgroundColorView,
      IAnimationView
  {
    double? _weight { get; }

    ISankeyPlotView _getSankeyPlotView();

    ISankeyNodeView _getSourceNodeView();

    ISankeyNodeView _getTargetNodeView();

    ISankeyFlowModel _toSankeyFlowModel();

    IColor _color { get; set; }

    int _getIndex();

    double _getShowWeight();
  }
}
