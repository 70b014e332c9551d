/*
 * Two static builders fill a ShapeProperties with preset geometry: one a closed zig-zag outline
 * with adjustable depth, the other an eight-point outline. Each registers a raw adjust value, then
 * creates guides in `_shapeGuideStorage` and appends them to `_shapeGuides`. Later guides take the
 * handles returned by earlier `storage.Add` calls as inputs. The resulting guides then drive one
 * adjust handle, four connection sites, the text rectangle and a single closed path. Both builders
 * share the same handle range, connection sites and path start, and differ only in their guides
 * and path points.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Builds the ring preset: 114 guides derived from one adjust value, then a 64-vertex
        /// closed path that alternates between fixed points and points whose offset scales with the
        /// adjust value.
        /// </summary>
        private static void BuildRingPresetGeometry(ShapeProperties properties)
        {
            // Every guide, including the raw adjust value, lives in this storage; the
            // `adjustValues` and `guides` lists only hold the handles it returns.
            ref var storage = ref properties._shapeGuideStorage;
            ref var adjustValues = ref properties._adjustValues;
            // Default adjust value 37500; the frame builder below uses 12500 with otherwise
            // identical handling of it.
            var adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 37500));
            adjustValues.Add(adj);
            ref var guides = ref properties._shapeGuides;
            // In DrawingML terms pin clamps `adj` into 0..BLOCK_ARC_SIZE_ADJUSTMENT. For example,
            // a user value of -5000 becomes 0, which zeroes `iwd2`, `ihd2` and every guide derived
            // from them. Everything below uses this clamped `a`, while the raw `adj` stays the
            // handle's value.
            var limitedAdj = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(limitedAdj);
            // dx1..dx7 (except dx4) are MultiplyDivide guides, x*y/z: the 65510 guide times a
            // fixed factor over SHAPE_GUIDE_ADJUSTMENT. They do not depend on `adj`, so the outer
            // vertices x1..x14 stay put whatever the handle does.
            var dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, 65510, 98079, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx1);
            var dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 65510, 92388, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx2);
            var dx3 = storage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, 65510, 83147, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx3);
            // dx4 and dy4 use the cos and sin formulas with the fixed argument 2700000 instead of
            // a MultiplyDivide factor. They still fit into the middle of the seven-step sequence.
            var dx4 = storage.Add(new ShapeGuide("dx4", ShapeGuide.Formula.cos, 65510, 2700000));
            guides.Add(dx4);
            var dx5 = storage.Add(new ShapeGuide("dx5", ShapeGuide.Formula.MultiplyDivide, 65510, 55557, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx5);
            var dx6 = storage.Add(new ShapeGuide("dx6", ShapeGuide.Formula.MultiplyDivide, 65510, 38268, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx6);
            var dx7 = storage.Add(new ShapeGuide("dx7", ShapeGuide.Formula.MultiplyDivide, 65510, 19509, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dx7);
            // dy1..dy7 repeat the dx factors on the 65501 guide, so each vertical offset pairs
            // with the horizontal offset of the same index.
            var dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, 65501, 98079, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy1);
            var dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, 65501, 92388, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy2);
            var dy3 = storage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, 65501, 83147, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy3);
            var dy4 = storage.Add(new ShapeGuide("dy4", ShapeGuide.Formula.sin, 65501, 2700000));
            guides.Add(dy4);
            var dy5 = storage.Add(new ShapeGuide("dy5", ShapeGuide.Formula.MultiplyDivide, 65501, 55557, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy5);
            var dy6 = storage.Add(new ShapeGuide("dy6", ShapeGuide.Formula.MultiplyDivide, 65501, 38268, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy6);
            var dy7 = storage.Add(new ShapeGuide("dy7", ShapeGuide.Formula.MultiplyDivide, 65501, 19509, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy7);
            // AddSubtract computes x+y-z, so x1..x7 are the 65527 guide minus dx1..dx7. x8..x14
            // below add the same offsets in reverse order, mirroring them: if the 65527 guide is
            // 100 and dx1 is 40, x1 = 60 and x14 = 140.
            var x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx1));
            guides.Add(x1);
            var x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx2));
            guides.Add(x2);
            var x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx3));
            guides.Add(x3);
            var x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx4));
            guides.Add(x4);
            var x5 = storage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx5));
            guides.Add(x5);
            var x6 = storage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx6));
            guides.Add(x6);
            var x7 = storage.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, 65527, 0d, dx7));
            guides.Add(x7);
            // The argument order is swapped here (dx in the add slot, 0 in the subtract slot) so
            // x8 pairs with dx7 and x14 with dx1, mirroring x7..x1.
            var x8 = storage.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, 65527, dx7, 0d));
            guides.Add(x8);
            var x9 = storage.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, 65527, dx6, 0d));
            guides.Add(x9);
            var x10 = storage.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, 65527, dx5, 0d));
            guides.Add(x10);
            var x11 = storage.Add(new ShapeGuide("x11", ShapeGuide.Formula.AddSubtract, 65527, dx4, 0d));
            guides.Add(x11);
            var x12 = storage.Add(new ShapeGuide("x12", ShapeGuide.Formula.AddSubtract, 65527, dx3, 0d));
            guides.Add(x12);
            var x13 = storage.Add(new ShapeGuide("x13", ShapeGuide.Formula.AddSubtract, 65527, dx2, 0d));
            guides.Add(x13);
            var x14 = storage.Add(new ShapeGuide("x14", ShapeGuide.Formula.AddSubtract, 65527, dx1, 0d));
            guides.Add(x14);
            // y1..y7 subtract dy1..dy7 from the 65528 guide and y8..y14 add them in reverse,
            // giving the same mirror on the vertical axis.
            var y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy1));
            guides.Add(y1);
            var y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy2));
            guides.Add(y2);
            var y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy3));
            guides.Add(y3);
            var y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy4));
            guides.Add(y4);
            var y5 = storage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy5));
            guides.Add(y5);
            var y6 = storage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy6));
            guides.Add(y6);
            var y7 = storage.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, 65528, 0d, dy7));
            guides.Add(y7);
            var y8 = storage.Add(new ShapeGuide("y8", ShapeGuide.Formula.AddSubtract, 65528, dy7, 0d));
            guides.Add(y8);
            var y9 = storage.Add(new ShapeGuide("y9", ShapeGuide.Formula.AddSubtract, 65528, dy6, 0d));
            guides.Add(y9);
            var y10 = storage.Add(new ShapeGuide("y10", ShapeGuide.Formula.AddSubtract, 65528, dy5, 0d));
            guides.Add(y10);
            var y11 = storage.Add(new ShapeGuide("y11", ShapeGuide.Formula.AddSubtract, 65528, dy4, 0d));
            guides.Add(y11);
            var y12 = storage.Add(new ShapeGuide("y12", ShapeGuide.Formula.AddSubtract, 65528, dy3, 0d));
            guides.Add(y12);
            var y13 = storage.Add(new ShapeGuide("y13", ShapeGuide.Formula.AddSubtract, 65528, dy2, 0d));
            guides.Add(y13);
            var y14 = storage.Add(new ShapeGuide("y14", ShapeGuide.Formula.AddSubtract, 65528, dy1, 0d));
            guides.Add(y14);
            // The clamped `a` as a fraction of BLOCK_ARC_SIZE_ADJUSTMENT scales the 65510 and
            // 65501 guides. This is the only place the adjust value reaches the path geometry,
            // through the sdx/sdy and idx/idy guides below.
            var iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, 65510, limitedAdj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(iwd2);
            var ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, 65501, limitedAdj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(ihd2);
            // Eight adj-dependent horizontal offsets with decreasing fixed factors. The path pairs
            // sdx1 with sdy8 and sdx8 with sdy1, so a vertex with a large x offset has a small y
            // offset.
            var sdx1 = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, iwd2, 99518, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx1);
            var sdx2 = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, iwd2, 95694, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx2);
            var sdx3 = storage.Add(new ShapeGuide("sdx3", ShapeGuide.Formula.MultiplyDivide, iwd2, 88192, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx3);
            var sdx4 = storage.Add(new ShapeGuide("sdx4", ShapeGuide.Formula.MultiplyDivide, iwd2, 77301, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx4);
            var sdx5 = storage.Add(new ShapeGuide("sdx5", ShapeGuide.Formula.MultiplyDivide, iwd2, 63439, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx5);
            var sdx6 = storage.Add(new ShapeGuide("sdx6", ShapeGuide.Formula.MultiplyDivide, iwd2, 47140, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx6);
            var sdx7 = storage.Add(new ShapeGuide("sdx7", ShapeGuide.Formula.MultiplyDivide, iwd2, 29028, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx7);
            var sdx8 = storage.Add(new ShapeGuide("sdx8", ShapeGuide.Formula.MultiplyDivide, iwd2, 9802, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdx8);
            var sdy1 = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, ihd2, 99518, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy1);
            var sdy2 = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, ihd2, 95694, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy2);
            var sdy3 = storage.Add(new ShapeGuide("sdy3", ShapeGuide.Formula.MultiplyDivide, ihd2, 88192, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy3);
            var sdy4 = storage.Add(new ShapeGuide("sdy4", ShapeGuide.Formula.MultiplyDivide, ihd2, 77301, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy4);
            var sdy5 = storage.Add(new ShapeGuide("sdy5", ShapeGuide.Formula.MultiplyDivide, ihd2, 63439, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy5);
            var sdy6 = storage.Add(new ShapeGuide("sdy6", ShapeGuide.Formula.MultiplyDivide, ihd2, 47140, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy6);
            var sdy7 = storage.Add(new ShapeGuide("sdy7", ShapeGuide.Formula.MultiplyDivide, ihd2, 29028, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy7);
            var sdy8 = storage.Add(new ShapeGuide("sdy8", ShapeGuide.Formula.MultiplyDivide, ihd2, 9802, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(sdy8);
            // sx1..sx8 subtract the offsets from the 65527 guide and sx9..sx16 add them in
            // reverse. The same index on either side of the midpoint is mirrored, as with x1..x14.
            var sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx1));
            guides.Add(sx1);
            var sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx2));
            guides.Add(sx2);
            var sx3 = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx3));
            guides.Add(sx3);
            var sx4 = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx4));
            guides.Add(sx4);
            var sx5 = storage.Add(new ShapeGuide("sx5", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx5));
            guides.Add(sx5);
            var sx6 = storage.Add(new ShapeGuide("sx6", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx6));
            guides.Add(sx6);
            var sx7 = storage.Add(new ShapeGuide("sx7", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx7));
            guides.Add(sx7);
            var sx8 = storage.Add(new ShapeGuide("sx8", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx8));
            guides.Add(sx8);
            // Swapped argument order again: sx9 uses sdx8 and sx16 uses sdx1.
            var sx9 = storage.Add(new ShapeGuide("sx9", ShapeGuide.Formula.AddSubtract, 65527, sdx8, 0d));
            guides.Add(sx9);
            var sx10 = storage.Add(new ShapeGuide("sx10", ShapeGuide.Formula.AddSubtract, 65527, sdx7, 0d));
            guides.Add(sx10);
            var sx11 = storage.Add(new ShapeGuide("sx11", ShapeGuide.Formula.AddSubtract, 65527, sdx6, 0d));
            guides.Add(sx11);
            var sx12 = storage.Add(new ShapeGuide("sx12", ShapeGuide.Formula.AddSubtract, 65527, sdx5, 0d));
            guides.Add(sx12);
            var sx13 = storage.Add(new ShapeGuide("sx13", ShapeGuide.Formula.AddSubtract, 65527, sdx4, 0d));
            guides.Add(sx13);
            var sx14 = storage.Add(new ShapeGuide("sx14", ShapeGuide.Formula.AddSubtract, 65527, sdx3, 0d));
            guides.Add(sx14);
            var sx15 = storage.Add(new ShapeGuide("sx15", ShapeGuide.Formula.AddSubtract, 65527, sdx2, 0d));
            guides.Add(sx15);
            var sx16 = storage.Add(new ShapeGuide("sx16", ShapeGuide.Formula.AddSubtract, 65527, sdx1, 0d));
            guides.Add(sx16);
            // sy1..sy16 mirror the sdy offsets about the 65528 guide, using the same
            // subtract-then-add split as sx.
            var sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy1));
            guides.Add(sy1);
            var sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy2));
            guides.Add(sy2);
            var sy3 = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy3));
            guides.Add(sy3);
            var sy4 = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy4));
            guides.Add(sy4);
            var sy5 = storage.Add(new ShapeGuide("sy5", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy5));
            guides.Add(sy5);
            var sy6 = storage.Add(new ShapeGuide("sy6", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy6));
            guides.Add(sy6);
            var sy7 = storage.Add(new ShapeGuide("sy7", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy7));
            guides.Add(sy7);
            var sy8 = storage.Add(new ShapeGuide("sy8", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy8));
            guides.Add(sy8);
            var sy9 = storage.Add(new ShapeGuide("sy9", ShapeGuide.Formula.AddSubtract, 65528, sdy8, 0d));
            guides.Add(sy9);
            var sy10 = storage.Add(new ShapeGuide("sy10", ShapeGuide.Formula.AddSubtract, 65528, sdy7, 0d));
            guides.Add(sy10);
            var sy11 = storage.Add(new ShapeGuide("sy11", ShapeGuide.Formula.AddSubtract, 65528, sdy6, 0d));
            guides.Add(sy11);
            var sy12 = storage.Add(new ShapeGuide("sy12", ShapeGuide.Formula.AddSubtract, 65528, sdy5, 0d));
            guides.Add(sy12);
            var sy13 = storage.Add(new ShapeGuide("sy13", ShapeGuide.Formula.AddSubtract, 65528, sdy4, 0d));
            guides.Add(sy13);
            var sy14 = storage.Add(new ShapeGuide("sy14", ShapeGuide.Formula.AddSubtract, 65528, sdy3, 0d));
            guides.Add(sy14);
            var sy15 = storage.Add(new ShapeGuide("sy15", ShapeGuide.Formula.AddSubtract, 65528, sdy2, 0d));
            guides.Add(sy15);
            var sy16 = storage.Add(new ShapeGuide("sy16", ShapeGuide.Formula.AddSubtract, 65528, sdy1, 0d));
            guides.Add(sy16);
            // idx and idy are separate cos/sin guides on iwd2 and ihd2 with the fixed argument
            // 2700000. They feed only the text rectangle, not the path.
            var idx = storage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, iwd2, 2700000));
            guides.Add(idx);
            var idy = storage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, ihd2, 2700000));
            guides.Add(idy);
            // il/ir and it/ib straddle the 65527 and 65528 guides by idx and idy. At a = 0 all
            // four collapse onto those guides and the text rectangle has zero size.
            var il = storage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0d, idx));
            guides.Add(il);
            var it = storage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0d, idy));
            guides.Add(it);
            var ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, idx, 0d));
            guides.Add(ir);
            var ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, idy, 0d));
            guides.Add(ib);
            // The handle's y position: the 65528 guide minus ihd2. Raising `adj` increases ihd2
            // and so moves the handle further from that guide.
            var yAdj = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, 65528, 0d, ihd2));
            guides.Add(yAdj);
            ref var adjustHandles = ref properties._adjustHandles;
            // The handle edits the raw `adj` within 0..BLOCK_ARC_SIZE_ADJUSTMENT. Its x position
            // is pinned to the 65527 guide and its y follows `yAdj`. Because the guides use the
            // pinned `a`, a value outside this range still draws as its clamped equivalent.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65527, yAdj, false));
            ref var connectionSites = ref properties._connectionSites;
            // Four connection sites at fixed guide points, independent of the adjust value. The
            // frame builder registers the identical four.
            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
            connectionSites.Add(new ConnectionSite(0d, 65530, 65528));
            // The text rectangle comes from the idx/idy guides rather than from any path vertex,
            // so it sits inside the adj-dependent points.
            properties._textRect = new AdjRect(il, it, ir, ib);
            // The path starts from `Geometry.DefaultPreset` and receives one MoveTo, 63 LineTo
            // calls and a Close. Every path vertex except the four fixed points below is a guide
            // handle, so the path is recomputed from the guides instead of storing coordinates.
            var path = Geometry.DefaultPreset;
            // First of four fixed vertices; the other three appear at 238, 254 and 270, and Close
            // returns here. Between each pair the path alternates eight adj-dependent points with
            // seven fixed outer points.
            path.MoveTo(65532, 65528);
            // First quarter: the sx index rises 1..8 while sy falls 8..1, and x1..x7 pair with
            // y7..y1. Both coordinates use the subtract forms.
            path.LineTo(sx1, sy8);
            path.LineTo(x1, y7);
            path.LineTo(sx2, sy7);
            path.LineTo(x2, y6);
            path.LineTo(sx3, sy6);
            path.LineTo(x3, y5);
            path.LineTo(sx4, sy5);
            path.LineTo(x4, y4);
            path.LineTo(sx5, sy4);
            path.LineTo(x5, y3);
            path.LineTo(sx6, sy3);
            path.LineTo(x6, y2);
            path.LineTo(sx7, sy2);
            path.LineTo(x7, y1);
            path.LineTo(sx8, sy1);
            // Second fixed vertex; each quarter ends on one of these, so the four quarters join at
            // points the adjust value never moves.
            path.LineTo(65527, 65531);
            // Second quarter mirrors the first horizontally. It uses the add forms sx9..sx16 and
            // x8..x14 while keeping the subtract forms for y.
            path.LineTo(sx9, sy1);
            path.LineTo(x8, y1);
            path.LineTo(sx10, sy2);
            path.LineTo(x9, y2);
            path.LineTo(sx11, sy3);
            path.LineTo(x10, y3);
            path.LineTo(sx12, sy4);
            path.LineTo(x11, y4);
            path.LineTo(sx13, sy5);
            path.LineTo(x12, y5);
            path.LineTo(sx14, sy6);
            path.LineTo(x13, y6);
            path.LineTo(sx15, sy7);
            path.LineTo(x14, y7);
            path.LineTo(sx16, sy8);
            // Third fixed vertex. From here the y coordinates switch to the add forms sy9..sy16
            // and y8..y14.
            path.LineTo(65530, 65528);
            // Third quarter walks sx back from 16 to 9 with both coordinates on the add side,
            // mirroring the second quarter vertically.
            path.LineTo(sx16, sy9);
            path.LineTo(x14, y8);
            path.LineTo(sx15, sy10);
            path.LineTo(x13, y9);
            path.LineTo(sx14, sy11);
            path.LineTo(x12, y10);
            path.LineTo(sx13, sy12);
            path.LineTo(x11, y11);
            path.LineTo(sx12, sy13);
            path.LineTo(x10, y12);
            path.LineTo(sx11, sy14);
            path.LineTo(x9, y13);
            path.LineTo(sx10, sy15);
            path.LineTo(x8, y14);
            path.LineTo(sx9, sy16);
            // Fourth fixed vertex; after it both coordinates return to the subtract-side x and sx
            // guides.
            path.LineTo(65527, 65529);
            // Fourth quarter walks sx8..sx1 against sy16..sy9, ending at (sx1, sy9). Close then
            // joins that point back to the start vertex.
            path.LineTo(sx8, sy16);
            path.LineTo(x7, y14);
            path.LineTo(sx7, sy15);
            path.LineTo(x6, y13);
            path.LineTo(sx6, sy14);
            path.LineTo(x5, y12);
            path.LineTo(sx5, sy13);
            path.LineTo(x4, y11);
            path.LineTo(sx4, sy12);
            path.LineTo(x3, y10);
            path.LineTo(sx3, sy11);
            path.LineTo(x2, y9);
            path.LineTo(sx2, sy10);
            path.LineTo(x1, y8);
            path.LineTo(sx1, sy9);
            path.Close();
            // The finished path is the only entry these builders add to `_paths`.
            properties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds the frame preset: an eight-vertex closed path alternating four fixed vertices
        /// with four points whose offsets scale with the clamped adjust value through cos and sin
        /// guides.
        /// </summary>
        private static void BuildFramePresetGeometry(ShapeProperties properties)
        {
            ref var storage = ref properties._shapeGuideStorage;
            ref var adjustValues = ref properties._adjustValues;
            // Default adjust value 12500; clamping, handle and connection sites match the ring
            // builder.
            var adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 12500));
            adjustValues.Add(adj);
            ref var guides = ref properties._shapeGuides;
            // Same pin as the ring builder: `adj` clamped to 0..BLOCK_ARC_SIZE_ADJUSTMENT before
            // any geometry uses it.
            var limitedAdj = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(limitedAdj);
            // Like the ring builder, these scale the 65510 and 65501 guides by a /
            // BLOCK_ARC_SIZE_ADJUSTMENT; they are the only adj-dependent guides.
            var iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, 65510, limitedAdj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(iwd2);
            var ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, 65501, limitedAdj, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(ihd2);
            // The single horizontal and vertical offset feed both the path corners and the text
            // rectangle, so they always coincide here.
            var sdx = storage.Add(new ShapeGuide("sdx", ShapeGuide.Formula.cos, iwd2, 2700000));
            guides.Add(sdx);
            var sdy = storage.Add(new ShapeGuide("sdy", ShapeGuide.Formula.sin, ihd2, 2700000));
            guides.Add(sdy);
            // sx1/sx2 and sy1/sy2 straddle the 65527 and 65528 guides by sdx and sdy. With a = 0
            // all four coincide with those guides and the path degenerates.
            var sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, 65527, 0d, sdx));
            guides.Add(sx1);
            var sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, 65527, sdx, 0d));
            guides.Add(sx2);
            var sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, 65528, 0d, sdy));
            guides.Add(sy1);
            var sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, 65528, sdy, 0d));
            guides.Add(sy2);
            // Same handle y formula as the ring builder: the 65528 guide minus ihd2.
            var yAdj = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, 65528, 0d, ihd2));
            guides.Add(yAdj);
            ref var adjustHandles = ref properties._adjustHandles;
            // Identical handle definition to the ring: raw `adj` within
            // 0..BLOCK_ARC_SIZE_ADJUSTMENT, x on the 65527 guide and y on `yAdj`.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65527, yAdj, false));
            ref var connectionSites = ref properties._connectionSites;
            // The same four fixed connection sites as the ring preset.
            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
            connectionSites.Add(new ConnectionSite(0d, 65530, 65528));
            // Text rectangle spans exactly the four adj-dependent path vertices.
            properties._textRect = new AdjRect(sx1, sy1, sx2, sy2);
            // From the start vertex, the path alternates an adj-dependent point with a fixed
            // vertex: (sx1,sy1), (sx2,sy1), (sx2,sy2), (sx1,sy2). It runs in the same order as the
            // four quarters of the ring path.
            var path = Geometry.DefaultPreset;
            path.MoveTo(65532, 65528);
            path.LineTo(sx1, sy1);
            path.LineTo(65527, 65531);
            path.LineTo(sx2, sy1);
            path.LineTo(65530, 65528);
            path.LineTo(sx2, sy2);
            path.LineTo(65527, 65529);
            path.LineTo(sx1, sy2);
            // Close joins (sx1, sy2) back to the start vertex, completing the eighth edge.
            path.Close();
            properties._paths.Add(ref path);
        }
    }
}
