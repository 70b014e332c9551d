/*
 * Builds the geometry of a shape drawn as a thick elliptical arc band that ends in an arrowhead.
 * It fills a ShapeProperties with adjust values, derived guides, adjust handles, connection sites,
 * a text rectangle and one closed path. Each guide is appended to the shape's guide storage, whose
 * Add returns a ushort index. Later guides, handles, sites and path steps refer to earlier guides
 * only through those indices, so the statements must stay in dependency order. Adjust indices are
 * kept in _adjustValues and derived guide indices in _shapeGuides, both in creation order.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// 图形元素。
    /// </summary>
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        #region 初始化静态成员
        /// <summary>
        /// Appends the whole definition to the given shape: five adjust values with defaults, the
        /// derived guide chain, four XY handles, four connection sites, a text rectangle and one
        /// path. Each list is appended to in place, so the order of statements fixes the index each
        /// entry receives.
        /// </summary>
        private static void BuildPresetGuides(ShapeProperties shape)
        {
            // Bound by ref, so each Add writes into shape._shapeGuideStorage itself. The returned
            // index is the only way later guides, handles, sites and path steps can refer to the
            // new guide.
            ref ShapeGuideStorage guides = ref shape._shapeGuideStorage;
            // Receives the indices of the five adjustable inputs in order adj1 to adj5. The
            // handles below move these guides, and every other value here is derived from them.
            ref DynamicArray<ushort> adjustValues = ref shape._adjustValues;
            // adj1 defaults to 12500 and sets the band thickness through a1 and th. It is pinned
            // to 2..maxAdj1 before use.
            ushort adj1 = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 12500d));
            adjustValues.Add(adj1);
            // Only the magnitude of adj2 is used, through u23 and a2. It is negated, so the
            // arrowhead offset aAng is never positive.
            ushort adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -1142319d));
            adjustValues.Add(adj2);
            // adj3 becomes enAng, the angle of the arrowhead's centre point H, after it is pinned.
            ushort adj3 = guides.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 1142319d));
            adjustValues.Add(adj3);
            // adj4 becomes stAng, the angle of the band's flat start edge. Like adj3, it is pinned
            // to 1..PIE_360_DEGREE_ADJUSTMENT.
            ushort adj4 = guides.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 10800000d));
            adjustValues.Add(adj4);
            // adj5 defaults to 12500 and sets the arrowhead half width through a5 and thh.
            ushort adj5 = guides.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 12500d));
            adjustValues.Add(adj5);
            // Holds the indices of every derived guide in creation order, separate from the adjust
            // values above.
            ref DynamicArray<ushort> values = ref shape._shapeGuides;
            // pin clamps its middle operand between the outer two. With adj5 = 12500, a5 = 12500;
            // a value of 30000 gives 25000, and 0 gives 2.
            ushort a5 = guides.Add(new ShapeGuide("a5", ShapeGuide.Formula.pin, 2d, adj5, 25000d));
            values.Add(a5);
            // maxAdj1 = a5 * 2 / 1, so the thickness limit is twice the head setting. With a5 =
            // 12500 the limit is 25000.
            ushort maxAdj1 = guides.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a5, 2d, 1d));
            values.Add(maxAdj1);
            // a1 = pin(2, adj1, maxAdj1). With the defaults adj1 = 12500 and maxAdj1 = 25000, a1
            // stays 12500.
            ushort a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 2d, adj1, maxAdj1));
            values.Add(a1);
            // Both angles are pinned to 1..PIE_360_DEGREE_ADJUSTMENT, so an angle of 0 is raised
            // to 1.
            ushort enAng = guides.Add(new ShapeGuide("enAng", ShapeGuide.Formula.pin, 1d, adj3, PIE_360_DEGREE_ADJUSTMENT));
            values.Add(enAng);
            ushort stAng = guides.Add(new ShapeGuide("stAng", ShapeGuide.Formula.pin, 1d, adj4, PIE_360_DEGREE_ADJUSTMENT));
            values.Add(stAng);
            // th is the band thickness and thh the arrowhead half width. Both scale a1 or a5 by
            // the same fixed operand 65517 over SHAPE_GUIDE_ADJUSTMENT. Because a1 ≤ 2 * a5, th
            // never exceeds 2 * thh.
            ushort th = guides.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, 65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            values.Add(th);
            ushort thh = guides.Add(new ShapeGuide("thh", ShapeGuide.Formula.MultiplyDivide, 65517, a5, SHAPE_GUIDE_ADJUSTMENT));
            values.Add(thh);
            // th2 is half the band thickness. It places the centre-line ellipse midway between the
            // outer and inner edges.
            ushort th2 = guides.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            values.Add(th2);
            // The outer radii are the fixed operand plus th2 minus thh. A wider head shrinks the
            // outer ellipse by thh, and a thicker band enlarges it by th2.
            ushort rw1 = guides.Add(new ShapeGuide("rw1", ShapeGuide.Formula.AddSubtract, 65510, th2, thh));
            values.Add(rw1);
            ushort rh1 = guides.Add(new ShapeGuide("rh1", ShapeGuide.Formula.AddSubtract, 65501, th2, thh));
            values.Add(rh1);
            // The inner radii rw2/rh2 are the outer radii less the full thickness th.
            ushort rw2 = guides.Add(new ShapeGuide("rw2", ShapeGuide.Formula.AddSubtract, rw1, 0d, th));
            values.Add(rw2);
            ushort rh2 = guides.Add(new ShapeGuide("rh2", ShapeGuide.Formula.AddSubtract, rh1, 0d, th));
            values.Add(rh2);
            ushort rw3 = guides.Add(new ShapeGuide("rw3", ShapeGuide.Formula.AddSubtract, rw2, th2, 0d));
            values.Add(rw3);
            ushort rh3 = guides.Add(new ShapeGuide("rh3", ShapeGuide.Formula.AddSubtract, rh2, th2, 0d));
            values.Add(rh3);
            // Places H at angle enAng on the centre-line ellipse. sin and cos build the atan2
            // arguments, and CosAtan2/SinAtan2 (x*cos(atan2(z,y)), x*sin(atan2(z,y))) turn the
            // angle into a point on the ellipse. The same four steps recur for A, E, D and I.
            ushort wtH = guides.Add(new ShapeGuide("wtH", ShapeGuide.Formula.sin, rw3, enAng));
            values.Add(wtH);
            ushort htH = guides.Add(new ShapeGuide("htH", ShapeGuide.Formula.cos, rh3, enAng));
            values.Add(htH);
            ushort dxH = guides.Add(new ShapeGuide("dxH", ShapeGuide.Formula.CosAtan2, rw3, htH, wtH));
            values.Add(dxH);
            ushort dyH = guides.Add(new ShapeGuide("dyH", ShapeGuide.Formula.SinAtan2, rh3, htH, wtH));
            values.Add(dyH);
            // Each offset is added to the fixed operands 65527 and 65528. Every absolute point in
            // this method uses these as its x and y origin.
            ushort xH = guides.Add(new ShapeGuide("xH", ShapeGuide.Formula.AddSubtract, 65527, dxH, 0d));
            values.Add(xH);
            ushort yH = guides.Add(new ShapeGuide("yH", ShapeGuide.Formula.AddSubtract, 65528, dyH, 0d));
            values.Add(yH);
            // rI is the smaller inner radius. It is the circle used by the following chain, which
            // derives minAng, the most negative arrowhead offset allowed.
            ushort rI = guides.Add(new ShapeGuide("rI", ShapeGuide.Formula.min, rw2, rh2));
            values.Add(rI);
            // u1..u3 are the squares of dxH, dyH and rI. u4 and u5 subtract rI² from the first
            // two, u6 and u7 combine them into a ratio, and u8 = 1 - u7 feeds the square root u9.
            ushort u1 = guides.Add(new ShapeGuide("u1", ShapeGuide.Formula.MultiplyDivide, dxH, dxH, 1d));
            values.Add(u1);
            ushort u2 = guides.Add(new ShapeGuide("u2", ShapeGuide.Formula.MultiplyDivide, dyH, dyH, 1d));
            values.Add(u2);
            ushort u3 = guides.Add(new ShapeGuide("u3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1d));
            values.Add(u3);
            ushort u4 = guides.Add(new ShapeGuide("u4", ShapeGuide.Formula.AddSubtract, u1, 0d, u3));
            values.Add(u4);
            ushort u5 = guides.Add(new ShapeGuide("u5", ShapeGuide.Formula.AddSubtract, u2, 0d, u3));
            values.Add(u5);
            ushort u6 = guides.Add(new ShapeGuide("u6", ShapeGuide.Formula.MultiplyDivide, u4, u5, u1));
            values.Add(u6);
            ushort u7 = guides.Add(new ShapeGuide("u7", ShapeGuide.Formula.MultiplyDivide, u6, 1d, u2));
            values.Add(u7);
            ushort u8 = guides.Add(new ShapeGuide("u8", ShapeGuide.Formula.AddSubtract, 1d, 0d, u7));
            values.Add(u8);
            ushort u9 = guides.Add(new ShapeGuide("u9", ShapeGuide.Formula.SquareRoot, u8));
            values.Add(u9);
            ushort u10 = guides.Add(new ShapeGuide("u10", ShapeGuide.Formula.MultiplyDivide, u4, 1d, dxH));
            values.Add(u10);
            ushort u11 = guides.Add(new ShapeGuide("u11", ShapeGuide.Formula.MultiplyDivide, u10, 1d, dyH));
            values.Add(u11);
            // u12 = (1 + u9) / u11, and u13 = at2(1, u12) turns that ratio into an angle.
            ushort u12 = guides.Add(new ShapeGuide("u12", ShapeGuide.Formula.AddDivide, 1d, u9, u11));
            values.Add(u12);
            ushort u13 = guides.Add(new ShapeGuide("u13", ShapeGuide.Formula.ArcTangent2, 1d, u12));
            values.Add(u13);
            ushort u14 = guides.Add(new ShapeGuide("u14", ShapeGuide.Formula.AddSubtract, u13, 21600000d, 0d));
            values.Add(u14);
            // Wrap step: IfElse picks its second operand when the first is greater than zero, and
            // its third otherwise. A non-positive u13 is therefore replaced by u13 + 21600000; for
            // example, -5400000 becomes 16200000. Here and in every similar step below, 21600000
            // acts as one full turn.
            ushort u15 = guides.Add(new ShapeGuide("u15", ShapeGuide.Formula.IfElse, u13, u13, u14));
            values.Add(u15);
            // u16 measures that angle from enAng, and it is wrapped the same way into u18.
            ushort u16 = guides.Add(new ShapeGuide("u16", ShapeGuide.Formula.AddSubtract, u15, 0d, enAng));
            values.Add(u16);
            ushort u17 = guides.Add(new ShapeGuide("u17", ShapeGuide.Formula.AddSubtract, u16, 21600000d, 0d));
            values.Add(u17);
            ushort u18 = guides.Add(new ShapeGuide("u18", ShapeGuide.Formula.IfElse, u16, u16, u17));
            values.Add(u18);
            // If u18 exceeds the fixed operand 65522, u21 = u18 - 21600000; otherwise u21 = u18.
            // abs followed by a negation then makes minAng ≤ 0.
            ushort u19 = guides.Add(new ShapeGuide("u19", ShapeGuide.Formula.AddSubtract, u18, 0d, 65522));
            values.Add(u19);
            ushort u20 = guides.Add(new ShapeGuide("u20", ShapeGuide.Formula.AddSubtract, u18, 0d, 21600000d));
            values.Add(u20);
            ushort u21 = guides.Add(new ShapeGuide("u21", ShapeGuide.Formula.IfElse, u19, u20, u18));
            values.Add(u21);
            ushort u22 = guides.Add(new ShapeGuide("u22", ShapeGuide.Formula.abs, u21));
            values.Add(u22);
            ushort minAng = guides.Add(new ShapeGuide("minAng", ShapeGuide.Formula.MultiplyDivide, u22, -1d, 1d));
            values.Add(minAng);
            // abs followed by a negation ignores adj2's sign: -1142319 and 1142319 both give a2 =
            // -1142319.
            ushort u23 = guides.Add(new ShapeGuide("u23", ShapeGuide.Formula.abs, adj2));
            values.Add(u23);
            ushort a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.MultiplyDivide, u23, -1d, 1d));
            values.Add(a2);
            // aAng = pin(minAng, a2, 0). The arrowhead offset stays between the derived limit
            // minAng and 0.
            ushort aAng = guides.Add(new ShapeGuide("aAng", ShapeGuide.Formula.pin, minAng, a2, 0d));
            values.Add(aAng);
            // ptAng is the angle of the arrow tip A: enAng plus the non-positive aAng.
            ushort ptAng = guides.Add(new ShapeGuide("ptAng", ShapeGuide.Formula.AddSubtract, enAng, aAng, 0d));
            values.Add(ptAng);
            ushort wtA = guides.Add(new ShapeGuide("wtA", ShapeGuide.Formula.sin, rw3, ptAng));
            values.Add(wtA);
            ushort htA = guides.Add(new ShapeGuide("htA", ShapeGuide.Formula.cos, rh3, ptAng));
            values.Add(htA);
            ushort dxA = guides.Add(new ShapeGuide("dxA", ShapeGuide.Formula.CosAtan2, rw3, htA, wtA));
            values.Add(dxA);
            ushort dyA = guides.Add(new ShapeGuide("dyA", ShapeGuide.Formula.SinAtan2, rh3, htA, wtA));
            values.Add(dyA);
            ushort xA = guides.Add(new ShapeGuide("xA", ShapeGuide.Formula.AddSubtract, 65527, dxA, 0d));
            values.Add(xA);
            ushort yA = guides.Add(new ShapeGuide("yA", ShapeGuide.Formula.AddSubtract, 65528, dyA, 0d));
            values.Add(yA);
            // E and D are the band's start corners at stAng, on the outer (rw1/rh1) and inner
            // (rw2/rh2) ellipses. The path begins at E.
            ushort wtE = guides.Add(new ShapeGuide("wtE", ShapeGuide.Formula.sin, rw1, stAng));
            values.Add(wtE);
            ushort htE = guides.Add(new ShapeGuide("htE", ShapeGuide.Formula.cos, rh1, stAng));
            values.Add(htE);
            ushort dxE = guides.Add(new ShapeGuide("dxE", ShapeGuide.Formula.CosAtan2, rw1, htE, wtE));
            values.Add(dxE);
            ushort dyE = guides.Add(new ShapeGuide("dyE", ShapeGuide.Formula.SinAtan2, rh1, htE, wtE));
            values.Add(dyE);
            ushort xE = guides.Add(new ShapeGuide("xE", ShapeGuide.Formula.AddSubtract, 65527, dxE, 0d));
            values.Add(xE);
            ushort yE = guides.Add(new ShapeGuide("yE", ShapeGuide.Formula.AddSubtract, 65528, dyE, 0d));
            values.Add(yE);
            ushort wtD = guides.Add(new ShapeGuide("wtD", ShapeGuide.Formula.sin, rw2, stAng));
            values.Add(wtD);
            ushort htD = guides.Add(new ShapeGuide("htD", ShapeGuide.Formula.cos, rh2, stAng));
            values.Add(htD);
            ushort dxD = guides.Add(new ShapeGuide("dxD", ShapeGuide.Formula.CosAtan2, rw2, htD, wtD));
            values.Add(dxD);
            ushort dyD = guides.Add(new ShapeGuide("dyD", ShapeGuide.Formula.SinAtan2, rh2, htD, wtD));
            values.Add(dyD);
            ushort xD = guides.Add(new ShapeGuide("xD", ShapeGuide.Formula.AddSubtract, 65527, dxD, 0d));
            values.Add(xD);
            ushort yD = guides.Add(new ShapeGuide("yD", ShapeGuide.Formula.AddSubtract, 65528, dyD, 0d));
            values.Add(yD);
            // dxG/dyG and dxB/dyB are the same thh-long offset along ptAng. G = H + offset and B =
            // H - offset are the arrowhead's base corners on either side of H.
            ushort dxG = guides.Add(new ShapeGuide("dxG", ShapeGuide.Formula.cos, thh, ptAng));
            values.Add(dxG);
            ushort dyG = guides.Add(new ShapeGuide("dyG", ShapeGuide.Formula.sin, thh, ptAng));
            values.Add(dyG);
            ushort xG = guides.Add(new ShapeGuide("xG", ShapeGuide.Formula.AddSubtract, xH, dxG, 0d));
            values.Add(xG);
            ushort yG = guides.Add(new ShapeGuide("yG", ShapeGuide.Formula.AddSubtract, yH, dyG, 0d));
            values.Add(yG);
            ushort dxB = guides.Add(new ShapeGuide("dxB", ShapeGuide.Formula.cos, thh, ptAng));
            values.Add(dxB);
            ushort dyB = guides.Add(new ShapeGuide("dyB", ShapeGuide.Formula.sin, thh, ptAng));
            values.Add(dyB);
            ushort xB = guides.Add(new ShapeGuide("xB", ShapeGuide.Formula.AddSubtract, xH, 0d, dxB));
            values.Add(xB);
            ushort yB = guides.Add(new ShapeGuide("yB", ShapeGuide.Formula.AddSubtract, yH, 0d, dyB));
            values.Add(yB);
            // sx1/sy1 and sx2/sy2 restate B and G relative to the origin operands. This lets the
            // following line-circle intersections assume a centre at zero.
            ushort sx1 = guides.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, xB, 0d, 65527));
            values.Add(sx1);
            ushort sy1 = guides.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, yB, 0d, 65528));
            values.Add(sy1);
            ushort sx2 = guides.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, xG, 0d, 65527));
            values.Add(sx2);
            ushort sy2 = guides.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, yG, 0d, 65528));
            values.Add(sy2);
            // rO = min(rw1, rh1). B and G are scaled by rO/rw1 and rO/rh1, which turns the outer
            // ellipse into a circle of radius rO.
            ushort rO = guides.Add(new ShapeGuide("rO", ShapeGuide.Formula.min, rw1, rh1));
            values.Add(rO);
            ushort x1O = guides.Add(new ShapeGuide("x1O", ShapeGuide.Formula.MultiplyDivide, sx1, rO, rw1));
            values.Add(x1O);
            ushort y1O = guides.Add(new ShapeGuide("y1O", ShapeGuide.Formula.MultiplyDivide, sy1, rO, rh1));
            values.Add(y1O);
            ushort x2O = guides.Add(new ShapeGuide("x2O", ShapeGuide.Formula.MultiplyDivide, sx2, rO, rw1));
            values.Add(x2O);
            ushort y2O = guides.Add(new ShapeGuide("y2O", ShapeGuide.Formula.MultiplyDivide, sy2, rO, rh1));
            values.Add(y2O);
            // dxO/dyO is the direction of the line from B to G, and dO is its length. mod is
            // sqrt(x² + y² + z²), with z = 0 here.
            ushort dxO = guides.Add(new ShapeGuide("dxO", ShapeGuide.Formula.AddSubtract, x2O, 0d, x1O));
            values.Add(dxO);
            ushort dyO = guides.Add(new ShapeGuide("dyO", ShapeGuide.Formula.AddSubtract, y2O, 0d, y1O));
            values.Add(dyO);
            ushort dO = guides.Add(new ShapeGuide("dO", ShapeGuide.Formula.mod, dxO, dyO, 0d));
            values.Add(dO);
            // DO = x1*y2 - x2*y1 is the cross product of the two scaled points. It is used in the
            // line-circle intersection below.
            ushort q1 = guides.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, x1O, y2O, 1d));
            values.Add(q1);
            ushort q2 = guides.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, x2O, y1O, 1d));
            values.Add(q2);
            ushort DO = guides.Add(new ShapeGuide("DO", ShapeGuide.Formula.AddSubtract, q1, 0d, q2));
            values.Add(DO);
            ushort q3 = guides.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, rO, rO, 1d));
            values.Add(q3);
            // q8 = max(rO²·dO² - DO², 0) is the discriminant. The clamp keeps SquareRoot defined
            // when the line misses the circle; in that case both candidates below collapse to one
            // point.
            ushort q4 = guides.Add(new ShapeGuide("q4", ShapeGuide.Formula.MultiplyDivide, dO, dO, 1d));
            values.Add(q4);
            ushort q5 = guides.Add(new ShapeGuide("q5", ShapeGuide.Formula.MultiplyDivide, q3, q4, 1d));
            values.Add(q5);
            ushort q6 = guides.Add(new ShapeGuide("q6", ShapeGuide.Formula.MultiplyDivide, DO, DO, 1d));
            values.Add(q6);
            ushort q7 = guides.Add(new ShapeGuide("q7", ShapeGuide.Formula.AddSubtract, q5, 0d, q6));
            values.Add(q7);
            ushort q8 = guides.Add(new ShapeGuide("q8", ShapeGuide.Formula.max, q7, 0d));
            values.Add(q8);
            ushort sdelO = guides.Add(new ShapeGuide("sdelO", ShapeGuide.Formula.SquareRoot, q8));
            values.Add(sdelO);
            ushort ndyO = guides.Add(new ShapeGuide("ndyO", ShapeGuide.Formula.MultiplyDivide, dyO, -1d, 1d));
            values.Add(ndyO);
            // sdyO is -1 when dyO < 0 and 1 otherwise, the sign factor of the intersection
            // formula. The inner chain reuses it as well.
            ushort sdyO = guides.Add(new ShapeGuide("sdyO", ShapeGuide.Formula.IfElse, ndyO, -1d, 1d));
            values.Add(sdyO);
            ushort q9 = guides.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxO, 1d));
            values.Add(q9);
            ushort q10 = guides.Add(new ShapeGuide("q10", ShapeGuide.Formula.MultiplyDivide, q9, sdelO, 1d));
            values.Add(q10);
            ushort q11 = guides.Add(new ShapeGuide("q11", ShapeGuide.Formula.MultiplyDivide, DO, dyO, 1d));
            values.Add(q11);
            // The two candidate intersections are dx = (DO·dyO ± sdyO·dxO·sdelO)/dO² and dy =
            // (-DO·dxO ± |dyO|·sdelO)/dO², with + for candidate 1 and - for candidate 2.
            ushort dxF1 = guides.Add(new ShapeGuide("dxF1", ShapeGuide.Formula.AddDivide, q11, q10, q4));
            values.Add(dxF1);
            ushort q12 = guides.Add(new ShapeGuide("q12", ShapeGuide.Formula.AddSubtract, q11, 0d, q10));
            values.Add(q12);
            ushort dxF2 = guides.Add(new ShapeGuide("dxF2", ShapeGuide.Formula.MultiplyDivide, q12, 1d, q4));
            values.Add(dxF2);
            ushort adyO = guides.Add(new ShapeGuide("adyO", ShapeGuide.Formula.abs, dyO));
            values.Add(adyO);
            ushort q13 = guides.Add(new ShapeGuide("q13", ShapeGuide.Formula.MultiplyDivide, adyO, sdelO, 1d));
            values.Add(q13);
            ushort q14 = guides.Add(new ShapeGuide("q14", ShapeGuide.Formula.MultiplyDivide, DO, dxO, -1d));
            values.Add(q14);
            ushort dyF1 = guides.Add(new ShapeGuide("dyF1", ShapeGuide.Formula.AddDivide, q14, q13, q4));
            values.Add(dyF1);
            ushort q15 = guides.Add(new ShapeGuide("q15", ShapeGuide.Formula.AddSubtract, q14, 0d, q13));
            values.Add(q15);
            ushort dyF2 = guides.Add(new ShapeGuide("dyF2", ShapeGuide.Formula.MultiplyDivide, q15, 1d, q4));
            values.Add(dyF2);
            // q16..q21 measure each candidate's distance from the scaled G (x2O, y2O). q22 = dist2
            // - dist1 is positive when candidate 1 is nearer.
            ushort q16 = guides.Add(new ShapeGuide("q16", ShapeGuide.Formula.AddSubtract, x2O, 0d, dxF1));
            values.Add(q16);
            ushort q17 = guides.Add(new ShapeGuide("q17", ShapeGuide.Formula.AddSubtract, x2O, 0d, dxF2));
            values.Add(q17);
            ushort q18 = guides.Add(new ShapeGuide("q18", ShapeGuide.Formula.AddSubtract, y2O, 0d, dyF1));
            values.Add(q18);
            ushort q19 = guides.Add(new ShapeGuide("q19", ShapeGuide.Formula.AddSubtract, y2O, 0d, dyF2));
            values.Add(q19);
            ushort q20 = guides.Add(new ShapeGuide("q20", ShapeGuide.Formula.mod, q16, q18, 0d));
            values.Add(q20);
            ushort q21 = guides.Add(new ShapeGuide("q21", ShapeGuide.Formula.mod, q17, q19, 0d));
            values.Add(q21);
            ushort q22 = guides.Add(new ShapeGuide("q22", ShapeGuide.Formula.AddSubtract, q21, 0d, q20));
            values.Add(q22);
            // When q22 > 0, candidate 1 is taken; otherwise candidate 2.
            ushort dxF = guides.Add(new ShapeGuide("dxF", ShapeGuide.Formula.IfElse, q22, dxF1, dxF2));
            values.Add(dxF);
            ushort dyF = guides.Add(new ShapeGuide("dyF", ShapeGuide.Formula.IfElse, q22, dyF1, dyF2));
            values.Add(dyF);
            // Undoes the circle scaling (× rw1/rO, × rh1/rO), and xF/yF then add the origin back.
            // F is where the line through B and G meets the outer ellipse on G's side.
            ushort sdxF = guides.Add(new ShapeGuide("sdxF", ShapeGuide.Formula.MultiplyDivide, dxF, rw1, rO));
            values.Add(sdxF);
            ushort sdyF = guides.Add(new ShapeGuide("sdyF", ShapeGuide.Formula.MultiplyDivide, dyF, rh1, rO));
            values.Add(sdyF);
            ushort xF = guides.Add(new ShapeGuide("xF", ShapeGuide.Formula.AddSubtract, 65527, sdxF, 0d));
            values.Add(xF);
            ushort yF = guides.Add(new ShapeGuide("yF", ShapeGuide.Formula.AddSubtract, 65528, sdyF, 0d));
            values.Add(yF);
            // Repeats the intersection for the inner ellipse: scale by rI/rw2 and rI/rh2, then
            // meet the line through B and G with the circle of radius rI.
            ushort x1I = guides.Add(new ShapeGuide("x1I", ShapeGuide.Formula.MultiplyDivide, sx1, rI, rw2));
            values.Add(x1I);
            ushort y1I = guides.Add(new ShapeGuide("y1I", ShapeGuide.Formula.MultiplyDivide, sy1, rI, rh2));
            values.Add(y1I);
            ushort x2I = guides.Add(new ShapeGuide("x2I", ShapeGuide.Formula.MultiplyDivide, sx2, rI, rw2));
            values.Add(x2I);
            ushort y2I = guides.Add(new ShapeGuide("y2I", ShapeGuide.Formula.MultiplyDivide, sy2, rI, rh2));
            values.Add(y2I);
            ushort dxI = guides.Add(new ShapeGuide("dxI", ShapeGuide.Formula.AddSubtract, x2I, 0d, x1I));
            values.Add(dxI);
            ushort dyI = guides.Add(new ShapeGuide("dyI", ShapeGuide.Formula.AddSubtract, y2I, 0d, y1I));
            values.Add(dyI);
            ushort dI = guides.Add(new ShapeGuide("dI", ShapeGuide.Formula.mod, dxI, dyI, 0d));
            values.Add(dI);
            ushort v1 = guides.Add(new ShapeGuide("v1", ShapeGuide.Formula.MultiplyDivide, x1I, y2I, 1d));
            values.Add(v1);
            ushort v2 = guides.Add(new ShapeGuide("v2", ShapeGuide.Formula.MultiplyDivide, x2I, y1I, 1d));
            values.Add(v2);
            ushort DI = guides.Add(new ShapeGuide("DI", ShapeGuide.Formula.AddSubtract, v1, 0d, v2));
            values.Add(DI);
            ushort v3 = guides.Add(new ShapeGuide("v3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1d));
            values.Add(v3);
            ushort v4 = guides.Add(new ShapeGuide("v4", ShapeGuide.Formula.MultiplyDivide, dI, dI, 1d));
            values.Add(v4);
            ushort v5 = guides.Add(new ShapeGuide("v5", ShapeGuide.Formula.MultiplyDivide, v3, v4, 1d));
            values.Add(v5);
            ushort v6 = guides.Add(new ShapeGuide("v6", ShapeGuide.Formula.MultiplyDivide, DI, DI, 1d));
            values.Add(v6);
            ushort v7 = guides.Add(new ShapeGuide("v7", ShapeGuide.Formula.AddSubtract, v5, 0d, v6));
            values.Add(v7);
            ushort v8 = guides.Add(new ShapeGuide("v8", ShapeGuide.Formula.max, v7, 0d));
            values.Add(v8);
            ushort sdelI = guides.Add(new ShapeGuide("sdelI", ShapeGuide.Formula.SquareRoot, v8));
            values.Add(sdelI);
            ushort v9 = guides.Add(new ShapeGuide("v9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxI, 1d));
            values.Add(v9);
            ushort v10 = guides.Add(new ShapeGuide("v10", ShapeGuide.Formula.MultiplyDivide, v9, sdelI, 1d));
            values.Add(v10);
            ushort v11 = guides.Add(new ShapeGuide("v11", ShapeGuide.Formula.MultiplyDivide, DI, dyI, 1d));
            values.Add(v11);
            ushort dxC1 = guides.Add(new ShapeGuide("dxC1", ShapeGuide.Formula.AddDivide, v11, v10, v4));
            values.Add(dxC1);
            ushort v12 = guides.Add(new ShapeGuide("v12", ShapeGuide.Formula.AddSubtract, v11, 0d, v10));
            values.Add(v12);
            ushort dxC2 = guides.Add(new ShapeGuide("dxC2", ShapeGuide.Formula.MultiplyDivide, v12, 1d, v4));
            values.Add(dxC2);
            ushort adyI = guides.Add(new ShapeGuide("adyI", ShapeGuide.Formula.abs, dyI));
            values.Add(adyI);
            ushort v13 = guides.Add(new ShapeGuide("v13", ShapeGuide.Formula.MultiplyDivide, adyI, sdelI, 1d));
            values.Add(v13);
            ushort v14 = guides.Add(new ShapeGuide("v14", ShapeGuide.Formula.MultiplyDivide, DI, dxI, -1d));
            values.Add(v14);
            ushort dyC1 = guides.Add(new ShapeGuide("dyC1", ShapeGuide.Formula.AddDivide, v14, v13, v4));
            values.Add(dyC1);
            ushort v15 = guides.Add(new ShapeGuide("v15", ShapeGuide.Formula.AddSubtract, v14, 0d, v13));
            values.Add(v15);
            ushort dyC2 = guides.Add(new ShapeGuide("dyC2", ShapeGuide.Formula.MultiplyDivide, v15, 1d, v4));
            values.Add(dyC2);
            // Here the candidates are compared against the scaled B (x1I, y1I). So C is the
            // inner-ellipse intersection on B's side.
            ushort v16 = guides.Add(new ShapeGuide("v16", ShapeGuide.Formula.AddSubtract, x1I, 0d, dxC1));
            values.Add(v16);
            ushort v17 = guides.Add(new ShapeGuide("v17", ShapeGuide.Formula.AddSubtract, x1I, 0d, dxC2));
            values.Add(v17);
            ushort v18 = guides.Add(new ShapeGuide("v18", ShapeGuide.Formula.AddSubtract, y1I, 0d, dyC1));
            values.Add(v18);
            ushort v19 = guides.Add(new ShapeGuide("v19", ShapeGuide.Formula.AddSubtract, y1I, 0d, dyC2));
            values.Add(v19);
            ushort v20 = guides.Add(new ShapeGuide("v20", ShapeGuide.Formula.mod, v16, v18, 0d));
            values.Add(v20);
            ushort v21 = guides.Add(new ShapeGuide("v21", ShapeGuide.Formula.mod, v17, v19, 0d));
            values.Add(v21);
            ushort v22 = guides.Add(new ShapeGuide("v22", ShapeGuide.Formula.AddSubtract, v21, 0d, v20));
            values.Add(v22);
            ushort dxC = guides.Add(new ShapeGuide("dxC", ShapeGuide.Formula.IfElse, v22, dxC1, dxC2));
            values.Add(dxC);
            ushort dyC = guides.Add(new ShapeGuide("dyC", ShapeGuide.Formula.IfElse, v22, dyC1, dyC2));
            values.Add(dyC);
            // Scales the chosen inner candidate back by rw2/rI and rh2/rI, and xC/yC restore the
            // origin.
            ushort sdxC = guides.Add(new ShapeGuide("sdxC", ShapeGuide.Formula.MultiplyDivide, dxC, rw2, rI));
            values.Add(sdxC);
            ushort sdyC = guides.Add(new ShapeGuide("sdyC", ShapeGuide.Formula.MultiplyDivide, dyC, rh2, rI));
            values.Add(sdyC);
            ushort xC = guides.Add(new ShapeGuide("xC", ShapeGuide.Formula.AddSubtract, 65527, sdxC, 0d));
            values.Add(xC);
            ushort yC = guides.Add(new ShapeGuide("yC", ShapeGuide.Formula.AddSubtract, 65528, sdyC, 0d));
            values.Add(yC);
            // istAng0 is the angle of C, wrapped into the positive range.
            ushort ist0 = guides.Add(new ShapeGuide("ist0", ShapeGuide.Formula.ArcTangent2, sdxC, sdyC));
            values.Add(ist0);
            ushort ist1 = guides.Add(new ShapeGuide("ist1", ShapeGuide.Formula.AddSubtract, ist0, 21600000d, 0d));
            values.Add(ist1);
            ushort istAng0 = guides.Add(new ShapeGuide("istAng0", ShapeGuide.Formula.IfElse, ist0, ist0, ist1));
            values.Add(istAng0);
            // iswAng0 = stAng - istAng0, wrapped positive. istAng = istAng0 + iswAng0 equals stAng
            // up to a full turn, and iswAng = -iswAng0. So the inner arc runs from D's angle
            // backwards to C.
            ushort isw1 = guides.Add(new ShapeGuide("isw1", ShapeGuide.Formula.AddSubtract, stAng, 0d, istAng0));
            values.Add(isw1);
            ushort isw2 = guides.Add(new ShapeGuide("isw2", ShapeGuide.Formula.AddSubtract, isw1, 21600000d, 0d));
            values.Add(isw2);
            ushort iswAng0 = guides.Add(new ShapeGuide("iswAng0", ShapeGuide.Formula.IfElse, isw1, isw1, isw2));
            values.Add(iswAng0);
            ushort istAng = guides.Add(new ShapeGuide("istAng", ShapeGuide.Formula.AddSubtract, istAng0, iswAng0, 0d));
            values.Add(istAng);
            ushort iswAng = guides.Add(new ShapeGuide("iswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, iswAng0));
            values.Add(iswAng);
            // p3 is the distance from F to C, and p4 is half of it. p5 = p4 - thh is positive when
            // that half exceeds thh.
            ushort p1 = guides.Add(new ShapeGuide("p1", ShapeGuide.Formula.AddSubtract, xF, 0d, xC));
            values.Add(p1);
            ushort p2 = guides.Add(new ShapeGuide("p2", ShapeGuide.Formula.AddSubtract, yF, 0d, yC));
            values.Add(p2);
            ushort p3 = guides.Add(new ShapeGuide("p3", ShapeGuide.Formula.mod, p1, p2, 0d));
            values.Add(p3);
            ushort p4 = guides.Add(new ShapeGuide("p4", ShapeGuide.Formula.MultiplyDivide, p3, 1d, 2d));
            values.Add(p4);
            ushort p5 = guides.Add(new ShapeGuide("p5", ShapeGuide.Formula.AddSubtract, p4, 0d, thh));
            values.Add(p5);
            // When p5 > 0, the arrowhead base uses F and C instead of G and B. Example: F–C = 3000
            // and thh = 1000 give p4 = 1500 and p5 = 500, so F and C are used.
            ushort xGp = guides.Add(new ShapeGuide("xGp", ShapeGuide.Formula.IfElse, p5, xF, xG));
            values.Add(xGp);
            ushort yGp = guides.Add(new ShapeGuide("yGp", ShapeGuide.Formula.IfElse, p5, yF, yG));
            values.Add(yGp);
            ushort xBp = guides.Add(new ShapeGuide("xBp", ShapeGuide.Formula.IfElse, p5, xC, xB));
            values.Add(xBp);
            ushort yBp = guides.Add(new ShapeGuide("yBp", ShapeGuide.Formula.IfElse, p5, yC, yB));
            values.Add(yBp);
            // en2 is F's angle, wrapped positive.
            ushort en0 = guides.Add(new ShapeGuide("en0", ShapeGuide.Formula.ArcTangent2, sdxF, sdyF));
            values.Add(en0);
            ushort en1 = guides.Add(new ShapeGuide("en1", ShapeGuide.Formula.AddSubtract, en0, 21600000d, 0d));
            values.Add(en1);
            ushort en2 = guides.Add(new ShapeGuide("en2", ShapeGuide.Formula.IfElse, en0, en0, en1));
            values.Add(en2);
            // sw0 = en2 - stAng.
            ushort sw0 = guides.Add(new ShapeGuide("sw0", ShapeGuide.Formula.AddSubtract, en2, 0d, stAng));
            values.Add(sw0);
            ushort sw1 = guides.Add(new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, sw0, 0d, 21600000d));
            values.Add(sw1);
            // swAng keeps sw0 when it is ≤ 0 and otherwise subtracts a full turn, so the sweep is
            // never positive. Example: en2 = 16200000 and stAng = 10800000 give sw0 = 5400000 and
            // swAng = -16200000.
            ushort swAng = guides.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw0, sw1, sw0));
            values.Add(swAng);
            // stAng0 = stAng + swAng lands on F's angle up to a full turn, and swAng0 = -swAng ≥
            // 0. The outer arc therefore starts at F and sweeps forward to E.
            ushort stAng0 = guides.Add(new ShapeGuide("stAng0", ShapeGuide.Formula.AddSubtract, stAng, swAng, 0d));
            values.Add(stAng0);
            ushort swAng0 = guides.Add(new ShapeGuide("swAng0", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            values.Add(swAng0);
            ushort wtI = guides.Add(new ShapeGuide("wtI", ShapeGuide.Formula.sin, rw3, stAng));
            values.Add(wtI);
            ushort htI = guides.Add(new ShapeGuide("htI", ShapeGuide.Formula.cos, rh3, stAng));
            values.Add(htI);
            ushort _dxI = guides.Add(new ShapeGuide("_dxI", ShapeGuide.Formula.CosAtan2, rw3, htI, wtI));
            values.Add(_dxI);
            ushort _dyI = guides.Add(new ShapeGuide("_dyI", ShapeGuide.Formula.SinAtan2, rh3, htI, wtI));
            values.Add(_dyI);
            ushort xI = guides.Add(new ShapeGuide("xI", ShapeGuide.Formula.AddSubtract, 65527, _dxI, 0d));
            values.Add(xI);
            ushort yI = guides.Add(new ShapeGuide("yI", ShapeGuide.Formula.AddSubtract, 65528, _dyI, 0d));
            values.Add(yI);
            // Connection-site angles: aI is stAng plus the fixed operand 65520, aA is ptAng minus
            // it, and aB is ptAng plus 65522.
            ushort aI = guides.Add(new ShapeGuide("aI", ShapeGuide.Formula.AddSubtract, stAng, 65520, 0d));
            values.Add(aI);
            ushort aA = guides.Add(new ShapeGuide("aA", ShapeGuide.Formula.AddSubtract, ptAng, 0d, 65520));
            values.Add(aA);
            ushort aB = guides.Add(new ShapeGuide("aB", ShapeGuide.Formula.AddSubtract, ptAng, 65522, 0d));
            values.Add(aB);
            // The text rectangle is inset using the fixed angle 2700000. idx and idy are rw1·cos
            // and rh1·sin of that angle, applied symmetrically about the origin operands.
            ushort idx = guides.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, rw1, 2700000d));
            values.Add(idx);
            ushort idy = guides.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, rh1, 2700000d));
            values.Add(idy);
            ushort il = guides.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0d, idx));
            values.Add(il);
            ushort ir = guides.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, idx, 0d));
            values.Add(ir);
            ushort it = guides.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0d, idy));
            values.Add(it);
            ushort ib = guides.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, idy, 0d));
            values.Add(ib);

            /* adjust handle - xy */
            ref DynamicArray<AdjustHandle> handles = ref shape._adjustHandles;
            // Handle for adj2: it sits at the tip A and is limited to minAng..0, the same range
            // aAng is pinned to.
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, minAng, 0d, xA, yA, false));
            // Handle for adj4: it sits at E on the outer ellipse, within
            // 0..PIE_360_DEGREE_ADJUSTMENT.
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0d, PIE_360_DEGREE_ADJUSTMENT, xE, yE, false));
            // Handle for adj5: it sits at B, within 0..25000, the same cap a5 is pinned to.
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj5, 0d, 25000d, xB, yB, true));
            // One handle at F drives two guides: adj1 within 0..maxAdj1 and adj3 within
            // 0..PIE_360_DEGREE_ADJUSTMENT. This overload takes two guide/range pairs.
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, adj3, 0d, PIE_360_DEGREE_ADJUSTMENT, xF, yF));

            /* connection site */
            ref DynamicArray<ConnectionSite> sites = ref shape._connectionSites;
            // Four sites in order: the start-edge centre I, the base corner Gp, the tip A and the
            // base corner Bp. Each has its own angle guide.
            sites.Add(new ConnectionSite(aI, xI, yI));
            sites.Add(new ConnectionSite(ptAng, xGp, yGp));
            sites.Add(new ConnectionSite(aA, xA, yA));
            sites.Add(new ConnectionSite(aB, xBp, yBp));

            /* text rect */
            shape._textRect = new AdjRect(il, it, ir, ib);

            /* path */
            Geometry geometry = Geometry.DefaultPreset;
            // Outline: E to D across the start edge, the inner arc from D to C, then Bp, the tip
            // A, Gp and F, and the outer arc from F back to E.
            geometry.MoveTo(xE, yE);
            geometry.LineTo(xD, yD);
            // ArcTo continues from the current point D. istAng and iswAng were built so the arc
            // starts at stAng and its negative sweep ends at C.
            geometry.ArcTo(rw2, rh2, istAng, iswAng);
            // When p5 > 0, Bp equals C, so this segment has zero length.
            geometry.LineTo(xBp, yBp);
            geometry.LineTo(xA, yA);
            geometry.LineTo(xGp, yGp);
            geometry.LineTo(xF, yF);
            // The outer arc starts at F's angle and sweeps forward by swAng0, which brings the pen
            // back to stAng at E.
            geometry.ArcTo(rw1, rh1, stAng0, swAng0);
            geometry.Close();
            // The finished geometry is passed by ref into _paths; this method adds exactly one
            // path.
            shape._paths.Add(ref geometry);
        }
        #endregion
    }
}
