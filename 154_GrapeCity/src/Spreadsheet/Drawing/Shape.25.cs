/*
 * Fills a ShapeProperties with the adjustable geometry of one of five shapes, each built by its
 * own static method. Every builder follows the same order: it appends adjust values, then derived
 * guides, to the shared guide storage and keeps each returned ushort index. Later guides, adjust
 * handles, connection sites, the text rectangle and path commands then refer to those indexes. So
 * a guide can only use guides added before it, and reordering the Add calls changes which values a
 * formula reads. In these calls a ushort argument is either an index returned by Add or a fixed
 * high index that these methods never add, and a double argument is a literal. Each builder ends
 * by recording one Geometry in props._paths.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    partial class Shape
    {
        /// <summary>
        /// Builds two bands between y1 and y2 plus a seven-point polygon, driven by two adjust
        /// values: adj1 sets how far y1 and y2 spread and adj2 pulls x5 in from guide 65530.
        /// </summary>
        private static void BuildTwoAdjustRectPath(ShapeProperties props)
        {
            // The ref local aliases props._shapeGuideStorage, so every Add below writes into the
            // storage held by props itself; every builder here opens the same way.
            ref ShapeGuideStorage values = ref props._shapeGuideStorage;

            // values
            ushort adj1 = values.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            // Each adjust value is stored like any other guide, and its index is also recorded in
            // _adjustValues; the handles below refer to adj1 and adj2 through these same indexes.
            props._adjustValues.Add(adj1);
            ushort adj2 = values.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            props._adjustValues.Add(adj2);

            // shapeGuide
            ushort maxAdj2 = values.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, 84375d, (ushort)65534, (ushort)65517));
            // maxAdj2 scales 84375 by guide 65534 over guide 65517, so the upper limit for adj2
            // follows those two guides rather than being a fixed number.
            props._shapeGuides.Add(maxAdj2);
            // pin clamps adj1 into 0..SHAPE_GUIDE_ADJUSTMENT and adj2 into 0..maxAdj2; the handles
            // below declare the same bounds, and changing one side alone would make a handle's
            // range and the clamped value disagree.
            ushort a1 = values.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(a1);
            ushort a2 = values.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            props._shapeGuides.Add(a2);
            // x4 is 5/32 of guide 65517 and sets the left edge of the text rectangle independently
            // of both adjust values.
            ushort x4 = values.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, 5d, 32d));
            props._shapeGuides.Add(x4);
            // dx5 = guide 65517 × a2 / SHAPE_GUIDE_ADJUSTMENT and x5 = guide 65530 − dx5, so
            // raising a2 moves x5 away from guide 65530; with a2 = 0, x5 equals guide 65530.
            ushort dx5 = values.Add(new ShapeGuide("dx5", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(dx5);
            ushort x5 = values.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, dx5));
            props._shapeGuides.Add(x5);
            // dy1 = guide 65533 × a1 / 200000, and y1 and y2 sit dy1 either side of guide 65528;
            // for a1 = 50000, dy1 is a quarter of guide 65533, so the band from y1 to y2 spans
            // half of it.
            ushort dy1 = values.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, 200000d));
            props._shapeGuides.Add(dy1);
            ushort y1 = values.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy1));
            props._shapeGuides.Add(y1);
            ushort y2 = values.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, dy1, 0d));
            props._shapeGuides.Add(y2);
            // dx6 scales dx5 by dy1 over guide 65501, and x6 = guide 65530 − dx6 becomes the right
            // edge of the text rectangle, so that edge moves with both adjust values.
            ushort dx6 = values.Add(new ShapeGuide("dx6", ShapeGuide.Formula.MultiplyDivide, dy1, dx5, (ushort)65501));
            props._shapeGuides.Add(dx6);
            ushort x6 = values.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, dx6));
            props._shapeGuides.Add(x6);

            // adj
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, SHAPE_GUIDE_ADJUSTMENT, (ushort)65532, y1, false));
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x5, (ushort)65531, true));

            // cxn
            props._connectionSites.Add(new ConnectionSite((ushort)65526, x5, (ushort)65531));
            props._connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, x5, (ushort)65529));
            props._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));

            // Text is laid out from x4 to x6 horizontally and from y1 to y2 vertically, the same
            // vertical band that both rectangles use.
            props._textRect = new AdjRect(x4, y1, x6, y2);

            {
                // All three closed subpaths are recorded in one Geometry that starts from
                // Geometry.DefaultPreset and is added only once, at the end.
                Geometry path = Geometry.DefaultPreset;
                path.MoveTo((ushort)65532, y1);
                path.LineTo((ushort)65511, y1);
                path.LineTo((ushort)65511, y2);
                path.LineTo((ushort)65532, y2);
                path.Close();
                path.MoveTo((ushort)65512, y1);
                path.LineTo((ushort)65513, y1);
                path.LineTo((ushort)65513, y2);
                path.LineTo((ushort)65512, y2);
                path.Close();
                // The polygon runs from x4 to x5 along y1, steps out to guide 65531, reaches
                // (65530, 65528), comes back through guide 65529 and returns along y2 to x4. Its
                // point therefore stays fixed while x5 and the band edges move.
                path.MoveTo(x4, y1);
                path.LineTo(x5, y1);
                path.LineTo(x5, (ushort)65531);
                path.LineTo((ushort)65530, (ushort)65528);
                path.LineTo(x5, (ushort)65529);
                path.LineTo(x5, y2);
                path.LineTo(x4, y2);
                path.Close();
                // Adding by ref happens only after the last Close is recorded; each builder adds
                // its geometry as its final step.
                props._paths.Add(ref path);
            }
        }

        /// <summary>
        /// Builds eight three-point subpaths plus one closed arc with radii wR and hR, all driven
        /// by a single adjust value; a larger adj lowers g0 and so shrinks the radii.
        /// </summary>
        private static void BuildArcSegmentPath(ShapeProperties props)
        {
            ref ShapeGuideStorage values = ref props._shapeGuideStorage;

            // values
            ushort adj = values.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 0.25 * SHAPE_GUIDE_ADJUSTMENT));
            props._adjustValues.Add(adj);

            // shapeGuide
            ushort a = values.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.25 * SHAPE_GUIDE_ADJUSTMENT / 2, adj, 0.46875 * SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(a);
            // a is adj clamped to 0.125..0.46875 of SHAPE_GUIDE_ADJUSTMENT, which is the same
            // range the handle declares. g0 = BLOCK_ARC_SIZE_ADJUSTMENT − a is the base from which
            // most later guides are scaled.
            ushort g0 = values.Add(new ShapeGuide("g0", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, 0d, a));
            props._shapeGuides.Add(g0);
            // g1, g2 and g7 scale g0 by 30274/32768 (about 0.924), 12540/32768 (about 0.383) and
            // 23170/32768 (about 0.707).
            ushort g1 = values.Add(new ShapeGuide("g1", ShapeGuide.Formula.MultiplyDivide, g0, 30274d, 32768d));
            props._shapeGuides.Add(g1);
            ushort g2 = values.Add(new ShapeGuide("g2", ShapeGuide.Formula.MultiplyDivide, g0, 12540d, 32768d));
            props._shapeGuides.Add(g2);
            ushort g3 = values.Add(new ShapeGuide("g3", ShapeGuide.Formula.AddSubtract, g1, BLOCK_ARC_SIZE_ADJUSTMENT, 0d));
            props._shapeGuides.Add(g3);
            ushort g4 = values.Add(new ShapeGuide("g4", ShapeGuide.Formula.AddSubtract, g2, BLOCK_ARC_SIZE_ADJUSTMENT, 0d));
            props._shapeGuides.Add(g4);
            // g3, g4 and g8 add those offsets to BLOCK_ARC_SIZE_ADJUSTMENT, while g5, g6 and g9
            // subtract them, giving pairs mirrored about that constant.
            ushort g5 = values.Add(new ShapeGuide("g5", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, 0d, g1));
            props._shapeGuides.Add(g5);
            ushort g6 = values.Add(new ShapeGuide("g6", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, 0d, g2));
            props._shapeGuides.Add(g6);
            ushort g7 = values.Add(new ShapeGuide("g7", ShapeGuide.Formula.MultiplyDivide, g0, 23170d, 32768d));
            props._shapeGuides.Add(g7);
            ushort g8 = values.Add(new ShapeGuide("g8", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, g7, 0d));
            props._shapeGuides.Add(g8);
            ushort g9 = values.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, BLOCK_ARC_SIZE_ADJUSTMENT, 0d, g7));
            props._shapeGuides.Add(g9);
            // g10 and g11 take three quarters of g5 and g6, and g12, g13 and g14 add 3662 or 12500
            // to them. g15 to g18 subtract g10, g12, g13 and g14 from SHAPE_GUIDE_ADJUSTMENT,
            // giving the mirrored values used by the opposite triangles.
            ushort g10 = values.Add(new ShapeGuide("g10", ShapeGuide.Formula.MultiplyDivide, g5, 3d, 4d));
            props._shapeGuides.Add(g10);
            ushort g11 = values.Add(new ShapeGuide("g11", ShapeGuide.Formula.MultiplyDivide, g6, 3d, 4d));
            props._shapeGuides.Add(g11);
            ushort g12 = values.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, g10, 3662d, 0d));
            props._shapeGuides.Add(g12);
            ushort g13 = values.Add(new ShapeGuide("g13", ShapeGuide.Formula.AddSubtract, g11, 3662d, 0d));
            props._shapeGuides.Add(g13);
            ushort g14 = values.Add(new ShapeGuide("g14", ShapeGuide.Formula.AddSubtract, g11, 12500d, 0d));
            props._shapeGuides.Add(g14);
            ushort g15 = values.Add(new ShapeGuide("g15", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, g10));
            props._shapeGuides.Add(g15);
            ushort g16 = values.Add(new ShapeGuide("g16", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, g12));
            props._shapeGuides.Add(g16);
            ushort g17 = values.Add(new ShapeGuide("g17", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, g13));
            props._shapeGuides.Add(g17);
            ushort g18 = values.Add(new ShapeGuide("g18", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, g14));
            props._shapeGuides.Add(g18);
            // ox1, ox2, oy1 and oy2 are fixed fractions of guides 65534 and 65533 and do not
            // depend on adj. 18436/21600 is about 0.854 and 3163/21600 about 0.146; because 18436
            // + 3163 = 21599, the two fractions almost sum to one.
            ushort ox1 = values.Add(new ShapeGuide("ox1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 18436d, 21600d));
            props._shapeGuides.Add(ox1);
            ushort oy1 = values.Add(new ShapeGuide("oy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 3163d, 21600d));
            props._shapeGuides.Add(oy1);
            ushort ox2 = values.Add(new ShapeGuide("ox2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 3163d, 21600d));
            props._shapeGuides.Add(ox2);
            ushort oy2 = values.Add(new ShapeGuide("oy2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 18436d, 21600d));
            props._shapeGuides.Add(oy2);
            // Every xN is guide 65534 × gN / SHAPE_GUIDE_ADJUSTMENT, and every yN uses guide 65533
            // the same way. The g guides thus act as fractions that these lines turn into
            // coordinates, and x19 places a on the same scale.
            ushort x8 = values.Add(new ShapeGuide("x8", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g8, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x8);
            ushort x9 = values.Add(new ShapeGuide("x9", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g9, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x9);
            ushort x10 = values.Add(new ShapeGuide("x10", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g10, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x10);
            ushort x12 = values.Add(new ShapeGuide("x12", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g12, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x12);
            ushort x13 = values.Add(new ShapeGuide("x13", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g13, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x13);
            ushort x14 = values.Add(new ShapeGuide("x14", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g14, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x14);
            ushort x15 = values.Add(new ShapeGuide("x15", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g15, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x15);
            ushort x16 = values.Add(new ShapeGuide("x16", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g16, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x16);
            ushort x17 = values.Add(new ShapeGuide("x17", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g17, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x17);
            ushort x18 = values.Add(new ShapeGuide("x18", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g18, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x18);
            ushort x19 = values.Add(new ShapeGuide("x19", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, a, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x19);
            // wR and hR turn g0 into the two arc radii, so a larger adj shrinks both radii by the
            // same fraction.
            ushort wR = values.Add(new ShapeGuide("wR", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, g0, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(wR);
            ushort hR = values.Add(new ShapeGuide("hR", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g0, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(hR);
            ushort y8 = values.Add(new ShapeGuide("y8", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g8, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y8);
            ushort y9 = values.Add(new ShapeGuide("y9", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g9, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y9);
            ushort y10 = values.Add(new ShapeGuide("y10", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g10, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y10);
            ushort y12 = values.Add(new ShapeGuide("y12", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g12, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y12);
            ushort y13 = values.Add(new ShapeGuide("y13", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g13, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y13);
            ushort y14 = values.Add(new ShapeGuide("y14", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g14, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y14);
            ushort y15 = values.Add(new ShapeGuide("y15", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g15, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y15);
            ushort y16 = values.Add(new ShapeGuide("y16", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g16, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y16);
            ushort y17 = values.Add(new ShapeGuide("y17", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g17, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y17);
            ushort y18 = values.Add(new ShapeGuide("y18", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, g18, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(y18);

            // adj
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0.25 * SHAPE_GUIDE_ADJUSTMENT / 2, 0.46875 * SHAPE_GUIDE_ADJUSTMENT, x19, (ushort)65528, true));

            // cxn
            props._connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
            // The handle above reuses the pin bounds of a and sits at (x19, 65528), so it moves
            // only horizontally as adj changes. None of the four connection sites depends on adj.
            props._connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            props._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));

            // The text rectangle spans x9..x8 and y9..y8, built from g9 and g8 =
            // BLOCK_ARC_SIZE_ADJUSTMENT ∓ g7, so its size follows g7 and therefore g0.
            props._textRect = new AdjRect(x9, y9, x8, y8);

            {
                // The eight triangles each start at a fixed index point or an (ox, oy) point and
                // close back to it; the arc is added last, and all nine subpaths share one
                // Geometry.
                Geometry pathMid = Geometry.DefaultPreset;
                pathMid.MoveTo((ushort)65530, (ushort)65528);
                pathMid.LineTo(x15, y18);
                pathMid.LineTo(x15, y14);
                pathMid.Close();

                // The diagonal triangles start at the fixed (ox, oy) points, so their tips stay
                // put while their other two points, taken from g12, g13, g16 and g17, move with
                // adj.
                pathMid.MoveTo(ox1, oy1);
                pathMid.LineTo(x16, y13);
                pathMid.LineTo(x17, y12);
                pathMid.Close();

                pathMid.MoveTo((ushort)65527, (ushort)65531);
                pathMid.LineTo(x18, y10);
                pathMid.LineTo(x14, y10);
                pathMid.Close();

                pathMid.MoveTo(ox2, oy1);
                pathMid.LineTo(x13, y12);
                pathMid.LineTo(x12, y13);
                pathMid.Close();

                pathMid.MoveTo((ushort)65532, (ushort)65528);
                pathMid.LineTo(x10, y14);
                pathMid.LineTo(x10, y18);
                pathMid.Close();

                pathMid.MoveTo(ox2, oy2);
                pathMid.LineTo(x12, y17);
                pathMid.LineTo(x13, y16);
                pathMid.Close();

                pathMid.MoveTo((ushort)65527, (ushort)65529);
                pathMid.LineTo(x14, y15);
                pathMid.LineTo(x18, y15);
                pathMid.Close();

                pathMid.MoveTo(ox1, oy2);
                pathMid.LineTo(x17, y16);
                pathMid.LineTo(x16, y17);
                pathMid.Close();

                // The arc starts at (x19, 65528), the handle's own position, with start index
                // 65522 and sweep 21600000; Close ends it as its own subpath.
                pathMid.MoveTo(x19, (ushort)65528);
                pathMid.ArcTo(wR, hR, (ushort)65522, 21600000d);
                pathMid.Close();

                props._paths.Add(ref pathMid);
            }
        }

        /// <summary>
        /// Builds an outline of two quadratic curves joined by straight segments through C, the
        /// point (65530, yD) and E. adj1 sets the offset ad1 between B and F, and adj2 sets how far
        /// xB sits in from guide 65530.
        /// </summary>
        private static void BuildQuadraticCurvePath(ShapeProperties props)
        {
            ref ShapeGuideStorage values = ref props._shapeGuideStorage;

            // values
            ushort adj1 = values.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 0.25 * SHAPE_GUIDE_ADJUSTMENT));
            props._adjustValues.Add(adj1);
            ushort adj2 = values.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 16667d));
            props._adjustValues.Add(adj2);

            // shapeGuide
            ushort a1 = values.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 1d, adj1, 75000d));
            props._shapeGuides.Add(a1);
            // a1 above clamps adj1 to 1..75000, while maxAdj2 scales 70000 by guide 65534 over
            // guide 65517 and bounds a2; both ranges reappear in the handles.
            ushort maxAdj2 = values.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, 70000d, (ushort)65534, (ushort)65517));
            props._shapeGuides.Add(maxAdj2);
            ushort a2 = values.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            props._shapeGuides.Add(a2);
            // ad1 = guide 65533 × a1 / SHAPE_GUIDE_ADJUSTMENT and ad2 = guide 65517 × a2 /
            // SHAPE_GUIDE_ADJUSTMENT turn the clamped values into lengths. With the default adj2
            // of 16667 and maxAdj2 of at least 16667, xB = guide 65530 − ad2 sits
            // 16667/SHAPE_GUIDE_ADJUSTMENT of guide 65517 in from guide 65530.
            ushort ad1 = values.Add(new ShapeGuide("ad1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(ad1);
            ushort ad2 = values.Add(new ShapeGuide("ad2", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(ad2);
            ushort xB = values.Add(new ShapeGuide("xB", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, ad2));
            props._shapeGuides.Add(xB);
            // yB is guide 65531 plus guide 65513; B is where the first curve ends and where the
            // second handle sits.
            ushort yB = values.Add(new ShapeGuide("yB", ShapeGuide.Formula.AddSubtract, (ushort)65531, (ushort)65513, 0d));
            props._shapeGuides.Add(yB);
            // alfa is guide 65520 divided by 14. The tan guides multiply their first operand by
            // the tangent of alfa, so dx0 and dx1 are horizontal offsets matching guide 65513 and
            // ad1 along that slant.
            ushort alfa = values.Add(new ShapeGuide("alfa", ShapeGuide.Formula.MultiplyDivide, (ushort)65520, 1d, 14d));
            props._shapeGuides.Add(alfa);
            ushort dx0 = values.Add(new ShapeGuide("dx0", ShapeGuide.Formula.tan, (ushort)65513, alfa));
            props._shapeGuides.Add(dx0);
            // xC = xB − dx0, and C keeps y at guide 65531. xF = xB + dx1 with yF = yB + ad1, then
            // E = F + (dx0, guide 65513), so E sits from F exactly as B sits from C.
            ushort xC = values.Add(new ShapeGuide("xC", ShapeGuide.Formula.AddSubtract, xB, 0d, dx0));
            props._shapeGuides.Add(xC);
            ushort dx1 = values.Add(new ShapeGuide("dx1", ShapeGuide.Formula.tan, ad1, alfa));
            props._shapeGuides.Add(dx1);
            ushort yF = values.Add(new ShapeGuide("yF", ShapeGuide.Formula.AddSubtract, yB, ad1, 0d));
            props._shapeGuides.Add(yF);
            ushort xF = values.Add(new ShapeGuide("xF", ShapeGuide.Formula.AddSubtract, xB, dx1, 0d));
            props._shapeGuides.Add(xF);
            ushort xE = values.Add(new ShapeGuide("xE", ShapeGuide.Formula.AddSubtract, xF, dx0, 0d));
            props._shapeGuides.Add(xE);
            ushort yE = values.Add(new ShapeGuide("yE", ShapeGuide.Formula.AddSubtract, yF, (ushort)65513, 0d));
            props._shapeGuides.Add(yE);
            ushort dy2 = values.Add(new ShapeGuide("dy2", ShapeGuide.Formula.AddSubtract, yE, 0d, (ushort)65531));
            props._shapeGuides.Add(dy2);
            ushort dy22 = values.Add(new ShapeGuide("dy22", ShapeGuide.Formula.MultiplyDivide, dy2, 1d, 2d));  // 1/2
            props._shapeGuides.Add(dy22);
            ushort dy3 = values.Add(new ShapeGuide("dy3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, 1d, 20d));  // 1/20
            props._shapeGuides.Add(dy3);
            // dy2 is yE minus guide 65531, so yD is the midpoint between guide 65531 and yE, moved
            // back by a twentieth of guide 65533.
            ushort yD = values.Add(new ShapeGuide("yD", ShapeGuide.Formula.AddSubtract, (ushort)65531, dy22, dy3));
            props._shapeGuides.Add(yD);
            ushort dy4 = values.Add(new ShapeGuide("dy4", ShapeGuide.Formula.MultiplyDivide, (ushort)65497, 1d, 1d)); // 1/1
            props._shapeGuides.Add(dy4);
            // dy4 equals guide 65497, so yP1 is twice that guide. The control points xP1 and xP2
            // copy guides 65506 and 65508 unchanged, and yP2 is yF plus half of guide 65497.
            ushort yP1 = values.Add(new ShapeGuide("yP1", ShapeGuide.Formula.AddSubtract, (ushort)65497, dy4, 0d));
            props._shapeGuides.Add(yP1);
            ushort xP1 = values.Add(new ShapeGuide("xP1", ShapeGuide.Formula.val, (ushort)65506));
            props._shapeGuides.Add(xP1);
            ushort dy5 = values.Add(new ShapeGuide("dy5", ShapeGuide.Formula.MultiplyDivide, (ushort)65497, 1d, 2d)); // 1/2
            props._shapeGuides.Add(dy5);
            ushort yP2 = values.Add(new ShapeGuide("yP2", ShapeGuide.Formula.AddSubtract, yF, dy5, 0d));
            props._shapeGuides.Add(yP2);
            ushort xP2 = values.Add(new ShapeGuide("xP2", ShapeGuide.Formula.val, (ushort)65508));
            props._shapeGuides.Add(xP2);

            // adj
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 1d, 75000d, xF, yF, false));
            // The first handle above sits at F and moves adj1 within 1..75000; the second sits at
            // B and moves adj2 within 0..maxAdj2. Both match the pins, so each handle's range and
            // its clamped value agree.
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, xB, yB, true));

            // cxn
            props._connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65532, (ushort)65529));
            // Three of the four sites use the derived points C, D and E and so move with the
            // adjust values; only the first, at (65532, 65529), stays fixed.
            props._connectionSites.Add(new ConnectionSite((ushort)65526, xC, (ushort)65531));
            props._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, yD));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, xE, yE));

            // The text rectangle uses fixed indexes only, so it does not change with adj1 or adj2.
            props._textRect = new AdjRect(65532, 65531, 65530, 65529);

            {
                Geometry path = Geometry.DefaultPreset;
                // The outline starts at (65532, 65529), curves through control point (xP1, yP1) to
                // B and runs in straight lines through C, (65530, yD), E and F. It then curves
                // through (xP2, yP2) back to the start, and Close seals it.
                path.MoveTo((ushort)65532, (ushort)65529);
                path.QuadraticBezierTo(xP1, yP1, xB, yB);
                path.LineTo(xC, (ushort)65531);
                path.LineTo((ushort)65530, yD);
                path.LineTo(xE, yE);
                path.LineTo(xF, yF);
                path.QuadraticBezierTo(xP2, yP2, (ushort)65532, (ushort)65529);
                path.Close();
                props._paths.Add(ref path);
            }
        }

        /// <summary>
        /// Builds one four-point polygon whose two middle vertices are set by x2 and x3, and a text
        /// rectangle that grows as adj approaches maxAdj.
        /// </summary>
        private static void BuildLinePolygonPath(ShapeProperties props)
        {
            ref ShapeGuideStorage values = ref props._shapeGuideStorage;

            // values
            ushort adj = values.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT / 2));
            props._adjustValues.Add(adj);

            // shapeGuide
            ushort maxAdj = values.Add(new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65534, (ushort)65517));
            props._shapeGuides.Add(maxAdj);
            // maxAdj is BLOCK_ARC_SIZE_ADJUSTMENT scaled by guide 65534 over guide 65517, and a
            // clamps adj into 0..maxAdj, which is the range the handle declares.
            ushort a = values.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, maxAdj));
            props._shapeGuides.Add(a);
            // x1 divides by 200000 and x2 by SHAPE_GUIDE_ADJUSTMENT, so x1 is always x2 ×
            // SHAPE_GUIDE_ADJUSTMENT / 200000; x3 and x4 mirror x2 and x1 from guide 65530.
            ushort x1 = values.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a, 200000d));
            props._shapeGuides.Add(x1);
            ushort x2 = values.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(x2);
            ushort x3 = values.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, x2));
            props._shapeGuides.Add(x3);
            ushort x4 = values.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, x1));
            props._shapeGuides.Add(x4);
            // il and it scale guides 65509 and 65500 by a/maxAdj: with a = maxAdj they equal those
            // guides, and with a = 0 they are zero. ir mirrors il from guide 65530.
            ushort il = values.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, (ushort)65509, a, maxAdj));
            props._shapeGuides.Add(il);
            ushort it = values.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, (ushort)65500, a, maxAdj));
            props._shapeGuides.Add(it);
            ushort ir = values.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, il));
            props._shapeGuides.Add(ir);

            // adj
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, maxAdj, x2, (ushort)65531, true));

            // cxn
            props._connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
            // The handle above sits at (x2, 65531), the polygon's second vertex, so dragging it
            // moves that vertex. The sites at x1 and x4 lie on guide 65528 and follow adj as well.
            props._connectionSites.Add(new ConnectionSite((ushort)65522, x1, (ushort)65528));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            props._connectionSites.Add(new ConnectionSite(0d, x4, (ushort)65528));

            // The text rectangle runs from (il, it) to (ir, 65529), so at a = 0 its left and top
            // coordinates are zero.
            props._textRect = new AdjRect(il, it, ir, 65529);

            {
                Geometry path = Geometry.DefaultPreset;
                // The polygon visits (65532, 65529), (x2, 65531), (x3, 65531) and (65530, 65529);
                // when a = 0, x2 is zero and x3 equals guide 65530.
                path.MoveTo((ushort)65532, (ushort)65529);
                path.LineTo(x2, (ushort)65531);
                path.LineTo(x3, (ushort)65531);
                path.LineTo((ushort)65530, (ushort)65529);
                path.Close();
                props._paths.Add(ref path);
            }
        }

        /// <summary>
        /// Builds a loop from arcs and two quadratic curves whose shared point (x1, y1) is pushed
        /// out from (65527, 65528) along a fixed angle, by a distance that adj controls.
        /// </summary>
        private static void BuildArcLoopPath(ShapeProperties props)
        {
            ref ShapeGuideStorage values = ref props._shapeGuideStorage;

            // values
            ushort adj = values.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, SHAPE_GUIDE_ADJUSTMENT));
            props._adjustValues.Add(adj);

            // shapeGuide
            ushort a = values.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, 200000d));
            props._shapeGuides.Add(a);
            // a clamps adj to 0..200000. r2 is the square root of 2, so tw and th are guides 65510
            // and 65501 times about 1.414, and sw and sh scale them by a / SHAPE_GUIDE_ADJUSTMENT.
            ushort r2 = values.Add(new ShapeGuide("r2", ShapeGuide.Formula.SquareRoot, 2d));
            props._shapeGuides.Add(r2);
            ushort tw = values.Add(new ShapeGuide("tw", ShapeGuide.Formula.MultiplyDivide, (ushort)65510, r2, 1d));
            props._shapeGuides.Add(tw);
            ushort th = values.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65501, r2, 1d));
            props._shapeGuides.Add(th);
            ushort sw = values.Add(new ShapeGuide("sw", ShapeGuide.Formula.MultiplyDivide, tw, a, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(sw);
            ushort sh = values.Add(new ShapeGuide("sh", ShapeGuide.Formula.MultiplyDivide, th, a, SHAPE_GUIDE_ADJUSTMENT));
            props._shapeGuides.Add(sh);
            // cos and sin multiply sw and sh by the cosine and sine of the fixed angle 2700000,
            // giving the offset of (x1, y1) from guides 65527 and 65528. At a = 0 both offsets are
            // zero, so x1 and y1 fall on those guides.
            ushort dx1 = values.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, sw, 2700000d));
            props._shapeGuides.Add(dx1);
            ushort dy1 = values.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, sh, 2700000d));
            props._shapeGuides.Add(dy1);
            ushort x1 = values.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1, 0d));
            props._shapeGuides.Add(x1);
            ushort y1 = values.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy1));
            props._shapeGuides.Add(y1);
            // AddDivide averages: x2 = (guide 65527 + x1) / 2 and y2 = (guide 65528 + y1) / 2 are
            // the midpoints used as curve control points.
            ushort x2 = values.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddDivide, (ushort)65527, x1, 2d));
            props._shapeGuides.Add(x2);
            ushort y2 = values.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddDivide, (ushort)65528, y1, 2d));
            props._shapeGuides.Add(y2);
            // idx and idy apply the same angle to the unscaled guides 65510 and 65501, so il, ir,
            // it and ib bound a box around (65527, 65528) that does not depend on adj.
            ushort idx = values.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, (ushort)65510, 2700000d));
            props._shapeGuides.Add(idx);
            ushort idy = values.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, (ushort)65501, 2700000d));
            props._shapeGuides.Add(idy);
            ushort il = values.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, idx));
            props._shapeGuides.Add(il);
            ushort ir = values.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65527, idx, 0d));
            props._shapeGuides.Add(ir);
            ushort it = values.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, idy));
            props._shapeGuides.Add(it);
            ushort ib = values.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65528, idy, 0d));
            props._shapeGuides.Add(ib);

            // adj
            props._adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, 200000d, x1, (ushort)65531, true));

            // cxn
            props._connectionSites.Add(new ConnectionSite(0d, (ushort)65530, (ushort)65528));
            // The handle above rides at (x1, 65531), so it moves only horizontally as adj changes.
            // Of the eight connection sites, only the last follows adj, through (x1, y1); the
            // sites at il, ir, it and ib stay fixed.
            props._connectionSites.Add(new ConnectionSite((ushort)65520, ir, ib));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529));
            props._connectionSites.Add(new ConnectionSite((ushort)65520, il, ib));
            props._connectionSites.Add(new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528));
            props._connectionSites.Add(new ConnectionSite((ushort)65526, il, it));
            props._connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531));
            props._connectionSites.Add(new ConnectionSite((ushort)65526, x1, y1));

            props._textRect = new AdjRect(il, it, ir, ib);

            {
                Geometry path = Geometry.DefaultPreset;
                // The path starts at (65532, 65528) and arcs with radii 65510 and 65501. It curves
                // through (x2, 65531) to (x1, y1) and through (65530, y2) to (65530, 65528), then
                // adds two more arcs, the first starting at 0d, before Close.
                path.MoveTo((ushort)65532, (ushort)65528);
                path.ArcTo((ushort)65510, (ushort)65501, (ushort)65522, (ushort)65520);
                path.QuadraticBezierTo(x2, (ushort)65531, x1, y1);
                path.QuadraticBezierTo((ushort)65530, y2, (ushort)65530, (ushort)65528);
                path.ArcTo((ushort)65510, (ushort)65501, 0d, (ushort)65520);
                path.ArcTo((ushort)65510, (ushort)65501, (ushort)65520, (ushort)65520);
                path.Close();
                props._paths.Add(ref path);
            }
        }
    }
}
