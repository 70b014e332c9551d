/*
 * Builds preset drawing data for several shapes by filling a ShapeProperties instance: adjust
 * values, computed guides, adjust handles, connection sites, a text rectangle and one or more
 * Geometry paths. Each Build method registers its guides in dependency order, because every guide
 * may refer to ids returned by earlier guideStorage.Add calls or to the fixed PresetGuide ids.
 * Paths then refer to those ids in place of literal coordinates. Multi-path shapes stack copies of
 * one outline with different _stroke, _3dExtrusion and _fillMode settings, so fill, darkened fill
 * and outline are kept in separate paths.
 */
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance
    {
        /// <summary>
        /// Fixed guide ids at the top of the ushort range, passed wherever a guide id from
        /// guideStorage.Add could be passed (ShapeGuide operands, ConnectionSite, AdjRect, MoveTo,
        /// LineTo, ArcTo). Ids handed out by guideStorage.Add must not collide with these values.
        /// </summary>
        private static class PresetGuide
        {
            internal const ushort Width = 65534;
            internal const ushort Left = 65532;
            internal const ushort Top = 65531;
            internal const ushort Right = 65530;
            internal const ushort Bottom = 65529;
            internal const ushort VerticalCenter = 65528;
            internal const ushort HorizontalCenter = 65527;
            internal const ushort ThreeQuarterCircle = 65526;
            internal const ushort HalfCircle = 65522;
            internal const ushort QuarterCircle = 65520;
            internal const ushort ShortSide = 65517;
            internal const ushort HalfWidth = 65510;
            internal const ushort HalfHeight = 65501;
        }

        /// <summary>
        /// Fills prop with a rectangle around an inner outline of straight segments and four arcs,
        /// both centred on the shape. It adds no adjust values or handles, so the guides depend
        /// only on ShortSide and the two centre guides. It produces four paths: a filled unstroked
        /// rectangle with the inner outline, the inner outline again with Darken fill, a stroked
        /// unfilled copy of the inner outline, and a stroked unfilled outer rectangle.
        /// </summary>
        private static void BuildBevelGeometry(ShapeProperties prop)
        {
            // Ref locals make each Add act on the fields inside prop itself; with a value-type
            // storage, a plain local would receive a copy and the guides would be lost.
            ref var guideStorage = ref prop._shapeGuideStorage;
            ref var guides = ref prop._shapeGuides;

            // dx2 is the half-size of the inner square, 3/8 of the short side. With ShortSide 160
            // and both centres at 100, dx2 is 60, and g9..g12 below become 40, 160, 40 and 160.
            ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, 3d, 8d));
            guides.Add(dx2);

            // g9 and g10 are the top and bottom of the inner square (VerticalCenter minus and plus
            // dx2); g11 and g12 are its left and right, taken the same way from HorizontalCenter.
            ushort g9 = guideStorage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, 0d, dx2));
            guides.Add(g9);
            ushort g10 = guideStorage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, dx2, 0d));
            guides.Add(g10);
            ushort g11 = guideStorage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, 0d, dx2));
            guides.Add(g11);
            ushort g12 = guideStorage.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, dx2, 0d));
            guides.Add(g12);

            // g13 is 3/4 of the short side, which is the inner square's full width (2 * dx2).
            // g14..g18 are fixed fractions of it: with g13 = 120 they are 105, 90, 75, 45 and 30.
            ushort g13 = guideStorage.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, 3d, 4d));
            guides.Add(g13);

            ushort g14 = guideStorage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, 7d, 8d));
            guides.Add(g14);
            ushort g15 = guideStorage.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, g13, 3d, 4d));
            guides.Add(g15);
            ushort g16 = guideStorage.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, g13, 5d, 8d));
            guides.Add(g16);
            ushort g17 = guideStorage.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, g13, 3d, 8d));
            guides.Add(g17);
            ushort g18 = guideStorage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, g13, 1d, 4d));
            guides.Add(g18);
            // g19..g21 offset those fractions from the square's top g9, and g22..g26 offset them
            // from its left g11. In the example, g19 = 130, g20 = 115, g21 = 70, g22 = 145, g23 =
            // 130, g24 = 115, g25 = 85 and g26 = 70.
            ushort g19 = guideStorage.Add(new ShapeGuide("g19", ShapeGuide.Formula.AddSubtract, g9, g15, 0d));
            guides.Add(g19);
            ushort g20 = guideStorage.Add(new ShapeGuide("g20", ShapeGuide.Formula.AddSubtract, g9, g16, 0d));
            guides.Add(g20);
            ushort g21 = guideStorage.Add(new ShapeGuide("g21", ShapeGuide.Formula.AddSubtract, g9, g18, 0d));
            guides.Add(g21);
            ushort g22 = guideStorage.Add(new ShapeGuide("g22", ShapeGuide.Formula.AddSubtract, g11, g14, 0d));
            guides.Add(g22);
            ushort g23 = guideStorage.Add(new ShapeGuide("g23", ShapeGuide.Formula.AddSubtract, g11, g15, 0d));
            guides.Add(g23);
            ushort g24 = guideStorage.Add(new ShapeGuide("g24", ShapeGuide.Formula.AddSubtract, g11, g16, 0d));
            guides.Add(g24);
            ushort g25 = guideStorage.Add(new ShapeGuide("g25", ShapeGuide.Formula.AddSubtract, g11, g17, 0d));
            guides.Add(g25);
            ushort g26 = guideStorage.Add(new ShapeGuide("g26", ShapeGuide.Formula.AddSubtract, g11, g18, 0d));
            guides.Add(g26);

            // g27 is 1/8 of g13 (15 in the example) and is used as the radius of the small arcs.
            // g17 (45) is the radius of the large arcs.
            ushort g27 = guideStorage.Add(new ShapeGuide("g27", ShapeGuide.Formula.MultiplyDivide, g13, 1d, 8d));
            guides.Add(g27);

            // Four sites, one at the middle of each side of the bounding box. Each site is given
            // the angle guide for its side: 0 for the right edge, then QuarterCircle, HalfCircle
            // and ThreeQuarterCircle for bottom, left and top.
            ref var connectionSites = ref prop._connectionSites;
            connectionSites.Add(new ConnectionSite(0d, PresetGuide.Right, PresetGuide.VerticalCenter));
            connectionSites.Add(new ConnectionSite(PresetGuide.QuarterCircle, PresetGuide.HorizontalCenter, PresetGuide.Bottom));
            connectionSites.Add(new ConnectionSite(PresetGuide.HalfCircle, PresetGuide.Left, PresetGuide.VerticalCenter));
            connectionSites.Add(new ConnectionSite(PresetGuide.ThreeQuarterCircle, PresetGuide.HorizontalCenter, PresetGuide.Top));

            // Text may use the whole bounding box, because the text rectangle is made only from
            // the edge guides.
            prop._textRect = new AdjRect(PresetGuide.Left, PresetGuide.Top, PresetGuide.Right, PresetGuide.Bottom);
            var g = Geometry.DefaultPreset;
            // The first path holds two closed subpaths: the full rectangle and, below, the inner
            // outline.
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Left, PresetGuide.Bottom);
            g.Close();

            // Inner outline, traced with the example numbers: (160,70) to (130,40) to (100,70) to
            // (115,70) to (115,115), then an arc of radius 15, on to (85,130) and another arc.
            // From (70,70) it goes to (40,70) and (40,115), then an arc of radius 45, to
            // (100,160), another arc of radius 45, and back to (145,70).
            g.MoveTo(g12, g21);
            g.LineTo(g23, g9);
            g.LineTo(PresetGuide.HorizontalCenter, g21);
            g.LineTo(g24, g21);
            g.LineTo(g24, g20);
            g.ArcTo(g27, g27, 0d, PresetGuide.QuarterCircle);
            g.LineTo(g25, g19);
            g.ArcTo(g27, g27, PresetGuide.QuarterCircle, PresetGuide.QuarterCircle);
            g.LineTo(g26, g21);
            g.LineTo(g11, g21);
            g.LineTo(g11, g20);
            // A negative sweep reverses the arc direction, so the larger radius g17 traces the
            // outer side of the loop that the g27 arcs trace on the inside.
            g.ArcTo(g17, g17, PresetGuide.HalfCircle, -5400000d);
            g.LineTo(PresetGuide.HorizontalCenter, g10);
            g.ArcTo(g17, g17, PresetGuide.QuarterCircle, -5400000d);
            g.LineTo(g22, g21);
            g.Close();

            // This path only fills. The outline is drawn by the third and fourth paths, and
            // extrusion is switched off for it as well.
            g._stroke = false;
            g._3dExtrusion = false;

            prop._paths.Add(ref g);

            // Reassigning g starts the next path from DefaultPreset instead of adding subpaths and
            // flags to the one just stored. Every later path in these methods relies on this.
            g = Geometry.DefaultPreset;
            g.MoveTo(g12, g21);
            g.LineTo(g23, g9);
            g.LineTo(PresetGuide.HorizontalCenter, g21);
            g.LineTo(g24, g21);
            g.LineTo(g24, g20);
            g.ArcTo(g27, g27, 0d, PresetGuide.QuarterCircle);
            g.LineTo(g25, g19);
            g.ArcTo(g27, g27, PresetGuide.QuarterCircle, PresetGuide.QuarterCircle);
            g.LineTo(g26, g21);
            g.LineTo(g11, g21);
            g.LineTo(g11, g20);
            g.ArcTo(g17, g17, PresetGuide.HalfCircle, -5400000d);
            g.LineTo(PresetGuide.HorizontalCenter, g10);
            g.ArcTo(g17, g17, PresetGuide.QuarterCircle, -5400000d);
            g.LineTo(g22, g21);
            g.Close();

            g._stroke = false;
            g._3dExtrusion = false;
            // Same outline as the inner subpath above, without the rectangle, filled with the
            // Darken mode. Only the inner outline gets this darker layer.
            g._fillMode = GeometryFillMode.Darken;

            prop._paths.Add(ref g);

            // The same outline walked in the opposite order, starting from (160,70) towards
            // (145,70). It is the stroked copy: _stroke is left as DefaultPreset sets it.
            g = Geometry.DefaultPreset;
            g.MoveTo(g12, g21);
            g.LineTo(g22, g21);
            g.LineTo(g22, g20);
            g.ArcTo(g17, g17, 0d, PresetGuide.QuarterCircle);
            g.LineTo(g25, g10);
            g.ArcTo(g17, g17, PresetGuide.QuarterCircle, PresetGuide.QuarterCircle);
            g.LineTo(g11, g21);
            g.LineTo(g26, g21);
            g.LineTo(g26, g20);
            g.ArcTo(g27, g27, PresetGuide.HalfCircle, -5400000d);
            g.LineTo(PresetGuide.HorizontalCenter, g19);
            g.ArcTo(g27, g27, PresetGuide.QuarterCircle, -5400000d);
            g.LineTo(g24, g21);
            g.LineTo(PresetGuide.HorizontalCenter, g21);
            g.LineTo(g23, g9);
            g.Close();

            // No fill, so this path adds only the outline strokes on top of the two filled layers.
            g._3dExtrusion = false;
            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);

            // The last path strokes the bounding rectangle with no fill and leaves extrusion as
            // the preset sets it.
            g = Geometry.DefaultPreset;
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Left, PresetGuide.Bottom);
            g.Close();

            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);
        }

        /// <summary>
        /// Builds a layout like the bevel method, with the same guide prefix (dx2 and g9..g13),
        /// connection sites and text rectangle. The inner figure is instead a closed six-sided
        /// polygon plus three open line segments to its right. The four paths follow the same
        /// pattern: filled rectangle with polygon, polygon with Darken fill, stroked polygon with
        /// the three segments, and the stroked outer rectangle.
        /// </summary>
        private static void BuildFrameGeometry(ShapeProperties prop)
        {
            ref var guideStorage = ref prop._shapeGuideStorage;
            ref var guides = ref prop._shapeGuides;

            // Identical to the bevel prefix. With ShortSide 160 and both centres at 100: dx2 = 60,
            // g9 = 40, g10 = 160, g11 = 40, g12 = 160, g13 = 120.
            ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, 3d, 8d));
            guides.Add(dx2);

            ushort g9 = guideStorage.Add(new ShapeGuide("g9", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, 0d, dx2));
            guides.Add(g9);
            ushort g10 = guideStorage.Add(new ShapeGuide("g10", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, dx2, 0d));
            guides.Add(g10);
            ushort g11 = guideStorage.Add(new ShapeGuide("g11", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, 0d, dx2));
            guides.Add(g11);
            ushort g12 = guideStorage.Add(new ShapeGuide("g12", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, dx2, 0d));
            guides.Add(g12);

            ushort g13 = guideStorage.Add(new ShapeGuide("g13", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, 3d, 4d));
            guides.Add(g13);

            // g14..g19 take 1/8, 5/16, 5/8, 11/16, 3/4 and 7/8 of g13, giving 15, 37.5, 75, 82.5,
            // 90 and 105 in the example.
            ushort g14 = guideStorage.Add(new ShapeGuide("g14", ShapeGuide.Formula.MultiplyDivide, g13, 1d, 8d));
            guides.Add(g14);
            ushort g15 = guideStorage.Add(new ShapeGuide("g15", ShapeGuide.Formula.MultiplyDivide, g13, 5d, 16d));
            guides.Add(g15);
            ushort g16 = guideStorage.Add(new ShapeGuide("g16", ShapeGuide.Formula.MultiplyDivide, g13, 5d, 8d));
            guides.Add(g16);
            ushort g17 = guideStorage.Add(new ShapeGuide("g17", ShapeGuide.Formula.MultiplyDivide, g13, 11d, 16d));
            guides.Add(g17);
            ushort g18 = guideStorage.Add(new ShapeGuide("g18", ShapeGuide.Formula.MultiplyDivide, g13, 3d, 4d));
            guides.Add(g18);
            ushort g19 = guideStorage.Add(new ShapeGuide("g19", ShapeGuide.Formula.MultiplyDivide, g13, 7d, 8d));
            guides.Add(g19);
            // Vertical positions are offsets from g9: g20 = 55, g21 = 77.5, g22 = 122.5, g23 =
            // 145. Horizontal positions are offsets from g11: g24 = 77.5, g25 = 115, g26 = 130.
            ushort g20 = guideStorage.Add(new ShapeGuide("g20", ShapeGuide.Formula.AddSubtract, g9, g14, 0d));
            guides.Add(g20);
            ushort g21 = guideStorage.Add(new ShapeGuide("g21", ShapeGuide.Formula.AddSubtract, g9, g15, 0d));
            guides.Add(g21);
            ushort g22 = guideStorage.Add(new ShapeGuide("g22", ShapeGuide.Formula.AddSubtract, g9, g17, 0d));
            guides.Add(g22);
            ushort g23 = guideStorage.Add(new ShapeGuide("g23", ShapeGuide.Formula.AddSubtract, g9, g19, 0d));
            guides.Add(g23);
            ushort g24 = guideStorage.Add(new ShapeGuide("g24", ShapeGuide.Formula.AddSubtract, g11, g15, 0d));
            guides.Add(g24);
            ushort g25 = guideStorage.Add(new ShapeGuide("g25", ShapeGuide.Formula.AddSubtract, g11, g16, 0d));
            guides.Add(g25);
            ushort g26 = guideStorage.Add(new ShapeGuide("g26", ShapeGuide.Formula.AddSubtract, g11, g18, 0d));
            guides.Add(g26);

            ref var connectionSites = ref prop._connectionSites;
            connectionSites.Add(new ConnectionSite(0d, PresetGuide.Right, PresetGuide.VerticalCenter));
            connectionSites.Add(new ConnectionSite(PresetGuide.QuarterCircle, PresetGuide.HorizontalCenter, PresetGuide.Bottom));
            connectionSites.Add(new ConnectionSite(PresetGuide.HalfCircle, PresetGuide.Left, PresetGuide.VerticalCenter));
            connectionSites.Add(new ConnectionSite(PresetGuide.ThreeQuarterCircle, PresetGuide.HorizontalCenter, PresetGuide.Top));

            prop._textRect = new AdjRect(PresetGuide.Left, PresetGuide.Top, PresetGuide.Right, PresetGuide.Bottom);
            var g = Geometry.DefaultPreset;
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Left, PresetGuide.Bottom);
            g.Close();

            // Polygon in the example: (40,77.5), (40,122.5), (77.5,122.5), (115,160), (115,40),
            // (77.5,77.5), then closed. It is the inner subpath of the filled first path.
            g.MoveTo(g11, g21);
            g.LineTo(g11, g22);
            g.LineTo(g24, g22);
            g.LineTo(g25, g10);
            g.LineTo(g25, g9);
            g.LineTo(g24, g21);
            g.Close();

            g._stroke = false;
            g._3dExtrusion = false;

            prop._paths.Add(ref g);

            // Same polygon alone with Darken fill, layered over the first path's fill.
            g = Geometry.DefaultPreset;
            g.MoveTo(g11, g21);
            g.LineTo(g11, g22);
            g.LineTo(g24, g22);
            g.LineTo(g25, g10);
            g.LineTo(g25, g9);
            g.LineTo(g24, g21);
            g.Close();

            g._stroke = false;
            g._3dExtrusion = false;
            g._fillMode = GeometryFillMode.Darken;

            prop._paths.Add(ref g);

            // The stroked copy walks the polygon in reverse, then adds three open segments that
            // are never closed.
            g = Geometry.DefaultPreset;
            g.MoveTo(g11, g21);
            g.LineTo(g24, g21);
            g.LineTo(g25, g9);
            g.LineTo(g25, g10);
            g.LineTo(g24, g22);
            g.LineTo(g11, g22);
            g.Close();
            // Each MoveTo starts a new open segment from x = g26 to x = g12. In the example the
            // segments run (130,77.5)-(160,55), (130,100)-(160,100) and (130,122.5)-(160,145).
            g.MoveTo(g26, g21);
            g.LineTo(g12, g20);
            g.MoveTo(g26, PresetGuide.VerticalCenter);
            g.LineTo(g12, PresetGuide.VerticalCenter);
            g.MoveTo(g26, g22);
            g.LineTo(g12, g23);

            g._3dExtrusion = false;
            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);

            // Stroked, unfilled outline of the whole bounding box, drawn last.
            g = Geometry.DefaultPreset;
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Left, PresetGuide.Bottom);
            g.Close();

            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);
        }

        /// <summary>
        /// Builds a wedge of the ellipse inscribed in the box. Two angle adjust values set its
        /// start and end, each moved by a polar handle sitting on the ellipse. The guides turn the
        /// angles into endpoints, a positive sweep, connection-site angles and a text rectangle
        /// bounding the wedge. The wedge is filled by one path and its arc alone is outlined by a
        /// second.
        /// </summary>
        private static void BuildPieGeometry(ShapeProperties prop)
        {
            ref var guideStorage = ref prop._shapeGuideStorage;
            ref var adjustValues = ref prop._adjustValues;

            // Default start 16200000 and end 0. These are the raw values the guides below pin and
            // subtract.
            ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16200000d));
            adjustValues.Add(adj1);
            ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0d));
            adjustValues.Add(adj2);

            ref var guides = ref prop._shapeGuides;

            // pin keeps each angle between 0 and PIE_360_DEGREE_ADJUSTMENT, the same range the
            // polar handles use.
            ushort stAng = guideStorage.Add(new ShapeGuide("stAng", ShapeGuide.Formula.pin, 0d, adj1, PIE_360_DEGREE_ADJUSTMENT));
            guides.Add(stAng);
            ushort enAng = guideStorage.Add(new ShapeGuide("enAng", ShapeGuide.Formula.pin, 0d, adj2, PIE_360_DEGREE_ADJUSTMENT));
            guides.Add(enAng);
            // sw11 is end minus start, and sw12 is that plus 21600000. swAng chooses between them
            // by IfElse on sw11. With the defaults, sw11 = -16200000 and sw12 = 5400000.
            ushort sw11 = guideStorage.Add(new ShapeGuide("sw11", ShapeGuide.Formula.AddSubtract, enAng, 0d, stAng));
            guides.Add(sw11);
            ushort sw12 = guideStorage.Add(new ShapeGuide("sw12", ShapeGuide.Formula.AddSubtract, sw11, 21600000d, 0d));
            guides.Add(sw12);
            ushort swAng = guideStorage.Add(new ShapeGuide("swAng", ShapeGuide.Formula.IfElse, sw11, sw11, sw12));
            guides.Add(swAng);
            // wt1 and ht1 apply sin and cos of the start angle to the half-width and half-height.
            // dx1 and dy1 then feed them through CosAtan2 and SinAtan2 to get the start point's
            // offset from the centre on the ellipse; wt2..dy2 do the same for the end angle.
            ushort wt1 = guideStorage.Add(new ShapeGuide("wt1", ShapeGuide.Formula.sin, PresetGuide.HalfWidth, stAng));
            guides.Add(wt1);
            ushort ht1 = guideStorage.Add(new ShapeGuide("ht1", ShapeGuide.Formula.cos, PresetGuide.HalfHeight, stAng));
            guides.Add(ht1);
            ushort dx1 = guideStorage.Add(new ShapeGuide("dx1", ShapeGuide.Formula.CosAtan2, PresetGuide.HalfWidth, ht1, wt1));
            guides.Add(dx1);
            ushort dy1 = guideStorage.Add(new ShapeGuide("dy1", ShapeGuide.Formula.SinAtan2, PresetGuide.HalfHeight, ht1, wt1));
            guides.Add(dy1);
            ushort wt2 = guideStorage.Add(new ShapeGuide("wt2", ShapeGuide.Formula.sin, PresetGuide.HalfWidth, enAng));
            guides.Add(wt2);
            ushort ht2 = guideStorage.Add(new ShapeGuide("ht2", ShapeGuide.Formula.cos, PresetGuide.HalfHeight, enAng));
            guides.Add(ht2);
            ushort dx2 = guideStorage.Add(new ShapeGuide("dx2", ShapeGuide.Formula.CosAtan2, PresetGuide.HalfWidth, ht2, wt2));
            guides.Add(dx2);
            ushort dy2 = guideStorage.Add(new ShapeGuide("dy2", ShapeGuide.Formula.SinAtan2, PresetGuide.HalfHeight, ht2, wt2));
            guides.Add(dy2);
            // x1,y1 (start) and x2,y2 (end) are the centre plus those offsets. The first path
            // starts at x1,y1, and the handles and connection sites are placed on these points.
            ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, dx1, 0d));
            guides.Add(x1);
            ushort y1 = guideStorage.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, dy1, 0d));
            guides.Add(y1);
            ushort x2 = guideStorage.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, PresetGuide.HorizontalCenter, dx2, 0d));
            guides.Add(x2);
            ushort y2 = guideStorage.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, PresetGuide.VerticalCenter, dy2, 0d));
            guides.Add(y2);
            // sw0 is 21600000 minus the start, and da1 is the sweep minus sw0. ir uses da1 to
            // choose between the box's Right edge and the larger endpoint x (g1).
            ushort sw0 = guideStorage.Add(new ShapeGuide("sw0", ShapeGuide.Formula.AddSubtract, 21600000d, 0d, stAng));
            guides.Add(sw0);
            ushort da1 = guideStorage.Add(new ShapeGuide("da1", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw0));
            guides.Add(da1);
            ushort g1 = guideStorage.Add(new ShapeGuide("g1", ShapeGuide.Formula.max, x1, x2));
            guides.Add(g1);
            // The same test is repeated for the other three sides. sw1..sw3 with 27000000 feed da2
            // for ib (Bottom or larger y), sw4..sw6 with 32400000 feed da3 for il (Left or smaller
            // x), and sw7..sw9 with 37800000 feed da4 for it (Top or smaller y).
            ushort ir = guideStorage.Add(new ShapeGuide("ir", ShapeGuide.Formula.IfElse, da1, PresetGuide.Right, g1));
            guides.Add(ir);
            ushort sw1 = guideStorage.Add(new ShapeGuide("sw1", ShapeGuide.Formula.AddSubtract, PresetGuide.QuarterCircle, 0d, stAng));
            guides.Add(sw1);
            ushort sw2 = guideStorage.Add(new ShapeGuide("sw2", ShapeGuide.Formula.AddSubtract, 27000000d, 0d, stAng));
            guides.Add(sw2);
            ushort sw3 = guideStorage.Add(new ShapeGuide("sw3", ShapeGuide.Formula.IfElse, sw1, sw1, sw2));
            guides.Add(sw3);
            ushort da2 = guideStorage.Add(new ShapeGuide("da2", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw3));
            guides.Add(da2);
            ushort g5 = guideStorage.Add(new ShapeGuide("g5", ShapeGuide.Formula.max, y1, y2));
            guides.Add(g5);
            ushort ib = guideStorage.Add(new ShapeGuide("ib", ShapeGuide.Formula.IfElse, da2, PresetGuide.Bottom, g5));
            guides.Add(ib);
            ushort sw4 = guideStorage.Add(new ShapeGuide("sw4", ShapeGuide.Formula.AddSubtract, PresetGuide.HalfCircle, 0d, stAng));
            guides.Add(sw4);
            ushort sw5 = guideStorage.Add(new ShapeGuide("sw5", ShapeGuide.Formula.AddSubtract, 32400000d, 0d, stAng));
            guides.Add(sw5);
            ushort sw6 = guideStorage.Add(new ShapeGuide("sw6", ShapeGuide.Formula.IfElse, sw4, sw4, sw5));
            guides.Add(sw6);
            ushort da3 = guideStorage.Add(new ShapeGuide("da3", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw6));
            guides.Add(da3);
            ushort g9 = guideStorage.Add(new ShapeGuide("g9", ShapeGuide.Formula.min, x1, x2));
            guides.Add(g9);
            ushort il = guideStorage.Add(new ShapeGuide("il", ShapeGuide.Formula.IfElse, da3, PresetGuide.Left, g9));
            guides.Add(il);
            ushort sw7 = guideStorage.Add(new ShapeGuide("sw7", ShapeGuide.Formula.AddSubtract, PresetGuide.ThreeQuarterCircle, 0d, stAng));
            guides.Add(sw7);
            ushort sw8 = guideStorage.Add(new ShapeGuide("sw8", ShapeGuide.Formula.AddSubtract, 37800000d, 0d, stAng));
            guides.Add(sw8);
            ushort sw9 = guideStorage.Add(new ShapeGuide("sw9", ShapeGuide.Formula.IfElse, sw7, sw7, sw8));
            guides.Add(sw9);
            ushort da4 = guideStorage.Add(new ShapeGuide("da4", ShapeGuide.Formula.AddSubtract, swAng, 0d, sw9));
            guides.Add(da4);
            ushort g13 = guideStorage.Add(new ShapeGuide("g13", ShapeGuide.Formula.min, y1, y2));
            guides.Add(g13);
            ushort it = guideStorage.Add(new ShapeGuide("it", ShapeGuide.Formula.IfElse, da4, PresetGuide.Top, g13));
            guides.Add(it);
            // cang1 is the start angle minus QuarterCircle, and cang2 is the end angle plus
            // QuarterCircle. cang3, from AddDivide with divisor 2, is halfway between them and is
            // the angle given to the centre connection site.
            ushort cang1 = guideStorage.Add(new ShapeGuide("cang1", ShapeGuide.Formula.AddSubtract, stAng, 0d, PresetGuide.QuarterCircle));
            guides.Add(cang1);
            ushort cang2 = guideStorage.Add(new ShapeGuide("cang2", ShapeGuide.Formula.AddSubtract, enAng, PresetGuide.QuarterCircle, 0d));
            guides.Add(cang2);
            ushort cang3 = guideStorage.Add(new ShapeGuide("cang3", ShapeGuide.Formula.AddDivide, cang1, cang2, 2d));
            guides.Add(cang3);

            ref var adjustHandles = ref prop._adjustHandles;
            // Polar handles for the raw adj1 and adj2, limited to the same range the guides pin
            // to. Each is drawn at the endpoint its value produces.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj1, 0d, PIE_360_DEGREE_ADJUSTMENT, x1, y1, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.Polar, adj2, 0d, PIE_360_DEGREE_ADJUSTMENT, x2, y2, false));

            ref var connectionSites = ref prop._connectionSites;
            // Sites at the start point, the centre and the end point, in that order.
            connectionSites.Add(new ConnectionSite(cang1, x1, y1));
            connectionSites.Add(new ConnectionSite(cang3, PresetGuide.HorizontalCenter, PresetGuide.VerticalCenter));
            connectionSites.Add(new ConnectionSite(cang2, x2, y2));

            // Text is confined to the box spanned by il, it, ir and ib rather than the whole
            // shape.
            prop._textRect = new AdjRect(il, it, ir, ib);
            var g = Geometry.DefaultPreset;
            // Closed wedge: arc from the start point with the half-width and half-height radii
            // over swAng, then a line to the centre. It is filled but unstroked.
            g.MoveTo(x1, y1);
            g.ArcTo(PresetGuide.HalfWidth, PresetGuide.HalfHeight, stAng, swAng);
            g.LineTo(PresetGuide.HorizontalCenter, PresetGuide.VerticalCenter);
            g.Close();

            g._stroke = false;
            g._3dExtrusion = false;

            prop._paths.Add(ref g);

            // Arc only, not closed and unfilled, so only the curved edge is outlined; the two
            // radii belong to the unstroked first path.
            g = Geometry.DefaultPreset;
            g.MoveTo(x1, y1);
            g.ArcTo(PresetGuide.HalfWidth, PresetGuide.HalfHeight, stAng, swAng);
            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);
        }

        /// <summary>
        /// Builds a single closed path from four adjust values that act as fractions of ShortSide
        /// over SHAPE_GUIDE_ADJUSTMENT. In the order the guides compute them, they set the band
        /// thickness (adj1), the offset aw2 used for the tip and band placement (adj2), the length
        /// ah cut from the right edge (adj3) and the outer corner radius bd (adj4). Two limits are
        /// derived from other values, so the guides are ordered to pin those values before the
        /// values they limit.
        /// </summary>
        private static void BuildBlockArcGeometry(ShapeProperties prop)
        {
            ref var guideStorage = ref prop._shapeGuideStorage;
            ref var adjustValues = ref prop._adjustValues;
            ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj1);
            ushort adj2 = guideStorage.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj2);
            ushort adj3 = guideStorage.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            adjustValues.Add(adj3);
            ushort adj4 = guideStorage.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 43750d));
            adjustValues.Add(adj4);

            ref var guides = ref prop._shapeGuides;

            // adj2 is pinned first because it sets the upper limit for adj1. For example, if a2
            // evaluates to 25000, maxAdj1 is 50000, and an adj1 of 60000 is pinned down to 50000.
            ushort a2 = guideStorage.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(a2);
            ushort maxAdj1 = guideStorage.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            guides.Add(maxAdj1);
            ushort a1 = guideStorage.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            guides.Add(a1);
            ushort a3 = guideStorage.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, BLOCK_ARC_SIZE_ADJUSTMENT));
            guides.Add(a3);
            // th, aw2 and ah scale ShortSide by a1, a2 and a3 over SHAPE_GUIDE_ADJUSTMENT. dh2 is
            // aw2 minus half of th and is used as the top of the band.
            ushort th = guideStorage.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, a1, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(th);
            ushort aw2 = guideStorage.Add(new ShapeGuide("aw2", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, a2, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(aw2);
            ushort th2 = guideStorage.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, th, 1d, 2d));
            guides.Add(th2);
            ushort dh2 = guideStorage.Add(new ShapeGuide("dh2", ShapeGuide.Formula.AddSubtract, aw2, 0d, th2));
            guides.Add(dh2);
            ushort ah = guideStorage.Add(new ShapeGuide("ah", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, a3, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(ah);

            // bs is the smaller of the room left horizontally (Right - ah) and vertically (Bottom
            // - dh2). maxAdj4 converts bs back into adjust units, so the radius bd computed from
            // the pinned a4 cannot exceed bs.
            ushort bw = guideStorage.Add(new ShapeGuide("bw", ShapeGuide.Formula.AddSubtract, PresetGuide.Right, 0d, ah));
            guides.Add(bw);
            ushort bh = guideStorage.Add(new ShapeGuide("bh", ShapeGuide.Formula.AddSubtract, PresetGuide.Bottom, 0d, dh2));
            guides.Add(bh);
            ushort bs = guideStorage.Add(new ShapeGuide("bs", ShapeGuide.Formula.min, bw, bh));
            guides.Add(bs);
            ushort maxAdj4 = guideStorage.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, bs, PresetGuide.ShortSide));
            guides.Add(maxAdj4);
            ushort a4 = guideStorage.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0d, adj4, maxAdj4));
            guides.Add(a4);
            ushort bd = guideStorage.Add(new ShapeGuide("bd", ShapeGuide.Formula.MultiplyDivide, PresetGuide.ShortSide, a4, SHAPE_GUIDE_ADJUSTMENT));
            guides.Add(bd);

            // The inner radius is the outer radius minus the band thickness, clamped at 0 by max.
            // When th reaches or passes bd, the inner corner collapses to a point instead of
            // getting a negative radius.
            ushort bd3 = guideStorage.Add(new ShapeGuide("bd3", ShapeGuide.Formula.AddSubtract, bd, 0d, th));
            guides.Add(bd3);
            ushort bd2 = guideStorage.Add(new ShapeGuide("bd2", ShapeGuide.Formula.max, bd3, 0d));
            guides.Add(bd2);
            // x3 is where the inner arc begins (th + bd2). x4 is the base of the tip, ah in from
            // the right edge.
            ushort x3 = guideStorage.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, th, bd2, 0d));
            guides.Add(x3);
            ushort x4 = guideStorage.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, PresetGuide.Right, 0d, ah));
            guides.Add(x4);

            // y3 is the lower side of the band (dh2 + th), and y4 lies a further dh2 below. y5 is
            // where the outer arc meets the left edge (dh2 + bd).
            ushort y3 = guideStorage.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, dh2, th, 0d));
            guides.Add(y3);
            ushort y4 = guideStorage.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, y3, dh2, 0d));
            guides.Add(y4);
            ushort y5 = guideStorage.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, dh2, bd, 0d));
            guides.Add(y5);
            ushort y6 = guideStorage.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, y3, bd2, 0d));
            guides.Add(y6);

            ref var adjustHandles = ref prop._adjustHandles;
            // adj1 and adj4 use their computed limits maxAdj1 and maxAdj4 as handle maximums, so
            // the handle range changes with the other adjust values.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, th, PresetGuide.Bottom, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, PresetGuide.Right, y4, false));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, BLOCK_ARC_SIZE_ADJUSTMENT, x4, PresetGuide.Top, true));
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0d, maxAdj4, bd, PresetGuide.Top, true));

            ref var connectionSites = ref prop._connectionSites;
            // Sites at the top of the tip base, the bottom of the tip base, the middle of the
            // band's foot (th2 along the bottom) and the tip itself at (Right, aw2).
            connectionSites.Add(new ConnectionSite(PresetGuide.ThreeQuarterCircle, x4, PresetGuide.Top));
            connectionSites.Add(new ConnectionSite(PresetGuide.QuarterCircle, x4, y4));
            connectionSites.Add(new ConnectionSite(PresetGuide.QuarterCircle, th2, PresetGuide.Bottom));
            connectionSites.Add(new ConnectionSite(0d, PresetGuide.Right, aw2));

            prop._textRect = new AdjRect(PresetGuide.Left, PresetGuide.Top, PresetGuide.Right, PresetGuide.Bottom);
            var g = Geometry.DefaultPreset;
            // Goes up the left edge, round the outer arc of radius bd, right along dh2 to x4, out
            // to the tip at (Right, aw2), back to x4, left along y3, round the inner arc of radius
            // bd2 with a negative sweep, and down to (th, Bottom) before closing.
            g.MoveTo(PresetGuide.Left, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Left, y5);
            g.ArcTo(bd, bd, PresetGuide.HalfCircle, PresetGuide.QuarterCircle);
            g.LineTo(x4, dh2);
            g.LineTo(x4, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, aw2);
            g.LineTo(x4, y4);
            g.LineTo(x4, y3);
            g.LineTo(x3, y3);
            g.ArcTo(bd2, bd2, PresetGuide.ThreeQuarterCircle, -5400000d);
            g.LineTo(th, PresetGuide.Bottom);
            g.Close();

            prop._paths.Add(ref g);
        }

        /// <summary>
        /// Builds one open, unfilled polyline along the top edge and down the right edge, with no
        /// guides, handles or connection sites. The text rectangle is the whole box.
        /// </summary>
        private static void BuildSimpleGeometry(ShapeProperties prop)
        {
            ref var guideStorage = ref prop._shapeGuideStorage;
            prop._textRect = new AdjRect(PresetGuide.Left, PresetGuide.Top, PresetGuide.Right, PresetGuide.Bottom);
            var g = Geometry.DefaultPreset;
            // Not closed, so the missing left and bottom sides are never drawn.
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Top);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);
        }

        /// <summary>
        /// Builds one open, unfilled line path with a single adjust value that sets the x of its
        /// vertical segment as a fraction of the width. The handle allows values outside the box,
        /// so that segment can sit left or right of the shape.
        /// </summary>
        private static void BuildLineCalloutGeometry(ShapeProperties prop)
        {
            ref var guideStorage = ref prop._shapeGuideStorage;
            ref var adjustValues = ref prop._adjustValues;
            ushort adj1 = guideStorage.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjustValues.Add(adj1);

            ref var guides = ref prop._shapeGuides;
            // x1 is Width * adj1 / SHAPE_GUIDE_ADJUSTMENT, with no pin. An adj1 below 0 or above
            // SHAPE_GUIDE_ADJUSTMENT puts x1 outside the box.
            ushort x1 = guideStorage.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, PresetGuide.Width, adj1, SHAPE_GUIDE_ADJUSTMENT)); guides.Add(x1);
            ref var adjustHandles = ref prop._adjustHandles;
            // The handle accepts values from -CALLOUT_LOCATION_LIMIT to CALLOUT_LOCATION_LIMIT and
            // sits at x1 halfway down the shape.
            adjustHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0 - CALLOUT_LOCATION_LIMIT, CALLOUT_LOCATION_LIMIT, x1, PresetGuide.VerticalCenter, true));
            prop._textRect = new AdjRect(PresetGuide.Left, PresetGuide.Top, PresetGuide.Right, PresetGuide.Bottom);
            var g = Geometry.DefaultPreset;
            // Steps along the top to x1, down to the bottom at x1, then across to the bottom-right
            // corner. It is left open and unfilled.
            g.MoveTo(PresetGuide.Left, PresetGuide.Top);
            g.LineTo(x1, PresetGuide.Top);
            g.LineTo(x1, PresetGuide.Bottom);
            g.LineTo(PresetGuide.Right, PresetGuide.Bottom);
            g._fillMode = GeometryFillMode.None;

            prop._paths.Add(ref g);
        }
    }
}
