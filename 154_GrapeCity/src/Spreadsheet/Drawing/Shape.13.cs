/*
 * Builds the preset geometry for three related arc-shaped shapes into a ShapeProperties instance.
 * Each static initializer registers three adjust values, a chain of derived guides, three adjust
 * handles, five connection sites, a text rectangle and three paths. Every value is a ShapeGuide
 * kept in _shapeGuideStorage, whose Add returns a ushort handle. Later guides, handles, sites and
 * path commands take these handles as operands, mixed with double literals. Adjust values go to
 * _adjustValues and derived guides to _shapeGuides in the order they are created, each one after
 * the guides it reads. The three methods share one formula skeleton and differ in fixed operands,
 * in which axis the offsets run along, and in the angles used.
 */
using _root_ = GrapeCity.Spreadsheet;
using CalcEngine = GrapeCity.CalcEngine;
using Number = System.Double;
using Integer = System.Int32;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles,
                                        IShape, IDrawingObject, IGroupShapes,
                                        IShapeConnectionSites, IControlFormat,
                                        IShapeAppearance
    {
        /// <summary>
        /// Fills a with the first variant. The radius guide hR and the y offsets (y3 to y8) run
        /// down the vertical axis, and x1 is placed by adding ah to a fixed operand. The three
        /// paths draw a filled body, a DarkenLess shade and an unfilled outline. The method only
        /// appends to a's collections, so calling it twice on the same instance would duplicate
        /// every guide, handle, site and path.
        /// </summary>
        private static void InitBlockArcGuides(ShapeProperties a)
        {
            // The three adjust values are plain val guides. adj1 and adj3 start at 25000 and adj2
            // at BLOCK_ARC_SIZE_ADJUSTMENT. Each handle is kept in _adjustValues so the adjust
            // handles below can refer back to it.
            ushort adj1 = a._shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj1);
            ushort adj2 = a._shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            a._adjustValues.Add(adj2);
            ushort adj3 = a._shapeGuideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj3);

            // maxAdj2 is the MultiplyDivide of BLOCK_ARC_SIZE_ADJUSTMENT with two fixed operands.
            // It becomes the upper bound for adj2 in both the pin below and the second adjust
            // handle.
            ushort maxAdj2 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65533, (ushort)65517));
            a._shapeGuides.Add(maxAdj2);
            // The pin clamps adj2 into the range 0 to maxAdj2. For example, adj2 = 60000 with
            // maxAdj2 = 40000 gives a2 = 40000, and a negative adj2 gives 0.
            ushort a2 = a._shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            a._shapeGuides.Add(a2);
            // adj1 is clamped to 0..a2, so a1 never exceeds a2. With a2 = 10000, adj1 = 25000
            // becomes a1 = 10000.
            ushort a1 = a._shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, a2));
            a._shapeGuides.Add(a1);
            // th and aw scale a1 and a2 by the same operands, 65517 and SHAPE_GUIDE_ADJUSTMENT.
            // Because a1 <= a2, th <= aw whenever that shared factor is non-negative, which keeps
            // q6 and dh below non-negative.
            ushort th = a._shapeGuideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(th);
            ushort aw = a._shapeGuideStorage.Add(new ShapeGuide("aw", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(aw);
            // q1 combines th and aw with a divisor of 4 and is then taken off a fixed operand to
            // give the radius guide hR.
            ushort q1 = a._shapeGuideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, th, aw, 4d));
            a._shapeGuides.Add(q1);
            ushort hR = a._shapeGuideStorage.Add(new ShapeGuide("hR", ShapeGuide.Formula.AddSubtract, (ushort)65501, 0d, q1));
            a._shapeGuides.Add(hR);
            // q7 is 2·hR, q8 its square and q9 the square of th. q10 = q8 − q9 can therefore be
            // negative when th is larger than q7.
            ushort q7 = a._shapeGuideStorage.Add(new ShapeGuide("q7", ShapeGuide.Formula.MultiplyDivide, hR, 2d, 1d));
            a._shapeGuides.Add(q7);
            ushort q8 = a._shapeGuideStorage.Add(new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, q7, q7, 1d));
            a._shapeGuides.Add(q8);
            ushort q9 = a._shapeGuideStorage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, th, th, 1d));
            a._shapeGuides.Add(q9);
            ushort q10 = a._shapeGuideStorage.Add(new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, q8, 0d, q9));
            a._shapeGuides.Add(q10);
            // abs keeps q11 non-negative before it is used as a factor in idx. For example, q8 =
            // 100 and q9 = 144 give q10 = −44, which becomes q11 = 44.
            ushort q11 = a._shapeGuideStorage.Add(new ShapeGuide("q11", ShapeGuide.Formula.abs, q10));
            a._shapeGuides.Add(q11);
            // idx is q11 times a fixed operand divided by q7. It feeds maxAdj3, ix and dang2, so a
            // zero hR reaches this division through q7.
            ushort idx = a._shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.MultiplyDivide, q11, (ushort)65534, q7));
            a._shapeGuides.Add(idx);
            // maxAdj3 scales idx by SHAPE_GUIDE_ADJUSTMENT over 65517. This is the reverse of the
            // scale used for th, aw and ah, so it bounds adj3 in the same units as the adjust
            // values.
            ushort maxAdj3 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, idx, (ushort)65517));
            a._shapeGuides.Add(maxAdj3);
            ushort a3 = a._shapeGuideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            a._shapeGuides.Add(a3);
            // ah is a3 scaled the same way as th and aw. It sets how far x1 sits from its fixed
            // operand and is one input to swAng.
            ushort ah = a._shapeGuideStorage.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a3, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(ah);
            // y3 = hR + th. Since y5 and y7 both add dy to hR and y3 respectively, y7 − y5 always
            // equals th.
            ushort y3 = a._shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, hR, th, 0d));
            a._shapeGuides.Add(y3);
            // q2 squares a fixed operand and q3 squares ah. Their difference is made non-negative
            // by abs (q5) before it scales hR into dy.
            ushort q2 = a._shapeGuideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, (ushort)65534, 1d));
            a._shapeGuides.Add(q2);
            ushort q3 = a._shapeGuideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, ah, ah, 1d));
            a._shapeGuides.Add(q3);
            ushort q4 = a._shapeGuideStorage.Add(new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, q2, 0d, q3));
            a._shapeGuides.Add(q4);
            ushort q5 = a._shapeGuideStorage.Add(new ShapeGuide("q5", ShapeGuide.Formula.abs, q4));
            a._shapeGuides.Add(q5);
            ushort dy = a._shapeGuideStorage.Add(new ShapeGuide("dy", ShapeGuide.Formula.MultiplyDivide, q5, hR, (ushort)65534));
            a._shapeGuides.Add(dy);
            ushort y5 = a._shapeGuideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, hR, dy, 0d));
            a._shapeGuides.Add(y5);
            ushort y7 = a._shapeGuideStorage.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, y3, dy, 0d));
            a._shapeGuides.Add(y7);
            ushort q6 = a._shapeGuideStorage.Add(new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, aw, 0d, th));
            a._shapeGuides.Add(q6);
            // dh = (aw − th) / 2, the margin by which the point span outgrows the band on each
            // side.
            ushort dh = a._shapeGuideStorage.Add(new ShapeGuide("dh", ShapeGuide.Formula.MultiplyDivide, q6, 1d, 2d));
            a._shapeGuides.Add(dh);
            // y4 = y5 − dh and y8 = y7 + dh, so y8 − y4 = th + 2·dh = aw. For example, th = 100
            // and aw = 300 give dh = 100, and the span from y4 to y8 is 300.
            ushort y4 = a._shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y5, 0d, dh));
            a._shapeGuides.Add(y4);
            ushort y8 = a._shapeGuideStorage.Add(new ShapeGuide("y8", ShapeGuide.Formula.AddSubtract, y7, dh, 0d));
            a._shapeGuides.Add(y8);
            // aw2 is half of aw. y6 subtracts it from a fixed operand to place the third point
            // joined to (x1, y4) and (x1, y8) in the fill and outline paths.
            ushort aw2 = a._shapeGuideStorage.Add(new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, aw, 1d, 2d));
            a._shapeGuides.Add(aw2);
            ushort y6 = a._shapeGuideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, aw2));
            a._shapeGuides.Add(y6);
            // x1 adds ah to a fixed operand. InitBlockArcSwingGuides subtracts ah from a different
            // operand instead, which moves these points to the other side.
            ushort x1 = a._shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65532, ah, 0d));
            a._shapeGuides.Add(x1);
            // swAng is the ArcTangent2 of ah and dy. It is the angle where the fill and outline
            // arcs meet the straight segments at x1. mswAng is its negation (0 + 0 − swAng).
            ushort swAng = a._shapeGuideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.ArcTangent2, ah, dy));
            a._shapeGuides.Add(swAng);
            ushort mswAng = a._shapeGuideStorage.Add(new ShapeGuide("mswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            a._shapeGuides.Add(mswAng);
            ushort ix = a._shapeGuideStorage.Add(new ShapeGuide("ix", ShapeGuide.Formula.AddSubtract, (ushort)65532, idx, 0d));
            a._shapeGuides.Add(ix);
            // iy is hR + y3 halved. It is only used for the fifth connection site.
            ushort iy = a._shapeGuideStorage.Add(new ShapeGuide("iy", ShapeGuide.Formula.MultiplyDivide, hR, y3, 2d));
            a._shapeGuides.Add(iy);
            ushort q12 = a._shapeGuideStorage.Add(new ShapeGuide("q12", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            a._shapeGuides.Add(q12);
            // dang2 is the ArcTangent2 of idx and half the band thickness (q12).
            ushort dang2 = a._shapeGuideStorage.Add(new ShapeGuide("dang2", ShapeGuide.Formula.ArcTangent2, idx, q12));
            a._shapeGuides.Add(dang2);
            // The sweep angles are set so the arcs land where the path continues. swAng + swAng2 =
            // dang2, and stAng3 + swAng3 = −dang2 + swAng + dang2 = swAng.
            ushort swAng2 = a._shapeGuideStorage.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, dang2, 0d, swAng));
            a._shapeGuides.Add(swAng2);
            ushort swAng3 = a._shapeGuideStorage.Add(new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, swAng, dang2, 0d));
            a._shapeGuides.Add(swAng3);
            ushort stAng3 = a._shapeGuideStorage.Add(new ShapeGuide("stAng3", ShapeGuide.Formula.AddSubtract, 0d, 0d, dang2));
            a._shapeGuides.Add(stAng3);

            // Each handle ties one adjust value to a range starting at 0 and to a guide position.
            // adj1 is limited to a2 at (x1, y5), adj2 to maxAdj2 at y4, and adj3 to maxAdj3 at x1.
            // These are the same bounds used by the pins above.
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, a2, x1, y5, false));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, (ushort)65530, y4, false));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x1, (ushort)65529, true));

            // Each connection site is built from three operands. The last two are guides or fixed
            // operands that also appear as path points, such as x1 with y4 and x1 with y8.
            a._connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, q12));
            a._connectionSites.Add(new ConnectionSite((ushort)65522, x1, y4));
            a._connectionSites.Add(new ConnectionSite((ushort)65521, (ushort)65532, y6));
            a._connectionSites.Add(new ConnectionSite((ushort)65520, x1, y8));
            a._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, iy));

            // The text rectangle is given by four fixed operands rather than by guides derived
            // from the adjust values.
            a._textRect = new AdjRect(65532, 65531, 65530, 65529);

            // The fill path outlines the body: it runs through the three straight points, across
            // two arcs on radius hR, and back to (x1, y8). Stroke is turned off, so it only
            // provides the fill and the outline path draws the edges.
            Geometry fillPath = Geometry.DefaultPreset;
            fillPath.MoveTo((ushort)65532, y6);
            fillPath.LineTo(x1, y4);
            fillPath.LineTo(x1, y5);
            // The first arc starts at swAng and sweeps swAng2 to end at dang2. The second starts
            // at stAng3 = −dang2 and sweeps swAng3 back to swAng, ending at (x1, y8).
            fillPath.ArcTo((ushort)65534, hR, swAng, swAng2);
            fillPath.ArcTo((ushort)65534, hR, stAng3, swAng3);
            fillPath.LineTo(x1, y8);
            fillPath.Close();
            fillPath._stroke = false;
            fillPath._3dExtrusion = false;
            a._paths.Add(ref fillPath);

            // The shade path covers the arc region with its two hR arcs. DarkenLess fill and no
            // stroke draw it as a slightly darker layer over the fill path, added after it.
            Geometry shadePath = Geometry.DefaultPreset;
            shadePath.MoveTo((ushort)65530, y3);
            shadePath.ArcTo((ushort)65534, hR, 0d, -5400000d);
            shadePath.LineTo((ushort)65532, (ushort)65531);
            shadePath.ArcTo((ushort)65534, hR, (ushort)65526, (ushort)65520);
            shadePath.Close();
            shadePath._stroke = false;
            shadePath._3dExtrusion = false;
            shadePath._fillMode = GeometryFillMode.DarkenLess;
            a._paths.Add(ref shadePath);

            // The outline path repeats the shade contour and then the body contour as one unclosed
            // stroke. It has fill mode None, so it only adds edges and does not cover the earlier
            // layers.
            Geometry outlinePath = Geometry.DefaultPreset;
            outlinePath.MoveTo((ushort)65530, y3);
            outlinePath.ArcTo((ushort)65534, hR, 0d, -5400000d);
            outlinePath.LineTo((ushort)65532, (ushort)65531);
            outlinePath.ArcTo((ushort)65534, hR, (ushort)65526, (ushort)65520);
            // Returning to (fixed operand, y3) starts the second pass along the body: an arc
            // sweeping swAng, the straight points from y8 through y6 to y4 and y5, and the closing
            // arc sweeping swAng2.
            outlinePath.LineTo((ushort)65530, y3);
            outlinePath.ArcTo((ushort)65534, hR, 0d, swAng);
            outlinePath.LineTo(x1, y8);
            outlinePath.LineTo((ushort)65532, y6);
            outlinePath.LineTo(x1, y4);
            outlinePath.LineTo(x1, y5);
            outlinePath.ArcTo((ushort)65534, hR, swAng, swAng2);
            outlinePath._3dExtrusion = false;
            outlinePath._fillMode = GeometryFillMode.None;
            a._paths.Add(ref outlinePath);

        }

        /// <summary>
        /// Fills a with a variant built on the same guide chain as InitBlockArcGuides. Here x1, ix
        /// and the start angles are measured from different fixed operands, so the straight points
        /// and arcs are drawn on the opposite side. Like the other initializers it only appends to
        /// a's collections.
        /// </summary>
        private static void InitBlockArcSwingGuides(ShapeProperties a)
        {
            ushort adj1 = a._shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj1);
            ushort adj2 = a._shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            a._adjustValues.Add(adj2);
            ushort adj3 = a._shapeGuideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj3);

            // The guides from maxAdj2 through y6 use the same formulas and operands as
            // InitBlockArcGuides, so the same clamps apply: a1 <= a2, and y8 − y4 = aw.
            ushort maxAdj2 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65533, (ushort)65517));
            a._shapeGuides.Add(maxAdj2);
            ushort a2 = a._shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            a._shapeGuides.Add(a2);
            ushort a1 = a._shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, a2));
            a._shapeGuides.Add(a1);
            ushort th = a._shapeGuideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(th);
            ushort aw = a._shapeGuideStorage.Add(new ShapeGuide("aw", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(aw);
            ushort q1 = a._shapeGuideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, th, aw, 4d));
            a._shapeGuides.Add(q1);
            ushort hR = a._shapeGuideStorage.Add(new ShapeGuide("hR", ShapeGuide.Formula.AddSubtract, (ushort)65501, 0d, q1));
            a._shapeGuides.Add(hR);
            ushort q7 = a._shapeGuideStorage.Add(new ShapeGuide("q7", ShapeGuide.Formula.MultiplyDivide, hR, 2d, 1d));
            a._shapeGuides.Add(q7);
            ushort q8 = a._shapeGuideStorage.Add(new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, q7, q7, 1d));
            a._shapeGuides.Add(q8);
            ushort q9 = a._shapeGuideStorage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, th, th, 1d));
            a._shapeGuides.Add(q9);
            ushort q10 = a._shapeGuideStorage.Add(new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, q8, 0d, q9));
            a._shapeGuides.Add(q10);
            ushort q11 = a._shapeGuideStorage.Add(new ShapeGuide("q11", ShapeGuide.Formula.abs, q10));
            a._shapeGuides.Add(q11);
            ushort idx = a._shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.MultiplyDivide, q11, (ushort)65534, q7));
            a._shapeGuides.Add(idx);
            ushort maxAdj3 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, idx, (ushort)65517));
            a._shapeGuides.Add(maxAdj3);
            ushort a3 = a._shapeGuideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            a._shapeGuides.Add(a3);
            ushort ah = a._shapeGuideStorage.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a3, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(ah);
            ushort y3 = a._shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, hR, th, 0d));
            a._shapeGuides.Add(y3);
            ushort q2 = a._shapeGuideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, (ushort)65534, 1d));
            a._shapeGuides.Add(q2);
            ushort q3 = a._shapeGuideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, ah, ah, 1d));
            a._shapeGuides.Add(q3);
            ushort q4 = a._shapeGuideStorage.Add(new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, q2, 0d, q3));
            a._shapeGuides.Add(q4);
            ushort q5 = a._shapeGuideStorage.Add(new ShapeGuide("q5", ShapeGuide.Formula.abs, q4));
            a._shapeGuides.Add(q5);
            ushort dy = a._shapeGuideStorage.Add(new ShapeGuide("dy", ShapeGuide.Formula.MultiplyDivide, q5, hR, (ushort)65534));
            a._shapeGuides.Add(dy);
            ushort y5 = a._shapeGuideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, hR, dy, 0d));
            a._shapeGuides.Add(y5);
            ushort y7 = a._shapeGuideStorage.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, y3, dy, 0d));
            a._shapeGuides.Add(y7);
            ushort q6 = a._shapeGuideStorage.Add(new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, aw, 0d, th));
            a._shapeGuides.Add(q6);
            ushort dh = a._shapeGuideStorage.Add(new ShapeGuide("dh", ShapeGuide.Formula.MultiplyDivide, q6, 1d, 2d));
            a._shapeGuides.Add(dh);
            ushort y4 = a._shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y5, 0d, dh));
            a._shapeGuides.Add(y4);
            ushort y8 = a._shapeGuideStorage.Add(new ShapeGuide("y8", ShapeGuide.Formula.AddSubtract, y7, dh, 0d));
            a._shapeGuides.Add(y8);
            ushort aw2 = a._shapeGuideStorage.Add(new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, aw, 1d, 2d));
            a._shapeGuides.Add(aw2);
            ushort y6 = a._shapeGuideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, aw2));
            a._shapeGuides.Add(y6);
            // x1 subtracts ah from a fixed operand, where the first variant adds ah. This moves
            // the straight points and the first and third handles to the other side of the shape.
            ushort x1 = a._shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, ah));
            a._shapeGuides.Add(x1);
            ushort swAng = a._shapeGuideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.ArcTangent2, ah, dy));
            a._shapeGuides.Add(swAng);
            // stAng is a fixed operand minus swAng. The fill path first sweeps mswAng from that
            // operand, landing on stAng, and later sweeps swAng from stAng back to the same angle.
            // For example, an operand of 100 and swAng = 30 give stAng = 70.
            ushort stAng = a._shapeGuideStorage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.AddSubtract, (ushort)65522, 0d, swAng));
            a._shapeGuides.Add(stAng);
            ushort mswAng = a._shapeGuideStorage.Add(new ShapeGuide("mswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            a._shapeGuides.Add(mswAng);
            ushort ix = a._shapeGuideStorage.Add(new ShapeGuide("ix", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, idx));
            a._shapeGuides.Add(ix);
            ushort iy = a._shapeGuideStorage.Add(new ShapeGuide("iy", ShapeGuide.Formula.MultiplyDivide, hR, y3, 2d));
            a._shapeGuides.Add(iy);
            ushort q12 = a._shapeGuideStorage.Add(new ShapeGuide("q12", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            a._shapeGuides.Add(q12);
            ushort dang2 = a._shapeGuideStorage.Add(new ShapeGuide("dang2", ShapeGuide.Formula.ArcTangent2, idx, q12));
            a._shapeGuides.Add(dang2);
            // swAng2 = dang2 − 65520 and swAng3 = 65520 + dang2, while stAng3 is another fixed
            // operand minus dang2. These three angles drive the shade path arcs.
            ushort swAng2 = a._shapeGuideStorage.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, dang2, 0d, (ushort)65520));
            a._shapeGuides.Add(swAng2);
            ushort swAng3 = a._shapeGuideStorage.Add(new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, (ushort)65520, dang2, 0d));
            a._shapeGuides.Add(swAng3);
            ushort stAng3 = a._shapeGuideStorage.Add(new ShapeGuide("stAng3", ShapeGuide.Formula.AddSubtract, (ushort)65522, 0d, dang2));
            a._shapeGuides.Add(stAng3);

            // The adjust handles match the first variant in bounds and guide positions, but x1 now
            // comes from the subtraction above.
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, a2, x1, y5, false));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, (ushort)65530, y4, false));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x1, (ushort)65529, true));

            // The connection sites reuse iy, y8, y6, y4 and q12 with different first operands and
            // points than in the first variant.
            a._connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, iy));
            a._connectionSites.Add(new ConnectionSite((ushort)65520, x1, y8));
            a._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, y6));
            a._connectionSites.Add(new ConnectionSite(0d, x1, y4));
            a._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, q12));

            a._textRect = new AdjRect(65532, 65531, 65530, 65529);

            // The fill path starts at (fixed operand, hR) and sweeps mswAng on radius hR. It then
            // visits (x1, y4), the y6 point, (x1, y8) and (x1, y7), and closes after the return
            // arc from stAng sweeping swAng.
            Geometry fillPath = Geometry.DefaultPreset;
            fillPath.MoveTo((ushort)65532, hR);
            fillPath.ArcTo((ushort)65534, hR, (ushort)65522, mswAng);
            fillPath.LineTo(x1, y4);
            fillPath.LineTo((ushort)65530, y6);
            fillPath.LineTo(x1, y8);
            fillPath.LineTo(x1, y7);
            fillPath.ArcTo((ushort)65534, hR, stAng, swAng);
            fillPath.Close();
            fillPath._stroke = false;
            fillPath._3dExtrusion = false;
            a._paths.Add(ref fillPath);

            // The shade path starts at (fixed operand, th) and joins two hR arcs using swAng2,
            // then stAng3 with swAng3. DarkenLess fill and no stroke make it a shaded layer only.
            Geometry shadePath = Geometry.DefaultPreset;
            shadePath.MoveTo((ushort)65530, th);
            shadePath.ArcTo((ushort)65534, hR, (ushort)65526, swAng2);
            shadePath.ArcTo((ushort)65534, hR, stAng3, swAng3);
            shadePath.Close();
            shadePath._stroke = false;
            shadePath._3dExtrusion = false;
            shadePath._fillMode = GeometryFillMode.DarkenLess;
            a._paths.Add(ref shadePath);

            // The outline path retraces the fill contour. It then continues from (fixed operand,
            // hR) with an arc, a line to the th point and a final arc sweeping swAng2, without
            // closing.
            Geometry outlinePath = Geometry.DefaultPreset;
            outlinePath.MoveTo((ushort)65532, hR);
            outlinePath.ArcTo((ushort)65534, hR, (ushort)65522, mswAng);
            outlinePath.LineTo(x1, y4);
            outlinePath.LineTo((ushort)65530, y6);
            outlinePath.LineTo(x1, y8);
            outlinePath.LineTo(x1, y7);
            outlinePath.ArcTo((ushort)65534, hR, stAng, swAng);
            outlinePath.LineTo((ushort)65532, hR);
            outlinePath.ArcTo((ushort)65534, hR, (ushort)65522, (ushort)65520);
            outlinePath.LineTo((ushort)65530, th);
            outlinePath.ArcTo((ushort)65534, hR, (ushort)65526, swAng2);
            outlinePath._3dExtrusion = false;
            outlinePath._fillMode = GeometryFillMode.None;
            a._paths.Add(ref outlinePath);

        }

        /// <summary>
        /// Fills a with a variant whose guide chain runs along the horizontal axis. wR, dx and x3
        /// to x8 take the place of hR, dy and y3 to y8, and y1 is placed from ah. Arcs use wR and a
        /// fixed operand as radii. Like the other initializers it only appends to a's collections.
        /// </summary>
        private static void InitBlockArcOffsetGuides(ShapeProperties a)
        {
            ushort adj1 = a._shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj1);
            ushort adj2 = a._shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            a._adjustValues.Add(adj2);
            ushort adj3 = a._shapeGuideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            a._adjustValues.Add(adj3);

            // maxAdj2 uses a different fixed operand than in the other two methods, so the bound
            // on adj2 follows another dimension.
            ushort maxAdj2 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65534, (ushort)65517));
            a._shapeGuides.Add(maxAdj2);
            ushort a2 = a._shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            a._shapeGuides.Add(a2);
            // a1 is clamped against SHAPE_GUIDE_ADJUSTMENT rather than a2. So here th can exceed
            // aw, which would make q6 and dh negative and bring x4 and x8 inside the band edges.
            ushort a1 = a._shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(a1);
            ushort th = a._shapeGuideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(th);
            ushort aw = a._shapeGuideStorage.Add(new ShapeGuide("aw", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(aw);
            ushort q1 = a._shapeGuideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, th, aw, 4d));
            a._shapeGuides.Add(q1);
            // wR is a fixed operand minus q1. It plays the role of hR, and q7 = 2·wR feeds the
            // squared terms q8 to q11 as before.
            ushort wR = a._shapeGuideStorage.Add(new ShapeGuide("wR", ShapeGuide.Formula.AddSubtract, (ushort)65510, 0d, q1));
            a._shapeGuides.Add(wR);
            ushort q7 = a._shapeGuideStorage.Add(new ShapeGuide("q7", ShapeGuide.Formula.MultiplyDivide, wR, 2d, 1d));
            a._shapeGuides.Add(q7);
            ushort q8 = a._shapeGuideStorage.Add(new ShapeGuide("q8", ShapeGuide.Formula.MultiplyDivide, q7, q7, 1d));
            a._shapeGuides.Add(q8);
            ushort q9 = a._shapeGuideStorage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, th, th, 1d));
            a._shapeGuides.Add(q9);
            ushort q10 = a._shapeGuideStorage.Add(new ShapeGuide("q10", ShapeGuide.Formula.AddSubtract, q8, 0d, q9));
            a._shapeGuides.Add(q10);
            ushort q11 = a._shapeGuideStorage.Add(new ShapeGuide("q11", ShapeGuide.Formula.abs, q10));
            a._shapeGuides.Add(q11);
            // idy scales q11 by a fixed operand over q7 and bounds adj3 through maxAdj3. It is
            // also used for iy and dang2.
            ushort idy = a._shapeGuideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.MultiplyDivide, q11, (ushort)65533, q7));
            a._shapeGuides.Add(idy);
            ushort maxAdj3 = a._shapeGuideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, idy, (ushort)65517));
            a._shapeGuides.Add(maxAdj3);
            ushort a3 = a._shapeGuideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            a._shapeGuides.Add(a3);
            ushort ah = a._shapeGuideStorage.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, adj3, SHAPE_GUIDE_ADJUSTMENT));
            a._shapeGuides.Add(ah);
            // x3 = wR + th. Because x5 and x7 both add dx to wR and x3, x7 − x5 equals th.
            ushort x3 = a._shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, wR, th, 0d));
            a._shapeGuides.Add(x3);
            ushort q2 = a._shapeGuideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, (ushort)65533, 1d));
            a._shapeGuides.Add(q2);
            ushort q3 = a._shapeGuideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, ah, ah, 1d));
            a._shapeGuides.Add(q3);
            ushort q4 = a._shapeGuideStorage.Add(new ShapeGuide("q4", ShapeGuide.Formula.AddSubtract, q2, 0d, q3));
            a._shapeGuides.Add(q4);
            ushort q5 = a._shapeGuideStorage.Add(new ShapeGuide("q5", ShapeGuide.Formula.abs, q4));
            a._shapeGuides.Add(q5);
            // dx scales the non-negative q5 by wR over a fixed operand, the same way dy is derived
            // in the other methods.
            ushort dx = a._shapeGuideStorage.Add(new ShapeGuide("dx", ShapeGuide.Formula.MultiplyDivide, q5, wR, (ushort)65533));
            a._shapeGuides.Add(dx);
            ushort x5 = a._shapeGuideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, wR, dx, 0d));
            a._shapeGuides.Add(x5);
            ushort x7 = a._shapeGuideStorage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x3, dx, 0d));
            a._shapeGuides.Add(x7);
            ushort q6 = a._shapeGuideStorage.Add(new ShapeGuide("q6", ShapeGuide.Formula.AddSubtract, aw, 0d, th));
            a._shapeGuides.Add(q6);
            ushort dh = a._shapeGuideStorage.Add(new ShapeGuide("dh", ShapeGuide.Formula.MultiplyDivide, q6, 1d, 2d));
            a._shapeGuides.Add(dh);
            // x4 = x5 − dh and x8 = x7 + dh, so x8 − x4 = th + 2·dh = aw. For example, th = 80 and
            // aw = 200 give dh = 60 and a span of 200.
            ushort x4 = a._shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x5, 0d, dh));
            a._shapeGuides.Add(x4);
            ushort x8 = a._shapeGuideStorage.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, x7, dh, 0d));
            a._shapeGuides.Add(x8);
            ushort aw2 = a._shapeGuideStorage.Add(new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, aw, 1d, 2d));
            a._shapeGuides.Add(aw2);
            // x6 subtracts aw2 from a fixed operand. y1 adds ah to another, giving the row on
            // which x4, x7 and x8 sit.
            ushort x6 = a._shapeGuideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, aw2));
            a._shapeGuides.Add(x6);
            ushort y1 = a._shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)65531, ah, 0d));
            a._shapeGuides.Add(y1);
            ushort swAng = a._shapeGuideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.ArcTangent2, ah, dx));
            a._shapeGuides.Add(swAng);
            ushort mswAng = a._shapeGuideStorage.Add(new ShapeGuide("mswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            a._shapeGuides.Add(mswAng);
            ushort iy = a._shapeGuideStorage.Add(new ShapeGuide("iy", ShapeGuide.Formula.AddSubtract, (ushort)65531, idy, 0d));
            a._shapeGuides.Add(iy);
            ushort ix = a._shapeGuideStorage.Add(new ShapeGuide("ix", ShapeGuide.Formula.MultiplyDivide, wR, x3, 2d));
            a._shapeGuides.Add(ix);
            ushort q12 = a._shapeGuideStorage.Add(new ShapeGuide("q12", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            a._shapeGuides.Add(q12);
            ushort dang2 = a._shapeGuideStorage.Add(new ShapeGuide("dang2", ShapeGuide.Formula.ArcTangent2, idy, q12));
            a._shapeGuides.Add(dang2);
            // swAng2 = dang2 − swAng and mswAng2 is its negation. stAng3 = 65520 − swAng, and
            // swAng3 = swAng + dang2 sweeps from there.
            ushort swAng2 = a._shapeGuideStorage.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, dang2, 0d, swAng));
            a._shapeGuides.Add(swAng2);
            ushort mswAng2 = a._shapeGuideStorage.Add(new ShapeGuide("mswAng2", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng2));
            a._shapeGuides.Add(mswAng2);
            ushort stAng3 = a._shapeGuideStorage.Add(new ShapeGuide("stAng3", ShapeGuide.Formula.AddSubtract, (ushort)65520, 0d, swAng));
            a._shapeGuides.Add(stAng3);
            ushort swAng3 = a._shapeGuideStorage.Add(new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, swAng, dang2, 0d));
            a._shapeGuides.Add(swAng3);
            // stAng2 = 65520 − dang2. So stAng2 + swAng2 = 65520 − swAng = stAng3, and the arc
            // starting at stAng2 ends where the one starting at stAng3 begins.
            ushort stAng2 = a._shapeGuideStorage.Add(new ShapeGuide("stAng2", ShapeGuide.Formula.AddSubtract, (ushort)65520, 0d, dang2));
            a._shapeGuides.Add(stAng2);

            // The handles bound adj1 by a2 and adj2 by maxAdj2 as before, with positions taken
            // from the horizontal guides: (x7, y1), x4 and y1.
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, a2, x7, y1, true));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x4, (ushort)65531, true));
            a._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, (ushort)65530, y1, false));

            // The connection sites use x6, x4, q12, ix and x8 with y1 or fixed operands. ix is wR
            // + x3 halved.
            a._connectionSites.Add(new ConnectionSite((ushort)65526, x6, (ushort)65531));
            a._connectionSites.Add(new ConnectionSite((ushort)65526, x4, y1));
            a._connectionSites.Add(new ConnectionSite((ushort)65526, q12, (ushort)65531));
            a._connectionSites.Add(new ConnectionSite((ushort)65520, ix, (ushort)65529));
            a._connectionSites.Add(new ConnectionSite(0d, x8, y1));

            a._textRect = new AdjRect(65532, 65531, 65530, 65529);

            // The fill path runs from the x6 point through (x8, y1) and (x7, y1), follows two arcs
            // (stAng3 with swAng3, then stAng2 with swAng2) and returns to (x4, y1) before
            // closing.
            Geometry fillPath = Geometry.DefaultPreset;
            fillPath.MoveTo(x6, (ushort)65531);
            fillPath.LineTo(x8, y1);
            fillPath.LineTo(x7, y1);
            fillPath.ArcTo(wR, (ushort)65533, stAng3, swAng3);
            fillPath.ArcTo(wR, (ushort)65533, stAng2, swAng2);
            fillPath.LineTo(x4, y1);
            fillPath.Close();
            fillPath._stroke = false;
            fillPath._3dExtrusion = false;
            a._paths.Add(ref fillPath);

            // The shade path draws the arc region between the wR point and the th point.
            // DarkenLess fill and no stroke make it a shaded layer only.
            Geometry shadePath = Geometry.DefaultPreset;
            shadePath.MoveTo(wR, (ushort)65529);
            shadePath.ArcTo(wR, (ushort)65533, (ushort)65520, (ushort)65520);
            shadePath.LineTo(th, (ushort)65531);
            shadePath.ArcTo(wR, (ushort)65533, (ushort)65522, -5400000d);
            shadePath.Close();
            shadePath._stroke = false;
            shadePath._3dExtrusion = false;
            shadePath._fillMode = GeometryFillMode.DarkenLess;
            a._paths.Add(ref shadePath);

            // The outline path starts at (ix, iy) and traces the arc ending at (x4, y1) and the
            // straight points. It then follows the shade contour's arcs, without closing, and its
            // None fill mode adds edges only.
            Geometry outlinePath = Geometry.DefaultPreset;
            outlinePath.MoveTo(ix, iy);
            outlinePath.ArcTo(wR, (ushort)65533, stAng2, swAng2);
            outlinePath.LineTo(x4, y1);
            outlinePath.LineTo(x6, (ushort)65531);
            outlinePath.LineTo(x8, y1);
            outlinePath.LineTo(x7, y1);
            outlinePath.ArcTo(wR, (ushort)65533, stAng3, swAng);
            outlinePath.LineTo(wR, (ushort)65529);
            outlinePath.ArcTo(wR, (ushort)65533, (ushort)65520, (ushort)65520);
            outlinePath.LineTo(th, (ushort)65531);
            outlinePath.ArcTo(wR, (ushort)65533, (ushort)65522, -5400000d);
            outlinePath._3dExtrusion = false;
            outlinePath._fillMode = GeometryFillMode.None;
            a._paths.Add(ref outlinePath);

        }
    }
}
