/*
 * Places rectangle, ellipse, image or path annotations on the individual data points selected by
 * the option's pointPath. Building creates one item view per resolved Cartesian point and binds
 * each one to its point and to the overlay group whose Cartesian group view matches that point's
 * series. The created views are not kept here. Instead, _getAnnotationOverlayItemViews rebuilds
 * the list on each call by collecting, from every point's _overlayItemViews(), the entries whose
 * overlay view is this one.
 */
namespace GrapeCity.DataVisualization.Chart {
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
public class _CartesianPointAnnotationOverlayView : _CartesianAnnotationOverlayView<ICartesianPlotView>, IBoxBounded, IQueryInterface {
public _CartesianPointAnnotationOverlayView(ICartesianPlotView ownerView, IAnnotationOverlayDefinition definition) : base(ownerView, definition) {
}
protected virtual IXyCoordinateValueCartesianAnnotationOverlayItemView _createOverlayItemView(ICartesianPointView pointView, ICartesianOverlayGroupView overlayGroupView) {
IXyCoordinateValueCartesianAnnotationOverlayItemView result = this._createItemViewByType(this, overlayGroupView, pointView);
if (result != null) {
result._bindPointView(pointView);
}
return result;
}
/// <summary>
/// Four annotation types are mapped; any other type gives null, and no binding happens.
/// </summary>
private IXyCoordinateValueCartesianAnnotationOverlayItemView _createItemViewByType(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ICartesianPointView pointView) {
string result = overlayView._type();
if (result == _AnnotationType.RECTANGLE) {
return new _CartesianPointRectangleAnnotationOverlayItemView(overlayView, overlayGroupView, pointView);
}
if (result == _AnnotationType.ELLIPSE) {
return new _CartesianPointEllipseAnnotationOverlayItemView(overlayView, overlayGroupView, pointView);
}
if (result == _AnnotationType.IMAGE) {
return new _CartesianPointImageAnnotationOverlayItemView(overlayView, overlayGroupView, pointView);
}
if (result == _AnnotationType.PATH) {
return new _CartesianPointPathAnnotationOverlayItemView(overlayView, overlayGroupView, pointView);
}
return null;
}
public override void _buildOverlayItemViews() {
base._buildOverlayItemViews();
foreach (var item in this._pointViews()) {
if (item is ICartesianPointView _item) {
var overlayGroupView = this._findOverlayGroupView(_item);
// The returned view is discarded, so the item list comes only from the points' own overlay item
// views. overlayGroupView may be null here.
this._createOverlayItemView(_item, overlayGroupView);
}
}
}
private ICartesianOverlayGroupView _findOverlayGroupView(ICartesianPointView pointView) {
foreach (var item in this._getGroupViews()) {
// Matches by reference identity of Cartesian group views, not by equality. Null is returned when
// no group view matches.
if (object.ReferenceEquals(item._getCartesianGroupView(), pointView._getCartesianSeriesView()._getCartesianGroupView())) {
return item;
}
}
return null;
}
protected IXyCoordinateValueCartesianAnnotationOverlayItemView _isChild(IOverlayItemView overlayItemView) {
// Null is returned both for items owned by another overlay and for owned items that are not
// _XyCoordinateValueCartesianAnnotationOverlayItemView, because of the as cast.
if (object.ReferenceEquals(overlayItemView._getOverlayView(), this)) {
return overlayItemView as _XyCoordinateValueCartesianAnnotationOverlayItemView;
}
return null;
}
public override List<IAnnotationOverlayItemView> _getAnnotationOverlayItemViews() {
{
var result = new List<IAnnotationOverlayItemView>();
foreach (var item in this._pointViews()) {
if (item is ICartesianPointView _item) {
foreach (var overlayItemView in _item._overlayItemViews()) {
var child = this._isChild(overlayItemView);
if (child != null) {
result.push(child);
}
}
}
}
return result;
}
}
protected List<IPointView> _pointViews() {
List<IPointView> result = AnnotationLib._parsePointPath(this._ownerView, this._definition._getAnnotationOverlayOption().pointPath);
// An unresolved pointPath becomes an empty list, so callers can loop without null checks.
if (!!(result == null)) {
result = new List<IPointView>();
}
return result;
}
}
}
