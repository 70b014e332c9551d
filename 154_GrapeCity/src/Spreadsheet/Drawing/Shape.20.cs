/*
 * Builds preset outlines for Shape by filling a ShapeProperties with adjust values, derived shape
 * guides, adjust handles, connection sites, a text rectangle and drawing paths. All four static
 * builders follow the same order. Each creates guides in _shapeGuideStorage, registers the
 * user-adjustable ones in _adjustValues and the computed ones in _shapeGuides, then points
 * handles, sites, the text rectangle and path segments at those guides. Every derived guide names
 * only guides created above it, so the order of the Add calls is also their evaluation order. The
 * first two builders emit three paths each (a filled body, a DarkenLess shading layer and an
 * outline that is not filled), while the other two emit one closed polygon of straight lines.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using GrapeCity.Documents.Common;

namespace GrapeCity.Spreadsheet.Drawing {
    public partial class Shape : DrawingObject, IThreeDFormat, IShapeAdjustHandles, IShape, IShapeBase, IDrawingObject, IGroupShapes, IReadonlyArray<ConnectionShape>, IShapeConnectionSites, IControlFormat, IShapeAppearance {

        /// <summary>
        /// Only appends to the guide, handle, site and path lists of the given properties.
        /// Horizontal guides are laid out symmetrically around one operand, and vertical guides are
        /// products of a1 measured from the top.
        /// </summary>
        static void ApplyTwoArcGeometry(ShapeProperties shape) {
            var guides = shape._shapeGuideStorage;
            var adjvs = shape._adjustValues;
            // The two adjust values are stored as val guides, and their defaults are what the pin
            // guides below clamp.
            var adj = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667d));
            adjvs.Add(adj);
            var adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjvs.Add(adj2);
            var sg = shape._shapeGuides;
            // pin clamps its middle operand between the outer two, so a1 stays in 0..33333 and a2
            // in 25000..75000. A stored adj1 of 40000 is drawn as 33333, while the default 16667
            // passes through unchanged.
            var a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj, 33333d));
            sg.Add(a1);
            var a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 25000d, adj2, 75000d));
            sg.Add(a2);
            // The (ushort) arguments are a different kind of operand from double literals such as
            // 0d and from guide variables, and they are kept exactly as written.
            var x10 = guides.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, (ushort)0xfffa, 0d, (ushort)0xffe1));
            sg.Add(x10);
            // dx2 is a2 scaled over 200000. x2 and x9 subtract it from and add it to the same
            // operand, so the left and right columns sit mirror-symmetric around that value.
            var dx2 = guides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffe, a2, 200000d));
            sg.Add(dx2);
            var x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)0xfff7, 0d, dx2));
            sg.Add(x2);
            var x9 = guides.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, (ushort)0xfff7, dx2, 0d));
            sg.Add(x9);
            // x3 and x5 move right from x2 by two different operands, while x8 and x6 move left
            // from x9 by the same two. x4 and x7 then step back by the first operand, so every
            // left-side column has a mirror column on the right.
            var x3 = guides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, (ushort)0xffde, 0d));
            sg.Add(x3);
            var x8 = guides.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, x9, 0d, (ushort)0xffde));
            sg.Add(x8);
            var x5 = guides.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x2, (ushort)0xffe1, 0d));
            sg.Add(x5);
            var x6 = guides.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, x9, 0d, (ushort)0xffe1));
            sg.Add(x6);
            var x4 = guides.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x5, 0d, (ushort)0xffde));
            sg.Add(x4);
            var x7 = guides.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x6, (ushort)0xffde, 0d));
            sg.Add(x7);
            // y1, y2 and hR all scale the same operand by a1, with divisors 200000,
            // SHAPE_GUIDE_ADJUSTMENT and 400000, so hR is always exactly half of y1. With that
            // operand at 1000 and a1 at 16667, y1 is 83.335 and hR is 41.6675.
            var y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, 200000d));
            sg.Add(y1);
            var y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(y2);
            var y4 = guides.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (ushort)0xfff9, 0d, y2));
            sg.Add(y4);
            // MultiplyDivide by 1 over 2 halves y4, so y4 of 100 gives y3 of 50. y3 is the height
            // of the pointed vertex at x10 and of two connection sites.
            var y3 = guides.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, y4, 1d, 2d));
            sg.Add(y3);
            var hR = guides.Add(new ShapeGuide("hR", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, 400000d));
            sg.Add(hR);
            var y5 = guides.Add(new ShapeGuide("y5", ShapeGuide.Formula.AddSubtract, (ushort)0xfff9, 0d, hR));
            sg.Add(y5);
            // y5 and y6 subtract hR, the arc's vertical radius, so the straight segments drawn to
            // them stop where an arc of that radius starts.
            var y6 = guides.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, y2, 0d, hR));
            sg.Add(y6);

            // The handle limits repeat the pin ranges of a1 and a2, so a drag stays inside the
            // values the guides keep. Each handle is anchored at guide positions, so it moves with
            // the outline.
            var adjh = shape._adjustHandles;
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, 33333d, (ushort)0xfff7, y2, false));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 25000d, 75000d, x2, (ushort)0xfffb, true));
            // Four connection sites are defined, and the last one is at x10,y3, the same point the
            // body outline turns at.
            var csl = shape._connectionSites;
            csl.Add(new ConnectionSite((ushort)0xfff6, (ushort)0xfff7, y2));
            csl.Add(new ConnectionSite((ushort)0xfff2, (ushort)0xffe1, y3));
            csl.Add(new ConnectionSite((ushort)0xfff0, (ushort)0xfff7, (ushort)0xfff9));
            csl.Add(new ConnectionSite(0d, x10, y3));

            // The text rectangle spans x2 to x9 horizontally, keeping text between the two outer
            // columns.
            shape._textRect = new AdjRect(x2, y2, x9, 0xfff9);
            // First path is the closed body outline. It is filled but not stroked and is kept out
            // of 3D extrusion, and these flags are set after the segments and before _paths.Add
            // receives it by ref.
            var p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, (ushort)0xfffb);
            p.LineTo(x4, (ushort)0xfffb);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff2);
            p.LineTo(x3, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -10800000d);
            p.LineTo(x8, y2);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, -10800000d);
            p.LineTo(x7, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff2);
            p.LineTo((ushort)0xfffa, (ushort)0xfffb);
            p.LineTo(x10, y3);
            p.LineTo((ushort)0xfffa, y4);
            p.LineTo(x9, y4);
            p.LineTo(x9, y5);
            p.ArcTo((ushort)0xffde, hR, 0d, (ushort)0xfff0);
            p.LineTo(x3, (ushort)0xfff9);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff0);
            p.LineTo(x2, y4);
            p.LineTo((ushort)0xfffc, y4);
            p.LineTo((ushort)0xffe1, y3);
            p.Close();
            p._stroke = false;
            p._3dExtrusion = false;
            shape._paths.Add(ref p);

            // Second path is two closed lobes with DarkenLess fill and no stroke, layered over the
            // body so those areas render darker than it.
            p = Geometry.DefaultPreset;
            p.MoveTo(x5, hR);
            p.ArcTo((ushort)0xffde, hR, 0d, (ushort)0xfff0);
            p.LineTo(x3, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -10800000d);
            p.LineTo(x5, y2);
            p.Close();
            p.MoveTo(x6, hR);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff2, -5400000d);
            p.LineTo(x8, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff2);
            p.LineTo(x6, y2);
            p.Close();
            p._stroke = false;
            p._3dExtrusion = false;
            p._fillMode = GeometryFillMode.DarkenLess;
            shape._paths.Add(ref p);

            // Third path repeats the body outline segment for segment, then adds open seam lines.
            // With _fillMode None it adds no fill, and unlike the two paths before it, its _stroke
            // is not switched off.
            p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, (ushort)0xfffb);
            p.LineTo(x4, (ushort)0xfffb);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff2);
            p.LineTo(x3, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -10800000d);
            p.LineTo(x8, y2);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, -10800000d);
            p.LineTo(x7, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff2);
            p.LineTo((ushort)0xfffa, (ushort)0xfffb);
            p.LineTo(x10, y3);
            p.LineTo((ushort)0xfffa, y4);
            p.LineTo(x9, y4);
            p.LineTo(x9, y5);
            p.ArcTo((ushort)0xffde, hR, 0d, (ushort)0xfff0);
            p.LineTo(x3, (ushort)0xfff9);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff0);
            p.LineTo(x2, y4);
            p.LineTo((ushort)0xfffc, y4);
            p.LineTo((ushort)0xffe1, y3);
            p.Close();
            // Each MoveTo starts a separate open subpath, and these four pairs draw vertical lines
            // at x5, x6, x2 and x9 without enclosing any area.
            p.MoveTo(x5, hR);
            p.LineTo(x5, y2);
            p.MoveTo(x6, y2);
            p.LineTo(x6, hR);
            p.MoveTo(x2, y4);
            p.LineTo(x2, y6);
            p.MoveTo(x9, y6);
            p.LineTo(x9, y4);
            p._3dExtrusion = false;
            p._fillMode = GeometryFillMode.None;
            shape._paths.Add(ref p);
        }

        /// <summary>
        /// Uses the same horizontal guides, handle limits and three-layer path scheme as
        /// ApplyTwoArcGeometry, but measures the vertical guides up from the opposite edge operand.
        /// As a result, the y guides, one handle anchor, the site order, the text rectangle and the
        /// arc angles all differ.
        /// </summary>
        static void ApplyTwoArcMirroredGeometry(ShapeProperties shape) {
            var guides = shape._shapeGuideStorage;
            var adjvs = shape._adjustValues;
            var adj = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667d));
            adjvs.Add(adj);
            var adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjvs.Add(adj2);
            var sg = shape._shapeGuides;
            var a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj, 33333d));
            sg.Add(a1);
            var a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 25000d, adj2, 75000d));
            sg.Add(a2);
            var x10 = guides.Add(new ShapeGuide("x10", ShapeGuide.Formula.AddSubtract, (ushort)0xfffa, 0d, (ushort)0xffe1));
            sg.Add(x10);
            var dx2 = guides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffe, a2, 200000d));
            sg.Add(dx2);
            var x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (ushort)0xfff7, 0d, dx2));
            sg.Add(x2);
            var x9 = guides.Add(new ShapeGuide("x9", ShapeGuide.Formula.AddSubtract, (ushort)0xfff7, dx2, 0d));
            sg.Add(x9);
            var x3 = guides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, x2, (ushort)0xffde, 0d));
            sg.Add(x3);
            var x8 = guides.Add(new ShapeGuide("x8", ShapeGuide.Formula.AddSubtract, x9, 0d, (ushort)0xffde));
            sg.Add(x8);
            var x5 = guides.Add(new ShapeGuide("x5", ShapeGuide.Formula.AddSubtract, x2, (ushort)0xffe1, 0d));
            sg.Add(x5);
            var x6 = guides.Add(new ShapeGuide("x6", ShapeGuide.Formula.AddSubtract, x9, 0d, (ushort)0xffe1));
            sg.Add(x6);
            var x4 = guides.Add(new ShapeGuide("x4", ShapeGuide.Formula.AddSubtract, x5, 0d, (ushort)0xffde));
            sg.Add(x4);
            var x7 = guides.Add(new ShapeGuide("x7", ShapeGuide.Formula.AddSubtract, x6, (ushort)0xffde, 0d));
            sg.Add(x7);
            // Here y1 and y2 are the 0xfff9 operand minus dy1 and dy2, instead of the products
            // themselves, which turns the vertical layout over.
            var dy1 = guides.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, 200000d));
            sg.Add(dy1);
            var y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)0xfff9, 0d, dy1));
            sg.Add(y1);
            var dy2 = guides.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(dy2);
            var y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)0xfff9, 0d, dy2));
            sg.Add(y2);
            // y4 adds dy2 to the 0xfffb operand. AddDivide then makes y3 the midpoint of y4 and
            // the 0xfff9 operand, so with y4 at 40 and that operand at 100, y3 is 70.
            var y4 = guides.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (ushort)0xfffb, dy2, 0d));
            sg.Add(y4);
            var y3 = guides.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddDivide, y4, (ushort)0xfff9, 2d));
            sg.Add(y3);
            var hR = guides.Add(new ShapeGuide("hR", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, 400000d));
            sg.Add(hR);
            // y6 and y7 step back by hR from the 0xfff9 operand and from y1, where the straight
            // segments meet the arcs.
            var y6 = guides.Add(new ShapeGuide("y6", ShapeGuide.Formula.AddSubtract, (ushort)0xfff9, 0d, hR));
            sg.Add(y6);
            var y7 = guides.Add(new ShapeGuide("y7", ShapeGuide.Formula.AddSubtract, y1, 0d, hR));
            sg.Add(y7);

            var adjh = shape._adjustHandles;
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, 33333d, (ushort)0xfff7, y2, false));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 25000d, 75000d, x2, (ushort)0xfff9, true));
            var csl = shape._connectionSites;
            csl.Add(new ConnectionSite((ushort)0xfff6, (ushort)0xfff7, (ushort)0xfffb));
            csl.Add(new ConnectionSite((ushort)0xfff2, (ushort)0xffe1, y3));
            csl.Add(new ConnectionSite((ushort)0xfff0, (ushort)0xfff7, y2));
            csl.Add(new ConnectionSite(0d, x10, y3));

            // The text rectangle runs from the 0xfffb operand down to y2, keeping the x2..x9 width
            // of the unflipped builder.
            shape._textRect = new AdjRect(x2, 0xfffb, x9, y2);
            var p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, (ushort)0xfff9);
            p.LineTo(x4, (ushort)0xfff9);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, -10800000d);
            p.LineTo(x3, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff2);
            p.LineTo(x8, y2);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff2);
            p.LineTo(x7, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -10800000d);
            p.LineTo((ushort)0xfffa, (ushort)0xfff9);
            p.LineTo(x10, y3);
            p.LineTo((ushort)0xfffa, y4);
            p.LineTo(x9, y4);
            p.LineTo(x9, hR);
            p.ArcTo((ushort)0xffde, hR, 0d, -5400000d);
            p.LineTo(x3, (ushort)0xfffb);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -5400000d);
            p.LineTo(x2, y4);
            p.LineTo((ushort)0xfffc, y4);
            p.LineTo((ushort)0xffe1, y3);
            p.Close();
            p._stroke = false;
            p._3dExtrusion = false;
            shape._paths.Add(ref p);

            // The shading lobes start at y6 and use the flipped arc angles, so they stay aligned
            // with the flipped body above.
            p = Geometry.DefaultPreset;
            p.MoveTo(x5, y6);
            p.ArcTo((ushort)0xffde, hR, 0d, -5400000d);
            p.LineTo(x3, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff2);
            p.LineTo(x5, y2);
            p.Close();
            p.MoveTo(x6, y6);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff2, (ushort)0xfff0);
            p.LineTo(x8, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, -10800000d);
            p.LineTo(x6, y2);
            p.Close();
            p._stroke = false;
            p._3dExtrusion = false;
            p._fillMode = GeometryFillMode.DarkenLess;
            shape._paths.Add(ref p);

            // This outline path visits the body's points in a different order than the filled
            // path, beginning down the left side before the arcs. It ends with the same four seam
            // columns at x5, x6, x2 and x9.
            p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, (ushort)0xfff9);
            p.LineTo((ushort)0xffe1, y3);
            p.LineTo((ushort)0xfffc, y4);
            p.LineTo(x2, y4);
            p.LineTo(x2, hR);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff2, (ushort)0xfff0);
            p.LineTo(x8, (ushort)0xfffb);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff0);
            p.LineTo(x9, y4);
            p.LineTo(x9, y4);
            p.LineTo((ushort)0xfffa, y4);
            p.LineTo(x10, y3);
            p.LineTo((ushort)0xfffa, (ushort)0xfff9);
            p.LineTo(x7, (ushort)0xfff9);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, (ushort)0xfff2);
            p.LineTo(x8, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff0, -10800000d);
            p.LineTo(x3, y2);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, -10800000d);
            p.LineTo(x4, y1);
            p.ArcTo((ushort)0xffde, hR, (ushort)0xfff6, (ushort)0xfff2);
            p.Close();
            // These open seam pairs enclose no area and end at y6 and y7, the flipped stops.
            p.MoveTo(x5, y2);
            p.LineTo(x5, y6);
            p.MoveTo(x6, y6);
            p.LineTo(x6, y2);
            p.MoveTo(x2, y7);
            p.LineTo(x2, y4);
            p.MoveTo(x9, y4);
            p.LineTo(x9, y7);
            p._3dExtrusion = false;
            p._fillMode = GeometryFillMode.None;
            shape._paths.Add(ref p);
        }

        /// <summary>
        /// Builds one closed seven-segment polygon with no arcs and no shading layer. It leaves
        /// every path flag at the DefaultPreset values.
        /// </summary>
        static void ApplySingleArcGeometry(ShapeProperties shape) {
            var guides = shape._shapeGuideStorage;
            var adjvs = shape._adjustValues;
            // Both adjust values start at BLOCK_ARC_SIZE_ADJUSTMENT.
            var adj = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjvs.Add(adj);
            var adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            adjvs.Add(adj2);
            var sg = shape._shapeGuides;
            // maxAdj2 is a guide, not a constant, so the upper limit of a2 follows the operands it
            // divides. a2 is clamped against it two lines down, and the second handle uses the
            // same guide as its maximum.
            var maxAdj2 = guides.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, (ushort)0xfffe, (ushort)0xffed));
            sg.Add(maxAdj2);
            var a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(a1);
            var a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            sg.Add(a2);
            // dx1 scales the 0xffed operand by a2 over SHAPE_GUIDE_ADJUSTMENT. x1 is the 0xfffa
            // operand minus dx1, which sets where the polygon turns toward its tip.
            var dx1 = guides.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (ushort)0xffed, a2, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(dx1);
            var x1 = guides.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (ushort)0xfffa, 0d, dx1));
            sg.Add(x1);
            // dy1 is applied on both sides of the 0xfff8 operand, so y1 and y2 are symmetric
            // around it. With dy1 at 30 and that operand at 100, y1 is 70 and y2 is 130.
            var dy1 = guides.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffd, a1, 200000d));
            sg.Add(dy1);
            var y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, 0d, dy1));
            sg.Add(y1);
            var y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, dy1, 0d));
            sg.Add(y2);
            // dx2 is y1 times dx1 over the 0xffdd operand. x2, which is x1 plus dx2, is used only
            // as the right edge of the text rectangle.
            var dx2 = guides.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, y1, dx1, (ushort)0xffdd));
            sg.Add(dx2);
            var x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, x1, dx2, 0d));
            sg.Add(x2);

            var adjh = shape._adjustHandles;
            // The handle ranges repeat the pin bounds of a1 and a2, including the guide maxAdj2.
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj, 0d, SHAPE_GUIDE_ADJUSTMENT, (ushort)0xfffc, y1, false));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, x1, (ushort)0xfffb, true));

            var csl = shape._connectionSites;
            csl.Add(new ConnectionSite((ushort)0xfff6, x1, (ushort)0xfffb));
            csl.Add(new ConnectionSite((ushort)0xfff2, (ushort)0xfffc, (ushort)0xfff8));
            csl.Add(new ConnectionSite((ushort)0xfff0, x1, (ushort)0xfff9));
            csl.Add(new ConnectionSite(0d, (ushort)0xfffa, (ushort)0xfff8));

            // The text rectangle covers the band between y1 and y2, from the 0xfffc operand to x2.
            shape._textRect = new AdjRect(0xfffc, y1, x2, y2);
            // The path runs along y1 to x1, out through the vertex at the 0xfffa and 0xfff8
            // operands, and back along y2 before closing.
            var p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, y1);
            p.LineTo(x1, y1);
            p.LineTo(x1, (ushort)0xfffb);
            p.LineTo((ushort)0xfffa, (ushort)0xfff8);
            p.LineTo(x1, (ushort)0xfff9);
            p.LineTo(x1, y2);
            p.LineTo((ushort)0xfffc, y2);
            p.Close();
            shape._paths.Add(ref p);
        }

        /// <summary>
        /// Four adjust values feed a chain of limits in which each clamp depends on an earlier
        /// result, so a guide cannot move above the guides it names.
        /// </summary>
        static void ApplyFourHandleGeometry(ShapeProperties shape) {
            var guides = shape._shapeGuideStorage;
            var adjvs = shape._adjustValues;
            var adj1 = guides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 25000d));
            adjvs.Add(adj1);
            var adj2 = guides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 25000d));
            adjvs.Add(adj2);
            var adj3 = guides.Add(new ShapeGuide("adj3", ShapeGuide.Formula.val, 25000d));
            adjvs.Add(adj3);
            var adj4 = guides.Add(new ShapeGuide("adj4", ShapeGuide.Formula.val, 64977d));
            adjvs.Add(adj4);
            var sg = shape._shapeGuides;
            // a2 is pinned first, and maxAdj1 is then twice a2, so a1 never exceeds 2*a2. With a2
            // at 25000, the cap is 50000 and the default 25000 is kept, but if a2 is 10000, an
            // adj1 of 25000 becomes 20000.
            var maxAdj2 = guides.Add(new ShapeGuide("maxAdj2", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (ushort)0xfffd, (ushort)0xffed));
            sg.Add(maxAdj2);
            var a2 = guides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, adj2, maxAdj2));
            sg.Add(a2);
            var maxAdj1 = guides.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, a2, 2d, 1d));
            sg.Add(maxAdj1);
            var a1 = guides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, adj1, maxAdj1));
            sg.Add(a1);
            // a3 is pinned to maxAdj3, and q2 rescales a3 by the 0xffed operand over the 0xfffe
            // operand. maxAdj4 is SHAPE_GUIDE_ADJUSTMENT minus q2, so a larger a3 lowers the cap
            // on a4.
            var maxAdj3 = guides.Add(new ShapeGuide("maxAdj3", ShapeGuide.Formula.MultiplyDivide, SHAPE_GUIDE_ADJUSTMENT, (ushort)0xfffe, (ushort)0xffed));
            sg.Add(maxAdj3);
            var a3 = guides.Add(new ShapeGuide("a3", ShapeGuide.Formula.pin, 0d, adj3, maxAdj3));
            sg.Add(a3);
            var q2 = guides.Add(new ShapeGuide("q2", ShapeGuide.Formula.MultiplyDivide, a3, (ushort)0xffed, (ushort)0xfffe));
            sg.Add(q2);
            var maxAdj4 = guides.Add(new ShapeGuide("maxAdj4", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0d, q2));
            sg.Add(maxAdj4);
            var a4 = guides.Add(new ShapeGuide("a4", ShapeGuide.Formula.pin, 0d, adj4, maxAdj4));
            sg.Add(a4);
            // dy1 and dy2 are applied on both sides of the 0xfff8 operand, giving the pairs y1/y4
            // and y2/y3 mirrored around it.
            var dy1 = guides.Add(new ShapeGuide("dy1", ShapeGuide.Formula.MultiplyDivide, (ushort)0xffed, a2, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(dy1);
            var dy2 = guides.Add(new ShapeGuide("dy2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xffed, a1, 200000d));
            sg.Add(dy2);
            var y1 = guides.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, 0d, dy1));
            sg.Add(y1);
            var y2 = guides.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, 0d, dy2));
            sg.Add(y2);
            var y3 = guides.Add(new ShapeGuide("y3", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, dy2, 0d));
            sg.Add(y3);
            var y4 = guides.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (ushort)0xfff8, dy1, 0d));
            sg.Add(y4);
            // x3 is the 0xfffa operand minus dx3, which scales with a3.
            var dx3 = guides.Add(new ShapeGuide("dx3", ShapeGuide.Formula.MultiplyDivide, (ushort)0xffed, a3, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(dx3);
            var x3 = guides.Add(new ShapeGuide("x3", ShapeGuide.Formula.AddSubtract, (ushort)0xfffa, 0d, dx3));
            sg.Add(x3);
            // x2 scales the 0xfffe operand by a4, and x1 halves it, so x2 of 400 gives x1 of 200,
            // the x of two connection sites.
            var x2 = guides.Add(new ShapeGuide("x2", ShapeGuide.Formula.MultiplyDivide, (ushort)0xfffe, a4, SHAPE_GUIDE_ADJUSTMENT));
            sg.Add(x2);
            var x1 = guides.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, x2, 1d, 2d));
            sg.Add(x1);

            // Each handle's maximum is one of the guides maxAdj1 to maxAdj4, so its range follows
            // the same chained clamps.
            var adjh = shape._adjustHandles;
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0d, maxAdj1, x3, y2, false));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0d, maxAdj2, (ushort)0xfffa, y1, false));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj3, 0d, maxAdj3, x3, (ushort)0xfffb, true));
            adjh.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj4, 0d, maxAdj4, x2, (ushort)0xfff9, true));

            var csl = shape._connectionSites;
            csl.Add(new ConnectionSite((ushort)0xfff6, x1, (ushort)0xfffb));
            csl.Add(new ConnectionSite((ushort)0xfff2, (ushort)0xfffc, (ushort)0xfff8));
            csl.Add(new ConnectionSite((ushort)0xfff0, x1, (ushort)0xfff9));
            csl.Add(new ConnectionSite(0d, (ushort)0xfffa, (ushort)0xfff8));

            shape._textRect = new AdjRect(0xfffc, 0xfffb, x2, 0xfff9);
            // The closed polygon runs along the top to x2, steps in to y2 and x3, up to y1, and
            // out to the vertex. It then returns mirrored through y4 and y3 to x2 and the bottom,
            // with default flags.
            var p = Geometry.DefaultPreset;
            p.MoveTo((ushort)0xfffc, (ushort)0xfffb);
            p.LineTo(x2, (ushort)0xfffb);
            p.LineTo(x2, y2);
            p.LineTo(x3, y2);
            p.LineTo(x3, y1);
            p.LineTo((ushort)0xfffa, (ushort)0xfff8);
            p.LineTo(x3, y4);
            p.LineTo(x3, y3);
            p.LineTo(x2, y3);
            p.LineTo(x2, (ushort)0xfff9);
            p.LineTo((ushort)0xfffc, (ushort)0xfff9);
            p.Close();
            shape._paths.Add(ref p);
        }

    }
}
