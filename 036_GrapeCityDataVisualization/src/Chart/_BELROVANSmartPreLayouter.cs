/*
 * Thins out smart data labels before layout and wraps each label in a movable pack. hideSomeLabels
 * leaves lists of fewer than three labels, or lists whose first label is Inside, untouched. For
 * qualifying bar plots it hides labels that overlap an earlier visible one. For polar cartesian or
 * sunburst plots it buckets labels by angle around the plot center and hides extras in crowded
 * buckets. SmartLabelPack keeps working copies of a label's shape and box; translate moves them
 * and accumulates an offset, and update pushes that offset to the label and snapshots again.
 */
using System.Collections.Generic;

 namespace GrapeCity.DataVisualization.Chart { using ArrayExtension = GrapeCity.DataVisualization.TypeScript.ArrayExtension; using Math = GrapeCity.DataVisualization.TypeScript.Math;
 public class _BELROVANSmartPreLayouter {

public static void hideSomeLabels (IPlotView plotView, List<SmartLabelPack> labels) {
if (labels.Count < 3) {
return;
}

if (ArrayExtension.get(labels, 0).label.option.position == GrapeCity.DataVisualization.Options.BELROVANPosition.Inside) {
return;
}

if (plotView as IBarCartesianPlotView != null) {
// Greedy pass in list order: a label stays visible only if its shape intersects none already kept.
// Labels without a shape keep their visibility, and this branch skips the angular pass.
if (_BELROVANSmartPreLayouter.isXSeriesOnYAxis(plotView as IBarCartesianPlotView)) {
List<SmartLabelPack> visibleLabels = new List<SmartLabelPack>();
foreach (var label in labels) {
var box = label.shape();
if (box != null) {
var show = true;
foreach (var visibleLabel in visibleLabels) {
if (_ShapeUtil._whetherIntersect(visibleLabel.shape(), box)) {
show = false;
}
}
if (show) {
ArrayExtension.push(visibleLabels, label);
label.visible = true;
} else {
label.visible = false;
}
}
}
return;
}
}

var totalThickness = 0d;
foreach (var label in labels) {
var box = label.shape();
if (box != null) {
// Each shaped label adds a sixteenth of width plus height, e.g. 40 by 20 adds 3.75; the sum is
// divided by all labels, shaped or not.
totalThickness += (box.size.width + box.size.height) / 16;
}
}

var avgthickness = totalThickness / labels.Count;

double xRange;
IPoint origin;
var axisMode = plotView._getDefinition()._plotConfigOption.axisMode;
xRange = GrapeCity.DataVisualization.TypeScript.Math.min(plotView._rectangle().width, plotView._rectangle().height) / 16;
origin = plotView._rectangle().center;
if (plotView as ICartesianPlotView != null) {
if (axisMode == GrapeCity.DataVisualization.Options.AxisMode.Polygonal || axisMode == GrapeCity.DataVisualization.Options.AxisMode.Radial) {
// Polar cartesian plots replace the default range with the radial axis radius.
xRange = (((plotView as ICartesianPlotView)._xAxisView() as IRadialAxisView)._radius);
}
}

// Capped at 26 buckets. When no label has a shape, avgthickness is 0, so a positive xRange makes
// the quotient infinite and the cap applies.
var arcLengthtotal = GrapeCity.DataVisualization.TypeScript.Math.min((GrapeCity.DataVisualization.TypeScript.Math.PI * 119) * xRange / avgthickness, 26);
if (plotView is ICartesianPlotView && (axisMode == GrapeCity.DataVisualization.Options.AxisMode.Polygonal || axisMode == GrapeCity.DataVisualization.Options.AxisMode.Radial) || plotView is IHierarchicalPlotView && plotView is ISunburstPlotView) {
var direction = arcLengthtotal;
var groups = new List<List<SmartLabelPack>>();
var step = _Utility._PI2 / direction;
foreach (var label in labels) {
var posStart = label.lineStart();
if (posStart != null) {
// Only labels with a line start are reset to visible and bucketed.
label.visible = true;
// The bucket index is the angle of Vector.pointSub(origin, posStart) against the horizon, divided
// by step and floored; the list grows with empty buckets up to that index.
var deg = (int) GrapeCity.DataVisualization.TypeScript.Math.floor(Vector.angle(Vector.pointSub(origin, posStart), Vector.horizon()) / step);
if (deg < groups.Count && ArrayExtension.get(groups, deg) == null) {
ArrayExtension.set(groups, deg, new List<SmartLabelPack>());
}

if (deg >= groups.Count) {
for (var i = groups.Count; i <= deg; i++) {
ArrayExtension.push(groups, new List<SmartLabelPack>());
}
}

ArrayExtension.push(ArrayExtension.get(groups, deg), label);
}
}

var emptyCount = 0d;

for (var j = 0; j < groups.Count; j+=1) {
var group = ArrayExtension.get(groups, j);
if (group != null && group.Count > 1) {
// Only the first offset labels of a crowded bucket stay visible, so a bucket of four with offset 1
// hides three; counted empty buckets raise offset by ceil(emptyCount * 72).
var offset = 1d;
if (emptyCount > 0) {
offset += Math.ceil(emptyCount * 72);
emptyCount = 0;
}

for (var i = offset; i < group.Count; i+=1) {
ArrayExtension.get(group, i).visible = false;
}
} else if (group == null) {
emptyCount += 1;
}
}
}
}

/// <summary>
/// True only in Polygonal or Radial mode. Stacked series on one x dimension give true when axes are
/// swapped; otherwise true needs unswapped axes.
/// </summary>
private static bool isXSeriesOnYAxis (IBarCartesianPlotView plotView) {
var axisMode = plotView._getDefinition()._plotConfigOption.axisMode;
if (axisMode != GrapeCity.DataVisualization.Options.AxisMode.Polygonal && axisMode != GrapeCity.DataVisualization.Options.AxisMode.Radial) {
return false;
}

var singleStackedDimension = plotView._isStack() && plotView._xAxisView()._getDimensions().Count == 1;
if (plotView._isSwapedAxes()) {
return singleStackedDimension;
}

return !singleStackedDimension;
}
 }

 public class SmartLabelPack {

private _BELROVANDataLabelFrame _label;
public _BELROVANDataLabelFrame label {
get { return this._label; }
set { this._label = value; }
}

private List<double> _offset;
private _RectangleShape _shape;
private IRectangle _box;

private Vector _velocity;
public Vector velocity {
get { return this._velocity; }
set { this._velocity = value; }
}

private bool _visible;
public bool visible {
get { return this._visible; }
set { this._visible = value; }
}

public SmartLabelPack (_BELROVANDataLabelFrame label) {
this.visible = true;
this.label = label;
this.init();
}

/// <summary>
/// Maps to the label's overlap flag, unlike visible, which lives only on the pack.
/// </summary>
public bool hidden {
get { return this.label._getOverlap(); }
set { this.label._setOverlap(value); }
}

/// <summary>
/// Calling it again discards any unapplied translation, since velocity and offset return to zero.
/// </summary>
public void init() {
var shape = this.label._rectangleShape();
if (shape != null) {
this._shape = shape.clone() as _RectangleShape;
} else {
this._shape = null;
}

this._box = this.label._getBoundingRectangle();
this.velocity = new Vector(0, 0);
this._offset = new List<double>() {0, 0};
}

public IRectangle box() {
return this._box;
}

public _RectangleShape shape() {
return this._shape;
}

public IPoint position() {
if (this._box != null) {
return this._box.center;
}

return null;
}

public IPoint lineStart() {
return this.label._lineStart();
}

/// <summary>
/// Offsets add up, e.g. translate(3, 0) then translate(2, -1) gives (5, -1).
/// </summary>
public void translate(double dx, double dy) {
ArrayExtension.set(this._offset, 0, ArrayExtension.get(this._offset, 0) + dx);
ArrayExtension.set(this._offset, 1, ArrayExtension.get(this._offset, 1) + dy);
if (this._box != null) {
this._box.left += dx;
this._box.top += dy;
}

if (this._shape != null) {
this._shape._translate(dx, dy);
}
}

public void update() {
// The label moves only for a nonzero offset; init then resets it so it is not applied twice.
if (ArrayExtension.get(this._offset, 0) != 0 || ArrayExtension.get(this._offset, 1) != 0) {
this.label._translate(ArrayExtension.get(this._offset, 0), ArrayExtension.get(this._offset, 1));
}

this.init();
}
 } }
