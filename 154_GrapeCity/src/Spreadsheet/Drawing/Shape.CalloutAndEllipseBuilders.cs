using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    partial class Shape
    {
        /// <summary>
        /// Builds the four-adjustment shape with a pointed tip. Each guide reads only guides added
        /// before it, so the order of the Add calls is the evaluation order. Moving a guide above
        /// one it reads breaks the shape.
        /// </summary>
        private static void BuildDownArrowCalloutGeometry(ShapeProperties x)
        {
            ref var _shapeGuideStorage = ref x._shapeGuideStorage;
            ref var _adjustValues = ref x._adjustValues;
            // These are default adjustment values. The pin guides below clamp them, so a stored
            // value outside the range is narrowed rather than rejected.
            var adjustValue1 = _shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            _adjustValues.Add(adjustValue1);
            var adjustValue2 = _shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000d));
            _adjustValues.Add(adjustValue2);
            var adjustValue3 = _shapeGuideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            _adjustValues.Add(adjustValue3);
            var adjustValue4 = _shapeGuideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 64977d));
            _adjustValues.Add(adjustValue4);
            ref var _shapeGuides = ref x._shapeGuides;
            var maxAdj2 = _shapeGuideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65534, (ushort)65517));
            _shapeGuides.Add(maxAdj2);
            // pin keeps its middle argument between the outer two, so a2 always lies in [0,
            // maxAdj2].
            var a2 = _shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adjustValue2, maxAdj2));
            _shapeGuides.Add(a2);
            // maxAdj1 is twice a2, which ties adj1 to adj2. With a2 at 25000, a1 may go up to
            // 50000.
            var maxAdj1 = _shapeGuideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            _shapeGuides.Add(maxAdj1);
            var a1 = _shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adjustValue1, maxAdj1));
            _shapeGuides.Add(a1);
            var maxAdj3 = _shapeGuideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, (ushort)65533, (ushort)65517));
            _shapeGuides.Add(maxAdj3);
            var a3 = _shapeGuideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adjustValue3, maxAdj3));
            _shapeGuides.Add(a3);
            // q2 rescales a3, and maxAdj4 subtracts it. Raising adj3 therefore lowers the ceiling
            // for adj4, and a4 is pinned to what remains.
            var q2 = _shapeGuideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, (ushort)65517, (ushort)65533));
            _shapeGuides.Add(q2);
            var maxAdj4 = _shapeGuideStorage.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, q2));
            _shapeGuides.Add(maxAdj4);
            var a4 = _shapeGuideStorage.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0d, adjustValue4, maxAdj4));
            _shapeGuides.Add(a4);
            // x1/x4 sit dx1 either side of the same value, and x2/x3 sit dx2 either side of it, so
            // the outline stays symmetric. dx2 divides a1 by 200000: an a1 of 50000 gives a
            // quarter of the first operand.
            var dx1 = _shapeGuideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(dx1);
            var dx2 = _shapeGuideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, 200000d));
            _shapeGuides.Add(dx2);
            var x1 = _shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1));
            _shapeGuides.Add(x1);
            var x2 = _shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx2));
            _shapeGuides.Add(x2);
            var x3 = _shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx2, 0d));
            _shapeGuides.Add(x3);
            var x4 = _shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1, 0d));
            _shapeGuides.Add(x4);
            var dy3 = _shapeGuideStorage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a3, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(dy3);
            var y3 = _shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, dy3));
            _shapeGuides.Add(y3);
            var y2 = _shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a4, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(y2);
            // y1 is half of y2. The two side connection sites sit at this height.
            var y1 = _shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, y2, 1d, 2d));
            _shapeGuides.Add(y1);
            ref var _adjustHandles = ref x._adjustHandles;
            // Each handle's limits repeat the pin bounds of its guide, so a drag cannot push a
            // value past the range it is clamped to. Keep both in step when changing either.
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue1, 0d, maxAdj1, x2, y3, true));
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue2, 0d, maxAdj2, x1, (ushort)65529, true));
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue3, 0d, maxAdj3, (ushort)65530, y3, false));
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue4, 0d, maxAdj4, (ushort)65532, y2, false));
            ref var _connectionSites = ref x._connectionSites;
            _connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
            _connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, y1));
            _connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            _connectionSites.Add(new ConnectionSite(0d, (ushort)65530, y1));
            // The text area shares its corners with the box drawn first by the outline, and ends
            // at the same y2.
            x._textRect = new AdjRect(65532, 65531, 65530, y2);
            var path = Geometry.DefaultPreset;
            // A single closed outline. It draws the box, narrows at x3/x2 down to y3, reaches the
            // tip, and returns through the mirrored x values.
            path.MoveTo((ushort)65532, (ushort)65531);
            path.LineTo((ushort)65530, (ushort)65531);
            path.LineTo((ushort)65530, y2);
            path.LineTo(x3, y2);
            path.LineTo(x3, y3);
            path.LineTo(x4, y3);
            path.LineTo((ushort)65527, (ushort)65529);
            path.LineTo(x1, y3);
            path.LineTo(x2, y3);
            path.LineTo(x2, y2);
            path.LineTo((ushort)65532, y2);
            path.Close();
            x._paths.Add(ref path);
        }
        /// <summary>
        /// Builds a shape with no adjustment values; every guide comes from fixed operands.
        /// </summary>
        private static void BuildEllipseGeometry(ShapeProperties x)
        {
            ref var _shapeGuideStorage = ref x._shapeGuideStorage;
            ref var _shapeGuides = ref x._shapeGuides;
            // cos and sin take angles in 60000ths of a degree, so 2700000 is 45°. idx and idy are
            // the offsets of the 45° points: an operand of 1000 gives about 707.
            var idx = _shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, (ushort)65510, 2700000d));
            _shapeGuides.Add(idx);
            var idy = _shapeGuideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, (ushort)65501, 2700000d));
            _shapeGuides.Add(idy);
            var il = _shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, idx));
            _shapeGuides.Add(il);
            var ir = _shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65527, idx, 0d));
            _shapeGuides.Add(ir);
            var it = _shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, idy));
            _shapeGuides.Add(it);
            var ib = _shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65528, idy, 0d));
            _shapeGuides.Add(ib);
            ref var _connectionSites = ref x._connectionSites;
            _connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
            // The diagonal connection sites reuse il/ir/it/ib, so they land on the corners of the
            // text rectangle.
            _connectionSites.Add(new ConnectionSite((ushort)65526, il, it));
            _connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
            _connectionSites.Add(new ConnectionSite((ushort)65520, il, ib));
            _connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            _connectionSites.Add(new ConnectionSite((ushort)65520, ir, ib));
            _connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
            _connectionSites.Add(new ConnectionSite((ushort)65526, ir, it));
            // The text rectangle runs through the four 45° points.
            x._textRect = new AdjRect(il, it, ir, ib);
            var path = Geometry.DefaultPreset;
            path.MoveTo((ushort)65532, (ushort)65528);
            path.ArcTo((ushort)65510, (ushort)65501, (ushort)65522, (ushort)65520);
            path.ArcTo((ushort)65510, (ushort)65501, (ushort)65526, (ushort)65520);
            path.ArcTo((ushort)65510, (ushort)65501, 0d, (ushort)65520);
            path.ArcTo((ushort)65510, (ushort)65501, (ushort)65520, (ushort)65520);
            path.Close();
            x._paths.Add(ref path);
        }
        /// <summary>
        /// Builds a three-adjustment shape from three paths: a plain fill, a darker fill for the
        /// folds, and a stroke-only outline.
        /// </summary>
        private static void BuildEllipseRibbonGeometry(ShapeProperties x)
        {
            ref var _shapeGuideStorage = ref x._shapeGuideStorage;
            ref var _adjustValues = ref x._adjustValues;
            var adjustValue1 = _shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            _adjustValues.Add(adjustValue1);
            var adjustValue2 = _shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            _adjustValues.Add(adjustValue2);
            var adjustValue3 = _shapeGuideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 12500d));
            _adjustValues.Add(adjustValue3);
            ref var _shapeGuides = ref x._shapeGuides;
            var a1 = _shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adjustValue1, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(a1);
            // a2 is held in [25000, 75000] whatever adj2 holds.
            var a2 = _shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 25000d, adjustValue2, 75000d));
            _shapeGuides.Add(a2);
            var q10 = _shapeGuideStorage.Add(new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, a1));
            _shapeGuides.Add(q10);
            var q11 = _shapeGuideStorage.Add(new ShapeGuide("q11", ShapeGuide.Formula.MultiplyDivide, q10, 1d, 2d));
            _shapeGuides.Add(q11);
            var q12 = _shapeGuideStorage.Add(new ShapeGuide("q12", ShapeGuide.Formula.AddSubtract, a1, 0d, q11));
            _shapeGuides.Add(q12);
            // max of 0 and q12 is never negative and never above a1. That keeps the range
            // [minAdj3, a1] used for a3 from ever being empty.
            var minAdj3 = _shapeGuideStorage.Add(new ShapeGuide("minAdj3", ShapeGuide.Formula.max, 0d, q12));
            _shapeGuides.Add(minAdj3);
            var a3 = _shapeGuideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, minAdj3, adjustValue3, a1));
            _shapeGuides.Add(a3);

	        // dx2 is the first operand times a2/200000. At a2 = 50000 that is a quarter of it. x4,
	        // x5 and x6 mirror x3, x2 and a fixed value by subtracting from the same operand.
	        var dx2 = _shapeGuideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, a2, 200000d));
            _shapeGuides.Add(dx2);
            var x2 = _shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx2));
            _shapeGuides.Add(x2);
            var x3 = _shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, (ushort)65505, 0d));
            _shapeGuides.Add(x3);
            var x4 = _shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, x3));
            _shapeGuides.Add(x4);
            var x5 = _shapeGuideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, x2));
            _shapeGuides.Add(x5);
            var x6 = _shapeGuideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, (ushort)65505));
            _shapeGuides.Add(x6);
            var dy1 = _shapeGuideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a3, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(dy1);
            // f1 with q1/q2 traces the parabola y = f1·(x − x²/K), where K is the divisor in q1.
            // y1 is its value at x3, and q5 its value at x2.
            var f1 = _shapeGuideStorage.Add(new ShapeGuide("f1", ShapeGuide.Formula.MultiplyDivide, 4d, dy1, (ushort)65534));
            _shapeGuides.Add(f1);
            var q1 = _shapeGuideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, x3, x3, (ushort)65534));
            _shapeGuides.Add(q1);
            var q2 = _shapeGuideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.AddSubtract, x3, 0d, q1));
            _shapeGuides.Add(q2);
            var y1 = _shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, f1, q2, 1d));
            _shapeGuides.Add(y1);
            var cx1 = _shapeGuideStorage.Add(new ShapeGuide("cx1", ShapeGuide.Formula.MultiplyDivide, x3, 1d, 2d));
            _shapeGuides.Add(cx1);
            // cy1 = f1·cx1 with cx1 = x3/2 puts the control point on the parabola's start tangent.
            // The quadratic curve then matches that parabola and ends at (x3, y1).
            var cy1 = _shapeGuideStorage.Add(new ShapeGuide("cy1", ShapeGuide.Formula.MultiplyDivide, f1, cx1, 1d));
            _shapeGuides.Add(cy1);
            var cx2 = _shapeGuideStorage.Add(new ShapeGuide("cx2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, cx1));
            _shapeGuides.Add(cx2);
            var q_1 = _shapeGuideStorage.Add(new ShapeGuide("_q1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, SHAPE_GUIDE_ADJUSTMENT));
            _shapeGuides.Add(q_1);
            var dy3 = _shapeGuideStorage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.AddSubtract, q_1, 0d, dy1));
            _shapeGuides.Add(dy3);
            var q3 = _shapeGuideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, x2, x2, (ushort)65534));
            _shapeGuides.Add(q3);
            var q4 = _shapeGuideStorage.Add(new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, x2, 0d, q3));
            _shapeGuides.Add(q4);
            var q5 = _shapeGuideStorage.Add(new ShapeGuide("q5", ShapeGuide.Formula.MultiplyDivide, f1, q4, 1d));
            _shapeGuides.Add(q5);
            var y3 = _shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, q5, dy3, 0d));
            _shapeGuides.Add(y3);
            // These three steps give cy3 = 2·dy1 + 2·dy3 − y3. The symmetric curve from (x2, y3)
            // to (x5, y3) then reaches dy1 + dy3 at its middle.
            var q6 = _shapeGuideStorage.Add(new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, dy1, dy3, y3));
            _shapeGuides.Add(q6);
            var q7 = _shapeGuideStorage.Add(new ShapeGuide("q7", ShapeGuide.Formula.AddSubtract, q6, dy1, 0d));
            _shapeGuides.Add(q7);
            var cy3 = _shapeGuideStorage.Add(new ShapeGuide("cy3", ShapeGuide.Formula.AddSubtract, q7, dy3, 0d));
            _shapeGuides.Add(cy3);
            // rh shifts the lower edge: y5, y6, cy4 and cy6 are the matching upper values plus rh,
            // so the lower band repeats the upper curves.
            var rh = _shapeGuideStorage.Add(new ShapeGuide("rh", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, q_1));
            _shapeGuides.Add(rh);
            var q8 = _shapeGuideStorage.Add(new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, dy1, 14d, 16d));
            _shapeGuides.Add(q8);
	        // y2 is the midpoint of q8 (seven eighths of dy1) and rh. The end notches and side
	        // connection sites use it.
	        var y2 = _shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddDivide, q8, rh, 2d));
            _shapeGuides.Add(y2);
            var y5 = _shapeGuideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, q5, rh, 0d));
            _shapeGuides.Add(y5);
            var y6 = _shapeGuideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, y3, rh, 0d));
            _shapeGuides.Add(y6);
            var cx4 = _shapeGuideStorage.Add(new ShapeGuide("cx4", ShapeGuide.Formula.MultiplyDivide, x2, 1d, 2d));
            _shapeGuides.Add(cx4);
            var q9 = _shapeGuideStorage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, f1, cx4, 1d));
            _shapeGuides.Add(q9);
            var cy4 = _shapeGuideStorage.Add(new ShapeGuide("cy4", ShapeGuide.Formula.AddSubtract, q9, rh, 0d));
            _shapeGuides.Add(cy4);
            var cx5 = _shapeGuideStorage.Add(new ShapeGuide("cx5", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, cx4));
            _shapeGuides.Add(cx5);
            var cy6 = _shapeGuideStorage.Add(new ShapeGuide("cy6", ShapeGuide.Formula.AddSubtract, cy3, rh, 0d));
            _shapeGuides.Add(cy6);
            var y7 = _shapeGuideStorage.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, y1, dy3, 0d));
            _shapeGuides.Add(y7);
            // cy7 = 2·q_1 − y7, so the curve between (x4, y7) and (x3, y7) passes through q_1 at
            // its middle.
            var cy7 = _shapeGuideStorage.Add(new ShapeGuide("cy7", ShapeGuide.Formula.AddSubtract, q_1, q_1, y7));
            _shapeGuides.Add(cy7);
            var y8 = _shapeGuideStorage.Add(new ShapeGuide("y8", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, dy1));
            _shapeGuides.Add(y8);
            ref var _adjustHandles = ref x._adjustHandles;
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue1, 0d, SHAPE_GUIDE_ADJUSTMENT, (ushort)65527, q_1, false));
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue2, 25000d, 75000d, x2, (ushort)65529, true));
            // This handle's range is the guides minAdj3 and a1, so its limits move whenever adj1
            // changes.
            _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjustValue3, minAdj3, a1, (ushort)65532, y8, false));
            ref var _connectionSites = ref x._connectionSites;
            _connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, q_1));
            _connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65505, y2));
            _connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            _connectionSites.Add(new ConnectionSite(0d, x6, y2));
            x._textRect = new AdjRect(x2, q_1, x5, y6);
            var path = Geometry.DefaultPreset;
            // The first path is the filled body only; its stroke is off.
            path.MoveTo((ushort)65532, (ushort)65531);
            path.QuadraticBezierTo(cx1, cy1, x3, y1);
            path.LineTo(x2, y3);
            path.QuadraticBezierTo((ushort)65527, cy3, x5, y3);
            path.LineTo(x4, y1);
            path.QuadraticBezierTo(cx2, cy1, (ushort)65530, (ushort)65531);
            path.LineTo(x6, y2);
            path.LineTo((ushort)65530, rh);
            path.QuadraticBezierTo(cx5, cy4, x5, y5);
            path.LineTo(x5, y6);
            path.QuadraticBezierTo((ushort)65527, cy6, x2, y6);
            path.LineTo(x2, y5);
            path.QuadraticBezierTo(cx4, cy4, (ushort)65532, rh);
            path.LineTo((ushort)65505, y2);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            x._paths.Add(ref path);

            // Reassigning from DefaultPreset drops the flags set on the previous path. This fold
            // area uses DarkenLess shading and repeats the x2–x5 curve of the body so the two line
            // up.
            path = Geometry.DefaultPreset;
            path.MoveTo(x3, y7);
            path.LineTo(x3, y1);
            path.LineTo(x2, y3);
            path.QuadraticBezierTo((ushort)65527, cy3, x5, y3);
            path.LineTo(x4, y1);
            path.LineTo(x4, y7);
            path.QuadraticBezierTo((ushort)65527, cy7, x3, y7);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.DarkenLess;
            x._paths.Add(ref path);

            // This path repeats the first outline exactly, so the stroke follows the filled edge.
            // Any change to one outline must be made to the other.
            path = Geometry.DefaultPreset;
            path.MoveTo((ushort)65532, (ushort)65531);
            path.QuadraticBezierTo(cx1, cy1, x3, y1);
            path.LineTo(x2, y3);
            path.QuadraticBezierTo((ushort)65527, cy3, x5, y3);
            path.LineTo(x4, y1);
            path.QuadraticBezierTo(cx2, cy1, (ushort)65530, (ushort)65531);
            path.LineTo(x6, y2);
            path.LineTo((ushort)65530, rh);
            path.QuadraticBezierTo(cx5, cy4, x5, y5);
            path.LineTo(x5, y6);
            path.QuadraticBezierTo((ushort)65527, cy6, x2, y6);
            path.LineTo(x2, y5);
            path.QuadraticBezierTo(cx4, cy4, (ushort)65532, rh);
            path.LineTo((ushort)65505, y2);
            path.Close();
            // The open segments after Close draw the fold lines. With fill set to None they are
            // only stroked.
            path.MoveTo(x2, y5);
            path.LineTo(x2, y3);
            path.MoveTo(x5, y3);
            path.LineTo(x5, y5);
            path.MoveTo(x3, y1);
            path.LineTo(x3, y7);
            path.MoveTo(x4, y7);
            path.LineTo(x4, y1);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            x._paths.Add(ref path);
        }
    }
}
