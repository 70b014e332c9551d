/*
 * Builds the outlines of preset shapes into a ShapeProperties. Each builder adds formula guides to
 * the shared guide storage, records the returned offsets in _shapeGuides, adds connection sites,
 * sets the text rectangle and appends one or more Geometry paths. The offset that guideStorage.Add
 * returns is then used as a coordinate, so a guide must be added before any site, rectangle or
 * path that names it. A path either sets a _width/_height grid and draws in those units, or leaves
 * the grid unset and draws with guide offsets and fixed ushort values. Builders with several paths
 * stack them as layers, each from a fresh Geometry.DefaultPreset, and set stroke, fill and
 * extrusion per layer.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
    {
        /// <summary>
        /// Builds a lens-like outline on a 6-by-6 grid in three layers: fill only, one extra
        /// stroked arc, then the outline as a stroke. It has one guide, five connection sites and a
        /// text rectangle whose bottom edge is that guide.
        /// </summary>
        private static void BuildTwoArcLensGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // The 5 and 6 factors match the path's LineTo(6, 5). On the 6-unit grid that is 5, the
            // value where the straight edge ends, and the text rectangle reuses it as its bottom
            // edge.
            ushort guide0 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, 5.0, 6.0));
            // Add returns an offset into guideStorage. Appending it to _shapeGuides registers the
            // guide with this shape, and the same offset is also passed straight into the text
            // rectangle.
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            // The first two sites share their first two arguments and differ only in the third
            // (65500 here, 65531 in the next).
            connectionSites.Add(new ConnectionSite(65526, 65527, 65500));

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            // Three edges are fixed values and the last is guide0, so the rectangle's bottom
            // follows the guide as the shape resizes.
            shapeProperties._textRect = new AdjRect(65532, 65500, 65530, guide0);
            // First layer: a closed outline that starts at (0, 1), arcs, runs straight to (6, 5)
            // and arcs back. Stroke and extrusion are off, so this layer only contributes fill.
            Geometry path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            path.MoveTo(0.0, 1.0);
            path.ArcTo(3.0, 1.0, 65522, 65522);
            path.LineTo(6.0, 5.0);
            path.ArcTo(3.0, 1.0, 0.0, 65522);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            // Starting over from DefaultPreset keeps the first layer's commands and flags out of
            // this layer.
            path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            // Second layer: repeats the second ArcTo of the first layer, starting at (6, 1). It is
            // left open and unfilled, so only that arc is stroked.
            path.MoveTo(6.0, 1.0);
            path.ArcTo(3.0, 1.0, 0.0, 65522);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            // Third layer: the same outline as the first layer, with fill off and stroke left at
            // the preset default. It is added after the fill and detail layers.
            path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            path.MoveTo(0.0, 1.0);
            path.ArcTo(3.0, 1.0, 65522, 65522);
            path.LineTo(6.0, 5.0);
            path.ArcTo(3.0, 1.0, 0.0, 65522);
            path.Close();

            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds the same three-layer pattern as the lens builder, turned so the straight edges
        /// run along (1, 0)–(5, 0) and (1, 6). The text rectangle and one connection site take
        /// their position from a single guide.
        /// </summary>
        private static void BuildArcCornerGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // With factors 2 and 3, this guide gives two thirds of its input. On the path's 6-unit
            // grid that is 4, which the text rectangle uses as its third edge.
            ushort guide0 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, 2.0, 3.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            // This site and the next share 0.0 and 65528 and differ only in their middle argument,
            // guide0 versus 65530.
            connectionSites.Add(new ConnectionSite(0.0, guide0, 65528));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65506, 65531, guide0, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            // Outline: across the top from (1, 0) to (5, 0), an arc, a straight edge to (1, 6),
            // then a second arc that Close joins back to the start.
            path.MoveTo(1.0, 0.0);
            path.LineTo(5.0, 0.0);
            path.ArcTo(1.0, 3.0, 65526, 65522);
            path.LineTo(1.0, 6.0);
            path.ArcTo(1.0, 3.0, 65520, 65522);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            // Second layer: the second arc alone, started from (5, 6) instead of (1, 6), left open
            // and unfilled so it draws as a separate stroke.
            path.MoveTo(5.0, 6.0);
            path.ArcTo(1.0, 3.0, 65520, 65522);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            // Third layer: the full outline again, unfilled, so it provides the border stroke.
            path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            path.MoveTo(1.0, 0.0);
            path.LineTo(5.0, 0.0);
            path.ArcTo(1.0, 3.0, 65526, 65522);
            path.LineTo(1.0, 6.0);
            path.ArcTo(1.0, 3.0, 65520, 65522);
            path.Close();

            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a single path with no fixed grid: coordinates are guide offsets and fixed values
        /// used directly. It adds seven guides; four of them bound an inner text rectangle, and one
        /// sets the sweep of the last arc.
        /// </summary>
        private static void BuildQuarterArcFrameGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // idx and idy apply cos and sin to two different fixed inputs with the same second
            // argument. The results are the insets that the il, ir, it and ib guides apply.
            ushort guide0 = guideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, 65510, 2700000));
            guideOffsets.Add(guide0);

            ushort guide1 = guideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, 65501, 2700000));
            guideOffsets.Add(guide1);

            // il and ir put guide0 in opposite operand positions around the same base 65527; it
            // and ib do the same with guide1 around 65528. This gives two symmetric pairs, and the
            // text rectangle uses them as its four edges.
            ushort guide2 = guideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0.0, guide0));
            guideOffsets.Add(guide2);

            ushort guide3 = guideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, guide0, 0.0));
            guideOffsets.Add(guide3);

            ushort guide4 = guideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0.0, guide1));
            guideOffsets.Add(guide4);

            ushort guide5 = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, guide1, 0.0));
            guideOffsets.Add(guide5);

            // ang1 is the MidValue of two fixed inputs. It is used only as the last argument of
            // the fourth ArcTo.
            ushort guide6 = guideStorage.Add(new ShapeGuide("ang1", ShapeGuide.Formula.MidValue, 65534, 65533));
            guideOffsets.Add(guide6);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(guide2, guide4, guide3, guide5);
            Geometry path = Geometry.DefaultPreset;

            // Three arcs with identical size arguments each pass 65520 as their last value. The
            // fourth ends on ang1, and then two straight lines at x = 65530 run to ib and to 65529
            // before Close returns to the start.
            path.MoveTo(65527, 65529);
            path.ArcTo(65510, 65501, 65520, 65520);
            path.ArcTo(65510, 65501, 65522, 65520);
            path.ArcTo(65510, 65501, 65526, 65520);
            path.ArcTo(65510, 65501, 0.0, guide6);
            path.LineTo(65530, guide5);
            path.LineTo(65530, 65529);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer four-point outline on a 5-by-5 grid. It has no guides, so nothing is
        /// appended to _shapeGuides.
        /// </summary>
        private static void BuildSquareGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            // The first site's third argument is 65495, where most builders here use 65531.
            connectionSites.Add(new ConnectionSite(65526, 65527, 65495));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            // The top edge 65498 is the same value the pentagon builder uses.
            shapeProperties._textRect = new AdjRect(65532, 65498, 65530, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 5; path._height = 5;

            // Starts at (0, 1) and goes straight to (5, 0), so the left top corner is not at the
            // origin.
            path.MoveTo(0.0, 1.0);
            path.LineTo(5.0, 0.0);
            path.LineTo(5.0, 5.0);
            path.LineTo(0.0, 5.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer trapezoid on a 5-by-5 grid, wide at the top and narrow at the bottom.
        /// Two guides tie the text rectangle and one connection site to that slope.
        /// </summary>
        private static void BuildTrapezoidGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 4 and 5 give 4 on the 5-unit grid, which is the x of the LineTo(4, 5)
            // vertex. The text rectangle's right edge uses it, so text stays inside the narrowed
            // side.
            ushort guide0 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, 4.0, 5.0));
            guideOffsets.Add(guide0);

            // Factors 9 and 10 give 4.5 on this grid, which is the x midpoint of the edge from (5,
            // 0) to (4, 5). A connection site uses it.
            ushort guide1 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, 65534, 9.0, 10.0));
            guideOffsets.Add(guide1);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            // This site uses 65504 as its middle argument, where the square-edged builders use
            // 65532.
            connectionSites.Add(new ConnectionSite(65522, 65504, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, guide1, 65528));

            shapeProperties._textRect = new AdjRect(65507, 65531, guide0, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 5; path._height = 5;

            path.MoveTo(0.0, 0.0);
            path.LineTo(5.0, 0.0);
            path.LineTo(4.0, 5.0);
            path.LineTo(1.0, 5.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer downward triangle on a 2-by-2 grid, with one guide shared by a
        /// connection site and the text rectangle.
        /// </summary>
        private static void BuildTriangleGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 3 and 4 give 1.5 on the 2-unit grid, which is the x midpoint of the edge
            // from (2, 0) to (1, 2).
            ushort guide0 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, 3.0, 4.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65508, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, guide0, 65528));

            // Left edge 65508 and right edge guide0 narrow the text area toward the slanted sides.
            // The bottom edge is 65528.
            shapeProperties._textRect = new AdjRect(65508, 65531, guide0, 65528);
            Geometry path = Geometry.DefaultPreset;
            path._width = 2; path._height = 2;

            path.MoveTo(0.0, 0.0);
            path.LineTo(2.0, 0.0);
            path.LineTo(1.0, 2.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a stack of three sheets on a 21600-unit grid. The guide ratios reproduce
        /// coordinates from the paths, and three layers supply fill, sheet edges and a silhouette.
        /// </summary>
        private static void BuildFoldedDocumentGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // The numerators over 21600 match the path: 3675 is the front sheet's top, 20782 its
            // bottom-left start, 9298 its curve control x and 18595 its right edge. 12286 is used
            // only by a connection site.
            ushort guide0 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, 3675.0, 21600.0));
            guideOffsets.Add(guide0);

            ushort guide1 = guideStorage.Add(new ShapeGuide("y8", ShapeGuide.Formula.MultiplyDivide, 65533, 20782.0, 21600.0));
            guideOffsets.Add(guide1);

            ushort guide2 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, 9298.0, 21600.0));
            guideOffsets.Add(guide2);

            ushort guide3 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, 65534, 12286.0, 21600.0));
            guideOffsets.Add(guide3);

            ushort guide4 = guideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.MultiplyDivide, 65534, 18595.0, 21600.0));
            guideOffsets.Add(guide4);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, guide3, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, guide2, guide1));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            // The text rectangle spans the front sheet: guide0 as top, guide4 (18595) as right and
            // guide1 (20782) as bottom.
            shapeProperties._textRect = new AdjRect(65532, guide0, guide4, guide1);
            Geometry path = Geometry.DefaultPreset;
            path._width = 21600; path._height = 21600;

            // Front sheet: from (0, 20782), a cubic with control points at x 9298 dipping to 23542
            // and rising to 18022 ends at (18595, 18022). Straight lines then run up to the top at
            // 3675 and back left.
            path.MoveTo(0.0, 20782.0);
            path.CubicBezierTo(9298.0, 23542.0, 9298.0, 18022.0, 18595.0, 18022.0);
            path.LineTo(18595.0, 3675.0);
            path.LineTo(0.0, 3675.0);
            path.Close();

            // The second and third subpaths are sheets further back, offset up and right. Each
            // ends with a short curve that meets the sheet in front of it, at x 18595 or x 20000.
            path.MoveTo(1532.0, 3675.0);
            path.LineTo(1532.0, 1815.0);
            path.LineTo(20000.0, 1815.0);
            path.LineTo(20000.0, 16252.0);
            path.CubicBezierTo(19298.0, 16252.0, 18595.0, 16352.0, 18595.0, 16352.0);
            path.LineTo(18595.0, 3675.0);
            path.Close();

            path.MoveTo(2972.0, 1815.0);
            path.LineTo(2972.0, 0.0);
            path.LineTo(21600.0, 0.0);
            path.LineTo(21600.0, 14392.0);
            path.CubicBezierTo(20800.0, 14392.0, 20000.0, 14467.0, 20000.0, 14467.0);
            path.LineTo(20000.0, 1815.0);
            path.Close();

            // Stroke and extrusion off: this layer supplies only fill for all three sheets.
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            // Second layer, unfilled. The front sheet is traced in the reverse direction. The two
            // rear sheets stop at their curve ends without Close, so the segment that would run
            // down the front sheet's edge is not stroked.
            path = Geometry.DefaultPreset;
            path._width = 21600; path._height = 21600;

            path.MoveTo(0.0, 3675.0);
            path.LineTo(18595.0, 3675.0);
            path.LineTo(18595.0, 18022.0);
            path.CubicBezierTo(9298.0, 18022.0, 9298.0, 23542.0, 0.0, 20782.0);
            path.Close();

            path.MoveTo(1532.0, 3675.0);
            path.LineTo(1532.0, 1815.0);
            path.LineTo(20000.0, 1815.0);
            path.LineTo(20000.0, 16252.0);
            path.CubicBezierTo(19298.0, 16252.0, 18595.0, 16352.0, 18595.0, 16352.0);

            path.MoveTo(2972.0, 1815.0);
            path.LineTo(2972.0, 0.0);
            path.LineTo(21600.0, 0.0);
            path.LineTo(21600.0, 14392.0);
            path.CubicBezierTo(20800.0, 14392.0, 20000.0, 14467.0, 20000.0, 14467.0);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            // Third layer: one closed trace of the outer silhouette of the whole stack. Both
            // stroke and fill are set off, and extrusion is left as DefaultPreset has it.
            path = Geometry.DefaultPreset;
            path._width = 21600; path._height = 21600;

            path.MoveTo(0.0, 20782.0);
            path.CubicBezierTo(9298.0, 23542.0, 9298.0, 18022.0, 18595.0, 18022.0);
            path.LineTo(18595.0, 16352.0);
            path.CubicBezierTo(18595.0, 16352.0, 19298.0, 16252.0, 20000.0, 16252.0);
            path.LineTo(20000.0, 14467.0);
            path.CubicBezierTo(20000.0, 14467.0, 20800.0, 14392.0, 21600.0, 14392.0);
            path.LineTo(21600.0, 0.0);
            path.LineTo(2972.0, 0.0);
            path.LineTo(2972.0, 1815.0);
            path.LineTo(1532.0, 1815.0);
            path.LineTo(1532.0, 3675.0);
            path.LineTo(0.0, 3675.0);
            path.Close();

            path._stroke = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds the same 2-by-2 triangle as the triangle builder, plus a short line on its own
        /// grid. The same four connection sites are listed in reverse order, so site indices run
        /// the other way from the sibling builders.
        /// </summary>
        private static void BuildSmallTriangleOutlineGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 3 and 4 give 1.5 on the 2-unit grid, the midpoint x of the slanted right
            // edge, as in the triangle builder.
            ushort guide0 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, 65534, 3.0, 4.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(0.0, guide0, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(65522, 65508, 65528));

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            shapeProperties._textRect = new AdjRect(65508, 65531, guide0, 65528);
            Geometry path = Geometry.DefaultPreset;
            path._width = 2; path._height = 2;

            // Fill-only layer: stroke and extrusion off.
            path.MoveTo(0.0, 0.0);
            path.LineTo(2.0, 0.0);
            path.LineTo(1.0, 2.0);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            // This layer uses a 5-by-5 grid, so its segment from (2, 4) to (3, 4) is scaled on its
            // own, independent of the triangle's 2-unit grid.
            path = Geometry.DefaultPreset;
            path._width = 5; path._height = 5;

            path.MoveTo(2.0, 4.0);
            path.LineTo(3.0, 4.0);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 2; path._height = 2;

            path.MoveTo(0.0, 0.0);
            path.LineTo(2.0, 0.0);
            path.LineTo(1.0, 2.0);
            path.Close();

            // The outline layer sets extrusion to true explicitly, while the other two layers set
            // it to false.
            path._3dExtrusion = true;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer pentagon on a 10-by-10 grid with straight sides down to y = 8 and a
        /// point at (5, 10).
        /// </summary>
        private static void BuildShieldGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 4 and 5 give 8 on the 10-unit grid, where the sides stop and start to
            // converge. Using it as the text bottom keeps text above the point.
            ushort guide0 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, 4.0, 5.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65532, 65531, 65530, guide0);
            Geometry path = Geometry.DefaultPreset;
            path._width = 10; path._height = 10;

            path.MoveTo(0.0, 0.0);
            path.LineTo(10.0, 0.0);
            path.LineTo(10.0, 8.0);
            path.LineTo(5.0, 10.0);
            path.LineTo(0.0, 8.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a single filled-and-stroked outline with the same construction as the arc-corner
        /// builder's outline. Here the top line reaches (6, 0), and there are no separate fill or
        /// stroke layers.
        /// </summary>
        private static void BuildChordArcGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            ushort guide0 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, 5.0, 6.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, guide0, 65528));

            shapeProperties._textRect = new AdjRect(65506, 65531, guide0, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 6; path._height = 6;

            path.MoveTo(1.0, 0.0);
            path.LineTo(6.0, 0.0);
            // A negative literal is passed directly as the last argument, where the second arc
            // passes the fixed value 65522.
            path.ArcTo(1.0, 3.0, 65526, -10800000);
            path.LineTo(1.0, 6.0);
            path.ArcTo(1.0, 3.0, 65520, 65522);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds three layers from six guides, without a grid: a filled closed loop of four arcs,
        /// two straight strokes, and the loop again as an outline. It has eight connection sites.
        /// </summary>
        private static void BuildDecoratedArcGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // These guides are built the same way as in the quarter-arc frame builder: cos/sin
            // insets, then symmetric pairs around 65527 and 65528.
            ushort guide0 = guideStorage.Add(new ShapeGuide("idx", ShapeGuide.Formula.cos, 65510, 2700000));
            guideOffsets.Add(guide0);

            ushort guide1 = guideStorage.Add(new ShapeGuide("idy", ShapeGuide.Formula.sin, 65501, 2700000));
            guideOffsets.Add(guide1);

            ushort guide2 = guideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, 65527, 0.0, guide0));
            guideOffsets.Add(guide2);

            ushort guide3 = guideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, 65527, guide0, 0.0));
            guideOffsets.Add(guide3);

            ushort guide4 = guideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, 65528, 0.0, guide1));
            guideOffsets.Add(guide4);

            ushort guide5 = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, 65528, guide1, 0.0));
            guideOffsets.Add(guide5);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            // Alternating with the four plain sites, four sites sit at the inner corners formed by
            // il/ir and it/ib. They go (il, it), (il, ib), (ir, ib), (ir, it) around the loop.
            connectionSites.Add(new ConnectionSite(65526, guide2, guide4));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, guide2, guide5));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(65520, guide3, guide5));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            connectionSites.Add(new ConnectionSite(65526, guide3, guide4));

            shapeProperties._textRect = new AdjRect(guide2, guide4, guide3, guide5);
            Geometry path = Geometry.DefaultPreset;

            // Four arcs with identical arguments apart from their third value, each ending on
            // 65520, then Close back to (65532, 65528).
            path.MoveTo(65532, 65528);
            path.ArcTo(65510, 65501, 65522, 65520);
            path.ArcTo(65510, 65501, 65526, 65520);
            path.ArcTo(65510, 65501, 0.0, 65520);
            path.ArcTo(65510, 65501, 65520, 65520);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            path = Geometry.DefaultPreset;

            // Two open segments: one holds x at 65527 from 65531 to 65529, and the other holds y
            // at 65528 from 65532 to 65530. They reuse the loop's start value and the side sites'
            // coordinates.
            path.MoveTo(65527, 65531);
            path.LineTo(65527, 65529);

            path.MoveTo(65532, 65528);
            path.LineTo(65530, 65528);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            // Outline layer: the same four arcs, unfilled, with default stroke.
            path = Geometry.DefaultPreset;

            path.MoveTo(65532, 65528);
            path.ArcTo(65510, 65501, 65522, 65520);
            path.ArcTo(65510, 65501, 65526, 65520);
            path.ArcTo(65510, 65501, 0.0, 65520);
            path.ArcTo(65510, 65501, 65520, 65520);
            path.Close();

            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds three layers: a filled unit square, two vertical strokes on an 8-by-8 grid, and
        /// the unit square outlined.
        /// </summary>
        private static void BuildGridSquareGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 7 and 8 give 7 on the 8-unit grid, which is the x of the second vertical
            // line. Using it as the text rectangle's right edge keeps text between the two lines
            // together with left edge 65505.
            ushort guide0 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, 7.0, 8.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65505, 65531, guide0, 65529);
            Geometry path = Geometry.DefaultPreset;
            // A 1-by-1 grid, so the square's corners are exactly the grid extents.
            path._width = 1; path._height = 1;

            path.MoveTo(0.0, 0.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(0.0, 1.0);
            path.Close();
            path._stroke = false;
            path._3dExtrusion = false;

            shapeProperties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            // The second layer's own 8-unit grid places its lines at one eighth and seven eighths
            // of the width.
            path._width = 8; path._height = 8;

            path.MoveTo(1.0, 0.0);
            path.LineTo(1.0, 8.0);
            path.MoveTo(7.0, 0.0);
            path.LineTo(7.0, 8.0);

            path._3dExtrusion = false;
            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);

            path = Geometry.DefaultPreset;
            path._width = 1; path._height = 1;

            path.MoveTo(0.0, 0.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(0.0, 1.0);
            path.Close();

            path._fillMode = GeometryFillMode.None;

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer hexagon on a 10-by-10 grid with pointed left and right vertices at y
        /// = 5.
        /// </summary>
        private static void BuildHexagonGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 4 and 5 give 8 on the 10-unit grid, the x of the upper and lower right
            // vertices. The text rectangle's right edge uses it, and its left edge is 65507.
            ushort guide0 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, 4.0, 5.0));
            guideOffsets.Add(guide0);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65507, 65531, guide0, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 10; path._height = 10;

            path.MoveTo(0.0, 5.0);
            path.LineTo(2.0, 0.0);
            path.LineTo(8.0, 0.0);
            path.LineTo(10.0, 5.0);
            path.LineTo(8.0, 10.0);
            path.LineTo(2.0, 10.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a plain one-layer unit square with no guides. The text rectangle and the four
        /// connection sites use fixed values only.
        /// </summary>
        private static void BuildFilledSquareGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 1; path._height = 1;

            path.MoveTo(0.0, 0.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(1.0, 1.0);
            path.LineTo(0.0, 1.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer outline on a 5-by-5 grid: a square with its top-left corner cut by
        /// the edge from (0, 1) to (1, 0).
        /// </summary>
        private static void BuildPentagonGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65532, 65498, 65530, 65529);
            Geometry path = Geometry.DefaultPreset;
            path._width = 5; path._height = 5;

            path.MoveTo(0.0, 1.0);
            path.LineTo(1.0, 0.0);
            path.LineTo(5.0, 0.0);
            path.LineTo(5.0, 5.0);
            path.LineTo(0.0, 5.0);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a one-layer banner on a 20-by-20 grid whose top and bottom edges are pairs of
        /// arcs. Two guides set a connection site and the text rectangle's bottom.
        /// </summary>
        private static void BuildRibbonGeometry(ShapeProperties shapeProperties)
        {
            ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
            ref DynamicArray<ushort> guideOffsets = ref shapeProperties._shapeGuides;

            // Factors 9 and 10 give 18 on the 20-unit grid, the y of LineTo(20, 18). The third
            // connection site uses it as its last argument.
            ushort guide0 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, 9.0, 10.0));
            guideOffsets.Add(guide0);

            // Factors 4 and 5 give 16 on the 20-unit grid, used as the text rectangle's bottom
            // edge.
            ushort guide1 = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, 65533, 4.0, 5.0));
            guideOffsets.Add(guide1);

            ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

            connectionSites.Add(new ConnectionSite(65526, 65527, 65495));

            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));

            connectionSites.Add(new ConnectionSite(65520, 65527, guide0));

            connectionSites.Add(new ConnectionSite(0.0, 65530, 65528));

            shapeProperties._textRect = new AdjRect(65532, 65498, 65530, guide1);
            Geometry path = Geometry.DefaultPreset;
            path._width = 20; path._height = 20;

            // Each pair of arcs passes the negative literal and then 65522 as its last argument,
            // once after the start at (0, 2) and again after the line to (20, 18), before Close.
            path.MoveTo(0.0, 2.0);
            path.ArcTo(5.0, 2.0, 65522, -10800000);
            path.ArcTo(5.0, 2.0, 65522, 65522);
            path.LineTo(20.0, 18.0);
            path.ArcTo(5.0, 2.0, 0.0, -10800000);
            path.ArcTo(5.0, 2.0, 0.0, 65522);
            path.Close();

            shapeProperties._paths.Add(ref path);
        }
    }
}
