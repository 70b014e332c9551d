/*
 * A rectangular Sankey node in x/y space that keeps lists of incoming and outgoing flows and is
 * laid out into a given rectangle.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyXyNodeView : ISankeyNodeView, IRectangleView
  {
    List<ISankeyXyFlowView> _incomes { get; }

    List<ISankeyXyFlowView> _outcomes { get; }

    ISankeyXyPlotView _sankeyPlotView();

    void _layout(IRender render, IRectangle rectangle, IRenderContext context);
  }
}
