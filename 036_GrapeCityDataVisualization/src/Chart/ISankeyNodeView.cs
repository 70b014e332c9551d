/*
 * The view of one Sankey node, with hover, selection and conditional formatting behavior. It holds
 * the node's data value, style builder, text and tooltip options and palette color. It reports its
 * weight, index and internal style, links back to its Sankey plot view, and converts itself to an
 * ISankeyNodeModel.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyNodeView : IView,
      IHoverView,
      IAdornerSelectingView,
      ISelectingView,
      ISupportConditionalFormattingRuleView
  {
    DataValueType _value { get; }

    ISankeyNodeStyleBuilder _nodeStyleBuilder { get; }

    IPlotConfigTextOption _textOption { get; }

    IPlotConfigTooltipOption _tooltipOption { get; }

    IColor _paletteColor { get; }

    ISankeyPlotView _getSankeyPlotView();

    double _weight();

    ISankeyNodeModel _toSankeyNodeModel();

    IDataPointStyleOption _internalStyle();

    int _getIndex();
  }
}
