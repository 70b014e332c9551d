/*
 * Preset geometries are built here by filling a ShapeProperties object with guides, adjust values,
 * adjust handles, connection sites, a text rectangle and drawing paths. Each Setup method binds
 * ref locals to the fields of props and only appends to them, so the values land in the object the
 * caller passed in. Guides are created in dependency order: each ShapeGuide is first added to
 * _shapeGuideStorage, and the handle that Add returns is what later guides, handles, sites and
 * paths refer to. Adjust values start as val guides and are listed in _adjustValues; derived
 * guides go to _shapeGuides in the same order they were created.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Builds the simplest geometry in this group, using no guides and no adjust values and
        /// setting no text rectangle; every coordinate is one of the ushort constants.
        /// </summary>
        private static void SetupArcRingGeometry(ShapeProperties props)
        {
            // The ref local points at the field itself, so the Add calls below change props rather
            // than a local copy.
            ref var connectionSites = ref props._connectionSites;

            connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65532, (ushort)65529));
            connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65530, (ushort)65531));

            // The path has one MoveTo and one LineTo and no Close, so it stays an open segment
            // between two of the constant points that the connection sites also use.
            Geometry path = Geometry.DefaultPreset;
            path.MoveTo((ushort)65532, (ushort)65529);
            path.LineTo((ushort)65530, (ushort)65531);
            props._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a shape with three adjust values whose limits depend on each other: a1 bounds
        /// maxAdj2, and a3 also feeds maxAdj2, so moving one handle can shift another handle's
        /// range.
        /// </summary>
        private static void SetupThreeAdjustGeometry(ShapeProperties props)
        {
            ref var store = ref props._shapeGuideStorage;
            ref var adjustValues = ref props._adjustValues;
            // The defaults 23520, 5880 and 11760 are kept as val guides, and the pa handles are
            // what the pin guides and adjust handles read.
            var pa1 = store.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 23520d));
            adjustValues.Add(pa1);
            var pa2 = store.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 5880d));
            adjustValues.Add(pa2);
            var pa3 = store.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 11760d));
            adjustValues.Add(pa3);

            ref var guides = ref props._shapeGuides;

            var a1 = store.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 1000d, pa1, 36745d));
            guides.Add(a1);
            var ma1 = store.Add(new ShapeGuide("ma1", ShapeGuide.Formula.AddSubtract, 0d, 0d, a1));
            guides.Add(ma1);
            // 73490 is twice 36745, the upper pin bound of a1; ma3h and ma3w are two candidate
            // limits and maxAdj3 takes the min of them.
            var ma3h = store.Add(new ShapeGuide("ma3h", ShapeGuide.Formula.AddDivide, 73490d, ma1, 4d));
            guides.Add(ma3h);
            var ma3w = store.Add(new ShapeGuide("ma3w", ShapeGuide.Formula.MultiplyDivide, 36745d, (ushort)65534, (ushort)65533));
            guides.Add(ma3w);
            var maxAdj3 = store.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.min, ma3h, ma3w));
            guides.Add(maxAdj3);
            // a3 must come after maxAdj3 because its pin uses that guide as the upper bound, and
            // the third handle uses maxAdj3 as its maximum too.
            var a3 = store.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 1000d, pa3, maxAdj3));
            guides.Add(a3);
            // m4a3 scales a3 by -4 and maxAdj2 combines it with 73490 and a1, so the limit on the
            // second adjust value shrinks or grows with both the first and third.
            var m4a3 = store.Add(new ShapeGuide("m4a3", ShapeGuide.Formula.MultiplyDivide, -4d, a3, 1d));
            guides.Add(m4a3);
            var maxAdj2 = store.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.AddSubtract, 73490d, m4a3, a1));
            guides.Add(maxAdj2);
            // a2 is pinned from 0 up to maxAdj2, the same range the second handle uses.
            var a2 = store.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, pa2, maxAdj2));
            guides.Add(a2);
            // dy1 and dx1 both divide by 200000, while yg and rad divide by
            // SHAPE_GUIDE_ADJUSTMENT; the outline and text guides below depend on these four
            // values.
            var dy1 = store.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, 200000d));
            guides.Add(dy1);
            var yg = store.Add(new ShapeGuide("yg", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a2, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(yg);
            var rad = store.Add(new ShapeGuide("rad", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a3, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(rad);
            var dx1 = store.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 73490d, 200000d));
            guides.Add(dx1);
            var y3 = store.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy1));
            guides.Add(y3);
            var y4 = store.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (ushort)65528, dy1, 0d));
            guides.Add(y4);
            // a, y2, y1 and y5 build on yg, rad and y3 in sequence, so this block must keep its
            // order because each guide reads the ones just above it.
            var a = store.Add(new ShapeGuide("a", ShapeGuide.Formula.AddSubtract, yg, rad, 0d));
            guides.Add(a);
            var y2 = store.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y3, 0d, a));
            guides.Add(y2);
            var y1 = store.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, y2, 0d, rad));
            guides.Add(y1);
            var y5 = store.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, y1));
            guides.Add(y5);
            var x1 = store.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1));
            guides.Add(x1);
            var x3 = store.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1, 0d));
            guides.Add(x3);
            var x2 = store.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, rad));
            guides.Add(x2);

            ref var adjustHandles = ref props._adjustHandles;
            // Each handle carries the adjust guide it edits, its min and max, and the guides or
            // constants for its position; the first two use false and the third true in the last
            // argument.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa1, 1000d, 36745d, (ushort)65532, y3, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa2, 0d, maxAdj2, (ushort)65530, y2, false));
            // The third handle is placed at x2, which is derived from rad, so its position moves
            // with a3.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa3, 1000d, maxAdj3, x2, (ushort)65531, true));

            ref var connectionSites = ref props._connectionSites;
            // Four sites are added; two use guides x3 and x1 with the constant 65528, and two use
            // the constant 65527 with y5 and y1.
            connectionSites.Add(new ConnectionSite(0d, x3, (ushort)65528));
            connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, y5));
            connectionSites.Add(new ConnectionSite((ushort)65522, x1, (ushort)65528));
            connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, y1));

            // The text rectangle uses the same four guides as the closed rectangle at the end of
            // the path, so text stays inside that part of the outline.
            props._textRect = new AdjRect(x1, y3, x3, y4);

            // All three subpaths go into one Geometry and each is closed before the next MoveTo
            // starts a new one.
            Geometry pathBack = Geometry.DefaultPreset;
            pathBack.MoveTo((ushort)65527, y1);
            // ArcTo gets rad for both of its first two arguments, and the start points y1 and y5
            // were derived from rad, so the two arcs scale with the third adjust value.
            pathBack.ArcTo(rad, rad, (ushort)65526, 21600000d);
            pathBack.Close();
            pathBack.MoveTo((ushort)65527, y5);
            pathBack.ArcTo(rad, rad, (ushort)65520, 21600000d);
            pathBack.Close();
            // The rectangle's corners run x1,y3 to x3,y3 to x3,y4 to x1,y4, which match the text
            // rectangle.
            pathBack.MoveTo(x1, y3);
            pathBack.LineTo(x3, y3);
            pathBack.LineTo(x3, y4);
            pathBack.LineTo(x1, y4);
            pathBack.Close();
            props._paths.Add(ref pathBack);
        }

        /// <summary>
        /// Builds a shape with two stacked rectangles whose height and gap come from two adjust
        /// values.
        /// </summary>
        private static void SetupTwoAdjustGeometry(ShapeProperties props)
        {
            ref var store = ref props._shapeGuideStorage;
            ref var adjustValues = ref props._adjustValues;
            // The default of adj1 (23520) is twice that of adj2 (11760).
            var pa1 = store.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 23520d));
            adjustValues.Add(pa1);
            var pa2 = store.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 11760d));
            adjustValues.Add(pa2);

            ref var guides = ref props._shapeGuides;

            var a1 = store.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, pa1, 36745d));
            guides.Add(a1);
            // _2a1 is a1 multiplied by 2 and divided by 1, and mAdj2 subtracts it from
            // SHAPE_GUIDE_ADJUSTMENT, so the upper limit on the second value drops as the first
            // one grows.
            var _2a1 = store.Add(new ShapeGuide("_2a1", ShapeGuide.Formula.MultiplyDivide, a1, 2d, 1d));
            guides.Add(_2a1);
            var mAdj2 = store.Add(new ShapeGuide("mAdj2", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, _2a1));
            guides.Add(mAdj2);
            // a2 is pinned against mAdj2, which is why mAdj2 must exist before this guide and is
            // reused as the second handle's maximum.
            var a2 = store.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, pa2, mAdj2));
            guides.Add(a2);
            var dy1 = store.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(dy1);
            var dy2 = store.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a2, 200000d));
            guides.Add(dy2);
            var dx1 = store.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 73490d, 200000d));
            guides.Add(dx1);
            var y2 = store.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy2));
            guides.Add(y2);
            var y3 = store.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, (ushort)65528, dy2, 0d));
            guides.Add(y3);
            // y1 and y4 are built from y2 and y3, so they come after both and sit on opposite
            // sides of the pair.
            var y1 = store.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, y2, 0d, dy1));
            guides.Add(y1);
            var y4 = store.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, dy1, 0d));
            guides.Add(y4);
            var x1 = store.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1));
            guides.Add(x1);
            var x2 = store.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1, 0d));
            guides.Add(x2);
            // yC1 and yC2 combine each rectangle's two y guides with the divisor 2 and are used
            // only by the side connection sites.
            var yC1 = store.Add(new ShapeGuide("yC1", ShapeGuide.Formula.AddDivide, y1, y2, 2d));
            guides.Add(yC1);
            var yC2 = store.Add(new ShapeGuide("yC2", ShapeGuide.Formula.AddDivide, y3, y4, 2d));
            guides.Add(yC2);

            ref var adjustHandles = ref props._adjustHandles;
            // The first handle sits at y1 and the second at y2, the guides that bound the first
            // rectangle.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa1, 0d, 36745d, (ushort)65532, y1, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa2, 0d, mAdj2, (ushort)65530, y2, false));

            ref var connectionSites = ref props._connectionSites;
            // Six sites are added: four side sites at yC1 and yC2, and two at the constant 65527
            // with y4 and y1.
            connectionSites.Add(new ConnectionSite(0d, x2, yC1));
            connectionSites.Add(new ConnectionSite(0d, x2, yC2));
            connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, y4));
            connectionSites.Add(new ConnectionSite((ushort)65522, x1, yC1));
            connectionSites.Add(new ConnectionSite((ushort)65522, x1, yC2));
            connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, y1));

            // The text rectangle runs from y1 to y4, so it covers both rectangles and the gap
            // between them, not just one of them.
            props._textRect = new AdjRect(x1, y1, x2, y4);

            // The two rectangles are separate closed subpaths in one Geometry, the first between
            // y1 and y2 and the second between y3 and y4.
            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.LineTo(x2, y1);
            path.LineTo(x2, y2);
            path.LineTo(x1, y2);
            path.Close();
            path.MoveTo(x1, y3);
            path.LineTo(x2, y3);
            path.LineTo(x2, y4);
            path.LineTo(x1, y4);
            path.Close();
            props._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a single inset rectangle driven by one adjust value, with no arcs or diagonal
        /// edges.
        /// </summary>
        private static void SetupFrameGeometry(ShapeProperties props)
        {
            ref var store = ref props._shapeGuideStorage;
            ref var adjustValues = ref props._adjustValues;
            var pa1 = store.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 23520d));
            adjustValues.Add(pa1);

            ref var guides = ref props._shapeGuides;

            var a1 = store.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, pa1, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(a1);
            // The y inset scales by a1 over 200000, while the x inset dx1 uses the fixed 73490
            // over 200000, so only the vertical inset follows the handle.
            var dy1 = store.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)65533, a1, 200000d));
            guides.Add(dy1);
            var dx1 = store.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)65534, 73490d, 200000d));
            guides.Add(dx1);
            var y1 = store.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, dy1));
            guides.Add(y1);
            var y2 = store.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)65528, dy1, 0d));
            guides.Add(y2);
            var x1 = store.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, dx1));
            guides.Add(x1);
            var x2 = store.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)65527, dx1, 0d));
            guides.Add(x2);

            ref var adjustHandles = ref props._adjustHandles;
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa1, 0d, SHAPE_GUIDE_ADJUSTMENT, (ushort)65532, y1, false));

            ref var connectionSites = ref props._connectionSites;
            connectionSites.Add(new ConnectionSite(0d, x2, (ushort)65528));
            connectionSites.Add(new ConnectionSite((ushort)65520, (ushort)65527, y2));
            connectionSites.Add(new ConnectionSite((ushort)65522, x1, (ushort)65528));
            connectionSites.Add(new ConnectionSite((ushort)65526, (ushort)65527, y1));

            // The text rectangle matches the four corners of the closed path exactly.
            props._textRect = new AdjRect(x1, y1, x2, y2);

            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(x1, y1);
            path.LineTo(x2, y1);
            path.LineTo(x2, y2);
            path.LineTo(x1, y2);
            path.Close();
            props._paths.Add(ref path);
        }

        /// <summary>
        /// Builds a twelve-point closed outline from one adjust value, using an angle taken from
        /// two ushort constants and its sine, cosine and tangent.
        /// </summary>
        private static void SetupTrigGeometry(ShapeProperties props)
        {
            ref var store = ref props._shapeGuideStorage;
            ref var adjustValues = ref props._adjustValues;
            var pa1 = store.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 23520d));
            adjustValues.Add(pa1);

            ref var guides = ref props._shapeGuides;

            var a1 = store.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, pa1, 51965d));
            guides.Add(a1);
            // th is derived from a1 and is also the y position of the only handle, so that handle
            // moves as the value changes.
            var th = store.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, a1, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(th);
            // a, sa, ca and ta are computed once and then reused by most later guides, so they
            // must stay above them.
            var a = store.Add(new ShapeGuide("a", ShapeGuide.Formula.ArcTangent2, (ushort)65534, (ushort)65533));
            guides.Add(a);
            var sa = store.Add(new ShapeGuide("sa", ShapeGuide.Formula.sin, 1d, a));
            guides.Add(sa);
            var ca = store.Add(new ShapeGuide("ca", ShapeGuide.Formula.cos, 1d, a));
            guides.Add(ca);
            var ta = store.Add(new ShapeGuide("ta", ShapeGuide.Formula.tan, 1d, a));
            guides.Add(ta);
            // dl applies mod to the two ushort constants; rw and lM are derived from it, and xM
            // and yM combine lM with ca and sa.
            var dl = store.Add(new ShapeGuide("dl", ShapeGuide.Formula.mod, (ushort)65534, (ushort)65533, 0d));
            guides.Add(dl);
            var rw = store.Add(new ShapeGuide("rw", ShapeGuide.Formula.MultiplyDivide, dl, 51965d, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(rw);
            var lM = store.Add(new ShapeGuide("lM", ShapeGuide.Formula.AddSubtract, dl, 0d, rw));
            guides.Add(lM);
            var xM = store.Add(new ShapeGuide("xM", ShapeGuide.Formula.MultiplyDivide, ca, lM, 2d));
            guides.Add(xM);
            var yM = store.Add(new ShapeGuide("yM", ShapeGuide.Formula.MultiplyDivide, sa, lM, 2d));
            guides.Add(yM);
            var dxAM = store.Add(new ShapeGuide("dxAM", ShapeGuide.Formula.MultiplyDivide, sa, th, 2d));
            guides.Add(dxAM);
            var dyAM = store.Add(new ShapeGuide("dyAM", ShapeGuide.Formula.MultiplyDivide, ca, th, 2d));
            guides.Add(dyAM);
            // xA, yA, xB and yB offset the point xM,yM by dxAM and dyAM in opposite directions,
            // giving the two ends of one edge.
            var xA = store.Add(new ShapeGuide("xA", ShapeGuide.Formula.AddSubtract, xM, 0d, dxAM));
            guides.Add(xA);
            var yA = store.Add(new ShapeGuide("yA", ShapeGuide.Formula.AddSubtract, yM, dyAM, 0d));
            guides.Add(yA);
            var xB = store.Add(new ShapeGuide("xB", ShapeGuide.Formula.AddSubtract, xM, dxAM, 0d));
            guides.Add(xB);
            var yB = store.Add(new ShapeGuide("yB", ShapeGuide.Formula.AddSubtract, yM, 0d, dyAM));
            guides.Add(yB);
            var xBC = store.Add(new ShapeGuide("xBC", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, xB));
            guides.Add(xBC);
            var yBC = store.Add(new ShapeGuide("yBC", ShapeGuide.Formula.MultiplyDivide, xBC, ta, 1d));
            guides.Add(yBC);
            var yC = store.Add(new ShapeGuide("yC", ShapeGuide.Formula.AddSubtract, yBC, yB, 0d));
            guides.Add(yC);
            // xD and xE pair with xB and xA through the constant 65530, and yG, yH and yI pair
            // with yA, yB and yC through 65529.
            var xD = store.Add(new ShapeGuide("xD", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, xB));
            guides.Add(xD);
            var xE = store.Add(new ShapeGuide("xE", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, xA));
            guides.Add(xE);
            var yFE = store.Add(new ShapeGuide("yFE", ShapeGuide.Formula.AddSubtract, (ushort)65528, 0d, yA));
            guides.Add(yFE);
            // xFE divides yFE by ta, and xF and xL apply it to xE and xA for the two points that
            // sit on the constant 65528.
            var xFE = store.Add(new ShapeGuide("xFE", ShapeGuide.Formula.MultiplyDivide, yFE, 1d, ta));
            guides.Add(xFE);
            var xF = store.Add(new ShapeGuide("xF", ShapeGuide.Formula.AddSubtract, xE, 0d, xFE));
            guides.Add(xF);
            var xL = store.Add(new ShapeGuide("xL", ShapeGuide.Formula.AddSubtract, xA, xFE, 0d));
            guides.Add(xL);
            var yG = store.Add(new ShapeGuide("yG", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, yA));
            guides.Add(yG);
            var yH = store.Add(new ShapeGuide("yH", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, yB));
            guides.Add(yH);
            var yI = store.Add(new ShapeGuide("yI", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, yC));
            guides.Add(yI);
            var xC2 = store.Add(new ShapeGuide("xC2", ShapeGuide.Formula.AddSubtract, (ushort)65530, 0d, xM));
            guides.Add(xC2);
            var yC3 = store.Add(new ShapeGuide("yC3", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, yM));
            guides.Add(yC3);

            ref var adjustHandles = ref props._adjustHandles;
            // The single handle is placed at the constant 65532 and th, with limits 0 and 51965
            // that match the pin on a1.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, pa1, 0d, 51965d, (ushort)65532, th, false));

            ref var connectionSites = ref props._connectionSites;
            // The four sites combine xM or xC2 with yM or yC3, and each uses a different leading
            // constant.
            connectionSites.Add(new ConnectionSite((ushort)65522, xM, yM));
            connectionSites.Add(new ConnectionSite((ushort)65526, xC2, yM));
            connectionSites.Add(new ConnectionSite(0d, xC2, yC3));
            connectionSites.Add(new ConnectionSite((ushort)65520, xM, yC3));

            // The text rectangle is taken from xA, yB, xE and yH, points on the outline rather
            // than the ushort constants.
            props._textRect = new AdjRect(xA, yB, xE, yH);

            // The outline visits twelve points: the first six use yA, yB, yC, yB, yA and 65528,
            // and the last six use yG, yH, yI, yH, yG and 65528, before Close joins the last point
            // back to xA,yA.
            Geometry path = Geometry.DefaultPreset;
            path.MoveTo(xA, yA);
            path.LineTo(xB, yB);
            path.LineTo((ushort)65527, yC);
            path.LineTo(xD, yB);
            path.LineTo(xE, yA);
            path.LineTo(xF, (ushort)65528);
            path.LineTo(xE, yG);
            path.LineTo(xD, yH);
            path.LineTo((ushort)65527, yI);
            path.LineTo(xB, yH);
            path.LineTo(xA, yG);
            path.LineTo(xL, (ushort)65528);
            path.Close();
            props._paths.Add(ref path);
        }
    }
}
