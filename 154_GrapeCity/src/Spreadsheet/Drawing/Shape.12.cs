/*
 * Fills a ShapeProperties with preset geometry. Each static method adds default adjust values and
 * derived guides to the shape's guide storage, keeps the returned ushort indices in _adjustValues
 * and _shapeGuides, and then builds drag handles, connection sites, a text rectangle and two paths
 * that point back to those indices. A guide has to be stored before anything uses its index, so
 * the order of steps inside each method matters. Five methods build a filled rectangle plus an
 * unfilled polyline through two, three or four adjust-driven points. The other two build a rounded
 * outline from arcs sized by one pinned adjust value. Every method only appends and never clears,
 * so calling one twice on the same shape adds a second full set.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing;

public partial class Shape: DrawingObject,
IThreeDFormat, IShapeAdjustHandles, IShape, IGroupShapes, IShapeConnectionSites, IControlFormat, IShapeAppearance
{
    /// <summary>
    /// Sets up two adjust pairs, (adj1, adj2) and (adj3, adj4), and turns each pair into a point
    /// (x2/y2 and x1/y1). Each point gets a free XY handle, and the unfilled second path draws a
    /// single segment between the two points. The first path is a closed, stroked rectangle on
    /// fixed guide indices.
    /// </summary>
    private static void BuildFourAdjustPaths(ShapeProperties _shape)
    {
        // Taken by ref so each Add works on the shape's own field rather than on a local copy of
        // it.
        ref var _adjustValues = ref _shape._adjustValues;
        // The storage returns the new guide's index, and every later guide, handle and path refers
        // to it by that index, so keep each Add before the first use of its result.
        ushort _adj1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj1);
        ushort _adj2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj2);
        ushort _adj3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj3", ShapeGuide.Formula.val, 112500));
        _adjustValues.Add(_adj3);
        ushort _adj4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj4", ShapeGuide.Formula.val, -38333));
        _adjustValues.Add(_adj4);
        // Each point coordinate is a multiply-divide guide whose operands are a fixed guide index
        // (65533 for y, 65534 for x), one adjust index and SHAPE_GUIDE_ADJUSTMENT. Odd adjusts
        // drive y and even adjusts drive x.
        ref var _shapeGuides2 = ref _shape._shapeGuides;
        ushort _y1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj1, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y1);
        ushort _x1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj2, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        ushort _y2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj3, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y2);
        ushort _x2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj4, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);

        // The x-axis adjust is passed first and the y-axis adjust second (adj2 then adj1), with
        // the handle placed at (x1, y1). Because that point is computed from the same two adjusts,
        // the handle follows the value it edits.
        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj2, -2147483647, CALLOUT_LOCATION_LIMIT, _adj1, -2147483647, CALLOUT_LOCATION_LIMIT, _x1, _y1));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj4, -2147483647, CALLOUT_LOCATION_LIMIT, _adj3, -2147483647, CALLOUT_LOCATION_LIMIT, _x2, _y2));

        // The sites are built only from constants and fixed guide indices, never from
        // adjust-driven guides, so they stay in place when the handles move.
        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_3);

        // Uses the same four fixed indices as the corners of the rectangle drawn by the first
        // path, so text sits inside that rectangle.
        _shape._textRect = new AdjRect(65532, 65531, 65530, 65529);

        // Traces (65532,65531), (65530,65531), (65530,65529), (65532,65529) and then closes back
        // to the start.
        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65529);
        _path0.LineTo((ushort)65532, (ushort)65529);
        _path0.Close();
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        // Drawn as an open line that is never closed. With its fill turned off below, only the
        // stroke between the adjust points shows.
        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, _y1);
        _path1.LineTo(_x2, _y2);
        _path1._3dExtrusion = false;
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// Same layout as the four-adjust build with a third adjust pair (adj5, adj6) added. That pair
    /// gives a third point (x3, y3) with its own handle, so the unfilled path becomes a two-segment
    /// polyline.
    /// </summary>
    private static void BuildSixAdjustPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        ushort _adj1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj1);
        ushort _adj2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj2);
        ushort _adj3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj3);
        ushort _adj4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667));
        _adjustValues.Add(_adj4);
        // The third pair has its own defaults (112500 and -46667), while adj3 and adj4 here
        // default to 18750 and -16667 instead of the four-adjust values.
        ushort _adj5 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj5", ShapeGuide.Formula.val, 112500));
        _adjustValues.Add(_adj5);
        ushort _adj6 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj6", ShapeGuide.Formula.val, -46667));
        _adjustValues.Add(_adj6);
        ref var _shapeGuides2 = ref _shape._shapeGuides;
        ushort _y1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj1, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y1);
        ushort _x1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj2, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        ushort _y2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj3, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y2);
        ushort _x2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj4, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);
        // The third point follows the same rule as the first two: y from the odd adjust with fixed
        // index 65533, x from the even adjust with fixed index 65534.
        ushort _y3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj5, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y3);
        ushort _x3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj6, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x3);

        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj2, -2147483647, CALLOUT_LOCATION_LIMIT, _adj1, -2147483647, CALLOUT_LOCATION_LIMIT, _x1, _y1));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj4, -2147483647, CALLOUT_LOCATION_LIMIT, _adj3, -2147483647, CALLOUT_LOCATION_LIMIT, _x2, _y2));
        // The third handle edits adj6 along x and adj5 along y and sits at the point those two
        // adjusts produce.
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj6, -2147483647, CALLOUT_LOCATION_LIMIT, _adj5, -2147483647, CALLOUT_LOCATION_LIMIT, _x3, _y3));

        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_3);

        _shape._textRect = new AdjRect(65532, 65531, 65530, 65529);

        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65529);
        _path0.LineTo((ushort)65532, (ushort)65529);
        _path0.Close();
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        // The polyline visits the points in adjust order, (x1,y1) to (x2,y2) to (x3,y3), so adding
        // a pair means adding one LineTo at the end.
        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, _y1);
        _path1.LineTo(_x2, _y2);
        _path1.LineTo(_x3, _y3);

        _path1._3dExtrusion = false;
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// Extends the pattern to four adjust pairs. The result is four handles and a three-segment
    /// open polyline over the usual closed rectangle.
    /// </summary>
    private static void BuildEightAdjustPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        ushort _adj1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj1);
        ushort _adj2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj2);
        ushort _adj3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj3);
        ushort _adj4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667));
        _adjustValues.Add(_adj4);
        // The later pairs default to (100000, -16667) and (112963, -8333). The first two pairs use
        // the same defaults as the six-adjust build.
        ushort _adj5 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj5", ShapeGuide.Formula.val, 100000));
        _adjustValues.Add(_adj5);
        ushort _adj6 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj6", ShapeGuide.Formula.val, -16667));
        _adjustValues.Add(_adj6);
        ushort _adj7 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj7", ShapeGuide.Formula.val, 112963));
        _adjustValues.Add(_adj7);
        ushort _adj8 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj8", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj8);
        ref var _shapeGuides2 = ref _shape._shapeGuides;
        ushort _y1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj1, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y1);
        ushort _x1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj2, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        ushort _y2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj3, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y2);
        ushort _x2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj4, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);
        ushort _y3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj5, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y3);
        ushort _x3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj6, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x3);
        // The fourth point uses adj7 for y and adj8 for x, keeping the odd-y, even-x pairing.
        ushort _y4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj7, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y4);
        ushort _x4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj8, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x4);

        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj2, -2147483647, CALLOUT_LOCATION_LIMIT, _adj1, -2147483647, CALLOUT_LOCATION_LIMIT, _x1, _y1));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj4, -2147483647, CALLOUT_LOCATION_LIMIT, _adj3, -2147483647, CALLOUT_LOCATION_LIMIT, _x2, _y2));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj6, -2147483647, CALLOUT_LOCATION_LIMIT, _adj5, -2147483647, CALLOUT_LOCATION_LIMIT, _x3, _y3));
        // Each handle range runs from -2147483647 up to CALLOUT_LOCATION_LIMIT on both axes, the
        // same bounds as the other handles.
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj8, -2147483647, CALLOUT_LOCATION_LIMIT, _adj7, -2147483647, CALLOUT_LOCATION_LIMIT, _x4, _y4));

        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_3);

        _shape._textRect = new AdjRect(65532, 65531, 65530, 65529);

        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65529);
        _path0.LineTo((ushort)65532, (ushort)65529);
        _path0.Close();
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, _y1);
        _path1.LineTo(_x2, _y2);
        _path1.LineTo(_x3, _y3);
        // The segment to the fourth point is the last one. The path stays open, and its fill is
        // switched off just below.
        _path1.LineTo(_x4, _y4);

        _path1._3dExtrusion = false;
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// Builds a rounded outline whose corner arcs all have radius x1, derived from one adjust
    /// value. The first path is a closed, filled shape with no stroke. The second path repeats the
    /// same outline with no fill, breaking it with a MoveTo, so the visible stroke leaves out one
    /// stretch of the border.
    /// </summary>
    private static void BuildSingleAdjustArcPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        ushort _adj = _shape._shapeGuideStorage.Add(
            new ShapeGuide("adj", ShapeGuide.Formula.val, 8333d));
        _adjustValues.Add(_adj);

        ref var _shapeGuides2 = ref _shape._shapeGuides;
        // pin keeps adj between 0 and 25000 before anything else uses it. The default 8333 passes
        // through unchanged, 30000 would become 25000, and a negative value would become 0.
        ushort _a = _shape._shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, _adj, 25000d));
        _shapeGuides2.Add(_a);
        // x1 is the multiply-divide of fixed guide 65517, the pinned a and SHAPE_GUIDE_ADJUSTMENT.
        // It is the arc radius passed to every ArcTo below.
        ushort _x1 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, _a, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        // x2 uses the same operands as x1 but divides by BLOCK_ARC_SIZE_ADJUSTMENT, so it scales
        // differently from x1 even though both come from a.
        ushort _x2 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, _a, BLOCK_ARC_SIZE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);
        // Guides x3 and x4 are fixed guide 65530 plus 0 minus x2 and minus x1. They mirror x2 and
        // x1 from that reference.
        ushort _x3 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, _x2));
        _shapeGuides2.Add(_x3);
        ushort _x4 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, _x1));
        _shapeGuides2.Add(_x4);
        // y2 and y4 subtract x1 from fixed guides 65528 and 65529, while y3 adds x1 to 65528. This
        // places points x1 above and below the 65528 reference.
        ushort _y2 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, _x1));
        _shapeGuides2.Add(_y2);
        ushort _y3 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, (ushort)65528, _x1, 0d));
        _shapeGuides2.Add(_y3);
        ushort _y4 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, _x1));
        _shapeGuides2.Add(_y4);
        // it is x1 times 29289 over SHAPE_GUIDE_ADJUSTMENT, a fraction of the radius that sets the
        // text inset.
        ushort _it = _shape._shapeGuideStorage.Add(
            new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, _x1, 29289d, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_it);
        // il is x1 + it - 0. Then ir and ib subtract il and it from fixed guides 65530 and 65529,
        // giving a text box inset from the edges.
        ushort _il = _shape._shapeGuideStorage.Add(
            new ShapeGuide("il", ShapeGuide.Formula.AddSubtract, _x1, _it, 0d));
        _shapeGuides2.Add(_il);
        ushort _ir = _shape._shapeGuideStorage.Add(
            new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, _il));
        _shapeGuides2.Add(_ir);
        ushort _ib = _shape._shapeGuideStorage.Add(
            new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, _it));
        _shapeGuides2.Add(_ib);

        ref var _adjustHandles = ref _shape._adjustHandles;
        // This handle uses the single-value overload with bounds 0 to 25000, matching the pin
        // bounds on a, so its range agrees with the values a will actually accept.
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj, 0d, 25000d, (ushort)65532, _x1, false));

        ref var _connectionSites = ref _shape._connectionSites;
        // These are the same four site definitions as in the rectangle builds but added in reverse
        // order, so site indices 0 to 3 refer to different sites here.
        ConnectionSite _cnt_site_0 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_3);

        // Unlike the rectangle builds, the text box here is made from derived guides, so it
        // shrinks or grows as the adjust value changes the radius.
        _shape._textRect = new AdjRect(_il, _it, _ir, _ib);

        // Every ArcTo uses x1 for both radii, so all corners share one circular radius. The two
        // numbers after it are the arc's start and sweep as given to ArcTo.
        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo(_x2, (ushort)65529);
        _path0.ArcTo(_x1, _x1, (ushort)65520, (ushort)65520);
        _path0.LineTo(_x1, _y3);
        _path0.ArcTo(_x1, _x1, 0d, -5400000);
        _path0.ArcTo(_x1, _x1, (ushort)65520, -5400000);
        _path0.LineTo(_x1, _x1);
        _path0.ArcTo(_x1, _x1, (ushort)65522, (ushort)65520);
        _path0.LineTo(_x3, (ushort)65531);
        _path0.ArcTo(_x1, _x1, (ushort)65526, (ushort)65520);
        _path0.LineTo(_x4, _y2);
        _path0.ArcTo(_x1, _x1, (ushort)65522, -5400000);
        _path0.ArcTo(_x1, _x1, (ushort)65526, -5400000);
        _path0.LineTo(_x4, _y4);
        _path0.ArcTo(_x1, _x1, 0d, (ushort)65520);
        _path0.Close();
        // Stroke is off so this path only fills. The outline stroke comes from the second path.
        _path0._stroke = false;
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        // Repeats the first path's commands step for step so fill and stroke line up exactly.
        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x2, (ushort)65529);
        _path1.ArcTo(_x1, _x1, (ushort)65520, (ushort)65520);
        _path1.LineTo(_x1, _y3);
        _path1.ArcTo(_x1, _x1, 0d, -5400000);
        _path1.ArcTo(_x1, _x1, (ushort)65520, -5400000);
        _path1.LineTo(_x1, _x1);
        _path1.ArcTo(_x1, _x1, (ushort)65522, (ushort)65520);
        // MoveTo replaces the first path's LineTo here, starting a new subpath, so no stroke is
        // drawn between (x1,x1) and (x3,65531).
        _path1.MoveTo(_x3, (ushort)65531);
        _path1.ArcTo(_x1, _x1, (ushort)65526, (ushort)65520);
        _path1.LineTo(_x4, _y2);
        _path1.ArcTo(_x1, _x1, (ushort)65522, -5400000);
        _path1.ArcTo(_x1, _x1, (ushort)65526, -5400000);
        _path1.LineTo(_x4, _y4);
        _path1.ArcTo(_x1, _x1, 0d, (ushort)65520);
        // Fill is off so this path only strokes on top of the first path's fill.
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// A variant of the arc outline that uses one quarter-round corner pattern at four corners.
    /// Here the first path is marked for 3D extrusion, and the adjust value is pinned against
    /// BLOCK_ARC_SIZE_ADJUSTMENT instead of 25000.
    /// </summary>
    private static void BuildSingleAdjustExtrudedArcPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        // The default is 16667, which is larger than the 8333 used by the plain arc build.
        ushort _adj = _shape._shapeGuideStorage.Add(
            new ShapeGuide("adj", ShapeGuide.Formula.val, 16667d));
        _adjustValues.Add(_adj);

        ref var _shapeGuides2 = ref _shape._shapeGuides;
        // The upper bound here is BLOCK_ARC_SIZE_ADJUSTMENT, and the handle below uses the same
        // bound, so both clamp to one limit.
        ushort _a = _shape._shapeGuideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, _adj, BLOCK_ARC_SIZE_ADJUSTMENT));
        _shapeGuides2.Add(_a);
        ushort _x1 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, _a, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        // x2 and y2 are x1 subtracted from fixed guides 65530 and 65529, so the far corners sit
        // one radius inside those references.
        ushort _x2 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, _x1));
        _shapeGuides2.Add(_x2);
        ushort _y2 = _shape._shapeGuideStorage.Add(
            new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, _x1));
        _shapeGuides2.Add(_y2);
        // In this variant il is x1 times 29289 over SHAPE_GUIDE_ADJUSTMENT directly, and one value
        // serves as both the left and top inset of the text box.
        ushort _il = _shape._shapeGuideStorage.Add(
            new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, _x1, 29289d, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_il);
        ushort _ir = _shape._shapeGuideStorage.Add(
            new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, _il));
        _shapeGuides2.Add(_ir);
        ushort _ib = _shape._shapeGuideStorage.Add(
            new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, _il));
        _shapeGuides2.Add(_ib);

        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)65532, _x1, false));

        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_3);

        // The left and top both take il, while the right and bottom are ir and ib, so the text box
        // is inset the same amount on every side.
        _shape._textRect = new AdjRect(_il, _il, _ir, _ib);

        // The path starts at (65532, x1), goes around four arcs of radius x1 joined by straight
        // lines, and then closes.
        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, _x1);
        _path0.ArcTo(_x1, _x1, (ushort)65522, (ushort)65520);
        _path0.LineTo(_x2, (ushort)65531);
        _path0.ArcTo(_x1, _x1, (ushort)65526, (ushort)65520);
        _path0.LineTo((ushort)65530, _y2);
        _path0.ArcTo(_x1, _x1, 0d, (ushort)65520);
        _path0.LineTo(_x1, (ushort)65529);
        _path0.ArcTo(_x1, _x1, (ushort)65520, (ushort)65520);
        _path0.Close();
        _path0._stroke = false;
        // This is the only path in the file marked for 3D extrusion. Every other path built here
        // sets the flag to false or leaves it unset.
        _path0._3dExtrusion = true;
        _shape._paths.Add(ref _path0);

        // The stroke outline is split into two open subpaths by the MoveTo below, so two of the
        // straight sides drawn by the first path get no stroke.
        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, (ushort)65529);
        _path1.ArcTo(_x1, _x1, (ushort)65520, (ushort)65520);
        _path1.LineTo((ushort)65532, _x1);
        _path1.ArcTo(_x1, _x1, (ushort)65522, (ushort)65520);
        _path1.MoveTo(_x2, (ushort)65531);
        _path1.ArcTo(_x1, _x1, (ushort)65526, (ushort)65520);
        _path1.LineTo((ushort)65530, _y2);
        _path1.ArcTo(_x1, _x1, 0d, (ushort)65520);
        // With no fill this path only adds stroke. It does not set the extrusion flag, which keeps
        // the DefaultPreset value.
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// Same guides, handles, sites and text box as the four-adjust build. The only difference is
    /// that the rectangle path turns its stroke off.
    /// </summary>
    private static void BuildFourAdjustStrokelessPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        ushort _adj1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj1);
        ushort _adj2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj2);
        ushort _adj3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj3", ShapeGuide.Formula.val, 112500));
        _adjustValues.Add(_adj3);
        ushort _adj4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj4", ShapeGuide.Formula.val, -38333));
        _adjustValues.Add(_adj4);
        ref var _shapeGuides2 = ref _shape._shapeGuides;
        ushort _y1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj1, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y1);
        ushort _x1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj2, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        ushort _y2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj3, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y2);
        ushort _x2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj4, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);

        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj2, -2147483647, CALLOUT_LOCATION_LIMIT, _adj1, -2147483647, CALLOUT_LOCATION_LIMIT, _x1, _y1));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj4, -2147483647, CALLOUT_LOCATION_LIMIT, _adj3, -2147483647, CALLOUT_LOCATION_LIMIT, _x2, _y2));

        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_3);

        _shape._textRect = new AdjRect(65532, 65531, 65530, 65529);

        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65529);
        _path0.LineTo((ushort)65532, (ushort)65529);
        _path0.Close();
        // Turning off the stroke here leaves the rectangle filled but without a border, while the
        // adjust-driven segment in the second path still draws.
        _path0._stroke = false;
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, _y1);
        _path1.LineTo(_x2, _y2);
        _path1._3dExtrusion = false;
        _path1._fillMode = GeometryFillMode.None;
        _shape._paths.Add(ref _path1);
    }

    /// <summary>
    /// Six-adjust counterpart of the strokeless build. It has the same three points and handles as
    /// the six-adjust build, with an unstroked rectangle.
    /// </summary>
    private static void BuildSixAdjustStrokelessPaths(ShapeProperties _shape)
    {
        ref var _adjustValues = ref _shape._adjustValues;
        ushort _adj1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj1);
        ushort _adj2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333));
        _adjustValues.Add(_adj2);
        ushort _adj3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750d));
        _adjustValues.Add(_adj3);
        ushort _adj4 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667));
        _adjustValues.Add(_adj4);
        ushort _adj5 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj5", ShapeGuide.Formula.val, 112500));
        _adjustValues.Add(_adj5);
        ushort _adj6 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("adj6", ShapeGuide.Formula.val, -46667));
        _adjustValues.Add(_adj6);
        ref var _shapeGuides2 = ref _shape._shapeGuides;
        ushort _y1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj1, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y1);
        ushort _x1 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj2, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x1);
        ushort _y2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj3, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y2);
        ushort _x2 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj4, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x2);
        ushort _y3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, _adj5, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_y3);
        ushort _x3 = _shape._shapeGuideStorage.Add(
                            new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, _adj6, SHAPE_GUIDE_ADJUSTMENT));
        _shapeGuides2.Add(_x3);

        ref var _adjustHandles = ref _shape._adjustHandles;
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj2, -2147483647, CALLOUT_LOCATION_LIMIT, _adj1, -2147483647, CALLOUT_LOCATION_LIMIT, _x1, _y1));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj4, -2147483647, CALLOUT_LOCATION_LIMIT, _adj3, -2147483647, CALLOUT_LOCATION_LIMIT, _x2, _y2));
        _adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, _adj6, -2147483647, CALLOUT_LOCATION_LIMIT, _adj5, -2147483647, CALLOUT_LOCATION_LIMIT, _x3, _y3));

        ref var _connectionSites = ref _shape._connectionSites;
        ConnectionSite _cnt_site_0 = new ConnectionSite(0d, (ushort)65530, (ushort)65528);
        _connectionSites.Add(_cnt_site_0);
        ConnectionSite _cnt_site_1 = new ConnectionSite((ushort)65520, (ushort)65527, (ushort)65529);
        _connectionSites.Add(_cnt_site_1);
        ConnectionSite _cnt_site_2 = new ConnectionSite((ushort)65522, (ushort)65532, (ushort)65528);
        _connectionSites.Add(_cnt_site_2);
        ConnectionSite _cnt_site_3 = new ConnectionSite((ushort)65526, (ushort)65527, (ushort)65531);
        _connectionSites.Add(_cnt_site_3);

        _shape._textRect = new AdjRect(65532, 65531, 65530, 65529);

        Geometry _path0 = Geometry.DefaultPreset;
        _path0.MoveTo((ushort)65532, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65531);
        _path0.LineTo((ushort)65530, (ushort)65529);
        _path0.LineTo((ushort)65532, (ushort)65529);
        _path0.Close();
        // This is the only line that differs from the six-adjust build: the rectangle loses its
        // border but keeps its fill.
        _path0._stroke = false;
        _path0._3dExtrusion = false;
        _shape._paths.Add(ref _path0);

        Geometry _path1 = Geometry.DefaultPreset;
        _path1.MoveTo(_x1, _y1);
        _path1.LineTo(_x2, _y2);
        _path1.LineTo(_x3, _y3);

        _path1._3dExtrusion = false;
        _path1._fillMode = GeometryFillMode.None;
        // The polyline is added after the rectangle, so in paths order it follows the filled
        // rectangle.
        _shape._paths.Add(ref _path1);
    }
}
