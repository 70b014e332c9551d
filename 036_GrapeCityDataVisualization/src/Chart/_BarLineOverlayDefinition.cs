/*
 * Turns a bar-line overlay option into a view, but only for bar Cartesian plots whose data model
 * is category-based.
 */
namespace GrapeCity.DataVisualization.Chart {
using GrapeCity.DataVisualization.TypeScript;
public class _BarLineOverlayDefinition : _BaseOverlayDefinition<GrapeCity.DataVisualization.Options.IBarLineOverlayOption>, IBarLineOverlayDefinition {
/// <summary>
/// OverPlot is passed to _toNonNullEnum as the display to use when option.display gives none.
/// </summary>
public _BarLineOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IBarLineOverlayOption option) : base(plotDefinition, option, option.display._toNonNullEnum(GrapeCity.DataVisualization.Options.OverlayDisplay.OverPlot)) {
}
public override IOverlayView _buildOverlayView(IPlotView plotView) {
// Any mismatch yields null: a type other than "barLine", a plot that is not a bar Cartesian plot,
// or a non-category data model.
if (this._option.type == "barLine") {
if (plotView is ICartesianPlotView) {
if (plotView is IBarCartesianPlotView) {
IBarCartesianPlotView _plotView = plotView as IBarCartesianPlotView;
if (_plotView._getCartesianPlotDataModel() is ICartesianCategoryPlotDataModel) {
return new _BarLineCartesianOverlayView(_plotView, this);
}
}
}
}
return null;
}
}
}
