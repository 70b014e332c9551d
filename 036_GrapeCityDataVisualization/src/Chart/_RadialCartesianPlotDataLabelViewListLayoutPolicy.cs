/*
 * Lays out data labels on radial Cartesian plots. Labels are first ordered by the ascending sweep
 * of their radial bar point views, using the same comparison as the radial bar label renderer.
 * Each label is then laid out in that order, and any label whose point view is hidden is skipped.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCartesianPlotDataLabelViewListLayoutPolicy<TPlotView> : _PlotDataLabelViewListLayoutPolicy<TPlotView>
        where TPlotView : ICartesianPlotView
    {
        public _RadialCartesianPlotDataLabelViewListLayoutPolicy(TPlotView plotView) : base(plotView) { }

        public override void _layoutDataLabelViewList(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            // Every label must be a point data label with a radial bar point view, because the
            // comparison casts both sides; a smaller sweep sorts first.
            labels.sort((a, b) =>
            {
                var labelA = a as IPointDataLabelView;
                var labelB = b as IPointDataLabelView;
                var viewA = labelA._getPointView() as IBarRadialCartesianPointView;
                var viewB = labelB._getPointView() as IBarRadialCartesianPointView;
                return viewA._getSweep() - viewB._getSweep();
            });
            // Labels are laid out one at a time in sorted order, through the override below.
            foreach (var v in labels)
            {
                _layoutDataLabel(render, v, context);
            }
        }

        protected override void _layoutDataLabel(IRender render, IDataLabelView label, IRenderContext context)
        {
            var labelView = label as IPointDataLabelView;
            // Hidden points get no label layout, so the base layout runs only for visible ones.
            if (!labelView._getPointView()._isVisible())
            {
                return;
            }

            base._layoutDataLabel(render, label, context);
        }
    }
}
