/*
 * Builds line-shaped annotations on a Cartesian plot, either plain lines or gauge needles, from a
 * start and an end coordinate given in the line overlay option. When the overlay view builds its
 * item view, it parses the option's start and end once and stores them in the item view as
 * fallback values. When the endpoints are read later, values returned by _innerProperty for
 * "start" and "end" win whenever they parse. Item views report their endpoints as x and y lists,
 * hide themselves when both endpoints fall outside the same axis range, and expose
 * ILineCoordinateValues only under indirect binding with both endpoints known.
 */
namespace GrapeCity.DataVisualization.Chart {
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
public class _CartesianLineCoordinateAnnotationOverlayView : _CartesianAnnotationOverlayView<ICartesianPlotView> {
public _CartesianLineCoordinateAnnotationOverlayView(ICartesianPlotView ownerView, ILineAnnotationDefinition definition) : base(ownerView, definition) {
}
public ILineAnnotationDefinition _lineAnnotationOverlayDefinition() {
return this._definition as ILineAnnotationDefinition;
}
/// <summary>
/// Each endpoint string passes through the item's _parseExcelExpression before _setStart or _setEnd
/// parses it into a coordinate. Unsupported annotation types give null, and that null is returned
/// unchanged.
/// </summary>
protected ICartesianAnnotationOverlayItemView _createOverlayItemView(ICartesianOverlayGroupView overlayGroupView) {
var result = this._createItemViewByType(this, overlayGroupView);
if (result != null) {
result._setStart(result._parseExcelExpression(this._lineAnnotationOverlayDefinition()._getLineOverlayOption().start));
result._setEnd(result._parseExcelExpression(this._lineAnnotationOverlayDefinition()._getLineOverlayOption().end));
}
return result;
}
/// <summary>
/// Only LINE and GAUGE have an item view class here; every other annotation type yields null.
/// </summary>
private _CartesianLineCoordinateAnnotationOverlayItemView _createItemViewByType(_CartesianLineCoordinateAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) {
var result = overlayView._type();
if (result == _AnnotationType.LINE) {
return new _CartesianLineCoordinateLineAnnotationOverlayItemView(overlayView, overlayGroupView);
}
if (result == _AnnotationType.GAUGE) {
return new _CartesianLineCoordinateGaugeAnnotationOverlayItemView(overlayView, overlayGroupView);
}
return null;
}
public override void _buildOverlayItemViews() {
base._buildOverlayItemViews();
// Both paths through the loop end in break, so only the first group view is used and at most one
// item view is built per overlay. None is built when there are no group views or when either start
// or end is null in the option.
foreach (var item in this._getGroupViews()) {
if (this._lineAnnotationOverlayDefinition()._getLineOverlayOption().start == null || this._lineAnnotationOverlayDefinition()._getLineOverlayOption().end == null) {
break;
}
var overlayItemView = this._createOverlayItemView(item);
this._getAnnotationOverlayItemViews().push(overlayItemView);
break;
}
}
}
public abstract class _CartesianLineCoordinateAnnotationOverlayItemView : _CartesianAnnotationOverlayItemView, ILineCoordinateValues, ILineOverlayItemModel {
/// <summary>
/// l and m hold the start and end parsed by _setStart and _setEnd; they are used only when the
/// inner property gives no parsable value.
/// </summary>
private ICoordinateValue l;
private ICoordinateValue m;
public _CartesianLineCoordinateAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView) {
AttachmentAgentManager attachmentAgentManager = this._getAttachmentAgentManager();
this._bindAttachmentManager(attachmentAgentManager, "line_attachment");
}
protected override string _createIdentityContent() {
// The identity depends on how many item views the owner holds when it is computed. For example, an
// owner id of "p" with 2 existing items hashes the text
// "_CartesianLineCoordinateAnnotationOverlayItemView_p2".
return ("_CartesianLineCoordinateAnnotationOverlayItemView_" + this._ownerView._id() + this._ownerView._getAnnotationOverlayItemViews().Count.ToString()).hashCode();
}
public void _setStart(string value) {
// A string that does not parse leaves the previously stored start in place instead of clearing it;
// _setEnd behaves the same way.
ICoordinateValue cv = AnnotationLib._parseCoordinateValue(value);
if (cv != null) {
this.l = cv;
}
}
public void _setEnd(string value) {
ICoordinateValue cv = AnnotationLib._parseCoordinateValue(value);
if (cv != null) {
this.m = cv;
}
}
public ICoordinateValue _start() {
// Re-read and re-parsed on every call, so a later change to the "start" property is seen at once;
// if it is null or fails to parse, the stored fallback l is returned.
object start = this._innerProperty("start");
if (start != null) {
ICoordinateValue cv = AnnotationLib._parseCoordinateValue(_AnyTypeUtility._toStringOrNull(start));
if (cv != null) {
return cv;
}
}
return this.l;
}
public ICoordinateValue _end() {
object end = this._innerProperty("end");
if (end != null) {
ICoordinateValue cv = AnnotationLib._parseCoordinateValue(_AnyTypeUtility._toStringOrNull(end));
if (cv != null) {
return cv;
}
}
return this.m;
}
/// <summary>
/// Text form of the effective start, or null when no start is known; end below works the same way.
/// </summary>
public string start {
get {
ICoordinateValue s = this._start();
if (s != null) {
return s._toString();
}
return null;
}
}
public string end {
get {
ICoordinateValue e = this._end();
if (e != null) {
return e._toString();
}
return null;
}
}
public AttachmentAgentManager _getAttachmentAgentManager() {
// Builds a new manager on every call, with an agent tied to this item's overlay group's Cartesian
// group view.
return new AttachmentAgentManager(new _CartesianCoordinateLineAttachmentAgent(this._overlayGroupView._getCartesianGroupView()));
}
/// <summary>
/// Returns the list [start.x, end.x], or null when either endpoint is missing; _ys does the same
/// with y.
/// </summary>
public override List<double> _xs() {
if (this._start() != null && this._end() != null) {
return new List<double>() {this._start().x, this._end().x};
}
return null;
}
public override List<double> _ys() {
if (this._start() != null && this._end() != null) {
return new List<double>() {this._start().y, this._end().y};
}
return null;
}
public override bool _isVisible() {
ICoordinateValue start = this._start();
ICoordinateValue end = this._end();
if (start == null || end == null) {
return false;
}
// A line is hidden only when both endpoints lie outside the same axis. For example, if start.x is
// outside and end.x is inside, the x test passes and the y test still runs.
if (this._isValueOutOfXAxisRange(start.x) && this._isValueOutOfXAxisRange(end.x)) {
return false;
}
if (this._isValueOutOfYAxisRange(start.y) && this._isValueOutOfYAxisRange(end.y)) {
return false;
}
return base._isVisible();
}
public override IQueryInterface queryInterface(string name) {
if (name == ILineCoordinateValuesQIName) {
// The item answers as its own ILineCoordinateValues only under INDIRECT binding with both
// endpoints known; every other case goes to the base class.
if (this.bindStateType == _AttachmentType.INDIRECT) {
if (this._start() != null && this._end() != null) {
return this;
}
}
}
return base.queryInterface(name);
}
}
public class _CartesianLineCoordinateGaugeAnnotationOverlayItemView : _CartesianLineCoordinateAnnotationOverlayItemView, INeedleOverlayItemModel {
public _CartesianLineCoordinateGaugeAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView) {
}
protected override IAnnotation _createAnnotation() {
var result = new _LineGaugeAnnotation(null, null);
// The option is cast with as, so width and endOffset are read from whatever the owner's annotation
// option is as an INeedleOverlayOption.
var option = this._ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as GrapeCity.DataVisualization.Options.INeedleOverlayOption;
result.width = option.width;
result.endOffset = option.endOffset;
return result;
}
}
public class _CartesianLineCoordinateLineAnnotationOverlayItemView : _CartesianLineCoordinateAnnotationOverlayItemView {
public _CartesianLineCoordinateLineAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView) {
}
protected override IAnnotation _createAnnotation() {
return new _LineAnnotation();
}
}
public class _NeedleCartesianLineCoordinateAnnotationOverlayView : _CartesianLineCoordinateAnnotationOverlayView {
public _NeedleCartesianLineCoordinateAnnotationOverlayView(ICartesianPlotView ownerView, _NeedleAnnotationOverlayDefinition definition) : base(ownerView, definition) {
}
public _NeedleAnnotationOverlayDefinition _meedleAnnotationOverlayDefinition() {
return this._definition as _NeedleAnnotationOverlayDefinition;
}
}
}
