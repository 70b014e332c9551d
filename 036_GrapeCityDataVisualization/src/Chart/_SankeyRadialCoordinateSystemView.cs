/*
 * Polar coordinate system view for radial Sankey charts; its only addition is a lookup of the
 * Sankey plot view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialCoordinateSystemView<TDefinition> : _PolarCoordinateSystemView<TDefinition>,ISankeyRadialCoordinateSystemView where TDefinition : ISankeyRadialCoordinateSystemDefinition
    {
        public _SankeyRadialCoordinateSystemView(ILayoutView ownerView, TDefinition coordinateSystemDefinition)
            : base(ownerView, coordinateSystemDefinition)
        {
        }

        public ISankeyRadialPlotView _getSankeyPlotView()
        {
            // Takes the first plot view and casts it with "as", so a plot view of another type
            // yields null rather than throwing.
            return GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<IPlotView>(this._getPlotViews(), 0) as ISankeyRadialPlotView;
        }
    }
}
