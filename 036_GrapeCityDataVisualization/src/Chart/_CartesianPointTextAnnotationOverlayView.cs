/*
 * Attaches text annotations to data points, with optional grouping by the option's groupName. When
 * a point already carries a text item view with the same group name, the new item is a grouped
 * view that wraps the existing one; otherwise a plain text item view is created that carries the
 * group name. Layout runs only the text item views, between one beginTransform call and one
 * restoreTransform call.
 */
namespace GrapeCity.DataVisualization.Chart {
using GrapeCity.DataVisualization.TypeScript;
public class _CartesianPointTextAnnotationOverlayView : _CartesianPointAnnotationOverlayView {
public _CartesianPointTextAnnotationOverlayView(ICartesianPlotView ownerView, ITextAnnotationOverlayDefinition definition) : base(ownerView, definition) {
}
public ITextAnnotationOverlayDefinition _textAnnotationOverlayDefinition() {
return this._definition as ITextAnnotationOverlayDefinition;
}
protected override IXyCoordinateValueCartesianAnnotationOverlayItemView _createOverlayItemView(ICartesianPointView pointView, ICartesianOverlayGroupView overlayGroupView) {
IXyCoordinateValueCartesianAnnotationOverlayItemView result = this._createTextItemView(this, overlayGroupView, pointView);
if (result != null) {
result._bindPointView(pointView);
}
return result;
}
/// <summary>
/// Scans the point's overlay item views in order and returns the first text view whose group name
/// matches; null when none matches.
/// </summary>
private ITextXyCoordinateValueCartesianAnnotationOverlayItemView _findTextItemView(ICartesianPointView pointView, string groupName) {
foreach (var item in pointView._overlayItemViews()) {
if (item is _TextXyCoordinatePointAnnotationOverlayItemView) {
if ((item as _TextXyCoordinatePointAnnotationOverlayItemView)._groupName() == groupName) {
return item as _TextXyCoordinatePointAnnotationOverlayItemView;
}
}
}
return null;
}
private IXyCoordinateValueCartesianAnnotationOverlayItemView _createTextItemView(_CartesianPointTextAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ICartesianPointView pointView) {
// If the point or the overlay view is null, null is returned and nothing is bound.
if (pointView != null) {
if (overlayView != null) {
string groupName = overlayView._textAnnotationOverlayDefinition()._textGroupOverlayOption().groupName;
// A null groupName skips the search, so an ungrouped view is created that carries a null group
// name.
if (groupName != null) {
var item = this._findTextItemView(pointView, groupName);
if (item != null) {
return new _GroupedTextXyPointCartesianAnnotationOverlayItemView(overlayView, overlayGroupView, pointView, item);
}
}
return new _TextXyPointAnnotationOverlayItemView(overlayView, overlayGroupView, pointView, groupName);
}
}
return null;
}
protected override void _layoutContent(IRender render, IRenderContext context) {
// beginTransform and restoreTransform must stay paired around the item layouts; items that are not
// text views are skipped.
render.beginTransform();
foreach (var item in this._getAnnotationOverlayItemViews()) {
if (item is _TextXyCoordinatePointAnnotationOverlayItemView) {
(item as _TextXyCoordinatePointAnnotationOverlayItemView)._layout(render, context);
}
}
render.restoreTransform();
}
}
}
