/*
 * Fills a ShapeProperties in place with preset geometry for seven shapes: three with two, three or
 * four draggable XY points, three NoStroke variants of those, and a rectangle with a triangle
 * marker that gets a darkened fill. Every method uses the same order: register adjust values in
 * the shared guide storage, then guides built from the returned indices, then handles, connection
 * sites, the text rectangle and finally the paths. Geometry is stored as ushort references into
 * that storage rather than as numbers, so a guide can only name adjust values or guides that were
 * added before it. Each method only appends to the property collections through ref locals and
 * clears nothing.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing;

public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
{
    /// <summary>
    /// Builds a filled rectangle, an open vertical segment and a single line between two draggable
    /// points, each point set by its own pair of adjust values.
    /// </summary>
    static void InitTwoHandleBracketShape(ShapeProperties shapeProperties)
    {
        // These are ref locals, so each Add below changes the collections held in shapeProperties
        // itself rather than a local copy of them.
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        // The order of adj.Add calls fixes the adjust value order, adj1 to adjN. The handles below
        // pair them up by that order: an even-numbered value moves a point along one axis and the
        // odd-numbered value before it moves it along the other.
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 112500.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -38333.0));
        adj.Add(a4);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // Each point gets two MultiplyDivide guides, x * y / z with z = SHAPE_GUIDE_ADJUSTMENT.
        // Guides named y* scale reference 65533 by an odd adjust value, and guides named x* scale
        // reference 65534 by the even one. For example, adj3 = 112500 is six times adj1 = 18750,
        // so y2 starts at six times y1.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // Each handle takes the adjust value for the x* guide first and the one for the y* guide
        // second, both clamped to ±CALLOUT_LOCATION_LIMIT. It is drawn at (x guide, y guide), so
        // it stays on the vertex that it moves. If the pairing or order changed, the handle would
        // drag a different coordinate from the one under it.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // Every method in this file adds these same four connection sites, so connectors attach
        // the same way whatever the point count.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        // The text rectangle has the same four references as the corners of the first path, so
        // text fills the filled rectangle.
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        // Path two is a vertical segment at x = g2 (the x1 guide) from 65531 to 65529. Its fill
        // mode is None, so the Close call adds no filled area and the path shows only as a stroke.
        path = Geometry.DefaultPreset;
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        // Path three is open, with no Close call, and runs from the first draggable point to the
        // second. So dragging either handle moves one end of the line.
        path = Geometry.DefaultPreset;
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Same layout as the two-point builder, but with six adjust values, three handles and a
    /// polyline through three points.
    /// </summary>
    static void InitThreeHandleShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        // With three points, adj1/adj2, adj3/adj4 and adj5/adj6 each form a y/x pair. Their
        // defaults differ from the two-point shape: adj4 is -16667 and the last pair is 112500 /
        // -46667.
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a4);
        var a5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 112500.0));
        adj.Add(a5);
        var a6 = guideStorage.Add(new ShapeGuide("adj6", ShapeGuide.Formula.val, -46667.0));
        adj.Add(a6);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // Guide pairs follow the same MultiplyDivide pattern as the two-point builder. y guides
        // use 65533 and odd adjust values, x guides use 65534 and even ones, and guide order
        // matches adjust order.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        var g5 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, a5, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g5);
        var g6 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, a6, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g6);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // Handle order matches point order: handle i moves adj(2i) and adj(2i-1) and sits at (x_i,
        // y_i).
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        // The third handle drives adj6 and adj5 and sits at (g6, g5), the last vertex of the
        // polyline below.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a6, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a5, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g6, g5));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // These sites and the text rectangle on the next line are identical to the two-point
        // version.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        // The vertical segment is again tied to g2, so it follows the first point's x and ignores
        // the later points.
        path = Geometry.DefaultPreset;
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        // The open polyline visits the three points in handle order. Reordering the LineTo calls
        // would change the drawn line but not the handles.
        path = Geometry.DefaultPreset;
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        // The added segment to (g6, g5) is the only path difference from the two-point shape.
        path.LineTo(g6, g5);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Four-point version: eight adjust values, eight guides, four handles and an open polyline
    /// through four points.
    /// </summary>
    static void InitFourHandleShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a4);
        // adj5 defaults to SHAPE_GUIDE_ADJUSTMENT itself, the same constant used as every guide's
        // divisor. So y3 = 65533 * SHAPE_GUIDE_ADJUSTMENT / SHAPE_GUIDE_ADJUSTMENT, which starts
        // equal to 65533.
        var a5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, SHAPE_GUIDE_ADJUSTMENT));
        adj.Add(a5);
        var a6 = guideStorage.Add(new ShapeGuide("adj6", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a6);
        // adj7 defaults to 112963 here, not the 112500 used for the last y value in the two- and
        // three-point builders.
        var a7 = guideStorage.Add(new ShapeGuide("adj7", ShapeGuide.Formula.val, 112963.0));
        adj.Add(a7);
        var a8 = guideStorage.Add(new ShapeGuide("adj8", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a8);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // As before, each y guide scales 65533 and each x guide scales 65534 by its adjust value
        // over SHAPE_GUIDE_ADJUSTMENT.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        var g5 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, a5, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g5);
        var g6 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, a6, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g6);
        var g7 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, 65533, a7, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g7);
        var g8 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, 65534, a8, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g8);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // Handles two to four repeat the pattern: x-side adjust value first, y-side second, both
        // clamped to ±CALLOUT_LOCATION_LIMIT, placed at the matching guide pair.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a6, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a5, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g6, g5));
        // The fourth handle drives adj8 and adj7 and sits at (g8, g7), the end of the polyline.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a8, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a7, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g8, g7));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // These connection sites and the text rectangle are the same as in every other builder in
        // this file.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        // The rectangle path is unchanged from the smaller variants.
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // The vertical segment still depends only on the first point's x guide.
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // The polyline starts at the first point and steps through all four points in handle
        // order.
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        path.LineTo(g6, g5);
        // This final segment to (g8, g7) is what separates this path from the three-point one.
        path.LineTo(g8, g7);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Same as the two-point builder except that the rectangle is filled but not outlined. The
    /// vertical segment and the polyline keep their stroke.
    /// </summary>
    static void InitTwoHandleNoStrokeShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        // Adjust defaults, guides, handles and sites match the two-point builder one for one, so
        // handle indices line up between the two.
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 112500.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -38333.0));
        adj.Add(a4);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // Guide order, y1, x1, y2, x2, must stay in step with the handle arguments below, which
        // name these indices directly.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // The second handle moves adj4 and adj3 at (g4, g3), as in the stroked variant.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // Connection sites and the text rectangle are the same as in the stroked variant.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        // _stroke = false here is the only difference from InitTwoHandleBracketShape. The
        // rectangle still fills, but no outline is drawn around it.
        path._stroke = false;
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        // The vertical segment keeps the preset stroke and has fill None, so it stays visible as a
        // line.
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // The open line between the two points is stroked as in the stroked variant.
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Three-point version of the NoStroke pattern: the same data as InitThreeHandleShape, but the
    /// rectangle is drawn without an outline.
    /// </summary>
    static void InitThreeHandleNoStrokeShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        // Defaults match the three-point stroked builder: 18750 / -8333, 18750 / -16667 and 112500
        // / -46667.
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a4);
        var a5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, 112500.0));
        adj.Add(a5);
        var a6 = guideStorage.Add(new ShapeGuide("adj6", ShapeGuide.Formula.val, -46667.0));
        adj.Add(a6);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // Six guides, one per coordinate, appended in the order the handles and polyline refer to
        // them.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        var g5 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, a5, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g5);
        var g6 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, a6, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g6);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // Three handles, each clamped to ±CALLOUT_LOCATION_LIMIT on both axes.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a6, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a5, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g6, g5));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // Same four connection sites as in every other builder.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        // Rectangle path, filled.
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        // With stroke off, only the fill of the rectangle is drawn.
        path._stroke = false;
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // The vertical segment at x = g2 still draws a stroke.
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // Open polyline through the three points, not filled.
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        path.LineTo(g6, g5);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Four-point version of the NoStroke pattern: the same data as InitFourHandleShape with the
    /// rectangle's outline turned off.
    /// </summary>
    static void InitFourHandleNoStrokeShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref DynamicArray<ushort> adj = ref shapeProperties._adjustValues;
        ref var guides = ref shapeProperties._shapeGuides;
        ref var handles = ref shapeProperties._adjustHandles;
        ref var sites = ref shapeProperties._connectionSites;
        //adjust values
        var a1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 18750.0));
        // Same eight defaults as the four-point stroked builder, including adj5 =
        // SHAPE_GUIDE_ADJUSTMENT and adj7 = 112963.
        adj.Add(a1);
        var a2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a2);
        var a3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 18750.0));
        adj.Add(a3);
        var a4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a4);
        var a5 = guideStorage.Add(new ShapeGuide("adj5", ShapeGuide.Formula.val, SHAPE_GUIDE_ADJUSTMENT));
        adj.Add(a5);
        var a6 = guideStorage.Add(new ShapeGuide("adj6", ShapeGuide.Formula.val, -16667.0));
        adj.Add(a6);
        var a7 = guideStorage.Add(new ShapeGuide("adj7", ShapeGuide.Formula.val, 112963.0));
        adj.Add(a7);
        var a8 = guideStorage.Add(new ShapeGuide("adj8", ShapeGuide.Formula.val, -8333.0));
        adj.Add(a8);
        //guides
        var g1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65533, a1, SHAPE_GUIDE_ADJUSTMENT));
        // Eight guides in y/x pairs, in the order the handles below refer to them.
        guides.Add(g1);
        var g2 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, a2, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g2);
        var g3 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, a3, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g3);
        var g4 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, 65534, a4, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g4);
        var g5 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, 65533, a5, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g5);
        var g6 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, a6, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g6);
        var g7 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.MultiplyDivide, 65533, a7, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g7);
        var g8 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.MultiplyDivide, 65534, a8, SHAPE_GUIDE_ADJUSTMENT));
        guides.Add(g8);
        //handles
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g2, g1));
        // Handles two to four follow the same pairing as the stroked four-point builder.
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a4, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g4, g3));
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a6, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a5, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g6, g5));
        handles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a8, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, a7, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, g8, g7));
        //connection sites
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        // Same connection sites and text rectangle as the other builders.
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);
        //paths
        var path = Geometry.DefaultPreset;
        // Rectangle path, filled.
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        // Turning stroke off removes only the rectangle outline. The two later paths still draw
        // strokes.
        path._stroke = false;
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // Vertical segment at the first point's x, stroked and not filled.
        path.MoveTo(g2, 65531);
        path.LineTo(g2, 65529);
        path.Close();
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        path = Geometry.DefaultPreset;
        // Open polyline through all four points, in handle order.
        path.MoveTo(g2, g1);
        path.LineTo(g4, g3);
        path.LineTo(g6, g5);
        path.LineTo(g8, g7);
        path._3dExtrusion = false;
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }

    /// <summary>
    /// Builds a rectangle with a triangle marker from four guides and no adjust values, so this
    /// shape has no handles. Fill and outline are split across four paths so the triangle can get a
    /// darkened fill of its own.
    /// </summary>
    static void InitDarkenFillPathShape(ShapeProperties shapeProperties)
    {
        ref ShapeGuideStorage guideStorage = ref shapeProperties._shapeGuideStorage;
        ref var guides = ref shapeProperties._shapeGuides;
        //guides
        ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 65517, 3.0, 8.0));
        guides.Add(dx2); // guide index 0
        // AddSubtract computes x + y - z. So g9 = 65528 - dx2 and g10 = 65528 + dx2 give the base
        // ends on either side of 65528.
        ushort gg9 = guideStorage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, 65528, 0.0, dx2));
        guides.Add(gg9);
        ushort gg10 = guideStorage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, 65528, dx2, 0.0));
        guides.Add(gg10);
        // g11 = 65527 - dx2 is the apex coordinate and g12 = 65527 + dx2 is the base coordinate.
        // With dx2 = 30, apex and base are 60 units apart, and the base is also 60 long.
        ushort gg11 = guideStorage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, 65527, 0.0, dx2));
        guides.Add(gg11);
        ushort gg12 = guideStorage.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, 65527, dx2, 0.0));
        guides.Add(gg12);

        //connection sites
        ref var sites = ref shapeProperties._connectionSites;
        // These are the same four connection sites the handle builders use.
        sites.Add(new ConnectionSite(0.0, 65530, 65528));
        sites.Add(new ConnectionSite(65520, 65527, 65529));
        sites.Add(new ConnectionSite(65522, 65532, 65528));
        sites.Add(new ConnectionSite(65526, 65527, 65531));
        // The text rectangle matches the rectangle traced in paths one and four.
        shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);

        //paths
        //1
        var path = Geometry.DefaultPreset;
        // Path one holds two closed subpaths, the rectangle and the triangle. It is filled without
        // a stroke and gives the base fill.
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        // The triangle runs from apex (g11, 65528) to base corners (g12, g9) and (g12, g10).
        path.MoveTo(gg11, 65528);
        path.LineTo(gg12, gg9);
        path.LineTo(gg12, gg10);
        path.Close();
        path._stroke = false;
        path._3dExtrusion = false;
        shapeProperties._paths.Add(ref path);
        //2
        path = Geometry.DefaultPreset;
        // Path two repeats the same triangle, unstroked, so it can carry a fill mode of its own.
        path.MoveTo(gg11, 65528);
        path.LineTo(gg12, gg9);
        path.LineTo(gg12, gg10);
        path.Close();
        path._stroke = false;
        path._3dExtrusion = false;
        // Darken fill mode shades only the triangle area. The rectangle's fill in path one stays
        // in the preset mode.
        path._fillMode = GeometryFillMode.Darken;
        shapeProperties._paths.Add(ref path);
        //3
        path = Geometry.DefaultPreset;
        // Path three is the same triangle with fill None, so it adds only the triangle's outline.
        path.MoveTo(gg11, 65528);
        path.LineTo(gg12, gg9);
        path.LineTo(gg12, gg10);
        path.Close();
        path._3dExtrusion = false;
        // Without fill None, this outline path would also fill the triangle again in the preset
        // fill mode.
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
        //4
        path = Geometry.DefaultPreset;
        // Path four outlines the rectangle. Unlike the other three paths, it leaves _3dExtrusion
        // at the preset default.
        path.MoveTo(65532, 65531);
        path.LineTo(65530, 65531);
        path.LineTo(65530, 65529);
        path.LineTo(65532, 65529);
        path.Close();
        // Fill None keeps this outline from repainting the rectangle over the darkened triangle
        // added before it.
        path._fillMode = GeometryFillMode.None;
        shapeProperties._paths.Add(ref path);
    }
}
