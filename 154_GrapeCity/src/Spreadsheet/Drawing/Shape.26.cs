/*
 * Fills a ShapeProperties instance in place with a preset shape definition. Each of the four
 * static methods works on its own and writes the same members: adjust values and derived guides,
 * adjust handles, connection sites, the text rectangle and one or more Geometry paths. Every guide
 * goes into _shapeGuideStorage, whose Add returns a ushort id. Later guides, handles, sites, the
 * text rectangle and path commands name their operands by those ids, so a guide must be added
 * before anything that uses it. Ids of adjustable inputs go into _adjustValues and ids of derived
 * guides into _shapeGuides.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IGroupShapes, IControlFormat, IShapeAppearance
	{
		/// <summary>
		/// Builds a shape from three separate paths: a filled body, shaded curl pieces and a
		/// stroked outline. Every coordinate is a frame edge offset by ch, ch2 = ch/2 or ch4 =
		/// ch/4, so all the curls scale together when adj changes.
		/// </summary>
		private static void ApplyMultiPathPresetGeometry(ShapeProperties shapeProperties)
		{
			// These locals are ref to the fields, so each Add acts on the ShapeProperties member
			// itself.
			ref ShapeGuideStorage shapeGuideStorage = ref shapeProperties._shapeGuideStorage;
			ref var adjustValues = ref shapeProperties._adjustValues;
			// The single adjust value defaults to 12500. It is the only entry in _adjustValues;
			// every derived guide goes to _shapeGuides.
			ushort adj = shapeGuideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 12500d));
			adjustValues.Add(adj);
			ref var shapeGuides = ref shapeProperties._shapeGuides;
			// pin clamps adj into 0..25000: 12500 stays 12500, 30000 becomes 25000 and -5 becomes
			// 0, so the guides below never see an out-of-range input.
			ushort _a = shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, 25000d));
			shapeGuides.Add(_a);
			// MultiplyDivide computes first × second / third, so ch is the short side times a
			// divided by SHAPE_GUIDE_ADJUSTMENT. Every other guide here is built from ch and the
			// frame edges.
			ushort ch = shapeGuideStorage.Add(new ShapeGuide("ch", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, _a, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(ch);
			// Half and quarter of ch serve as the arc radii. For example, ch = 40 yields ch2 = 20
			// and ch4 = 10.
			ushort ch2 = shapeGuideStorage.Add(new ShapeGuide("ch2", ShapeGuide.Formula.MultiplyDivide, ch, 1d, 2d));
			shapeGuides.Add(ch2);
			ushort ch4 = shapeGuideStorage.Add(new ShapeGuide("ch4", ShapeGuide.Formula.MultiplyDivide, ch, 1d, 4d));
			shapeGuides.Add(ch4);
			// AddSubtract computes first + second - third, so x3 = ch + ch2 and x4 = 2·ch. With ch
			// = 40 they are 60 and 80.
			ushort x3 = shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, ch, ch2, 0d));
			shapeGuides.Add(x3);
			ushort x4 = shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, ch, ch, 0d));
			shapeGuides.Add(x4);
			// These are measured inward from the right edge. For right = 500 and ch = 40: x6 =
			// 460, x7 = 480 and x5 = x6 - ch2 = 440.
			ushort x6 = shapeGuideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, ch));
			shapeGuides.Add(x6);
			ushort x7 = shapeGuideStorage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, ch2));
			shapeGuides.Add(x7);
			ushort x5 = shapeGuideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x6, 0d, ch2));
			shapeGuides.Add(x5);
			// The same insets are taken from the bottom edge: bottom = 300 and ch = 40 give y3 =
			// 260 and y4 = 280.
			ushort y3 = shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, ch));
			shapeGuides.Add(y3);
			ushort y4 = shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, ch2));
			shapeGuides.Add(y4);

			ref var adjustHandles = ref shapeProperties._adjustHandles;
			// The handle's limits repeat a's pin bounds, so the two ranges must be changed
			// together. It sits at (left, ch), so it moves with the inset it controls.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, 25000d, AdjCoord.LEFT, ch, false));

			ref var connectionSites = ref shapeProperties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(0d, ch, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, x6, AdjCoord.VCENTER));

			// Text stays inside the ch inset on the left and top, x6 on the right and y4 at the
			// bottom.
			shapeProperties._textRect = new AdjRect(ch, ch, x6, y4);

			// The first path is the body. It is one closed subpath starting at (ch2, bottom) and
			// running up the left side, across the top and down the right, followed by a second
			// closed subpath at (x4, ch2).
			var geometry = Geometry.DefaultPreset;
			geometry.MoveTo(ch2, AdjCoord.BOTTOM);

			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_90, -5400000);
			geometry.LineTo(ch2, y4);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_90, -10800000);
			geometry.LineTo(ch, y3);
			geometry.LineTo(ch, ch2);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_180, AdjCoord.ANGLE_90);
			geometry.LineTo(x7, AdjCoord.TOP);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_270, AdjCoord.ANGLE_180);

			geometry.LineTo(x6, ch);
			geometry.LineTo(x6, y4);
			geometry.ArcTo(ch2, ch2, 0d, AdjCoord.ANGLE_90);
			geometry.Close();

			// This closed subpath is repeated verbatim as the first subpath of the second path.
			geometry.MoveTo(x4, ch2);
			geometry.ArcTo(ch2, ch2, 0d, AdjCoord.ANGLE_90);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_90, AdjCoord.ANGLE_180);
			geometry.Close();

			// This path only fills: stroke and 3D extrusion are off. The visible edges come from
			// the third path, whose fill is None.
			geometry._stroke = false;
			geometry._3dExtrusion = false;
			shapeProperties._paths.Add(ref geometry);

			// The second path holds the two curl pieces, one starting at (x4, ch2) and one at (ch,
			// y4). They are filled with GeometryFillMode.DarkenLess instead of the default fill
			// and are not stroked.
			geometry = Geometry.DefaultPreset;
			geometry.MoveTo(x4, ch2);
			geometry.ArcTo(ch2, ch2, 0d, AdjCoord.ANGLE_90);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_90, AdjCoord.ANGLE_180);
			geometry.Close();

			geometry.MoveTo(ch, y4);
			geometry.ArcTo(ch2, ch2, 0d, AdjCoord.ANGLE_270);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_270, AdjCoord.ANGLE_180);
			geometry.Close();

			geometry._stroke = false;
			geometry._3dExtrusion = false;
			geometry._fillMode = GeometryFillMode.DarkenLess;
			shapeProperties._paths.Add(ref geometry);

			// The third path is stroke only. Its first subpath retraces the body outline from a
			// different start point.
			geometry = Geometry.DefaultPreset;
			geometry.MoveTo(ch, y3);
			geometry.LineTo(ch, ch2);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_180, AdjCoord.ANGLE_90);
			geometry.LineTo(x7, AdjCoord.TOP);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_270, AdjCoord.ANGLE_180);
			geometry.LineTo(x6, ch);
			geometry.LineTo(x6, y4);
			geometry.ArcTo(ch2, ch2, 0d, AdjCoord.ANGLE_90);
			geometry.LineTo(ch2, AdjCoord.BOTTOM);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_90, AdjCoord.ANGLE_180);
			geometry.Close();

			// These subpaths are never closed, so they stay open lines. Each MoveTo ends the
			// previous one, which draws the separate detail strokes.
			geometry.MoveTo(x3, AdjCoord.TOP);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_270, AdjCoord.ANGLE_180);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_90, AdjCoord.ANGLE_180);
			geometry.LineTo(x4, ch2);
			geometry.MoveTo(x6, ch);
			geometry.LineTo(x3, ch);
			geometry.MoveTo(ch2, y3);
			geometry.ArcTo(ch4, ch4, AdjCoord.ANGLE_270, AdjCoord.ANGLE_180);
			geometry.LineTo(ch, y4);
			geometry.MoveTo(ch2, AdjCoord.BOTTOM);
			geometry.ArcTo(ch2, ch2, AdjCoord.ANGLE_90, -5400000);
			geometry.LineTo(ch, y3);

			// Only fill and extrusion change here. Stroke keeps the DefaultPreset setting, unlike
			// the first two paths, which turn it off.
			geometry._3dExtrusion = false;
			geometry._fillMode = GeometryFillMode.None;
			shapeProperties._paths.Add(ref geometry);
		}

		/// <summary>
		/// Builds a band whose top and bottom edges are cubic Béziers. adj1 sets the curve depth as
		/// a share of the height, and adj2 shifts the two edges sideways in opposite directions.
		/// </summary>
		private static void ApplyCubicBezierPresetGeometry(ShapeProperties shapeProperties)
		{
			ref ShapeGuideStorage shapeGuideStorage = ref shapeProperties._shapeGuideStorage;
			ref var adjustValues = ref shapeProperties._adjustValues;
			ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 12500d));
			adjustValues.Add(adj1);
			ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0d));
			adjustValues.Add(adj2);
			ref var shapeGuides = ref shapeProperties._shapeGuides;
			// a1 clamps adj1 to 0..20000 and a2 clamps adj2 to -10000..10000. The default adj2 of
			// 0 makes dx1, of2, dx2 and dx5 all zero, so neither edge is shifted.
			ushort a1 = shapeGuideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, 20000d));
			shapeGuides.Add(a1);
			ushort a2 = shapeGuideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, -10000d, adj2, 10000d));
			shapeGuides.Add(a2);
			// y1 is the height scaled by a1, and dy2 = y1·10/3. y2 and y3 place the Bézier control
			// points that far above and below y1. For example, y1 = 30 gives dy2 = 100, y2 = -70
			// and y3 = 130, so the controls straddle the edge.
			ushort y1 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, a1, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(y1);
			ushort dy2 = shapeGuideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, y1, 10d, 3d));
			shapeGuides.Add(dy2);
			ushort y2 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y1, 0d, dy2));
			shapeGuides.Add(y2);
			ushort y3 = shapeGuideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, y1, dy2, 0d));
			shapeGuides.Add(y3);
			// The bottom edge mirrors the top: y4 = bottom - y1, with control points at y5 = y4 -
			// dy2 and y6 = y4 + dy2.
			ushort y4 = shapeGuideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, y1));
			shapeGuides.Add(y4);
			ushort y5 = shapeGuideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, y4, 0d, dy2));
			shapeGuides.Add(y5);
			ushort y6 = shapeGuideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, y4, dy2, 0d));
			shapeGuides.Add(y6);
			// dx1 and of2 scale the same clamped a2 by different constants. dx1 feeds the handle
			// and connection sites, while of2 drives the horizontal shift of the edges.
			ushort dx1 = shapeGuideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, a2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dx1);
			ushort of2 = shapeGuideStorage.Add(new ShapeGuide("of2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, a2, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(of2);
			ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.abs, dx1));
			shapeGuides.Add(x1);
			// IfElse returns its second operand when the first is positive, and its third
			// otherwise. So of2 = 30 gives dx2 = 0 and dx5 = 30, while of2 = -30 gives dx2 = -30
			// and dx5 = 0. dx2 is never positive and dx5 never negative.
			ushort dx2 = shapeGuideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.IfElse, of2, 0d, of2));
			shapeGuides.Add(dx2);
			ushort x2 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.LEFT, 0d, dx2));
			shapeGuides.Add(x2);
			ushort dx5 = shapeGuideStorage.Add(new ShapeGuide("dx5", ShapeGuide.Formula.IfElse, of2, of2, 0d));
			shapeGuides.Add(dx5);
			ushort x5 = shapeGuideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, dx5));
			shapeGuides.Add(x5);
			// The top edge runs from x2 to x5. AddDivide gives (first + second) / third, so dx3 =
			// (dx2 + x5)/3, x3 = x2 + dx3 and x4 = (x3 + x5)/2. On a 0..300 frame with of2 = 0: x5
			// = 300, dx3 = 100, x3 = 100 and x4 = 200.
			ushort dx3 = shapeGuideStorage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.AddDivide, dx2, x5, 3d));
			shapeGuides.Add(dx3);
			ushort x3 = shapeGuideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, dx3, 0d));
			shapeGuides.Add(x3);
			ushort x4 = shapeGuideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddDivide, x3, x5, 2d));
			shapeGuides.Add(x4);
			// The bottom edge runs from x10 back to x6. x6 = left + dx5 and x10 = right + dx2
			// shift it opposite to the top edge, and x7 and x8 mirror x3 and x4. With of2 = 30 on
			// a 0..300 frame, the top spans 0..270 and the bottom spans 30..300.
			ushort x6 = shapeGuideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, AdjCoord.LEFT, dx5, 0d));
			shapeGuides.Add(x6);
			ushort x10 = shapeGuideStorage.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, dx2, 0d));
			shapeGuides.Add(x10);
			ushort x7 = shapeGuideStorage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x6, dx3, 0d));
			shapeGuides.Add(x7);
			ushort x8 = shapeGuideStorage.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddDivide, x7, x10, 2d));
			shapeGuides.Add(x8);
			// x9 is the right edge less |dx1|. xAdj = hc + dx1 and xAdj2 = hc - dx1 put the adj2
			// handle and the top connection site on opposite sides of centre.
			ushort x9 = shapeGuideStorage.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, AdjCoord.RIGHT, 0d, x1));
			shapeGuides.Add(x9);
			ushort xAdj = shapeGuideStorage.Add(new ShapeGuide("xAdj", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, dx1, 0d));
			shapeGuides.Add(xAdj);
			ushort xAdj2 = shapeGuideStorage.Add(new ShapeGuide("xAdj2", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, dx1));
			shapeGuides.Add(xAdj2);
			// The text sides take the inner of the two shifted edges. For of2 = 30 on 0..300, il =
			// max(0, 30) = 30 and ir = min(270, 300) = 270.
			ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.max, x2, x6));
			shapeGuides.Add(il);
			ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.min, x5, x10));
			shapeGuides.Add(ir);
			// it scales the height by a1 with BLOCK_ARC_SIZE_ADJUSTMENT, not the divisor used for
			// y1, so the text inset differs from the curve depth.
			ushort it = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, a1, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(it);
			ushort ib = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, AdjCoord.BOTTOM, 0d, it));
			shapeGuides.Add(ib);

			ref var adjustHandles = ref shapeProperties._adjustHandles;
			// Both handles repeat the pin bounds of their guides. The adj1 handle sits on the left
			// edge at y1, and the adj2 handle sits on the bottom at xAdj.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, 20000d, AdjCoord.LEFT, y1, false));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -10000d, 10000d, xAdj, AdjCoord.BOTTOM, true));

			ref var connectionSites = ref shapeProperties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, xAdj2, y1));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, x1, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, xAdj, y4));
			connectionSites.Add(new ConnectionSite(0d, x9, AdjCoord.VCENTER));

			shapeProperties._textRect = new AdjRect(il, it, ir, ib);

			// One closed path: the top Bézier runs left to right, a straight side goes down to y4,
			// the bottom Bézier runs right to left, and Close draws the left side.
			var geometry = Geometry.DefaultPreset;
			geometry.MoveTo(x2, y1);
			geometry.CubicBezierTo(x3, y2, x4, y3, x5, y1);
			geometry.LineTo(x10, y4);
			geometry.CubicBezierTo(x8, y6, x7, y5, x6, y4);
			geometry.Close();
			shapeProperties._paths.Add(ref geometry);
		}

		/// <summary>
		/// Builds an ellipse with a pointed tail whose tip (xPos, yPos) is offset from the centre
		/// by adj1 and adj2. The outline leaves the ellipse at two points on either side of the
		/// tip's direction and joins them through the tip.
		/// </summary>
		private static void ApplyArcPresetGeometry(ShapeProperties shapeProperties)
		{
			ref ShapeGuideStorage shapeGuideStorage = ref shapeProperties._shapeGuideStorage;
			ref var adjustValues = ref shapeProperties._adjustValues;
			ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, -20833d));
			adjustValues.Add(adj1);
			ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 62500d));
			adjustValues.Add(adj2);
			ref var shapeGuides = ref shapeProperties._shapeGuides;
			// Width and height, scaled by the adjust values, become the tip's offset from the
			// centre.
			ushort dxPos = shapeGuideStorage.Add(new ShapeGuide("dxPos", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, adj1, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dxPos);
			ushort dyPos = shapeGuideStorage.Add(new ShapeGuide("dyPos", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, adj2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dyPos);
			ushort xPos = shapeGuideStorage.Add(new ShapeGuide("xPos", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, dxPos, 0d));
			shapeGuides.Add(xPos);
			ushort yPos = shapeGuideStorage.Add(new ShapeGuide("yPos", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, dyPos, 0d));
			shapeGuides.Add(yPos);
			// Crossing each offset with the other dimension (dxPos·h, dyPos·w) cancels the frame's
			// aspect ratio. As a result, pang is the ellipse's own parameter angle pointing at the
			// tip, not the tip's angle on the raw frame.
			ushort sdx = shapeGuideStorage.Add(new ShapeGuide("sdx", ShapeGuide.Formula.MultiplyDivide, dxPos, AdjCoord.HEIGHT, 1d));
			shapeGuides.Add(sdx);
			ushort sdy = shapeGuideStorage.Add(new ShapeGuide("sdy", ShapeGuide.Formula.MultiplyDivide, dyPos, AdjCoord.WIDTH, 1d));
			shapeGuides.Add(sdy);
			ushort pang = shapeGuideStorage.Add(new ShapeGuide("pang", ShapeGuide.Formula.ArcTangent2, sdx, sdy));
			shapeGuides.Add(pang);
			// The tail base spans pang ± 660000, with stAng on the larger side and enAng on the
			// smaller.
			ushort stAng = shapeGuideStorage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.AddSubtract, pang, 660000d, 0d));
			shapeGuides.Add(stAng);
			ushort enAng = shapeGuideStorage.Add(new ShapeGuide("enAng", ShapeGuide.Formula.AddSubtract, pang, 0d, 660000d));
			shapeGuides.Add(enAng);
			// cos and sin multiply a half-axis by the cosine or sine of the angle. This gives the
			// two base points (x1, y1) and (x2, y2) on the ellipse.
			ushort dx1 = shapeGuideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, BuiltInGuide.HalfWidth, stAng));
			shapeGuides.Add(dx1);
			ushort dy1 = shapeGuideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, BuiltInGuide.HalfHeight, stAng));
			shapeGuides.Add(dy1);
			ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, dx1, 0d));
			shapeGuides.Add(x1);
			ushort y1 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, dy1, 0d));
			shapeGuides.Add(y1);
			ushort dx2 = shapeGuideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.cos, BuiltInGuide.HalfWidth, enAng));
			shapeGuides.Add(dx2);
			ushort dy2 = shapeGuideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.sin, BuiltInGuide.HalfHeight, enAng));
			shapeGuides.Add(dy2);
			ushort x2 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, dx2, 0d));
			shapeGuides.Add(x2);
			ushort y2 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, dy2, 0d));
			shapeGuides.Add(y2);
			// stAng1 and enAng1 are the angles of the offsets (dx1, dy1) and (dx2, dy2)
			// themselves. They differ from stAng and enAng whenever width and height differ, and
			// ArcTo below uses these.
			ushort stAng1 = shapeGuideStorage.Add(new ShapeGuide("stAng1", ShapeGuide.Formula.ArcTangent2, dx1, dy1));
			shapeGuides.Add(stAng1);
			ushort enAng1 = shapeGuideStorage.Add(new ShapeGuide("enAng1", ShapeGuide.Formula.ArcTangent2, dx2, dy2));
			shapeGuides.Add(enAng1);
			// swAng keeps swAng1 when it is positive and otherwise uses swAng2 = swAng1 +
			// 21600000. For example, -1320000 becomes 20280000, and 0 becomes 21600000.
			ushort swAng1 = shapeGuideStorage.Add(new ShapeGuide("swAng1", ShapeGuide.Formula.AddSubtract, enAng1, 0d, stAng1));
			shapeGuides.Add(swAng1);
			ushort swAng2 = shapeGuideStorage.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, swAng1, 21600000d, 0d));
			shapeGuides.Add(swAng2);
			ushort swAng = shapeGuideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, swAng1, swAng1, swAng2));
			shapeGuides.Add(swAng);
			// The text rectangle corners are points on the ellipse at the fixed angle 2700000,
			// mirrored about the centre.
			ushort idx = shapeGuideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, BuiltInGuide.HalfWidth, 2700000d));
			shapeGuides.Add(idx);
			ushort idy = shapeGuideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, BuiltInGuide.HalfHeight, 2700000d));
			shapeGuides.Add(idy);
			ushort il = shapeGuideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, 0d, idx));
			shapeGuides.Add(il);
			ushort ir = shapeGuideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, idx, 0d));
			shapeGuides.Add(ir);
			ushort it = shapeGuideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, 0d, idy));
			shapeGuides.Add(it);
			ushort ib = shapeGuideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, idy, 0d));
			shapeGuides.Add(ib);

			ref var adjustHandles = ref shapeProperties._adjustHandles;
			// One XY handle drives both adjust values within ±CALLOUT_LOCATION_LIMIT and is drawn
			// at the tip.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, adj2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, xPos, yPos));

			ref var connectionSites = ref shapeProperties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, il, it));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, il, ib));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, ir, ib));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, ir, it));
			// The last connection site is the tip itself, facing along pang.
			connectionSites.Add(new ConnectionSite(pang, xPos, yPos));

			shapeProperties._textRect = new AdjRect(il, it, ir, ib);

			// One closed path: from the tip to the first base point, then around the ellipse from
			// stAng1 by swAng to the second base point. Close returns to the tip.
			var geometry = Geometry.DefaultPreset;
			geometry.MoveTo(xPos, yPos);
			geometry.LineTo(x1, y1);
			geometry.ArcTo(BuiltInGuide.HalfWidth, BuiltInGuide.HalfHeight, stAng1, swAng);
			geometry.Close();
			shapeProperties._paths.Add(ref geometry);
		}

		/// <summary>
		/// Builds a rectangle with a pointed tail, with the tip (xPos, yPos) derived from adj1 and
		/// adj2 as in ApplyArcPresetGeometry. Every edge gets a candidate tail point, and all but
		/// the edge facing the tip keep that point on the edge, so only one edge bends.
		/// </summary>
		private static void ApplyTextRectPresetGeometry(ShapeProperties shapeProperties)
		{
			ref ShapeGuideStorage shapeGuideStorage = ref shapeProperties._shapeGuideStorage;
			ref var adjustValues = ref shapeProperties._adjustValues;
			ushort adj1 = shapeGuideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, -20833d));
			adjustValues.Add(adj1);
			ushort adj2 = shapeGuideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 62500d));
			adjustValues.Add(adj2);
			ref var shapeGuides = ref shapeProperties._shapeGuides;
			ushort dxPos = shapeGuideStorage.Add(new ShapeGuide("dxPos", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, adj1, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dxPos);
			ushort dyPos = shapeGuideStorage.Add(new ShapeGuide("dyPos", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, adj2, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dyPos);
			ushort xPos = shapeGuideStorage.Add(new ShapeGuide("xPos", ShapeGuide.Formula.AddSubtract, AdjCoord.HCENTER, dxPos, 0d));
			shapeGuides.Add(xPos);
			ushort yPos = shapeGuideStorage.Add(new ShapeGuide("yPos", ShapeGuide.Formula.AddSubtract, AdjCoord.VCENTER, dyPos, 0d));
			shapeGuides.Add(yPos);
			ushort dx = shapeGuideStorage.Add(new ShapeGuide("dx", ShapeGuide.Formula.AddSubtract, xPos, 0d, AdjCoord.HCENTER));
			shapeGuides.Add(dx);
			ushort dy = shapeGuideStorage.Add(new ShapeGuide("dy", ShapeGuide.Formula.AddSubtract, yPos, 0d, AdjCoord.VCENTER));
			shapeGuides.Add(dy);
			// dq rescales dxPos into height units (dxPos·h/w) so it can be compared with dyPos. dz
			// = |dyPos| - |dq| is positive when the tip lies farther above or below than to the
			// side, which selects top or bottom over left or right. Example: on a 1200×600 frame
			// with dxPos = 300 and dyPos = -400, dq = 150 and dz = 250.
			ushort dq = shapeGuideStorage.Add(new ShapeGuide("dq", ShapeGuide.Formula.MultiplyDivide, dxPos, AdjCoord.HEIGHT, AdjCoord.WIDTH));
			shapeGuides.Add(dq);
			ushort ady = shapeGuideStorage.Add(new ShapeGuide("ady", ShapeGuide.Formula.abs, dyPos));
			shapeGuides.Add(ady);
			ushort adq = shapeGuideStorage.Add(new ShapeGuide("adq", ShapeGuide.Formula.abs, dq));
			shapeGuides.Add(adq);
			ushort dz = shapeGuideStorage.Add(new ShapeGuide("dz", ShapeGuide.Formula.AddSubtract, ady, 0d, adq));
			shapeGuides.Add(dz);
			// The tail base covers 7/12..10/12 of the width when the tip is right of centre, and
			// 2/12..5/12 otherwise. With width 1200 and dxPos = 300, x1 = 700 and x2 = 1000; dxPos
			// = 0 counts as left. y1 and y2 apply the same rule vertically using dyPos.
			ushort xg1 = shapeGuideStorage.Add(new ShapeGuide("xg1", ShapeGuide.Formula.IfElse, dxPos, 7d, 2d));
			shapeGuides.Add(xg1);
			ushort xg2 = shapeGuideStorage.Add(new ShapeGuide("xg2", ShapeGuide.Formula.IfElse, dxPos, 10d, 5d));
			shapeGuides.Add(xg2);
			ushort x1 = shapeGuideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, xg1, 12d));
			shapeGuides.Add(x1);
			ushort x2 = shapeGuideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.WIDTH, xg2, 12d));
			shapeGuides.Add(x2);
			ushort yg1 = shapeGuideStorage.Add(new ShapeGuide("yg1", ShapeGuide.Formula.IfElse, dyPos, 7d, 2d));
			shapeGuides.Add(yg1);
			ushort yg2 = shapeGuideStorage.Add(new ShapeGuide("yg2", ShapeGuide.Formula.IfElse, dyPos, 10d, 5d));
			shapeGuides.Add(yg2);
			ushort y1 = shapeGuideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, yg1, 12d));
			shapeGuides.Add(y1);
			ushort y2 = shapeGuideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.HEIGHT, yg2, 12d));
			shapeGuides.Add(y2);

			// Each t guide chooses by the side of centre, and each final guide chooses by dz. The
			// tip goes to top (xt, yt) if dz > 0 and dyPos <= 0, to bottom (xb, yb) if dz > 0 and
			// dyPos > 0, to left (xl, yl) if dz <= 0 and dxPos <= 0, and to right (xr, yr) if dz
			// <= 0 and dxPos > 0. Every other candidate stays on its edge at x1 or y1.
			ushort t1 = shapeGuideStorage.Add(new ShapeGuide("t1", ShapeGuide.Formula.IfElse, dxPos, AdjCoord.LEFT, xPos));
			shapeGuides.Add(t1);
			ushort xl = shapeGuideStorage.Add(new ShapeGuide("xl", ShapeGuide.Formula.IfElse, dz, AdjCoord.LEFT, t1));
			shapeGuides.Add(xl);
			ushort t2 = shapeGuideStorage.Add(new ShapeGuide("t2", ShapeGuide.Formula.IfElse, dyPos, x1, xPos));
			shapeGuides.Add(t2);
			ushort xt = shapeGuideStorage.Add(new ShapeGuide("xt", ShapeGuide.Formula.IfElse, dz, t2, x1));
			shapeGuides.Add(xt);
			ushort t3 = shapeGuideStorage.Add(new ShapeGuide("t3", ShapeGuide.Formula.IfElse, dxPos, xPos, AdjCoord.RIGHT));
			shapeGuides.Add(t3);
			ushort xr = shapeGuideStorage.Add(new ShapeGuide("xr", ShapeGuide.Formula.IfElse, dz, AdjCoord.RIGHT, t3));
			shapeGuides.Add(xr);
			ushort t4 = shapeGuideStorage.Add(new ShapeGuide("t4", ShapeGuide.Formula.IfElse, dyPos, xPos, x1));
			shapeGuides.Add(t4);
			ushort xb = shapeGuideStorage.Add(new ShapeGuide("xb", ShapeGuide.Formula.IfElse, dz, t4, x1));
			shapeGuides.Add(xb);
			ushort t5 = shapeGuideStorage.Add(new ShapeGuide("t5", ShapeGuide.Formula.IfElse, dxPos, y1, yPos));
			shapeGuides.Add(t5);
			ushort yl = shapeGuideStorage.Add(new ShapeGuide("yl", ShapeGuide.Formula.IfElse, dz, y1, t5));
			shapeGuides.Add(yl);
			ushort t6 = shapeGuideStorage.Add(new ShapeGuide("t6", ShapeGuide.Formula.IfElse, dyPos, AdjCoord.TOP, yPos));
			shapeGuides.Add(t6);
			ushort yt = shapeGuideStorage.Add(new ShapeGuide("yt", ShapeGuide.Formula.IfElse, dz, t6, AdjCoord.TOP));
			shapeGuides.Add(yt);
			ushort t7 = shapeGuideStorage.Add(new ShapeGuide("t7", ShapeGuide.Formula.IfElse, dxPos, yPos, y1));
			shapeGuides.Add(t7);
			ushort yr = shapeGuideStorage.Add(new ShapeGuide("yr", ShapeGuide.Formula.IfElse, dz, y1, t7));
			shapeGuides.Add(yr);
			ushort t8 = shapeGuideStorage.Add(new ShapeGuide("t8", ShapeGuide.Formula.IfElse, dyPos, yPos, AdjCoord.BOTTOM));
			shapeGuides.Add(t8);
			ushort yb = shapeGuideStorage.Add(new ShapeGuide("yb", ShapeGuide.Formula.IfElse, dz, t8, AdjCoord.BOTTOM));
			shapeGuides.Add(yb);

			ref var adjustHandles = ref shapeProperties._adjustHandles;
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, adj2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, xPos, yPos));

			ref var connectionSites = ref shapeProperties._connectionSites;
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_270, AdjCoord.HCENTER, AdjCoord.TOP));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_180, AdjCoord.LEFT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, AdjCoord.HCENTER, AdjCoord.BOTTOM));
			connectionSites.Add(new ConnectionSite(0d, AdjCoord.RIGHT, AdjCoord.VCENTER));
			connectionSites.Add(new ConnectionSite(AdjCoord.ANGLE_90, xPos, yPos));

			// Unlike the other three methods, the text rectangle here is the whole frame.
			shapeProperties._textRect = new AdjRect(AdjCoord.LEFT, AdjCoord.TOP, AdjCoord.RIGHT, AdjCoord.BOTTOM);

			// Each edge is walked as base start, candidate point, base end. Where the candidate
			// sits at x1 or y1, the detour collapses onto the edge. In the 1200×600 example the
			// top runs (700, top) → tip → (1000, top).
			var geometry = Geometry.DefaultPreset;
			geometry.MoveTo(AdjCoord.LEFT, AdjCoord.TOP);
			geometry.LineTo(x1, AdjCoord.TOP);
			geometry.LineTo(xt, yt);
			geometry.LineTo(x2, AdjCoord.TOP);
			geometry.LineTo(AdjCoord.RIGHT, AdjCoord.TOP);
			geometry.LineTo(AdjCoord.RIGHT, y1);
			geometry.LineTo(xr, yr);
			geometry.LineTo(AdjCoord.RIGHT, y2);
			geometry.LineTo(AdjCoord.RIGHT, AdjCoord.BOTTOM);
			geometry.LineTo(x2, AdjCoord.BOTTOM);
			geometry.LineTo(xb, yb);
			geometry.LineTo(x1, AdjCoord.BOTTOM);
			geometry.LineTo(AdjCoord.LEFT, AdjCoord.BOTTOM);
			geometry.LineTo(AdjCoord.LEFT, y2);
			geometry.LineTo(xl, yl);
			geometry.LineTo(AdjCoord.LEFT, y1);
			geometry.Close();
			shapeProperties._paths.Add(ref geometry);
		}
	}
}
