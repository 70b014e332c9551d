/*
 * Rectangle layout for bar data points that leaves each rectangle unchanged. buildViewLayout
 * returns this object only when the owner resolves to a bar plot view that reports a rectangle
 * bar; the is check also rejects a null view. queryInterface answers one extra name and passes the
 * rest to the base.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _DefaultBarRectangleDataPointViewLayout : _BaseBarRectangleDataPointViewLayout, IViewLayoutBuilder, IQueryInterface
    {
        public IQueryInterface buildViewLayout(IViewModel owner)
        {
            IPlotView plotView = _PlotViewModelUtility._toPlotView(owner);
            if (plotView is IBarCartesianPlotView && (plotView as IBarCartesianPlotView)._isRectangleBar()) {
                return this;
            }
            return null;
        }
        public override IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 63121)) {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
