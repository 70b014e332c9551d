/*
 * Builds one preset outline as a chain of named shape guides: two adjust values, then derived
 * guides computed from them. Teeth 1 to 4 and 9 are each worked out once, and teeth 5 to 8 are
 * mirrors of 4 down to 1. The guides feed two adjust handles, nine connection sites, a text
 * rectangle and a single closed path. Every guide is stored in the shared guide storage and named
 * only by the ushort index that Add returns. Each guide refers only to guides created before it,
 * so the order of the calls is the dependency order. A ushort operand names a guide by that index,
 * and a double operand is a literal.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
	{
		/// <summary>
		/// Fills properties in place through ref locals, so nothing is returned. The outline is
		/// nine trapezoid teeth around an ellipse with radii rw and rh, joined by elliptical arcs.
		/// Tooth centres step by 2400000 in angle units, where 21600000 is a full turn in
		/// DrawingML's 60000ths of a degree. So 18600000 is followed by 21000000, and the next sum,
		/// 23400000, wraps to 1800000. Each tooth is found by projecting two angles onto the
		/// ellipse and then pushing the chord between them outward.
		/// </summary>
		private static void InitializePresetGeometry(ShapeProperties properties)
		{
			// Both collections are taken by ref so that each Add updates the storage inside
			// properties rather than a copied struct.
			ref ShapeGuideStorage guides = ref properties._shapeGuideStorage;
			ref GrapeCity.CalcEngine.DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// adj1 is stored as a plain value guide, default 10000. It is listed in adjustValues
			// so that the first adjust handle can overwrite it.
			ushort adj1 = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 10000d));
			adjustValues.Add(adj1);
			// adj2 is the second adjustable input, default 1763, which the second handle edits
			// within 0..2679.
			ushort adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 1763d));
			adjustValues.Add(adj2);
			// Derived guides go into a separate list from the adjust values, although all of them
			// share one index space in guides.
			ref GrapeCity.CalcEngine.DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
			// pin clamps adj1 into 0..20000, the same limits as its handle, so a stored 25000
			// becomes 20000 and -5 becomes 0.
			ushort a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, 20000d));
			shapeGuides.Add(a1);
			// a2 is adj2 clamped to 0..2679, for example 3000 becomes 2679.
			ushort a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, 2679d));
			shapeGuides.Add(a2);
			// th is the tooth height: a referenced guide times a1, divided by
			// SHAPE_GUIDE_ADJUSTMENT. It is also subtracted from the radii below, so a larger adj1
			// gives taller teeth on a smaller ellipse.
			ushort th = guides.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(th);
			// lFD scales a2 the same way as th. Each slanted tooth side is drawn inward by this
			// amount along the base chord.
			ushort lFD = guides.Add(new ShapeGuide("lFD", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(lFD);
			// th2 and l2 are th/2 and lFD/2, computed as MultiplyDivide with 1 and 2.
			ushort th2 = guides.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
			shapeGuides.Add(th2);
			ushort l2 = guides.Add(new ShapeGuide("l2", ShapeGuide.Formula.MultiplyDivide, lFD, 1d, 2d));
			shapeGuides.Add(l2);
			// l3 = th2 + l2 - 0 = (th + lFD)/2. For example, th = 20 and lFD = 10 give l3 = 15,
			// the half-width used to size each tooth's angular span.
			ushort l3 = guides.Add(new ShapeGuide("l3", ShapeGuide.Formula.AddSubtract, th2, l2, 0d));
			shapeGuides.Add(l3);
			// Both radii are a referenced guide minus th, so the tips of the teeth, one th further
			// out, stay within the extent that guide gives.
			ushort rh = guides.Add(new ShapeGuide("rh", ShapeGuide.Formula.AddSubtract, (ushort)65501, 0d, th));
			shapeGuides.Add(rh);
			ushort rw = guides.Add(new ShapeGuide("rw", ShapeGuide.Formula.AddSubtract, (ushort)65510, 0d, th));
			shapeGuides.Add(rw);
			// dr = rw - rh, whose sign picks the branch of maxr below.
			ushort dr = guides.Add(new ShapeGuide("dr", ShapeGuide.Formula.AddSubtract, rw, 0d, rh));
			shapeGuides.Add(dr);
			// IfElse yields rh when dr > 0 and rw otherwise, so maxr holds the smaller radius. For
			// example, rw = 100 and rh = 60 give dr = 40 and maxr = 60.
			ushort maxr = guides.Add(new ShapeGuide("maxr", ShapeGuide.Formula.IfElse, dr, rh, rw));
			shapeGuides.Add(maxr);
			// ArcTangent2 takes x first and y second, so ha = atan2(l3, maxr). This is the
			// half-angle a tooth base spans when l3 is laid tangent to a circle of radius maxr.
			// Using the smaller radius makes this angle the larger of the two choices.
			ushort ha = guides.Add(new ShapeGuide("ha", ShapeGuide.Formula.ArcTangent2, maxr, l3));
			shapeGuides.Add(ha);
			// The first tooth is centred on 18600000. Its base runs from angle aA1 (centre - ha)
			// to aD1 (centre + ha).
			ushort aA1 = guides.Add(new ShapeGuide("aA1", ShapeGuide.Formula.AddSubtract, 18600000d, 0d, ha));
			shapeGuides.Add(aA1);
			ushort aD1 = guides.Add(new ShapeGuide("aD1", ShapeGuide.Formula.AddSubtract, 18600000d, ha, 0d));
			shapeGuides.Add(aD1);
			// ta11 = rw*cos(aA1) and ta12 = rh*sin(aA1) form the ellipse point for parametric
			// angle aA1. bA1 = atan2(ta12, ta11) is that point's polar angle, which ArcTo and the
			// radius formula below need.
			ushort ta11 = guides.Add(new ShapeGuide("ta11", ShapeGuide.Formula.cos, rw, aA1));
			shapeGuides.Add(ta11);
			ushort ta12 = guides.Add(new ShapeGuide("ta12", ShapeGuide.Formula.sin, rh, aA1));
			shapeGuides.Add(ta12);
			ushort bA1 = guides.Add(new ShapeGuide("bA1", ShapeGuide.Formula.ArcTangent2, ta11, ta12));
			shapeGuides.Add(bA1);
			// na1 = rw*rh / sqrt((rh*cos bA1)^2 + (rw*sin bA1)^2) is the ellipse's distance from
			// its centre at polar angle bA1. Check: at 0 this gives rw*rh/rh = rw, and at a
			// quarter turn it gives rh.
			ushort cta1 = guides.Add(new ShapeGuide("cta1", ShapeGuide.Formula.cos, rh, bA1));
			shapeGuides.Add(cta1);
			ushort sta1 = guides.Add(new ShapeGuide("sta1", ShapeGuide.Formula.sin, rw, bA1));
			shapeGuides.Add(sta1);
			// mod is the square root of the sum of the squares of its three operands. The 0d third
			// operand makes it a 2D length.
			ushort ma1 = guides.Add(new ShapeGuide("ma1", ShapeGuide.Formula.mod, cta1, sta1, 0d));
			shapeGuides.Add(ma1);
			ushort na1 = guides.Add(new ShapeGuide("na1", ShapeGuide.Formula.MultiplyDivide, rw, rh, ma1));
			shapeGuides.Add(na1);
			// The polar offset (na1 cos bA1, na1 sin bA1) is added to two referenced guides to
			// give A1, the start of the tooth on the ellipse.
			ushort dxa1 = guides.Add(new ShapeGuide("dxa1", ShapeGuide.Formula.cos, na1, bA1));
			shapeGuides.Add(dxa1);
			ushort dya1 = guides.Add(new ShapeGuide("dya1", ShapeGuide.Formula.sin, na1, bA1));
			shapeGuides.Add(dya1);
			ushort xA1 = guides.Add(new ShapeGuide("xA1", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxa1, 0d));
			shapeGuides.Add(xA1);
			ushort yA1 = guides.Add(new ShapeGuide("yA1", ShapeGuide.Formula.AddSubtract, (ushort)65528, dya1, 0d));
			shapeGuides.Add(yA1);
			// D1 is found by the same projection as A1, but from aD1, the far end of the tooth
			// base.
			ushort td11 = guides.Add(new ShapeGuide("td11", ShapeGuide.Formula.cos, rw, aD1));
			shapeGuides.Add(td11);
			ushort td12 = guides.Add(new ShapeGuide("td12", ShapeGuide.Formula.sin, rh, aD1));
			shapeGuides.Add(td12);
			ushort bD1 = guides.Add(new ShapeGuide("bD1", ShapeGuide.Formula.ArcTangent2, td11, td12));
			shapeGuides.Add(bD1);
			ushort ctd1 = guides.Add(new ShapeGuide("ctd1", ShapeGuide.Formula.cos, rh, bD1));
			shapeGuides.Add(ctd1);
			ushort std1 = guides.Add(new ShapeGuide("std1", ShapeGuide.Formula.sin, rw, bD1));
			shapeGuides.Add(std1);
			ushort md1 = guides.Add(new ShapeGuide("md1", ShapeGuide.Formula.mod, ctd1, std1, 0d));
			shapeGuides.Add(md1);
			ushort nd1 = guides.Add(new ShapeGuide("nd1", ShapeGuide.Formula.MultiplyDivide, rw, rh, md1));
			shapeGuides.Add(nd1);
			ushort dxd1 = guides.Add(new ShapeGuide("dxd1", ShapeGuide.Formula.cos, nd1, bD1));
			shapeGuides.Add(dxd1);
			ushort dyd1 = guides.Add(new ShapeGuide("dyd1", ShapeGuide.Formula.sin, nd1, bD1));
			shapeGuides.Add(dyd1);
			ushort xD1 = guides.Add(new ShapeGuide("xD1", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxd1, 0d));
			shapeGuides.Add(xD1);
			ushort yD1 = guides.Add(new ShapeGuide("yD1", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyd1, 0d));
			shapeGuides.Add(yD1);
			// The vector from D1 to A1. lAD1 is its length.
			ushort xAD1 = guides.Add(new ShapeGuide("xAD1", ShapeGuide.Formula.AddSubtract, xA1, 0d, xD1));
			shapeGuides.Add(xAD1);
			ushort yAD1 = guides.Add(new ShapeGuide("yAD1", ShapeGuide.Formula.AddSubtract, yA1, 0d, yD1));
			shapeGuides.Add(yAD1);
			ushort lAD1 = guides.Add(new ShapeGuide("lAD1", ShapeGuide.Formula.mod, xAD1, yAD1, 0d));
			shapeGuides.Add(lAD1);
			// With the operands swapped, _a1 = atan2(xAD1, yAD1). So sin(_a1) = xAD1/lAD1 and
			// cos(_a1) = yAD1/lAD1: the chord's unit vector is read off without dividing.
			ushort _a1 = guides.Add(new ShapeGuide("_a1", ShapeGuide.Formula.ArcTangent2, yAD1, xAD1));
			shapeGuides.Add(_a1);
			// (dxF1, dyF1) is lFD along the chord, from D toward A. F1 = D1 plus it, and E1 = A1
			// minus it. This insets both tooth corners by lFD. For example, a chord of length 50
			// with lFD = 10 leaves a top edge of 30.
			ushort dxF1 = guides.Add(new ShapeGuide("dxF1", ShapeGuide.Formula.sin, lFD, _a1));
			shapeGuides.Add(dxF1);
			ushort dyF1 = guides.Add(new ShapeGuide("dyF1", ShapeGuide.Formula.cos, lFD, _a1));
			shapeGuides.Add(dyF1);
			ushort xF1 = guides.Add(new ShapeGuide("xF1", ShapeGuide.Formula.AddSubtract, xD1, dxF1, 0d));
			shapeGuides.Add(xF1);
			ushort yF1 = guides.Add(new ShapeGuide("yF1", ShapeGuide.Formula.AddSubtract, yD1, dyF1, 0d));
			shapeGuides.Add(yF1);
			ushort xE1 = guides.Add(new ShapeGuide("xE1", ShapeGuide.Formula.AddSubtract, xA1, 0d, dxF1));
			shapeGuides.Add(xE1);
			ushort yE1 = guides.Add(new ShapeGuide("yE1", ShapeGuide.Formula.AddSubtract, yA1, 0d, dyF1));
			shapeGuides.Add(yE1);
			// (-xC1t, yC1t) is th along the chord's perpendicular. Adding it to E1 and F1 gives B1
			// and C1, so the tooth top sits th off the base chord.
			ushort yC1t = guides.Add(new ShapeGuide("yC1t", ShapeGuide.Formula.sin, th, _a1));
			shapeGuides.Add(yC1t);
			ushort xC1t = guides.Add(new ShapeGuide("xC1t", ShapeGuide.Formula.cos, th, _a1));
			shapeGuides.Add(xC1t);
			ushort yC1 = guides.Add(new ShapeGuide("yC1", ShapeGuide.Formula.AddSubtract, yF1, yC1t, 0d));
			shapeGuides.Add(yC1);
			ushort xC1 = guides.Add(new ShapeGuide("xC1", ShapeGuide.Formula.AddSubtract, xF1, 0d, xC1t));
			shapeGuides.Add(xC1);
			ushort yB1 = guides.Add(new ShapeGuide("yB1", ShapeGuide.Formula.AddSubtract, yE1, yC1t, 0d));
			shapeGuides.Add(yB1);
			ushort xB1 = guides.Add(new ShapeGuide("xB1", ShapeGuide.Formula.AddSubtract, xE1, 0d, xC1t));
			shapeGuides.Add(xB1);
			// Tooth 2, centred on 21000000, repeats the tooth 1 steps with its own guide names.
			// Any change to one tooth's formulas has to be made to every copy.
			ushort aA2 = guides.Add(new ShapeGuide("aA2", ShapeGuide.Formula.AddSubtract, 21000000d, 0d, ha));
			shapeGuides.Add(aA2);
			ushort aD2 = guides.Add(new ShapeGuide("aD2", ShapeGuide.Formula.AddSubtract, 21000000d, ha, 0d));
			shapeGuides.Add(aD2);
			ushort ta21 = guides.Add(new ShapeGuide("ta21", ShapeGuide.Formula.cos, rw, aA2));
			shapeGuides.Add(ta21);
			ushort ta22 = guides.Add(new ShapeGuide("ta22", ShapeGuide.Formula.sin, rh, aA2));
			shapeGuides.Add(ta22);
			ushort bA2 = guides.Add(new ShapeGuide("bA2", ShapeGuide.Formula.ArcTangent2, ta21, ta22));
			shapeGuides.Add(bA2);
			ushort cta2 = guides.Add(new ShapeGuide("cta2", ShapeGuide.Formula.cos, rh, bA2));
			shapeGuides.Add(cta2);
			ushort sta2 = guides.Add(new ShapeGuide("sta2", ShapeGuide.Formula.sin, rw, bA2));
			shapeGuides.Add(sta2);
			ushort ma2 = guides.Add(new ShapeGuide("ma2", ShapeGuide.Formula.mod, cta2, sta2, 0d));
			shapeGuides.Add(ma2);
			ushort na2 = guides.Add(new ShapeGuide("na2", ShapeGuide.Formula.MultiplyDivide, rw, rh, ma2));
			shapeGuides.Add(na2);
			ushort dxa2 = guides.Add(new ShapeGuide("dxa2", ShapeGuide.Formula.cos, na2, bA2));
			shapeGuides.Add(dxa2);
			ushort dya2 = guides.Add(new ShapeGuide("dya2", ShapeGuide.Formula.sin, na2, bA2));
			shapeGuides.Add(dya2);
			ushort xA2 = guides.Add(new ShapeGuide("xA2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxa2, 0d));
			shapeGuides.Add(xA2);
			ushort yA2 = guides.Add(new ShapeGuide("yA2", ShapeGuide.Formula.AddSubtract, (ushort)65528, dya2, 0d));
			shapeGuides.Add(yA2);
			ushort td21 = guides.Add(new ShapeGuide("td21", ShapeGuide.Formula.cos, rw, aD2));
			shapeGuides.Add(td21);
			ushort td22 = guides.Add(new ShapeGuide("td22", ShapeGuide.Formula.sin, rh, aD2));
			shapeGuides.Add(td22);
			ushort bD2 = guides.Add(new ShapeGuide("bD2", ShapeGuide.Formula.ArcTangent2, td21, td22));
			shapeGuides.Add(bD2);
			ushort ctd2 = guides.Add(new ShapeGuide("ctd2", ShapeGuide.Formula.cos, rh, bD2));
			shapeGuides.Add(ctd2);
			ushort std2 = guides.Add(new ShapeGuide("std2", ShapeGuide.Formula.sin, rw, bD2));
			shapeGuides.Add(std2);
			ushort md2 = guides.Add(new ShapeGuide("md2", ShapeGuide.Formula.mod, ctd2, std2, 0d));
			shapeGuides.Add(md2);
			ushort nd2 = guides.Add(new ShapeGuide("nd2", ShapeGuide.Formula.MultiplyDivide, rw, rh, md2));
			shapeGuides.Add(nd2);
			ushort dxd2 = guides.Add(new ShapeGuide("dxd2", ShapeGuide.Formula.cos, nd2, bD2));
			shapeGuides.Add(dxd2);
			ushort dyd2 = guides.Add(new ShapeGuide("dyd2", ShapeGuide.Formula.sin, nd2, bD2));
			shapeGuides.Add(dyd2);
			ushort xD2 = guides.Add(new ShapeGuide("xD2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxd2, 0d));
			shapeGuides.Add(xD2);
			ushort yD2 = guides.Add(new ShapeGuide("yD2", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyd2, 0d));
			shapeGuides.Add(yD2);
			ushort xAD2 = guides.Add(new ShapeGuide("xAD2", ShapeGuide.Formula.AddSubtract, xA2, 0d, xD2));
			shapeGuides.Add(xAD2);
			ushort yAD2 = guides.Add(new ShapeGuide("yAD2", ShapeGuide.Formula.AddSubtract, yA2, 0d, yD2));
			shapeGuides.Add(yAD2);
			ushort lAD2 = guides.Add(new ShapeGuide("lAD2", ShapeGuide.Formula.mod, xAD2, yAD2, 0d));
			shapeGuides.Add(lAD2);
			ushort _a2 = guides.Add(new ShapeGuide("_a2", ShapeGuide.Formula.ArcTangent2, yAD2, xAD2));
			shapeGuides.Add(_a2);
			ushort dxF2 = guides.Add(new ShapeGuide("dxF2", ShapeGuide.Formula.sin, lFD, _a2));
			shapeGuides.Add(dxF2);
			ushort dyF2 = guides.Add(new ShapeGuide("dyF2", ShapeGuide.Formula.cos, lFD, _a2));
			shapeGuides.Add(dyF2);
			ushort xF2 = guides.Add(new ShapeGuide("xF2", ShapeGuide.Formula.AddSubtract, xD2, dxF2, 0d));
			shapeGuides.Add(xF2);
			ushort yF2 = guides.Add(new ShapeGuide("yF2", ShapeGuide.Formula.AddSubtract, yD2, dyF2, 0d));
			shapeGuides.Add(yF2);
			ushort xE2 = guides.Add(new ShapeGuide("xE2", ShapeGuide.Formula.AddSubtract, xA2, 0d, dxF2));
			shapeGuides.Add(xE2);
			ushort yE2 = guides.Add(new ShapeGuide("yE2", ShapeGuide.Formula.AddSubtract, yA2, 0d, dyF2));
			shapeGuides.Add(yE2);
			ushort yC2t = guides.Add(new ShapeGuide("yC2t", ShapeGuide.Formula.sin, th, _a2));
			shapeGuides.Add(yC2t);
			ushort xC2t = guides.Add(new ShapeGuide("xC2t", ShapeGuide.Formula.cos, th, _a2));
			shapeGuides.Add(xC2t);
			ushort yC2 = guides.Add(new ShapeGuide("yC2", ShapeGuide.Formula.AddSubtract, yF2, yC2t, 0d));
			shapeGuides.Add(yC2);
			ushort xC2 = guides.Add(new ShapeGuide("xC2", ShapeGuide.Formula.AddSubtract, xF2, 0d, xC2t));
			shapeGuides.Add(xC2);
			ushort yB2 = guides.Add(new ShapeGuide("yB2", ShapeGuide.Formula.AddSubtract, yE2, yC2t, 0d));
			shapeGuides.Add(yB2);
			ushort xB2 = guides.Add(new ShapeGuide("xB2", ShapeGuide.Formula.AddSubtract, xE2, 0d, xC2t));
			shapeGuides.Add(xB2);
			// swAng1 = bA2 - bD1 is the sweep of the arc that runs from the end of tooth 1 (D1) to
			// the start of tooth 2 (A2).
			ushort swAng1 = guides.Add(new ShapeGuide("swAng1", ShapeGuide.Formula.AddSubtract, bA2, 0d, bD1));
			shapeGuides.Add(swAng1);
			// Tooth 3 is centred on 1800000, the value after wrapping past a full turn.
			ushort aA3 = guides.Add(new ShapeGuide("aA3", ShapeGuide.Formula.AddSubtract, 1800000d, 0d, ha));
			shapeGuides.Add(aA3);
			ushort aD3 = guides.Add(new ShapeGuide("aD3", ShapeGuide.Formula.AddSubtract, 1800000d, ha, 0d));
			shapeGuides.Add(aD3);
			ushort ta31 = guides.Add(new ShapeGuide("ta31", ShapeGuide.Formula.cos, rw, aA3));
			shapeGuides.Add(ta31);
			ushort ta32 = guides.Add(new ShapeGuide("ta32", ShapeGuide.Formula.sin, rh, aA3));
			shapeGuides.Add(ta32);
			ushort bA3 = guides.Add(new ShapeGuide("bA3", ShapeGuide.Formula.ArcTangent2, ta31, ta32));
			shapeGuides.Add(bA3);
			ushort cta3 = guides.Add(new ShapeGuide("cta3", ShapeGuide.Formula.cos, rh, bA3));
			shapeGuides.Add(cta3);
			ushort sta3 = guides.Add(new ShapeGuide("sta3", ShapeGuide.Formula.sin, rw, bA3));
			shapeGuides.Add(sta3);
			ushort ma3 = guides.Add(new ShapeGuide("ma3", ShapeGuide.Formula.mod, cta3, sta3, 0d));
			shapeGuides.Add(ma3);
			ushort na3 = guides.Add(new ShapeGuide("na3", ShapeGuide.Formula.MultiplyDivide, rw, rh, ma3));
			shapeGuides.Add(na3);
			ushort dxa3 = guides.Add(new ShapeGuide("dxa3", ShapeGuide.Formula.cos, na3, bA3));
			shapeGuides.Add(dxa3);
			ushort dya3 = guides.Add(new ShapeGuide("dya3", ShapeGuide.Formula.sin, na3, bA3));
			shapeGuides.Add(dya3);
			ushort xA3 = guides.Add(new ShapeGuide("xA3", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxa3, 0d));
			shapeGuides.Add(xA3);
			ushort yA3 = guides.Add(new ShapeGuide("yA3", ShapeGuide.Formula.AddSubtract, (ushort)65528, dya3, 0d));
			shapeGuides.Add(yA3);
			ushort td31 = guides.Add(new ShapeGuide("td31", ShapeGuide.Formula.cos, rw, aD3));
			shapeGuides.Add(td31);
			ushort td32 = guides.Add(new ShapeGuide("td32", ShapeGuide.Formula.sin, rh, aD3));
			shapeGuides.Add(td32);
			ushort bD3 = guides.Add(new ShapeGuide("bD3", ShapeGuide.Formula.ArcTangent2, td31, td32));
			shapeGuides.Add(bD3);
			ushort ctd3 = guides.Add(new ShapeGuide("ctd3", ShapeGuide.Formula.cos, rh, bD3));
			shapeGuides.Add(ctd3);
			ushort std3 = guides.Add(new ShapeGuide("std3", ShapeGuide.Formula.sin, rw, bD3));
			shapeGuides.Add(std3);
			ushort md3 = guides.Add(new ShapeGuide("md3", ShapeGuide.Formula.mod, ctd3, std3, 0d));
			shapeGuides.Add(md3);
			ushort nd3 = guides.Add(new ShapeGuide("nd3", ShapeGuide.Formula.MultiplyDivide, rw, rh, md3));
			shapeGuides.Add(nd3);
			ushort dxd3 = guides.Add(new ShapeGuide("dxd3", ShapeGuide.Formula.cos, nd3, bD3));
			shapeGuides.Add(dxd3);
			ushort dyd3 = guides.Add(new ShapeGuide("dyd3", ShapeGuide.Formula.sin, nd3, bD3));
			shapeGuides.Add(dyd3);
			ushort xD3 = guides.Add(new ShapeGuide("xD3", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxd3, 0d));
			shapeGuides.Add(xD3);
			ushort yD3 = guides.Add(new ShapeGuide("yD3", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyd3, 0d));
			shapeGuides.Add(yD3);
			ushort xAD3 = guides.Add(new ShapeGuide("xAD3", ShapeGuide.Formula.AddSubtract, xA3, 0d, xD3));
			shapeGuides.Add(xAD3);
			ushort yAD3 = guides.Add(new ShapeGuide("yAD3", ShapeGuide.Formula.AddSubtract, yA3, 0d, yD3));
			shapeGuides.Add(yAD3);
			ushort lAD3 = guides.Add(new ShapeGuide("lAD3", ShapeGuide.Formula.mod, xAD3, yAD3, 0d));
			shapeGuides.Add(lAD3);
			// This guide is named a3 rather than _a3, but it plays the same role as _a1 and _a2.
			ushort a3 = guides.Add(new ShapeGuide("a3", ShapeGuide.Formula.ArcTangent2, yAD3, xAD3));
			shapeGuides.Add(a3);
			ushort dxF3 = guides.Add(new ShapeGuide("dxF3", ShapeGuide.Formula.sin, lFD, a3));
			shapeGuides.Add(dxF3);
			ushort dyF3 = guides.Add(new ShapeGuide("dyF3", ShapeGuide.Formula.cos, lFD, a3));
			shapeGuides.Add(dyF3);
			ushort xF3 = guides.Add(new ShapeGuide("xF3", ShapeGuide.Formula.AddSubtract, xD3, dxF3, 0d));
			shapeGuides.Add(xF3);
			ushort yF3 = guides.Add(new ShapeGuide("yF3", ShapeGuide.Formula.AddSubtract, yD3, dyF3, 0d));
			shapeGuides.Add(yF3);
			ushort xE3 = guides.Add(new ShapeGuide("xE3", ShapeGuide.Formula.AddSubtract, xA3, 0d, dxF3));
			shapeGuides.Add(xE3);
			ushort yE3 = guides.Add(new ShapeGuide("yE3", ShapeGuide.Formula.AddSubtract, yA3, 0d, dyF3));
			shapeGuides.Add(yE3);
			ushort yC3t = guides.Add(new ShapeGuide("yC3t", ShapeGuide.Formula.sin, th, a3));
			shapeGuides.Add(yC3t);
			ushort xC3t = guides.Add(new ShapeGuide("xC3t", ShapeGuide.Formula.cos, th, a3));
			shapeGuides.Add(xC3t);
			ushort yC3 = guides.Add(new ShapeGuide("yC3", ShapeGuide.Formula.AddSubtract, yF3, yC3t, 0d));
			shapeGuides.Add(yC3);
			ushort xC3 = guides.Add(new ShapeGuide("xC3", ShapeGuide.Formula.AddSubtract, xF3, 0d, xC3t));
			shapeGuides.Add(xC3);
			ushort yB3 = guides.Add(new ShapeGuide("yB3", ShapeGuide.Formula.AddSubtract, yE3, yC3t, 0d));
			shapeGuides.Add(yB3);
			ushort xB3 = guides.Add(new ShapeGuide("xB3", ShapeGuide.Formula.AddSubtract, xE3, 0d, xC3t));
			shapeGuides.Add(xB3);
			// swAng2 is the sweep of the gap between tooth 2 and tooth 3.
			ushort swAng2 = guides.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, bA3, 0d, bD2));
			shapeGuides.Add(swAng2);
			// Tooth 4 is centred on 4200000. It is the last tooth built in full. Teeth 5 to 8
			// mirror teeth 4 to 1.
			ushort aA4 = guides.Add(new ShapeGuide("aA4", ShapeGuide.Formula.AddSubtract, 4200000d, 0d, ha));
			shapeGuides.Add(aA4);
			ushort aD4 = guides.Add(new ShapeGuide("aD4", ShapeGuide.Formula.AddSubtract, 4200000d, ha, 0d));
			shapeGuides.Add(aD4);
			ushort ta41 = guides.Add(new ShapeGuide("ta41", ShapeGuide.Formula.cos, rw, aA4));
			shapeGuides.Add(ta41);
			ushort ta42 = guides.Add(new ShapeGuide("ta42", ShapeGuide.Formula.sin, rh, aA4));
			shapeGuides.Add(ta42);
			ushort bA4 = guides.Add(new ShapeGuide("bA4", ShapeGuide.Formula.ArcTangent2, ta41, ta42));
			shapeGuides.Add(bA4);
			ushort cta4 = guides.Add(new ShapeGuide("cta4", ShapeGuide.Formula.cos, rh, bA4));
			shapeGuides.Add(cta4);
			ushort sta4 = guides.Add(new ShapeGuide("sta4", ShapeGuide.Formula.sin, rw, bA4));
			shapeGuides.Add(sta4);
			ushort ma4 = guides.Add(new ShapeGuide("ma4", ShapeGuide.Formula.mod, cta4, sta4, 0d));
			shapeGuides.Add(ma4);
			ushort na4 = guides.Add(new ShapeGuide("na4", ShapeGuide.Formula.MultiplyDivide, rw, rh, ma4));
			shapeGuides.Add(na4);
			ushort dxa4 = guides.Add(new ShapeGuide("dxa4", ShapeGuide.Formula.cos, na4, bA4));
			shapeGuides.Add(dxa4);
			ushort dya4 = guides.Add(new ShapeGuide("dya4", ShapeGuide.Formula.sin, na4, bA4));
			shapeGuides.Add(dya4);
			ushort xA4 = guides.Add(new ShapeGuide("xA4", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxa4, 0d));
			shapeGuides.Add(xA4);
			ushort yA4 = guides.Add(new ShapeGuide("yA4", ShapeGuide.Formula.AddSubtract, (ushort)65528, dya4, 0d));
			shapeGuides.Add(yA4);
			ushort td41 = guides.Add(new ShapeGuide("td41", ShapeGuide.Formula.cos, rw, aD4));
			shapeGuides.Add(td41);
			ushort td42 = guides.Add(new ShapeGuide("td42", ShapeGuide.Formula.sin, rh, aD4));
			shapeGuides.Add(td42);
			ushort bD4 = guides.Add(new ShapeGuide("bD4", ShapeGuide.Formula.ArcTangent2, td41, td42));
			shapeGuides.Add(bD4);
			ushort ctd4 = guides.Add(new ShapeGuide("ctd4", ShapeGuide.Formula.cos, rh, bD4));
			shapeGuides.Add(ctd4);
			ushort std4 = guides.Add(new ShapeGuide("std4", ShapeGuide.Formula.sin, rw, bD4));
			shapeGuides.Add(std4);
			ushort md4 = guides.Add(new ShapeGuide("md4", ShapeGuide.Formula.mod, ctd4, std4, 0d));
			shapeGuides.Add(md4);
			ushort nd4 = guides.Add(new ShapeGuide("nd4", ShapeGuide.Formula.MultiplyDivide, rw, rh, md4));
			shapeGuides.Add(nd4);
			ushort dxd4 = guides.Add(new ShapeGuide("dxd4", ShapeGuide.Formula.cos, nd4, bD4));
			shapeGuides.Add(dxd4);
			ushort dyd4 = guides.Add(new ShapeGuide("dyd4", ShapeGuide.Formula.sin, nd4, bD4));
			shapeGuides.Add(dyd4);
			ushort xD4 = guides.Add(new ShapeGuide("xD4", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxd4, 0d));
			shapeGuides.Add(xD4);
			ushort yD4 = guides.Add(new ShapeGuide("yD4", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyd4, 0d));
			shapeGuides.Add(yD4);
			ushort xAD4 = guides.Add(new ShapeGuide("xAD4", ShapeGuide.Formula.AddSubtract, xA4, 0d, xD4));
			shapeGuides.Add(xAD4);
			ushort yAD4 = guides.Add(new ShapeGuide("yAD4", ShapeGuide.Formula.AddSubtract, yA4, 0d, yD4));
			shapeGuides.Add(yAD4);
			ushort lAD4 = guides.Add(new ShapeGuide("lAD4", ShapeGuide.Formula.mod, xAD4, yAD4, 0d));
			shapeGuides.Add(lAD4);
			ushort a4 = guides.Add(new ShapeGuide("a4", ShapeGuide.Formula.ArcTangent2, yAD4, xAD4));
			shapeGuides.Add(a4);
			ushort dxF4 = guides.Add(new ShapeGuide("dxF4", ShapeGuide.Formula.sin, lFD, a4));
			shapeGuides.Add(dxF4);
			ushort dyF4 = guides.Add(new ShapeGuide("dyF4", ShapeGuide.Formula.cos, lFD, a4));
			shapeGuides.Add(dyF4);
			ushort xF4 = guides.Add(new ShapeGuide("xF4", ShapeGuide.Formula.AddSubtract, xD4, dxF4, 0d));
			shapeGuides.Add(xF4);
			ushort yF4 = guides.Add(new ShapeGuide("yF4", ShapeGuide.Formula.AddSubtract, yD4, dyF4, 0d));
			shapeGuides.Add(yF4);
			ushort xE4 = guides.Add(new ShapeGuide("xE4", ShapeGuide.Formula.AddSubtract, xA4, 0d, dxF4));
			shapeGuides.Add(xE4);
			ushort yE4 = guides.Add(new ShapeGuide("yE4", ShapeGuide.Formula.AddSubtract, yA4, 0d, dyF4));
			shapeGuides.Add(yE4);
			ushort yC4t = guides.Add(new ShapeGuide("yC4t", ShapeGuide.Formula.sin, th, a4));
			shapeGuides.Add(yC4t);
			ushort xC4t = guides.Add(new ShapeGuide("xC4t", ShapeGuide.Formula.cos, th, a4));
			shapeGuides.Add(xC4t);
			ushort yC4 = guides.Add(new ShapeGuide("yC4", ShapeGuide.Formula.AddSubtract, yF4, yC4t, 0d));
			shapeGuides.Add(yC4);
			ushort xC4 = guides.Add(new ShapeGuide("xC4", ShapeGuide.Formula.AddSubtract, xF4, 0d, xC4t));
			shapeGuides.Add(xC4);
			ushort yB4 = guides.Add(new ShapeGuide("yB4", ShapeGuide.Formula.AddSubtract, yE4, yC4t, 0d));
			shapeGuides.Add(yB4);
			ushort xB4 = guides.Add(new ShapeGuide("xB4", ShapeGuide.Formula.AddSubtract, xE4, 0d, xC4t));
			shapeGuides.Add(xB4);
			// swAng3 is the sweep of the gap between tooth 3 and tooth 4.
			ushort swAng3 = guides.Add(new ShapeGuide("swAng3", ShapeGuide.Formula.AddSubtract, bA4, 0d, bD3));
			shapeGuides.Add(swAng3);
			// For tooth 5 only the two polar angles are computed. Its points come from tooth 4 by
			// mirroring, and bA5 and bD5 are needed for the arcs.
			ushort aA5 = guides.Add(new ShapeGuide("aA5", ShapeGuide.Formula.AddSubtract, 6600000d, 0d, ha));
			shapeGuides.Add(aA5);
			ushort aD5 = guides.Add(new ShapeGuide("aD5", ShapeGuide.Formula.AddSubtract, 6600000d, ha, 0d));
			shapeGuides.Add(aD5);
			ushort ta51 = guides.Add(new ShapeGuide("ta51", ShapeGuide.Formula.cos, rw, aA5));
			shapeGuides.Add(ta51);
			ushort ta52 = guides.Add(new ShapeGuide("ta52", ShapeGuide.Formula.sin, rh, aA5));
			shapeGuides.Add(ta52);
			ushort bA5 = guides.Add(new ShapeGuide("bA5", ShapeGuide.Formula.ArcTangent2, ta51, ta52));
			shapeGuides.Add(bA5);
			ushort td51 = guides.Add(new ShapeGuide("td51", ShapeGuide.Formula.cos, rw, aD5));
			shapeGuides.Add(td51);
			ushort td52 = guides.Add(new ShapeGuide("td52", ShapeGuide.Formula.sin, rh, aD5));
			shapeGuides.Add(td52);
			ushort bD5 = guides.Add(new ShapeGuide("bD5", ShapeGuide.Formula.ArcTangent2, td51, td52));
			shapeGuides.Add(bD5);
			// Each mirrored x is a referenced guide minus the matching x of tooth 4, with the
			// order reversed. D5 mirrors A4, C5 mirrors B4 and B5 mirrors C4, so the mirrored
			// tooth is walked in the same direction around the outline. The y values are reused
			// directly in the path.
			ushort xD5 = guides.Add(new ShapeGuide("xD5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xA4));
			shapeGuides.Add(xD5);
			ushort xC5 = guides.Add(new ShapeGuide("xC5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xB4));
			shapeGuides.Add(xC5);
			ushort xB5 = guides.Add(new ShapeGuide("xB5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xC4));
			shapeGuides.Add(xB5);
			// swAng4 = bA5 - bD4 is the sweep of the gap between tooth 4 and its mirror image.
			ushort swAng4 = guides.Add(new ShapeGuide("swAng4", ShapeGuide.Formula.AddSubtract, bA5, 0d, bD4));
			shapeGuides.Add(swAng4);
			// For teeth 6, 7 and 8 only the D angle is computed, for the arc start. They mirror
			// teeth 3, 2 and 1 respectively.
			ushort aD6 = guides.Add(new ShapeGuide("aD6", ShapeGuide.Formula.AddSubtract, 9000000d, ha, 0d));
			shapeGuides.Add(aD6);
			ushort td61 = guides.Add(new ShapeGuide("td61", ShapeGuide.Formula.cos, rw, aD6));
			shapeGuides.Add(td61);
			ushort td62 = guides.Add(new ShapeGuide("td62", ShapeGuide.Formula.sin, rh, aD6));
			shapeGuides.Add(td62);
			ushort bD6 = guides.Add(new ShapeGuide("bD6", ShapeGuide.Formula.ArcTangent2, td61, td62));
			shapeGuides.Add(bD6);
			ushort xD6 = guides.Add(new ShapeGuide("xD6", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xA3));
			shapeGuides.Add(xD6);
			ushort xC6 = guides.Add(new ShapeGuide("xC6", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xB3));
			shapeGuides.Add(xC6);
			ushort xB6 = guides.Add(new ShapeGuide("xB6", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xC3));
			shapeGuides.Add(xB6);
			ushort aD7 = guides.Add(new ShapeGuide("aD7", ShapeGuide.Formula.AddSubtract, 11400000d, ha, 0d));
			shapeGuides.Add(aD7);
			ushort td71 = guides.Add(new ShapeGuide("td71", ShapeGuide.Formula.cos, rw, aD7));
			shapeGuides.Add(td71);
			ushort td72 = guides.Add(new ShapeGuide("td72", ShapeGuide.Formula.sin, rh, aD7));
			shapeGuides.Add(td72);
			ushort bD7 = guides.Add(new ShapeGuide("bD7", ShapeGuide.Formula.ArcTangent2, td71, td72));
			shapeGuides.Add(bD7);
			ushort xD7 = guides.Add(new ShapeGuide("xD7", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xA2));
			shapeGuides.Add(xD7);
			ushort xC7 = guides.Add(new ShapeGuide("xC7", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xB2));
			shapeGuides.Add(xC7);
			ushort xB7 = guides.Add(new ShapeGuide("xB7", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xC2));
			shapeGuides.Add(xB7);
			ushort aD8 = guides.Add(new ShapeGuide("aD8", ShapeGuide.Formula.AddSubtract, 13800000d, ha, 0d));
			shapeGuides.Add(aD8);
			ushort td81 = guides.Add(new ShapeGuide("td81", ShapeGuide.Formula.cos, rw, aD8));
			shapeGuides.Add(td81);
			ushort td82 = guides.Add(new ShapeGuide("td82", ShapeGuide.Formula.sin, rh, aD8));
			shapeGuides.Add(td82);
			ushort bD8 = guides.Add(new ShapeGuide("bD8", ShapeGuide.Formula.ArcTangent2, td81, td82));
			shapeGuides.Add(bD8);
			// xA8 mirrors xD1. It is kept as a guide because it sets an edge of the text
			// rectangle. The other teeth's mirrored A points are reached only through arcs.
			ushort xA8 = guides.Add(new ShapeGuide("xA8", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xD1));
			shapeGuides.Add(xA8);
			ushort xD8 = guides.Add(new ShapeGuide("xD8", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xA1));
			shapeGuides.Add(xD8);
			ushort xC8 = guides.Add(new ShapeGuide("xC8", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xB1));
			shapeGuides.Add(xC8);
			ushort xB8 = guides.Add(new ShapeGuide("xB8", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, xC1));
			shapeGuides.Add(xB8);
			// Tooth 9 is centred on a referenced angle guide rather than a literal. Its D point
			// uses the same ellipse projection as the others.
			ushort aA9 = guides.Add(new ShapeGuide("aA9", ShapeGuide.Formula.AddSubtract, (ushort)65526, 0d, ha));
			shapeGuides.Add(aA9);
			ushort aD9 = guides.Add(new ShapeGuide("aD9", ShapeGuide.Formula.AddSubtract, (ushort)65526, ha, 0d));
			shapeGuides.Add(aD9);
			ushort td91 = guides.Add(new ShapeGuide("td91", ShapeGuide.Formula.cos, rw, aD9));
			shapeGuides.Add(td91);
			ushort td92 = guides.Add(new ShapeGuide("td92", ShapeGuide.Formula.sin, rh, aD9));
			shapeGuides.Add(td92);
			ushort bD9 = guides.Add(new ShapeGuide("bD9", ShapeGuide.Formula.ArcTangent2, td91, td92));
			shapeGuides.Add(bD9);
			ushort ctd9 = guides.Add(new ShapeGuide("ctd9", ShapeGuide.Formula.cos, rh, bD9));
			shapeGuides.Add(ctd9);
			ushort std9 = guides.Add(new ShapeGuide("std9", ShapeGuide.Formula.sin, rw, bD9));
			shapeGuides.Add(std9);
			ushort md9 = guides.Add(new ShapeGuide("md9", ShapeGuide.Formula.mod, ctd9, std9, 0d));
			shapeGuides.Add(md9);
			ushort nd9 = guides.Add(new ShapeGuide("nd9", ShapeGuide.Formula.MultiplyDivide, rw, rh, md9));
			shapeGuides.Add(nd9);
			ushort dxd9 = guides.Add(new ShapeGuide("dxd9", ShapeGuide.Formula.cos, nd9, bD9));
			shapeGuides.Add(dxd9);
			ushort dyd9 = guides.Add(new ShapeGuide("dyd9", ShapeGuide.Formula.sin, nd9, bD9));
			shapeGuides.Add(dyd9);
			ushort xD9 = guides.Add(new ShapeGuide("xD9", ShapeGuide.Formula.AddSubtract, (ushort)65527, dxd9, 0d));
			shapeGuides.Add(xD9);
			ushort yD9 = guides.Add(new ShapeGuide("yD9", ShapeGuide.Formula.AddSubtract, (ushort)65528, dyd9, 0d));
			shapeGuides.Add(yD9);
			// bA9 is needed only for swAng5. A9 itself is placed by mirroring D9's x offset, not
			// by projecting.
			ushort ta91 = guides.Add(new ShapeGuide("ta91", ShapeGuide.Formula.cos, rw, aA9));
			shapeGuides.Add(ta91);
			ushort ta92 = guides.Add(new ShapeGuide("ta92", ShapeGuide.Formula.sin, rh, aA9));
			shapeGuides.Add(ta92);
			ushort bA9 = guides.Add(new ShapeGuide("bA9", ShapeGuide.Formula.ArcTangent2, ta91, ta92));
			shapeGuides.Add(bA9);
			// xA9 = base - dxd9 while xD9 = base + dxd9, so tooth 9 is symmetric about the base
			// guide. Its base is horizontal, so the inset is simply lFD in x and the top is th
			// less in y, with no trigonometry.
			ushort xA9 = guides.Add(new ShapeGuide("xA9", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dxd9));
			shapeGuides.Add(xA9);
			ushort xF9 = guides.Add(new ShapeGuide("xF9", ShapeGuide.Formula.AddSubtract, xD9, 0d, lFD));
			shapeGuides.Add(xF9);
			ushort xE9 = guides.Add(new ShapeGuide("xE9", ShapeGuide.Formula.AddSubtract, xA9, lFD, 0d));
			shapeGuides.Add(xE9);
			ushort yC9 = guides.Add(new ShapeGuide("yC9", ShapeGuide.Formula.AddSubtract, yD9, 0d, th));
			shapeGuides.Add(yC9);
			// swAng5 is used twice: for the arc from tooth 8 into tooth 9 and for the arc from
			// tooth 9 back to A1.
			ushort swAng5 = guides.Add(new ShapeGuide("swAng5", ShapeGuide.Formula.AddSubtract, bA9, 0d, bD8));
			shapeGuides.Add(swAng5);
			// Connection sites 1 to 4 sit at the midpoint of each tooth's top edge: AddDivide
			// gives (B + C)/2. For example, xB1 = 40 and xC1 = 60 give xCxn1 = 50.
			ushort xCxn1 = guides.Add(new ShapeGuide("xCxn1", ShapeGuide.Formula.AddDivide, xB1, xC1, 2d));
			shapeGuides.Add(xCxn1);
			ushort yCxn1 = guides.Add(new ShapeGuide("yCxn1", ShapeGuide.Formula.AddDivide, yB1, yC1, 2d));
			shapeGuides.Add(yCxn1);
			ushort xCxn2 = guides.Add(new ShapeGuide("xCxn2", ShapeGuide.Formula.AddDivide, xB2, xC2, 2d));
			shapeGuides.Add(xCxn2);
			ushort yCxn2 = guides.Add(new ShapeGuide("yCxn2", ShapeGuide.Formula.AddDivide, yB2, yC2, 2d));
			shapeGuides.Add(yCxn2);
			ushort xCxn3 = guides.Add(new ShapeGuide("xCxn3", ShapeGuide.Formula.AddDivide, xB3, xC3, 2d));
			shapeGuides.Add(xCxn3);
			ushort yCxn3 = guides.Add(new ShapeGuide("yCxn3", ShapeGuide.Formula.AddDivide, yB3, yC3, 2d));
			shapeGuides.Add(yCxn3);
			ushort xCxn4 = guides.Add(new ShapeGuide("xCxn4", ShapeGuide.Formula.AddDivide, xB4, xC4, 2d));
			shapeGuides.Add(xCxn4);
			ushort yCxn4 = guides.Add(new ShapeGuide("yCxn4", ShapeGuide.Formula.AddDivide, yB4, yC4, 2d));
			shapeGuides.Add(yCxn4);
			// The x values of sites 5 to 8 are built from a referenced guide and xCxn4 down to
			// xCxn1. Their y values reuse yCxn4 down to yCxn1 below.
			ushort xCxn5 = guides.Add(new ShapeGuide("xCxn5", ShapeGuide.Formula.AddDivide, (ushort)65530, 0d, xCxn4));
			shapeGuides.Add(xCxn5);
			ushort xCxn6 = guides.Add(new ShapeGuide("xCxn6", ShapeGuide.Formula.AddDivide, (ushort)65530, 0d, xCxn3));
			shapeGuides.Add(xCxn6);
			ushort xCxn7 = guides.Add(new ShapeGuide("xCxn7", ShapeGuide.Formula.AddDivide, (ushort)65530, 0d, xCxn2));
			shapeGuides.Add(xCxn7);
			ushort xCxn8 = guides.Add(new ShapeGuide("xCxn8", ShapeGuide.Formula.AddDivide, (ushort)65530, 0d, xCxn1));
			shapeGuides.Add(xCxn8);
			// Handles, connection sites and the path store guide indices, not values, so they
			// follow later changes to adj1 and adj2.
			ref GrapeCity.CalcEngine.DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// Dragging this handle writes adj1 within 0..20000, the same limits as pin a1. It is
			// drawn at the D corner of tooth 9.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, 20000d, xD9, yD9, false));
			// This handle writes adj2 within 0..2679 and sits at tooth 9's A corner. Its final
			// flag differs from the first handle's.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, 2679d, xA9, yD9, true));
			ref GrapeCity.CalcEngine.DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			// Each site's angle is the centre angle of its tooth, so sites 1 to 8 run in the same
			// order as the teeth. Sites 5 to 8 pair with yCxn4 down to yCxn1 to match their
			// mirrored teeth.
			connectionSites.Add(new ConnectionSite(18600000d, xCxn1, yCxn1));
			connectionSites.Add(new ConnectionSite(21000000d, xCxn2, yCxn2));
			connectionSites.Add(new ConnectionSite(1800000d, xCxn3, yCxn3));
			connectionSites.Add(new ConnectionSite(4200000d, xCxn4, yCxn4));
			connectionSites.Add(new ConnectionSite(6600000d, xCxn5, yCxn4));
			connectionSites.Add(new ConnectionSite(9000000d, xCxn6, yCxn3));
			connectionSites.Add(new ConnectionSite(11400000d, xCxn7, yCxn2));
			connectionSites.Add(new ConnectionSite(13800000d, xCxn8, yCxn1));
			// The ninth site takes its angle and x from referenced guides and its y from yC9, the
			// top of tooth 9.
			connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, yC9));
			// The text box is bounded by tooth corners: xA8 and xD1, which mirror each other, and
			// yD1 and yD3.
			properties._textRect = new AdjRect(xA8, yD1, xD1, yD3);
			// The outline is started from the default preset geometry, then filled with moves,
			// lines and arcs.
			Geometry path = Geometry.DefaultPreset;
			// Each tooth is drawn as A → B → C → D and then an arc to the next tooth's A. This
			// makes the path one continuous loop that starts and ends at A1.
			path.MoveTo(xA1, yA1);
			path.LineTo(xB1, yB1);
			path.LineTo(xC1, yC1);
			path.LineTo(xD1, yD1);
			// ArcTo starts at polar angle bD1 on the rw × rh ellipse and sweeps swAng1, landing on
			// A2, where the next LineTo continues.
			path.ArcTo(rw, rh, bD1, swAng1);
			path.LineTo(xB2, yB2);
			path.LineTo(xC2, yC2);
			path.LineTo(xD2, yD2);
			path.ArcTo(rw, rh, bD2, swAng2);
			path.LineTo(xB3, yB3);
			path.LineTo(xC3, yC3);
			path.LineTo(xD3, yD3);
			path.ArcTo(rw, rh, bD3, swAng3);
			path.LineTo(xB4, yB4);
			path.LineTo(xC4, yC4);
			path.LineTo(xD4, yD4);
			path.ArcTo(rw, rh, bD4, swAng4);
			// The mirrored teeth take their y values from the source tooth in reverse: yC4, yB4,
			// yA4 for tooth 5.
			path.LineTo(xB5, yC4);
			path.LineTo(xC5, yB4);
			path.LineTo(xD5, yA4);
			// The arc after tooth 5 reuses swAng3, the gap between teeth 3 and 4, because the
			// mirrored gaps have the same sweep.
			path.ArcTo(rw, rh, bD5, swAng3);
			path.LineTo(xB6, yC3);
			path.LineTo(xC6, yB3);
			path.LineTo(xD6, yA3);
			path.ArcTo(rw, rh, bD6, swAng2);
			path.LineTo(xB7, yC2);
			path.LineTo(xC7, yB2);
			path.LineTo(xD7, yA2);
			path.ArcTo(rw, rh, bD7, swAng1);
			path.LineTo(xB8, yC1);
			path.LineTo(xC8, yB1);
			path.LineTo(xD8, yA1);
			// From D8 the arc sweeps swAng5 to A9. Tooth 9 is then drawn with E9 and F9 at height
			// yC9.
			path.ArcTo(rw, rh, bD8, swAng5);
			path.LineTo(xE9, yC9);
			path.LineTo(xF9, yC9);
			path.LineTo(xD9, yD9);
			// The last arc reuses swAng5 from D9 and ends at A1, where the figure began.
			path.ArcTo(rw, rh, bD9, swAng5);
			// Close joins the end of the final arc back to the MoveTo point, making one filled
			// outline.
			path.Close();
			// The finished path is appended by reference as the only path this method adds to
			// properties.
			properties._paths.Add(ref path);
		}
	}
}
