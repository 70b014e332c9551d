/*
 * Builds one preset shape by filling a ShapeProperties object with guide formulas in the DrawingML
 * style, adjust handles, connection sites, a text rectangle and one closed outline path. Every
 * guide goes into the shared _shapeGuideStorage, which returns a ushort index. Later guides,
 * handles, sites and path commands refer to earlier guides only through those indices, so the
 * order of declaration is also the order of dependency. The five adjustable values come first and
 * are listed in _adjustValues, and the derived guides are listed in _shapeGuides. The path at the
 * end runs along an outer elliptical arc, out to a pointed tip, back along an inner arc, and
 * closes.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// The ref locals bind directly to fields of properties, so each Add below updates those
        /// fields rather than a local variable. A guide can only name indices that storage.Add has
        /// already returned, so moving a guide above one it reads would not compile, because the
        /// local would not exist yet.
        /// </summary>
        private static void DefinePresetGuides(ShapeProperties properties)
        {
            ref ShapeGuideStorage storage = ref properties._shapeGuideStorage;
            ref GrapeCity.CalcEngine.DynamicArray<ushort> adjustValues = ref properties._adjustValues;
            // Each adjust value is a plain val guide that holds its default. Its index is also
            // recorded in _adjustValues, so the handles defined at the end can change it and every
            // guide that reads it follows. adj1 and adj5 both default to 12500.
            ushort adj1 = storage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 12500d));
            adjustValues.Add(adj1);
            ushort adj2 = storage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 1.142319e+06));
            adjustValues.Add(adj2);
            ushort adj3 = storage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 2.0457681e+07));
            adjustValues.Add(adj3);
            ushort adj4 = storage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 1.1942319e+07));
            adjustValues.Add(adj4);
            ushort adj5 = storage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 12500d));
            adjustValues.Add(adj5);
            // Arguments typed as ushort are guide references and double literals are constants.
            // The (ushort) casts on numbers such as 65517 therefore point at guides that this
            // method does not create, rather than at numeric values.
            ref GrapeCity.CalcEngine.DynamicArray<ushort> guides = ref properties._shapeGuides;
            // pin(x, y, z) clamps y into [x, z]. The default adj5 of 12500 lies inside [2, 25000],
            // so a5 = 12500.
            ushort a5 = storage.Add(new ShapeGuide("a5", ShapeGuide.Formula.pin, 2d, adj5, 25000d));
            guides.Add(a5);
            // MultiplyDivide computes x·y/z, so maxAdj1 = a5·2. With the defaults this is 25000,
            // and the next guide clamps adj1 = 12500 into [2, 25000], leaving a1 = 12500.
            ushort maxAdj1 = storage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a5, 2d, 1d));
            guides.Add(maxAdj1);
            ushort a1 = storage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 2d, adj1, maxAdj1));
            guides.Add(a1);
            // enAng and stAng clamp adj3 and adj4 into [1, PIE_360_DEGREE_ADJUSTMENT], so both
            // angles stay at least 1 and never exceed that constant.
            ushort enAng = storage.Add(new ShapeGuide("enAng", ShapeGuide.Formula.pin, 1d, adj3, PIE_360_DEGREE_ADJUSTMENT));
            guides.Add(enAng);
            ushort stAng = storage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.pin, 1d, adj4, PIE_360_DEGREE_ADJUSTMENT));
            guides.Add(stAng);
            // th and thh scale a1 and a5 by the guide at index 65517 over SHAPE_GUIDE_ADJUSTMENT.
            // With the defaults a1 equals a5, so th equals thh and th2 is half of either.
            ushort th = storage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(th);
            ushort thh = storage.Add(new ShapeGuide("thh", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a5, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(thh);
            ushort th2 = storage.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            guides.Add(th2);
            // AddSubtract computes x + y − z. The outer radii rw1/rh1 are the referenced guides
            // plus th2 minus thh. rw2/rh2 then take off th to give the inner radii, and rw3/rh3
            // add back th2 to sit midway between outer and inner.
            ushort rw1 = storage.Add(new ShapeGuide("rw1", ShapeGuide.Formula.AddSubtract, (ushort)65510, th2, thh));
            guides.Add(rw1);
            ushort rh1 = storage.Add(new ShapeGuide("rh1", ShapeGuide.Formula.AddSubtract, (ushort)65501, th2, thh));
            guides.Add(rh1);
            ushort rw2 = storage.Add(new ShapeGuide("rw2", ShapeGuide.Formula.AddSubtract, rw1, 0d, th));
            guides.Add(rw2);
            ushort rh2 = storage.Add(new ShapeGuide("rh2", ShapeGuide.Formula.AddSubtract, rh1, 0d, th));
            guides.Add(rh2);
            ushort rw3 = storage.Add(new ShapeGuide("rw3", ShapeGuide.Formula.AddSubtract, rw2, th2, 0d));
            guides.Add(rw3);
            ushort rh3 = storage.Add(new ShapeGuide("rh3", ShapeGuide.Formula.AddSubtract, rh2, th2, 0d));
            guides.Add(rh3);
            // sin and cos here give x·sin(y) and x·cos(y). CosAtan2 and SinAtan2 give
            // x·cos(atan2(z, y)) and x·sin(atan2(z, y)). Together they yield the offset of the
            // point on the middle ellipse (rw3, rh3) whose direction is enAng. This same
            // four-guide pattern recurs below for the other angles.
            ushort wtH = storage.Add(new ShapeGuide("wtH", ShapeGuide.Formula.sin, rw3, enAng));
            guides.Add(wtH);
            ushort htH = storage.Add(new ShapeGuide("htH", ShapeGuide.Formula.cos, rh3, enAng));
            guides.Add(htH);
            ushort dxH = storage.Add(new ShapeGuide("dxH", ShapeGuide.Formula.CosAtan2, rw3, htH, wtH));
            guides.Add(dxH);
            ushort dyH = storage.Add(new ShapeGuide("dyH", ShapeGuide.Formula.SinAtan2, rh3, htH, wtH));
            guides.Add(dyH);
            // xH/yH add that offset to the guides at 65527 and 65528. Every absolute coordinate in
            // this method is built from that same pair.
            ushort xH = storage.Add(new ShapeGuide("xH", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxH, 0d));
            guides.Add(xH);
            ushort yH = storage.Add(new ShapeGuide("yH", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyH, 0d));
            guides.Add(yH);
            // rI is the smaller inner radius. u1–u12 combine the squared offsets of H with rI²
            // into the value u12, and u13 is the angle atan2(u12, 1). This angle becomes the upper
            // limit on how far the tip may be moved from enAng.
            ushort rI = storage.Add(new ShapeGuide("rI", ShapeGuide.Formula.min, rw2, rh2));
            guides.Add(rI);
            ushort u1 = storage.Add(new ShapeGuide("u1", ShapeGuide.Formula.MultiplyDivide, dxH, dxH, 1d));
            guides.Add(u1);
            ushort u2 = storage.Add(new ShapeGuide("u2", ShapeGuide.Formula.MultiplyDivide, dyH, dyH, 1d));
            guides.Add(u2);
            ushort u3 = storage.Add(new ShapeGuide("u3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1d));
            guides.Add(u3);
            ushort u4 = storage.Add(new ShapeGuide("u4", ShapeGuide.Formula.AddSubtract, u1, 0d, u3));
            guides.Add(u4);
            ushort u5 = storage.Add(new ShapeGuide("u5", ShapeGuide.Formula.AddSubtract, u2, 0d, u3));
            guides.Add(u5);
            ushort u6 = storage.Add(new ShapeGuide("u6", ShapeGuide.Formula.MultiplyDivide, u4, u5, u1));
            guides.Add(u6);
            ushort u7 = storage.Add(new ShapeGuide("u7", ShapeGuide.Formula.MultiplyDivide, u6, 1d, u2));
            guides.Add(u7);
            ushort u8 = storage.Add(new ShapeGuide("u8", ShapeGuide.Formula.AddSubtract, 1d, 0d, u7));
            guides.Add(u8);
            ushort u9 = storage.Add(new ShapeGuide("u9", ShapeGuide.Formula.SquareRoot, u8));
            guides.Add(u9);
            ushort u10 = storage.Add(new ShapeGuide("u10", ShapeGuide.Formula.MultiplyDivide, u4, 1d, dxH));
            guides.Add(u10);
            ushort u11 = storage.Add(new ShapeGuide("u11", ShapeGuide.Formula.MultiplyDivide, u10, 1d, dyH));
            guides.Add(u11);
            ushort u12 = storage.Add(new ShapeGuide("u12", ShapeGuide.Formula.AddDivide, 1d, u9, u11));
            guides.Add(u12);
            ushort u13 = storage.Add(new ShapeGuide("u13", ShapeGuide.Formula.ArcTangent2, 1d, u12));
            guides.Add(u13);
            // Wrap step: IfElse picks its second operand when the first is positive, otherwise its
            // third. A non-positive u13 is therefore replaced by u13 + 2.16e+07; for example,
            // −5,400,000 becomes 16,200,000.
            ushort u14 = storage.Add(new ShapeGuide("u14", ShapeGuide.Formula.AddSubtract, u13, 2.16e+07, 0d));
            guides.Add(u14);
            ushort u15 = storage.Add(new ShapeGuide("u15", ShapeGuide.Formula.IfElse, u13, u13, u14));
            guides.Add(u15);
            // u16–u18 take the angle relative to enAng and wrap it the same way. u19–u21 then
            // subtract 2.16e+07 when u18 exceeds the guide at 65522, and maxAng is the absolute
            // value of the result.
            ushort u16 = storage.Add(new ShapeGuide("u16", ShapeGuide.Formula.AddSubtract, u15, 0d, enAng));
            guides.Add(u16);
            ushort u17 = storage.Add(new ShapeGuide("u17", ShapeGuide.Formula.AddSubtract, u16, 2.16e+07, 0d));
            guides.Add(u17);
            ushort u18 = storage.Add(new ShapeGuide("u18", ShapeGuide.Formula.IfElse, u16, u16, u17));
            guides.Add(u18);
            ushort u19 = storage.Add(new ShapeGuide("u19", ShapeGuide.Formula.AddSubtract, u18, 0d, (ushort)65522));
            guides.Add(u19);
            ushort u20 = storage.Add(new ShapeGuide("u20", ShapeGuide.Formula.AddSubtract, u18, 0d, 2.16e+07));
            guides.Add(u20);
            ushort u21 = storage.Add(new ShapeGuide("u21", ShapeGuide.Formula.IfElse, u19, u20, u18));
            guides.Add(u21);
            ushort maxAng = storage.Add(new ShapeGuide("maxAng", ShapeGuide.Formula.abs, u21));
            guides.Add(maxAng);
            // aAng clamps adj2 into [0, maxAng], and ptAng = enAng + aAng is the direction of the
            // tip. The first handle limits adj2 to this same range.
            ushort aAng = storage.Add(new ShapeGuide("aAng", ShapeGuide.Formula.pin, 0d, adj2, maxAng));
            guides.Add(aAng);
            ushort ptAng = storage.Add(new ShapeGuide("ptAng", ShapeGuide.Formula.AddSubtract, enAng, aAng, 0d));
            guides.Add(ptAng);
            // A is the point on the middle ellipse in direction ptAng, found with the same
            // sin/cos/CosAtan2/SinAtan2 pattern.
            ushort wtA = storage.Add(new ShapeGuide("wtA", ShapeGuide.Formula.sin, rw3, ptAng));
            guides.Add(wtA);
            ushort htA = storage.Add(new ShapeGuide("htA", ShapeGuide.Formula.cos, rh3, ptAng));
            guides.Add(htA);
            ushort dxA = storage.Add(new ShapeGuide("dxA", ShapeGuide.Formula.CosAtan2, rw3, htA, wtA));
            guides.Add(dxA);
            ushort dyA = storage.Add(new ShapeGuide("dyA", ShapeGuide.Formula.SinAtan2, rh3, htA, wtA));
            guides.Add(dyA);
            ushort xA = storage.Add(new ShapeGuide("xA", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxA, 0d));
            guides.Add(xA);
            ushort yA = storage.Add(new ShapeGuide("yA", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyA, 0d));
            guides.Add(yA);
            // G and B sit thh away from H on either side, along direction ptAng: G = H + (dxG,
            // dyG) and B = H − (dxB, dyB). dxB/dyB evaluate the same formulas as dxG/dyG, but as
            // separate guides.
            ushort dxG = storage.Add(new ShapeGuide("dxG", ShapeGuide.Formula.cos, thh, ptAng));
            guides.Add(dxG);
            ushort dyG = storage.Add(new ShapeGuide("dyG", ShapeGuide.Formula.sin, thh, ptAng));
            guides.Add(dyG);
            ushort xG = storage.Add(new ShapeGuide("xG", ShapeGuide.Formula.AddSubtract, xH, dxG, 0d));
            guides.Add(xG);
            ushort yG = storage.Add(new ShapeGuide("yG", ShapeGuide.Formula.AddSubtract, yH, dyG, 0d));
            guides.Add(yG);
            ushort dxB = storage.Add(new ShapeGuide("dxB", ShapeGuide.Formula.cos, thh, ptAng));
            guides.Add(dxB);
            ushort dyB = storage.Add(new ShapeGuide("dyB", ShapeGuide.Formula.sin, thh, ptAng));
            guides.Add(dyB);
            ushort xB = storage.Add(new ShapeGuide("xB", ShapeGuide.Formula.AddSubtract, xH, 0d, dxB));
            guides.Add(xB);
            ushort yB = storage.Add(new ShapeGuide("yB", ShapeGuide.Formula.AddSubtract, yH, 0d, dyB));
            guides.Add(yB);
            // sx1..sy2 turn B and G back into offsets from the 65527/65528 pair, so the
            // intersection maths below works around that pair as origin.
            ushort sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, xB, 0d, (ushort)65527));
            guides.Add(sx1);
            ushort sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, yB, 0d, (ushort)65528));
            guides.Add(sy1);
            ushort sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, xG, 0d, (ushort)65527));
            guides.Add(sx2);
            ushort sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, yG, 0d, (ushort)65528));
            guides.Add(sy2);
            // rO is the smaller outer radius. Multiplying x by rO/rw1 and y by rO/rh1 maps the
            // outer ellipse onto a circle of radius rO, so the line through B and G can be cut
            // against a circle.
            ushort rO = storage.Add(new ShapeGuide("rO", ShapeGuide.Formula.min, rw1, rh1));
            guides.Add(rO);
            ushort x1O = storage.Add(new ShapeGuide("x1O", ShapeGuide.Formula.MultiplyDivide, sx1, rO, rw1));
            guides.Add(x1O);
            ushort y1O = storage.Add(new ShapeGuide("y1O", ShapeGuide.Formula.MultiplyDivide, sy1, rO, rh1));
            guides.Add(y1O);
            ushort x2O = storage.Add(new ShapeGuide("x2O", ShapeGuide.Formula.MultiplyDivide, sx2, rO, rw1));
            guides.Add(x2O);
            ushort y2O = storage.Add(new ShapeGuide("y2O", ShapeGuide.Formula.MultiplyDivide, sy2, rO, rh1));
            guides.Add(y2O);
            ushort dxO = storage.Add(new ShapeGuide("dxO", ShapeGuide.Formula.AddSubtract, x2O, 0d, x1O));
            guides.Add(dxO);
            ushort dyO = storage.Add(new ShapeGuide("dyO", ShapeGuide.Formula.AddSubtract, y2O, 0d, y1O));
            guides.Add(dyO);
            // mod with a zero third operand is sqrt(x² + y²), so dO is the length of the segment.
            // DO is the cross term x1·y2 − x2·y1. q7 = r²·d² − D² is the discriminant, and q8
            // clamps it at 0 so the square root never gets a negative input.
            ushort dO = storage.Add(new ShapeGuide("dO", ShapeGuide.Formula.mod, dxO, dyO, 0d));
            guides.Add(dO);
            ushort q1 = storage.Add(new ShapeGuide("q1", ShapeGuide.Formula.MultiplyDivide, x1O, y2O, 1d));
            guides.Add(q1);
            ushort q2 = storage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, x2O, y1O, 1d));
            guides.Add(q2);
            ushort DO = storage.Add(new ShapeGuide("DO", ShapeGuide.Formula.AddSubtract, q1, 0d, q2));
            guides.Add(DO);
            ushort q3 = storage.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, rO, rO, 1d));
            guides.Add(q3);
            ushort q4 = storage.Add(new ShapeGuide("q4", ShapeGuide.Formula.MultiplyDivide, dO, dO, 1d));
            guides.Add(q4);
            ushort q5 = storage.Add(new ShapeGuide("q5", ShapeGuide.Formula.MultiplyDivide, q3, q4, 1d));
            guides.Add(q5);
            ushort q6 = storage.Add(new ShapeGuide("q6", ShapeGuide.Formula.MultiplyDivide, DO, DO, 1d));
            guides.Add(q6);
            ushort q7 = storage.Add(new ShapeGuide("q7", ShapeGuide.Formula.AddSubtract, q5, 0d, q6));
            guides.Add(q7);
            ushort q8 = storage.Add(new ShapeGuide("q8", ShapeGuide.Formula.max, q7, 0d));
            guides.Add(q8);
            ushort sdelO = storage.Add(new ShapeGuide("sdelO", ShapeGuide.Formula.SquareRoot, q8));
            guides.Add(sdelO);
            // sdyO is −1 when dyO is positive, otherwise 1. Because ndyO = −dyO, a zero dyO gives
            // 1.
            ushort ndyO = storage.Add(new ShapeGuide("ndyO", ShapeGuide.Formula.MultiplyDivide, dyO, -1d, 1d));
            guides.Add(ndyO);
            ushort sdyO = storage.Add(new ShapeGuide("sdyO", ShapeGuide.Formula.IfElse, ndyO, -1d, 1d));
            guides.Add(sdyO);
            ushort q9 = storage.Add(new ShapeGuide("q9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxO, 1d));
            guides.Add(q9);
            ushort q10 = storage.Add(new ShapeGuide("q10", ShapeGuide.Formula.MultiplyDivide, q9, sdelO, 1d));
            guides.Add(q10);
            ushort q11 = storage.Add(new ShapeGuide("q11", ShapeGuide.Formula.MultiplyDivide, DO, dyO, 1d));
            guides.Add(q11);
            // Worked case: radius 1 and segment (−2,0)→(2,0) give d = 4, D = 0, disc = 16, sdelO =
            // 4 and sdyO = 1. That yields q10 = 16 and q11 = 0, so the two candidates are dxF1 =
            // 16/16 = 1 and dxF2 = −1, with dyF1 = dyF2 = 0.
            ushort dxF1 = storage.Add(new ShapeGuide("dxF1", ShapeGuide.Formula.AddDivide, q11, q10, q4));
            guides.Add(dxF1);
            ushort q12 = storage.Add(new ShapeGuide("q12", ShapeGuide.Formula.AddSubtract, q11, 0d, q10));
            guides.Add(q12);
            ushort dxF2 = storage.Add(new ShapeGuide("dxF2", ShapeGuide.Formula.MultiplyDivide, q12, 1d, q4));
            guides.Add(dxF2);
            ushort adyO = storage.Add(new ShapeGuide("adyO", ShapeGuide.Formula.abs, dyO));
            guides.Add(adyO);
            ushort q13 = storage.Add(new ShapeGuide("q13", ShapeGuide.Formula.MultiplyDivide, adyO, sdelO, 1d));
            guides.Add(q13);
            ushort q14 = storage.Add(new ShapeGuide("q14", ShapeGuide.Formula.MultiplyDivide, DO, dxO, -1d));
            guides.Add(q14);
            ushort dyF1 = storage.Add(new ShapeGuide("dyF1", ShapeGuide.Formula.AddDivide, q14, q13, q4));
            guides.Add(dyF1);
            ushort q15 = storage.Add(new ShapeGuide("q15", ShapeGuide.Formula.AddSubtract, q14, 0d, q13));
            guides.Add(q15);
            ushort dyF2 = storage.Add(new ShapeGuide("dyF2", ShapeGuide.Formula.MultiplyDivide, q15, 1d, q4));
            guides.Add(dyF2);
            // q16–q22 measure the distance from each candidate to (x2O, y2O), the image of G. q22
            // > 0 means candidate 1 is nearer, so dxF/dyF take the intersection closer to G. In
            // the worked case the distances are 1 and 3, so (1, 0) is chosen.
            ushort q16 = storage.Add(new ShapeGuide("q16", ShapeGuide.Formula.AddSubtract, x2O, 0d, dxF1));
            guides.Add(q16);
            ushort q17 = storage.Add(new ShapeGuide("q17", ShapeGuide.Formula.AddSubtract, x2O, 0d, dxF2));
            guides.Add(q17);
            ushort q18 = storage.Add(new ShapeGuide("q18", ShapeGuide.Formula.AddSubtract, y2O, 0d, dyF1));
            guides.Add(q18);
            ushort q19 = storage.Add(new ShapeGuide("q19", ShapeGuide.Formula.AddSubtract, y2O, 0d, dyF2));
            guides.Add(q19);
            ushort q20 = storage.Add(new ShapeGuide("q20", ShapeGuide.Formula.mod, q16, q18, 0d));
            guides.Add(q20);
            ushort q21 = storage.Add(new ShapeGuide("q21", ShapeGuide.Formula.mod, q17, q19, 0d));
            guides.Add(q21);
            ushort q22 = storage.Add(new ShapeGuide("q22", ShapeGuide.Formula.AddSubtract, q21, 0d, q20));
            guides.Add(q22);
            ushort dxF = storage.Add(new ShapeGuide("dxF", ShapeGuide.Formula.IfElse, q22, dxF1, dxF2));
            guides.Add(dxF);
            ushort dyF = storage.Add(new ShapeGuide("dyF", ShapeGuide.Formula.IfElse, q22, dyF1, dyF2));
            guides.Add(dyF);
            // sdxF/sdyF undo the circle scaling by multiplying by rw1/rO and rh1/rO. xF/yF then
            // add the origin pair to give F on the outer ellipse.
            ushort sdxF = storage.Add(new ShapeGuide("sdxF", ShapeGuide.Formula.MultiplyDivide, dxF, rw1, rO));
            guides.Add(sdxF);
            ushort sdyF = storage.Add(new ShapeGuide("sdyF", ShapeGuide.Formula.MultiplyDivide, dyF, rh1, rO));
            guides.Add(sdyF);
            ushort xF = storage.Add(new ShapeGuide("xF", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdxF, 0d));
            guides.Add(xF);
            ushort yF = storage.Add(new ShapeGuide("yF", ShapeGuide.Formula.AddSubtract, (ushort)65528, sdyF, 0d));
            guides.Add(yF);
            // The same intersection is run against the inner ellipse scaled to radius rI, giving
            // C. Here v16–v22 measure the distance to (x1I, y1I), the image of B, so C is the
            // intersection nearer B.
            ushort x1I = storage.Add(new ShapeGuide("x1I", ShapeGuide.Formula.MultiplyDivide, sx1, rI, rw2));
            guides.Add(x1I);
            ushort y1I = storage.Add(new ShapeGuide("y1I", ShapeGuide.Formula.MultiplyDivide, sy1, rI, rh2));
            guides.Add(y1I);
            ushort x2I = storage.Add(new ShapeGuide("x2I", ShapeGuide.Formula.MultiplyDivide, sx2, rI, rw2));
            guides.Add(x2I);
            ushort y2I = storage.Add(new ShapeGuide("y2I", ShapeGuide.Formula.MultiplyDivide, sy2, rI, rh2));
            guides.Add(y2I);
            ushort dxI = storage.Add(new ShapeGuide("dxI", ShapeGuide.Formula.AddSubtract, x2I, 0d, x1I));
            guides.Add(dxI);
            ushort dyI = storage.Add(new ShapeGuide("dyI", ShapeGuide.Formula.AddSubtract, y2I, 0d, y1I));
            guides.Add(dyI);
            ushort dI = storage.Add(new ShapeGuide("dI", ShapeGuide.Formula.mod, dxI, dyI, 0d));
            guides.Add(dI);
            ushort v1 = storage.Add(new ShapeGuide("v1", ShapeGuide.Formula.MultiplyDivide, x1I, y2I, 1d));
            guides.Add(v1);
            ushort v2 = storage.Add(new ShapeGuide("v2", ShapeGuide.Formula.MultiplyDivide, x2I, y1I, 1d));
            guides.Add(v2);
            ushort DI = storage.Add(new ShapeGuide("DI", ShapeGuide.Formula.AddSubtract, v1, 0d, v2));
            guides.Add(DI);
            ushort v3 = storage.Add(new ShapeGuide("v3", ShapeGuide.Formula.MultiplyDivide, rI, rI, 1d));
            guides.Add(v3);
            ushort v4 = storage.Add(new ShapeGuide("v4", ShapeGuide.Formula.MultiplyDivide, dI, dI, 1d));
            guides.Add(v4);
            ushort v5 = storage.Add(new ShapeGuide("v5", ShapeGuide.Formula.MultiplyDivide, v3, v4, 1d));
            guides.Add(v5);
            ushort v6 = storage.Add(new ShapeGuide("v6", ShapeGuide.Formula.MultiplyDivide, DI, DI, 1d));
            guides.Add(v6);
            ushort v7 = storage.Add(new ShapeGuide("v7", ShapeGuide.Formula.AddSubtract, v5, 0d, v6));
            guides.Add(v7);
            ushort v8 = storage.Add(new ShapeGuide("v8", ShapeGuide.Formula.max, v7, 0d));
            guides.Add(v8);
            ushort sdelI = storage.Add(new ShapeGuide("sdelI", ShapeGuide.Formula.SquareRoot, v8));
            guides.Add(sdelI);
            ushort v9 = storage.Add(new ShapeGuide("v9", ShapeGuide.Formula.MultiplyDivide, sdyO, dxI, 1d));
            guides.Add(v9);
            ushort v10 = storage.Add(new ShapeGuide("v10", ShapeGuide.Formula.MultiplyDivide, v9, sdelI, 1d));
            guides.Add(v10);
            ushort v11 = storage.Add(new ShapeGuide("v11", ShapeGuide.Formula.MultiplyDivide, DI, dyI, 1d));
            guides.Add(v11);
            ushort dxC1 = storage.Add(new ShapeGuide("dxC1", ShapeGuide.Formula.AddDivide, v11, v10, v4));
            guides.Add(dxC1);
            ushort v12 = storage.Add(new ShapeGuide("v12", ShapeGuide.Formula.AddSubtract, v11, 0d, v10));
            guides.Add(v12);
            ushort dxC2 = storage.Add(new ShapeGuide("dxC2", ShapeGuide.Formula.MultiplyDivide, v12, 1d, v4));
            guides.Add(dxC2);
            ushort adyI = storage.Add(new ShapeGuide("adyI", ShapeGuide.Formula.abs, dyI));
            guides.Add(adyI);
            ushort v13 = storage.Add(new ShapeGuide("v13", ShapeGuide.Formula.MultiplyDivide, adyI, sdelI, 1d));
            guides.Add(v13);
            ushort v14 = storage.Add(new ShapeGuide("v14", ShapeGuide.Formula.MultiplyDivide, DI, dxI, -1d));
            guides.Add(v14);
            ushort dyC1 = storage.Add(new ShapeGuide("dyC1", ShapeGuide.Formula.AddDivide, v14, v13, v4));
            guides.Add(dyC1);
            ushort v15 = storage.Add(new ShapeGuide("v15", ShapeGuide.Formula.AddSubtract, v14, 0d, v13));
            guides.Add(v15);
            ushort dyC2 = storage.Add(new ShapeGuide("dyC2", ShapeGuide.Formula.MultiplyDivide, v15, 1d, v4));
            guides.Add(dyC2);
            ushort v16 = storage.Add(new ShapeGuide("v16", ShapeGuide.Formula.AddSubtract, x1I, 0d, dxC1));
            guides.Add(v16);
            ushort v17 = storage.Add(new ShapeGuide("v17", ShapeGuide.Formula.AddSubtract, x1I, 0d, dxC2));
            guides.Add(v17);
            ushort v18 = storage.Add(new ShapeGuide("v18", ShapeGuide.Formula.AddSubtract, y1I, 0d, dyC1));
            guides.Add(v18);
            ushort v19 = storage.Add(new ShapeGuide("v19", ShapeGuide.Formula.AddSubtract, y1I, 0d, dyC2));
            guides.Add(v19);
            ushort v20 = storage.Add(new ShapeGuide("v20", ShapeGuide.Formula.mod, v16, v18, 0d));
            guides.Add(v20);
            ushort v21 = storage.Add(new ShapeGuide("v21", ShapeGuide.Formula.mod, v17, v19, 0d));
            guides.Add(v21);
            ushort v22 = storage.Add(new ShapeGuide("v22", ShapeGuide.Formula.AddSubtract, v21, 0d, v20));
            guides.Add(v22);
            ushort dxC = storage.Add(new ShapeGuide("dxC", ShapeGuide.Formula.IfElse, v22, dxC1, dxC2));
            guides.Add(dxC);
            ushort dyC = storage.Add(new ShapeGuide("dyC", ShapeGuide.Formula.IfElse, v22, dyC1, dyC2));
            guides.Add(dyC);
            ushort sdxC = storage.Add(new ShapeGuide("sdxC", ShapeGuide.Formula.MultiplyDivide, dxC, rw2, rI));
            guides.Add(sdxC);
            ushort sdyC = storage.Add(new ShapeGuide("sdyC", ShapeGuide.Formula.MultiplyDivide, dyC, rh2, rI));
            guides.Add(sdyC);
            ushort xC = storage.Add(new ShapeGuide("xC", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdxC, 0d));
            guides.Add(xC);
            ushort yC = storage.Add(new ShapeGuide("yC", ShapeGuide.Formula.AddSubtract, (ushort)65528, sdyC, 0d));
            guides.Add(yC);
            ushort wtI = storage.Add(new ShapeGuide("wtI", ShapeGuide.Formula.sin, rw3, stAng));
            guides.Add(wtI);
            ushort htI = storage.Add(new ShapeGuide("htI", ShapeGuide.Formula.cos, rh3, stAng));
            guides.Add(htI);
            ushort _dxI = storage.Add(new ShapeGuide("_dxI", ShapeGuide.Formula.CosAtan2, rw3, htI, wtI));
            guides.Add(_dxI);
            ushort _dyI = storage.Add(new ShapeGuide("_dyI", ShapeGuide.Formula.SinAtan2, rh3, htI, wtI));
            guides.Add(_dyI);
            ushort xI = storage.Add(new ShapeGuide("xI", ShapeGuide.Formula.AddSubtract, (ushort)65527, _dxI, 0d));
            guides.Add(xI);
            ushort yI = storage.Add(new ShapeGuide("yI", ShapeGuide.Formula.AddSubtract, (ushort)65528, _dyI, 0d));
            guides.Add(yI);
            ushort lptAng = storage.Add(new ShapeGuide("lptAng", ShapeGuide.Formula.AddSubtract, stAng, 0d, aAng));
            guides.Add(lptAng);
            ushort wtL = storage.Add(new ShapeGuide("wtL", ShapeGuide.Formula.sin, rw3, lptAng));
            guides.Add(wtL);
            ushort htL = storage.Add(new ShapeGuide("htL", ShapeGuide.Formula.cos, rh3, lptAng));
            guides.Add(htL);
            ushort dxL = storage.Add(new ShapeGuide("dxL", ShapeGuide.Formula.CosAtan2, rw3, htL, wtL));
            guides.Add(dxL);
            ushort dyL = storage.Add(new ShapeGuide("dyL", ShapeGuide.Formula.SinAtan2, rh3, htL, wtL));
            guides.Add(dyL);
            ushort xL = storage.Add(new ShapeGuide("xL", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxL, 0d));
            guides.Add(xL);
            ushort yL = storage.Add(new ShapeGuide("yL", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyL, 0d));
            guides.Add(yL);
            ushort dxK = storage.Add(new ShapeGuide("dxK", ShapeGuide.Formula.cos, thh, lptAng));
            guides.Add(dxK);
            ushort dyK = storage.Add(new ShapeGuide("dyK", ShapeGuide.Formula.sin, thh, lptAng));
            guides.Add(dyK);
            ushort xK = storage.Add(new ShapeGuide("xK", ShapeGuide.Formula.AddSubtract, xI, dxK, 0d));
            guides.Add(xK);
            ushort yK = storage.Add(new ShapeGuide("yK", ShapeGuide.Formula.AddSubtract, yI, dyK, 0d));
            guides.Add(yK);
            ushort dxJ = storage.Add(new ShapeGuide("dxJ", ShapeGuide.Formula.cos, thh, lptAng));
            guides.Add(dxJ);
            ushort dyJ = storage.Add(new ShapeGuide("dyJ", ShapeGuide.Formula.sin, thh, lptAng));
            guides.Add(dyJ);
            ushort xJ = storage.Add(new ShapeGuide("xJ", ShapeGuide.Formula.AddSubtract, xI, 0d, dxJ));
            guides.Add(xJ);
            ushort yJ = storage.Add(new ShapeGuide("yJ", ShapeGuide.Formula.AddSubtract, yI, 0d, dyJ));
            guides.Add(yJ);
            // p5 is half the distance from F to C minus thh. When it is positive, the primed
            // points Gp/Bp use F and C in place of G and B. Further down, Kp/Jp switch to E and D
            // in the same case.
            ushort p1 = storage.Add(new ShapeGuide("p1", ShapeGuide.Formula.AddSubtract, xF, 0d, xC));
            guides.Add(p1);
            ushort p2 = storage.Add(new ShapeGuide("p2", ShapeGuide.Formula.AddSubtract, yF, 0d, yC));
            guides.Add(p2);
            ushort p3 = storage.Add(new ShapeGuide("p3", ShapeGuide.Formula.mod, p1, p2, 0d));
            guides.Add(p3);
            ushort p4 = storage.Add(new ShapeGuide("p4", ShapeGuide.Formula.MultiplyDivide, p3, 1d, 2d));
            guides.Add(p4);
            ushort p5 = storage.Add(new ShapeGuide("p5", ShapeGuide.Formula.AddSubtract, p4, 0d, thh));
            guides.Add(p5);
            ushort xGp = storage.Add(new ShapeGuide("xGp", ShapeGuide.Formula.IfElse, p5, xF, xG));
            guides.Add(xGp);
            ushort yGp = storage.Add(new ShapeGuide("yGp", ShapeGuide.Formula.IfElse, p5, yF, yG));
            guides.Add(yGp);
            ushort xBp = storage.Add(new ShapeGuide("xBp", ShapeGuide.Formula.IfElse, p5, xC, xB));
            guides.Add(xBp);
            ushort yBp = storage.Add(new ShapeGuide("yBp", ShapeGuide.Formula.IfElse, p5, yC, yB));
            guides.Add(yBp);
            // en2 is the angle of F's offset, wrapped to be positive. od2 is the wrapped angle
            // from enAng to en2, and st2 = stAng − od2 is wrapped likewise. swAng = en2 − st2 is
            // also wrapped positive, so the outer arc from st2 ends where F lies.
            ushort en0 = storage.Add(new ShapeGuide("en0", ShapeGuide.Formula.ArcTangent2, sdxF, sdyF));
            guides.Add(en0);
            ushort en1 = storage.Add(new ShapeGuide("en1", ShapeGuide.Formula.AddSubtract, en0, 2.16e+07, 0d));
            guides.Add(en1);
            ushort en2 = storage.Add(new ShapeGuide("en2", ShapeGuide.Formula.IfElse, en0, en0, en1));
            guides.Add(en2);
            ushort od0 = storage.Add(new ShapeGuide("od0", ShapeGuide.Formula.AddSubtract, en2, 0d, enAng));
            guides.Add(od0);
            ushort od1 = storage.Add(new ShapeGuide("od1", ShapeGuide.Formula.AddSubtract, od0, 2.16e+07, 0d));
            guides.Add(od1);
            ushort od2 = storage.Add(new ShapeGuide("od2", ShapeGuide.Formula.IfElse, od0, od0, od1));
            guides.Add(od2);
            ushort st0 = storage.Add(new ShapeGuide("st0", ShapeGuide.Formula.AddSubtract, stAng, 0d, od2));
            guides.Add(st0);
            ushort st1 = storage.Add(new ShapeGuide("st1", ShapeGuide.Formula.AddSubtract, st0, 2.16e+07, 0d));
            guides.Add(st1);
            ushort st2 = storage.Add(new ShapeGuide("st2", ShapeGuide.Formula.IfElse, st0, st0, st1));
            guides.Add(st2);
            ushort sw0 = storage.Add(new ShapeGuide("sw0", ShapeGuide.Formula.AddSubtract, en2, 0d, st2));
            guides.Add(sw0);
            ushort sw1 = storage.Add(new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, sw0, 2.16e+07, 0d));
            guides.Add(sw1);
            ushort swAng = storage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw0, sw0, sw1));
            guides.Add(swAng);
            // istAng is the wrapped angle of C. id2 and ien2 subtract 2.16e+07 when positive,
            // which is the opposite direction to the outer wrap. iswAng = ien2 − istAng is reduced
            // by 2.16e+07 whenever it is positive, so the inner arc is traversed with the opposite
            // sign of sweep.
            ushort ist0 = storage.Add(new ShapeGuide("ist0", ShapeGuide.Formula.ArcTangent2, sdxC, sdyC));
            guides.Add(ist0);
            ushort ist1 = storage.Add(new ShapeGuide("ist1", ShapeGuide.Formula.AddSubtract, ist0, 2.16e+07, 0d));
            guides.Add(ist1);
            ushort istAng = storage.Add(new ShapeGuide("istAng", ShapeGuide.Formula.IfElse, ist0, ist0, ist1));
            guides.Add(istAng);
            ushort id0 = storage.Add(new ShapeGuide("id0", ShapeGuide.Formula.AddSubtract, istAng, 0d, enAng));
            guides.Add(id0);
            ushort id1 = storage.Add(new ShapeGuide("id1", ShapeGuide.Formula.AddSubtract, id0, 0d, 2.16e+07));
            guides.Add(id1);
            ushort id2 = storage.Add(new ShapeGuide("id2", ShapeGuide.Formula.IfElse, id0, id1, id0));
            guides.Add(id2);
            ushort ien0 = storage.Add(new ShapeGuide("ien0", ShapeGuide.Formula.AddSubtract, stAng, 0d, id2));
            guides.Add(ien0);
            ushort ien1 = storage.Add(new ShapeGuide("ien1", ShapeGuide.Formula.AddSubtract, ien0, 0d, 2.16e+07));
            guides.Add(ien1);
            ushort ien2 = storage.Add(new ShapeGuide("ien2", ShapeGuide.Formula.IfElse, ien1, ien1, ien0));
            guides.Add(ien2);
            ushort isw1 = storage.Add(new ShapeGuide("isw1", ShapeGuide.Formula.AddSubtract, ien2, 0d, istAng));
            guides.Add(isw1);
            ushort isw2 = storage.Add(new ShapeGuide("isw2", ShapeGuide.Formula.AddSubtract, isw1, 0d, 2.16e+07));
            guides.Add(isw2);
            ushort iswAng = storage.Add(new ShapeGuide("iswAng", ShapeGuide.Formula.IfElse, isw1, isw2, isw1));
            guides.Add(iswAng);
            // E is the outer-ellipse point at st2, which is where the outer arc starts. D is the
            // inner-ellipse point at ien2, where the inner arc ends.
            ushort wtE = storage.Add(new ShapeGuide("wtE", ShapeGuide.Formula.sin, rw1, st2));
            guides.Add(wtE);
            ushort htE = storage.Add(new ShapeGuide("htE", ShapeGuide.Formula.cos, rh1, st2));
            guides.Add(htE);
            ushort dxE = storage.Add(new ShapeGuide("dxE", ShapeGuide.Formula.CosAtan2, rw1, htE, wtE));
            guides.Add(dxE);
            ushort dyE = storage.Add(new ShapeGuide("dyE", ShapeGuide.Formula.SinAtan2, rh1, htE, wtE));
            guides.Add(dyE);
            ushort xE = storage.Add(new ShapeGuide("xE", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxE, 0d));
            guides.Add(xE);
            ushort yE = storage.Add(new ShapeGuide("yE", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyE, 0d));
            guides.Add(yE);
            ushort wtD = storage.Add(new ShapeGuide("wtD", ShapeGuide.Formula.sin, rw2, ien2));
            guides.Add(wtD);
            ushort htD = storage.Add(new ShapeGuide("htD", ShapeGuide.Formula.cos, rh2, ien2));
            guides.Add(htD);
            ushort dxD = storage.Add(new ShapeGuide("dxD", ShapeGuide.Formula.CosAtan2, rw2, htD, wtD));
            guides.Add(dxD);
            ushort dyD = storage.Add(new ShapeGuide("dyD", ShapeGuide.Formula.SinAtan2, rh2, htD, wtD));
            guides.Add(dyD);
            ushort xD = storage.Add(new ShapeGuide("xD", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxD, 0d));
            guides.Add(xD);
            ushort yD = storage.Add(new ShapeGuide("yD", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyD, 0d));
            guides.Add(yD);
            ushort xKp = storage.Add(new ShapeGuide("xKp", ShapeGuide.Formula.IfElse, p5, xE, xK));
            guides.Add(xKp);
            ushort yKp = storage.Add(new ShapeGuide("yKp", ShapeGuide.Formula.IfElse, p5, yE, yK));
            guides.Add(yKp);
            ushort xJp = storage.Add(new ShapeGuide("xJp", ShapeGuide.Formula.IfElse, p5, xD, xJ));
            guides.Add(xJp);
            ushort yJp = storage.Add(new ShapeGuide("yJp", ShapeGuide.Formula.IfElse, p5, yD, yJ));
            guides.Add(yJp);
            // aL, aA, aB and aJ are the angles attached to the connection sites. Each is lptAng or
            // ptAng shifted by the guide at 65520 or 65522.
            ushort aL = storage.Add(new ShapeGuide("aL", ShapeGuide.Formula.AddSubtract, lptAng, 0d, (ushort)65520));
            guides.Add(aL);
            ushort aA = storage.Add(new ShapeGuide("aA", ShapeGuide.Formula.AddSubtract, ptAng, (ushort)65520, 0d));
            guides.Add(aA);
            ushort aB = storage.Add(new ShapeGuide("aB", ShapeGuide.Formula.AddSubtract, ptAng, (ushort)65522, 0d));
            guides.Add(aB);
            ushort aJ = storage.Add(new ShapeGuide("aJ", ShapeGuide.Formula.AddSubtract, lptAng, (ushort)65522, 0d));
            guides.Add(aJ);
            // idx/idy project rw1/rh1 along the fixed angle 2.7e+06. il..ib lay them symmetrically
            // about the origin pair to form the text rectangle.
            ushort idx = storage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, rw1, 2.7e+06));
            guides.Add(idx);
            ushort idy = storage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, rh1, 2.7e+06));
            guides.Add(idy);
            ushort il = storage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, idx));
            guides.Add(il);
            ushort ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65527, idx, 0d));
            guides.Add(ir);
            ushort it = storage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, idy));
            guides.Add(it);
            ushort ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65528, idy, 0d));
            guides.Add(ib);
            // There are four polar handles. Each binds an adjust value and its range to the point
            // where the handle is drawn: adj2 in [0, maxAng] at A, adj4 at E, adj5 in [0, 25000]
            // at B. The last handle drives two values, adj1 in [0, maxAdj1] and adj3, from F.
            ref GrapeCity.CalcEngine.DynamicArray<AdjustHandle> handles = ref properties._adjustHandles;
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 0d, maxAng, xA, yA, false));
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj4, 0d, PIE_360_DEGREE_ADJUSTMENT, xE, yE, false));
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj5, 0d, 25000d, xB, yB, true));
            handles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0d, maxAdj1, adj3, 0d, PIE_360_DEGREE_ADJUSTMENT, xF, yF));
            // The six sites use the primed points Kp, Gp, Bp and Jp, so their positions switch
            // together with the outline when p5 is positive.
            ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> sites = ref properties._connectionSites;
            sites.Add(new ConnectionSite(aL, xL, yL));
            sites.Add(new ConnectionSite(lptAng, xKp, yKp));
            sites.Add(new ConnectionSite(ptAng, xGp, yGp));
            sites.Add(new ConnectionSite(aA, xA, yA));
            sites.Add(new ConnectionSite(aB, xBp, yBp));
            sites.Add(new ConnectionSite(aJ, xJp, yJp));
            properties._textRect = new AdjRect(il, it, ir, ib);
            // The outline runs L → Kp → E, takes the outer arc to F, then goes Gp → A → Bp → C. It
            // takes the inner arc back to D, goes to Jp, and closes to L.
            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(xL, yL);
            path.LineTo(xKp, yKp);
            path.LineTo(xE, yE);
            // ArcTo starts at the current point E, with start angle st2 and positive sweep swAng
            // on the outer radii.
            path.ArcTo(rw1, rh1, st2, swAng);
            path.LineTo(xGp, yGp);
            path.LineTo(xA, yA);
            path.LineTo(xBp, yBp);
            path.LineTo(xC, yC);
            // The inner arc starts at C with start angle istAng. Its sweep iswAng has the opposite
            // sign, which brings the outline back toward the start side.
            path.ArcTo(rw2, rh2, istAng, iswAng);
            path.LineTo(xJp, yJp);
            path.Close();
            // The finished path is passed by ref to the shape's path list, as the only path this
            // method adds.
            properties._paths.Add(ref path);
        }
    }
}
