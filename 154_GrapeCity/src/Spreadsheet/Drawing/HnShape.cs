/*
 * Builds the guide-based geometry for five preset shapes: an isosceles triangle, an up arrow
 * callout, an up-down arrow, an up-down arrow callout and a U-turn arrow. Each static method fills
 * the ShapeProperties it is given with adjust values, derived guides, adjust handles, connection
 * sites, a text rectangle and one closed path, and keeps no state of its own. Each guide comes
 * from one shared guide storage whose Add returns a ushort index. Later guides, handles, sites and
 * path points refer to earlier guides by that index, or by the BuiltInGuide constants for the
 * shape's own box. The formulas follow the DrawingML style: val is a constant, pin clamps its
 * middle argument between the outer two, MultiplyDivide is x*y/z, AddSubtract is x+y-z and
 * AddDivide is (x+y)/z.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
	using GrapeCity.CalcEngine;

	public partial class Shape: DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape
	{
		/// <summary>
		/// Adds the isosceles triangle geometry to the given shape properties.
		/// </summary>
		/// <param name="properties">The shape properties to fill.</param>
		private static void PopulateSingleAdjustShape(ShapeProperties properties)
		{
			// These ref locals alias fields of properties, so each Add below changes those fields
			// directly. Each guide is created after every guide it reads, because its index only
			// exists once Add has returned.
			ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// The only adjust value, seeded from BLOCK_ARC_SIZE_ADJUSTMENT. Its index goes into
			// adjustValues so the handle below can change it, while derived guides go into
			// _shapeGuides.
			ushort adj = guideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			adjustValues.Add(adj);
			ref DynamicArray<ushort> guides = ref properties._shapeGuides;
			// Clamps adj to 0..SHAPE_GUIDE_ADJUSTMENT, so x2 = w*a0/SHAPE_GUIDE_ADJUSTMENT stays
			// between 0 and w and the apex cannot leave the shape's width.
			ushort a0 = guideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.0, adj, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(a0);
			// For example, with w = 200 and a0 = 50000, x1 = 200*50000/200000 = 50.
			ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, a0, 200000.0));
			guides.Add(x1);
			ushort x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, a0, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(x2);
			// x3 = x1 + hw, so in the example x3 = 150. The text rectangle therefore always spans
			// half the width, shifted along with the apex.
			ushort x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x1, BuiltInGuide.HalfWidth, 0.0));
			guides.Add(x3);
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// Drags adj within 0..SHAPE_GUIDE_ADJUSTMENT and sits on the apex point (x2, Top), the
			// same point the path uses.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0.0, SHAPE_GUIDE_ADJUSTMENT, x2, BuiltInGuide.Top, true));
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, x2, BuiltInGuide.Top));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, x1, BuiltInGuide.VerticalCenter));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.Left, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, x2, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.Right, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(0.0, x3, BuiltInGuide.VerticalCenter));
			properties._textRect = new AdjRect(x1, BuiltInGuide.VerticalCenter, x3, BuiltInGuide.Bottom);

			// Three vertices (bottom-left, apex, bottom-right), closed back to the start.
			Geometry pathList = Geometry.DefaultPreset;
			pathList.MoveTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
			pathList.LineTo(x2, BuiltInGuide.Top);
			pathList.LineTo(BuiltInGuide.Right, BuiltInGuide.Bottom);
			pathList.Close();
			properties._paths.Add(ref pathList);
		}
		/// <summary>
		/// Adds the up arrow callout geometry to the given shape properties.
		/// </summary>
		/// <param name="properties">The shape properties to fill.</param>
		private static void PopulateFourAdjustArrowShape(ShapeProperties properties)
		{
			ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// Four adjust values. From their use below, adj1 sets the shaft width (dx2), adj2 the
			// head width (dx1), adj3 the head length (y1) and adj4 the height of the box (dy2).
			ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj1);
			ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj2);
			ushort adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj3);
			ushort adj4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 64977.0));
			adjustValues.Add(adj4);
			ref DynamicArray<ushort> guides = ref properties._shapeGuides;
			// maxAdj2 = BLOCK_ARC_SIZE_ADJUSTMENT*w/ss grows with the width-to-short-side ratio.
			// With w = 400 and h = 100, it is four times BLOCK_ARC_SIZE_ADJUSTMENT, so wide shapes
			// allow a wider head.
			ushort maxAdj2 = guideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, BuiltInGuide.Width, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj2);
			ushort a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, maxAdj2));
			guides.Add(a2);
			// maxAdj1 = a2*2/1. With a2 = 25000, adj1 is clamped to 0..50000, which ties the shaft
			// width to the head width.
			ushort maxAdj1 = guideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2.0, 1.0));
			guides.Add(maxAdj1);
			ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, maxAdj1));
			guides.Add(a1);
			ushort maxAdj3 = guideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, BuiltInGuide.Height, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj3);
			ushort a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0.0, adj3, maxAdj3));
			guides.Add(a3);
			// q2 = a3*ss/h expresses the head length in height units. With maxAdj4 =
			// SHAPE_GUIDE_ADJUSTMENT - q2, dy2 = h*a4/SHAPE_GUIDE_ADJUSTMENT can be at most h -
			// y1. So y2 stays at least y1 below the top, and the box never rises above the base of
			// the head.
			ushort q2 = guideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, AdjCoord.SHORT_SIDE, BuiltInGuide.Height));
			guides.Add(q2);
			ushort maxAdj4 = guideStorage.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0.0, q2));
			guides.Add(maxAdj4);
			ushort a4 = guideStorage.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0.0, adj4, maxAdj4));
			guides.Add(a4);
			ushort dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a2, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(dx1);
			// dx2 is half the shaft width. For example, ss = 100 and a1 = 25000 give 12.5, so the
			// shaft runs from hc-12.5 to hc+12.5.
			ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a1, 200000.0));
			guides.Add(dx2);
			// x1/x4 (head edges) and x2/x3 (shaft edges) mirror each other around the horizontal
			// center, which keeps the arrow symmetric.
			ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx1));
			guides.Add(x1);
			ushort x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx2));
			guides.Add(x2);
			ushort x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, dx2, 0.0));
			guides.Add(x3);
			ushort x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, dx1, 0.0));
			guides.Add(x4);
			ushort y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a3, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(y1);
			ushort dy2 = guideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, a4, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(dy2);
			ushort y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, dy2));
			guides.Add(y2);
			ushort y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y2, BuiltInGuide.Bottom, 2.0));
			guides.Add(y3);
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// One handle per adjust value, in adjustValues order. Each handle is clamped to the
			// same limit guide that pins its adjust value.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, maxAdj1, x2, y1, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, maxAdj2, x1, BuiltInGuide.Top, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0.0, maxAdj3, BuiltInGuide.Right, y1, false));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0.0, maxAdj4, BuiltInGuide.Left, y2, false));
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, y2));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(0.0, BuiltInGuide.Right, y2));
			// Text is placed only in the box below y2, not in the arrow.
			properties._textRect = new AdjRect(BuiltInGuide.Left, y2, BuiltInGuide.Right, BuiltInGuide.Bottom);

			// Traces the box's left side, in along y2 to the shaft, up to the head base, out to
			// x1, the tip, then mirrored down the right side and around the box bottom.
			Geometry pathList = Geometry.DefaultPreset;
			pathList.MoveTo(BuiltInGuide.Left, y2);
			pathList.LineTo(x2, y2);
			pathList.LineTo(x2, y1);
			pathList.LineTo(x1, y1);
			pathList.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Top);
			pathList.LineTo(x4, y1);
			pathList.LineTo(x3, y1);
			pathList.LineTo(x3, y2);
			pathList.LineTo(BuiltInGuide.Right, y2);
			pathList.LineTo(BuiltInGuide.Right, BuiltInGuide.Bottom);
			pathList.LineTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
			pathList.Close();
			properties._paths.Add(ref pathList);
		}
		/// <summary>
		/// Adds the up-down arrow geometry to the given shape properties.
		/// </summary>
		/// <param name="properties">The shape properties to fill.</param>
		private static void PopulateTwoAdjustShape(ShapeProperties properties)
		{
			ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// adj1 drives the shaft width (dx1) and adj2 drives the head length (y2). Both seed
			// from BLOCK_ARC_SIZE_ADJUSTMENT.
			ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			adjustValues.Add(adj1);
			ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			adjustValues.Add(adj2);
			ref DynamicArray<ushort> guides = ref properties._shapeGuides;
			// maxAdj2 = BLOCK_ARC_SIZE_ADJUSTMENT*h/ss grows with height, so tall shapes allow
			// longer heads.
			ushort maxAdj2 = guideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, BuiltInGuide.Height, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj2);
			ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(a1);
			ushort a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, maxAdj2));
			guides.Add(a2);
			// y2 is the head length measured from the top, and y3 = b - y2 puts the lower head's
			// base the same distance from the bottom.
			ushort y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a2, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(y2);
			ushort y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, y2));
			guides.Add(y3);
			// dx1 = w*a1/200000 is half the shaft width. With left at 0, w = 100 and a1 = 50000:
			// dx1 = 25, x1 = 25 and x2 = 75.
			ushort dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Width, a1, 200000.0));
			guides.Add(dx1);
			ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx1));
			guides.Add(x1);
			ushort x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, dx1, 0.0));
			guides.Add(x2);
			// Uses similar triangles to find where the slanted head edge crosses the shaft side.
			// With left and top at 0, x1 = 25, y2 = 40 and hw = 50: dy1 = 20 and y1 = 20, which
			// lies on the line from (0,40) to (50,0).
			ushort dy1 = guideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, x1, y2, BuiltInGuide.HalfWidth));
			guides.Add(dy1);
			ushort y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, y2, 0.0, dy1));
			guides.Add(y1);
			// The same offset applied to the lower head, measured down from y3.
			ushort y4 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, dy1, 0.0));
			guides.Add(y4);
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, SHAPE_GUIDE_ADJUSTMENT, x1, y3, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, maxAdj2, BuiltInGuide.Left, y2, false));
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, y2));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, x1, BuiltInGuide.VerticalCenter));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, y3));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(0.0, BuiltInGuide.Right, y3));
			connectionSites.Add(new ConnectionSite(0.0, x2, BuiltInGuide.VerticalCenter));
			connectionSites.Add(new ConnectionSite(0.0, BuiltInGuide.Right, y2));
			// The text rectangle therefore reaches into both heads, up to where their edges meet
			// the shaft.
			properties._textRect = new AdjRect(x1, y1, x2, y4);

			// Ten vertices: the upper head from left to right, down the right of the shaft, the
			// lower head from right to left, and back up the left of the shaft.
			Geometry pathList = Geometry.DefaultPreset;
			pathList.MoveTo(BuiltInGuide.Left, y2);
			pathList.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Top);
			pathList.LineTo(BuiltInGuide.Right, y2);
			pathList.LineTo(x2, y2);
			pathList.LineTo(x2, y3);
			pathList.LineTo(BuiltInGuide.Right, y3);
			pathList.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom);
			pathList.LineTo(BuiltInGuide.Left, y3);
			pathList.LineTo(x1, y3);
			pathList.LineTo(x1, y2);
			pathList.Close();
			properties._paths.Add(ref pathList);
		}
		/// <summary>
		/// Adds the up-down arrow callout geometry to the given shape properties.
		/// </summary>
		/// <param name="properties">The shape properties to fill.</param>
		private static void PopulateFourAdjustRoundShape(ShapeProperties properties)
		{
			ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj1);
			ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj2);
			ushort adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj3);
			// Same roles as in the up arrow callout, but with a smaller default for adj4, because
			// here it sets only half the box height.
			ushort adj4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 48123.0));
			adjustValues.Add(adj4);
			ref DynamicArray<ushort> guides = ref properties._shapeGuides;
			ushort maxAdj2 = guideStorage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, BuiltInGuide.Width, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj2);
			ushort a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, maxAdj2));
			guides.Add(a2);
			ushort maxAdj1 = guideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2.0, 1.0));
			guides.Add(maxAdj1);
			ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, maxAdj1));
			guides.Add(a1);
			// Unlike the up arrow callout, this limit uses BLOCK_ARC_SIZE_ADJUSTMENT*h/ss, scaling
			// the head length with height.
			ushort maxAdj3 = guideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, BuiltInGuide.Height, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj3);
			ushort a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0.0, adj3, maxAdj3));
			guides.Add(a3);
			// Divides by half the height, not the full height, because two heads share the height.
			// maxAdj4 = SHAPE_GUIDE_ADJUSTMENT - q2 then limits the box so it leaves room for
			// them.
			ushort q2 = guideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, AdjCoord.SHORT_SIDE, BuiltInGuide.HalfHeight));
			guides.Add(q2);
			ushort maxAdj4 = guideStorage.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0.0, q2));
			guides.Add(maxAdj4);
			ushort a4 = guideStorage.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0.0, adj4, maxAdj4));
			guides.Add(a4);
			ushort dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a2, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(dx1);
			ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a1, 200000.0));
			guides.Add(dx2);
			ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx1));
			guides.Add(x1);
			ushort x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, 0.0, dx2));
			guides.Add(x2);
			ushort x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, dx2, 0.0));
			guides.Add(x3);
			ushort x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, BuiltInGuide.HorizontalCenter, dx1, 0.0));
			guides.Add(x4);
			// y1 is the base of the upper head, and y4 = b - y1 mirrors it for the lower head.
			ushort y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a3, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(y1);
			ushort y4 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Bottom, 0.0, y1));
			guides.Add(y4);
			// dy2 = h*a4/200000 is half the box height. For example, h = 200 and a4 = 50000 give
			// 50, so the box spans vc-50 to vc+50.
			ushort dy2 = guideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, a4, 200000.0));
			guides.Add(dy2);
			ushort y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, 0.0, dy2));
			guides.Add(y2);
			ushort y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, BuiltInGuide.VerticalCenter, dy2, 0.0));
			guides.Add(y3);
			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// Handles follow the up arrow callout layout, with the adj4 handle at the box's upper
			// edge on the left.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, maxAdj1, x2, y1, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, maxAdj2, x1, BuiltInGuide.Top, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0.0, maxAdj3, BuiltInGuide.Right, y1, false));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0.0, maxAdj4, BuiltInGuide.Left, y2, false));
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Top));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.HalfTurn, BuiltInGuide.Left, BuiltInGuide.VerticalCenter));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom));
			connectionSites.Add(new ConnectionSite(0.0, BuiltInGuide.Right, BuiltInGuide.VerticalCenter));
			// Text goes in the middle box between the two heads.
			properties._textRect = new AdjRect(BuiltInGuide.Left, y2, BuiltInGuide.Right, y3);

			// Eighteen vertices: the box's left edge, the upper arrow, the box's right edge, then
			// the lower arrow traced right to left, and closed back to the start.
			Geometry pathList = Geometry.DefaultPreset;
			pathList.MoveTo(BuiltInGuide.Left, y2);
			pathList.LineTo(x2, y2);
			pathList.LineTo(x2, y1);
			pathList.LineTo(x1, y1);
			pathList.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Top);
			pathList.LineTo(x4, y1);
			pathList.LineTo(x3, y1);
			pathList.LineTo(x3, y2);
			pathList.LineTo(BuiltInGuide.Right, y2);
			pathList.LineTo(BuiltInGuide.Right, y3);
			pathList.LineTo(x3, y3);
			pathList.LineTo(x3, y4);
			pathList.LineTo(x4, y4);
			pathList.LineTo(BuiltInGuide.HorizontalCenter, BuiltInGuide.Bottom);
			pathList.LineTo(x1, y4);
			pathList.LineTo(x2, y4);
			pathList.LineTo(x2, y3);
			pathList.LineTo(BuiltInGuide.Left, y3);
			pathList.Close();
			properties._paths.Add(ref pathList);
		}
		/// <summary>
		/// Adds the U-turn arrow geometry to the given shape properties.
		/// </summary>
		/// <param name="properties">The shape properties to fill.</param>
		private static void PopulateFiveAdjustShape(ShapeProperties properties)
		{
			ref ShapeGuideStorage guideStorage = ref properties._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValues = ref properties._adjustValues;
			// adj5 places the arrow tip's y at h*a5/SHAPE_GUIDE_ADJUSTMENT. The other four set the
			// shaft thickness (adj1), head width (adj2), head length (adj3) and bend radius
			// (adj4).
			ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj1);
			ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj2);
			ushort adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000.0));
			adjustValues.Add(adj3);
			ushort adj4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 43750.0));
			adjustValues.Add(adj4);
			ushort adj5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 75000.0));
			adjustValues.Add(adj5);
			ref DynamicArray<ushort> guides = ref properties._shapeGuides;
			// Unlike the other adjust values, adj2 is pinned to a literal 25000 ceiling. The
			// handle for adj2 uses the same 25000 limit.
			ushort a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, 25000.0));
			guides.Add(a2);
			// adj1 may be up to twice a2, so the shaft thickness is tied to the head width.
			ushort maxAdj1 = guideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2.0, 1.0));
			guides.Add(maxAdj1);
			ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, maxAdj1));
			guides.Add(a1);
			// These steps bound the head length. They give a3 ≤ SHAPE_GUIDE_ADJUSTMENT*h/ss - a1,
			// so ah = ss*a3/SHAPE_GUIDE_ADJUSTMENT ≤ h - th, and the head plus the top bar fit in
			// the height.
			ushort q2 = guideStorage.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a1, AdjCoord.SHORT_SIDE, BuiltInGuide.Height));
			guides.Add(q2);
			ushort q3 = guideStorage.Add(new ShapeGuide("q3", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0.0, q2));
			guides.Add(q3);
			ushort maxAdj3 = guideStorage.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, q3, BuiltInGuide.Height, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj3);
			ushort a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0.0, adj3, maxAdj3));
			guides.Add(a3);
			ushort q1 = guideStorage.Add(new ShapeGuide("q1", ShapeGuide.Formula.AddSubtract, a3, a1, 0.0));
			guides.Add(q1);
			// minAdj5 = (a3 + a1)*ss/h forces y5 ≥ ah + th. So y4 = y5 - ah is never above th, and
			// the head's base stays below the top bar.
			ushort minAdj5 = guideStorage.Add(new ShapeGuide("minAdj5", ShapeGuide.Formula.MultiplyDivide, q1, AdjCoord.SHORT_SIDE, BuiltInGuide.Height));
			guides.Add(minAdj5);
			ushort a5 = guideStorage.Add(new ShapeGuide("a5", ShapeGuide.Formula.pin, minAdj5, adj5, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(a5);
			// th is the shaft thickness, aw2 is half the head width, th2 is half the thickness and
			// dh2 = aw2 - th2 is how far the head sticks out past each side of the shaft.
			ushort th = guideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a1, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(th);
			ushort aw2 = guideStorage.Add(new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a2, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(aw2);
			ushort th2 = guideStorage.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1.0, 2.0));
			guides.Add(th2);
			ushort dh2 = guideStorage.Add(new ShapeGuide("dh2", ShapeGuide.Formula.AddSubtract, aw2, 0.0, th2));
			guides.Add(dh2);
			// y5 is the tip's y, ah is the head length and y4 = y5 - ah is the head's base line.
			ushort y5 = guideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.MultiplyDivide, BuiltInGuide.Height, a5, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(y5);
			ushort ah = guideStorage.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a3, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(ah);
			ushort y4 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y5, 0.0, ah));
			guides.Add(y4);
			// x9 is the right leg's outer edge. For example, with r = 200, aw2 = 20 and th = 20:
			// dh2 = 10 and x9 = 190.
			ushort x9 = guideStorage.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, dh2));
			guides.Add(x9);
			ushort bw = guideStorage.Add(new ShapeGuide("bw", ShapeGuide.Formula.MultiplyDivide, x9, 1.0, 2.0));
			guides.Add(bw);
			// bs is the larger of half of x9 and y4. maxAdj4 = bs*SHAPE_GUIDE_ADJUSTMENT/ss then
			// keeps the outer bend radius bd at most bs.
			ushort bs = guideStorage.Add(new ShapeGuide("bs", ShapeGuide.Formula.max, bw, y4));
			guides.Add(bs);
			ushort maxAdj4 = guideStorage.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.MultiplyDivide, bs, SHAPE_GUIDE_ADJUSTMENT, AdjCoord.SHORT_SIDE));
			guides.Add(maxAdj4);
			ushort a4 = guideStorage.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0.0, adj4, maxAdj4));
			guides.Add(a4);
			// bd is the outer bend radius. bd3 = bd - th is the inner radius, and abs keeps it
			// non-negative when the shaft is thicker than the bend: bd = 10 and th = 15 give bd3 =
			// -5 and bd2 = 5.
			ushort bd = guideStorage.Add(new ShapeGuide("bd", ShapeGuide.Formula.MultiplyDivide, AdjCoord.SHORT_SIDE, a4, SHAPE_GUIDE_ADJUSTMENT));
			guides.Add(bd);
			ushort bd3 = guideStorage.Add(new ShapeGuide("bd3", ShapeGuide.Formula.AddSubtract, bd, 0.0, th));
			guides.Add(bd3);
			ushort bd2 = guideStorage.Add(new ShapeGuide("bd2", ShapeGuide.Formula.abs, bd3, 0.0));
			guides.Add(bd2);
			// x3 = th + bd2 is also used as a y value in the path, because the inner bend sits the
			// same distance th + bd2 from the left and from the top.
			ushort x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, th, bd2, 0.0));
			guides.Add(x3);
			// Continuing the example: x8 = 180 (tip), x6 = 160 (head's left corner) and x7 = 170
			// (the right leg's inner edge). x9 - x7 = 20 equals th, so the right leg is as thick
			// as the left.
			ushort x8 = guideStorage.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, BuiltInGuide.Right, 0.0, aw2));
			guides.Add(x8);
			ushort x6 = guideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, x8, 0.0, aw2));
			guides.Add(x6);
			ushort x7 = guideStorage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x6, dh2, 0.0));
			guides.Add(x7);
			// x4 is where the straight top edge ends and the right outer arc begins.
			ushort x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x9, 0.0, bd));
			guides.Add(x4);
			ushort x5 = guideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x7, 0.0, bd2));
			guides.Add(x5);
			// cx is midway between the two legs' inner edges, used for the top connection site.
			ushort cx = guideStorage.Add(new ShapeGuide("cx", ShapeGuide.Formula.AddDivide, th, x7, 2.0));
			guides.Add(cx);

			ref DynamicArray<AdjustHandle> adjustHandles = ref properties._adjustHandles;
			// Five handles in adjustValues order. The adj5 handle's range starts at minAdj5, so
			// dragging it cannot push the head into the top bar.
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, maxAdj1, th, BuiltInGuide.Bottom, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, 25000.0, x6, BuiltInGuide.Bottom, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0.0, maxAdj3, x6, y4, false));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0.0, maxAdj4, bd, BuiltInGuide.Top, true));
			adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj5, minAdj5, SHAPE_GUIDE_ADJUSTMENT, BuiltInGuide.Right, y5, false));
			ref DynamicArray<ConnectionSite> connectionSites = ref properties._connectionSites;
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, x6, y4));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, x8, y5));
			connectionSites.Add(new ConnectionSite(0.0, BuiltInGuide.Right, y4));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.ThreeQuarterTurn, cx, BuiltInGuide.Top));
			connectionSites.Add(new ConnectionSite(BuiltInGuide.QuarterTurn, th2, BuiltInGuide.Bottom));
			// Text uses the whole bounding box.
			properties._textRect = new AdjRect(BuiltInGuide.Left, BuiltInGuide.Top, BuiltInGuide.Right, BuiltInGuide.Bottom);

			// Traces the outer edge: up the left leg, around the outer bend, across the top, down
			// the right leg to the head, around the tip, then back along the inner edge.
			Geometry pathList = Geometry.DefaultPreset;
			pathList.MoveTo(BuiltInGuide.Left, BuiltInGuide.Bottom);
			pathList.LineTo(BuiltInGuide.Left, bd);
			pathList.ArcTo(bd, bd, BuiltInGuide.HalfTurn, BuiltInGuide.QuarterTurn);
			pathList.LineTo(x4, BuiltInGuide.Top);
			pathList.ArcTo(bd, bd, BuiltInGuide.ThreeQuarterTurn, BuiltInGuide.QuarterTurn);
			pathList.LineTo(x9, y4);
			pathList.LineTo(BuiltInGuide.Right, y4);
			pathList.LineTo(x8, y5);
			pathList.LineTo(x6, y4);
			pathList.LineTo(x7, y4);
			pathList.LineTo(x7, x3);
			// The inner arcs use a negative sweep, because the inner edge is traced back the other
			// way around the bend.
			pathList.ArcTo(bd2, bd2, 0.0, -5400000.0);
			pathList.LineTo(x3, th);
			pathList.ArcTo(bd2, bd2, BuiltInGuide.ThreeQuarterTurn, -5400000.0);
			// Goes down the left leg's inner edge to the bottom, and Close joins it back to the
			// bottom-left start.
			pathList.LineTo(th, BuiltInGuide.Bottom);
			pathList.Close();
			properties._paths.Add(ref pathList);
		}
	}

	/// <summary>
	/// Indices of the built-in preset geometry guides.
	/// </summary>
	file static class BuiltInGuide
	{
		/// <summary>
		/// Fixed ushort values at the top of the range. They are passed in the same argument
		/// positions as indexes returned by ShapeGuideStorage.Add, so the two sets of values must
		/// stay distinct for a reference to be unambiguous.
		/// </summary>
		public const ushort Width = 65534;
		public const ushort Height = 65533;
		public const ushort Left = 65532;
		public const ushort Top = 65531;
		public const ushort Right = 65530;
		public const ushort Bottom = 65529;
		public const ushort VerticalCenter = 65528;
		public const ushort HorizontalCenter = 65527;
		/// <summary>
		/// The values are not contiguous from here on, so refer to each constant by name and never
		/// derive one from another.
		/// </summary>
		public const ushort ThreeQuarterCircle = 65526;
		public const ushort HalfCircle = 65522;
		public const ushort QuarterCircle = 65520;
		public const ushort ShortSide = 65517;
		public const ushort HalfWidth = 65510;
		public const ushort HalfHeight = 65501;
	}
}
