/*
 * Builds a preset shape definition inside a ShapeProperties. It adds one adjust value, a chain of
 * shape guides computed from that value and from built-in guides, an adjust handle, four
 * connection sites, a text rectangle and one closed polygon path. Each guide goes into the shared
 * guide storage. Its Add returns the ushort index that later guides, the handle, the text rect and
 * the path use to refer to it, so a guide must be added before anything that names it. The path
 * alternates between points on an outer ring, fixed by half the width and height, and points on an
 * inner ring whose size follows the clamped adjust value, giving a zigzag outline.
 */
using GrapeCity.CalcEngine;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Represents a shape.
    /// </summary>
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Writes through ref locals into sp's own storage fields, so every Add below changes sp
        /// itself rather than a local copy of a field.
        /// </summary>
        private static void ApplyBlockArcPreset(ShapeProperties sp)
		{
			// built-in guides
			const ushort left             = 65532;
			// These fixed values are passed wherever a guide index is expected, in the same
			// operand slots as the indices returned by sg.Add, and some of them also serve as
			// connection-site angles.
			const ushort top              = 65531;
			const ushort right            = 65530;
			const ushort bottom           = 65529;
			const ushort vCenter          = 65528;
			const ushort hCenter          = 65527;
			const ushort threeQuarterTurn = 65526;
			const ushort halfTurn         = 65522;
			const ushort quarterTurn      = 65520;
			const ushort halfWidth        = 65510;
			const ushort quarterWidth     = 65508;
			const ushort halfHeight       = 65501;
			const ushort quarterHeight    = 65499;

			ref var sg = ref sp._shapeGuideStorage;
			ref var av = ref sp._adjustValues;
			// adj is a val guide holding the default 37500. It goes only into _adjustValues, not
			// into the _shapeGuides list filled below, and the handle refers to it by this index.
			ushort adj = sg.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 37500d));
			av.Add(adj);

			// A is the upper bound for the pin on adj; later guides use BLOCK_ARC_SIZE_ADJUSTMENT
			// directly, which is the same value.
			const double A = BLOCK_ARC_SIZE_ADJUSTMENT;

			// shape guides
			ref var _sg = ref sp._shapeGuides;
			// a clamps adj into the range 0 to A, so a negative adjust value is treated as 0 and
			// one above A is treated as A before any size is derived from it.
			ushort a   = sg.Add(new ShapeGuide("a",   ShapeGuide.Formula.pin, 0d, adj, A));
			// dx1..dx5 and dy1..dy5 are the outer ring's offsets from the centre, taken as
			// halfWidth times a cosine or halfHeight times a sine of fixed angles. dx4 and dy4 are
			// simply quarterWidth and quarterHeight, and none of these offsets depends on adj.
			ushort dx1 = sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, halfWidth, 900000d));
			ushort dx2 = sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.cos, halfWidth, 1800000d));
			ushort dx3 = sg.Add(new ShapeGuide("dx3", ShapeGuide.Formula.cos, halfWidth, 2700000d));
			ushort dx4 = sg.Add(new ShapeGuide("dx4", ShapeGuide.Formula.val, quarterWidth));
			ushort dx5 = sg.Add(new ShapeGuide("dx5", ShapeGuide.Formula.cos, halfWidth, 4500000d));
			ushort dy1 = sg.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, halfHeight, 4500000d));
			ushort dy2 = sg.Add(new ShapeGuide("dy2", ShapeGuide.Formula.sin, halfHeight, 3600000d));
			ushort dy3 = sg.Add(new ShapeGuide("dy3", ShapeGuide.Formula.sin, halfHeight, 2700000d));
			ushort dy4 = sg.Add(new ShapeGuide("dy4", ShapeGuide.Formula.val, quarterHeight));
			ushort dy5 = sg.Add(new ShapeGuide("dy5", ShapeGuide.Formula.sin, halfHeight, 900000d));
			// x1..x5 subtract the offsets from hCenter, so they lie left of centre, and x6..x10
			// add them in reverse order, so they lie to the right. This makes x1 and x10 mirror
			// each other about hCenter, and y1..y10 follow the same pattern about vCenter.
			ushort x1  = sg.Add(new ShapeGuide("x1",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, dx1));
			ushort x2  = sg.Add(new ShapeGuide("x2",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, dx2));
			ushort x3  = sg.Add(new ShapeGuide("x3",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, dx3));
			ushort x4  = sg.Add(new ShapeGuide("x4",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, dx4));
			ushort x5  = sg.Add(new ShapeGuide("x5",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, dx5));
			ushort x6  = sg.Add(new ShapeGuide("x6",  ShapeGuide.Formula.AddSubtract, hCenter, dx5, 0d));
			ushort x7  = sg.Add(new ShapeGuide("x7",  ShapeGuide.Formula.AddSubtract, hCenter, dx4, 0d));
			ushort x8  = sg.Add(new ShapeGuide("x8",  ShapeGuide.Formula.AddSubtract, hCenter, dx3, 0d));
			ushort x9  = sg.Add(new ShapeGuide("x9",  ShapeGuide.Formula.AddSubtract, hCenter, dx2, 0d));
			ushort x10 = sg.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, hCenter, dx1, 0d));
			ushort y1  = sg.Add(new ShapeGuide("y1",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, dy1));
			ushort y2  = sg.Add(new ShapeGuide("y2",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, dy2));
			ushort y3  = sg.Add(new ShapeGuide("y3",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, dy3));
			ushort y4  = sg.Add(new ShapeGuide("y4",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, dy4));
			ushort y5  = sg.Add(new ShapeGuide("y5",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, dy5));
			ushort y6  = sg.Add(new ShapeGuide("y6",  ShapeGuide.Formula.AddSubtract, vCenter, dy5, 0d));
			ushort y7  = sg.Add(new ShapeGuide("y7",  ShapeGuide.Formula.AddSubtract, vCenter, dy4, 0d));
			ushort y8  = sg.Add(new ShapeGuide("y8",  ShapeGuide.Formula.AddSubtract, vCenter, dy3, 0d));
			ushort y9  = sg.Add(new ShapeGuide("y9",  ShapeGuide.Formula.AddSubtract, vCenter, dy2, 0d));
			ushort y10 = sg.Add(new ShapeGuide("y10", ShapeGuide.Formula.AddSubtract, vCenter, dy1, 0d));

			// iwd2 and ihd2 are the inner ring's half extents: halfWidth and halfHeight scaled by
			// a/A. When a equals A they equal halfWidth and halfHeight; when a is 0 they are 0 and
			// every inner point collapses onto the centre.
			ushort iwd2  = sg.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, halfWidth, a,  BLOCK_ARC_SIZE_ADJUSTMENT));
			ushort ihd2  = sg.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, halfHeight, a,  BLOCK_ARC_SIZE_ADJUSTMENT));
			// sdx1..sdx6 and sdy1..sdy6 scale the inner half extents by six fixed ratios over
			// SHAPE_GUIDE_ADJUSTMENT, giving the inner ring's offsets from the centre.
			ushort sdx1  = sg.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, iwd2, 99144d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdx2  = sg.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, iwd2, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdx3  = sg.Add(new ShapeGuide("sdx3", ShapeGuide.Formula.MultiplyDivide, iwd2, 79335d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdx4  = sg.Add(new ShapeGuide("sdx4", ShapeGuide.Formula.MultiplyDivide, iwd2, 60876d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdx5  = sg.Add(new ShapeGuide("sdx5", ShapeGuide.Formula.MultiplyDivide, iwd2, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdx6  = sg.Add(new ShapeGuide("sdx6", ShapeGuide.Formula.MultiplyDivide, iwd2, 13053d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy1  = sg.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, ihd2, 99144d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy2  = sg.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, ihd2, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy3  = sg.Add(new ShapeGuide("sdy3", ShapeGuide.Formula.MultiplyDivide, ihd2, 79335d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy4  = sg.Add(new ShapeGuide("sdy4", ShapeGuide.Formula.MultiplyDivide, ihd2, 60876d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy5  = sg.Add(new ShapeGuide("sdy5", ShapeGuide.Formula.MultiplyDivide, ihd2, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			ushort sdy6  = sg.Add(new ShapeGuide("sdy6", ShapeGuide.Formula.MultiplyDivide, ihd2, 13053d, SHAPE_GUIDE_ADJUSTMENT));
			// sx1..sx6 lie left of hCenter and sx7..sx12 lie right of it, mirrored so that sx1
			// pairs with sx12. sy1..sy6 lie above vCenter and sy7..sy12 lie below it.
			ushort sx1   = sg.Add(new ShapeGuide("sx1",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx1));
			ushort sx2   = sg.Add(new ShapeGuide("sx2",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx2));
			ushort sx3   = sg.Add(new ShapeGuide("sx3",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx3));
			ushort sx4   = sg.Add(new ShapeGuide("sx4",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx4));
			ushort sx5   = sg.Add(new ShapeGuide("sx5",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx5));
			ushort sx6   = sg.Add(new ShapeGuide("sx6",  ShapeGuide.Formula.AddSubtract, hCenter, 0d, sdx6));
			ushort sx7   = sg.Add(new ShapeGuide("sx7",  ShapeGuide.Formula.AddSubtract, hCenter, sdx6, 0d));
			ushort sx8   = sg.Add(new ShapeGuide("sx8",  ShapeGuide.Formula.AddSubtract, hCenter, sdx5, 0d));
			ushort sx9   = sg.Add(new ShapeGuide("sx9",  ShapeGuide.Formula.AddSubtract, hCenter, sdx4, 0d));
			ushort sx10  = sg.Add(new ShapeGuide("sx10", ShapeGuide.Formula.AddSubtract, hCenter, sdx3, 0d));
			ushort sx11  = sg.Add(new ShapeGuide("sx11", ShapeGuide.Formula.AddSubtract, hCenter, sdx2, 0d));
			ushort sx12  = sg.Add(new ShapeGuide("sx12", ShapeGuide.Formula.AddSubtract, hCenter, sdx1, 0d));
			ushort sy1   = sg.Add(new ShapeGuide("sy1",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy1));
			ushort sy2   = sg.Add(new ShapeGuide("sy2",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy2));
			ushort sy3   = sg.Add(new ShapeGuide("sy3",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy3));
			ushort sy4   = sg.Add(new ShapeGuide("sy4",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy4));
			ushort sy5   = sg.Add(new ShapeGuide("sy5",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy5));
			ushort sy6   = sg.Add(new ShapeGuide("sy6",  ShapeGuide.Formula.AddSubtract, vCenter, 0d, sdy6));
			ushort sy7   = sg.Add(new ShapeGuide("sy7",  ShapeGuide.Formula.AddSubtract, vCenter, sdy6, 0d));
			ushort sy8   = sg.Add(new ShapeGuide("sy8",  ShapeGuide.Formula.AddSubtract, vCenter, sdy5, 0d));
			ushort sy9   = sg.Add(new ShapeGuide("sy9",  ShapeGuide.Formula.AddSubtract, vCenter, sdy4, 0d));
			ushort sy10  = sg.Add(new ShapeGuide("sy10", ShapeGuide.Formula.AddSubtract, vCenter, sdy3, 0d));
			ushort sy11  = sg.Add(new ShapeGuide("sy11", ShapeGuide.Formula.AddSubtract, vCenter, sdy2, 0d));
			ushort sy12  = sg.Add(new ShapeGuide("sy12", ShapeGuide.Formula.AddSubtract, vCenter, sdy1, 0d));
			// idx and idy size the text rectangle from the inner half extents, so the text area
			// grows and shrinks with a.
			ushort idx   = sg.Add(new ShapeGuide("idx",  ShapeGuide.Formula.cos, iwd2, 2700000d));
			ushort idy   = sg.Add(new ShapeGuide("idy",  ShapeGuide.Formula.sin, ihd2, 2700000d));
			ushort il    = sg.Add(new ShapeGuide("il",   ShapeGuide.Formula.AddSubtract, hCenter, 0d, idx));
			ushort it    = sg.Add(new ShapeGuide("it",   ShapeGuide.Formula.AddSubtract, vCenter, 0d, idy));
			ushort ir    = sg.Add(new ShapeGuide("ir",   ShapeGuide.Formula.AddSubtract, hCenter, idx, 0d));
			ushort ib    = sg.Add(new ShapeGuide("ib",   ShapeGuide.Formula.AddSubtract, vCenter, idy, 0d));
			// yAdj is the handle's position, ihd2 above the centre. Because ihd2 follows the
			// clamped a, the handle tracks the value actually used, not a raw out-of-range adj.
			ushort yAdj  = sg.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, vCenter, 0d, ihd2));
			#region // List shape guides separately
			// _shapeGuides receives every derived guide index in creation order. This is also
			// dependency order, since each guide here names only guides listed before it or
			// built-in ones.
			_sg.Add(a);
			_sg.Add(dx1);
			_sg.Add(dx2);
			_sg.Add(dx3);
			_sg.Add(dx4);
			_sg.Add(dx5);
			_sg.Add(dy1);
			_sg.Add(dy2);
			_sg.Add(dy3);
			_sg.Add(dy4);
			_sg.Add(dy5);
			_sg.Add(x1);
			_sg.Add(x2);
			_sg.Add(x3);
			_sg.Add(x4);
			_sg.Add(x5);
			_sg.Add(x6);
			_sg.Add(x7);
			_sg.Add(x8);
			_sg.Add(x9);
			_sg.Add(x10);
			_sg.Add(y1);
			_sg.Add(y2);
			_sg.Add(y3);
			_sg.Add(y4);
			_sg.Add(y5);
			_sg.Add(y6);
			_sg.Add(y7);
			_sg.Add(y8);
			_sg.Add(y9);
			_sg.Add(y10);
			_sg.Add(iwd2);
			_sg.Add(ihd2);
			_sg.Add(sdx1);
			_sg.Add(sdx2);
			_sg.Add(sdx3);
			_sg.Add(sdx4);
			_sg.Add(sdx5);
			_sg.Add(sdx6);
			_sg.Add(sdy1);
			_sg.Add(sdy2);
			_sg.Add(sdy3);
			_sg.Add(sdy4);
			_sg.Add(sdy5);
			_sg.Add(sdy6);
			_sg.Add(sx1);
			_sg.Add(sx2);
			_sg.Add(sx3);
			_sg.Add(sx4);
			_sg.Add(sx5);
			_sg.Add(sx6);
			_sg.Add(sx7);
			_sg.Add(sx8);
			_sg.Add(sx9);
			_sg.Add(sx10);
			_sg.Add(sx11);
			_sg.Add(sx12);
			_sg.Add(sy1);
			_sg.Add(sy2);
			_sg.Add(sy3);
			_sg.Add(sy4);
			_sg.Add(sy5);
			_sg.Add(sy6);
			_sg.Add(sy7);
			_sg.Add(sy8);
			_sg.Add(sy9);
			_sg.Add(sy10);
			_sg.Add(sy11);
			_sg.Add(sy12);
			_sg.Add(idx);
			_sg.Add(idy);
			_sg.Add(il);
			_sg.Add(it);
			_sg.Add(ir);
			_sg.Add(ib);
			_sg.Add(yAdj);
			#endregion

			ref var ah = ref sp._adjustHandles;
			// XY handle bound to adj, with a range of 0 to BLOCK_ARC_SIZE_ADJUSTMENT, which
			// matches the Pin bound on a. It sits at hCenter and yAdj.
			ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, hCenter, yAdj, false));

			// connection sites
			ref var csin = ref sp._connectionSites;
			// The four connection sites sit at the middle of each bounding edge. Each angle comes
			// from a built-in turn guide, except the right edge, which uses the literal 0.
			csin.Add(new ConnectionSite(threeQuarterTurn, hCenter, top));
			csin.Add(new ConnectionSite(halfTurn, left, vCenter));
			csin.Add(new ConnectionSite(quarterTurn, hCenter, bottom));
			csin.Add(new ConnectionSite(0d, right, vCenter));

			// text rect
			sp._textRect = new AdjRect(il, it, ir, ib);

			// paths
			Geometry geom = Geometry.DefaultPreset;
			// The outline starts at the left middle and runs over the top half through alternating
			// inner (sx, sy) and outer (x, y) points to the top centre, then on to the right
			// middle. Every segment is a straight line.
			geom.MoveTo(left, vCenter);
			geom.LineTo(sx1, sy6);
			geom.LineTo(x1, y5);
			geom.LineTo(sx2, sy5);
			geom.LineTo(x2, y4);
			geom.LineTo(sx3, sy4);
			geom.LineTo(x3, y3);
			geom.LineTo(sx4, sy3);
			geom.LineTo(x4, y2);
			geom.LineTo(sx5, sy2);
			geom.LineTo(x5, y1);
			geom.LineTo(sx6, sy1);
			geom.LineTo(hCenter, top);
			geom.LineTo(sx7, sy1);
			geom.LineTo(x6, y1);
			geom.LineTo(sx8, sy2);
			geom.LineTo(x7, y2);
			geom.LineTo(sx9, sy3);
			geom.LineTo(x8, y3);
			geom.LineTo(sx10, sy4);
			geom.LineTo(x9, y4);
			geom.LineTo(sx11, sy5);
			geom.LineTo(x10, y5);
			geom.LineTo(sx12, sy6);
			// The right middle point is where the outline turns from the top half into the bottom
			// half, which walks sx12..sx1 and x10..x1 back with the lower y guides.
			geom.LineTo(right, vCenter);
			geom.LineTo(sx12, sy7);
			geom.LineTo(x10, y6);
			geom.LineTo(sx11, sy8);
			geom.LineTo(x9, y7);
			geom.LineTo(sx10, sy9);
			geom.LineTo(x8, y8);
			geom.LineTo(sx9, sy10);
			geom.LineTo(x7, y9);
			geom.LineTo(sx8, sy11);
			geom.LineTo(x6, y10);
			geom.LineTo(sx7, sy12);
			// The bottom centre mirrors the top centre, splitting the lower half between the
			// sx7..sx12 side and the sx1..sx6 side.
			geom.LineTo(hCenter, bottom);
			geom.LineTo(sx6, sy12);
			geom.LineTo(x5, y10);
			geom.LineTo(sx5, sy11);
			geom.LineTo(x4, y9);
			geom.LineTo(sx4, sy10);
			geom.LineTo(x3, y8);
			geom.LineTo(sx3, sy9);
			geom.LineTo(x2, y7);
			geom.LineTo(sx2, sy8);
			geom.LineTo(x1, y6);
			geom.LineTo(sx1, sy7);
			// Close joins the last inner point back to the left middle start, and the finished
			// geometry is then added to sp's paths as the single path this method creates.
			geom.Close();
			sp._paths.Add(ref geom);
		}
    }
}
