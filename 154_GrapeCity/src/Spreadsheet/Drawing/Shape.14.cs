/*
 * Builds the guide formulas, adjust values, handles, connection sites, text rectangle and outline
 * path of seven preset shapes, each in a static method that fills the ShapeProperties passed in.
 * Every method keeps the same order. It first registers adjust values, then derived guides, each
 * added to the shared _shapeGuideStorage and known afterwards only by the ushort id that Add
 * returns. It then adds handles and connection sites that point at those ids, and finally one
 * Geometry built from MoveTo, LineTo, ArcTo or CubicBezierTo steps. Guide arguments mix literal
 * numbers, earlier ids and the reserved ids of the file-local ShapePresetGuide class, so a guide
 * can only refer to guides registered before it.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
	#region Shape

	public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles
	{
		#region Definition of Shape

		/// <summary>
		/// Builds a ten-vertex outline: the left and right midpoints plus eight points offset from
		/// the center by cos and sin of one angle and of twice that angle. Because x1/x4 and x2/x3
		/// use the same offset with opposite signs, as do y1/y4 and y2/y3, the outline is mirrored
		/// left-right about HorizontalCenter and top-bottom about VerticalCenter.
		/// </summary>
		private static void ConfigureFrameShapeGeometry(ShapeProperties properties)
		{
			// Taken by ref so every Add below acts on the field itself rather than on a local
			// copy.
			ref var storage = ref properties._shapeGuideStorage;
			// The val guide holds the default adjust value and is listed in _adjustValues instead
			// of _shapeGuides, making it the input a user adjustment replaces; every vertical
			// offset below derives from it.
			ushort vf = storage.Add(new ShapeGuide("vf", ShapeGuide.Formula.val, 105146d));
			properties._adjustValues.Add(vf);
			// As in DrawingML guide formulas, MultiplyDivide (a, b, c) yields a × b ÷ c, so shd2 =
			// HalfHeight × vf ÷ SHAPE_GUIDE_ADJUSTMENT; it feeds only the sin guides, leaving the
			// horizontal spread fixed by HalfWidth.
			ushort shd2 = storage.Add(new ShapeGuide("shd2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.HalfHeight, vf, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(shd2);
			// The cos guide yields HalfWidth × cos(angle); dx2 passes twice the angle of dx1, so
			// the two pairs of x vertices sit at different distances from the center.
			ushort dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, ShapePresetGuide.HalfWidth, 2.16e6));
			properties._shapeGuides.Add(dx1);
			ushort dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.cos, ShapePresetGuide.HalfWidth, 2 * 2.16e6));
			properties._shapeGuides.Add(dx2);
			// AddSubtract (a, b, c) yields a + b − c: a zero in the middle slot subtracts the
			// offset (x1, x2 left of center), a zero in the last slot adds it (x3, x4 right of
			// center).
			ushort x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, 0d, dx1));
			properties._shapeGuides.Add(x1);
			ushort x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, 0d, dx2));
			properties._shapeGuides.Add(x2);
			ushort x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, dx2, 0d));
			properties._shapeGuides.Add(x3);
			ushort x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, dx1, 0d));
			properties._shapeGuides.Add(x4);
			// dy1 takes the doubled angle and dy2 the single one, so the path pairs x2/x3 with
			// y1/y4 and x1/x4 with y2/y3.
			ushort dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, shd2, 2 * 2.16e6));
			properties._shapeGuides.Add(dy1);
			ushort dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.sin, shd2, 2.16e6));
			properties._shapeGuides.Add(dy2);
			ushort y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, 0d, dy1));
			properties._shapeGuides.Add(y1);
			ushort y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, 0d, dy2));
			properties._shapeGuides.Add(y2);
			ushort y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, dy2, 0d));
			properties._shapeGuides.Add(y3);
			ushort y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, dy1, 0d));
			properties._shapeGuides.Add(y4);
			// One site per vertex; the angle goes with the side the site lies on: 0 for the
			// x4/Right sites, QuarterTurn for the y4 sites, HalfTurn for the x1/Left sites,
			// ThreeQuarterTurn for the y1 sites.
			properties._connectionSites.Add(new ConnectionSite(0d, x4, y2));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(0d, x4, y3));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, x3, y4));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, x2, y4));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, y3));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, y2));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x2, y1));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x3, y1));
			// Text spans from (x1, y2) to (x4, y3), the four vertices that end the slanted edges
			// next to the left and right midpoints.
			properties._textRect = new AdjRect(x1, y2, x4, y3);
			Geometry path = Geometry.DefaultPreset;
			// Runs from the left midpoint over the y1 vertices to the right midpoint and back over
			// the y4 vertices; Close adds the last edge from (x1, y3) to the start.
			path.MoveTo(ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter);
			path.LineTo(x1, y2);
			path.LineTo(x2, y1);
			path.LineTo(x3, y1);
			path.LineTo(x4, y2);
			path.LineTo(ShapePresetGuide.Right, ShapePresetGuide.VerticalCenter);
			path.LineTo(x4, y3);
			path.LineTo(x3, y4);
			path.LineTo(x2, y4);
			path.LineTo(x1, y3);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// One clamped adjust value sets a point x2 along the top edge and y2 down the left edge.
		/// The outline runs from (Left, y2) to (x2, Top), along the top to the right corner, then
		/// diagonally to the bottom-left corner.
		/// </summary>
		private static void ConfigureBlockArcGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			// The default is BLOCK_ARC_SIZE_ADJUSTMENT; adj keeps whatever value is stored, and
			// only the pinned guide a reaches the geometry.
			ushort adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._adjustValues.Add(adj);
			// pin (lo, v, hi) clamps v into lo..hi; at a = 0 both x2 and y2 are 0, at a =
			// SHAPE_GUIDE_ADJUSTMENT they equal Width and Height.
			ushort a = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(a);
			// x2 and y2 are the same fraction a ÷ SHAPE_GUIDE_ADJUSTMENT of width and height,
			// measured as sizes rather than as offsets from Left or Top.
			ushort x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, a, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(x2);
			// AddDivide (a, b, c) yields (a + b) ÷ c, so x1 = x2 ÷ 2 and x3 = (x2 + Right) ÷ 2;
			// for Right 1000 and x2 400 they are 200 and 700, and y1/y3 follow the same pattern.
			ushort x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, x2, 1d, 2d));
			properties._shapeGuides.Add(x1);
			ushort x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddDivide, x2, ShapePresetGuide.Right, 2d));
			properties._shapeGuides.Add(x3);
			ushort y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, a, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(y2);
			ushort y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, y2, 1d, 2d));
			properties._shapeGuides.Add(y1);
			ushort y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y2, ShapePresetGuide.Bottom, 2d));
			properties._shapeGuides.Add(y3);
			// The handle sits at (Left, y2) and bounds adj to 0..SHAPE_GUIDE_ADJUSTMENT, the same
			// range the pin enforces on a.
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, SHAPE_GUIDE_ADJUSTMENT, ShapePresetGuide.Left, y2, false));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, y3));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, y1));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x3, ShapePresetGuide.Top));
			// Text runs from the top-left corner to (x3, y3), the midpoints computed above.
			properties._textRect = new AdjRect(ShapePresetGuide.Left, ShapePresetGuide.Top, x3, y3);
			Geometry path = Geometry.DefaultPreset;
			path.MoveTo(ShapePresetGuide.Left, y2);
			path.LineTo(x2, ShapePresetGuide.Top);
			path.LineTo(ShapePresetGuide.Right, ShapePresetGuide.Top);
			path.LineTo(ShapePresetGuide.Left, ShapePresetGuide.Bottom);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// A diamond through the four edge midpoints with no adjust values. ir and ib are three
		/// quarters of Width and Height, e.g. 300 and 150 for a 400 × 200 box, and close the text
		/// rectangle whose top-left comes from QuarterWidth and QuarterHeight.
		/// </summary>
		private static void ConfigureInnerRectangleGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			ushort ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, 3d, 4d));
			properties._shapeGuides.Add(ir);
			ushort ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, 3d, 4d));
			properties._shapeGuides.Add(ib);
			// One site at each diamond vertex, its angle matching the side of the box it touches.
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Top));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Bottom));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, ShapePresetGuide.VerticalCenter));
			properties._textRect = new AdjRect(ShapePresetGuide.QuarterWidth, ShapePresetGuide.QuarterHeight, ir, ib);
			Geometry path = Geometry.DefaultPreset;
			path.MoveTo(ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter);
			path.LineTo(ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Top);
			path.LineTo(ShapePresetGuide.Right, ShapePresetGuide.VerticalCenter);
			path.LineTo(ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Bottom);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// A twelve-vertex outline placed at fixed fractions of 21600, with no adjust values. Since
		/// 2894 + 18706 = 21600 and 7906 + 13694 = 21600, x1/x4 and x2/x3 mirror each other across
		/// the width, and the y guides do the same across the height; for Width 1080, x1 = 144.7
		/// and x4 = 935.3.
		/// </summary>
		private static void ConfigureTwelveSiteGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			ushort x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, 2894d, 21600d));
			properties._shapeGuides.Add(x1);
			ushort x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, 7906d, 21600d));
			properties._shapeGuides.Add(x2);
			ushort x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, 13694d, 21600d));
			properties._shapeGuides.Add(x3);
			ushort x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, 18706d, 21600d));
			properties._shapeGuides.Add(x4);
			ushort y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, 2894d, 21600d));
			properties._shapeGuides.Add(y1);
			ushort y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, 7906d, 21600d));
			properties._shapeGuides.Add(y2);
			ushort y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, 13694d, 21600d));
			properties._shapeGuides.Add(y3);
			ushort y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, 18706d, 21600d));
			properties._shapeGuides.Add(y4);
			// Twelve sites, one at each vertex, with angles grouped by the side each vertex lies
			// on.
			properties._connectionSites.Add(new ConnectionSite(0d, x4, y1));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, y2));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, y3));
			properties._connectionSites.Add(new ConnectionSite(0d, x4, y4));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, x3, ShapePresetGuide.Bottom));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, x2, ShapePresetGuide.Bottom));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, y4));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, y3));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, y2));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, y1));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x2, ShapePresetGuide.Top));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x3, ShapePresetGuide.Top));
			// Text sits in the rectangle between the corner-cutting vertices (x1, y1) and (x4,
			// y4).
			properties._textRect = new AdjRect(x1, y1, x4, y4);
			Geometry path = Geometry.DefaultPreset;
			// Visits the vertices from the left edge at y2 round the top, right and bottom; Close
			// supplies the left edge from (Left, y3) back to (Left, y2).
			path.MoveTo(ShapePresetGuide.Left, y2);
			path.LineTo(x1, y1);
			path.LineTo(x2, ShapePresetGuide.Top);
			path.LineTo(x3, ShapePresetGuide.Top);
			path.LineTo(x4, y1);
			path.LineTo(ShapePresetGuide.Right, y2);
			path.LineTo(ShapePresetGuide.Right, y3);
			path.LineTo(x4, y4);
			path.LineTo(x3, ShapePresetGuide.Bottom);
			path.LineTo(x2, ShapePresetGuide.Bottom);
			path.LineTo(x1, y4);
			path.LineTo(ShapePresetGuide.Left, y3);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// A ring made of an outer ellipse filling the box and an inner ellipse inset by dr, both
		/// held in one Geometry as two closed subpaths. One adjust value sets the ring thickness
		/// relative to ShortSide.
		/// </summary>
		private static void ConfigureDonutArcGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			// The default 25000 is clamped by a to 0..BLOCK_ARC_SIZE_ADJUSTMENT.
			ushort adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 25000d));
			properties._adjustValues.Add(adj);
			ushort a = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._shapeGuides.Add(a);
			// dr = ShortSide × a ÷ SHAPE_GUIDE_ADJUSTMENT is subtracted from both half sizes,
			// giving the ring one thickness on both axes; for HalfWidth 200, HalfHeight 100 and dr
			// 50 the inner radii are 150 and 50.
			ushort dr = storage.Add(new ShapeGuide("dr", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.ShortSide, a, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(dr);
			ushort iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HalfWidth, 0d, dr));
			properties._shapeGuides.Add(iwd2);
			ushort ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HalfHeight, 0d, dr));
			properties._shapeGuides.Add(ihd2);
			// idx and idy locate one fixed-angle point on the outer ellipse; il, ir, it and ib
			// mirror it about the center to give the text box and the four diagonal connection
			// sites.
			ushort idx = storage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, ShapePresetGuide.HalfWidth, 2.7e6));
			properties._shapeGuides.Add(idx);
			ushort idy = storage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, ShapePresetGuide.HalfHeight, 2.7e6));
			properties._shapeGuides.Add(idy);
			ushort il = storage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, 0d, idx));
			properties._shapeGuides.Add(il);
			ushort ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, idx, 0d));
			properties._shapeGuides.Add(ir);
			ushort it = storage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, 0d, idy));
			properties._shapeGuides.Add(it);
			ushort ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.VerticalCenter, idy, 0d));
			properties._shapeGuides.Add(ib);
			// A polar handle at (dr, VerticalCenter) on the inner ring's edge, with the same
			// 0..BLOCK_ARC_SIZE_ADJUSTMENT bounds as the pin.
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, dr, ShapePresetGuide.VerticalCenter, true));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Top));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, il, it));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, il, ib));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Bottom));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, ir, ib));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, ir, it));
			properties._textRect = new AdjRect(il, it, ir, ib);
			Geometry path = Geometry.DefaultPreset;
			// Four arcs on the outer radii, each swept by the QuarterTurn guide from start angles
			// HalfTurn, ThreeQuarterTurn, 0 and QuarterTurn in turn, so each continues where the
			// last ended and the fourth returns to the left midpoint.
			path.MoveTo(ShapePresetGuide.Left, ShapePresetGuide.VerticalCenter);
			path.ArcTo(ShapePresetGuide.HalfWidth, ShapePresetGuide.HalfHeight, ShapePresetGuide.HalfTurn, ShapePresetGuide.QuarterTurn);
			path.ArcTo(ShapePresetGuide.HalfWidth, ShapePresetGuide.HalfHeight, ShapePresetGuide.ThreeQuarterTurn, ShapePresetGuide.QuarterTurn);
			path.ArcTo(ShapePresetGuide.HalfWidth, ShapePresetGuide.HalfHeight, 0d, ShapePresetGuide.QuarterTurn);
			path.ArcTo(ShapePresetGuide.HalfWidth, ShapePresetGuide.HalfHeight, ShapePresetGuide.QuarterTurn, ShapePresetGuide.QuarterTurn);
			path.Close();
			// The inner ellipse starts at x = dr on the center line and uses negative sweeps with
			// start angles stepping the other way, so it is traced opposite to the outer one; its
			// own Close ends the second subpath.
			path.MoveTo(dr, ShapePresetGuide.VerticalCenter);
			path.ArcTo(iwd2, ihd2, ShapePresetGuide.HalfTurn, -5400e3);
			path.ArcTo(iwd2, ihd2, ShapePresetGuide.QuarterTurn, -5400e3);
			path.ArcTo(iwd2, ihd2, 0d, -5400e3);
			path.ArcTo(iwd2, ihd2, ShapePresetGuide.ThreeQuarterTurn, -5400e3);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// A banner whose top and bottom edges are each two cubic curves: adj1 sets how far the
		/// waves swing, adj2 shifts them sideways. The top wave runs x2 → x5 → x8 on y1, a line
		/// drops to (x15, y4), and the bottom wave runs back to (x9, y4) before closing.
		/// </summary>
		private static void ConfigureCubicBezierGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			ushort adj1 = storage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 6250d));
			properties._adjustValues.Add(adj1);
			ushort adj2 = storage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0d));
			properties._adjustValues.Add(adj2);
			// a1 is kept in 0..12500 and a2 in −1e4..1e4; the handles below use the same bounds.
			ushort a1 = storage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, 12500d));
			properties._shapeGuides.Add(a1);
			ushort a2 = storage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, -1e4, adj2, 1e4));
			properties._shapeGuides.Add(a2);
			// y1 = Height × a1 ÷ SHAPE_GUIDE_ADJUSTMENT and dy2 = y1 × 10 ÷ 3, putting control
			// points at y1 ∓ dy2; for y1 30, dy2 is 100, so y2 = −70 and y3 = 130. The bottom
			// repeats this about y4 = Bottom − y1.
			ushort y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, a1, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(y1);
			ushort dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, y1, 10d, 3d));
			properties._shapeGuides.Add(dy2);
			ushort y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y1, 0d, dy2));
			properties._shapeGuides.Add(y2);
			ushort y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, y1, dy2, 0d));
			properties._shapeGuides.Add(y3);
			ushort y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Bottom, 0d, y1));
			properties._shapeGuides.Add(y4);
			ushort y5 = storage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, y4, 0d, dy2));
			properties._shapeGuides.Add(y5);
			ushort y6 = storage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, y4, dy2, 0d));
			properties._shapeGuides.Add(y6);
			// dx1 and of2 share the sign of a2 and are negative when adj2 is; of2 uses
			// BLOCK_ARC_SIZE_ADJUSTMENT as its divisor.
			ushort dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, a2, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(dx1);
			ushort of2 = storage.Add(new ShapeGuide("of2", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, a2, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._shapeGuides.Add(of2);
			ushort x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.abs, dx1));
			properties._shapeGuides.Add(x1);
			// IfElse (c, t, f) yields t when c > 0, else f, so only one of dx2 and dx8 is nonzero.
			// With Left 0, Right 1000 and of2 50: x2 0, x8 950, x9 50, x15 1000. With of2 −50: x2
			// 50, x8 1000, x9 0, x15 950.
			ushort dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.IfElse, of2, 0d, of2));
			properties._shapeGuides.Add(dx2);
			ushort x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Left, 0d, dx2));
			properties._shapeGuides.Add(x2);
			ushort dx8 = storage.Add(new ShapeGuide("dx8", ShapeGuide.Formula.IfElse, of2, of2, 0d));
			properties._shapeGuides.Add(dx8);
			ushort x8 = storage.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Right, 0d, dx8));
			properties._shapeGuides.Add(x8);
			// dx3 and dx4 are a sixth and a third of dx2 + x8; with dx2 0 and x8 950 they are
			// about 158.3 and 316.7, and x5, the midpoint of x2 and x8, is 475. The bottom wave
			// reuses dx3 and dx4 from x9, with x12 the midpoint of x9 and x15.
			ushort dx3 = storage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.AddDivide, dx2, x8, 6d));
			properties._shapeGuides.Add(dx3);
			ushort x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, dx3, 0d));
			properties._shapeGuides.Add(x3);
			ushort dx4 = storage.Add(new ShapeGuide("dx4", ShapeGuide.Formula.AddDivide, dx2, x8, 3d));
			properties._shapeGuides.Add(dx4);
			ushort x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x2, dx4, 0d));
			properties._shapeGuides.Add(x4);
			ushort x5 = storage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddDivide, x2, x8, 2d));
			properties._shapeGuides.Add(x5);
			ushort x6 = storage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, x5, dx3, 0d));
			properties._shapeGuides.Add(x6);
			ushort x7 = storage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddDivide, x6, x8, 2d));
			properties._shapeGuides.Add(x7);
			ushort x9 = storage.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Left, dx8, 0d));
			properties._shapeGuides.Add(x9);
			ushort x15 = storage.Add(new ShapeGuide("x15", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Right, dx2, 0d));
			properties._shapeGuides.Add(x15);
			ushort x10 = storage.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, x9, dx3, 0d));
			properties._shapeGuides.Add(x10);
			ushort x11 = storage.Add(new ShapeGuide("x11", ShapeGuide.Formula.AddSubtract, x9, dx4, 0d));
			properties._shapeGuides.Add(x11);
			ushort x12 = storage.Add(new ShapeGuide("x12", ShapeGuide.Formula.AddDivide, x9, x15, 2d));
			properties._shapeGuides.Add(x12);
			ushort x13 = storage.Add(new ShapeGuide("x13", ShapeGuide.Formula.AddSubtract, x12, dx3, 0d));
			properties._shapeGuides.Add(x13);
			ushort x14 = storage.Add(new ShapeGuide("x14", ShapeGuide.Formula.AddDivide, x13, x15, 2d));
			properties._shapeGuides.Add(x14);
			// x1 = |dx1| serves as the left site's x, and x16 = Right − x1 insets the right site
			// by the same amount.
			ushort x16 = storage.Add(new ShapeGuide("x16", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Right, 0d, x1));
			properties._shapeGuides.Add(x16);
			// Places the adj2 handle at HorizontalCenter + dx1 on the bottom edge, so it moves
			// with the shift.
			ushort xAdj = storage.Add(new ShapeGuide("xAdj", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, dx1, 0d));
			properties._shapeGuides.Add(xAdj);
			// il = max(x2, x9) and ir = min(x8, x15) keep the text inside the horizontal span of
			// both waves; it and ib inset it vertically by Height × a1 ÷
			// BLOCK_ARC_SIZE_ADJUSTMENT.
			ushort il = storage.Add(new ShapeGuide("il", ShapeGuide.Formula.max, x2, x9));
			properties._shapeGuides.Add(il);
			ushort ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.min, x8, x15));
			properties._shapeGuides.Add(ir);
			ushort it = storage.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Height, a1, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._shapeGuides.Add(it);
			ushort ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Bottom, 0d, it));
			properties._shapeGuides.Add(ib);
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, 12500d, ShapePresetGuide.Left, y1, false));
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -1e4, 1e4, xAdj, ShapePresetGuide.Bottom, true));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, x12, y1));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, x1, ShapePresetGuide.VerticalCenter));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, x5, y4));
			properties._connectionSites.Add(new ConnectionSite(0d, x16, ShapePresetGuide.VerticalCenter));
			properties._textRect = new AdjRect(il, it, ir, ib);
			Geometry path = Geometry.DefaultPreset;
			path.MoveTo(x2, y1);
			// CubicBezierTo takes two control points then the end point; each top segment pulls
			// toward y2 then y3, and the bottom segments, drawn right to left, use y6 then y5.
			path.CubicBezierTo(x3, y2, x4, y3, x5, y1);
			path.CubicBezierTo(x6, y2, x7, y3, x8, y1);
			path.LineTo(x15, y4);
			path.CubicBezierTo(x14, y6, x13, y5, x12, y4);
			path.CubicBezierTo(x11, y6, x10, y5, x9, y4);
			path.Close();
			properties._paths.Add(ref path);
		}
		/// <summary>
		/// Outline with shoulders across the full width at y1, a stem between x1 and x2 rising to
		/// Top, and a point at the bottom center. adj1 sets the stem width and adj2 the depth below
		/// the shoulders.
		/// </summary>
		private static void ConfigureTwoHandleStepGeometry(ShapeProperties properties)
		{
			ref var storage = ref properties._shapeGuideStorage;
			ushort adj1 = storage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._adjustValues.Add(adj1);
			ushort adj2 = storage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
			properties._adjustValues.Add(adj2);
			// maxAdj2 = SHAPE_GUIDE_ADJUSTMENT × Height ÷ ShortSide bounds a2, so dy1 = ShortSide
			// × a2 ÷ SHAPE_GUIDE_ADJUSTMENT reaches at most Height, and y1 never goes above Bottom
			// − Height.
			ushort maxAdj2 = storage.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, ShapePresetGuide.Height, ShapePresetGuide.ShortSide));
			properties._shapeGuides.Add(maxAdj2);
			ushort a1 = storage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(a1);
			ushort a2 = storage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
			properties._shapeGuides.Add(a2);
			ushort dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.ShortSide, a2, SHAPE_GUIDE_ADJUSTMENT));
			properties._shapeGuides.Add(dy1);
			ushort y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.Bottom, 0d, dy1));
			properties._shapeGuides.Add(y1);
			// dx1 = Width × a1 ÷ 2e5, and x1 and x2 sit dx1 either side of HorizontalCenter.
			ushort dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, ShapePresetGuide.Width, a1, 2 * 1e5));
			properties._shapeGuides.Add(dx1);
			ushort x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, 0d, dx1));
			properties._shapeGuides.Add(x1);
			ushort x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, ShapePresetGuide.HorizontalCenter, dx1, 0d));
			properties._shapeGuides.Add(x2);
			// dy2 = x1 × dy1 ÷ HalfWidth lowers the text bottom y2 below y1; for HalfWidth 100, x1
			// 60 and dy1 50, dy2 = 30.
			ushort dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, x1, dy1, ShapePresetGuide.HalfWidth));
			properties._shapeGuides.Add(dy2);
			ushort y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y1, dy2, 0d));
			properties._shapeGuides.Add(y2);
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, SHAPE_GUIDE_ADJUSTMENT, x1, ShapePresetGuide.Top, true));
			// The upper bound is the maxAdj2 guide, so this handle's range changes with the box's
			// aspect ratio.
			properties._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, ShapePresetGuide.Left, y1, false));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.ThreeQuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Top));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.HalfTurn, ShapePresetGuide.Left, y1));
			properties._connectionSites.Add(new ConnectionSite(ShapePresetGuide.QuarterTurn, ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Bottom));
			properties._connectionSites.Add(new ConnectionSite(0d, ShapePresetGuide.Right, y1));
			properties._textRect = new AdjRect(x1, ShapePresetGuide.Top, x2, y2);
			Geometry path = Geometry.DefaultPreset;
			// From the left shoulder, up the stem's left side, across Top, down its right side,
			// out to the right shoulder, then to the bottom point; Close returns to the left
			// shoulder.
			path.MoveTo(ShapePresetGuide.Left, y1);
			path.LineTo(x1, y1);
			path.LineTo(x1, ShapePresetGuide.Top);
			path.LineTo(x2, ShapePresetGuide.Top);
			path.LineTo(x2, y1);
			path.LineTo(ShapePresetGuide.Right, y1);
			path.LineTo(ShapePresetGuide.HorizontalCenter, ShapePresetGuide.Bottom);
			path.Close();
			properties._paths.Add(ref path);
		}

		#endregion
	}

	#endregion

	/// <summary>
	/// File-scoped ushort ids at the top of the range, passed in the same slots as ids returned by
	/// storage.Add to stand for the box's edges, center, sizes, quarter sizes and turn angles. Each
	/// value is an id, not a length or angle, so changing one changes which measure every shape
	/// above reads.
	/// </summary>
	file static class ShapePresetGuide
	{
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
		public const ushort ShortSide = 65517;
		public const ushort HalfWidth = 65510;
		public const ushort QuarterWidth = 65508;
		public const ushort HalfHeight = 65501;
		public const ushort QuarterHeight = 65499;
	}
}
