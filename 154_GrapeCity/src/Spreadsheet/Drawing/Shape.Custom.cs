/*
 * Builds the preset outline for three shape variants into a ShapeProperties. Each static method
 * registers adjust values and computed shape guides in p's guide storage. It then adds one XY
 * adjust handle, a set of connection sites, a text rectangle and a single closed polygon path, all
 * of which refer to guides by index. The methods share no state with each other; each one adds to
 * the collections of the p it is given and assigns p._textRect. Order matters inside a method: a
 * guide can reference only indices that storage.Add has already returned, and the handle, sites,
 * text rectangle and path come after every guide they use.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
	partial class Shape
	{
        /// <summary>
        /// Variant A has two adjust values, adj and hf. hf feeds only swd2, the horizontal base, so
        /// dx1, dx2, iwd2 and everything built from them follow it. The dy guides and ihd2 take
        /// 65501 directly and ignore hf.
        /// </summary>
        static void BuildVariantAGeometry(ShapeProperties p)
		{
			// The collections are taken by ref so each Add below works on the fields of p itself;
			// if these are value types, dropping ref would make every addition land in a local
			// copy and be lost.
			ref ShapeGuideStorage storage = ref p._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValue = ref p._adjustValues;

			// storage.Add returns the ushort index of the new guide. That index, not the name
			// string, is how later guides, the handle, the sites and the path refer to it. Adding
			// it to adjustValue as well marks it as an input rather than a derived guide.
			ushort gd_adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 42533d));
			adjustValue.Add(gd_adj);
			// No adjust handle is created for hf below, so it can be changed only through its
			// adjust value.
			ushort gd_hf = storage.Add(new ShapeGuide("hf", ShapeGuide.Formula.val, 1.05146E+05));
			adjustValue.Add(gd_hf);
            ref DynamicArray<ushort> shapeGuide = ref p._shapeGuides;
			// gd_a pins adj between 0d and BLOCK_ARC_SIZE_ADJUSTMENT, and the handle at the end
			// uses the same two bounds, so change them together. Derived guides read gd_a and
			// never gd_adj, so an out-of-range adjust value is bounded before any vertex uses it.
			ushort gd_a = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, gd_adj, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_a);
			// Bare integers such as 65510, 65501, 65527 and 65528 sit in the same argument slots
			// as the gd_ indices returned by storage.Add, but none of them is created in this
			// method.
			ushort gd_swd2 = storage.Add(new ShapeGuide("swd2", ShapeGuide.Formula.MultiplyDivide, 65510, gd_hf, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_swd2);

			// x1 and x4 below take dx1 in swapped argument slots, and x2 and x3 do the same with
			// dx2. Keep each pair on one offset, or the pairs around 65527 stop matching.
			ushort gd_dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, gd_swd2, 95106d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dx1);
			ushort gd_dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, gd_swd2, 58779d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dx2);

			ushort gd_x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx1));
			shapeGuide.Add(gd_x1);
			ushort gd_x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx2));
			shapeGuide.Add(gd_x2);
			ushort gd_x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65527, gd_dx2, 0d));
			shapeGuide.Add(gd_x3);
			ushort gd_x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65527, gd_dx1, 0d));
			shapeGuide.Add(gd_x4);

			// The vertical offsets start from 65501 rather than swd2, which is why hf leaves every
			// y position unchanged.
			ushort gd_dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, 65501, 80902d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dy1);
			ushort gd_dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, 65501, 30902d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dy2);

			ushort gd_y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy1));
			shapeGuide.Add(gd_y1);
			ushort gd_y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy2));
			shapeGuide.Add(gd_y2);
			ushort gd_y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, 65528, gd_dy2, 0d));
			shapeGuide.Add(gd_y3);
			ushort gd_y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65528, gd_dy1, 0d));
			shapeGuide.Add(gd_y4);

			// iwd2 and ihd2 scale the two bases by gd_a against BLOCK_ARC_SIZE_ADJUSTMENT, so
			// every inner vertex moves with the handle; iwd2 also inherits hf through swd2.
			ushort gd_iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, gd_swd2, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_iwd2);
			ushort gd_ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, 65501, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_ihd2);

			// The sdx offsets reuse the constants of the dy offsets, and the sdy offsets reuse
			// those of the dx offsets, swapped relative to the outer points.
			ushort gd_sdx1 = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 80902d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx1);
			ushort gd_sdx2 = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 30902d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx2);
			ushort gd_sdy1 = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 95106d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy1);
			ushort gd_sdy2 = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 58779d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy2);

			// sx1 and sx6 use iwd2 itself and pair with 65528 in the path; sx2 to sx5 use the
			// scaled sdx offsets.
			ushort gd_sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_iwd2));
			shapeGuide.Add(gd_sx1);
			ushort gd_sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx1));
			shapeGuide.Add(gd_sx2);
			ushort gd_sx3 = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx2));
			shapeGuide.Add(gd_sx3);
			ushort gd_sx4 = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx2, 0d));
			shapeGuide.Add(gd_sx4);
			ushort gd_sx5 = storage.Add(new ShapeGuide("sx5", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx1, 0d));
			shapeGuide.Add(gd_sx5);
			ushort gd_sx6 = storage.Add(new ShapeGuide("sx6", ShapeGuide.Formula.AddSubtract, 65527, gd_iwd2, 0d));
			shapeGuide.Add(gd_sx6);

			ushort gd_sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy1));
			shapeGuide.Add(gd_sy1);
			ushort gd_sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy2));
			shapeGuide.Add(gd_sy2);
			ushort gd_sy3 = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy2, 0d));
			shapeGuide.Add(gd_sy3);
			ushort gd_sy4 = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy1, 0d));
			shapeGuide.Add(gd_sy4);

			// yAdj offsets 65528 by ihd2, so the handle's y position follows gd_a. Only the handle
			// reads it.
			ushort gd_yAdj = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_ihd2));
			shapeGuide.Add(gd_yAdj);

			ref DynamicArray<AdjustHandle> handles = ref p._adjustHandles;
			// The single handle drives gd_adj between the same bounds as gd_a's pin and sits at
			// (65527, gd_yAdj), so it moves along with the inner vertices as it is dragged.
			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, gd_adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65527, gd_yAdj, false));

			ref DynamicArray<ConnectionSite> connectionSites = ref p._connectionSites; // 結合点の作成

			// The ten sites are exactly the ten outer vertices of the path below, listed in a
			// different order; update both lists when moving a vertex. The first argument runs in
			// groups: 0d for two sites, then 65520 for three, 65522 for two and 65526 for three.
			connectionSites.Add(new ConnectionSite(0d, gd_x4, gd_y2));
			connectionSites.Add(new ConnectionSite(0d, gd_x4, gd_y3));
			connectionSites.Add(new ConnectionSite(65520, gd_x3, gd_y4));
			connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
			connectionSites.Add(new ConnectionSite(65520, gd_x2, gd_y4));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, gd_y3));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, gd_y2));
			connectionSites.Add(new ConnectionSite(65526, gd_x2, gd_y1));
			connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
			connectionSites.Add(new ConnectionSite(65526, gd_x3, gd_y1));


			// The text rectangle's corners are inner-vertex guides (sx2, sy2, sx5, sy3), so the
			// text area grows and shrinks with gd_a.
			p._textRect = new AdjRect(gd_sx2, gd_sy2, gd_sx5, gd_sy3);

			// DefaultPreset is copied into a local, filled, then passed by ref to p._paths.Add.
			// The 20 vertices alternate between outer points (x/y guides or bare indices) and
			// inner points (sx/sy guides), and Close joins the last inner point back to the MoveTo
			// point.
			var path = Geometry.DefaultPreset;
			path.MoveTo(gd_x1, gd_y2);
			path.LineTo(gd_sx2, gd_sy2);
			path.LineTo(gd_x2, gd_y1);
			path.LineTo(gd_sx3, gd_sy1);
			// This vertex and (65527, 65529) use bare indices for both coordinates, and both also
			// appear among the connection sites.
			path.LineTo(65527, 65531);
			path.LineTo(gd_sx4, gd_sy1);
			path.LineTo(gd_x3, gd_y1);
			path.LineTo(gd_sx5, gd_sy2);
			path.LineTo(gd_x4, gd_y2);
			// sx6 here and sx1 at the end pair with 65528 for y; no sy guide exists for these two
			// points.
			path.LineTo(gd_sx6, 65528);
			path.LineTo(gd_x4, gd_y3);
			path.LineTo(gd_sx5, gd_sy3);
			path.LineTo(gd_x3, gd_y4);
			path.LineTo(gd_sx4, gd_sy4);
			path.LineTo(65527, 65529);
			path.LineTo(gd_sx3, gd_sy4);
			path.LineTo(gd_x2, gd_y4);
			path.LineTo(gd_sx2, gd_sy3);
			path.LineTo(gd_x1, gd_y3);
			path.LineTo(gd_sx1, 65528);
			path.Close();

			// Only this one closed straight-line path is added; the variant has no arcs and no
			// further subpaths.
			p._paths.Add(ref path);
		}

		/// <summary>
		/// Variant B has one adjust value and builds its offsets with cos and sin guides instead of
		/// fixed ratios. The outer points mix guides with the bare indices 65508 and 65499, and
		/// this variant has no x2 or y2 guide.
		/// </summary>
		static void BuildVariantBGeometry(ShapeProperties p)
		{
			ref ShapeGuideStorage storage = ref p._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValue = ref p._adjustValues;

			ushort gd_adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 37500d));
			adjustValue.Add(gd_adj);
			ref DynamicArray<ushort> shapeGuide = ref p._shapeGuides;
			ushort gd_a = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, gd_adj, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_a);
			// dx1 uses cos with 1800000d and dy1 uses sin with 3600000d. x1/x4 and y1/y4 then
			// place these offsets around 65527 and 65528 in swapped slots.
			ushort gd_dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, 65510, 1800000d));
			shapeGuide.Add(gd_dx1);
			ushort gd_dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, 65501, 3600000d));
			shapeGuide.Add(gd_dy1);
			ushort gd_x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx1));
			shapeGuide.Add(gd_x1);
			// x3 and y3 follow a different pattern from x1, x4, y1 and y4: they come from 65534
			// and 65533 with the constants 3d and 4d. The path and sites use 65508 and 65499 where
			// the other variants would use guides.
			ushort gd_x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, 3d, 4d));
			shapeGuide.Add(gd_x3);
			ushort gd_x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65527, gd_dx1, 0d));
			shapeGuide.Add(gd_x4);
			ushort gd_y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy1));
			shapeGuide.Add(gd_y1);
			ushort gd_y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, 3d, 4d));
			shapeGuide.Add(gd_y3);
			ushort gd_y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65528, gd_dy1, 0d));
			shapeGuide.Add(gd_y4);
			// Here iwd2 takes 65510 directly, so unlike variant A no second adjust value feeds the
			// horizontal base.
			ushort gd_iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, 65510, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_iwd2);
			ushort gd_ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, 65501, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_ihd2);
			// The sdx and sdy guides use the same three constants in reverse order. As a result,
			// sx1 pairs with sy3, sx2 with sy2 and sx3 with sy1 in the path, and each pair shares
			// one constant.
			ushort gd_sdx1 = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.cos, gd_iwd2, 900000d));
			shapeGuide.Add(gd_sdx1);
			ushort gd_sdx2 = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.cos, gd_iwd2, 2700000d));
			shapeGuide.Add(gd_sdx2);
			ushort gd_sdx3 = storage.Add(new ShapeGuide("sdx3", ShapeGuide.Formula.cos, gd_iwd2, 4500000d));
			shapeGuide.Add(gd_sdx3);
			ushort gd_sdy1 = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.sin, gd_ihd2, 4500000d));
			shapeGuide.Add(gd_sdy1);
			ushort gd_sdy2 = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.sin, gd_ihd2, 2700000d));
			shapeGuide.Add(gd_sdy2);
			ushort gd_sdy3 = storage.Add(new ShapeGuide("sdy3", ShapeGuide.Formula.sin, gd_ihd2, 900000d));
			shapeGuide.Add(gd_sdy3);
			ushort gd_sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx1));
			shapeGuide.Add(gd_sx1);
			ushort gd_sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx2));
			shapeGuide.Add(gd_sx2);
			ushort gd_sx3 = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx3));
			shapeGuide.Add(gd_sx3);
			ushort gd_sx4 = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx3, 0d));
			shapeGuide.Add(gd_sx4);
			ushort gd_sx5 = storage.Add(new ShapeGuide("sx5", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx2, 0d));
			shapeGuide.Add(gd_sx5);
			ushort gd_sx6 = storage.Add(new ShapeGuide("sx6", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx1, 0d));
			shapeGuide.Add(gd_sx6);
			ushort gd_sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy1));
			shapeGuide.Add(gd_sy1);
			ushort gd_sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy2));
			shapeGuide.Add(gd_sy2);
			ushort gd_sy3 = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy3));
			shapeGuide.Add(gd_sy3);
			ushort gd_sy4 = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy3, 0d));
			shapeGuide.Add(gd_sy4);
			ushort gd_sy5 = storage.Add(new ShapeGuide("sy5", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy2, 0d));
			shapeGuide.Add(gd_sy5);
			ushort gd_sy6 = storage.Add(new ShapeGuide("sy6", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy1, 0d));
			shapeGuide.Add(gd_sy6);
			// yAdj again depends only on ihd2 and is read only by the handle.
			ushort gd_yAdj = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_ihd2));
			shapeGuide.Add(gd_yAdj);

			ref DynamicArray<AdjustHandle> handles = ref p._adjustHandles;
			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, gd_adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65527, gd_yAdj, false));

			ref DynamicArray<ConnectionSite> connectionSites = ref p._connectionSites;
			// The twelve sites repeat the twelve outer vertices of the path, in runs of three per
			// first-argument value.
			connectionSites.Add(new ConnectionSite(0d, gd_x4, 65499));
			connectionSites.Add(new ConnectionSite(0d, 65530, 65528));
			connectionSites.Add(new ConnectionSite(0d, gd_x4, gd_y3));
			connectionSites.Add(new ConnectionSite(65520, gd_x3, gd_y4));
			connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
			connectionSites.Add(new ConnectionSite(65520, 65508, gd_y4));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, gd_y3));
			connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, 65499));
			connectionSites.Add(new ConnectionSite(65526, 65508, gd_y1));
			connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
			connectionSites.Add(new ConnectionSite(65526, gd_x3, gd_y1));

			// The text rectangle uses sx2/sy2 and sx5/sy5, the inner points built from the middle
			// constant 2700000d.
			p._textRect = new AdjRect(gd_sx2, gd_sy2, gd_sx5, gd_sy5);

			var path = Geometry.DefaultPreset;
			// The path starts at (65532, 65528) rather than at a guide point and has 24 vertices,
			// alternating outer and inner. Each sx guide appears twice, paired with the two y
			// guides that take the same sdy offset in opposite slots.
			path.MoveTo(65532, 65528);
			path.LineTo(gd_sx1, gd_sy3);
			path.LineTo(gd_x1, 65499);
			path.LineTo(gd_sx2, gd_sy2);
			path.LineTo(65508, gd_y1);
			path.LineTo(gd_sx3, gd_sy1);
			path.LineTo(65527, 65531);
			path.LineTo(gd_sx4, gd_sy1);
			path.LineTo(gd_x3, gd_y1);
			path.LineTo(gd_sx5, gd_sy2);
			path.LineTo(gd_x4, 65499);
			path.LineTo(gd_sx6, gd_sy3);
			path.LineTo(65530, 65528);
			path.LineTo(gd_sx6, gd_sy4);
			path.LineTo(gd_x4, gd_y3);
			path.LineTo(gd_sx5, gd_sy5);
			path.LineTo(gd_x3, gd_y4);
			path.LineTo(gd_sx4, gd_sy6);
			path.LineTo(65527, 65529);
			path.LineTo(gd_sx3, gd_sy6);
			path.LineTo(65508, gd_y4);
			path.LineTo(gd_sx2, gd_sy5);
			path.LineTo(gd_x1, gd_y3);
			path.LineTo(gd_sx1, gd_sy4);
			path.Close();

			p._paths.Add(ref path);
		}

		/// <summary>
		/// Variant C uses fixed-ratio offsets like variant A, but with three outer and four inner
		/// offsets per axis, giving 16 outer and 16 inner vertices. Its text rectangle comes from
		/// separate cos and sin guides rather than from path vertices.
		/// </summary>
		static void BuildVariantCGeometry(ShapeProperties p)
		{
			ref ShapeGuideStorage storage = ref p._shapeGuideStorage;
			ref DynamicArray<ushort> adjustValue = ref p._adjustValues;

			ushort gd_adj = storage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 37500d));
			adjustValue.Add(gd_adj);
			ref DynamicArray<ushort> shapeGuide = ref p._shapeGuides;
			ushort gd_a = storage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, gd_adj, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_a);
			// The dx and dy guides apply the same three constants to 65510 and 65501, so each axis
			// scales with its own base.
			ushort gd_dx1 = storage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, 65510, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dx1);
			ushort gd_dx2 = storage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 65510, 70711d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dx2);

			ushort gd_dx3 = storage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, 65510, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dx3);
			ushort gd_dy1 = storage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, 65501, 92388d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dy1);
			ushort gd_dy2 = storage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, 65501, 70711d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dy2);
			ushort gd_dy3 = storage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, 65501, 38268d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_dy3);
			// x1 to x3 take dx1 to dx3 in the first offset slot, and x4 to x6 take dx3 to dx1 in
			// the other. This pairs x1 with x6, x2 with x5 and x3 with x4; the y guides follow the
			// same pattern.
			ushort gd_x1 = storage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx1));
			shapeGuide.Add(gd_x1);
			ushort gd_x2 = storage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx2));
			shapeGuide.Add(gd_x2);
			ushort gd_x3 = storage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_dx3));
			shapeGuide.Add(gd_x3);
			ushort gd_x4 = storage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65527, gd_dx3, 0d));
			shapeGuide.Add(gd_x4);
			ushort gd_x5 = storage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, 65527, gd_dx2, 0d));
			shapeGuide.Add(gd_x5);
			ushort gd_x6 = storage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, 65527, gd_dx1, 0d));
			shapeGuide.Add(gd_x6);
			ushort gd_y1 = storage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy1));
			shapeGuide.Add(gd_y1);
			ushort gd_y2 = storage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy2));
			shapeGuide.Add(gd_y2);
			ushort gd_y3 = storage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_dy3));
			shapeGuide.Add(gd_y3);
			ushort gd_y4 = storage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65528, gd_dy3, 0d));
			shapeGuide.Add(gd_y4);
			ushort gd_y5 = storage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, 65528, gd_dy2, 0d));
			shapeGuide.Add(gd_y5);
			ushort gd_y6 = storage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, 65528, gd_dy1, 0d));
			shapeGuide.Add(gd_y6);
			ushort gd_iwd2 = storage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.MultiplyDivide, 65510, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_iwd2);
			ushort gd_ihd2 = storage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.MultiplyDivide, 65501, gd_a, BLOCK_ARC_SIZE_ADJUSTMENT));
			shapeGuide.Add(gd_ihd2);

			// The four inner offsets per axis use their own constants. sx1 to sx4 and sx5 to sx8
			// pair in reverse order, just as the outer x guides do.
			ushort gd_sdx1 = storage.Add(new ShapeGuide("sdx1", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 98079d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx1);
			ushort gd_sdx2 = storage.Add(new ShapeGuide("sdx2", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 83147d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx2);
			ushort gd_sdx3 = storage.Add(new ShapeGuide("sdx3", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 55557d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx3);
			ushort gd_sdx4 = storage.Add(new ShapeGuide("sdx4", ShapeGuide.Formula.MultiplyDivide, gd_iwd2, 19509d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdx4);
			ushort gd_sdy1 = storage.Add(new ShapeGuide("sdy1", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 98079d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy1);
			ushort gd_sdy2 = storage.Add(new ShapeGuide("sdy2", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 83147d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy2);
			ushort gd_sdy3 = storage.Add(new ShapeGuide("sdy3", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 55557d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy3);
			ushort gd_sdy4 = storage.Add(new ShapeGuide("sdy4", ShapeGuide.Formula.MultiplyDivide, gd_ihd2, 19509d, SHAPE_GUIDE_ADJUSTMENT));
			shapeGuide.Add(gd_sdy4);

			ushort gd_sx1 = storage.Add(new ShapeGuide("sx1", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx1));
			shapeGuide.Add(gd_sx1);
			ushort gd_sx2 = storage.Add(new ShapeGuide("sx2", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx2));
			shapeGuide.Add(gd_sx2);
			ushort gd_sx3 = storage.Add(new ShapeGuide("sx3", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx3));
			shapeGuide.Add(gd_sx3);
			ushort gd_sx4 = storage.Add(new ShapeGuide("sx4", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_sdx4));
			shapeGuide.Add(gd_sx4);
			ushort gd_sx5 = storage.Add(new ShapeGuide("sx5", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx4, 0d));
			shapeGuide.Add(gd_sx5);
			ushort gd_sx6 = storage.Add(new ShapeGuide("sx6", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx3, 0d));
			shapeGuide.Add(gd_sx6);
			ushort gd_sx7 = storage.Add(new ShapeGuide("sx7", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx2, 0d));
			shapeGuide.Add(gd_sx7);
			ushort gd_sx8 = storage.Add(new ShapeGuide("sx8", ShapeGuide.Formula.AddSubtract, 65527, gd_sdx1, 0d));
			shapeGuide.Add(gd_sx8);
			ushort gd_sy1 = storage.Add(new ShapeGuide("sy1", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy1));
			shapeGuide.Add(gd_sy1);
			ushort gd_sy2 = storage.Add(new ShapeGuide("sy2", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy2));
			shapeGuide.Add(gd_sy2);
			ushort gd_sy3 = storage.Add(new ShapeGuide("sy3", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy3));
			shapeGuide.Add(gd_sy3);
			ushort gd_sy4 = storage.Add(new ShapeGuide("sy4", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_sdy4));
			shapeGuide.Add(gd_sy4);
			ushort gd_sy5 = storage.Add(new ShapeGuide("sy5", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy4, 0d));
			shapeGuide.Add(gd_sy5);
			ushort gd_sy6 = storage.Add(new ShapeGuide("sy6", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy3, 0d));
			shapeGuide.Add(gd_sy6);
			ushort gd_sy7 = storage.Add(new ShapeGuide("sy7", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy2, 0d));
			shapeGuide.Add(gd_sy7);
			ushort gd_sy8 = storage.Add(new ShapeGuide("sy8", ShapeGuide.Formula.AddSubtract, 65528, gd_sdy1, 0d));
			shapeGuide.Add(gd_sy8);
			// idx and idy come from cos of iwd2 and sin of ihd2 with the same constant 2700000d.
			// The guides il, it, ir and ib built from them are used only by the text rectangle.
			ushort gd_idx = storage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, gd_iwd2, 2700000d));
			shapeGuide.Add(gd_idx);
			ushort gd_idy = storage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, gd_ihd2, 2700000d));
			shapeGuide.Add(gd_idy);
			ushort gd_il = storage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0d, gd_idx));
			shapeGuide.Add(gd_il);
			ushort gd_it = storage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_idy));
			shapeGuide.Add(gd_it);
			ushort gd_ir = storage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, gd_idx, 0d));
			shapeGuide.Add(gd_ir);
			ushort gd_ib = storage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, gd_idy, 0d));
			shapeGuide.Add(gd_ib);
			// yAdj once more feeds only the handle.
			ushort gd_yAdj = storage.Add(new ShapeGuide("yAdj", ShapeGuide.Formula.AddSubtract, 65528, 0d, gd_ihd2));
			shapeGuide.Add(gd_yAdj);

			ref DynamicArray<AdjustHandle> handles = ref p._adjustHandles;
			handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, gd_adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65527, gd_yAdj, false));

			ref DynamicArray<ConnectionSite> connectionSites = ref p._connectionSites;

			// Sixteen sites, one for each outer vertex of the path, grouped by first argument in
			// runs of five, three, five and three.
			connectionSites.Add(new ConnectionSite(0d, gd_x5, gd_y2));
			connectionSites.Add(new ConnectionSite(0d, gd_x6, gd_y3));
			connectionSites.Add(new ConnectionSite(0d, 65530, 65528));
			connectionSites.Add(new ConnectionSite(0d, gd_x6, gd_y4));
			connectionSites.Add(new ConnectionSite(0d, gd_x5, gd_y5));
			connectionSites.Add(new ConnectionSite(65520, gd_x4, gd_y6));
			connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
			connectionSites.Add(new ConnectionSite(65520, gd_x3, gd_y6));
			connectionSites.Add(new ConnectionSite(65522, gd_x2, gd_y5));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, gd_y4));
			connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
			connectionSites.Add(new ConnectionSite(65522, gd_x1, gd_y3));
			connectionSites.Add(new ConnectionSite(65522, gd_x2, gd_y2));
			connectionSites.Add(new ConnectionSite(65526, gd_x3, gd_y1));
			connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
			connectionSites.Add(new ConnectionSite(65526, gd_x4, gd_y1));

			// The text bounds come from il, it, ir and ib, so in this variant they do not coincide
			// with any path vertex.
			p._textRect = new AdjRect(gd_il, gd_it, gd_ir, gd_ib);

			var path = Geometry.DefaultPreset;
			// The 32 vertices alternate outer and inner. Each sx guide appears twice, once with
			// the sy guide that takes an sdy offset in the first slot and once with the guide that
			// takes the same offset in the second slot.
			path.MoveTo(65532, 65528);
			path.LineTo(gd_sx1, gd_sy4);
			path.LineTo(gd_x1, gd_y3);
			path.LineTo(gd_sx2, gd_sy3);
			path.LineTo(gd_x2, gd_y2);
			path.LineTo(gd_sx3, gd_sy2);
			path.LineTo(gd_x3, gd_y1);
			path.LineTo(gd_sx4, gd_sy1);
			path.LineTo(65527, 65531);
			path.LineTo(gd_sx5, gd_sy1);
			path.LineTo(gd_x4, gd_y1);
			path.LineTo(gd_sx6, gd_sy2);
			path.LineTo(gd_x5, gd_y2);
			path.LineTo(gd_sx7, gd_sy3);
			path.LineTo(gd_x6, gd_y3);
			path.LineTo(gd_sx8, gd_sy4);
			path.LineTo(65530, 65528);
			path.LineTo(gd_sx8, gd_sy5);
			path.LineTo(gd_x6, gd_y4);
			path.LineTo(gd_sx7, gd_sy6);
			path.LineTo(gd_x5, gd_y5);
			path.LineTo(gd_sx6, gd_sy7);
			path.LineTo(gd_x4, gd_y6);
			path.LineTo(gd_sx5, gd_sy8);
			path.LineTo(65527, 65529);
			path.LineTo(gd_sx4, gd_sy8);
			path.LineTo(gd_x3, gd_y6);
			path.LineTo(gd_sx3, gd_sy7);
			path.LineTo(gd_x2, gd_y5);
			path.LineTo(gd_sx2, gd_sy6);
			path.LineTo(gd_x1, gd_y4);
			path.LineTo(gd_sx1, gd_sy5);
			path.Close();

			// As in the other variants, exactly one closed straight-line path is added.
			p._paths.Add(ref path);
		}

	}
}
