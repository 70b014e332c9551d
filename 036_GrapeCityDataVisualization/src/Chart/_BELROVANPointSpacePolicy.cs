/*
 * Applies a fixed gap between chart points. Tree-map rectangles shrink by half the gap on each
 * side that does not touch their parent. Donut and pie segments are drawn as if each straight edge
 * were pushed inward by half the gap. The donut math rests on one distance, d = space / 2 /
 * sin(sweep / 2), the point along the segment's bisector where the two offset edges meet, and
 * _computeInnerAngle turns d into the angle trimmed at a given radius. The donut path builders
 * return null for a zero gap, and _buildDonutSegment uses that null to fall back to the other
 * builders.
 */
using static GrapeCity.DataVisualization.TypeScript.Global;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart{
public partial class _BELROVANPointSpacePolicy : IPointSpacePolicy{
/// <summary>
/// Gap width read once from the plugin option. It is 0 when no option is given, which turns the
/// donut methods into pass-throughs or null returns.
/// </summary>
private readonly double _space;
public _BELROVANPointSpacePolicy(GrapeCity.DataVisualization.Options.IPointSpacePolicyPluginArgumentsOption option){if(option != null){this._space = option.space;}else {this._space = 0;}}
public double _getSpace(){return this._space;}
/// <summary>
/// Returns the rectangle unchanged when there is no parent. Otherwise it works on a clone and
/// leaves the input rect untouched.
/// </summary>
public IRectangle _calcTreeMapPointLayoutRectangleWithSpace(IRectangle rect,IRectangle parentRect){
if(parentRect != null){
var _rect = rect.clone();
var half = this._space / 2;
var parentRectLeft = parentRect.left;
var parentRectTop = parentRect.top;
var parentRectRight = parentRect.right;
var parentRectBottom = parentRect.bottom;
// Only edges that do not lie on the parent's edge (within EPSILON) move, so siblings each give up
// half the gap while the outer border stays flush. Example: space 4 and a child left of 50 inside
// a parent left of 0 gives left 52 and a width 2 smaller.
if(!this._eq(rect.left,parentRectLeft,EPSILON)){_rect.width -= half;_rect.left += half;}
if(!this._eq(_rect.top,parentRectTop,EPSILON)){_rect.height -= half;_rect.top += half;}
if(!this._eq(_rect.right,parentRectRight,EPSILON)){_rect.width -= half;}
if(!this._eq(_rect.bottom,parentRectBottom,EPSILON)){_rect.height -= half;}
return _rect;
}else {return rect;}
}
/// <summary>
/// Returns null when the gap is 0, leaving the caller to draw the segment another way. A border
/// radius counts as set unless both its horizontal and vertical parts are empty.
/// </summary>
public IPath _buildDonutSegmentWithSpace(double cx,double cy,double radius,double innerRadius,double startAngle,double sweep,GrapeCity.DataVisualization.Options.IBorderRadiusOption borderRadius){if(this._space == 0){return null;}if(borderRadius != null){if(!(_BorderRadiusExtension._isValueEmpty(borderRadius.horizontalRadius) && _BorderRadiusExtension._isValueEmpty(borderRadius.verticalRadius))){return this._buildDonutSegmentWithRoundWithSpace(cx,cy,radius,innerRadius,startAngle,sweep,borderRadius);}}return this._buildDonutSegmentWithoutBorderRadiusWithSpace(cx,cy,radius,innerRadius,startAngle,sweep);}
/// <summary>
/// Each ring goes through the _buildDonutSegment fallback chain. Their path expressions are joined,
/// so both rings end up as subpaths of one path.
/// </summary>
public IPath _buildDonutSegmentRingWithSpace(double cx,double cy,double insideRadius,double insideInnerRadius,double outsideRadius,double outsideInnerRadius,double startAngle,double sweep,GrapeCity.DataVisualization.Options.IBorderRadiusOption borderRadius){var insidePath = this._buildDonutSegment(cx,cy,insideRadius,insideInnerRadius,startAngle,sweep,borderRadius);var outsidePath = this._buildDonutSegment(cx,cy,outsideRadius,outsideInnerRadius,startAngle,sweep,borderRadius);var insidePathExpression = _PathCommandUtility._getPathExpression(insidePath,false);var outsidePathExpression = _PathCommandUtility._getPathExpression(outsidePath,false);return _PathBuilder._defaultPathBuilder._buildPathFromExpression(insidePathExpression + outsidePathExpression);}
/// <summary>
/// Grows a shape by the gap. Adding d to the radii and moving the center d against the bisector
/// gives the shape whose gap-trimmed segment matches the input.
/// </summary>
public IDonutShape _calculateDonutShapeInfoBeforeSpace(double shapeCenterX,double shapeCenterY,double shapeRadius,double shapeInnerRadius,double shapeStartAngle,double shapeSweepAngle){
if(this._space == 0 || shapeSweepAngle == 0){return new _DonutShape(new _Point(shapeCenterX,shapeCenterY),shapeRadius,shapeInnerRadius,shapeStartAngle,shapeSweepAngle);}
// Example: space 10 and sweep π/2 give d = 5 / sin(π/4) ≈ 7.07.
var d = this._space / 2 / Math.sin(shapeSweepAngle / 2);
var radius = shapeRadius + d;
// An inner radius of 0 stays 0, so pies keep a pointed apex instead of gaining a hole.
var innerRadius = shapeInnerRadius == 0?0:shapeInnerRadius + d;
var startAngle = shapeStartAngle;
var sweepAngle = shapeSweepAngle;
var centerX = shapeCenterX + d * Math.cos(shapeStartAngle + shapeSweepAngle / 2 + Math.PI);
var centerY = shapeCenterY + d * Math.sin(shapeStartAngle + shapeSweepAngle / 2 + Math.PI);
return new _DonutShape(new _Point(centerX,centerY),radius,innerRadius,startAngle,sweepAngle);
}
/// <summary>
/// Reverse of the method above: it subtracts d from the radii and moves the center d along the
/// bisector. With the same angles, the two methods cancel each other's shift and radius change.
/// </summary>
public IDonutShape _calculateDonutShapeInfoAfterSpace(double viewCenterX,double viewCenterY,double viewRadius,double viewInnerRadius,double viewStartAngle,double viewSweepAngle){
if(this._space == 0 || viewSweepAngle == 0){return new _DonutShape(new _Point(viewCenterX,viewCenterY),viewRadius,viewInnerRadius,viewStartAngle,viewSweepAngle);}
var d = this._space / 2 / Math.sin(viewSweepAngle / 2);
var radius = viewRadius - d;
var innerRadius = viewInnerRadius == 0?0:viewInnerRadius - d;
var startAngle = viewStartAngle;
var sweepAngle = viewSweepAngle;
var centerX = viewCenterX + d * Math.cos(viewStartAngle + viewSweepAngle / 2);
var centerY = viewCenterY + d * Math.sin(viewStartAngle + viewSweepAngle / 2);
return new _DonutShape(new _Point(centerX,centerY),radius,innerRadius,startAngle,sweepAngle);
}
/// <summary>
/// Maps a point given in the unspaced segment onto the spaced one, measured from the original
/// center. Returns null for a zero gap, an invalid shape, or a radius too small to hold any segment
/// after trimming.
/// </summary>
public IPoint _getPointCoordOnDonutShapeWithSpace(double pointAngle,double pointRadius,double cx,double cy,double radius,double innerRadius,double startAngle,double sweep){
if(this._space == 0 || !this._isCorrectDonutShape(cx,cy,radius,innerRadius,startAngle,sweep)){return null;}
var d = this._space / 2 / Math.sin(sweep / 2);
if(!(radius > d)){return null;}
// ratio places the point between the inner and outer radius. Example: inner 20, outer 100, point
// at 60 gives 0.5.
var ratio = (pointRadius - innerRadius) / (radius - innerRadius);
double adjustRadius;
// When the inner radius clears d, the formula gives back pointRadius. Otherwise the same ratio is
// spread over the usable band from d to radius. Example: d 7.07, radius 100, ratio 0.5 gives about
// 53.5.
if(innerRadius > d){adjustRadius = innerRadius + (radius - innerRadius) * ratio;}
else {adjustRadius = d + (radius - d) * ratio;}
var beta = this._computeInnerAngle(d,adjustRadius,sweep);
var angle = pointAngle;
// Only points lying exactly on an edge angle are moved inward by beta, so they land on the offset
// edge instead of inside the gap.
if(pointAngle == startAngle){angle = startAngle + beta;}
else if(pointAngle == startAngle + sweep){angle = startAngle + sweep - beta;}
var realPointX = cx + adjustRadius * Math.cos(angle);
var realPointY = cy + adjustRadius * Math.sin(angle);
return new _Point(realPointX,realPointY);
}
/// <summary>
/// Rejects NaN inputs, a non-positive radius, a negative inner radius and a zero sweep. Every path
/// and point method checks this first.
/// </summary>
private bool _isCorrectDonutShape(double cx,double cy,double radius,double innerRadius,double startAngle,double sweep){
if(Functions.isNaN(cx) || Functions.isNaN(cy) || Functions.isNaN(radius) || Functions.isNaN(innerRadius) || Functions.isNaN(startAngle) || Functions.isNaN(sweep)){return false;}
if(radius <= 0 || innerRadius < 0){return false;}
if(sweep == 0){return false;}
return true;
}
/// <summary>
/// The comparison is strict, so a difference of exactly epsilon counts as unequal.
/// </summary>
private bool _eq(double a,double b,double epsilon){if(Math.abs(a - b) < epsilon){return true;}return false;}
/// <summary>
/// Law of sines on the triangle of original center, offset apex at distance a, and the point where
/// an offset edge meets radius b. The apex angle is π − alpha/2, and the result is the angle at the
/// center. Example: a 7.07, b 100, alpha π/2 gives asin(0.05) ≈ 0.05 rad.
/// </summary>
private double _computeInnerAngle(double a,double b,double alpha){var c = a;var d = b;var beta = Math.PI - alpha / 2;return Math.asin(c * Math.sin(beta) / d);}
private IPath _buildDonutSegmentWithoutBorderRadiusWithSpace(double cx,double cy,double radius,double innerRadius,double startAngle,double sweepAngle){
IPathCommandBuilder _commandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
var commands = new List<IPathCommand>();
if(this._isCorrectDonutShape(cx,cy,radius,innerRadius,startAngle,sweepAngle)){
// Despite its name, this holds the distance d, not an angle.
var offsetAngle = this._space / 2 / Math.sin(sweepAngle / 2);
if(radius > offsetAngle){
// The inner arc is kept only when it lies beyond the apex. Otherwise the wedge closes at the
// shifted center.
var hasInnerRadius = innerRadius > 0 && innerRadius > offsetAngle;
// Each arc is trimmed by its own angle because the offset edges are parallel lines. The angle cut
// off is larger at smaller radii.
var offsetAngle1 = this._computeInnerAngle(offsetAngle,radius,sweepAngle);
var offsetAngle2 = hasInnerRadius?this._computeInnerAngle(offsetAngle,innerRadius,sweepAngle):0;
var angle1 = startAngle + offsetAngle1;
var sweep1 = sweepAngle - offsetAngle1 * 2;
var x1 = cx + radius * Math.cos(angle1);
var y1 = cy + radius * Math.sin(angle1);
var centerX = cx + offsetAngle * Math.cos(startAngle + sweepAngle / 2);
var centerY = cy + offsetAngle * Math.sin(startAngle + sweepAngle / 2);
var angle2 = startAngle + offsetAngle2;
var sweep2 = sweepAngle - offsetAngle2 * 2;
// The line runs down the end edge to the inner arc's far end, so the inner arc can then be drawn
// backward to the start edge.
var x2 = hasInnerRadius?cx + innerRadius * Math.cos(angle2 + sweep2):centerX;
var y2 = hasInnerRadius?cy + innerRadius * Math.sin(angle2 + sweep2):centerY;
commands.push(_commandBuilder._buildMoveToPathCommand(x1,y1,false,0,0));
// The last argument marks the direction: 1 when the sweep is negative, else 0.
commands.push(_commandBuilder._buildCanvasArcToPathCommand(radius,radius,0,cx,cy,angle1,sweep1,sweep1 < 0?1:0));
commands.push(_commandBuilder._buildLineToPathCommand(x2,y2,false,0,0));
if(hasInnerRadius){
commands.push(_commandBuilder._buildCanvasArcToPathCommand(innerRadius,innerRadius,0,cx,cy,angle2 + sweep2,-sweep2,-sweep2 < 0?1:0));
}
commands.push(_commandBuilder._buildClosePathCommand());
}
}
// When validation fails, the command list is empty, so an empty path is returned rather than null.
return _PathBuilder._defaultPathBuilder._buildPath(commands);
}
/// <summary>
/// Same outline as the unrounded builder, but each of the four corners is cut short and joined by a
/// quadratic curve whose control point is the sharp corner. The topLeft values are used at the
/// outer end corner, topRight at the inner end, bottomRight at the inner start and bottomLeft at
/// the outer start.
/// </summary>
private IPath _buildDonutSegmentWithRoundWithSpace(double cx,double cy,double radius,double innerRadius,double startAngle,double sweepAngle,GrapeCity.DataVisualization.Options.IBorderRadiusOption borderRadius){
IPathCommandBuilder _commandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
var commands = new List<IPathCommand>();
if(this._isCorrectDonutShape(cx,cy,radius,innerRadius,startAngle,sweepAngle)){
var offsetAngle = this._space / 2 / Math.sin(sweepAngle / 2);
if(radius > offsetAngle){
var hasInnerRadius = innerRadius > 0 && innerRadius > offsetAngle;
var offsetInnerAngle = this._computeInnerAngle(offsetAngle,radius,sweepAngle);
var offsetInnerAngle2 = hasInnerRadius?this._computeInnerAngle(offsetAngle,innerRadius,sweepAngle):0;
// Horizontal radii are measured across the radial thickness. Vertical radii are measured along the
// trimmed outer arc, or the inner arc for the inner corners.
var originalInnerRadiusSpace = innerRadius == 0?radius - offsetAngle:radius - innerRadius;
var originalInnerAngleSpace = radius * (sweepAngle - 2 * this._computeInnerAngle(offsetAngle,radius,sweepAngle));
var originalInnerAngleSpace2 = hasInnerRadius?innerRadius * (sweepAngle - 2 * this._computeInnerAngle(offsetAngle,innerRadius,sweepAngle)):originalInnerAngleSpace;
// A zero length here returns null, which makes _buildDonutSegment fall back to the other builders.
if(originalInnerRadiusSpace == 0 || originalInnerAngleSpace == 0 || originalInnerAngleSpace2 == 0){return null;}
// The outer corners use the ratio from the outer arc length, and the inner corners use the ratio
// from the inner arc length.
var pRadiusTopLeft = _BorderRadiusExtension._ratioOfConvertPercentageToPixel(borderRadius,originalInnerRadiusSpace,originalInnerAngleSpace);
var pAngleTopLeft = _BorderRadiusExtension._ratioOfConvertPercentageToPixel(borderRadius,originalInnerRadiusSpace,originalInnerAngleSpace2);
var realRadiusTopLeft = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topLeft,originalInnerRadiusSpace,pRadiusTopLeft);
var realAngleTopLeft = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topLeft,originalInnerAngleSpace,pRadiusTopLeft);
var realRadiusTopRight = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topRight,originalInnerRadiusSpace,pAngleTopLeft);
var realAngleTopRight = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topRight,originalInnerAngleSpace2,pAngleTopLeft);
var realRadiusBottomRight = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomRight,originalInnerRadiusSpace,pAngleTopLeft);
var realAngleBottomRight = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomRight,originalInnerAngleSpace2,pAngleTopLeft);
var realRadiusBottomLeft = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomLeft,originalInnerRadiusSpace,pRadiusTopLeft);
var realAngleBottomLeft = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomLeft,originalInnerAngleSpace,pRadiusTopLeft);
var outerEndAngle = startAngle + sweepAngle - offsetInnerAngle - realAngleTopLeft / radius;
var innerEndAngle = hasInnerRadius?startAngle + sweepAngle - offsetInnerAngle2 - realAngleTopRight / innerRadius:startAngle + sweepAngle - offsetInnerAngle2 - realAngleTopRight / radius;
var outerStartAngle = startAngle + offsetInnerAngle + realAngleBottomLeft / radius;
var innerStartAngle = hasInnerRadius?startAngle + offsetInnerAngle2 + realAngleBottomRight / innerRadius:startAngle + offsetInnerAngle2 + realAngleBottomRight / radius;
var centerX = cx + offsetAngle * Math.cos(startAngle + sweepAngle / 2);
var centerY = cy + offsetAngle * Math.sin(startAngle + sweepAngle / 2);
// Starts on the end edge, pulled in from the outer radius by the top-left radial amount.
var endRadius = radius - realRadiusTopLeft;
var endRadiusAngle = startAngle + sweepAngle - this._computeInnerAngle(offsetAngle,endRadius,sweepAngle);
var startArcX = cx + endRadius * Math.cos(endRadiusAngle);
var startArcY = cy + endRadius * Math.sin(endRadiusAngle);
commands.push(_commandBuilder._buildMoveToPathCommand(startArcX,startArcY,false,0,0));
var endInnerRadius = innerRadius + realRadiusTopRight;
var endInnerRadiusAngle = startAngle + sweepAngle - this._computeInnerAngle(offsetAngle,endInnerRadius,sweepAngle);
// With no inner arc, x1 through x5 all collapse to the apex, so the inner curves become
// degenerate.
var x1 = hasInnerRadius?cx + endInnerRadius * Math.cos(endInnerRadiusAngle):centerX;
var y1 = hasInnerRadius?cy + endInnerRadius * Math.sin(endInnerRadiusAngle):centerY;
commands.push(_commandBuilder._buildLineToPathCommand(x1,y1,false,0,0));
var innerEndCornerAngle = startAngle + sweepAngle - offsetInnerAngle2;
var x2 = hasInnerRadius?cx + innerRadius * Math.cos(innerEndCornerAngle):centerX;
var y2 = hasInnerRadius?cy + innerRadius * Math.sin(innerEndCornerAngle):centerY;
var x3 = hasInnerRadius?cx + innerRadius * Math.cos(innerEndAngle):centerX;
var y3 = hasInnerRadius?cy + innerRadius * Math.sin(innerEndAngle):centerY;
commands.push(_commandBuilder._buildQuadraticCurveToPathCommand(x2,y2,x3,y3,false,0,0));
if(hasInnerRadius){
var innerArcAngle = innerStartAngle - innerEndAngle;
// innerStartAngle is smaller than innerEndAngle for a positive sweep, so this arc runs backward
// from the end edge to the start edge.
commands.push(_commandBuilder._buildCanvasArcToPathCommand(innerRadius,innerRadius,0,cx,cy,innerEndAngle,innerArcAngle,innerArcAngle < 0?1:0));
}
var innerStartCornerAngle = startAngle + offsetInnerAngle2;
var x4 = hasInnerRadius?cx + innerRadius * Math.cos(innerStartCornerAngle):centerX;
var y4 = hasInnerRadius?cy + innerRadius * Math.sin(innerStartCornerAngle):centerY;
var startInnerRadius = innerRadius + realRadiusBottomRight;
var startInnerRadiusAngle = startAngle + this._computeInnerAngle(offsetAngle,startInnerRadius,sweepAngle);
var x5 = hasInnerRadius?cx + startInnerRadius * Math.cos(startInnerRadiusAngle):centerX;
var y5 = hasInnerRadius?cy + startInnerRadius * Math.sin(startInnerRadiusAngle):centerY;
commands.push(_commandBuilder._buildQuadraticCurveToPathCommand(x4,y4,x5,y5,false,0,0));
var startRadius = radius - realRadiusBottomLeft;
var startRadiusAngle = startAngle + this._computeInnerAngle(offsetAngle,startRadius,sweepAngle);
var x6 = cx + startRadius * Math.cos(startRadiusAngle);
var y6 = cy + startRadius * Math.sin(startRadiusAngle);
commands.push(_commandBuilder._buildLineToPathCommand(x6,y6,false,0,0));
var outerStartCornerAngle = startAngle + offsetInnerAngle;
var x7 = cx + radius * Math.cos(outerStartCornerAngle);
var y7 = cy + radius * Math.sin(outerStartCornerAngle);
var x8 = cx + radius * Math.cos(outerStartAngle);
var y8 = cy + radius * Math.sin(outerStartAngle);
// Rounds the outer start corner, then the outer arc runs forward to the outer end corner.
commands.push(_commandBuilder._buildQuadraticCurveToPathCommand(x7,y7,x8,y8,false,0,0));
var arcAngle = outerEndAngle - outerStartAngle;
commands.push(_commandBuilder._buildCanvasArcToPathCommand(radius,radius,0,cx,cy,outerStartAngle,arcAngle,arcAngle < 0?1:0));
var outerEndCornerAngle = startAngle + sweepAngle - offsetInnerAngle;
var startArcRightX = cx + radius * Math.cos(outerEndCornerAngle);
var startArcRightY = cy + radius * Math.sin(outerEndCornerAngle);
// The final curve returns to the first moved-to point, so the outline closes smoothly before the
// close command.
commands.push(_commandBuilder._buildQuadraticCurveToPathCommand(startArcRightX,startArcRightY,startArcX,startArcY,false,0,0));
commands.push(_commandBuilder._buildClosePathCommand());
}
}
return _PathBuilder._defaultPathBuilder._buildPath(commands);
}
/// <summary>
/// Tries the spaced builder first. When it returns null, it falls back to the border-radius builder
/// and then to the default plain segment.
/// </summary>
private IPath _buildDonutSegment(double cx,double cy,double radius,double innerRadius,double startAngle,double sweepAngle,GrapeCity.DataVisualization.Options.IBorderRadiusOption borderRadius){var path = this._buildDonutSegmentWithSpace(cx,cy,radius,innerRadius,startAngle,sweepAngle,borderRadius);if(path == null){path = _PathUtility._buildDonutSegmentWithBorderRadius(cx,cy,radius,innerRadius,startAngle,sweepAngle,borderRadius);}if(path == null){path = _PathBuilder._defaultPathBuilder._buildDonutSegment(cx,cy,radius,innerRadius,startAngle,sweepAngle);}return path;}
}
}
