/*
 * Fills a ShapeProperties object with the preset geometry of seven shapes, one per method: adjust
 * guides with default values, derived guides, XY adjust handles, connection sites, a text
 * rectangle and path Geometry values. Each method adds guides to the shared _shapeGuideStorage and
 * keeps the returned ushort handles in _adjustValues or _shapeGuides. Handles, sites, the text
 * rectangle and paths then refer to those handles or to UInt16.MaxValue offsets. A guide can only
 * name handles that have already been returned, so each method's order follows its dependencies.
 * The two arc methods add their outline twice, once closed without stroke and once with fill mode
 * None.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
    {
        /// <summary>
        /// Defines a shape with two linked adjustments. The second adjustment is pinned first, and
        /// through q1, q2 and q3 it sets maxAdj1, the upper bound for the first. The method adds
        /// two paths with identical commands: one closed with stroke and 3D extrusion off, and one
        /// unclosed with fill mode None.
        /// </summary>
        private static void DefineDualAdjustArcGeometry(ShapeProperties a)
        {
            // The ref locals alias the fields of a, so every Add below changes the stored storage
            // and arrays in place rather than a local copy.
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            // Add returns the ushort handle of the new guide in the shared storage. That handle is
            // recorded in _adjustValues, and it is also what the first XY handle below targets,
            // not the pinned a1 derived from it.
            ushort sg1 = _sg.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 8333.0));
            _ad.Add(sg1);
            // The second adjustment's default is BLOCK_ARC_SIZE_ADJUSTMENT, while its pin and
            // handle limits below use SHAPE_GUIDE_ADJUSTMENT. Both adjust values have to exist
            // before the derived guides, because a2 and a1 read them.
            ushort sg2 = _sg.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, BLOCK_ARC_SIZE_ADJUSTMENT));
            _ad.Add(sg2);

            // Derived guides go into _shapeGuides in the order they are added. Each guide takes as
            // operands only handles returned by earlier Add calls, so moving a guide above one it
            // reads would not compile.
            ref DynamicArray<UInt16> _sgs = ref a._shapeGuides;
            // a2 pins sg2 between 0.0 and SHAPE_GUIDE_ADJUSTMENT, the same limits given to the
            // second adjust handle; edit both bounds together.
            ushort a2 = _sg.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, sg2, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(a2);
            // q1, q2 and q3 turn the pinned a2 into q3, which maxAdj1 then scales; this chain is
            // how the second adjustment caps the first.
            ushort q1 = _sg.Add(new ShapeGuide("q1", ShapeGuide.Formula.AddSubtract, SHAPE_GUIDE_ADJUSTMENT, 0.0, a2));
            _sgs.Add(q1);
            ushort q2 = _sg.Add(new ShapeGuide("q2", ShapeGuide.Formula.min, q1, a2));
            _sgs.Add(q2);
            ushort q3 = _sg.Add(new ShapeGuide("q3", ShapeGuide.Formula.MultiplyDivide, q2, 1.0, 2.0));
            _sgs.Add(q3);
            // The UInt16.MaxValue offsets are compile-time constants passed in the same positions
            // as guide handles. Here they are 65533 and 65517, so maxAdj1 is built from q3, 65533
            // and 65517.
            ushort maxAdj1 = _sg.Add(new ShapeGuide("maxAdj1", ShapeGuide.Formula.MultiplyDivide, q3, (UInt16.MaxValue - 2), (UInt16.MaxValue - 18)));
            _sgs.Add(maxAdj1);
            // a1 pins sg1 between 0.0 and maxAdj1, the same limits as the first handle, so the
            // first adjustment's allowed range depends on a2.
            ushort a1 = _sg.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, sg1, maxAdj1));
            _sgs.Add(a1);
            // y1 and y3 use the same MultiplyDivide pattern, each with its own pinned value over
            // SHAPE_GUIDE_ADJUSTMENT. y1 is the second argument of every ArcTo below, and y3
            // places the second handle and a connection site.
            ushort y1 = _sg.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a1, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(y1);
            ushort y3 = _sg.Add(new ShapeGuide("y3", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 2), a2, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(y3);
            // y2 and y4 are the y arguments of the two LineTo calls in each path; both take y1 as
            // their last operand.
            ushort y2 = _sg.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, y3, 0.0, y1));
            _sgs.Add(y2);
            ushort y4 = _sg.Add(new ShapeGuide("y4", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, y1));
            _sgs.Add(y4);
            // dx1 takes (UInt16.MaxValue - 25), the same first argument every ArcTo call in this
            // method receives, with 2700000 as the second operand; dy1 repeats that pattern with
            // y1.
            ushort dx1 = _sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, (UInt16.MaxValue - 25), 2700000));
            _sgs.Add(dx1);
            ushort dy1 = _sg.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, y1, 2700000));
            _sgs.Add(dy1);
            // ir, it and ib are used only to build _textRect, together with the fixed
            // (UInt16.MaxValue - 3).
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 3), dx1, 0.0));
            _sgs.Add(ir);
            ushort it = _sg.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, y1, 0.0, dy1));
            _sgs.Add(it);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), dy1, y1));
            _sgs.Add(ib);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            // Both handles are XY with 0.0 as their lower limit. Their upper limits, maxAdj1 and
            // SHAPE_GUIDE_ADJUSTMENT, match the pin guides a1 and a2, and their y positions, y1
            // and y3, are derived from those pinned values.
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, sg1, 0.0, maxAdj1, (UInt16.MaxValue - 8), y1, false));
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, sg2, 0.0, SHAPE_GUIDE_ADJUSTMENT, (UInt16.MaxValue - 5), y3, false));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            // Of the three connection sites, only the middle one uses a guide, y3, so it follows
            // the second adjustment; the other two use only UInt16.MaxValue offsets.
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 3), (UInt16.MaxValue - 4)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 5), y3));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 3), (UInt16.MaxValue - 6)));

            a._textRect = new AdjRect((UInt16.MaxValue - 3), it, ir, ib);

            Geometry geo;
            // The first path starts from Geometry.DefaultPreset and is the only one of the pair
            // that calls Close.
            geo = Geometry.DefaultPreset;
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 8), y2);
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 13), -5400000.0);
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 9), -5400000.0);
            geo.LineTo((UInt16.MaxValue - 8), y4);
            geo.ArcTo((UInt16.MaxValue - 25), y1, 0.0, (UInt16.MaxValue - 15));
            geo.Close();
            // The chained assignment sets _3dExtrusion to false and then _stroke to the same
            // value, so this closed copy has both turned off.
            geo._stroke = geo._3dExtrusion = false;
            a._paths.Add(ref geo);

            // geo is reassigned from Geometry.DefaultPreset before the second path. That path
            // repeats the first path's commands exactly but without Close, so an edit to one
            // command list has to be copied to the other to keep the two in step.
            geo = Geometry.DefaultPreset;
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 8), y2);
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 13), -5400000.0);
            geo.ArcTo((UInt16.MaxValue - 25), y1, (UInt16.MaxValue - 9), -5400000.0);
            geo.LineTo((UInt16.MaxValue - 8), y4);
            geo.ArcTo((UInt16.MaxValue - 25), y1, 0.0, (UInt16.MaxValue - 15));
            // This copy turns fill off where the first turned stroke off, and the pair is added to
            // _paths in this order.
            geo._fillMode = GeometryFillMode.None;
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// One-adjustment version of the arc above. The upper bound maxAdj comes from
        /// BLOCK_ARC_SIZE_ADJUSTMENT and two fixed offsets rather than from a second adjustment.
        /// Its arcs use (UInt16.MaxValue - 1) where the dual version uses (UInt16.MaxValue - 25).
        /// It likewise adds a closed path without stroke or extrusion, then an unclosed copy with
        /// fill mode None.
        /// </summary>
        private static void DefineSingleAdjustArcGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            ushort sg1 = _sg.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 8333.0));
            _ad.Add(sg1);

            ref DynamicArray<UInt16> _sgs = ref a._shapeGuides;
            // maxAdj has no guide operands, only BLOCK_ARC_SIZE_ADJUSTMENT with 65533 and 65517,
            // so its value does not depend on adj.
            ushort maxAdj = _sg.Add(new ShapeGuide("maxAdj", ShapeGuide.Formula.MultiplyDivide, BLOCK_ARC_SIZE_ADJUSTMENT, (UInt16.MaxValue - 2), (UInt16.MaxValue - 18)));
            _sgs.Add(maxAdj);
            // The variable a1 holds the guide named "a". Other guides read this pinned value; only
            // the adjust handle targets sg1 directly.
            ushort a1 = _sg.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.0, sg1, maxAdj));
            _sgs.Add(a1);
            ushort y1 = _sg.Add(new ShapeGuide("y1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a1, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(y1);
            ushort y2 = _sg.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, y1));
            _sgs.Add(y2);
            // As in the dual version, dx1's first operand (UInt16.MaxValue - 1) matches the first
            // argument of every ArcTo call in this method.
            ushort dx1 = _sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.cos, (UInt16.MaxValue - 1), 2700000));
            _sgs.Add(dx1);
            ushort dy1 = _sg.Add(new ShapeGuide("dy1", ShapeGuide.Formula.sin, y1, 2700000));
            _sgs.Add(dy1);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 3), dx1, 0.0));
            _sgs.Add(ir);
            ushort it = _sg.Add(new ShapeGuide("it", ShapeGuide.Formula.AddSubtract, y1, 0.0, dy1));
            _sgs.Add(it);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), dy1, y1));
            _sgs.Add(ib);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            // The single handle's upper limit is maxAdj, the same bound a1 is pinned to, and its y
            // position is y1, which is derived from a1.
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, sg1, 0.0, maxAdj, (UInt16.MaxValue - 5), y1, false));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 3), (UInt16.MaxValue - 4)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 3), (UInt16.MaxValue - 6)));
            // The third site uses the fixed (UInt16.MaxValue - 7) where the dual arc used the
            // guide y3.
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 5), (UInt16.MaxValue - 7)));

            a._textRect = new AdjRect((UInt16.MaxValue - 3), it, ir, ib);

            Geometry geo;
            geo = Geometry.DefaultPreset;
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.ArcTo((UInt16.MaxValue - 1), y1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            // Between the two arcs there is a single LineTo to y2, where the dual version has a
            // line, two arcs and a second line.
            geo.LineTo((UInt16.MaxValue - 5), y2);
            geo.ArcTo((UInt16.MaxValue - 1), y1, 0.0, (UInt16.MaxValue - 15));
            geo.Close();
            geo._stroke = geo._3dExtrusion = false;
            a._paths.Add(ref geo);

            // The second copy repeats the four commands above without Close and with fill mode
            // None; keep both lists identical.
            geo = Geometry.DefaultPreset;
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.ArcTo((UInt16.MaxValue - 1), y1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 5), y2);
            geo.ArcTo((UInt16.MaxValue - 1), y1, 0.0, (UInt16.MaxValue - 15));
            geo._fillMode = GeometryFillMode.None;
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// Builds a shape from one adjustment and one closed path made of lines and a single arc.
        /// Unlike the arc methods, it adds only one Geometry and leaves stroke and fill mode at the
        /// DefaultPreset values. The handle position, x1 and the arc size all derive from the same
        /// pinned value.
        /// </summary>
        private static void DefineSingleAdjustLinePathGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            ushort sg1 = _sg.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 16667.0));
            _ad.Add(sg1);

            ref DynamicArray<UInt16> _sgs = ref a._shapeGuides;
            // The variable hc holds the guide named "a", which pins sg1 between 0.0 and
            // BLOCK_ARC_SIZE_ADJUSTMENT, the same range the handle below uses.
            ushort hc = _sg.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.0, sg1, BLOCK_ARC_SIZE_ADJUSTMENT));
            _sgs.Add(hc);
            // dx1 is subtracted into x1, the end of the first LineTo, and also used twice as the
            // ArcTo size, so the adjustment moves both together.
            ushort dx1 = _sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), hc, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(dx1);
            ushort x1 = _sg.Add(new ShapeGuide("x1", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, dx1));
            _sgs.Add(x1);
            // idx scales dx1 by the literal 29289.0 over SHAPE_GUIDE_ADJUSTMENT. The same 29289.0
            // factor recurs in the three methods after this one, each time feeding the text
            // rectangle.
            ushort idx = _sg.Add(new ShapeGuide("idx", ShapeGuide.Formula.MultiplyDivide, dx1, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(idx);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, idx));
            _sgs.Add(ir);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            // The last argument is true here and in the three methods after this one, but false in
            // both arc methods. The handle's x position is x1 and its y position is a fixed
            // offset.
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, sg1, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, x1, (UInt16.MaxValue - 4), true));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 8), (UInt16.MaxValue - 4)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 3), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 8), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite(0.0, (UInt16.MaxValue - 5), (UInt16.MaxValue - 7)));

            // Only the third argument, ir, depends on the adjustment; the other three are fixed
            // offsets.
            a._textRect = new AdjRect((UInt16.MaxValue - 3), (UInt16.MaxValue - 4), ir, (UInt16.MaxValue - 6));

            Geometry geo;
            geo = Geometry.DefaultPreset;
            // The path draws a line to x1, then one ArcTo whose two size arguments are both dx1,
            // then two lines back before Close.
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.LineTo(x1, (UInt16.MaxValue - 4));
            geo.ArcTo(dx1, dx1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 5), (UInt16.MaxValue - 6));
            geo.LineTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 6));
            geo.Close();
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// Builds a shape from two independent adjustments. a1 gives x1, which sizes two ArcTo
        /// calls, and a2 gives ra, which sizes the other two. The text rectangle comes from
        /// whichever derived value the IfElse guide dx picks, so it depends on both adjustments.
        /// The path is a single closed Geometry.
        /// </summary>
        private static void DefineDualAdjustCurvedGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            ushort adj1 = _sg.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667.0));
            _ad.Add(adj1);
            ushort adj2 = _sg.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0.0));
            _ad.Add(adj2);

            ref DynamicArray<UInt16> _g = ref a._shapeGuides;
            ushort a1 = _sg.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
            _g.Add(a1);
            ushort a2 = _sg.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            _g.Add(a2);
            ushort x1 = _sg.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a1, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(x1);
            ushort y1 = _sg.Add(new ShapeGuide("y1", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, x1));
            _g.Add(y1);
            // The variable ra holds the guide named "a"; it is the a2 counterpart of x1 and
            // produces x2 for the second handle and the first LineTo.
            ushort ra = _sg.Add(new ShapeGuide("a", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a2, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(ra);
            ushort x2 = _sg.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, ra));
            _g.Add(x2);
            ushort y2 = _sg.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, ra));
            _g.Add(y2);
            ushort dx1 = _sg.Add(new ShapeGuide("dx1", ShapeGuide.Formula.MultiplyDivide, x1, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(dx1);
            ushort dx2 = _sg.Add(new ShapeGuide("dx2", ShapeGuide.Formula.MultiplyDivide, ra, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(dx2);
            // d is built from dx1 and dx2 and then used as the condition operand of the IfElse
            // guide dx, which selects between those same two values. dx supplies the first two
            // text-rectangle arguments directly and the other two through ir and ib.
            ushort d = _sg.Add(new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, dx1, 0.0, dx2));
            _g.Add(d);
            ushort dx = _sg.Add(new ShapeGuide("dx", ShapeGuide.Formula.IfElse, d, dx1, dx2));
            _g.Add(dx);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, dx));
            _g.Add(ir);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, dx));
            _g.Add(ib);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, x1, (UInt16.MaxValue - 4), true));
            // Each handle targets its raw adjust value and is placed at the guide derived from it,
            // x1 or x2, with the same fixed y offset for both.
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, x2, (UInt16.MaxValue - 4), true));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            _cs.Add(new ConnectionSite(0.0, (UInt16.MaxValue - 5), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 8), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 3), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 8), (UInt16.MaxValue - 4)));

            a._textRect = new AdjRect(dx, dx, ir, ib);

            // The path alternates LineTo and ArcTo four times before Close, with arcs sized by ra
            // and x1 in turn.
            Geometry geo = Geometry.DefaultPreset;
            geo.MoveTo(x1, (UInt16.MaxValue - 4));
            geo.LineTo(x2, (UInt16.MaxValue - 4));
            geo.ArcTo(ra, ra, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 5), y1);
            geo.ArcTo(x1, x1, 0.0, (UInt16.MaxValue - 15));
            geo.LineTo(ra, (UInt16.MaxValue - 6));
            geo.ArcTo(ra, ra, (UInt16.MaxValue - 15), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 3), x1);
            geo.ArcTo(x1, x1, (UInt16.MaxValue - 13), (UInt16.MaxValue - 15));
            geo.Close();
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// Same structure as the curved method above, but the two adjustments become tx1 and bx1
        /// and are used differently. The second handle sits at bx1 on a different fixed y offset,
        /// and il picks between tdx and bdx. ib is derived from bdx alone rather than from the
        /// picked value. The path's ArcTo sizes use tx1 twice and bx1 twice.
        /// </summary>
        private static void DefineDualAdjustTextGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            ushort adj1 = _sg.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 16667.0));
            _ad.Add(adj1);
            ushort adj2 = _sg.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 0.0));
            _ad.Add(adj2);

            ref DynamicArray<UInt16> _g = ref a._shapeGuides;
            ushort a1 = _sg.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0.0, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
            _g.Add(a1);
            ushort a2 = _sg.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0.0, adj2, BLOCK_ARC_SIZE_ADJUSTMENT));
            _g.Add(a2);
            ushort tx1 = _sg.Add(new ShapeGuide("tx1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a1, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(tx1);
            ushort tx2 = _sg.Add(new ShapeGuide("tx2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, tx1));
            _g.Add(tx2);
            ushort bx1 = _sg.Add(new ShapeGuide("bx1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a2, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(bx1);
            ushort bx2 = _sg.Add(new ShapeGuide("bx2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, bx1));
            _g.Add(bx2);
            ushort by1 = _sg.Add(new ShapeGuide("by1", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, bx1));
            _g.Add(by1);
            // d is built from tx1 and bx1, not from the scaled tdx and bdx, and serves as the
            // condition operand for il.
            ushort d = _sg.Add(new ShapeGuide("d", ShapeGuide.Formula.AddSubtract, tx1, 0.0, bx1));
            _g.Add(d);
            ushort tdx = _sg.Add(new ShapeGuide("tdx", ShapeGuide.Formula.MultiplyDivide, tx1, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(tdx);
            ushort bdx = _sg.Add(new ShapeGuide("bdx", ShapeGuide.Formula.MultiplyDivide, bx1, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _g.Add(bdx);
            ushort il = _sg.Add(new ShapeGuide("il", ShapeGuide.Formula.IfElse, d, tdx, bdx));
            _g.Add(il);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, il));
            _g.Add(ir);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, bdx));
            _g.Add(ib);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, tx2, (UInt16.MaxValue - 4), true));
            // The second handle is placed at bx1, the unsubtracted guide, while the first uses
            // tx2, the guide subtracted from an offset.
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj2, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, bx1, (UInt16.MaxValue - 6), true));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            _cs.Add(new ConnectionSite(0.0, (UInt16.MaxValue - 5), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 8), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 3), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 8), (UInt16.MaxValue - 4)));

            // The text rectangle takes its first argument from il, its second from tdx and its
            // last from bdx through ib, so each argument follows a different guide.
            a._textRect = new AdjRect(il, tdx, ir, ib);

            Geometry geo = Geometry.DefaultPreset;
            geo.MoveTo(tx1, (UInt16.MaxValue - 4));
            geo.LineTo(tx2, (UInt16.MaxValue - 4));
            geo.ArcTo(tx1, tx1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 5), by1);
            geo.ArcTo(bx1, bx1, 0.0, (UInt16.MaxValue - 15));
            geo.LineTo(bx1, (UInt16.MaxValue - 6));
            geo.ArcTo(bx1, bx1, (UInt16.MaxValue - 15), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 3), tx1);
            geo.ArcTo(tx1, tx1, (UInt16.MaxValue - 13), (UInt16.MaxValue - 15));
            geo.Close();
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// Builds a closed shape from one adjustment, with x1 as the size of all four ArcTo calls.
        /// Through x2 and y2, x1 also sets the end points of the lines between the arcs. The text
        /// rectangle uses il for its first two arguments and the guides ir and ib for the other
        /// two.
        /// </summary>
        private static void DefineSingleAdjustArcOutlineGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _ad = ref a._adjustValues;
            ushort adj1 = _sg.Add(new ShapeGuide("adj", ShapeGuide.Formula.val, 16667.0));
            _ad.Add(adj1);

            ref DynamicArray<UInt16> _sgs = ref a._shapeGuides;
            ushort a1 = _sg.Add(new ShapeGuide("a", ShapeGuide.Formula.pin, 0.0, adj1, BLOCK_ARC_SIZE_ADJUSTMENT));
            _sgs.Add(a1);
            ushort x1 = _sg.Add(new ShapeGuide("x1", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 18), a1, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(x1);
            ushort x2 = _sg.Add(new ShapeGuide("x2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, x1));
            _sgs.Add(x2);
            ushort y2 = _sg.Add(new ShapeGuide("y2", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, x1));
            _sgs.Add(y2);
            // il scales x1 by the same 29289.0 factor used above, so the text rectangle follows
            // the adjustment.
            ushort il = _sg.Add(new ShapeGuide("il", ShapeGuide.Formula.MultiplyDivide, x1, 29289.0, SHAPE_GUIDE_ADJUSTMENT));
            _sgs.Add(il);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 5), 0.0, il));
            _sgs.Add(ir);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.AddSubtract, (UInt16.MaxValue - 6), 0.0, il));
            _sgs.Add(ib);

            ref DynamicArray<AdjustHandle> _ah = ref a._adjustHandles;
            _ah.Add(new AdjustHandle(ShapeAdjustHandleType.XY, adj1, 0.0, BLOCK_ARC_SIZE_ADJUSTMENT, x1, (UInt16.MaxValue - 4), true));

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 8), (UInt16.MaxValue - 4)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 3), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 8), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite(0.0, (UInt16.MaxValue - 5), (UInt16.MaxValue - 7)));

            a._textRect = new AdjRect(il, il, ir, ib);

            Geometry geo;
            geo = Geometry.DefaultPreset;
            // The path starts at a fixed x offset with x1 as its y coordinate, so even the first
            // point depends on the adjustment.
            geo.MoveTo((UInt16.MaxValue - 3), x1);
            geo.ArcTo(x1, x1, (UInt16.MaxValue - 13), (UInt16.MaxValue - 15));
            geo.LineTo(x2, (UInt16.MaxValue - 4));
            geo.ArcTo(x1, x1, (UInt16.MaxValue - 9), (UInt16.MaxValue - 15));
            geo.LineTo((UInt16.MaxValue - 5), y2);
            geo.ArcTo(x1, x1, 0.0, (UInt16.MaxValue - 15));
            geo.LineTo(x1, (UInt16.MaxValue - 6));
            geo.ArcTo(x1, x1, (UInt16.MaxValue - 15), (UInt16.MaxValue - 15));
            geo.Close();
            a._paths.Add(ref geo);
        }

        /// <summary>
        /// Builds a shape with no adjustments. It has no adjust values or handles, only three
        /// derived guides for the text rectangle, six connection sites and one closed three-point
        /// path.
        /// </summary>
        private static void DefineTriangleGeometry(ShapeProperties a)
        {
            ref ShapeGuideStorage _sg = ref a._shapeGuideStorage;
            ref DynamicArray<UInt16> _sgs = ref a._shapeGuides;
            // Each text guide is a MultiplyDivide of a fixed offset by a fraction of twelve. it
            // and ib use (UInt16.MaxValue - 2), which is 65533, with 7 and 11 over 12. ir uses
            // (UInt16.MaxValue - 1), which is 65534, with 7 over 12.
            ushort it = _sg.Add(new ShapeGuide("it", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 2), 7.0, 12.0));
            _sgs.Add(it);
            ushort ir = _sg.Add(new ShapeGuide("ir", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 1), 7.0, 12.0));
            _sgs.Add(ir);
            ushort ib = _sg.Add(new ShapeGuide("ib", ShapeGuide.Formula.MultiplyDivide, (UInt16.MaxValue - 2), 11.0, 12.0));
            _sgs.Add(ib);

            ref DynamicArray<ConnectionSite> _cs = ref a._connectionSites;
            // The three sites that share (UInt16.MaxValue - 15) as their first argument differ
            // only in their second argument.
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 9), (UInt16.MaxValue - 3), (UInt16.MaxValue - 4)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 13), (UInt16.MaxValue - 3), (UInt16.MaxValue - 7)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 3), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 8), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite((UInt16.MaxValue - 15), (UInt16.MaxValue - 5), (UInt16.MaxValue - 6)));
            _cs.Add(new ConnectionSite(0.0, (UInt16.MaxValue - 8), (UInt16.MaxValue - 7)));

            // The first argument, (UInt16.MaxValue - 32), which is 65503, is an offset used
            // nowhere else in this file.
            a._textRect = new AdjRect((UInt16.MaxValue - 32), it, ir, ib);

            Geometry geo = Geometry.DefaultPreset;
            geo.MoveTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 6));
            geo.LineTo((UInt16.MaxValue - 3), (UInt16.MaxValue - 4));
            geo.LineTo((UInt16.MaxValue - 5), (UInt16.MaxValue - 6));
            geo.Close();
            a._paths.Add(ref geo);
        }
    }
}
