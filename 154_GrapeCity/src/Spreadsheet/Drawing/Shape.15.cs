/*
 * Builds the preset geometry of several shape types, each by filling a ShapeProperties instance in
 * one fixed sequence. Each builder adds formula guides to the shared guide storage and records
 * their indices in the shape's guide list (and adjust-value list, where used). It then adds
 * connection sites and a text rectangle, and finally appends one or more Geometry paths to the
 * shape's path list. Guides refer to each other by the ushort index that guides.Add returns, or to
 * a BuiltInGuide constant, so a guide can only use indices already obtained above it. The
 * BuiltInGuide constants are also passed to ConnectionSite, AdjRect, ArcTo and path commands
 * wherever a coordinate, length or angle guide is expected.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        // Indices of the built-in guides of a preset shape.
        private static class BuiltInGuide
        {
            /// <summary>
            /// Each constant is a reserved high ushort index that stands in for a built-in guide
            /// wherever a guide index is accepted. The values count down from the top of the ushort
            /// range and are not consecutive, so a new entry must reuse the exact index its
            /// consumer expects rather than the next free number.
            /// </summary>
            public const ushort Width = 65534;
            public const ushort Height = 65533;
            public const ushort Left = 65532;
            public const ushort Top = 65531;
            public const ushort Right = 65530;
            public const ushort Bottom = 65529;
            public const ushort VerticalCenter = 65528;
            public const ushort HorizontalCenter = 65527;
            public const ushort ThreeQuarterTurn = 65526;
            public const ushort HalfTurn = 65522;
            public const ushort QuarterTurn = 65520;
            public const ushort SixthShortSide = 65514;
            public const ushort HalfWidth = 65510;
            public const ushort QuarterWidth = 65508;
            public const ushort FifthWidth = 65507;
            public const ushort SixthWidth = 65506;
            public const ushort EighthWidth = 65505;
            public const ushort TenthWidth = 65504;
            public const ushort HalfHeight = 65501;
            public const ushort QuarterHeight = 65499;
            public const ushort EighthHeight = 65496;
        }

        /// <summary>
        /// Builds a shape from three adjust values and a long chain of derived guides, then draws
        /// it as three paths: a fill-only body, a darkened fill-only inner region, and a
        /// stroke-only outline with extra line segments. Every guide below uses only built-in
        /// guides or guides added earlier in this method, so the list is in dependency order.
        /// Moving a guide above one it uses would pass an index that does not exist yet.
        /// </summary>
        private static void InitializeTripleAdjustGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var adjVals = ref shape._adjustValues;
            // Each adjust guide is a plain value with a default. Its index goes both into the
            // guide storage and into the adjust-value list, which the adjust handles further down
            // refer to by the same index.
            ushort adj1 = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000.0));
            adjVals.Add(adj1);
            ushort adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjVals.Add(adj2);
            ushort adj3 = guides.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 12500.0));
            adjVals.Add(adj3);

            ref var shapeGuides = ref shape._shapeGuides;
            // pin(lo, v, hi) clamps v into [lo, hi]. So a1 keeps adj1 between 0 and
            // SHAPE_GUIDE_ADJUSTMENT, and a2 keeps adj2 between 25000 and 75000, whatever value
            // the handles or loaded data supply.
            ushort a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(a1);
            ushort a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 25000.0, adj2, 75000.0));
            shapeGuides.Add(a2);
            // With S standing for SHAPE_GUIDE_ADJUSTMENT, q10 = S − a1, q11 = q10 / 2, q12 = a1 −
            // q11, and minAdj3 = max(0, q12). a3 is then pinned into [minAdj3, a1], so the allowed
            // range of adj3 narrows as adj1 changes. For example, when a1 equals S, q12 equals S
            // and a3 is forced to S.
            ushort q10 = guides.Add(new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0.0, a1));
            shapeGuides.Add(q10);
            ushort q11 = guides.Add(new ShapeGuide("q11", ShapeGuide.Formula.MultiplyDivide, q10, 1.0, 2.0));
            shapeGuides.Add(q11);
            ushort q12 = guides.Add(new ShapeGuide("q12", ShapeGuide.Formula.AddSubtract, a1, 0.0, q11));
            shapeGuides.Add(q12);
            ushort minAdj3 = guides.Add(new ShapeGuide("minAdj3", ShapeGuide.Formula.max, 0.0, q12));
            shapeGuides.Add(minAdj3);
            ushort a3 = guides.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, minAdj3, adj3, a1));
            shapeGuides.Add(a3);
            // dx2 = w · a2 / 200000, which is half of a2 taken as a fraction of 100000. For
            // example, w = 800 and a2 = 50000 give dx2 = 200, and then x2 = hc − 200 = 200.
            ushort dx2 = guides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, a2, 200000.0));
            shapeGuides.Add(dx2);
            ushort x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx2));
            shapeGuides.Add(x2);
            // The x guides are mirrored about the centre. x3 = x2 + w/8 and x4 = r − x3. x5 = r −
            // x2 mirrors x2, and x6 = r − w/8 mirrors EighthWidth. With w = 800 and x2 = 200, this
            // gives x3 = 300, x4 = 500, x5 = 600 and x6 = 700.
            ushort x3 = guides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, BuiltInGuide.EighthWidth, 0.0));
            shapeGuides.Add(x3);
            ushort x4 = guides.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, x3));
            shapeGuides.Add(x4);
            ushort x5 = guides.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, x2));
            shapeGuides.Add(x5);
            ushort x6 = guides.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, BuiltInGuide.EighthWidth));
            shapeGuides.Add(x6);
            ushort dy1 = guides.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, a3, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(dy1);
            // f1 = 4 · dy1 / w. Multiplied by x − x²/w, it gives the parabola u(x) = 4 · dy1 · x(w
            // − x) / w², which is 0 at both sides and dy1 at the centre. The q/u/y guides below
            // apply this at x3 and x2.
            ushort f1 = guides.Add(new ShapeGuide("f1", ShapeGuide.Formula.MultiplyDivide, 4.0, dy1, BuiltInGuide.Width));
            shapeGuides.Add(f1);
            // u1 is the parabola height at x3: q1 = x3² / w, q2 = x3 − q1, u1 = f1 · q2. For
            // example, w = 800, x3 = 300 and dy1 = 40 give f1 = 0.2, q1 = 112.5, q2 = 187.5 and u1
            // = 37.5. So y1 sits 37.5 above the bottom.
            ushort q1 = guides.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, x3, x3, BuiltInGuide.Width));
            shapeGuides.Add(q1);
            ushort q2 = guides.Add(new ShapeGuide("q2", ShapeGuide.Formula.AddSubtract, x3, 0.0, q1));
            shapeGuides.Add(q2);
            ushort u1 = guides.Add(new ShapeGuide("u1", ShapeGuide.Formula.MultiplyDivide, f1, q2, 1.0));
            shapeGuides.Add(u1);
            ushort y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u1));
            shapeGuides.Add(y1);
            // Control point for the quadratic curves between the bottom corners and x3/x4. Its x
            // is half of x3, and its height f1 · cx1 is measured up from the bottom.
            ushort cx1 = guides.Add(new ShapeGuide("cx1", ShapeGuide.Formula.MultiplyDivide, x3, 1.0, 2.0));
            shapeGuides.Add(cx1);
            ushort cu1 = guides.Add(new ShapeGuide("cu1", ShapeGuide.Formula.MultiplyDivide, f1, cx1, 1.0));
            shapeGuides.Add(cu1);
            ushort cy1 = guides.Add(new ShapeGuide("cy1", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, cu1));
            shapeGuides.Add(cy1);
            ushort cx2 = guides.Add(new ShapeGuide("cx2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, cx1));
            shapeGuides.Add(cx2);
            // _q1 = h · a1 / S is the full band height given by adj1. dy3 = _q1 − dy1 is the part
            // left over after the dy1 curve height, so dy1 + dy3 always equals _q1.
            ushort _q1 = guides.Add(new ShapeGuide("_q1", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, a1, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(_q1);
            ushort dy3 = guides.Add(new ShapeGuide("dy3", ShapeGuide.Formula.AddSubtract, _q1, 0.0, dy1));
            shapeGuides.Add(dy3);
            // Same parabola evaluated at x2: q5 = f1 · (x2 − x2²/w). u3 then adds dy3, so y3 is
            // the point at x2 raised by the extra band height.
            ushort q3 = guides.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, x2, x2, BuiltInGuide.Width));
            shapeGuides.Add(q3);
            ushort q4 = guides.Add(new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, x2, 0.0, q3));
            shapeGuides.Add(q4);
            ushort q5 = guides.Add(new ShapeGuide("q5", ShapeGuide.Formula.MultiplyDivide, f1, q4, 1.0));
            shapeGuides.Add(q5);
            ushort u3 = guides.Add(new ShapeGuide("u3", ShapeGuide.Formula.AddSubtract, q5, dy3, 0.0));
            shapeGuides.Add(u3);
            ushort y3 = guides.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u3));
            shapeGuides.Add(y3);
            // The chain q6, q7, cu3 gives cu3 = 2·dy1 + 2·dy3 − u3 = 2·_q1 − u3. The curve from
            // (x2, y3) to (x5, y3) has its control at (hc, cy3). Its midpoint y is therefore (y3 +
            // cy3) / 2 = b − _q1, which is exactly rh, whatever a2 and a3 are.
            ushort q6 = guides.Add(new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, dy1, dy3, u3));
            shapeGuides.Add(q6);
            ushort q7 = guides.Add(new ShapeGuide("q7", ShapeGuide.Formula.AddSubtract, q6, dy1, 0.0));
            shapeGuides.Add(q7);
            ushort cu3 = guides.Add(new ShapeGuide("cu3", ShapeGuide.Formula.AddSubtract, q7, dy3, 0.0));
            shapeGuides.Add(cu3);
            ushort cy3 = guides.Add(new ShapeGuide("cy3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, cu3));
            shapeGuides.Add(cy3);
            // rh = b − _q1 is the y value that adjust handle 1, connection site 3 and the bottom
            // of the text rectangle sit on.
            ushort rh = guides.Add(new ShapeGuide("rh", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, _q1));
            shapeGuides.Add(rh);
            // u2 = (dy1 · 14/16 + rh) / 2 and y2 = b − u2. y2 is the y used by the two side points
            // (EighthWidth, y2) and (x6, y2), which are path vertices and also connection sites.
            ushort q8 = guides.Add(new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, dy1, 14.0, 16.0));
            shapeGuides.Add(q8);
            ushort u2 = guides.Add(new ShapeGuide("u2", ShapeGuide.Formula.AddDivide, q8, rh, 2.0));
            shapeGuides.Add(u2);
            ushort y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u2));
            shapeGuides.Add(y2);
            // u5 and u6 repeat u-values shifted up by rh, so y5 and y6 lie one rh above the
            // matching lower points. These are the upper curve endpoints joined by the vertical
            // lines at x2 and x5.
            ushort u5 = guides.Add(new ShapeGuide("u5", ShapeGuide.Formula.AddSubtract, q5, rh, 0.0));
            shapeGuides.Add(u5);
            ushort y5 = guides.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u5));
            shapeGuides.Add(y5);
            ushort u6 = guides.Add(new ShapeGuide("u6", ShapeGuide.Formula.AddSubtract, u3, rh, 0.0));
            shapeGuides.Add(u6);
            ushort y6 = guides.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u6));
            shapeGuides.Add(y6);
            // cx4 = x2 / 2 and q9 = f1 · cx4. They give the control point (cx4 or cx5, cy4) for
            // the curves from the side at height _q1 to (x2 or x5, y5).
            ushort cx4 = guides.Add(new ShapeGuide("cx4", ShapeGuide.Formula.MultiplyDivide, x2, 1.0, 2.0));
            shapeGuides.Add(cx4);
            ushort q9 = guides.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, f1, cx4, 1.0));
            shapeGuides.Add(q9);
            ushort cu4 = guides.Add(new ShapeGuide("cu4", ShapeGuide.Formula.AddSubtract, q9, rh, 0.0));
            shapeGuides.Add(cu4);
            ushort cy4 = guides.Add(new ShapeGuide("cy4", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, cu4));
            shapeGuides.Add(cy4);
            ushort cx5 = guides.Add(new ShapeGuide("cx5", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, cx4));
            shapeGuides.Add(cx5);
            // cu6 = cu3 + rh, so for the curve from (x5, y6) to (x2, y6) the midpoint y is (y6 +
            // cy6) / 2 = b − rh − _q1 = 0. The top curve therefore always touches y = 0 at the
            // centre.
            ushort cu6 = guides.Add(new ShapeGuide("cu6", ShapeGuide.Formula.AddSubtract, cu3, rh, 0.0));
            shapeGuides.Add(cu6);
            ushort cy6 = guides.Add(new ShapeGuide("cy6", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, cu6));
            shapeGuides.Add(cy6);
            // u7 = u1 + dy3 and cu7 = 2·_q1 − u7. As with cu3, the curve from (x4, y7) to (x3, y7)
            // has its midpoint at (y7 + cy7) / 2 = rh.
            ushort u7 = guides.Add(new ShapeGuide("u7", ShapeGuide.Formula.AddSubtract, u1, dy3, 0.0));
            shapeGuides.Add(u7);
            ushort y7 = guides.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, u7));
            shapeGuides.Add(y7);
            ushort cu7 = guides.Add(new ShapeGuide("cu7", ShapeGuide.Formula.AddSubtract, _q1, _q1, u7));
            shapeGuides.Add(cu7);
            ushort cy7 = guides.Add(new ShapeGuide("cy7", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, cu7));
            shapeGuides.Add(cy7);

            // One handle per adjust value, in the order adj1, adj2, adj3, each placed at a guide
            // pair. The third handle's range is given by the guides minAdj3 and a1 rather than by
            // constants, so its limits follow adj1.
            ref var adjustHandles = ref shape._adjustHandles;
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, SHAPE_GUIDE_ADJUSTMENT, BuiltInGuide.HorizontalCenter, rh, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 25000.0, SHAPE_GUIDE_ADJUSTMENT, x2, BuiltInGuide.Top, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, minAdj3, a1, BuiltInGuide.Left, dy1, false));

            // Each connection site takes an angle guide (ThreeQuarterTurn, HalfTurn, QuarterTurn
            // or literal 0) and an x/y guide pair. Here they sit at the top centre, at the two
            // side vertices (EighthWidth, y2) and (x6, y2), and at (hc, rh).
            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.EighthWidth, y2));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, rh));
            cis.Add(new ConnectionSite(0.0, x6, y2));
            // Text spans x2..x5 horizontally and y6..rh vertically, the area between the inner
            // vertical lines and the top and rh curves.
            shape._textRect = new AdjRect(x2, y6, x5, rh);

            // Fill-only path tracing the full outer boundary. It starts at the bottom-left corner
            // and runs along the lower curves and the side points, then back over the upper curves
            // to close.
            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
            path.QuadraticBezierTo(cx1, cy1, x3, y1);
            path.LineTo(x2, y3);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy3, x5, y3);
            path.LineTo(x4, y1);
            path.QuadraticBezierTo(cx2, cy1, BuiltInGuide.Right, BuiltInGuide.Bottom);
            path.LineTo(x6, y2);
            path.LineTo(BuiltInGuide.Right, _q1);
            path.QuadraticBezierTo(cx5, cy4, x5, y5);
            path.LineTo(x5, y6);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy6, x2, y6);
            path.LineTo(x2, y5);
            path.QuadraticBezierTo(cx4, cy4, BuiltInGuide.Left, _q1);
            path.LineTo(BuiltInGuide.EighthWidth, y2);
            path.Close();
            // Turning off stroke and extrusion leaves this path as fill only. The third path draws
            // the outline over it.
            path._stroke = false;
            path._3dExtrusion = false;
            shape._paths.Add(ref path);

            // Fill-only region bounded by x3..x4, the y1/y3 curves and the y7 curve. It is drawn
            // with a darker fill.
            path = Geometry.DefaultPreset;
            path.MoveTo(x3, y7);
            path.LineTo(x3, y1);
            path.LineTo(x2, y3);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy3, x5, y3);
            path.LineTo(x4, y1);
            path.LineTo(x4, y7);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy7, x3, y7);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            // DarkenLess tints this region darker than the main body fill.
            path._fillMode = GeometryFillMode.DarkenLess;
            shape._paths.Add(ref path);

            // Outline path: it retraces the first path's boundary in the opposite direction,
            // closes it, and then adds four open vertical segments.
            path = Geometry.DefaultPreset;
            path.MoveTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
            path.LineTo(BuiltInGuide.EighthWidth, y2);
            path.LineTo(BuiltInGuide.Left, _q1);
            path.QuadraticBezierTo(cx4, cy4, x2, y5);
            path.LineTo(x2, y6);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy6, x5, y6);
            path.LineTo(x5, y5);
            path.QuadraticBezierTo(cx5, cy4, BuiltInGuide.Right, _q1);
            path.LineTo(x6, y2);
            path.LineTo(BuiltInGuide.Right, BuiltInGuide.Bottom);
            path.QuadraticBezierTo(cx2, cy1, x4, y1);
            path.LineTo(x5, y3);
            path.QuadraticBezierTo(BuiltInGuide.HorizontalCenter, cy3, x2, y3);
            path.LineTo(x3, y1);
            path.QuadraticBezierTo(cx1, cy1, BuiltInGuide.Left, BuiltInGuide.Bottom);
            path.Close();
            // Each MoveTo starts a new open subpath, so these four segments are stroked as
            // separate lines and are not joined to the closed outline.
            path.MoveTo(x2, y3);
            path.LineTo(x2, y5);
            path.MoveTo(x5, y5);
            path.LineTo(x5, y3);
            path.MoveTo(x3, y7);
            path.LineTo(x3, y1);
            path.MoveTo(x4, y1);
            path.LineTo(x4, y7);
            path._3dExtrusion = false;
            // Fill mode None together with the default stroke makes this path outline only, so it
            // does not cover the two fills beneath it.
            path._fillMode = GeometryFillMode.None;
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a rectangle with rounded corners whose radius is the built-in SixthShortSide
        /// guide. It has four side-midpoint connection sites and no adjust values.
        /// </summary>
        private static void InitializeArcSegmentGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // x2 and y2 are where the right and bottom straight edges end, one corner radius in
            // from the right and bottom sides.
            ushort x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, BuiltInGuide.SixthShortSide));
            shapeGuides.Add(x2);
            ushort y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, BuiltInGuide.SixthShortSide));
            shapeGuides.Add(y2);
            // il scales the corner radius by a fixed ratio and is used as an equal inset on all
            // four sides of the text rectangle: ir = r − il and ib = b − il.
            ushort il = guides.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.SixthShortSide, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(il);
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, il));
            shapeGuides.Add(ir);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, il));
            shapeGuides.Add(ib);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            shape._textRect = new AdjRect(il, il, ir, ib);

            // Starting at (left, radius) and sweeping each quarter arc from HalfTurn,
            // ThreeQuarterTurn, 0 and QuarterTurn in turn rounds the corners clockwise: top-left,
            // top-right, bottom-right, bottom-left. Each straight LineTo joins one arc's end to
            // the next arc's start.
            var path = Geometry.DefaultPreset;
            path.MoveTo(BuiltInGuide.Left, BuiltInGuide.SixthShortSide);
            path.ArcTo(BuiltInGuide.SixthShortSide, BuiltInGuide.SixthShortSide, BuiltInGuide.HalfTurn, BuiltInGuide.QuarterTurn);
            path.LineTo(x2, BuiltInGuide.Top);
            path.ArcTo(BuiltInGuide.SixthShortSide, BuiltInGuide.SixthShortSide, BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.QuarterTurn);
            path.LineTo(BuiltInGuide.Right, y2);
            path.ArcTo(BuiltInGuide.SixthShortSide, BuiltInGuide.SixthShortSide, 0.0, BuiltInGuide.QuarterTurn);
            path.LineTo(BuiltInGuide.SixthShortSide, BuiltInGuide.Bottom);
            path.ArcTo(BuiltInGuide.SixthShortSide, BuiltInGuide.SixthShortSide, BuiltInGuide.QuarterTurn, BuiltInGuide.QuarterTurn);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds two triangles that meet point to point at the centre: (0,0)–(2,0)–(1,1) on top
        /// and (1,1)–(2,2)–(0,2) below, drawn as one closed path.
        /// </summary>
        private static void InitializeNotchedChevronGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // ir and ib are 3/4 of width and height. With QuarterWidth and QuarterHeight they make
            // the text rectangle the centred middle half of the box.
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 3.0, 4.0));
            shapeGuides.Add(ir);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, 3.0, 4.0));
            shapeGuides.Add(ib);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            // The middle site sits on the centre point where the two triangles touch, and uses the
            // same angle guide as the top site.
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            shape._textRect = new AdjRect(BuiltInGuide.QuarterWidth, BuiltInGuide.QuarterHeight, ir, ib);

            // Setting _width and _height to 2 makes the literal coordinates a 2×2 grid stretched
            // over the shape box, so (1,1) is the centre. On a 100×60 box, for example, it maps to
            // (50,30).
            var path = Geometry.DefaultPreset;
            path._width = 2.0;
            path._height = 2.0;
            path.MoveTo(0.0, 0.0);
            path.LineTo(2.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(2.0, 2.0);
            path.LineTo(0.0, 2.0);
            path.LineTo(1.0, 1.0);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds an ellipse from four quarter arcs, with eight connection sites. Four are at the
        /// side midpoints and four at the corners of an inner rectangle whose corners lie on the
        /// ellipse.
        /// </summary>
        private static void InitializeFourArcRingGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // idx = hw · cos(angle) and idy = hh · sin(angle) for one shared angle. So (hc ± idx,
            // vc ± idy) are points on the ellipse, and il/ir/it/ib mark the inner rectangle
            // touching it at those points.
            ushort idx = guides.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, BuiltInGuide.HalfWidth, 2.7e6));
            shapeGuides.Add(idx);
            ushort idy = guides.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, BuiltInGuide.HalfHeight, 2.7e6));
            shapeGuides.Add(idy);
            ushort il = guides.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, idx));
            shapeGuides.Add(il);
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, idx, 0.0));
            shapeGuides.Add(ir);
            ushort it = guides.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, 0.0, idy));
            shapeGuides.Add(it);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, idy, 0.0));
            shapeGuides.Add(ib);

            // Sites run around the ellipse starting at the top. The diagonal sites reuse the angle
            // guides of their nearest side sites.
            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, il, it));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, il, ib));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, ir, ib));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, ir, it));
            shape._textRect = new AdjRect(il, it, ir, ib);

            // The path starts at the left midpoint. Each ArcTo with radii hw and hh sweeps a
            // quarter turn from the current point, so four calls return to the start before Close.
            var path = Geometry.DefaultPreset;
            path.MoveTo(BuiltInGuide.Left, BuiltInGuide.VerticalCenter);
            path.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, BuiltInGuide.HalfTurn, BuiltInGuide.QuarterTurn);
            path.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.QuarterTurn);
            path.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, 0.0, BuiltInGuide.QuarterTurn);
            path.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, BuiltInGuide.QuarterTurn, BuiltInGuide.QuarterTurn);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a diamond whose vertices are the midpoints of the box sides, on a 2×2 path grid.
        /// The text rectangle is the centred middle half, from w/4..3w/4 and h/4..3h/4.
        /// </summary>
        private static void InitializeDiamondGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // ir = 3w/4 and ib = 3h/4 form the right and bottom edges of the text rectangle,
            // paired with QuarterWidth and QuarterHeight.
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 3.0, 4.0));
            shapeGuides.Add(ir);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, 3.0, 4.0));
            shapeGuides.Add(ib);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            shape._textRect = new AdjRect(BuiltInGuide.QuarterWidth, BuiltInGuide.QuarterHeight, ir, ib);

            var path = Geometry.DefaultPreset;
            path._width = 2.0;
            path._height = 2.0;
            path.MoveTo(0.0, 1.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(2.0, 1.0);
            path.LineTo(1.0, 2.0);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a shape with a straight left half and a right half-ellipse. The path runs along
        /// the top to the centre, arcs a half turn with radii hw and hh down to the bottom centre,
        /// then returns along the bottom.
        /// </summary>
        private static void InitializeArcTabGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            ushort idx = guides.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, BuiltInGuide.HalfWidth, 2.7e6));
            shapeGuides.Add(idx);
            ushort idy = guides.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, BuiltInGuide.HalfHeight, 2.7e6));
            shapeGuides.Add(idy);
            // As in the ellipse builder, idx and idy give a point on the arc. Only the right-hand
            // x (ir) is used, because the left edge is straight and the text starts at the left
            // side.
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, idx, 0.0));
            shapeGuides.Add(ir);
            ushort it = guides.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, 0.0, idy));
            shapeGuides.Add(it);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, idy, 0.0));
            shapeGuides.Add(ib);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            // The text box spans from the straight left edge to ir, and vertically between it and
            // ib, so it stays inside the curved right half.
            shape._textRect = new AdjRect(BuiltInGuide.Left, it, ir, ib);

            var path = Geometry.DefaultPreset;
            path.MoveTo(BuiltInGuide.Left, BuiltInGuide.Top);
            path.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Top);
            path.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HalfTurn);
            path.LineTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a six-point-wide outline on a 6×6 grid: a point at the left middle, straight top
        /// and bottom edges from x 1 to 5, and a curved right end.
        /// </summary>
        private static void InitializeArrowHeadGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // x2 = 5w/6 matches grid x 5, where the curve begins. With SixthWidth (grid x 1) it
            // bounds the text between the two straight-edge ends.
            ushort x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 5.0, 6.0));
            shapeGuides.Add(x2);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            shape._textRect = new AdjRect(BuiltInGuide.SixthWidth, BuiltInGuide.Top, x2, BuiltInGuide.Bottom);

            var path = Geometry.DefaultPreset;
            path._width = 6.0;
            path._height = 6.0;
            path.MoveTo(0.0, 3.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(5.0, 0.0);
            // Literal arc radii 1 and 3 are in grid units: starting at (5,0) with a
            // ThreeQuarterTurn start angle, a half-turn sweep bulges out to x 6 and ends at (5,6),
            // where the bottom edge begins.
            path.ArcTo(1.0, 3.0, BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HalfTurn);
            path.LineTo(1.0, 6.0);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a rectangle whose bottom edge is a single cubic Bézier, on a 21600×21600 grid.
        /// The y1 and y2 guides convert the two grid heights of that edge into shape units for the
        /// text box and the bottom connection site.
        /// </summary>
        private static void InitializeWavyEdgeGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // y1 = h · 17322 / 21600 and y2 = h · 20172 / 21600. They are the right and left ends
            // of the curved edge scaled to the shape. For example, h = 216 gives y1 = 173.22 and
            // y2 = 201.72.
            ushort y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, 17322.0, 21600.0));
            shapeGuides.Add(y1);
            ushort y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, 20172.0, 21600.0));
            shapeGuides.Add(y2);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            // The bottom site sits at height y2, the left end of the curve, not at the box bottom,
            // because the curve never reaches the lower corners.
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, y2));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            shape._textRect = new AdjRect(BuiltInGuide.Left, BuiltInGuide.Top, BuiltInGuide.Right, y1);

            var path = Geometry.DefaultPreset;
            path._width = 21600.0;
            path._height = 21600.0;
            path.MoveTo(0.0, 0.0);
            path.LineTo(21600.0, 0.0);
            path.LineTo(21600.0, 17322.0);       // y1
            // The second control point's y of 23922 is beyond the 21600 grid, which pulls the
            // curve below the box before it rises to end at 20172 on the left side.
            path.CubicBezierTo(10800.0, 17322.0, 10800.0, 23922.0, 0.0, 20172.0);  // y2
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds an isosceles triangle on a 2×2 grid, with its apex at the top centre and its base
        /// along the bottom.
        /// </summary>
        private static void InitializeTriangleGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            ushort x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 3.0, 4.0));
            shapeGuides.Add(x2);

            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            // The side sites are at (w/4, vc) and (3w/4, vc), the midpoints of the slanted edges.
            // For example, the left edge (0,2)–(1,0) has midpoint (0.5,1), which maps to (w/4,
            // h/2).
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.QuarterWidth, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, x2, BuiltInGuide.VerticalCenter));
            // The text sits in the lower half between the slanted-edge midpoints, where the
            // triangle is at least half the box wide.
            shape._textRect = new AdjRect(BuiltInGuide.QuarterWidth, BuiltInGuide.VerticalCenter, x2, BuiltInGuide.Bottom);

            var path = Geometry.DefaultPreset;
            path._width = 2.0;
            path._height = 2.0;
            path.MoveTo(0.0, 2.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(2.0, 2.0);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a four-vertex outline on a 5×5 grid: a slanted parallelogram whose top edge runs
        /// from x 1 to 5 and whose bottom edge runs from x 0 to 4.
        /// </summary>
        private static void InitializePentagonGeometry(ShapeProperties shape)
        {
            ref var guides = ref shape._shapeGuideStorage;
            ref var shapeGuides = ref shape._shapeGuides;

            // x3, x4, x5 and x6 are 2/5, 3/5, 4/5 and 9/10 of the width. They match grid positions
            // 2, 3, 4 and 4.5 used by the connection sites and the text rectangle.
            ushort x3 = guides.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 2.0, 5.0));
            shapeGuides.Add(x3);
            ushort x4 = guides.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 3.0, 5.0));
            shapeGuides.Add(x4);
            ushort x5 = guides.Add(new ShapeGuide("x5", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 4.0, 5.0));
            shapeGuides.Add(x5);
            ushort x6 = guides.Add(new ShapeGuide("x6", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, 9.0, 10.0));
            shapeGuides.Add(x6);

            ref var cis = ref shape._connectionSites;
            // The sites sit on the edge midpoints: the top at grid x 3 (x4), the left slant at 0.5
            // (TenthWidth), the bottom at 2 (x3) and the right slant at 4.5 (x6). Two more are at
            // the top and bottom centre.
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, x4, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.TenthWidth, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, x3, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, x6, BuiltInGuide.VerticalCenter));
            // The text spans w/5..4w/5, the band where both slanted edges are outside it from top
            // to bottom.
            shape._textRect = new AdjRect(BuiltInGuide.FifthWidth, BuiltInGuide.Top, x5, BuiltInGuide.Bottom);

            var path = Geometry.DefaultPreset;
            path._width = 5.0;
            path._height = 5.0;
            path.MoveTo(0.0, 5.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(5.0, 0.0);
            path.LineTo(4.0, 5.0);
            path.Close();
            shape._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a box from three paths: a fill-only unit square, two stroke-only lines on an 8×8
        /// grid at one eighth across and down, and an unfilled square outline drawn last so it sits
        /// over the lines.
        /// </summary>
        private static void InitializeCrossGridGeometry(ShapeProperties shape)
        {
            ref var cis = ref shape._connectionSites;
            cis.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
            cis.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
            cis.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
            cis.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
            // The text starts at w/8 and h/8, just right of and below the two internal lines, and
            // extends to the right and bottom sides.
            shape._textRect = new AdjRect(BuiltInGuide.EighthWidth, BuiltInGuide.EighthHeight, BuiltInGuide.Right, BuiltInGuide.Bottom);

            var path = Geometry.DefaultPreset;
            path._width = 1.0;
            path._height = 1.0;
            path.MoveTo(0.0, 0.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(0.0, 1.0);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;
            shape._paths.Add(ref path);

            // Two open subpaths on the 8×8 grid: a vertical line at x 1 and a horizontal line at y
            // 1, i.e. one eighth of width and height.
            path = Geometry.DefaultPreset;
            path._width = 8.0;
            path._height = 8.0;
            path.MoveTo(1.0, 0.0);
            path.LineTo(1.0, 8.0);
            path.MoveTo(0.0, 1.0);
            path.LineTo(8.0, 1.0);
            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;
            shape._paths.Add(ref path);

            // Same square as the first path, but with fill mode None and the default stroke, so it
            // only draws the border.
            path = Geometry.DefaultPreset;
            path._width = 1.0;
            path._height = 1.0;
            path.MoveTo(0.0, 0.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(0.0, 1.0);
            path.Close();
            path._fillMode = GeometryFillMode.None;
            shape._paths.Add(ref path);
        }
    }
}
