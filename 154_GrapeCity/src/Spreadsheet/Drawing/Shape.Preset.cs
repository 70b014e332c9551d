/*
 * Builds preset geometry into a ShapeProperties. Each Apply method appends guide formulas to p's
 * shared guide storage and records the returned indices as adjust values or computed guides. It
 * then adds an adjust handle, connection sites, a text rectangle and one path whose points name
 * those indices. Each of the four closed presets pins adj into a and scales a second set of
 * offsets by a, so its outline alternates between vertices built from fixed offsets and vertices
 * moved by a. The line preset adds no guides, and BuildLinePreset calls it and then appends two
 * connection sites.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
	partial class Shape
	{
		/// <summary>
		/// Builds a ten-vertex closed outline from three adjust values, adj, hf and vf. hf and vf
		/// scale fixed indices 65510 and 65501 into swd2 and shd2, and cos and sin of those give
		/// the dx and dy offsets. The same pattern on the a-scaled iwd2 and ihd2 gives the sdx and
		/// sdy offsets used by the alternate vertices and the text rectangle.
		/// </summary>
		private static void ApplyArrowPresetA(ShapeProperties p)
		{
			// These ref locals alias p's fields, so every Add below acts on the field itself; with
			// plain locals, a value-type collection would be changed only as a copy.
			ref var storage = ref p._shapeGuideStorage;
			ref var adjValues = ref p._adjustValues;
			ref var shapeGuides = ref p._shapeGuides;
			ref var handles = ref p._adjustHandles;
			ref var connectionSites = ref p._connectionSites;

			// The indices are declared without initializers, so the compiler rejects any use of an
			// index before the storage.Add that produces it. This forces every guide to be added
			// after the guides it names.
			ushort adjGuideIndex, hfIndex, vfIndex, aIndex, swd2Index, shd2Index, dx1Index, dx2Index, dy1Index, dy2Index, x1Index, x2Index, x3Index, x4Index, y1Index, y2Index, iwd2Index, ihd2Index, sdx1Index, sdx2Index, sdy1Index, sdy2Index, sx1Index, sx2Index, sx3Index, sx4Index, sy1Index, sy2Index, sy3Index;
			// Indices come only from the value Add returns, never from assumed positions, so the
			// preset works whatever storage already holds; nothing here clears p's collections.
			adjGuideIndex = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 19098d));
			adjValues.Add(adjGuideIndex);
			hfIndex = storage.Add(new ShapeGuide("hf", ShapeGuide.Formula.val, 105146d));
			adjValues.Add(hfIndex);
			vfIndex = storage.Add(new ShapeGuide("vf", ShapeGuide.Formula.val, 110557d));
			adjValues.Add(vfIndex);

			// pin keeps adj between 0 and BLOCK_ARC_SIZE_ADJUSTMENT, so an out-of-range adjust
			// value is clamped before it scales anything. The handle at the end drives adj over
			// the same two bounds.
			aIndex = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adjGuideIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(aIndex);
			// MultiplyDivide scales fixed index 65510 by hf over SHAPE_GUIDE_ADJUSTMENT; if hf
			// equalled SHAPE_GUIDE_ADJUSTMENT, swd2 would equal 65510's value unchanged.
			swd2Index = storage.Add(new ShapeGuide("swd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65510, hfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(swd2Index);
			shd2Index = storage.Add(new ShapeGuide("shd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65501, vfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(shd2Index);
			// svc is the vertical base that every y guide below offsets from, and it is scaled by
			// vf in the same way as shd2.
			var svcIndex = storage.Add(new ShapeGuide("svc", ShapeGuide.Formula.MultiplyDivide, (ushort)65528, vfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(svcIndex);

			// Each literal is used once with cos for an x offset and once with sin for a y offset,
			// so dx1 and dy1, and dx2 and dy2, form matching pairs.
			dx1Index = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, swd2Index, 1080000d));
			shapeGuides.Add(dx1Index);
			dx2Index = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.cos, swd2Index, 18360000d));
			shapeGuides.Add(dx2Index);
			dy1Index = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, shd2Index, 1080000d));
			shapeGuides.Add(dy1Index);
			dy2Index = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.sin, shd2Index, 18360000d));
			shapeGuides.Add(dy2Index);

			// AddSubtract mirrors about fixed index 65527: x1 subtracts dx1 and x4 adds it. With a
			// base of 100 and a dx1 of 30, x1 is 70 and x4 is 130.
			x1Index = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1Index));
			shapeGuides.Add(x1Index);
			x2Index = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx2Index));
			shapeGuides.Add(x2Index);
			x3Index = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx2Index, 0d));
			shapeGuides.Add(x3Index);
			x4Index = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1Index, 0d));
			shapeGuides.Add(x4Index);
			// Both y guides subtract their sin term from svc; only the x guides come in mirrored
			// pairs.
			y1Index = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, dy1Index));
			shapeGuides.Add(y1Index);
			y2Index = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, dy2Index));
			shapeGuides.Add(y2Index);

			// iwd2 = swd2 * a / BLOCK_ARC_SIZE_ADJUSTMENT. At the upper bound of a, iwd2 equals
			// swd2; at an a of 0 it is 0, which collapses every s-guide onto its base, sx onto
			// 65527 and sy onto svc.
			iwd2Index = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, swd2Index, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(iwd2Index);
			ihd2Index = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, shd2Index, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(ihd2Index);
			// The sdx and sdy terms use different literals from dx and dy, so the alternate
			// vertices are not simply scaled copies of the x and y vertices.
			sdx1Index = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.cos, iwd2Index, 20520000d));
			shapeGuides.Add(sdx1Index);
			sdx2Index = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.cos, iwd2Index, 3240000d));
			shapeGuides.Add(sdx2Index);
			sdy1Index = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.sin, ihd2Index, 3240000d));
			shapeGuides.Add(sdy1Index);
			sdy2Index = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.sin, ihd2Index, 20520000d));
			shapeGuides.Add(sdy2Index);

			sx1Index = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx1Index));
			shapeGuides.Add(sx1Index);
			sx2Index = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx2Index));
			shapeGuides.Add(sx2Index);
			sx3Index = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx2Index, 0d));
			shapeGuides.Add(sx3Index);
			sx4Index = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx1Index, 0d));
			shapeGuides.Add(sx4Index);
			sy1Index = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, sdy1Index));
			shapeGuides.Add(sy1Index);
			sy2Index = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, sdy2Index));
			shapeGuides.Add(sy2Index);
			// sy3 adds ihd2 to svc and yAdj subtracts it, which places them ihd2 on either side of
			// svc. sy3 bounds the text rectangle and one path vertex, and yAdj positions the
			// handle.
			sy3Index = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, svcIndex, ihd2Index, 0d));
			shapeGuides.Add(sy3Index);
			var yAdjIndex = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, ihd2Index));
			shapeGuides.Add(yAdjIndex);

			// The handle sits at (65527, yAdj). Because yAdj derives from the pinned a, its
			// position follows the clamped value rather than raw adj.
			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjGuideIndex, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65527, yAdjIndex, false));
			// Every connection site uses the x and y guides of a path vertex built without a, so
			// connectors attach to outline corners that the adjust handle does not move.
			connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
			connectionSites.Add(new ConnectionSite((ushort)65522, x1Index, y1Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, x2Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, x3Index, y2Index));
			connectionSites.Add(new ConnectionSite(0d, x4Index, y1Index));
			// The text rectangle is built from a-scaled guides only, so its size follows a, and an
			// a of 0 collapses it to a single point.
			p._textRect = new AdjRect(sx1Index, sy1Index, sx4Index, sy3Index);

			// The vertices alternate between points built without a and points built with it;
			// Close joins the last vertex back to the first before the path is added to p._paths.
			var path = Geometry.DefaultPreset;
			{
				path.MoveTo(x1Index, y1Index);//1.1
				path.LineTo(sx2Index, sy1Index);//1.2
				path.LineTo((ushort)65527, (ushort)65531);//1.3
				path.LineTo(sx3Index, sy1Index);//1.4
				path.LineTo(x4Index, y1Index);//1.5
				path.LineTo(sx4Index, sy2Index);//1.6
				path.LineTo(x3Index, y2Index);//1.7
				path.LineTo((ushort)65527, sy3Index);//1.8
				path.LineTo(x2Index, y2Index);//1.9
				path.LineTo(sx1Index, sy2Index);//1.10
				path.Close();
			}
			p._paths.Add(path);
		}

		/// <summary>
		/// Builds a twelve-vertex variant from only adj and hf. The vertical sizes use fixed
		/// indices directly, 65501 for ihd2 and 65528 as the y base, instead of vf-scaled values,
		/// and dx1 and sdy1 are the only trigonometric terms.
		/// </summary>
		private static void ApplyArrowPresetB(ShapeProperties p)
		{
			ref var storage = ref p._shapeGuideStorage;
			ref var adjValues = ref p._adjustValues;
			ref var shapeGuides = ref p._shapeGuides;
			ref var handles = ref p._adjustHandles;
			ref var connectionSites = ref p._connectionSites;

			ushort adjGuideIndex, hfIndex, aIndex, swd2Index, dx1Index, x1Index, x2Index, y2Index, iwd2Index, ihd2Index, sdx2Index, sx1Index, sx2Index, sx3Index, sx4Index, sdy1Index, sy1Index, sy2Index, yAdjIndex;
			adjGuideIndex = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 28868d));
			adjValues.Add(adjGuideIndex);
			hfIndex = storage.Add(new ShapeGuide("hf", ShapeGuide.Formula.val, 115470d));
			adjValues.Add(hfIndex);

			aIndex = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adjGuideIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(aIndex);
			// Only the width is scaled by an adjust value in this preset; nothing vertical depends
			// on hf.
			swd2Index = storage.Add(new ShapeGuide("swd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65510, hfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(swd2Index);
			dx1Index = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, swd2Index, 1800000d));
			shapeGuides.Add(dx1Index);
			x1Index = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1Index));
			shapeGuides.Add(x1Index);
			x2Index = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1Index, 0d));
			shapeGuides.Add(x2Index);
			// y2 adds fixed index 65499 to 65528 with no guide input, so it depends on neither
			// adjust value.
			y2Index = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, (ushort)65499, 0d));
			shapeGuides.Add(y2Index);
			iwd2Index = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, swd2Index, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(iwd2Index);
			// ihd2 scales fixed index 65501 by a directly, where presets A and C scale shd2.
			ihd2Index = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65501, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(ihd2Index);
			// sdx2 halves iwd2 by multiplying by 1 and dividing by 2. With an iwd2 of 80, sdx2 is
			// 40, so sx2 and sx3 lie halfway between 65527 and sx1 and sx4.
			sdx2Index = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 1d, 2d));
			shapeGuides.Add(sdx2Index);
			// sx1 and sx4 offset by the full iwd2 rather than by a cos or sin term.
			sx1Index = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, iwd2Index));
			shapeGuides.Add(sx1Index);
			sx2Index = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx2Index));
			shapeGuides.Add(sx2Index);
			sx3Index = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx2Index, 0d));
			shapeGuides.Add(sx3Index);
			sx4Index = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, (ushort)65527, iwd2Index, 0d));
			shapeGuides.Add(sx4Index);
			// sy1 and sy2 place sdy1 on either side of 65528, while yAdj subtracts the full ihd2
			// for the handle.
			sdy1Index = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.sin, ihd2Index, 3600000d));
			shapeGuides.Add(sdy1Index);
			sy1Index = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, sdy1Index));
			shapeGuides.Add(sy1Index);
			sy2Index = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, (ushort)65528, sdy1Index, 0d));
			shapeGuides.Add(sy2Index);
			yAdjIndex = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, ihd2Index));
			shapeGuides.Add(yAdjIndex);

			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjGuideIndex, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65527, yAdjIndex, false));
			// There are six sites, one at each vertex built without a; two of them reuse the
			// fixed-index y 65499 of the first and fifth vertices.
			connectionSites.Add(new ConnectionSite(0d, x2Index, (ushort)65499));
			connectionSites.Add(new ConnectionSite(0d, x2Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
			connectionSites.Add(new ConnectionSite((ushort)65522, x1Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65522, x1Index, (ushort)65499));
			connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
			// Horizontally the text rectangle spans the full plus-or-minus iwd2, but vertically
			// only plus-or-minus sdy1.
			p._textRect = new AdjRect(sx1Index, sy1Index, sx4Index, sy2Index);

			var path = Geometry.DefaultPreset;
			{
				path.MoveTo(x1Index, (ushort)65499);//1.1
				path.LineTo(sx2Index, sy1Index);//1.2
				path.LineTo((ushort)65527, (ushort)65531);//1.3
				path.LineTo(sx3Index, sy1Index);//1.4
				path.LineTo(x2Index, (ushort)65499);//1.5
				path.LineTo(sx4Index, (ushort)65528);//1.6
				path.LineTo(x2Index, y2Index);//1.7
				path.LineTo(sx3Index, sy2Index);//1.8
				path.LineTo((ushort)65527, (ushort)65529);//1.9
				path.LineTo(sx2Index, sy2Index);//1.10
				path.LineTo(x1Index, y2Index);//1.11
				path.LineTo(sx1Index, (ushort)65528);//1.12
				path.Close();
			}
			p._paths.Add(path);
		}

		/// <summary>
		/// Builds a fourteen-vertex variant whose offsets come from MultiplyDivide by fixed ratios
		/// over SHAPE_GUIDE_ADJUSTMENT instead of cos and sin. It has six x guides mirrored in
		/// pairs about 65527 and three y guides around svc.
		/// </summary>
		private static void ApplyArrowPresetC(ShapeProperties p)
		{
			ref var storage = ref p._shapeGuideStorage;
			ref var adjValues = ref p._adjustValues;
			ref var shapeGuides = ref p._shapeGuides;
			ref var handles = ref p._adjustHandles;
			ref var connectionSites = ref p._connectionSites;

			ushort adjGuideIndex, hfIndex, vfIndex, aIndex, swd2Index, shd2Index, svcIndex, dx1Index, dx2Index, dx3Index, dy1Index, dy2Index, dy3Index, x1Index, x2Index, x3Index, x4Index, x5Index, x6Index, y1Index, y2Index, y3Index, iwd2Index, ihd2Index, sdx1Index, sdx2Index, sdx3Index, sx1Index, sx2Index, sx3Index, sx4Index, sx5Index, sx6Index, sdy1Index, sdy2Index, sdy3Index, sy1Index, sy2Index, sy3Index, sy4Index, yAdjIndex;
			adjGuideIndex = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 34601d));
			adjValues.Add(adjGuideIndex);
			hfIndex = storage.Add(new ShapeGuide("hf", ShapeGuide.Formula.val, 102572d));
			adjValues.Add(hfIndex);
			vfIndex = storage.Add(new ShapeGuide("vf", ShapeGuide.Formula.val, 105210d));
			adjValues.Add(vfIndex);

			aIndex = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adjGuideIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(aIndex);
			swd2Index = storage.Add(new ShapeGuide("swd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65510, hfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(swd2Index);
			shd2Index = storage.Add(new ShapeGuide("shd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65501, vfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(shd2Index);
			svcIndex = storage.Add(new ShapeGuide("svc", ShapeGuide.Formula.MultiplyDivide, (ushort)65528, vfIndex, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(svcIndex);

			// Each offset is swd2 or shd2 times its literal over SHAPE_GUIDE_ADJUSTMENT.
			dx1Index = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, swd2Index, 97493d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dx1Index);
			dx2Index = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, swd2Index, 78183d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dx2Index);
			dx3Index = storage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, swd2Index, 43388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dx3Index);
			dy1Index = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, shd2Index, 62349d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dy1Index);
			dy2Index = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, shd2Index, 22252d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dy2Index);
			dy3Index = storage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, shd2Index, 90097d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(dy3Index);

			// x1 to x3 subtract their offsets and x4 to x6 add them in reverse order, so x1
			// mirrors x6, x2 mirrors x5 and x3 mirrors x4.
			x1Index = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1Index));
			shapeGuides.Add(x1Index);
			x2Index = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx2Index));
			shapeGuides.Add(x2Index);
			x3Index = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx3Index));
			shapeGuides.Add(x3Index);
			x4Index = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx3Index, 0d));
			shapeGuides.Add(x4Index);
			x5Index = storage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx2Index, 0d));
			shapeGuides.Add(x5Index);
			x6Index = storage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1Index, 0d));
			shapeGuides.Add(x6Index);
			// y1 subtracts its offset from svc, while y2 and y3 add theirs.
			y1Index = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, dy1Index));
			shapeGuides.Add(y1Index);
			y2Index = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, svcIndex, dy2Index, 0d));
			shapeGuides.Add(y2Index);
			y3Index = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, svcIndex, dy3Index, 0d));
			shapeGuides.Add(y3Index);

			iwd2Index = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, swd2Index, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(iwd2Index);
			ihd2Index = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, shd2Index, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(ihd2Index);
			// The sdx terms reuse the dx literals on iwd2, so each sx offset equals the matching
			// dx offset times a over BLOCK_ARC_SIZE_ADJUSTMENT. When a is half that bound, sdx1 is
			// half of dx1.
			sdx1Index = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 97493d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdx1Index);
			sdx2Index = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 78183d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdx2Index);
			sdx3Index = storage.Add(new ShapeGuide("sdx3", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 43388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdx3Index);

			sx1Index = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx1Index));
			shapeGuides.Add(sx1Index);
			sx2Index = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx2Index));
			shapeGuides.Add(sx2Index);
			sx3Index = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx3Index));
			shapeGuides.Add(sx3Index);
			sx4Index = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx3Index, 0d));
			shapeGuides.Add(sx4Index);
			sx5Index = storage.Add(new ShapeGuide("sx5", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx2Index, 0d));
			shapeGuides.Add(sx5Index);
			sx6Index = storage.Add(new ShapeGuide("sx6", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx1Index, 0d));
			shapeGuides.Add(sx6Index);

			// The sdy literals are the dy literals in reverse order, so sy1 carries y3's ratio
			// with the opposite sign, and sy3 carries y1's ratio with the opposite sign.
			sdy1Index = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, ihd2Index, 90097d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdy1Index);
			sdy2Index = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, ihd2Index, 22252d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdy2Index);
			sdy3Index = storage.Add(new ShapeGuide("sdy3", ShapeGuide.Formula.MultiplyDivide, ihd2Index, 62349d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdy3Index);

			sy1Index = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, sdy1Index));
			shapeGuides.Add(sy1Index);
			sy2Index = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, sdy2Index));
			shapeGuides.Add(sy2Index);
			sy3Index = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, svcIndex, sdy3Index, 0d));
			shapeGuides.Add(sy3Index);
			// sy4 and yAdj sit ihd2 on either side of svc; sy4 feeds the vertex at x 65527, and
			// yAdj places the handle.
			sy4Index = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, svcIndex, ihd2Index, 0d));
			shapeGuides.Add(sy4Index);
			yAdjIndex = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, svcIndex, 0d, ihd2Index));
			shapeGuides.Add(yAdjIndex);

			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjGuideIndex, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65527, yAdjIndex, false));
			// There are seven sites, and each one is a path vertex built without a.
			connectionSites.Add(new ConnectionSite(0d, x5Index, y1Index));
			connectionSites.Add(new ConnectionSite(0d, x6Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, x4Index, y3Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, x3Index, y3Index));
			connectionSites.Add(new ConnectionSite((ushort)65522, x1Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65522, x2Index, y1Index));
			connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
			// The text rectangle uses sx2 and sx5, built from the smaller ratio 78183, so it is
			// narrower than the outermost s-vertices sx1 and sx6.
			p._textRect = new AdjRect(sx2Index, sy1Index, sx5Index, sy3Index);

			var path = Geometry.DefaultPreset;
			{
				// The path alternates x and sx vertices around the outline and ends at sx2, sy3
				// before Close.
				path.MoveTo(x1Index, y2Index);//1.1
				path.LineTo(sx1Index, sy2Index);//1.2
				path.LineTo(x2Index, y1Index);//1.3
				path.LineTo(sx3Index, sy1Index);//1.4
				path.LineTo((ushort)65527, (ushort)65531);//1.5
				path.LineTo(sx4Index, sy1Index);//1.6
				path.LineTo(x5Index, y1Index);//1.7
				path.LineTo(sx6Index, sy2Index);//1.8
				path.LineTo(x6Index, y2Index);//1.9
				path.LineTo(sx5Index, sy3Index);//1.10
				path.LineTo(x4Index, y3Index);//1.11
				path.LineTo((ushort)65527, sy4Index);//1.12
				path.LineTo(x3Index, y3Index);//1.13
				path.LineTo(sx2Index, sy3Index);//1.14
				path.Close();
			}
			p._paths.Add(path);
		}

		/// <summary>
		/// Builds a sixteen-vertex variant with one adjust value. Cos and sin of fixed indices
		/// 65510 and 65501 with the same literal give dx1 and dy1 directly, without hf or vf
		/// scaling.
		/// </summary>
		private static void ApplyOctagonPreset(ShapeProperties p)
		{
			ref var storage = ref p._shapeGuideStorage;
			ref var adjValues = ref p._adjustValues;
			ref var shapeGuides = ref p._shapeGuides;
			ref var handles = ref p._adjustHandles;
			ref var connectionSites = ref p._connectionSites;

			ushort adjGuideIndex, aIndex, dx1Index, x1Index, x2Index, dy1Index, y1Index, y2Index, iwd2Index, ihd2Index, sdx1Index, sdx2Index, sdy1Index, sdy2Index, sx1Index, sx2Index, sx3Index, sx4Index, sy1Index, sy2Index, sy3Index, sy4Index, yAdjIndex;
			adjGuideIndex = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 37500d));
			adjValues.Add(adjGuideIndex);

			aIndex = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adjGuideIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(aIndex);
			// One literal gives both dx1 and dy1, so x1 and x2, and y1 and y2, mirror about 65527
			// and 65528 by matching cos and sin terms.
			dx1Index = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, (ushort)65510, 2700000d));
			shapeGuides.Add(dx1Index);
			x1Index = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1Index));
			shapeGuides.Add(x1Index);
			x2Index = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1Index, 0d));
			shapeGuides.Add(x2Index);
			dy1Index = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, (ushort)65501, 2700000d));
			shapeGuides.Add(dy1Index);
			y1Index = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy1Index));
			shapeGuides.Add(y1Index);
			y2Index = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, dy1Index, 0d));
			shapeGuides.Add(y2Index);
			// iwd2 and ihd2 scale the fixed indices themselves by a, because this preset has no
			// swd2 or shd2.
			iwd2Index = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65510, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(iwd2Index);
			ihd2Index = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, (ushort)65501, aIndex, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuides.Add(ihd2Index);
			// sdx and sdy share the literals 92388 and 38268, so x and y use the same two ratios.
			// In the path, sx1 pairs with sy2, the larger x ratio with the smaller y ratio.
			sdx1Index = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdx1Index);
			sdx2Index = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, iwd2Index, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdx2Index);
			sdy1Index = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, ihd2Index, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdy1Index);
			sdy2Index = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, ihd2Index, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuides.Add(sdy2Index);
			sx1Index = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx1Index));
			shapeGuides.Add(sx1Index);
			sx2Index = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, sdx2Index));
			shapeGuides.Add(sx2Index);
			sx3Index = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx2Index, 0d));
			shapeGuides.Add(sx3Index);
			sx4Index = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, (ushort)65527, sdx1Index, 0d));
			shapeGuides.Add(sx4Index);
			sy1Index = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, sdy1Index));
			shapeGuides.Add(sy1Index);
			sy2Index = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, sdy2Index));
			shapeGuides.Add(sy2Index);
			sy3Index = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, (ushort)65528, sdy2Index, 0d));
			shapeGuides.Add(sy3Index);
			sy4Index = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, (ushort)65528, sdy1Index, 0d));
			shapeGuides.Add(sy4Index);
			yAdjIndex = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, ihd2Index));
			shapeGuides.Add(yAdjIndex);

			// The handle uses the same range as the pin and sits at (65527, yAdj), so it follows
			// the clamped a.
			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adjGuideIndex, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65527, yAdjIndex, false));
			// There are eight sites, one for each path vertex built without a.
			connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
			connectionSites.Add(new ConnectionSite((ushort)65520, x2Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
			connectionSites.Add(new ConnectionSite((ushort)65520, x1Index, y2Index));
			connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
			connectionSites.Add(new ConnectionSite((ushort)65526, x1Index, y1Index));
			connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
			connectionSites.Add(new ConnectionSite((ushort)65526, x2Index, y1Index));
			// The text rectangle takes the outermost a-scaled guides on every side.
			p._textRect = new AdjRect(sx1Index, sy1Index, sx4Index, sy4Index);

			var path = Geometry.DefaultPreset;
			{
				// The path starts at fixed indices 65532 and 65528 and visits sixteen vertices,
				// with each fixed or x/y vertex followed by an a-scaled one.
				path.MoveTo((ushort)65532, (ushort)65528);//1.1
				path.LineTo(sx1Index, sy2Index);//1.2
				path.LineTo(x1Index, y1Index);//1.3
				path.LineTo(sx2Index, sy1Index);//1.4
				path.LineTo((ushort)65527, (ushort)65531);//1.5
				path.LineTo(sx3Index, sy1Index);//1.6
				path.LineTo(x2Index, y1Index);//1.7
				path.LineTo(sx4Index, sy2Index);//1.8
				path.LineTo((ushort)65530, (ushort)65528);//1.9
				path.LineTo(sx4Index, sy3Index);//1.10
				path.LineTo(x2Index, y2Index);//1.11
				path.LineTo(sx3Index, sy4Index);//1.12
				path.LineTo((ushort)65527, (ushort)65529);//1.13
				path.LineTo(sx2Index, sy4Index);//1.14
				path.LineTo(x1Index, y2Index);//1.15
				path.LineTo(sx1Index, sy3Index);//1.16
				path.Close();
			}
			p._paths.Add(path);
		}

		/// <summary>
		/// Sets up an open two-point path with no guides, adjust values, handles or connection
		/// sites.
		/// </summary>
		private static void ApplyLinePreset(ShapeProperties p)
		{
			// The rectangle's corners are the same fixed indices as the line's start (65532,
			// 65531) and end (65530, 65529).
			p._textRect = new AdjRect(65532, 65531, 65530, 65529);

			var path = Geometry.DefaultPreset;
			{
				path.MoveTo((ushort)65532, (ushort)65531);
				path.LineTo((ushort)65530, (ushort)65529);
				// The path is never closed, and fill mode None keeps anything from being filled
				// from it.
				path._fillMode = GeometryFillMode.None;
			}
			p._paths.Add(path);
		}
		/// <summary>
		/// The line: the straight connector's path (ApplyLinePreset) with a connection site at
		/// each end, pointing down at the start and up at the end.
		/// </summary>
		private static void BuildLinePreset(ShapeProperties p)
		{
			// ApplyLinePreset runs first so p already holds the path and text rectangle. The two
			// sites then reuse the path's start and end indices, so connectors meet the line at
			// its ends.
			ApplyLinePreset(p);
			p._connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65532, (ushort)65531));
			p._connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65530, (ushort)65529));
		}
	}
}
