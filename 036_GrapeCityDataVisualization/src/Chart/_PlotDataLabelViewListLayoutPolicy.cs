/*
 * Default policy that lays out a plot's data labels one by one, in list order, each through
 * _layoutDataLabel, which subclasses can override. The default casts each label to
 * IPointDataLabelView and lays it out with a null rectangle.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotDataLabelViewListLayoutPolicy<TPlotView> : IPlotDataLabelViewListLayoutPolicy
      where TPlotView : IPlotView
    {
        protected readonly TPlotView _plotView;

        public _PlotDataLabelViewListLayoutPolicy(TPlotView plotView)
        {
            _plotView = plotView;
        }

        public virtual void _layoutDataLabelViewList(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            foreach (var label in labels)
            {
                _layoutDataLabel(render, label, context);
            }
        }

        protected virtual void _layoutDataLabel(IRender render, IDataLabelView label, IRenderContext context)
        {
            (label as IPointDataLabelView)._layout(render, null, context);
        }
    }
}
