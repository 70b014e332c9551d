/*
 * Donut layout for bar data points that leaves each donut unchanged through the base layout.
 * buildViewLayout offers this object only to a bar plot view on Cartesian axes whose axis mode,
 * cast to int, equals cy.a(1) or cy.a(3); every other owner gets null. queryInterface answers one
 * extra name and passes the rest to the base.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _DefaultBarDonutDataPointViewLayout : _BaseBarDonutDataPointViewLayout, IViewLayoutBuilder, IQueryInterface
    {
        public IQueryInterface buildViewLayout(IViewModel owner)
        {
            IPlotView plotView = _PlotViewModelUtility._toPlotView(owner);
            if (plotView != null && plotView is IBarCartesianPlotView) {
                GrapeCity.DataVisualization.Options.AxisMode axisMode = (plotView as IBarCartesianPlotView)._getCartesianPlotDefinition()._getAxisMode();
                if ((int)axisMode == cy.a(1) || (int)axisMode == cy.a(3)) {
                    return this;
                }
            }
            return null;
        }
        public override IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 63211)) {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
