/*
 * Builds preset shape definitions in the DrawingML style. Each static method fills the
 * ShapeProperties it receives with adjust values, derived guide formulas, adjust handles,
 * sometimes connection sites, a text rectangle and one or more drawing paths. Data flows one way:
 * adjust values are stored first, then guides compute from them and from earlier guides. Handles,
 * sites, the text rectangle and the path commands then refer to those guide results. All state
 * lives in the ShapeProperties fields, and the methods only Add to its collections and assign
 * _textRect, so they build on whatever the set already holds. Within a method a guide can refer
 * only to guides created above it, so the order of the Add calls is also the evaluation order.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, Drawing.IThreeDFormat, Drawing.IShapeAdjustHandles, Drawing.IShape, Drawing.IShapeBase, Drawing.IDrawingObject, Drawing.IGroupShapes, IReadonlyArray<Drawing.ConnectionShape>, Drawing.IShapeConnectionSites, Drawing.IControlFormat, Drawing.IShapeAppearance
    {
        /// <summary>
        /// Defines an open polyline with two bends driven by two adjust values. Reading the
        /// formulas as in DrawingML (MultiplyDivide is a*b/c, AddDivide is (a+b)/c), x1 and y2
        /// scale their operands by adj1 and adj2 over SHAPE_GUIDE_ADJUSTMENT, and x2 and y1 are
        /// midpoints.
        /// </summary>
        static void SetupCornerGeometry(ShapeProperties propertySet)
        {
            // The fields are taken by ref so each Add acts on the ShapeProperties field itself. If
            // these are value types, a plain local would collect entries into a copy that the
            // property set never sees.
            ref var guideStorage = ref propertySet._shapeGuideStorage;
            ref var adjustValues = ref propertySet._adjustValues;
            // The value returned by guideStorage.Add is what later formulas, handles and path
            // commands use to refer to this guide. Adjust values are also listed in _adjustValues,
            // kept apart from the computed guides in _shapeGuides.
            var adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj1);
            var adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj2);
            ref var shapeGuides = ref propertySet._shapeGuides;
            // x1 = 65534 * adj1 / SHAPE_GUIDE_ADJUSTMENT, so the first bend moves in proportion to
            // adj1, and a negative adj1 gives a negative product.
            var x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, adj1, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(x1);
            // x2 = (x1 + 65530) / 2. If x1 evaluates to 20 and the 65530 operand to 100, x2 is 60.
            var x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddDivide, x1, 65530, 2d));
            shapeGuides.Add(x2);
            // y2 is built like x1 but from operand 65533 and adj2. y1 below is the midpoint
            // between 65531 and y2.
            var y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, adj2, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(y2);
            var y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddDivide, 65531, y2, 2d));
            shapeGuides.Add(y1);
            ref var adjustHandles = ref propertySet._adjustHandles;
            // Both handles keep their value within -CALLOUT_LOCATION_LIMIT..CALLOUT_LOCATION_LIMIT
            // and are given the guide points (x1, y1) and (x2, y2), which are recomputed from the
            // adjust values.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x1, y1, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x2, y2, false));
            // The text rectangle uses only fixed operands, so it does not follow either bend.
            propertySet._textRect = new AdjRect(65532, 65531, 65530, 65529);
            var geom = Geometry.DefaultPreset;
            // The path runs from (65532, 65531) to x1, then to y2, then to 65530, then to 65529,
            // and each segment changes only one coordinate. It is left open and _fillMode is None,
            // so only its stroke is drawn.
            geom.MoveTo(65532, 65531);
            geom.LineTo(x1, 65531);
            geom.LineTo(x1, y2);
            geom.LineTo(65530, y2);
            geom.LineTo(65530, 65529);
            geom._fillMode = GeometryFillMode.None;
            propertySet._paths.Add(ref geom);
        }

        /// <summary>
        /// Uses the same scheme as SetupCornerGeometry with a third adjust value, giving three
        /// bends. x1 and x3 scale 65534 by adj1 and adj3, and the middle bend's x2 is their
        /// average.
        /// </summary>
        static void SetupStepGeometry(ShapeProperties propertySet)
        {
            ref var guideStorage = ref propertySet._shapeGuideStorage;
            ref var adjustValues = ref propertySet._adjustValues;
            var adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj1);
            var adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj2);
            var adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj3);
            ref var shapeGuides = ref propertySet._shapeGuides;
            var x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65534, adj1, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(x1);
            var x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.MultiplyDivide, 65534, adj3, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(x3);
            // x2 = (x1 + x3) / 2, so dragging either outer handle also moves the middle handle.
            // With x1 at 20 and x3 at 80, x2 is 50.
            var x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddDivide, x1, x3, 2d));
            shapeGuides.Add(x2);
            var y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, 65533, adj2, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(y2);
            var y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddDivide, 65531, y2, 2d));
            shapeGuides.Add(y1);
            // y1 and y3 are midpoints from y2 toward 65531 and 65529. This places the first and
            // third handles halfway along the segments at x1 and at x3.
            var y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, 65529, y2, 2d));
            shapeGuides.Add(y3);
            ref var adjustHandles = ref propertySet._adjustHandles;
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x1, y1, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x2, y2, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, -CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x3, y3, true));
            propertySet._textRect = new AdjRect(65532, 65531, 65530, 65529);
            // Six-point open polyline. The x1 and x3 segments hold x while y changes, and they are
            // joined by a run along y2. There is no fill.
            var geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, 65531);
            geom.LineTo(x1, 65531);
            geom.LineTo(x1, y2);
            geom.LineTo(x3, y2);
            geom.LineTo(x3, 65529);
            geom.LineTo(65530, 65529);
            geom._fillMode = GeometryFillMode.None;
            propertySet._paths.Add(ref geom);
        }

        /// <summary>
        /// Builds a closed nine-vertex outline with its apex at (x3, 65531), flanked by (x1, y1)
        /// and (65530, y1). A strip between x2 and x4 leads from the apex part to the region
        /// bounded by y2 and 65529. Three adjust values default to 25000.
        /// </summary>
        static void SetupArrowGeometry(ShapeProperties propertySet)
        {
            ref var guideStorage = ref propertySet._shapeGuideStorage;
            ref var adjustValues = ref propertySet._adjustValues;
            var adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj1);
            var adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj2);
            var adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj3);
            ref var shapeGuides = ref propertySet._shapeGuides;
            // pin(0, adj, BLOCK_ARC_SIZE_ADJUSTMENT) clamps each value: an adj1 of -500 gives a1 =
            // 0, and values above the bound give the bound. The raw adj values are used only by
            // the handles.
            var a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(a1);
            var a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(a2);
            var a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(a3);
            var y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, 65517, a3, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(y1);
            // dx1 divides by BLOCK_ARC_SIZE_ADJUSTMENT while dx3 below divides by
            // SHAPE_GUIDE_ADJUSTMENT, both scaling 65517 by a2. x1 and x3 are then 65530 + 0 minus
            // each.
            var dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, 65517, a2, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(dx1);
            var x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65530, 0d, dx1));
            shapeGuides.Add(x1);
            var dx3 = guideStorage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, 65517, a2, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(dx3);
            var x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65530, 0d, dx3));
            shapeGuides.Add(x3);
            // dx2 = 65517 * a1 / 200000. At the default a1 of 25000 that is one eighth of the
            // 65517 operand. x2 and x4 are x3 minus and plus dx2, so they lie symmetrically about
            // x3.
            var dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, 65517, a1, 200000d));
            shapeGuides.Add(dx2);
            var x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, x3, 0d, dx2));
            shapeGuides.Add(x2);
            var x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x3, dx2, 0d));
            shapeGuides.Add(x4);
            // dy2 uses the same a1 but over SHAPE_GUIDE_ADJUSTMENT. y2 = 65529 - dy2 is the level
            // where the outline turns from its run along 65532 into the x2 side.
            var dy2 = guideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, 65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(dy2);
            var y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65529, 0d, dy2));
            shapeGuides.Add(y2);
            // x0 = x4 * 1 / 2 halves x4 for the connection site on the 65529 edge. y3 and y15 are
            // midpoints from y2 and from y1 toward 65529.
            var x0 = guideStorage.Add(new ShapeGuide("x0", ShapeGuide.Formula.MultiplyDivide, x4, 1d, 2d));
            shapeGuides.Add(x0);
            var y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y2, 65529, 2d));
            shapeGuides.Add(y3);
            var y15 = guideStorage.Add(new ShapeGuide("y15", ShapeGuide.Formula.AddDivide, y1, 65529, 2d));
            shapeGuides.Add(y15);
            ref var adjustHandles = ref propertySet._adjustHandles;
            // adj1 is dragged at (65532, y2), adj2 at (x1, 65531) and adj3 at (x2, y1). Each
            // handle's range, 0..BLOCK_ARC_SIZE_ADJUSTMENT, matches the pin range of its guide.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, 65532, y2, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x1, 65531, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x2, y1, false));
            ref var connectionSites = ref propertySet._connectionSites;
            // Six sites, each with a first operand and then a point. The points are the apex, the
            // flank (x1, y1) and (65530, y1), and the midpoint-based (65532, y3), (x0, 65529) and
            // (x4, y15).
            connectionSites.Add(new ConnectionSite(65526, x3, 65531));
            connectionSites.Add(new ConnectionSite(65522, x1, y1));
            connectionSites.Add(new ConnectionSite(65522, 65532, y3));
            connectionSites.Add(new ConnectionSite(65520, x0, 65529));
            connectionSites.Add(new ConnectionSite(0d, x4, y15));
            connectionSites.Add(new ConnectionSite(0d, 65530, y1));
            // The text rectangle spans only 65532..x4 and y2..65529, so text stays out of the
            // strip and the apex part.
            propertySet._textRect = new AdjRect(65532, y2, x4, 65529);
            var geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, y2);
            geom.LineTo(x2, y2);
            geom.LineTo(x2, y1);
            geom.LineTo(x1, y1);
            geom.LineTo(x3, 65531);
            geom.LineTo(65530, y1);
            geom.LineTo(x4, y1);
            geom.LineTo(x4, 65529);
            geom.LineTo(65532, 65529);
            // The fill mode is left at the preset default, and Close joins (65532, 65529) back to
            // the start, so the outline is filled.
            geom.Close();
            propertySet._paths.Add(ref geom);
        }

        /// <summary>
        /// Builds six paths from one adjust value. They are an inner rectangle inset by x1, four
        /// quadrilaterals between it and the outer rectangle with different lighten/darken fill
        /// modes, and a last path that only strokes the lines.
        /// </summary>
        static void SetupBevelGeometry(ShapeProperties propertySet)
        {
            ref var guideStorage = ref propertySet._shapeGuideStorage;
            ref var adjustValues = ref propertySet._adjustValues;
            // adj defaults to 12500 and is pinned to 0..BLOCK_ARC_SIZE_ADJUSTMENT as a. Then x1 =
            // 65517 * a / SHAPE_GUIDE_ADJUSTMENT is the inset.
            var adj = guideStorage.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 12500d));
            adjustValues.Add(adj);
            ref var shapeGuides = ref propertySet._shapeGuides;
            var a = guideStorage.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0d, adj, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(a);
            var x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, 65517, a, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(x1);
            // The same x1 is subtracted from both 65530 and 65529 and is also used as the y of the
            // inner 65531-side edge. The inset is therefore the same amount on every side rather
            // than proportional to each side.
            var x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65530, 0d, x1));
            shapeGuides.Add(x2);
            var y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65529, 0d, x1));
            shapeGuides.Add(y2);
            ref var adjustHandles = ref propertySet._adjustHandles;
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x1, 65531, true));
            ref var connectionSites = ref propertySet._connectionSites;
            // Eight sites in pairs, one on the outer edge and one on the inner edge of each side;
            // for example (65530, 65528) and (x2, 65528) share the 65528 coordinate.
            connectionSites.Add(new ConnectionSite(0d, 65530, 65528));
            connectionSites.Add(new ConnectionSite(0d, x2, 65528));
            connectionSites.Add(new ConnectionSite(65520, 65527, 65529));
            connectionSites.Add(new ConnectionSite(65520, 65527, y2));
            connectionSites.Add(new ConnectionSite(65522, 65532, 65528));
            connectionSites.Add(new ConnectionSite(65522, x1, 65528));
            connectionSites.Add(new ConnectionSite(65526, 65527, 65531));
            connectionSites.Add(new ConnectionSite(65526, 65527, x1));
            // Text goes in the inner rectangle from (x1, x1) to (x2, y2), so it does not overlap
            // the four side faces.
            propertySet._textRect = new AdjRect(x1, x1, x2, y2);
            // Inner face, filled with the preset fill but with _stroke and _3dExtrusion off. All
            // line drawing is left to the last path, so shared edges are stroked only once.
            var geom = Geometry.DefaultPreset;
            geom.MoveTo(x1, x1);
            geom.LineTo(x2, x1);
            geom.LineTo(x2, y2);
            geom.LineTo(x1, y2);
            geom.Close();
            geom._stroke = false;
            geom._3dExtrusion = false;
            propertySet._paths.Add(ref geom);
            // Each face starts again from Geometry.DefaultPreset and sets only the flags it needs.
            // This one lies between the outer 65531 edge and the inner x1 edge and is filled with
            // LightenLess.
            geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, 65531);
            geom.LineTo(65530, 65531);
            geom.LineTo(x2, x1);
            geom.LineTo(x1, x1);
            geom.Close();
            geom._stroke = false;
            geom._3dExtrusion = false;
            geom._fillMode = GeometryFillMode.LightenLess;
            propertySet._paths.Add(ref geom);
            // This face lies between 65529 and y2 and uses DarkenLess. The next two cover the
            // 65532 and 65530 sides with Lighten and Darken, so all four faces get distinct
            // shading.
            geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, 65529);
            geom.LineTo(x1, y2);
            geom.LineTo(x2, y2);
            geom.LineTo(65530, 65529);
            geom.Close();
            geom._stroke = false;
            geom._3dExtrusion = false;
            geom._fillMode = GeometryFillMode.DarkenLess;
            propertySet._paths.Add(ref geom);
            geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, 65531);
            geom.LineTo(x1, x1);
            geom.LineTo(x1, y2);
            geom.LineTo(65532, 65529);
            geom.Close();
            geom._stroke = false;
            geom._3dExtrusion = false;
            geom._fillMode = GeometryFillMode.Lighten;
            propertySet._paths.Add(ref geom);
            geom = Geometry.DefaultPreset;
            geom.MoveTo(65530, 65531);
            geom.LineTo(65530, 65529);
            geom.LineTo(x2, y2);
            geom.LineTo(x2, x1);
            geom.Close();
            geom._stroke = false;
            geom._3dExtrusion = false;
            geom._fillMode = GeometryFillMode.Darken;
            propertySet._paths.Add(ref geom);
            // The outline path is two closed rectangles, outer then inner, followed by open
            // segments. _fillMode is None and _stroke is not turned off, so this path only draws
            // lines.
            geom = Geometry.DefaultPreset;
            geom.MoveTo(65532, 65531);
            geom.LineTo(65530, 65531);
            geom.LineTo(65530, 65529);
            geom.LineTo(65532, 65529);
            geom.Close();
            geom.MoveTo(x1, x1);
            geom.LineTo(x2, x1);
            geom.LineTo(x2, y2);
            geom.LineTo(x1, y2);
            geom.Close();

            // Each MoveTo starts a new open subpath, so the four diagonals from each outer corner
            // to the matching inner corner are not joined to each other.
            geom.MoveTo(65532, 65531);
            geom.LineTo(x1, x1);
            geom.MoveTo(65532, 65529);
            geom.LineTo(x1, y2);
            geom.MoveTo(65530, 65531);
            geom.LineTo(x2, x1);
            geom.MoveTo(65530, 65529);
            geom.LineTo(x2, y2);
            geom._3dExtrusion = false;
            geom._fillMode = GeometryFillMode.None;
            propertySet._paths.Add(ref geom);
        }

        /// <summary>
        /// Builds a band between an outer and an inner arc. adj1 (default 10800000) and adj2
        /// (default 0) set the angles where the outer and inner arcs begin, and adj3 (default
        /// 25000) sets dr, by which the inner arc's operands are reduced. Guides give the arc end
        /// points, the sweep, a text rectangle whose edges switch with the sweep, and three
        /// connection sites.
        /// </summary>
        static void SetupBlockArcGeometry(ShapeProperties propertySet)
        {
            ref var guideStorage = ref propertySet._shapeGuideStorage;
            ref var adjustValues = ref propertySet._adjustValues;
            var adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 10800000d));
            adjustValues.Add(adj1);
            var adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0d));
            adjustValues.Add(adj2);
            var adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj3);
            ref var shapeGuides = ref propertySet._shapeGuides;
            // stAng and iStAng are pinned to 0..PIE_360_DEGREE_ADJUSTMENT, and a3 to
            // 0..BLOCK_ARC_SIZE_ADJUSTMENT.
            var stAng = guideStorage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.pin, 0d, adj1, PIE_360_DEGREE_ADJUSTMENT));
            shapeGuides.Add(stAng);
            var iStAng = guideStorage.Add(new ShapeGuide("istAng", ShapeGuide.Formula.pin, 0d, adj2, PIE_360_DEGREE_ADJUSTMENT));
            shapeGuides.Add(iStAng);
            var a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, BLOCK_ARC_SIZE_ADJUSTMENT));
            shapeGuides.Add(a3);
            // swAng is sw11 (iStAng - stAng) when sw11 > 0, else sw11 + 21600000, following
            // DrawingML's "?:". With the defaults, sw11 = 0 - 10800000 = -10800000, which is not
            // positive, so swAng = 10800000. iSwAng is its negation, so the inner arc runs back
            // the other way.
            var sw11 = guideStorage.Add(new ShapeGuide("sw11", ShapeGuide.Formula.AddSubtract, iStAng, 0d, stAng));
            shapeGuides.Add(sw11);
            var sw12 = guideStorage.Add(new ShapeGuide("sw12", ShapeGuide.Formula.AddSubtract, sw11, 21600000d, 0d));
            shapeGuides.Add(sw12);
            var swAng = guideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw11, sw11, sw12));
            shapeGuides.Add(swAng);
            var iSwAng = guideStorage.Add(new ShapeGuide("iswAng", ShapeGuide.Formula.AddSubtract, 0d, 0d, swAng));
            shapeGuides.Add(iSwAng);
            // wt1 and ht1 are 65510 * sin(stAng) and 65501 * cos(stAng). CosAtan2 and SinAtan2
            // then give dx1 = 65510 * cos(atan2(wt1, ht1)) and dy1 = 65501 * sin(atan2(wt1, ht1)).
            // This is the point for stAng on the ellipse scaled by those two operands, rather than
            // a plain sin/cos of stAng.
            var wt1 = guideStorage.Add(new ShapeGuide("wt1", ShapeGuide.Formula.sin, 65510, stAng));
            shapeGuides.Add(wt1);
            var ht1 = guideStorage.Add(new ShapeGuide("ht1", ShapeGuide.Formula.cos, 65501, stAng));
            shapeGuides.Add(ht1);
            var wt3 = guideStorage.Add(new ShapeGuide("wt3", ShapeGuide.Formula.sin, 65510, iStAng));
            shapeGuides.Add(wt3);
            var ht3 = guideStorage.Add(new ShapeGuide("ht3", ShapeGuide.Formula.cos, 65501, iStAng));
            shapeGuides.Add(ht3);
            var dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.CosAtan2, 65510, ht1, wt1));
            shapeGuides.Add(dx1);
            var dy1 = guideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.SinAtan2, 65501, ht1, wt1));
            shapeGuides.Add(dy1);
            var dx3 = guideStorage.Add(new ShapeGuide("dx3", ShapeGuide.Formula.CosAtan2, 65510, ht3, wt3));
            shapeGuides.Add(dx3);
            var dy3 = guideStorage.Add(new ShapeGuide("dy3", ShapeGuide.Formula.SinAtan2, 65501, ht3, wt3));
            shapeGuides.Add(dy3);
            // x1, y1 and x3, y3 are these offsets added to 65527 and 65528. They are the outer
            // arc's points at stAng and at iStAng.
            var x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, 65527, dx1, 0d));
            shapeGuides.Add(x1);
            var y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, 65528, dy1, 0d));
            shapeGuides.Add(y1);
            var x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, 65527, dx3, 0d));
            shapeGuides.Add(x3);
            var y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, 65528, dy3, 0d));
            shapeGuides.Add(y3);
            // dr = 65517 * a3 / SHAPE_GUIDE_ADJUSTMENT. iwd2 and ihd2 reduce 65510 and 65501 by
            // dr, and the same ellipse construction on them gives the inner points x2, y2 at
            // iStAng and x4, y4 at stAng.
            var dr = guideStorage.Add(new ShapeGuide("dr", ShapeGuide.Formula.MultiplyDivide, 65517, a3, SHAPE_GUIDE_ADJUSTMENT));
            shapeGuides.Add(dr);
            var iwd2 = guideStorage.Add(new ShapeGuide("iwd2", ShapeGuide.Formula.AddSubtract, 65510, 0d, dr));
            shapeGuides.Add(iwd2);
            var ihd2 = guideStorage.Add(new ShapeGuide("ihd2", ShapeGuide.Formula.AddSubtract, 65501, 0d, dr));
            shapeGuides.Add(ihd2);
            var wt2 = guideStorage.Add(new ShapeGuide("wt2", ShapeGuide.Formula.sin, iwd2, iStAng));
            shapeGuides.Add(wt2);
            var ht2 = guideStorage.Add(new ShapeGuide("ht2", ShapeGuide.Formula.cos, ihd2, iStAng));
            shapeGuides.Add(ht2);
            var wt4 = guideStorage.Add(new ShapeGuide("wt4", ShapeGuide.Formula.sin, iwd2, stAng));
            shapeGuides.Add(wt4);
            var ht4 = guideStorage.Add(new ShapeGuide("ht4", ShapeGuide.Formula.cos, ihd2, stAng));
            shapeGuides.Add(ht4);
            var dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.CosAtan2, iwd2, ht2, wt2));
            shapeGuides.Add(dx2);
            var dy2 = guideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.SinAtan2, ihd2, ht2, wt2));
            shapeGuides.Add(dy2);
            var dx4 = guideStorage.Add(new ShapeGuide("dx4", ShapeGuide.Formula.CosAtan2, iwd2, ht4, wt4));
            shapeGuides.Add(dx4);
            var dy4 = guideStorage.Add(new ShapeGuide("dy4", ShapeGuide.Formula.SinAtan2, ihd2, ht4, wt4));
            shapeGuides.Add(dy4);
            var x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, 65527, dx2, 0d));
            shapeGuides.Add(x2);
            var y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, 65528, dy2, 0d));
            shapeGuides.Add(y2);
            var x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, 65527, dx4, 0d));
            shapeGuides.Add(x4);
            var y4 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, 65528, dy4, 0d));
            shapeGuides.Add(y4);
            // sw0 = 21600000 - stAng and da1 = swAng - sw0. ir is 65530 when da1 > 0, otherwise
            // g3, the smallest of x1..x4. With the defaults, sw0 = 10800000 and da1 = 0, which is
            // not positive, so ir = g3.
            var sw0 = guideStorage.Add(new ShapeGuide("sw0", ShapeGuide.Formula.AddSubtract, 21600000d, 0d, stAng));
            shapeGuides.Add(sw0);
            var da1 = guideStorage.Add(new ShapeGuide("da1", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw0));
            shapeGuides.Add(da1);
            var g1 = guideStorage.Add(new ShapeGuide("g1", ShapeGuide.Formula.min, x1, x2));
            shapeGuides.Add(g1);
            var g2 = guideStorage.Add(new ShapeGuide("g2", ShapeGuide.Formula.min, x3, x4));
            shapeGuides.Add(g2);
            var g3 = guideStorage.Add(new ShapeGuide("g3", ShapeGuide.Formula.min, g1, g2));
            shapeGuides.Add(g3);
            var ir = guideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.IfElse, da1, 65530, g3));
            shapeGuides.Add(ir);
            // sw3 is 65520 - stAng when that is positive, else 27000000 - stAng. ib is 65529 when
            // swAng - sw3 > 0, otherwise g7, the smallest of y1..y4.
            var sw1 = guideStorage.Add(new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, 65520, 0d, stAng));
            shapeGuides.Add(sw1);
            var sw2 = guideStorage.Add(new ShapeGuide("sw2", ShapeGuide.Formula.AddSubtract, 27000000d, 0d, stAng));
            shapeGuides.Add(sw2);
            var sw3 = guideStorage.Add(new ShapeGuide("sw3", ShapeGuide.Formula.IfElse, sw1, sw1, sw2));
            shapeGuides.Add(sw3);
            var da2 = guideStorage.Add(new ShapeGuide("da2", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw3));
            shapeGuides.Add(da2);
            var g5 = guideStorage.Add(new ShapeGuide("g5", ShapeGuide.Formula.min, y1, y2));
            shapeGuides.Add(g5);
            var g6 = guideStorage.Add(new ShapeGuide("g6", ShapeGuide.Formula.min, y3, y4));
            shapeGuides.Add(g6);
            var g7 = guideStorage.Add(new ShapeGuide("g7", ShapeGuide.Formula.min, g5, g6));
            shapeGuides.Add(g7);
            var ib = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.IfElse, da2, 65529, g7));
            shapeGuides.Add(ib);
            // The same test gives il, using 65522 or 32400000 minus stAng. The fallback is g11,
            // the largest of x1..x4.
            var sw4 = guideStorage.Add(new ShapeGuide("sw4", ShapeGuide.Formula.AddSubtract, 65522, 0d, stAng));
            shapeGuides.Add(sw4);
            var sw5 = guideStorage.Add(new ShapeGuide("sw5", ShapeGuide.Formula.AddSubtract, 32400000d, 0d, stAng));
            shapeGuides.Add(sw5);
            var sw6 = guideStorage.Add(new ShapeGuide("sw6", ShapeGuide.Formula.IfElse, sw4, sw4, sw5));
            shapeGuides.Add(sw6);
            var da3 = guideStorage.Add(new ShapeGuide("da3", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw6));
            shapeGuides.Add(da3);
            var g9 = guideStorage.Add(new ShapeGuide("g9", ShapeGuide.Formula.max, x1, x2));
            shapeGuides.Add(g9);
            var g10 = guideStorage.Add(new ShapeGuide("g10", ShapeGuide.Formula.max, x3, x4));
            shapeGuides.Add(g10);
            var g11 = guideStorage.Add(new ShapeGuide("g11", ShapeGuide.Formula.max, g9, g10));
            shapeGuides.Add(g11);
            var il = guideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.IfElse, da3, 65532, g11));
            shapeGuides.Add(il);
            // The same test gives it, using 65526 or 37800000 minus stAng. The fallback is g15,
            // the largest of y1..y4.
            var sw7 = guideStorage.Add(new ShapeGuide("sw7", ShapeGuide.Formula.AddSubtract, 65526, 0d, stAng));
            shapeGuides.Add(sw7);
            var sw8 = guideStorage.Add(new ShapeGuide("sw8", ShapeGuide.Formula.AddSubtract, 37800000d, 0d, stAng));
            shapeGuides.Add(sw8);
            var sw9 = guideStorage.Add(new ShapeGuide("sw9", ShapeGuide.Formula.IfElse, sw7, sw7, sw8));
            shapeGuides.Add(sw9);
            var da4 = guideStorage.Add(new ShapeGuide("da4", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw9));
            shapeGuides.Add(da4);
            var g13 = guideStorage.Add(new ShapeGuide("g13", ShapeGuide.Formula.max, y1, y2));
            shapeGuides.Add(g13);
            var g14 = guideStorage.Add(new ShapeGuide("g14", ShapeGuide.Formula.max, y3, y4));
            shapeGuides.Add(g14);
            var g15 = guideStorage.Add(new ShapeGuide("g15", ShapeGuide.Formula.max, g13, g14));
            shapeGuides.Add(g15);
            var it = guideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.IfElse, da4, 65531, g15));
            shapeGuides.Add(it);
            // x5, y5 is the midpoint of the outer and inner points at stAng (x1, y1 and x4, y4).
            // x6, y6 is the midpoint at iStAng (x3, y3 and x2, y2).
            var x5 = guideStorage.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddDivide, x1, x4, 2d));
            shapeGuides.Add(x5);
            var y5 = guideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddDivide, y1, y4, 2d));
            shapeGuides.Add(y5);
            var x6 = guideStorage.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddDivide, x3, x2, 2d));
            shapeGuides.Add(x6);
            var y6 = guideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddDivide, y3, y2, 2d));
            shapeGuides.Add(y6);
            // cang1 = stAng - 65520, cang2 = iStAng + 65520, and cang3 is their average. These are
            // the first operands of the three sites, the last of which sits at (65527, 65528).
            var cang1 = guideStorage.Add(new ShapeGuide("cang1", ShapeGuide.Formula.AddSubtract, stAng, 0d, 65520));
            shapeGuides.Add(cang1);
            var cang2 = guideStorage.Add(new ShapeGuide("cang2", ShapeGuide.Formula.AddSubtract, iStAng, 65520, 0d));
            shapeGuides.Add(cang2);
            var cang3 = guideStorage.Add(new ShapeGuide("cang3", ShapeGuide.Formula.AddDivide, cang1, cang2, 2d));
            shapeGuides.Add(cang3);
            ref var adjustHandles = ref propertySet._adjustHandles;
            // The first Polar handle moves adj1 within 0..PIE_360_DEGREE_ADJUSTMENT at the outer
            // start point (x1, y1). The second takes adj3 within 0..BLOCK_ARC_SIZE_ADJUSTMENT and
            // adj2 within 0..PIE_360_DEGREE_ADJUSTMENT, at the inner point (x2, y2).
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0d, PIE_360_DEGREE_ADJUSTMENT, x1, y1, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj3, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, adj2, 0d, PIE_360_DEGREE_ADJUSTMENT, x2, y2));
            ref var connectionSites = ref propertySet._connectionSites;
            connectionSites.Add(new ConnectionSite(cang1, x5, y5));
            connectionSites.Add(new ConnectionSite(cang2, x6, y6));
            connectionSites.Add(new ConnectionSite(cang3, 65527, 65528));
            // The four text edges are the IfElse results above, so each edge is either a fixed
            // operand or the extreme arc coordinate.
            propertySet._textRect = new AdjRect(il, it, ir, ib);
            // The outer arc starts at (x1, y1) and sweeps swAng from stAng. LineTo crosses to the
            // inner point (x2, y2) at iStAng, the inner arc runs iSwAng back, and Close joins its
            // end to the start. ArcTo gets the same operands used to compute those points, so each
            // arc begins where the path already is.
            var geom = Geometry.DefaultPreset;
            geom.MoveTo(x1, y1);
            geom.ArcTo(65510, 65501, stAng, swAng);
            geom.LineTo(x2, y2);
            geom.ArcTo(iwd2, ihd2, iStAng, iSwAng);
            geom.Close();
            propertySet._paths.Add(ref geom);
        }
    }
}
