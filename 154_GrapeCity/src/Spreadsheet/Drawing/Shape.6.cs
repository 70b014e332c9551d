/*
 * Fills a ShapeProperties with the guide formulas, adjust values, adjust handles, connection
 * sites, text rectangle and outline path of one preset shape. Each guide is appended to the shared
 * guide storage, and its ushort index comes back from Add. Later guides, handles, sites and path
 * commands refer to earlier guides only through those indices, so every guide has to be added
 * after the guides it reads. The guide chain works out an outer and an inner elliptical arc, then
 * an arrow tip with two base points, and the path traces those points in order.
 */
using GrapeCity.CalcEngine;

#nullable disable
namespace GrapeCity.Spreadsheet.Drawing
{
  public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
  {
    /// <summary>
		/// Adds the adjust values, guides, adjust handles, connection sites, text rectangle and path of a preset shape.
		/// </summary>
		/// <param name="shapeProperties">Shape Properties add to</param>
		private static void DefinePresetGeometry(ShapeProperties shapeProperties)
    {
      // The ref locals make each Add work on the ShapeProperties fields themselves. If these
      // members are value types, a plain local would be a copy, and the new guides and index lists
      // would be lost when the method returns.
      ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
      ref DynamicArray<ushort> adjustValues = ref shapeProperties._adjustValues;
      // Adjust values are stored as ordinary val guides in the same storage as the computed
      // guides. Their index is also recorded in _adjustValues, so the handles and the later
      // formulas can read and change them like any other guide.
      ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 12500.0));
      adjustValues.Add(adj1);
      // Like adj1 and adj5, this default is a raw constant. It is only used once it has been
      // clamped by aAng, which limits it to between 0 and maxAng.
      ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 1142319.0));
      adjustValues.Add(adj2);
      ushort adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 20457681.0));
      adjustValues.Add(adj3);
      // The defaults for adj3 and adj4 are not used directly. They go through the enAng and stAng
      // pins further down, which clamp each one to between 1 and PIE_360_DEGREE_ADJUSTMENT.
      ushort adj4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 10800000.0));
      adjustValues.Add(adj4);
      ushort adj5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 12500.0));
      adjustValues.Add(adj5);
      // From here on, every computed guide is recorded in _shapeGuides in the same order it is
      // created. Since each formula reads guides by index, adding them in this order means a
      // guide's inputs already exist when it is added.
      ref DynamicArray<ushort> shapeGuides = ref shapeProperties._shapeGuides;
      // pin clamps adj5 into the range 2 to 25000. With the default of 12500, a5 stays at 12500,
      // and an adj5 of 30000 would become 25000.
      ushort a5 = guideStorage.Add(new ShapeGuide("a5", ShapeGuide.Formula.pin, 2.0, adj5, 25000.0));
      shapeGuides.Add(a5);
      // maxAdj1 is a5 * 2 / 1. With a5 at 12500 it is 25000, so adj1 can never pass twice a5. The
      // fourth adjust handle uses this value as its upper radial limit.
      ushort maxAdj1 = guideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a5, 2.0, 1.0));
      shapeGuides.Add(maxAdj1);
      // a1 clamps adj1 into the range 2 to maxAdj1. With the defaults this gives pin(2, 12500,
      // 25000) = 12500.
      ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 2.0, adj1, maxAdj1));
      shapeGuides.Add(a1);
      ushort enAng = guideStorage.Add(new ShapeGuide("enAng", ShapeGuide.Formula.pin, 1.0, adj3, PIE_360_DEGREE_ADJUSTMENT));
      shapeGuides.Add(enAng);
      ushort stAng = guideStorage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.pin, 1.0, adj4, PIE_360_DEGREE_ADJUSTMENT));
      shapeGuides.Add(stAng);
      // Casting 65517 to ushort passes it as a guide index instead of a numeric constant, which
      // selects the overload that reads a guide. th scales that guide by a1 and divides by
      // SHAPE_GUIDE_ADJUSTMENT. thh does the same with a5.
      ushort th = guideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, a1, SHAPE_GUIDE_ADJUSTMENT));
      shapeGuides.Add(th);
      ushort thh = guideStorage.Add(new ShapeGuide("thh", ShapeGuide.Formula.MultiplyDivide, (ushort) 65517, a5, SHAPE_GUIDE_ADJUSTMENT));
      shapeGuides.Add(thh);
      // th2 is half of th. It is used to offset the arc radii so that each arc runs along an edge
      // of the band and not along its centre.
      ushort th2 = guideStorage.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1.0, 2.0));
      shapeGuides.Add(th2);
      // rw1 and rh1 are fixed guides plus th2 minus thh. They are the horizontal and vertical
      // radii of the outer arc, and rw2/rh2 below are smaller than these by th.
      ushort rw1 = guideStorage.Add(new ShapeGuide("rw1", ShapeGuide.Formula.AddSubtract, (ushort) 65510, th2, thh));
      shapeGuides.Add(rw1);
      ushort rh1 = guideStorage.Add(new ShapeGuide("rh1", ShapeGuide.Formula.AddSubtract, (ushort) 65501, th2, thh));
      shapeGuides.Add(rh1);
      ushort rw2 = guideStorage.Add(new ShapeGuide("rw2", ShapeGuide.Formula.AddSubtract, rw1, 0.0, th));
      shapeGuides.Add(rw2);
      ushort rh2 = guideStorage.Add(new ShapeGuide("rh2", ShapeGuide.Formula.AddSubtract, rh1, 0.0, th));
      shapeGuides.Add(rh2);
      // rw3 and rh3 are the inner radii plus th2. They give the radii of the middle line of the
      // band, which is used to place the tip and the inner start point.
      ushort rw3 = guideStorage.Add(new ShapeGuide("rw3", ShapeGuide.Formula.AddSubtract, rw2, th2, 0.0));
      shapeGuides.Add(rw3);
      ushort rh3 = guideStorage.Add(new ShapeGuide("rh3", ShapeGuide.Formula.AddSubtract, rh2, th2, 0.0));
      shapeGuides.Add(rh3);
      // The sin/cos pair followed by CosAtan2/SinAtan2 finds the point on an ellipse with radii
      // rw3 and rh3 at angle enAng. The same four-step pattern is used again for the A, E and
      // start-of-inner points.
      ushort wtH = guideStorage.Add(new ShapeGuide("wtH", ShapeGuide.Formula.sin, rw3, enAng));
      shapeGuides.Add(wtH);
      ushort htH = guideStorage.Add(new ShapeGuide("htH", ShapeGuide.Formula.cos, rh3, enAng));
      shapeGuides.Add(htH);
      ushort dxH = guideStorage.Add(new ShapeGuide("dxH", ShapeGuide.Formula.CosAtan2, rw3, htH, wtH));
      shapeGuides.Add(dxH);
      ushort dyH = guideStorage.Add(new ShapeGuide("dyH", ShapeGuide.Formula.SinAtan2, rh3, htH, wtH));
      shapeGuides.Add(dyH);
      // The offsets dxH and dyH are added to fixed guides 65527 and 65528, which turns them into
      // shape coordinates. Every later x guide adds its offset to 65527 and every y guide adds its
      // offset to 65528.
      ushort xH = guideStorage.Add(new ShapeGuide("xH", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dxH, 0.0));
      shapeGuides.Add(xH);
      ushort yH = guideStorage.Add(new ShapeGuide("yH", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dyH, 0.0));
      shapeGuides.Add(yH);
      // rI is the smaller inner radius. It is the circle radius used when the inner ellipse is
      // scaled to a circle in the intersection step further down.
      ushort rI = guideStorage.Add(new ShapeGuide("rI", ShapeGuide.Formula.min, rw2, rh2));
      shapeGuides.Add(rI);
      // u1 through u11 square the offsets of point H and combine them with the squared inner
      // radius. u6 = u4 * u5 / u1, u7 = u6 / u2, u8 = 1 - u7, u9 is its square root, and u11 = u4
      // / dxH / dyH.
      ushort u1 = guideStorage.Add(new ShapeGuide("u1", ShapeGuide.Formula.MultiplyDivide, dxH, dxH, 1.0));
      shapeGuides.Add(u1);
      ushort u2 = guideStorage.Add(new ShapeGuide("u2", ShapeGuide.Formula.MultiplyDivide, dyH, dyH, 1.0));
      shapeGuides.Add(u2);
      ushort u3 = guideStorage.Add(new ShapeGuide("u3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1.0));
      shapeGuides.Add(u3);
      ushort u4 = guideStorage.Add(new ShapeGuide("u4", ShapeGuide.Formula.AddSubtract, u1, 0.0, u3));
      shapeGuides.Add(u4);
      ushort u5 = guideStorage.Add(new ShapeGuide("u5", ShapeGuide.Formula.AddSubtract, u2, 0.0, u3));
      shapeGuides.Add(u5);
      ushort u6 = guideStorage.Add(new ShapeGuide("u6", ShapeGuide.Formula.MultiplyDivide, u4, u5, u1));
      shapeGuides.Add(u6);
      ushort u7 = guideStorage.Add(new ShapeGuide("u7", ShapeGuide.Formula.MultiplyDivide, u6, 1.0, u2));
      shapeGuides.Add(u7);
      ushort u8 = guideStorage.Add(new ShapeGuide("u8", ShapeGuide.Formula.AddSubtract, 1.0, 0.0, u7));
      shapeGuides.Add(u8);
      ushort u9 = guideStorage.Add(new ShapeGuide("u9", ShapeGuide.Formula.SquareRoot, u8));
      shapeGuides.Add(u9);
      ushort u10 = guideStorage.Add(new ShapeGuide("u10", ShapeGuide.Formula.MultiplyDivide, u4, 1.0, dxH));
      shapeGuides.Add(u10);
      ushort u11 = guideStorage.Add(new ShapeGuide("u11", ShapeGuide.Formula.MultiplyDivide, u10, 1.0, dyH));
      shapeGuides.Add(u11);
      // AddDivide computes (1 + u9) / u11, and u13 then takes the two-argument arctangent of that
      // value against 1. u13 is the angle that limits how far the arrow sweep can open.
      ushort u12 = guideStorage.Add(new ShapeGuide("u12", ShapeGuide.Formula.AddDivide, 1.0, u9, u11));
      shapeGuides.Add(u12);
      ushort u13 = guideStorage.Add(new ShapeGuide("u13", ShapeGuide.Formula.ArcTangent2, 1.0, u12));
      shapeGuides.Add(u13);
      // This pair maps a negative angle into the positive range. u14 adds 21600000, and u15 keeps
      // u13 when it is positive and uses u14 otherwise. For example, u13 = -600000 gives u15 =
      // 21000000.
      ushort u14 = guideStorage.Add(new ShapeGuide("u14", ShapeGuide.Formula.AddSubtract, u13, 21600000.0, 0.0));
      shapeGuides.Add(u14);
      ushort u15 = guideStorage.Add(new ShapeGuide("u15", ShapeGuide.Formula.IfElse, u13, u13, u14));
      shapeGuides.Add(u15);
      ushort u16 = guideStorage.Add(new ShapeGuide("u16", ShapeGuide.Formula.AddSubtract, u15, 0.0, enAng));
      shapeGuides.Add(u16);
      ushort u17 = guideStorage.Add(new ShapeGuide("u17", ShapeGuide.Formula.AddSubtract, u16, 21600000.0, 0.0));
      shapeGuides.Add(u17);
      // Same wrap as u15, applied to the difference between u15 and the end angle enAng.
      ushort u18 = guideStorage.Add(new ShapeGuide("u18", ShapeGuide.Formula.IfElse, u16, u16, u17));
      shapeGuides.Add(u18);
      // u19 compares u18 with fixed guide 65522. If u19 is positive, u21 takes u18 minus 21600000,
      // otherwise u18 itself. maxAng is the absolute value of that result.
      ushort u19 = guideStorage.Add(new ShapeGuide("u19", ShapeGuide.Formula.AddSubtract, u18, 0.0, (ushort) 65522));
      shapeGuides.Add(u19);
      ushort u20 = guideStorage.Add(new ShapeGuide("u20", ShapeGuide.Formula.AddSubtract, u18, 0.0, 21600000.0));
      shapeGuides.Add(u20);
      ushort u21 = guideStorage.Add(new ShapeGuide("u21", ShapeGuide.Formula.IfElse, u19, u20, u18));
      shapeGuides.Add(u21);
      ushort maxAng = guideStorage.Add(new ShapeGuide("maxAng", ShapeGuide.Formula.abs, u21));
      shapeGuides.Add(maxAng);
      // aAng clamps adj2 into the range 0 to maxAng. ptAng, the tip angle, is enAng plus aAng.
      ushort aAng = guideStorage.Add(new ShapeGuide("aAng", ShapeGuide.Formula.pin, 0.0, adj2, maxAng));
      shapeGuides.Add(aAng);
      ushort ptAng = guideStorage.Add(new ShapeGuide("ptAng", ShapeGuide.Formula.AddSubtract, enAng, aAng, 0.0));
      shapeGuides.Add(ptAng);
      // Point A is on the middle-band ellipse at angle ptAng. It is the arrow tip and is used as
      // both a handle position and a connection site.
      ushort wtA = guideStorage.Add(new ShapeGuide("wtA", ShapeGuide.Formula.sin, rw3, ptAng));
      shapeGuides.Add(wtA);
      ushort htA = guideStorage.Add(new ShapeGuide("htA", ShapeGuide.Formula.cos, rh3, ptAng));
      shapeGuides.Add(htA);
      ushort dxA = guideStorage.Add(new ShapeGuide("dxA", ShapeGuide.Formula.CosAtan2, rw3, htA, wtA));
      shapeGuides.Add(dxA);
      ushort dyA = guideStorage.Add(new ShapeGuide("dyA", ShapeGuide.Formula.SinAtan2, rh3, htA, wtA));
      shapeGuides.Add(dyA);
      ushort xA = guideStorage.Add(new ShapeGuide("xA", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dxA, 0.0));
      shapeGuides.Add(xA);
      ushort yA = guideStorage.Add(new ShapeGuide("yA", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dyA, 0.0));
      shapeGuides.Add(yA);
      // Point E is on the outer ellipse (rw1, rh1) at the start angle stAng. The path begins here,
      // and the second adjust handle sits here.
      ushort wtE = guideStorage.Add(new ShapeGuide("wtE", ShapeGuide.Formula.sin, rw1, stAng));
      shapeGuides.Add(wtE);
      ushort htE = guideStorage.Add(new ShapeGuide("htE", ShapeGuide.Formula.cos, rh1, stAng));
      shapeGuides.Add(htE);
      ushort dxE = guideStorage.Add(new ShapeGuide("dxE", ShapeGuide.Formula.CosAtan2, rw1, htE, wtE));
      shapeGuides.Add(dxE);
      ushort dyE = guideStorage.Add(new ShapeGuide("dyE", ShapeGuide.Formula.SinAtan2, rh1, htE, wtE));
      shapeGuides.Add(dyE);
      ushort xE = guideStorage.Add(new ShapeGuide("xE", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dxE, 0.0));
      shapeGuides.Add(xE);
      ushort yE = guideStorage.Add(new ShapeGuide("yE", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dyE, 0.0));
      shapeGuides.Add(yE);
      // Points G and B lie thh away from H, on either side of it along the direction of ptAng: G
      // adds the offset and B subtracts it. They are the outer and inner base corners of the
      // arrowhead.
      ushort dxG = guideStorage.Add(new ShapeGuide("dxG", ShapeGuide.Formula.cos, thh, ptAng));
      shapeGuides.Add(dxG);
      ushort dyG = guideStorage.Add(new ShapeGuide("dyG", ShapeGuide.Formula.sin, thh, ptAng));
      shapeGuides.Add(dyG);
      ushort xG = guideStorage.Add(new ShapeGuide("xG", ShapeGuide.Formula.AddSubtract, xH, dxG, 0.0));
      shapeGuides.Add(xG);
      ushort yG = guideStorage.Add(new ShapeGuide("yG", ShapeGuide.Formula.AddSubtract, yH, dyG, 0.0));
      shapeGuides.Add(yG);
      ushort dxB = guideStorage.Add(new ShapeGuide("dxB", ShapeGuide.Formula.cos, thh, ptAng));
      shapeGuides.Add(dxB);
      ushort dyB = guideStorage.Add(new ShapeGuide("dyB", ShapeGuide.Formula.sin, thh, ptAng));
      shapeGuides.Add(dyB);
      ushort xB = guideStorage.Add(new ShapeGuide("xB", ShapeGuide.Formula.AddSubtract, xH, 0.0, dxB));
      shapeGuides.Add(xB);
      ushort yB = guideStorage.Add(new ShapeGuide("yB", ShapeGuide.Formula.AddSubtract, yH, 0.0, dyB));
      shapeGuides.Add(yB);
      // sx1/sy1 and sx2/sy2 give B and G relative to the fixed centre guides, so that the line
      // through them can be intersected with arcs centred at the origin.
      ushort sx1 = guideStorage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, xB, 0.0, (ushort) 65527));
      shapeGuides.Add(sx1);
      ushort sy1 = guideStorage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, yB, 0.0, (ushort) 65528));
      shapeGuides.Add(sy1);
      ushort sx2 = guideStorage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, xG, 0.0, (ushort) 65527));
      shapeGuides.Add(sx2);
      ushort sy2 = guideStorage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, yG, 0.0, (ushort) 65528));
      shapeGuides.Add(sy2);
      // rO is the smaller outer radius. Multiplying x by rO/rw1 and y by rO/rh1 turns the outer
      // ellipse into a circle of radius rO. This lets a circle-line intersection find where line
      // BG meets the outer arc.
      ushort rO = guideStorage.Add(new ShapeGuide("rO", ShapeGuide.Formula.min, rw1, rh1));
      shapeGuides.Add(rO);
      ushort x1O = guideStorage.Add(new ShapeGuide("x1O", ShapeGuide.Formula.MultiplyDivide, sx1, rO, rw1));
      shapeGuides.Add(x1O);
      ushort y1O = guideStorage.Add(new ShapeGuide("y1O", ShapeGuide.Formula.MultiplyDivide, sy1, rO, rh1));
      shapeGuides.Add(y1O);
      ushort x2O = guideStorage.Add(new ShapeGuide("x2O", ShapeGuide.Formula.MultiplyDivide, sx2, rO, rw1));
      shapeGuides.Add(x2O);
      ushort y2O = guideStorage.Add(new ShapeGuide("y2O", ShapeGuide.Formula.MultiplyDivide, sy2, rO, rh1));
      shapeGuides.Add(y2O);
      // dxO, dyO and their length dO give the direction of the scaled line from B to G. mod is the
      // square root of the sum of the squared operands, with 0 as the third operand.
      ushort dxO = guideStorage.Add(new ShapeGuide("dxO", ShapeGuide.Formula.AddSubtract, x2O, 0.0, x1O));
      shapeGuides.Add(dxO);
      ushort dyO = guideStorage.Add(new ShapeGuide("dyO", ShapeGuide.Formula.AddSubtract, y2O, 0.0, y1O));
      shapeGuides.Add(dyO);
      ushort dO = guideStorage.Add(new ShapeGuide("dO", ShapeGuide.Formula.mod, dxO, dyO, 0.0));
      shapeGuides.Add(dO);
      // DO = x1O * y2O - x2O * y1O is the cross product from the standard line-circle
      // intersection. q7 = rO² * dO² - DO² is its discriminant.
      ushort q1 = guideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, x1O, y2O, 1.0));
      shapeGuides.Add(q1);
      ushort q2 = guideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, x2O, y1O, 1.0));
      shapeGuides.Add(q2);
      ushort DO = guideStorage.Add(new ShapeGuide("DO", ShapeGuide.Formula.AddSubtract, q1, 0.0, q2));
      shapeGuides.Add(DO);
      ushort q3 = guideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, rO, rO, 1.0));
      shapeGuides.Add(q3);
      ushort q4 = guideStorage.Add(new ShapeGuide("q4", ShapeGuide.Formula.MultiplyDivide, dO, dO, 1.0));
      shapeGuides.Add(q4);
      ushort q5 = guideStorage.Add(new ShapeGuide("q5", ShapeGuide.Formula.MultiplyDivide, q3, q4, 1.0));
      shapeGuides.Add(q5);
      ushort q6 = guideStorage.Add(new ShapeGuide("q6", ShapeGuide.Formula.MultiplyDivide, DO, DO, 1.0));
      shapeGuides.Add(q6);
      ushort q7 = guideStorage.Add(new ShapeGuide("q7", ShapeGuide.Formula.AddSubtract, q5, 0.0, q6));
      shapeGuides.Add(q7);
      // A negative discriminant means the line misses the circle. max clamps it to 0 so the square
      // root stays defined, and both roots then collapse to the single closest point.
      ushort q8 = guideStorage.Add(new ShapeGuide("q8", ShapeGuide.Formula.max, q7, 0.0));
      shapeGuides.Add(q8);
      ushort sdelO = guideStorage.Add(new ShapeGuide("sdelO", ShapeGuide.Formula.SquareRoot, q8));
      shapeGuides.Add(sdelO);
      // sdyO is the sign of dyO with zero counted as positive. ndyO negates dyO, and IfElse picks
      // -1 only when ndyO is positive. For example, dyO = -3 gives ndyO = 3 and sdyO = -1, and dyO
      // = 0 gives 1.
      ushort ndyO = guideStorage.Add(new ShapeGuide("ndyO", ShapeGuide.Formula.MultiplyDivide, dyO, -1.0, 1.0));
      shapeGuides.Add(ndyO);
      ushort sdyO = guideStorage.Add(new ShapeGuide("sdyO", ShapeGuide.Formula.IfElse, ndyO, -1.0, 1.0));
      shapeGuides.Add(sdyO);
      ushort q9 = guideStorage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxO, 1.0));
      shapeGuides.Add(q9);
      ushort q10 = guideStorage.Add(new ShapeGuide("q10", ShapeGuide.Formula.MultiplyDivide, q9, sdelO, 1.0));
      shapeGuides.Add(q10);
      ushort q11 = guideStorage.Add(new ShapeGuide("q11", ShapeGuide.Formula.MultiplyDivide, DO, dyO, 1.0));
      shapeGuides.Add(q11);
      // dxF1 = (DO * dyO + sdyO * dxO * sqrt) / dO² and dxF2 uses minus instead. These are the two
      // x roots of the intersection. dyF1 and dyF2 below are the matching y roots, built from -DO
      // * dxO and |dyO| * sqrt.
      ushort dxF1 = guideStorage.Add(new ShapeGuide("dxF1", ShapeGuide.Formula.AddDivide, q11, q10, q4));
      shapeGuides.Add(dxF1);
      ushort q12 = guideStorage.Add(new ShapeGuide("q12", ShapeGuide.Formula.AddSubtract, q11, 0.0, q10));
      shapeGuides.Add(q12);
      ushort dxF2 = guideStorage.Add(new ShapeGuide("dxF2", ShapeGuide.Formula.MultiplyDivide, q12, 1.0, q4));
      shapeGuides.Add(dxF2);
      ushort adyO = guideStorage.Add(new ShapeGuide("adyO", ShapeGuide.Formula.abs, dyO));
      shapeGuides.Add(adyO);
      ushort q13 = guideStorage.Add(new ShapeGuide("q13", ShapeGuide.Formula.MultiplyDivide, adyO, sdelO, 1.0));
      shapeGuides.Add(q13);
      ushort q14 = guideStorage.Add(new ShapeGuide("q14", ShapeGuide.Formula.MultiplyDivide, DO, dxO, -1.0));
      shapeGuides.Add(q14);
      ushort dyF1 = guideStorage.Add(new ShapeGuide("dyF1", ShapeGuide.Formula.AddDivide, q14, q13, q4));
      shapeGuides.Add(dyF1);
      ushort q15 = guideStorage.Add(new ShapeGuide("q15", ShapeGuide.Formula.AddSubtract, q14, 0.0, q13));
      shapeGuides.Add(q15);
      ushort dyF2 = guideStorage.Add(new ShapeGuide("dyF2", ShapeGuide.Formula.MultiplyDivide, q15, 1.0, q4));
      shapeGuides.Add(dyF2);
      // q16 to q21 measure how far each root is from G (x2O, y2O). q22 is the second distance
      // minus the first, so a positive q22 means root 1 is the nearer one.
      ushort q16 = guideStorage.Add(new ShapeGuide("q16", ShapeGuide.Formula.AddSubtract, x2O, 0.0, dxF1));
      shapeGuides.Add(q16);
      ushort q17 = guideStorage.Add(new ShapeGuide("q17", ShapeGuide.Formula.AddSubtract, x2O, 0.0, dxF2));
      shapeGuides.Add(q17);
      ushort q18 = guideStorage.Add(new ShapeGuide("q18", ShapeGuide.Formula.AddSubtract, y2O, 0.0, dyF1));
      shapeGuides.Add(q18);
      ushort q19 = guideStorage.Add(new ShapeGuide("q19", ShapeGuide.Formula.AddSubtract, y2O, 0.0, dyF2));
      shapeGuides.Add(q19);
      ushort q20 = guideStorage.Add(new ShapeGuide("q20", ShapeGuide.Formula.mod, q16, q18, 0.0));
      shapeGuides.Add(q20);
      ushort q21 = guideStorage.Add(new ShapeGuide("q21", ShapeGuide.Formula.mod, q17, q19, 0.0));
      shapeGuides.Add(q21);
      ushort q22 = guideStorage.Add(new ShapeGuide("q22", ShapeGuide.Formula.AddSubtract, q21, 0.0, q20));
      shapeGuides.Add(q22);
      // IfElse keeps root 1 when q22 is positive and root 2 otherwise, so F is always the
      // intersection nearest G.
      ushort dxF = guideStorage.Add(new ShapeGuide("dxF", ShapeGuide.Formula.IfElse, q22, dxF1, dxF2));
      shapeGuides.Add(dxF);
      ushort dyF = guideStorage.Add(new ShapeGuide("dyF", ShapeGuide.Formula.IfElse, q22, dyF1, dyF2));
      shapeGuides.Add(dyF);
      // This multiplies by rw1 / rO and rh1 / rO, which reverses the circle scaling and puts F
      // back on the outer ellipse before it is shifted to shape coordinates.
      ushort sdxF = guideStorage.Add(new ShapeGuide("sdxF", ShapeGuide.Formula.MultiplyDivide, dxF, rw1, rO));
      shapeGuides.Add(sdxF);
      ushort sdyF = guideStorage.Add(new ShapeGuide("sdyF", ShapeGuide.Formula.MultiplyDivide, dyF, rh1, rO));
      shapeGuides.Add(sdyF);
      ushort xF = guideStorage.Add(new ShapeGuide("xF", ShapeGuide.Formula.AddSubtract, (ushort) 65527, sdxF, 0.0));
      shapeGuides.Add(xF);
      ushort yF = guideStorage.Add(new ShapeGuide("yF", ShapeGuide.Formula.AddSubtract, (ushort) 65528, sdyF, 0.0));
      shapeGuides.Add(yF);
      // The inner arc repeats the outer steps. It scales by rI / rw2 and rI / rh2, intersects line
      // BG with the circle of radius rI, and clamps the discriminant v7 at 0. It reuses sdyO from
      // the outer pass for the sign term.
      ushort x1I = guideStorage.Add(new ShapeGuide("x1I", ShapeGuide.Formula.MultiplyDivide, sx1, rI, rw2));
      shapeGuides.Add(x1I);
      ushort y1I = guideStorage.Add(new ShapeGuide("y1I", ShapeGuide.Formula.MultiplyDivide, sy1, rI, rh2));
      shapeGuides.Add(y1I);
      ushort x2I = guideStorage.Add(new ShapeGuide("x2I", ShapeGuide.Formula.MultiplyDivide, sx2, rI, rw2));
      shapeGuides.Add(x2I);
      ushort y2I = guideStorage.Add(new ShapeGuide("y2I", ShapeGuide.Formula.MultiplyDivide, sy2, rI, rh2));
      shapeGuides.Add(y2I);
      ushort dxI = guideStorage.Add(new ShapeGuide("dxI", ShapeGuide.Formula.AddSubtract, x2I, 0.0, x1I));
      shapeGuides.Add(dxI);
      ushort dyI = guideStorage.Add(new ShapeGuide("dyI", ShapeGuide.Formula.AddSubtract, y2I, 0.0, y1I));
      shapeGuides.Add(dyI);
      ushort dI = guideStorage.Add(new ShapeGuide("dI", ShapeGuide.Formula.mod, dxI, dyI, 0.0));
      shapeGuides.Add(dI);
      ushort v1 = guideStorage.Add(new ShapeGuide("v1", ShapeGuide.Formula.MultiplyDivide, x1I, y2I, 1.0));
      shapeGuides.Add(v1);
      ushort v2 = guideStorage.Add(new ShapeGuide("v2", ShapeGuide.Formula.MultiplyDivide, x2I, y1I, 1.0));
      shapeGuides.Add(v2);
      ushort DI = guideStorage.Add(new ShapeGuide("DI", ShapeGuide.Formula.AddSubtract, v1, 0.0, v2));
      shapeGuides.Add(DI);
      ushort v3 = guideStorage.Add(new ShapeGuide("v3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1.0));
      shapeGuides.Add(v3);
      ushort v4 = guideStorage.Add(new ShapeGuide("v4", ShapeGuide.Formula.MultiplyDivide, dI, dI, 1.0));
      shapeGuides.Add(v4);
      ushort v5 = guideStorage.Add(new ShapeGuide("v5", ShapeGuide.Formula.MultiplyDivide, v3, v4, 1.0));
      shapeGuides.Add(v5);
      ushort v6 = guideStorage.Add(new ShapeGuide("v6", ShapeGuide.Formula.MultiplyDivide, DI, DI, 1.0));
      shapeGuides.Add(v6);
      ushort v7 = guideStorage.Add(new ShapeGuide("v7", ShapeGuide.Formula.AddSubtract, v5, 0.0, v6));
      shapeGuides.Add(v7);
      ushort v8 = guideStorage.Add(new ShapeGuide("v8", ShapeGuide.Formula.max, v7, 0.0));
      shapeGuides.Add(v8);
      ushort sdelI = guideStorage.Add(new ShapeGuide("sdelI", ShapeGuide.Formula.SquareRoot, v8));
      shapeGuides.Add(sdelI);
      ushort v9 = guideStorage.Add(new ShapeGuide("v9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxI, 1.0));
      shapeGuides.Add(v9);
      ushort v10 = guideStorage.Add(new ShapeGuide("v10", ShapeGuide.Formula.MultiplyDivide, v9, sdelI, 1.0));
      shapeGuides.Add(v10);
      ushort v11 = guideStorage.Add(new ShapeGuide("v11", ShapeGuide.Formula.MultiplyDivide, DI, dyI, 1.0));
      shapeGuides.Add(v11);
      // These are the two inner roots, built the same way as dxF1/dxF2 but from DI, dxI and dyI.
      ushort dxC1 = guideStorage.Add(new ShapeGuide("dxC1", ShapeGuide.Formula.AddDivide, v11, v10, v4));
      shapeGuides.Add(dxC1);
      ushort v12 = guideStorage.Add(new ShapeGuide("v12", ShapeGuide.Formula.AddSubtract, v11, 0.0, v10));
      shapeGuides.Add(v12);
      ushort dxC2 = guideStorage.Add(new ShapeGuide("dxC2", ShapeGuide.Formula.MultiplyDivide, v12, 1.0, v4));
      shapeGuides.Add(dxC2);
      ushort adyI = guideStorage.Add(new ShapeGuide("adyI", ShapeGuide.Formula.abs, dyI));
      shapeGuides.Add(adyI);
      ushort v13 = guideStorage.Add(new ShapeGuide("v13", ShapeGuide.Formula.MultiplyDivide, adyI, sdelI, 1.0));
      shapeGuides.Add(v13);
      ushort v14 = guideStorage.Add(new ShapeGuide("v14", ShapeGuide.Formula.MultiplyDivide, DI, dxI, -1.0));
      shapeGuides.Add(v14);
      ushort dyC1 = guideStorage.Add(new ShapeGuide("dyC1", ShapeGuide.Formula.AddDivide, v14, v13, v4));
      shapeGuides.Add(dyC1);
      ushort v15 = guideStorage.Add(new ShapeGuide("v15", ShapeGuide.Formula.AddSubtract, v14, 0.0, v13));
      shapeGuides.Add(v15);
      ushort dyC2 = guideStorage.Add(new ShapeGuide("dyC2", ShapeGuide.Formula.MultiplyDivide, v15, 1.0, v4));
      shapeGuides.Add(dyC2);
      // Unlike the outer pass, these distances are measured from x1I/y1I, which comes from B. So
      // the chosen inner point C is the root nearest B.
      ushort v16 = guideStorage.Add(new ShapeGuide("v16", ShapeGuide.Formula.AddSubtract, x1I, 0.0, dxC1));
      shapeGuides.Add(v16);
      ushort v17 = guideStorage.Add(new ShapeGuide("v17", ShapeGuide.Formula.AddSubtract, x1I, 0.0, dxC2));
      shapeGuides.Add(v17);
      ushort v18 = guideStorage.Add(new ShapeGuide("v18", ShapeGuide.Formula.AddSubtract, y1I, 0.0, dyC1));
      shapeGuides.Add(v18);
      ushort v19 = guideStorage.Add(new ShapeGuide("v19", ShapeGuide.Formula.AddSubtract, y1I, 0.0, dyC2));
      shapeGuides.Add(v19);
      ushort v20 = guideStorage.Add(new ShapeGuide("v20", ShapeGuide.Formula.mod, v16, v18, 0.0));
      shapeGuides.Add(v20);
      ushort v21 = guideStorage.Add(new ShapeGuide("v21", ShapeGuide.Formula.mod, v17, v19, 0.0));
      shapeGuides.Add(v21);
      ushort v22 = guideStorage.Add(new ShapeGuide("v22", ShapeGuide.Formula.AddSubtract, v21, 0.0, v20));
      shapeGuides.Add(v22);
      ushort dxC = guideStorage.Add(new ShapeGuide("dxC", ShapeGuide.Formula.IfElse, v22, dxC1, dxC2));
      shapeGuides.Add(dxC);
      ushort dyC = guideStorage.Add(new ShapeGuide("dyC", ShapeGuide.Formula.IfElse, v22, dyC1, dyC2));
      shapeGuides.Add(dyC);
      // Multiplying by rw2 / rI and rh2 / rI undoes the inner circle scaling, so C lies on the
      // inner ellipse.
      ushort sdxC = guideStorage.Add(new ShapeGuide("sdxC", ShapeGuide.Formula.MultiplyDivide, dxC, rw2, rI));
      shapeGuides.Add(sdxC);
      ushort sdyC = guideStorage.Add(new ShapeGuide("sdyC", ShapeGuide.Formula.MultiplyDivide, dyC, rh2, rI));
      shapeGuides.Add(sdyC);
      ushort xC = guideStorage.Add(new ShapeGuide("xC", ShapeGuide.Formula.AddSubtract, (ushort) 65527, sdxC, 0.0));
      shapeGuides.Add(xC);
      ushort yC = guideStorage.Add(new ShapeGuide("yC", ShapeGuide.Formula.AddSubtract, (ushort) 65528, sdyC, 0.0));
      shapeGuides.Add(yC);
      // istAng is the angle of C, with negative results moved into the positive range by adding
      // 21600000. The inner arc starts from this angle.
      ushort ist0 = guideStorage.Add(new ShapeGuide("ist0", ShapeGuide.Formula.ArcTangent2, sdxC, sdyC));
      shapeGuides.Add(ist0);
      ushort ist1 = guideStorage.Add(new ShapeGuide("ist1", ShapeGuide.Formula.AddSubtract, ist0, 21600000.0, 0.0));
      shapeGuides.Add(ist1);
      ushort istAng = guideStorage.Add(new ShapeGuide("istAng", ShapeGuide.Formula.IfElse, ist0, ist0, ist1));
      shapeGuides.Add(istAng);
      // The inner sweep runs from istAng back to stAng. If isw1 is positive, 21600000 is
      // subtracted, so the sweep is never positive and the inner arc is drawn in the reverse
      // direction from the outer one.
      ushort isw1 = guideStorage.Add(new ShapeGuide("isw1", ShapeGuide.Formula.AddSubtract, stAng, 0.0, istAng));
      shapeGuides.Add(isw1);
      ushort isw2 = guideStorage.Add(new ShapeGuide("isw2", ShapeGuide.Formula.AddSubtract, isw1, 0.0, 21600000.0));
      shapeGuides.Add(isw2);
      ushort iswAng = guideStorage.Add(new ShapeGuide("iswAng", ShapeGuide.Formula.IfElse, isw1, isw2, isw1));
      shapeGuides.Add(iswAng);
      // p3 is the distance between F and C, and p5 is half that distance minus thh. If p5 is
      // positive the arrowhead is narrower than the band, and the base corners snap to F and C
      // instead of G and B.
      ushort p1 = guideStorage.Add(new ShapeGuide("p1", ShapeGuide.Formula.AddSubtract, xF, 0.0, xC));
      shapeGuides.Add(p1);
      ushort p2 = guideStorage.Add(new ShapeGuide("p2", ShapeGuide.Formula.AddSubtract, yF, 0.0, yC));
      shapeGuides.Add(p2);
      ushort p3 = guideStorage.Add(new ShapeGuide("p3", ShapeGuide.Formula.mod, p1, p2, 0.0));
      shapeGuides.Add(p3);
      ushort p4 = guideStorage.Add(new ShapeGuide("p4", ShapeGuide.Formula.MultiplyDivide, p3, 1.0, 2.0));
      shapeGuides.Add(p4);
      ushort p5 = guideStorage.Add(new ShapeGuide("p5", ShapeGuide.Formula.AddSubtract, p4, 0.0, thh));
      shapeGuides.Add(p5);
      // xGp, yGp, xBp and yBp are the base corners the path actually uses. With half of F–C at 30
      // and thh at 20, p5 = 10 > 0, so the corners are F and C.
      ushort xGp = guideStorage.Add(new ShapeGuide("xGp", ShapeGuide.Formula.IfElse, p5, xF, xG));
      shapeGuides.Add(xGp);
      ushort yGp = guideStorage.Add(new ShapeGuide("yGp", ShapeGuide.Formula.IfElse, p5, yF, yG));
      shapeGuides.Add(yGp);
      ushort xBp = guideStorage.Add(new ShapeGuide("xBp", ShapeGuide.Formula.IfElse, p5, xC, xB));
      shapeGuides.Add(xBp);
      ushort yBp = guideStorage.Add(new ShapeGuide("yBp", ShapeGuide.Formula.IfElse, p5, yC, yB));
      shapeGuides.Add(yBp);
      // en2 is the angle of F, wrapped to be non-negative. swAng is the outer sweep from stAng to
      // en2, wrapped the same way, so the outer arc always turns in the positive direction.
      ushort en0 = guideStorage.Add(new ShapeGuide("en0", ShapeGuide.Formula.ArcTangent2, sdxF, sdyF));
      shapeGuides.Add(en0);
      ushort en1 = guideStorage.Add(new ShapeGuide("en1", ShapeGuide.Formula.AddSubtract, en0, 21600000.0, 0.0));
      shapeGuides.Add(en1);
      ushort en2 = guideStorage.Add(new ShapeGuide("en2", ShapeGuide.Formula.IfElse, en0, en0, en1));
      shapeGuides.Add(en2);
      ushort sw0 = guideStorage.Add(new ShapeGuide("sw0", ShapeGuide.Formula.AddSubtract, en2, 0.0, stAng));
      shapeGuides.Add(sw0);
      ushort sw1 = guideStorage.Add(new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, sw0, 21600000.0, 0.0));
      shapeGuides.Add(sw1);
      ushort swAng = guideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw0, sw0, sw1));
      shapeGuides.Add(swAng);
      // The start point on the middle-band ellipse at stAng is found the same way as the other
      // points. The names _dxI/_dyI are kept apart from the dxI/dyI guides used in the inner
      // intersection.
      ushort wtI = guideStorage.Add(new ShapeGuide("wtI", ShapeGuide.Formula.sin, rw3, stAng));
      shapeGuides.Add(wtI);
      ushort htI = guideStorage.Add(new ShapeGuide("htI", ShapeGuide.Formula.cos, rh3, stAng));
      shapeGuides.Add(htI);
      ushort dxIStart = guideStorage.Add(new ShapeGuide("_dxI", ShapeGuide.Formula.CosAtan2, rw3, htI, wtI));
      shapeGuides.Add(dxIStart);
      ushort dyIStart = guideStorage.Add(new ShapeGuide("_dyI", ShapeGuide.Formula.SinAtan2, rh3, htI, wtI));
      shapeGuides.Add(dyIStart);
      ushort xI = guideStorage.Add(new ShapeGuide("xI", ShapeGuide.Formula.AddSubtract, (ushort) 65527, dxIStart, 0.0));
      shapeGuides.Add(xI);
      ushort yI = guideStorage.Add(new ShapeGuide("yI", ShapeGuide.Formula.AddSubtract, (ushort) 65528, dyIStart, 0.0));
      shapeGuides.Add(yI);
      // The connection-site angles are derived from fixed guides. aI is stAng minus guide 65520,
      // and aA and aB are ptAng plus guides 65520 and 65522.
      ushort aI = guideStorage.Add(new ShapeGuide("aI", ShapeGuide.Formula.AddSubtract, stAng, 0.0, (ushort) 65520));
      shapeGuides.Add(aI);
      ushort aA = guideStorage.Add(new ShapeGuide("aA", ShapeGuide.Formula.AddSubtract, ptAng, (ushort) 65520, 0.0));
      shapeGuides.Add(aA);
      ushort aB = guideStorage.Add(new ShapeGuide("aB", ShapeGuide.Formula.AddSubtract, ptAng, (ushort) 65522, 0.0));
      shapeGuides.Add(aB);
      // idx and idy project the outer radii at a fixed angle of 2700000. il, ir, it and ib then
      // move them out from the fixed centre guides to give the edges of the text rectangle.
      ushort idx = guideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, rw1, 2700000.0));
      shapeGuides.Add(idx);
      ushort idy = guideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, rh1, 2700000.0));
      shapeGuides.Add(idy);
      ushort il = guideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, (ushort) 65527, 0.0, idx));
      shapeGuides.Add(il);
      ushort ir = guideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort) 65527, idx, 0.0));
      shapeGuides.Add(ir);
      ushort it = guideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, (ushort) 65528, 0.0, idy));
      shapeGuides.Add(it);
      ushort ib = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort) 65528, idy, 0.0));
      shapeGuides.Add(ib);
      // The first polar handle sits at the tip A and moves adj2 between 0 and maxAng, the same
      // range aAng clamps to.
      shapeProperties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 0.0, maxAng, xA, yA, false));
      // This handle, at point E on the outer arc, moves the start angle adj4 within the same range
      // the stAng pin uses.
      shapeProperties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj4, 0.0, PIE_360_DEGREE_ADJUSTMENT, xE, yE, false));
      // The third handle, at B, changes adj5 within 0 to 25000, matching the upper bound of the a5
      // pin.
      shapeProperties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj5, 0.0, 25000.0, xB, yB, true));
      // This overload drives two values from one handle at F. It changes adj1 radially up to
      // maxAdj1 and adj3 angularly up to PIE_360_DEGREE_ADJUSTMENT.
      shapeProperties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0.0, maxAdj1, adj3, 0.0, PIE_360_DEGREE_ADJUSTMENT, xF, yF));
      // Each connection site takes an angle guide followed by x and y guides. The base-corner
      // sites use the snapped xGp/yGp and xBp/yBp, so they stay on the outline.
      shapeProperties._connectionSites.Add(new ConnectionSite(aI, xI, yI));
      shapeProperties._connectionSites.Add(new ConnectionSite(ptAng, xGp, yGp));
      shapeProperties._connectionSites.Add(new ConnectionSite(aA, xA, yA));
      shapeProperties._connectionSites.Add(new ConnectionSite(aB, xBp, yBp));
      shapeProperties._textRect = new AdjRect(il, it, ir, ib);
      // The outline is traced in order: from E along the outer arc to F's angle, across the
      // arrowhead G–A–B, to C, back along the inner arc, then Close returns to E.
      Geometry defaultPreset = Geometry.DefaultPreset;
      defaultPreset.MoveTo(xE, yE);
      // ArcTo continues from the current point, so the arc starts at E. Its centre is determined
      // by that point, the radii and the start angle.
      defaultPreset.ArcTo(rw1, rh1, stAng, swAng);
      defaultPreset.LineTo(xGp, yGp);
      defaultPreset.LineTo(xA, yA);
      defaultPreset.LineTo(xBp, yBp);
      defaultPreset.LineTo(xC, yC);
      // The inner arc starts at C with the radii rw2 and rh2 and the non-positive sweep iswAng,
      // which carries it back toward the start angle.
      defaultPreset.ArcTo(rw2, rh2, istAng, iswAng);
      defaultPreset.Close();
      // The path is passed by ref into _paths once all of its commands have been added.
      shapeProperties._paths.Add(ref defaultPreset);
    }
  }
}
