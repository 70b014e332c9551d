/*
 * The view of a whole Sankey plot. It keeps a list of visual views and gives access to its Sankey
 * definition. It can visit its node views or its flow views with a callback, passing along a
 * caller-supplied context object.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyPlotView : IPlotView, IIdentityView
  {
    List<IView> _visualViews { get; }

    ISankeyPlotDefinition _getSankeyPlotDefinition();

    void _traverseNodeView<TContext>(ITraverseViewCallBack<ISankeyNodeView, TContext> callback, TContext context) where TContext: ITraverseContext;

    void _traverseFlowView<TContext>(ITraverseViewCallBack<ISankeyFlowView, TContext> callback, TContext context) where TContext : ITraverseContext;
  }
}
