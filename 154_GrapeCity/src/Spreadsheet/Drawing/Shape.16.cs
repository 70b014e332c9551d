/*
 * Builds a preset shape outline into a ShapeProperties instance. Two adjustable inputs are clamped
 * and scaled into a thickness th and a second length lFD. A long chain of guides then finds points
 * on an ellipse whose radii are two base values less th, and mirrors those points to the opposite
 * sides. Each guide goes into the shared guide storage, and the handle it returns is appended to
 * the ordered guide list and passed as an operand to later guides, so every guide is added before
 * any guide that reads it. The same handles then feed two drag handles, six connection sites, the
 * text rectangle and one closed path of lines and elliptical arcs.
 */
using System.Linq.Expressions;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
    {
        /// <summary>
        /// Works through ref locals, so every Add acts on p's own fields; if a field were a struct
        /// and were read into a plain local, the additions would go to a copy and be lost.
        /// </summary>
        static void BuildPresetGeometry(ShapeProperties p)
        {
            // Every guide, adjust values included, is created through shapeGuides.Add. Its return
            // value is the only reference that later guides, handles, sites and path commands use.
            ref var shapeGuides = ref p._shapeGuideStorage;
            ref var adjVals = ref p._adjustValues;
            // adj1 defaults to 15000 and adj2 to 3526. Both go into the adjust-value list in raw
            // form, and the drag handles below target these raw guides.
            var a1 = shapeGuides.Add(new ShapeGuide("adj1", ShapeGuide.Formula.val, 15000d));
            adjVals.Add(a1);
            var a2 = shapeGuides.Add(new ShapeGuide("adj2", ShapeGuide.Formula.val, 3526d));
            adjVals.Add(a2);

            ref var sgs = ref p._shapeGuides;

            // a1 pins adj1 into 0..20000 and a2 pins adj2 into 0..5358, the same ranges the two
            // drag handles use. For example, an adj1 of 25000 is read as 20000 and a negative adj2
            // as 0.
            var _a1 = shapeGuides.Add(new ShapeGuide("a1", ShapeGuide.Formula.pin, 0d, a1, 20000d));
            sgs.Add(_a1);
            var _a2 = shapeGuides.Add(new ShapeGuide("a2", ShapeGuide.Formula.pin, 0d, a2, 5358d));
            sgs.Add(_a2);
            // th and lFD scale the pinned inputs by a ushort-cast value over
            // SHAPE_GUIDE_ADJUSTMENT. The cast changes the argument's static type, so removing it
            // can change which constructor overload applies.
            var _th = shapeGuides.Add(new ShapeGuide("th", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, _a1, SHAPE_GUIDE_ADJUSTMENT));
            sgs.Add(_th);
            var _lFD = shapeGuides.Add(new ShapeGuide("lFD", ShapeGuide.Formula.MultiplyDivide, (ushort)65517, _a2, SHAPE_GUIDE_ADJUSTMENT));
            sgs.Add(_lFD);
            // l3 is half of th plus half of lFD. With th = 40 and lFD = 10, th2 = 20, l2 = 5 and
            // l3 = 25.
            var _th2 = shapeGuides.Add(new ShapeGuide("th2", ShapeGuide.Formula.MultiplyDivide, _th, 1d, 2d));
            sgs.Add(_th2);
            var _l2 = shapeGuides.Add(new ShapeGuide("l2", ShapeGuide.Formula.MultiplyDivide, _lFD, 1d, 2d));
            sgs.Add(_l2);
            var _l3 = shapeGuides.Add(new ShapeGuide("l3", ShapeGuide.Formula.AddSubtract, _th2, _l2, 0d));
            sgs.Add(_l3);

            // rw and rh are two ushort-cast base values, each reduced by th. They are the
            // horizontal and vertical radii that every point group and every ArcTo below relies
            // on.
            var _rh = shapeGuides.Add(new ShapeGuide("rh", ShapeGuide.Formula.AddSubtract, (ushort)65501, 0d, _th));
            sgs.Add(_rh);
            var _rw = shapeGuides.Add(new ShapeGuide("rw", ShapeGuide.Formula.AddSubtract, (ushort)65510, 0d, _th));
            sgs.Add(_rw);
            // dr = rw − rh decides the IfElse. When dr is positive, maxr takes rh, otherwise rw,
            // so it holds the smaller radius. With rw = 100 and rh = 60, dr = 40 and maxr = 60.
            // When the radii are equal, dr is 0 and rw is taken.
            var _dr = shapeGuides.Add(new ShapeGuide("dr", ShapeGuide.Formula.AddSubtract, _rw, 0d, _rh));
            sgs.Add(_dr);
            var _maxr = shapeGuides.Add(new ShapeGuide("maxr", ShapeGuide.Formula.IfElse, _dr, _rh, _rw));
            sgs.Add(_maxr);
            // ha comes from maxr and l3. Each later angle group places its A angle ha before a
            // base angle and its D angle ha after it, so ha sets the angular gap around each base
            // angle.
            var _ha = shapeGuides.Add(new ShapeGuide("ha", ShapeGuide.Formula.ArcTangent2, _maxr, _l3));
            sgs.Add(_ha);
            // aA1 and aD1 sit ha below and above the int constant 19800000, which is also the
            // angle given to the first connection site.
            var _aA1 = shapeGuides.Add(new ShapeGuide("aA1", ShapeGuide.Formula.AddSubtract, 19800000, 0d, _ha));
            sgs.Add(_aA1);
            var _aD1 = shapeGuides.Add(new ShapeGuide("aD1", ShapeGuide.Formula.AddSubtract, 19800000, _ha, 0d));
            sgs.Add(_aD1);
            // Turns aA1 into a point on the ellipse. bA1 is the ArcTangent2 of rw·cos aA1 and
            // rh·sin aA1. ma1 is the mod of rh·cos bA1 and rw·sin bA1. na1 = rw·rh / ma1 is then
            // the ellipse's radius in direction bA1, and dxa1 and dya1 are that point's offsets.
            var _ta11 = shapeGuides.Add(new ShapeGuide("ta11", ShapeGuide.Formula.cos, _rw, _aA1));
            sgs.Add(_ta11);
            var _ta12 = shapeGuides.Add(new ShapeGuide("ta12", ShapeGuide.Formula.sin, _rh, _aA1));
            sgs.Add(_ta12);
            var _bA1 = shapeGuides.Add(new ShapeGuide("bA1", ShapeGuide.Formula.ArcTangent2, _ta11, _ta12));
            sgs.Add(_bA1);
            var _cta1 = shapeGuides.Add(new ShapeGuide("cta1", ShapeGuide.Formula.cos, _rh, _bA1));
            sgs.Add(_cta1);
            var _sta1 = shapeGuides.Add(new ShapeGuide("sta1", ShapeGuide.Formula.sin, _rw, _bA1));
            sgs.Add(_sta1);
            var _ma1 = shapeGuides.Add(new ShapeGuide("ma1", ShapeGuide.Formula.mod, _cta1, _sta1, 0d));
            sgs.Add(_ma1);
            var _na1 = shapeGuides.Add(new ShapeGuide("na1", ShapeGuide.Formula.MultiplyDivide, _rw, _rh, _ma1));
            sgs.Add(_na1);
            var _dxa1 = shapeGuides.Add(new ShapeGuide("dxa1", ShapeGuide.Formula.cos, _na1, _bA1));
            sgs.Add(_dxa1);
            var _dya1 = shapeGuides.Add(new ShapeGuide("dya1", ShapeGuide.Formula.sin, _na1, _bA1));
            sgs.Add(_dya1);
            // xA1 and yA1 add the offsets to two ushort-cast base values. The D1 group below
            // repeats the same steps for aD1 with the same bases, so both groups must change
            // together.
            var _xA1 = shapeGuides.Add(new ShapeGuide("xA1", ShapeGuide.Formula.AddSubtract, (ushort)65527, _dxa1, 0d));
            sgs.Add(_xA1);
            var _yA1 = shapeGuides.Add(new ShapeGuide("yA1", ShapeGuide.Formula.AddSubtract, (ushort)65528, _dya1, 0d));
            sgs.Add(_yA1);
            var _td11 = shapeGuides.Add(new ShapeGuide("td11", ShapeGuide.Formula.cos, _rw, _aD1));
            sgs.Add(_td11);
            var _td12 = shapeGuides.Add(new ShapeGuide("td12", ShapeGuide.Formula.sin, _rh, _aD1));
            sgs.Add(_td12);
            var _bD1 = shapeGuides.Add(new ShapeGuide("bD1", ShapeGuide.Formula.ArcTangent2, _td11, _td12));
            sgs.Add(_bD1);
            var _ctd1 = shapeGuides.Add(new ShapeGuide("ctd1", ShapeGuide.Formula.cos, _rh, _bD1));
            sgs.Add(_ctd1);
            var _std1 = shapeGuides.Add(new ShapeGuide("std1", ShapeGuide.Formula.sin, _rw, _bD1));
            sgs.Add(_std1);
            var _md1 = shapeGuides.Add(new ShapeGuide("md1", ShapeGuide.Formula.mod, _ctd1, _std1, 0d));
            sgs.Add(_md1);
            var _nd1 = shapeGuides.Add(new ShapeGuide("nd1", ShapeGuide.Formula.MultiplyDivide, _rw, _rh, _md1));
            sgs.Add(_nd1);
            var _dxd1 = shapeGuides.Add(new ShapeGuide("dxd1", ShapeGuide.Formula.cos, _nd1, _bD1));
            sgs.Add(_dxd1);
            var _dyd1 = shapeGuides.Add(new ShapeGuide("dyd1", ShapeGuide.Formula.sin, _nd1, _bD1));
            sgs.Add(_dyd1);
            var _xD1 = shapeGuides.Add(new ShapeGuide("xD1", ShapeGuide.Formula.AddSubtract, (ushort)65527, _dxd1, 0d));
            sgs.Add(_xD1);
            var _yD1 = shapeGuides.Add(new ShapeGuide("yD1", ShapeGuide.Formula.AddSubtract, (ushort)65528, _dyd1, 0d));
            sgs.Add(_yD1);
            // xAD1 and yAD1 form the vector from D1 to A1, and __a1 is the ArcTangent2 of its
            // components. That angle orients the lFD and th offsets that follow.
            var _xAD1 = shapeGuides.Add(new ShapeGuide("xAD1", ShapeGuide.Formula.AddSubtract, _xA1, 0d, _xD1));
            sgs.Add(_xAD1);
            var _yAD1 = shapeGuides.Add(new ShapeGuide("yAD1", ShapeGuide.Formula.AddSubtract, _yA1, 0d, _yD1));
            sgs.Add(_yAD1);
            var _lAD1 = shapeGuides.Add(new ShapeGuide("lAD1", ShapeGuide.Formula.mod, _xAD1, _yAD1, 0d));
            sgs.Add(_lAD1);
            var __a1 = shapeGuides.Add(new ShapeGuide("_a1", ShapeGuide.Formula.ArcTangent2, _yAD1, _xAD1));
            sgs.Add(__a1);
            // dxF1 and dyF1 split lFD by the sine and cosine of __a1. F1 is D1 plus that offset
            // and E1 is A1 minus it. With dxF1 = 3, xF1 = xD1 + 3 and xE1 = xA1 − 3.
            var _dxF1 = shapeGuides.Add(new ShapeGuide("dxF1", ShapeGuide.Formula.sin, _lFD, __a1));
            sgs.Add(_dxF1);
            var _dyF1 = shapeGuides.Add(new ShapeGuide("dyF1", ShapeGuide.Formula.cos, _lFD, __a1));
            sgs.Add(_dyF1);
            var _xF1 = shapeGuides.Add(new ShapeGuide("xF1", ShapeGuide.Formula.AddSubtract, _xD1, _dxF1, 0d));
            sgs.Add(_xF1);
            var _yF1 = shapeGuides.Add(new ShapeGuide("yF1", ShapeGuide.Formula.AddSubtract, _yD1, _dyF1, 0d));
            sgs.Add(_yF1);
            var _xE1 = shapeGuides.Add(new ShapeGuide("xE1", ShapeGuide.Formula.AddSubtract, _xA1, 0d, _dxF1));
            sgs.Add(_xE1);
            var _yE1 = shapeGuides.Add(new ShapeGuide("yE1", ShapeGuide.Formula.AddSubtract, _yA1, 0d, _dyF1));
            sgs.Add(_yE1);
            // C1 and B1 are F1 and E1 shifted by th along __a1, with y increased and x decreased.
            // The path's A1, B1, C1, D1 run passes through these four points in that order.
            var _yC1t = shapeGuides.Add(new ShapeGuide("yC1t", ShapeGuide.Formula.sin, _th, __a1));
            sgs.Add(_yC1t);
            var _xC1t = shapeGuides.Add(new ShapeGuide("xC1t", ShapeGuide.Formula.cos, _th, __a1));
            sgs.Add(_xC1t);
            var _yC1 = shapeGuides.Add(new ShapeGuide("yC1", ShapeGuide.Formula.AddSubtract, _yF1, _yC1t, 0d));
            sgs.Add(_yC1);
            var _xC1 = shapeGuides.Add(new ShapeGuide("xC1", ShapeGuide.Formula.AddSubtract, _xF1, 0d, _xC1t));
            sgs.Add(_xC1);
            var _yB1 = shapeGuides.Add(new ShapeGuide("yB1", ShapeGuide.Formula.AddSubtract, _yE1, _yC1t, 0d));
            sgs.Add(_yB1);
            var _xB1 = shapeGuides.Add(new ShapeGuide("xB1", ShapeGuide.Formula.AddSubtract, _xE1, 0d, _xC1t));
            sgs.Add(_xB1);
            // aD6 is a ushort-cast angle plus ha, and the D6 group repeats the ellipse-point
            // steps. xA6 applies dxd6 on the other side of the same base, so xA6 and xD6 are
            // symmetric about it.
            var _aD6 = shapeGuides.Add(new ShapeGuide("aD6", ShapeGuide.Formula.AddSubtract, (ushort)65526, _ha, 0d));
            sgs.Add(_aD6);
            var _td61 = shapeGuides.Add(new ShapeGuide("td61", ShapeGuide.Formula.cos, _rw, _aD6));
            sgs.Add(_td61);
            var _td62 = shapeGuides.Add(new ShapeGuide("td62", ShapeGuide.Formula.sin, _rh, _aD6));
            sgs.Add(_td62);
            var _bD6 = shapeGuides.Add(new ShapeGuide("bD6", ShapeGuide.Formula.ArcTangent2, _td61, _td62));
            sgs.Add(_bD6);
            var _ctd6 = shapeGuides.Add(new ShapeGuide("ctd6", ShapeGuide.Formula.cos, _rh, _bD6));
            sgs.Add(_ctd6);
            var _std6 = shapeGuides.Add(new ShapeGuide("std6", ShapeGuide.Formula.sin, _rw, _bD6));
            sgs.Add(_std6);
            var _md6 = shapeGuides.Add(new ShapeGuide("md6", ShapeGuide.Formula.mod, _ctd6, _std6, 0d));
            sgs.Add(_md6);
            var _nd6 = shapeGuides.Add(new ShapeGuide("nd6", ShapeGuide.Formula.MultiplyDivide, _rw, _rh, _md6));
            sgs.Add(_nd6);
            var _dxd6 = shapeGuides.Add(new ShapeGuide("dxd6", ShapeGuide.Formula.cos, _nd6, _bD6));
            sgs.Add(_dxd6);
            var _dyd6 = shapeGuides.Add(new ShapeGuide("dyd6", ShapeGuide.Formula.sin, _nd6, _bD6));
            sgs.Add(_dyd6);
            var _xD6 = shapeGuides.Add(new ShapeGuide("xD6", ShapeGuide.Formula.AddSubtract, (ushort)65527, _dxd6, 0d));
            sgs.Add(_xD6);
            var _yD6 = shapeGuides.Add(new ShapeGuide("yD6", ShapeGuide.Formula.AddSubtract, (ushort)65528, _dyd6, 0d));
            sgs.Add(_yD6);
            var _xA6 = shapeGuides.Add(new ShapeGuide("xA6", ShapeGuide.Formula.AddSubtract, (ushort)65527, 0d, _dxd6));
            sgs.Add(_xA6);
            // xF6 = xD6 − lFD and xE6 = xA6 + lFD, while yC6 = yD6 − th. These points carry the
            // path's segment between the third and fourth arcs and its final run back to D6.
            var _xF6 = shapeGuides.Add(new ShapeGuide("xF6", ShapeGuide.Formula.AddSubtract, _xD6, 0d, _lFD));
            sgs.Add(_xF6);
            var _xE6 = shapeGuides.Add(new ShapeGuide("xE6", ShapeGuide.Formula.AddSubtract, _xA6, _lFD, 0d));
            sgs.Add(_xE6);
            var _yC6 = shapeGuides.Add(new ShapeGuide("yC6", ShapeGuide.Formula.AddSubtract, _yD6, 0d, _th));
            sgs.Add(_yC6);
            // swAng1 = bA1 − bD6 is the sweep for four of the six arcs, and swAng2 = bA2 − bD1 is
            // the sweep for the other two.
            var _swAng1 = shapeGuides.Add(new ShapeGuide("swAng1", ShapeGuide.Formula.AddSubtract, _bA1, 0d, _bD6));
            sgs.Add(_swAng1);
            // The aA2/aD2 group stops at the angles bA2 and bD2. This side's coordinates come from
            // reflection instead of new ellipse points.
            var _aA2 = shapeGuides.Add(new ShapeGuide("aA2", ShapeGuide.Formula.AddSubtract, 1800000, 0d, _ha));
            sgs.Add(_aA2);
            var _aD2 = shapeGuides.Add(new ShapeGuide("aD2", ShapeGuide.Formula.AddSubtract, 1800000, _ha, 0d));
            sgs.Add(_aD2);
            var _ta21 = shapeGuides.Add(new ShapeGuide("ta21", ShapeGuide.Formula.cos, _rw, _aA2));
            sgs.Add(_ta21);
            var _ta22 = shapeGuides.Add(new ShapeGuide("ta22", ShapeGuide.Formula.sin, _rh, _aA2));
            sgs.Add(_ta22);
            var _bA2 = shapeGuides.Add(new ShapeGuide("bA2", ShapeGuide.Formula.ArcTangent2, _ta21, _ta22));
            sgs.Add(_bA2);
            // Each y here is a ushort-cast base value (65533) minus an earlier y: yA2 reflects
            // yD1, yD2 reflects yA1, yC2 reflects yB1 and yB2 reflects yC1. xB2 copies xC1
            // unchanged.
            var _yA2 = shapeGuides.Add(new ShapeGuide("yA2", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yD1));
            sgs.Add(_yA2);
            var _td21 = shapeGuides.Add(new ShapeGuide("td21", ShapeGuide.Formula.cos, _rw, _aD2));
            sgs.Add(_td21);
            var _td22 = shapeGuides.Add(new ShapeGuide("td22", ShapeGuide.Formula.sin, _rh, _aD2));
            sgs.Add(_td22);
            var _bD2 = shapeGuides.Add(new ShapeGuide("bD2", ShapeGuide.Formula.ArcTangent2, _td21, _td22));
            sgs.Add(_bD2);
            var _yD2 = shapeGuides.Add(new ShapeGuide("yD2", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yA1));
            sgs.Add(_yD2);
            var _yC2 = shapeGuides.Add(new ShapeGuide("yC2", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yB1));
            sgs.Add(_yC2);
            var _yB2 = shapeGuides.Add(new ShapeGuide("yB2", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yC1));
            sgs.Add(_yB2);
            var _xB2 = shapeGuides.Add(new ShapeGuide("xB2", ShapeGuide.Formula.val, _xC1));
            sgs.Add(_xB2);
            var _swAng2 = shapeGuides.Add(new ShapeGuide("swAng2", ShapeGuide.Formula.AddSubtract, _bA2, 0d, _bD1));
            sgs.Add(_swAng2);
            // The aD3 group yields only bD3. yD3 and yB3 reflect yD6 and yC6 through the same
            // 65533 base.
            var _aD3 = shapeGuides.Add(new ShapeGuide("aD3", ShapeGuide.Formula.AddSubtract, (ushort)65520, _ha, 0d));
            sgs.Add(_aD3);
            var _td31 = shapeGuides.Add(new ShapeGuide("td31", ShapeGuide.Formula.cos, _rw, _aD3));
            sgs.Add(_td31);
            var _td32 = shapeGuides.Add(new ShapeGuide("td32", ShapeGuide.Formula.sin, _rh, _aD3));
            sgs.Add(_td32);
            var _bD3 = shapeGuides.Add(new ShapeGuide("bD3", ShapeGuide.Formula.ArcTangent2, _td31, _td32));
            sgs.Add(_bD3);
            var _yD3 = shapeGuides.Add(new ShapeGuide("yD3", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yD6));
            sgs.Add(_yD3);
            var _yB3 = shapeGuides.Add(new ShapeGuide("yB3", ShapeGuide.Formula.AddSubtract, (ushort)65533, 0d, _yC6));
            sgs.Add(_yB3);
            // The aD4 and aD5 groups yield only their start angles. Their x values reflect earlier
            // x values through the 65534 base, and B and C swap roles between the two groups: xC4
            // reflects xC1 but xC5 reflects xB1.
            var _aD4 = shapeGuides.Add(new ShapeGuide("aD4", ShapeGuide.Formula.AddSubtract, 9000000, _ha, 0d));
            sgs.Add(_aD4);
            var _td41 = shapeGuides.Add(new ShapeGuide("td41", ShapeGuide.Formula.cos, _rw, _aD4));
            sgs.Add(_td41);
            var _td42 = shapeGuides.Add(new ShapeGuide("td42", ShapeGuide.Formula.sin, _rh, _aD4));
            sgs.Add(_td42);
            var _bD4 = shapeGuides.Add(new ShapeGuide("bD4", ShapeGuide.Formula.ArcTangent2, _td41, _td42));
            sgs.Add(_bD4);
            var _xD4 = shapeGuides.Add(new ShapeGuide("xD4", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xD1));
            sgs.Add(_xD4);
            var _xC4 = shapeGuides.Add(new ShapeGuide("xC4", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xC1));
            sgs.Add(_xC4);
            var _xB4 = shapeGuides.Add(new ShapeGuide("xB4", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xB1));
            sgs.Add(_xB4);
            var _aD5 = shapeGuides.Add(new ShapeGuide("aD5", ShapeGuide.Formula.AddSubtract, 12600000, _ha, 0d));
            sgs.Add(_aD5);
            var _td51 = shapeGuides.Add(new ShapeGuide("td51", ShapeGuide.Formula.cos, _rw, _aD5));
            sgs.Add(_td51);
            var _td52 = shapeGuides.Add(new ShapeGuide("td52", ShapeGuide.Formula.sin, _rh, _aD5));
            sgs.Add(_td52);
            var _bD5 = shapeGuides.Add(new ShapeGuide("bD5", ShapeGuide.Formula.ArcTangent2, _td51, _td52));
            sgs.Add(_bD5);
            var _xD5 = shapeGuides.Add(new ShapeGuide("xD5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xA1));
            sgs.Add(_xD5);
            var _xC5 = shapeGuides.Add(new ShapeGuide("xC5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xB1));
            sgs.Add(_xC5);
            var _xB5 = shapeGuides.Add(new ShapeGuide("xB5", ShapeGuide.Formula.AddSubtract, (ushort)65534, 0d, _xC1));
            sgs.Add(_xB5);
            // xCxn1 and yCxn1 are the midpoints of B1 and C1, so xB1 = 80 and xC1 = 90 give xCxn1
            // = 85. yCxn2 reflects yCxn1 through another ushort-cast base.
            var _xCxn1 = shapeGuides.Add(new ShapeGuide("xCxn1", ShapeGuide.Formula.AddDivide, _xB1, _xC1, 2d));
            sgs.Add(_xCxn1);
            var _yCxn1 = shapeGuides.Add(new ShapeGuide("yCxn1", ShapeGuide.Formula.AddDivide, _yB1, _yC1, 2d));
            sgs.Add(_yCxn1);
            var _yCxn2 = shapeGuides.Add(new ShapeGuide("yCxn2", ShapeGuide.Formula.AddSubtract, (ushort)65529, 0d, _yCxn1));
            sgs.Add(_yCxn2);
            var _xCxn4 = shapeGuides.Add(new ShapeGuide("xCxn4", ShapeGuide.Formula.AddDivide, (ushort)65530, 0d, _xCxn1));
            sgs.Add(_xCxn4);


            ref var adjHandles = ref p._adjustHandles;
            // Both handles move the raw adjust guides within the same bounds as the pins. The
            // first sits at D6. The second sits at xA6 on the same y, and the two differ otherwise
            // only in their final flag.
            adjHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a1, 0d, 20000d, _xD6, _yD6, false));
            adjHandles.Add(new AdjustHandle(ShapeAdjustHandleType.XY, a2, 0d, 5358d, _xA6, _yD6, true));

            ref var cnnscs = ref p._connectionSites;
            // Each site pairs an angle with a point. The int angles reuse the base constants of
            // the aA1, aA2, aD4 and aD5 groups. The ushort angles 65520 and 65526 are the bases of
            // aD3 and aD6, whose sites sit at yB3 and yC6.
            cnnscs.Add(new ConnectionSite(19800000, _xCxn1, _yCxn1));
            cnnscs.Add(new ConnectionSite(1800000, _xCxn1, _yCxn2));
            cnnscs.Add(new ConnectionSite((ushort)65520, (ushort)65527, _yB3));
            cnnscs.Add(new ConnectionSite(9000000, _xCxn4, _yCxn2));
            cnnscs.Add(new ConnectionSite(12600000, _xCxn4, _yCxn1));
            cnnscs.Add(new ConnectionSite((ushort)65526, (ushort)65527, _yC6));


            // The text rectangle is built from xD5, yA1, xA1 and yD2. Because xD5 reflects xA1 and
            // yD2 reflects yA1, it stays symmetric about the reflection bases as the adjustments
            // change.
            p._textRect = new AdjRect(_xD5, _yA1, _xA1, _yD2);

            // ArcTo receives radii, a start angle and a sweep but no start point. Each arc
            // therefore relies on the preceding LineTo leaving the pen at the matching point, for
            // example D1 before the arc that starts at bD1.
            var path = Geometry.DefaultPreset;
            path.MoveTo(_xA1, _yA1);
            path.LineTo(_xB1, _yB1);
            path.LineTo(_xC1, _yC1);
            path.LineTo(_xD1, _yD1);
            path.ArcTo(_rw, _rh, _bD1, _swAng2);
            path.LineTo(_xC1, _yB2);
            path.LineTo(_xB1, _yC2);
            path.LineTo(_xA1, _yD2);
            path.ArcTo(_rw, _rh, _bD2, _swAng1);

            // After the second arc, the outline runs along yB3 through F6 and E6 to A6 before the
            // arc starting at bD3.
            path.LineTo(_xF6, _yB3);
            path.LineTo(_xE6, _yB3);
            path.LineTo(_xA6, _yD3);
            path.ArcTo(_rw, _rh, _bD3, _swAng1);

            // This side walks the reflected x values from B4 to D4. It uses the reflected y values
            // yC2, yB2 and yA2, so it matches the first run point for point.
            path.LineTo(_xB4, _yC2);
            path.LineTo(_xC4, _yB2);
            path.LineTo(_xD4, _yA2);
            path.ArcTo(_rw, _rh, _bD4, _swAng2);
            // Group 5's swapped B and C reflections let this run visit xB5 before xC5. That keeps
            // the same C1/B1 order as the first run, now at the opposite x.
            path.LineTo(_xB5, _yC1);
            path.LineTo(_xC5, _yB1);
            path.LineTo(_xD5, _yA1);
            
            path.ArcTo(_rw, _rh, _bD5, _swAng1);
            // The last run returns along yC6, th less than yD6, and ends at D6. The final arc then
            // starts at bD6 with sweep swAng1.
            path.LineTo(_xE6, _yC6);
            path.LineTo(_xF6, _yC6);
            path.LineTo(_xD6, _yD6);

            path.ArcTo(_rw, _rh, _bD6, _swAng1);

            // Close joins the pen back to A1. The finished path is passed by ref into p's path
            // list.
            path.Close();
            p._paths.Add(ref path);
        }
    }
}
