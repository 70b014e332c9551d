/*
 * Builds preset geometry for six shape kinds, one static builder per kind, each filling a
 * ShapeProperties instance in place. Each builder follows the same sequence: it adds adjustable
 * inputs to the guide storage and records their indices in _adjustValues, then adds derived guides
 * and records them in _shapeGuides. After that come adjust handles, connection sites, the text
 * rectangle and one or more paths in _paths. ShapeGuideStorage.Add returns the ushort index that
 * later guides, handles, sites, the text rectangle and path commands use to refer to a value, so a
 * guide must be added before anything names it. Arguments typed ushort refer to guides by index,
 * including fixed indices such as 65534 that none of these builders adds, while double arguments
 * are literal numbers.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing;

public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
{
	/// <summary>
	/// Adds one adjustable value and four paths: a closed ellipse filled without stroke, two small
	/// closed ellipses with the same radii, an open quadratic curve whose bend follows the adjust
	/// value, and the first ellipse again with fill turned off.
	/// </summary>
	private static void BuildArcPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
		// The default of 4653 sits at the top of the range that both the pin below and the adjust
		// handle allow, -4653 to 4653.
		ushort adj = shapeGuideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 4653d));
		adjustValues.Add(adj);
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		// pin clamps adj into -4653..4653, so a stored value outside that range still yields a
		// bounded a. Negative values are allowed, and they flip the sign of dy2 and dy3 below.
		ushort a = shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, -4653d, adj, 4653d));
		shapeGuides.Add(a);
		// Horizontal positions are fixed fractions of guide 65534. For example, if that guide
		// evaluates to 21600, then x2 = 21600 * 6215 / 21600 = 6215, and in the same way x3 =
		// 13135 and x4 = 16640.
		ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 4969d, 21699d));
		shapeGuides.Add(x1);
		ushort x2 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 6215d, 21600d));
		shapeGuides.Add(x2);
		ushort x3 = shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 13135d, 21600d));
		shapeGuides.Add(x3);
		ushort x4 = shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 16640d, 21600d));
		shapeGuides.Add(x4);
		// y1 is the shared vertical start of both small ellipses, and y3 is the line around which
		// the curve is placed. Both are fixed fractions of guide 65533.
		ushort y1 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 7570d, 21600d));
		shapeGuides.Add(y1);
		ushort y3 = shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 16515d, 21600d));
		shapeGuides.Add(y3);
		// dy2 spreads the curve around y3. y2 = y3 - dy2 holds both curve endpoints, and y4 = y3 +
		// dy2 is where the handle sits. When a is negative, the two swap sides of y3.
		ushort dy2 = shapeGuideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(dy2);
		ushort y2 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y3, 0d, dy2));
		shapeGuides.Add(y2);
		ushort y4 = shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, dy2, 0d));
		shapeGuides.Add(y4);
		// y5 places the curve's control point a further dy3 beyond y4, so the bend grows with the
		// size of a and reverses when a changes sign. At a = 0, y2, y4 and y5 all equal y3, and
		// the curve becomes a straight segment.
		ushort dy3 = shapeGuideStorage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(dy3);
		ushort y5 = shapeGuideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, y4, dy3, 0d));
		shapeGuides.Add(y5);
		// idx and idy scale guides 65510 and 65501 by the cosine and sine of a fixed literal
		// angle. The four guides after them offset guides 65527 and 65528 by these amounts in both
		// directions, giving the box used for text and for four connection sites.
		ushort idx = shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, (ushort)65510, 2700000d));
		shapeGuides.Add(idx);
		ushort idy = shapeGuideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, (ushort)65501, 2700000d));
		shapeGuides.Add(idy);
		ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, idx));
		shapeGuides.Add(il);
		ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65527, idx, 0d));
		shapeGuides.Add(ir);
		ushort it = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, idy));
		shapeGuides.Add(it);
		ushort ib = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65528, idy, 0d));
		shapeGuides.Add(ib);
		// Both small ellipses use wR and hR as radii, each 1125/21600 of guides 65534 and 65533
		// respectively.
		ushort wR = shapeGuideStorage.Add(new ShapeGuide("wR", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 1125d, 21600d));
		shapeGuides.Add(wR);
		ushort hR = shapeGuideStorage.Add(new ShapeGuide("hR", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 1125d, 21600d));
		shapeGuides.Add(hR);
		ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
		// The only handle moves adj within the same -4653..4653 range as the pin and is placed at
		// (guide 65527, y4), so it follows the curve's offset as adj changes.
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, -4653d, 4653d, (ushort)65527, y4, false));
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		// Eight sites are added. Four use fixed guide indices, and the other four reuse the
		// corners (il,it), (il,ib), (ir,ib) and (ir,it) of the text box.
		connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
		connectionSites.Add(new ConnectionSite((ushort)65526, il, it));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65520, il, ib));
		connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65520, ir, ib));
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65526, ir, it));
		// The text rectangle is built from the four symmetric offsets computed from idx and idy.
		properties._textRect = new AdjRect(il, it, ir, ib);
		// The first path is fill-only: stroke and extrusion are switched off here, and the final
		// path supplies the stroke for the same outline.
		Geometry geometry = Geometry.DefaultPreset;
		geometry.MoveTo((ushort)65532, (ushort)65528);
		geometry.ArcTo((ushort)65510, (ushort)65501, (ushort)65522, 21600000d);
		geometry.Close();
		geometry._stroke = false;
		geometry._3dExtrusion = false;
		properties._paths.Add(ref geometry);
		// Reassigning from Geometry.DefaultPreset starts each new path from the preset's defaults,
		// so the flag changes made on the previous path do not carry into this one.
		geometry = Geometry.DefaultPreset;
		geometry.MoveTo(x2, y1);
		geometry.ArcTo(wR, hR, (ushort)65522, 21600000d);
		geometry.Close();
		// This is a second closed subpath in the same Geometry, so both small ellipses share the
		// DarkenLess fill mode set below.
		geometry.MoveTo(x3, y1);
		geometry.ArcTo(wR, hR, (ushort)65522, 21600000d);
		geometry.Close();
		geometry._3dExtrusion = false;
		geometry._fillMode = GeometryFillMode.DarkenLess;
		properties._paths.Add(ref geometry);
		geometry = Geometry.DefaultPreset;
		// This curve is open (there is no Close call) and uses fill mode None, so it adds only a
		// line. Its control point (guide 65527, y5) is the only place where adj changes the
		// drawing.
		geometry.MoveTo(x1, y2);
		geometry.QuadraticBezierTo((ushort)65527, y5, x4, y2);
		geometry._3dExtrusion = false;
		geometry._fillMode = GeometryFillMode.None;
		properties._paths.Add(ref geometry);
		// This repeats the first ellipse with fill turned off and stroke left unchanged from the
		// preset, while the first copy had stroke off. As a result, the outline is filled by one
		// path and stroked by the other.
		geometry = Geometry.DefaultPreset;
		geometry.MoveTo((ushort)65532, (ushort)65528);
		geometry.ArcTo((ushort)65510, (ushort)65501, (ushort)65522, 21600000d);
		geometry.Close();
		geometry._fillMode = GeometryFillMode.None;
		properties._paths.Add(ref geometry);
	}

	/// <summary>
	/// Adds one adjustable value and one closed five-point polygon, in which dx1 sets where a
	/// single diagonal segment meets its two neighbouring edges.
	/// </summary>
	private static void BuildPentagonPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
		ushort adj = shapeGuideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 16667d));
		adjustValues.Add(adj);
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		// pin keeps adj within 0..BLOCK_ARC_SIZE_ADJUSTMENT, the same range the handle allows.
		ushort a = shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a);
		// dx1 scales guide 65517 by a / SHAPE_GUIDE_ADJUSTMENT, and x1 lies dx1 short of guide
		// 65530. When a = 0, dx1 is zero and x1 equals guide 65530.
		ushort dx1 = shapeGuideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(dx1);
		ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, dx1));
		shapeGuides.Add(x1);
		// it is half of dx1, and ir is the midpoint between x1 and guide 65530, which keeps the
		// text box away from the diagonal. For example, dx1 = 4000 gives it = 2000.
		ushort it = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, dx1, 1d, 2d));
		shapeGuides.Add(it);
		ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddDivide, x1, (ushort)65530, 2d));
		shapeGuides.Add(ir);
		ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
		// The handle sits at (x1, guide 65531), so dragging it along that line changes adj and
		// therefore the diagonal's length.
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x1, (ushort)65531, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
		// The text box takes its left and bottom edges from fixed guides, and its top and right
		// edges from it and ir.
		properties._textRect = new AdjRect(65532, it, ir, 65529);
		Geometry geometry = Geometry.DefaultPreset;
		// The diagonal runs from (x1, guide 65531) to (guide 65530, dx1). The other segments
		// follow fixed guides.
		geometry.MoveTo((ushort)65532, (ushort)65531);
		geometry.LineTo(x1, (ushort)65531);
		geometry.LineTo((ushort)65530, dx1);
		geometry.LineTo((ushort)65530, (ushort)65529);
		geometry.LineTo((ushort)65532, (ushort)65529);
		geometry.Close();
		properties._paths.Add(ref geometry);
	}

	/// <summary>
	/// Adds two adjustable values and a closed eight-point polygon with four diagonal segments. lx1
	/// with lx2 and ly1 places two of these segments, and rx1 with rx2 and ry1 places the other
	/// two.
	/// </summary>
	private static void BuildDoubleArrowPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
		// adj1 defaults to 0, which makes lx1 zero, lx2 equal to guide 65530 and ly1 equal to
		// guide 65529. The path then contains two consecutive identical points at (guide 65530,
		// guide 65529) until adj1 is raised.
		ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 0d));
		adjustValues.Add(adj1);
		ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 16667d));
		adjustValues.Add(adj2);
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		// Both inputs are clamped to 0..BLOCK_ARC_SIZE_ADJUSTMENT, matching the handle ranges.
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a2);
		ushort lx1 = shapeGuideStorage.Add(new ShapeGuide("lx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(lx1);
		ushort lx2 = shapeGuideStorage.Add(new ShapeGuide("lx2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, lx1));
		shapeGuides.Add(lx2);
		ushort ly1 = shapeGuideStorage.Add(new ShapeGuide("ly1", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, lx1));
		shapeGuides.Add(ly1);
		ushort rx1 = shapeGuideStorage.Add(new ShapeGuide("rx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(rx1);
		ushort rx2 = shapeGuideStorage.Add(new ShapeGuide("rx2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, rx1));
		shapeGuides.Add(rx2);
		ushort ry1 = shapeGuideStorage.Add(new ShapeGuide("ry1", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, rx1));
		shapeGuides.Add(ry1);
		// d is lx1 - rx1, and its sign selects which of the two offsets is larger.
		ushort d = shapeGuideStorage.Add(new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, lx1, 0d, rx1));
		shapeGuides.Add(d);
		// IfElse picks lx1 when d is positive and rx1 otherwise, so dx is the larger offset. With
		// the defaults, lx1 = 0 and d = -rx1, so dx = rx1.
		ushort dx = shapeGuideStorage.Add(new ShapeGuide("dx", ShapeGuide.Formula.IfElse, d, lx1, rx1));
		shapeGuides.Add(dx);
		// The text box is inset by half the larger offset on every side: il serves as both left
		// and top, and ir and ib subtract il from guides 65530 and 65529. For example, dx = 3000
		// gives il = 1500.
		ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, dx, 1d, 2d));
		shapeGuides.Add(il);
		ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, il));
		shapeGuides.Add(ir);
		ushort ib = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, il));
		shapeGuides.Add(ib);
		ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
		// Both handles lie on guide 65531: adj1's handle at lx1 and adj2's handle at rx2. Each
		// moves its value within 0..BLOCK_ARC_SIZE_ADJUSTMENT.
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, lx1, (ushort)65531, true));
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, rx2, (ushort)65531, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
		properties._textRect = new AdjRect(il, il, ir, ib);
		Geometry geometry = Geometry.DefaultPreset;
		// The segments from (rx2, 65531) to (65530, rx1) and from (rx1, 65529) to (65532, ry1) use
		// rx1. The other two diagonals, ending at (lx2, 65529) and returning to (lx1, 65531), use
		// lx1.
		geometry.MoveTo(lx1, (ushort)65531);
		geometry.LineTo(rx2, (ushort)65531);
		geometry.LineTo((ushort)65530, rx1);
		geometry.LineTo((ushort)65530, ly1);
		geometry.LineTo(lx2, (ushort)65529);
		geometry.LineTo(rx1, (ushort)65529);
		geometry.LineTo((ushort)65532, ry1);
		geometry.LineTo((ushort)65532, lx1);
		geometry.Close();
		properties._paths.Add(ref geometry);
	}

	/// <summary>
	/// Uses the same eight-point outline pattern as the builder above, but tx1 places two diagonals
	/// and bx1 places the other two. The text box's top and bottom are derived separately from each
	/// offset.
	/// </summary>
	private static void BuildTwoSidedPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
		ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667d));
		adjustValues.Add(adj1);
		// adj2 defaults to 0, which makes bx1 zero, bx2 equal to guide 65530 and by1 equal to
		// guide 65529. The path then repeats the point (guide 65530, guide 65529) until adj2 is
		// raised.
		ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0d));
		adjustValues.Add(adj2);
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a2);
		ushort tx1 = shapeGuideStorage.Add(new ShapeGuide("tx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(tx1);
		ushort tx2 = shapeGuideStorage.Add(new ShapeGuide("tx2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, tx1));
		shapeGuides.Add(tx2);
		ushort bx1 = shapeGuideStorage.Add(new ShapeGuide("bx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(bx1);
		ushort bx2 = shapeGuideStorage.Add(new ShapeGuide("bx2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, bx1));
		shapeGuides.Add(bx2);
		ushort by1 = shapeGuideStorage.Add(new ShapeGuide("by1", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, bx1));
		shapeGuides.Add(by1);
		// d and dx pick the larger of tx1 and bx1 in the same way as the builder above. Only il
		// and ir use this value.
		ushort d = shapeGuideStorage.Add(new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, tx1, 0d, bx1));
		shapeGuides.Add(d);
		ushort dx = shapeGuideStorage.Add(new ShapeGuide("dx", ShapeGuide.Formula.IfElse, d, tx1, bx1));
		shapeGuides.Add(dx);
		ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, dx, 1d, 2d));
		shapeGuides.Add(il);
		ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, il));
		shapeGuides.Add(ir);
		// it depends only on tx1, and ib is the midpoint of by1 and guide 65529. As a result, each
		// vertical inset follows its own adjust value, while the horizontal inset follows the
		// larger one.
		ushort it = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, tx1, 1d, 2d));
		shapeGuides.Add(it);
		ushort ib = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddDivide, by1, (ushort)65529, 2d));
		shapeGuides.Add(ib);
		ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
		// The two handles sit on different lines: adj1's handle at (tx2, guide 65531) and adj2's
		// handle at (bx1, guide 65529).
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, tx2, (ushort)65531, true));
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, bx1, (ushort)65529, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
		properties._textRect = new AdjRect(il, it, ir, ib);
		Geometry geometry = Geometry.DefaultPreset;
		// The segment from (tx2, 65531) to (65530, tx1) and the closing segment back from (65532,
		// tx1) are sized by tx1. The two segments touching guide 65529 are sized by bx1.
		geometry.MoveTo(tx1, (ushort)65531);
		geometry.LineTo(tx2, (ushort)65531);
		geometry.LineTo((ushort)65530, tx1);
		geometry.LineTo((ushort)65530, by1);
		geometry.LineTo(bx2, (ushort)65529);
		geometry.LineTo(bx1, (ushort)65529);
		geometry.LineTo((ushort)65532, by1);
		geometry.LineTo((ushort)65532, tx1);
		geometry.Close();
		properties._paths.Add(ref geometry);
	}

	/// <summary>
	/// Adds two adjustable values and one closed path. x1 sizes a curved corner drawn with ArcTo,
	/// and dx2 sizes a straight diagonal cut.
	/// </summary>
	private static void BuildQuadrantPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
		ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667d));
		adjustValues.Add(adj1);
		ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 16667d));
		adjustValues.Add(adj2);
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a1);
		ushort a2 = shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
		shapeGuides.Add(a2);
		// x1 is both the start offset and the arc radius, so adj1 alone controls the curved
		// corner.
		ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(x1);
		// dx2 scales guide 65517 by a2 / SHAPE_GUIDE_ADJUSTMENT, and x2 lies dx2 short of guide
		// 65530.
		ushort dx2 = shapeGuideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(dx2);
		ushort x2 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, dx2));
		shapeGuides.Add(x2);
		// il grows in proportion to x1 and is zero when adj1 is 0. It serves as both the left and
		// top inset of the text box.
		ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, x1, 29289d, SHAPE_GUIDE_ADJUSTMENT));
		shapeGuides.Add(il);
		// ir is the midpoint between x2 and guide 65530, keeping the text box's right edge half
		// the cut away from that guide.
		ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddDivide, x2, (ushort)65530, 2d));
		shapeGuides.Add(ir);
		ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
		// Both handles lie on guide 65531, at x1 and x2, one for each adjust value.
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x1, (ushort)65531, true));
		adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x2, (ushort)65531, true));
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
		connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
		properties._textRect = new AdjRect(il, il, ir, 65529);
		Geometry geometry = Geometry.DefaultPreset;
		geometry.MoveTo(x1, (ushort)65531);
		geometry.LineTo(x2, (ushort)65531);
		geometry.LineTo((ushort)65530, dx2);
		geometry.LineTo((ushort)65530, (ushort)65529);
		geometry.LineTo((ushort)65532, (ushort)65529);
		geometry.LineTo((ushort)65532, x1);
		// Both radii are x1, the same offset used by the start point and the preceding LineTo.
		// When adj1 is 0, the radii are zero. Unlike the first builder, the arc's angles here come
		// from guides 65522 and 65520 rather than a literal.
		geometry.ArcTo(x1, x1, (ushort)65522, (ushort)65520);
		geometry.Close();
		properties._paths.Add(ref geometry);
	}

	/// <summary>
	/// Adds no adjustable values and no handles. Every position derives from a single inset dx,
	/// which sizes four separate closed four-point paths and the text box.
	/// </summary>
	private static void BuildCrossPresetGeometry(ShapeProperties properties
	)
	{
		ref ShapeGuideStorage shapeGuideStorage = ref properties._shapeGuideStorage;
		ref DynamicArray<ushort> shapeGuides = ref properties._shapeGuides;
		// mod returns the square root of the sum of its three squared inputs, so with 0 as the
		// third input, md is the magnitude of guides 65534 and 65533. For example, inputs of 3 and
		// 4 give md = 5.
		ushort md = shapeGuideStorage.Add(new ShapeGuide("md", ShapeGuide.Formula.mod, (ushort)65534, (ushort)65533, 0d));
		shapeGuides.Add(md);
		// dx is md / 20; continuing the example, dx = 1 * 5 / 20 = 0.25.
		ushort dx = shapeGuideStorage.Add(new ShapeGuide("dx", ShapeGuide.Formula.MultiplyDivide, 1d, md, 20d));
		shapeGuides.Add(dx);
		// y1 and x1 lie dx short of guides 65529 and 65530, so the paths and the text box keep the
		// same inset from those edges.
		ushort y1 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 0d, (ushort)65529, dx));
		shapeGuides.Add(y1);
		ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 0d, (ushort)65530, dx));
		shapeGuides.Add(x1);
		ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
		// Sixteen sites are added. The first argument is guide 65522 for six of them, 65526 and
		// 65520 for two each, and literal 0 for the last six. Their positions mix dx, x1, y1 and
		// fixed guides.
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65531));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, dx));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, y1));
		connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65522, dx, dx));
		connectionSites.Add(new ConnectionSite((ushort)65522, dx, x1));
		connectionSites.Add(new ConnectionSite((ushort)65526, dx, (ushort)65531));
		connectionSites.Add(new ConnectionSite((ushort)65526, x1, (ushort)65531));
		connectionSites.Add(new ConnectionSite((ushort)65520, dx, (ushort)65529));
		connectionSites.Add(new ConnectionSite((ushort)65520, x1, (ushort)65529));
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65531));
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, dx));
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, y1));
		connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65529));
		connectionSites.Add(new ConnectionSite(0d, x1, dx));
		connectionSites.Add(new ConnectionSite(0d, x1, y1));
		// The text box is inset by dx on every side: left and top are dx, and right and bottom are
		// x1 and y1.
		properties._textRect = new AdjRect(dx, dx, x1, y1);
		// Each of the four paths starts fresh from Geometry.DefaultPreset and is closed on its
		// own, so they stay separate filled regions instead of one joined outline.
		Geometry geometry = Geometry.DefaultPreset;
		geometry.MoveTo((ushort)65532, (ushort)65531);
		geometry.LineTo(dx, (ushort)65531);
		geometry.LineTo(dx, dx);
		geometry.LineTo((ushort)65532, dx);
		geometry.Close();
		properties._paths.Add(ref geometry);
		// The next path uses y1 for its edge near guide 65529, the third uses x1, and the fourth
		// uses both.
		geometry = Geometry.DefaultPreset;
		geometry.MoveTo((ushort)65532, y1);
		geometry.LineTo(dx, y1);
		geometry.LineTo(dx, (ushort)65529);
		geometry.LineTo((ushort)65532, (ushort)65529);
		geometry.Close();
		properties._paths.Add(ref geometry);
		geometry = Geometry.DefaultPreset;
		geometry.MoveTo(x1, (ushort)65531);
		geometry.LineTo((ushort)65530, (ushort)65531);
		geometry.LineTo((ushort)65530, dx);
		geometry.LineTo(x1, dx);
		geometry.Close();
		properties._paths.Add(ref geometry);
		geometry = Geometry.DefaultPreset;
		geometry.MoveTo(x1, y1);
		geometry.LineTo((ushort)65530, y1);
		geometry.LineTo((ushort)65530, (ushort)65529);
		geometry.LineTo(x1, (ushort)65529);
		geometry.Close();
		properties._paths.Add(ref geometry);
	}
}
