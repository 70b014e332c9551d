/*
 * Builds, as plain data, the geometry of a circular arrow with a head at each end: five adjust
 * values, an ordered list of shape-guide formulas in DrawingML preset-geometry syntax, four drag
 * handles, six connection sites, a text rectangle and one closed outline path. Nothing is computed
 * here. Each formula, handle and path point is a string naming an adjust value, an earlier guide
 * or a built-in such as ss, wd2, hc or cd2, and a separate evaluator resolves those names against
 * the shape's size. The guides first derive the band radii from adj1 and adj5, then the two
 * arrow-tip angles from adj2 to adj4. They then intersect each arrowhead base with the outer and
 * inner ellipses, and last compute the arc start and sweep angles the path uses. Handles, sites
 * and path refer to guides only by name, so renaming or reordering a guide must be matched in
 * those places.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new ChartModel on each call, filled slot by slot: Items holds the adjust
        /// defaults, SecondaryItems the guide formulas, PlotDetails the handles, LegendDetails the
        /// connection sites, TitleText the text rectangle and Entries the path. Because nothing is
        /// shared between calls, a caller may edit the result freely.
        /// </summary>
        private ChartModel BuildShapeDefinition2()
        {
            // Every collection on the model is created here before use, because the Add calls
            // below expect non-null lists.
            ChartModel definition=new ChartModel();
            // Items holds the adjust values in "val N" form. A caller-supplied adjust with the
            // same name would take the place of these defaults when the formulas are evaluated.
            definition.Items=new NameValueList();
            definition.Items.Items=new List<NameValuePair>();
            // adj1 is the band thickness as a fraction of ss in 1/100000 units, so 12500 means one
            // eighth of the shorter side. It is clamped later by maxAdj1.
            var adjust1=
            new NameValuePair();
            adjust1.Name="adj1";
            adjust1.Value="val 12500";

            definition.Items.Items.Add(adjust1);
            // adj2 is the angular length of each arrowhead, in 60000ths of a degree. It is pinned
            // to the range 0..maxAng further down.
            var adjust2=
            new NameValuePair();
            adjust2.Name="adj2";
            adjust2.Value="val 1142319";

            definition.Items.Items.Add(adjust2);
            // adj3 is the end angle, where the first arrowhead sits. It is pinned to 0..21599999,
            // just under a full turn of 21600000.
            var adjust3=
            new NameValuePair();
            adjust3.Name="adj3";
            adjust3.Value="val 20457681";

            definition.Items.Items.Add(adjust3);
            // adj4 is the start angle, where the second arrowhead sits. It uses the same
            // 0..21599999 pin as adj3.
            var adjust4=
            new NameValuePair();
            adjust4.Name="adj4";
            adjust4.Value="val 11942319";

            definition.Items.Items.Add(adjust4);
            // adj5 is the arrowhead half-width as a fraction of ss. It is capped at 25000, and it
            // also limits adj1 through maxAdj1.
            var adjust5=
            new NameValuePair();
            adjust5.Name="adj5";
            adjust5.Value="val 12500";

            definition.Items.Items.Add(adjust5);
            // The guides are evaluated in list order, and each may refer only to adjust values,
            // built-ins or guides listed above it. Moving a guide above something it uses breaks
            // the evaluation.
            definition.SecondaryItems=new NameValueList();
            definition.SecondaryItems.Items=new List<NameValuePair>();
            // "pin a x b" clamps x into a..b. With adj5 = 12500 the result a5 stays 12500; an
            // input of 40000 would become 25000.
            var a5Guide=
            new NameValuePair();
            a5Guide.Name="a5";
            a5Guide.Value="pin 0 adj5 25000";

            definition.SecondaryItems.Items.Add(a5Guide);
            var maxAdj1Guide=
            new NameValuePair();
            maxAdj1Guide.Name="maxAdj1";
            maxAdj1Guide.Value="*/ a5 2 1";

            definition.SecondaryItems.Items.Add(maxAdj1Guide);
            // a1 depends on maxAdj1, so it must come after it. With the defaults, a1 = pin(0,
            // 12500, 25000) = 12500.
            var a1Guide=
            new NameValuePair();
            a1Guide.Name="a1";
            a1Guide.Value="pin 0 adj1 maxAdj1";

            definition.SecondaryItems.Items.Add(a1Guide);
            // enAng has a lower bound of 1, not 0, while stAng below may be 0.
            var enAngGuide=
            new NameValuePair();
            enAngGuide.Name="enAng";
            enAngGuide.Value="pin 1 adj3 21599999";

            definition.SecondaryItems.Items.Add(enAngGuide);
            var stAngGuide=
            new NameValuePair();
            stAngGuide.Name="stAng";
            stAngGuide.Value="pin 0 adj4 21599999";

            definition.SecondaryItems.Items.Add(stAngGuide);
            // th is the band thickness in shape units and thh is the arrowhead half-width. For ss
            // = 100000 and the defaults, th = 12500 and thh = 12500.
            var thGuide=
            new NameValuePair();
            thGuide.Name="th";
            thGuide.Value="*/ ss a1 100000";

            definition.SecondaryItems.Items.Add(thGuide);
            var thhGuide=
            new NameValuePair();
            thhGuide.Name="thh";
            thhGuide.Value="*/ ss a5 100000";

            definition.SecondaryItems.Items.Add(thhGuide);
            // th2 is half the band thickness. It places the band's midline between the outer and
            // inner edges.
            var th2Guide=
            new NameValuePair();
            th2Guide.Name="th2";
            th2Guide.Value="*/ th 1 2";

            definition.SecondaryItems.Items.Add(th2Guide);
            // "+- x y z" is x+y-z. So rw1 = wd2 + th2 - thh is the horizontal radius of the outer
            // edge, kept inside the box by the arrowhead overhang. For a 100000-wide box: 50000 +
            // 6250 - 12500 = 43750.
            var rw1Guide=
            new NameValuePair();
            rw1Guide.Name="rw1";
            rw1Guide.Value="+- wd2 th2 thh";

            definition.SecondaryItems.Items.Add(rw1Guide);
            var rh1Guide=
            new NameValuePair();
            rh1Guide.Name="rh1";
            rh1Guide.Value="+- hd2 th2 thh";

            definition.SecondaryItems.Items.Add(rh1Guide);
            // rw2 and rh2 are the inner-edge radii, one band thickness in: 43750 - 12500 = 31250
            // in the example.
            var rw2Guide=
            new NameValuePair();
            rw2Guide.Name="rw2";
            rw2Guide.Value="+- rw1 0 th";

            definition.SecondaryItems.Items.Add(rw2Guide);
            var rh2Guide=
            new NameValuePair();
            rh2Guide.Name="rh2";
            rh2Guide.Value="+- rh1 0 th";

            definition.SecondaryItems.Items.Add(rh2Guide);
            // rw3 and rh3 are the midline radii, halfway across the band: 31250 + 6250 = 37500 in
            // the example. The arrow tips A and L lie on this ellipse.
            var rw3Guide=
            new NameValuePair();
            rw3Guide.Name="rw3";
            rw3Guide.Value="+- rw2 th2 0";

            definition.SecondaryItems.Items.Add(rw3Guide);
            var rh3Guide=
            new NameValuePair();
            rh3Guide.Name="rh3";
            rh3Guide.Value="+- rh2 th2 0";

            definition.SecondaryItems.Items.Add(rh3Guide);
            // "sin r a" is r*sin(a) and "cos r a" is r*cos(a). They feed cat2/sat2, which return
            // the point on the rw3/rh3 ellipse lying along the ray at enAng, not the point at
            // parametric angle enAng.
            var wtHGuide=
            new NameValuePair();
            wtHGuide.Name="wtH";
            wtHGuide.Value="sin rw3 enAng";

            definition.SecondaryItems.Items.Add(wtHGuide);
            var htHGuide=
            new NameValuePair();
            htHGuide.Name="htH";
            htHGuide.Value="cos rh3 enAng";

            definition.SecondaryItems.Items.Add(htHGuide);
            // "cat2 r y x" is r*cos(atan2(x, y)) and "sat2" the matching sine. With y = rh*cos(a)
            // and x = rw*sin(a), this gives the ellipse point whose direction from the centre is
            // exactly a.
            var dxHGuide=
            new NameValuePair();
            dxHGuide.Name="dxH";
            dxHGuide.Value="cat2 rw3 htH wtH";

            definition.SecondaryItems.Items.Add(dxHGuide);
            var dyHGuide=
            new NameValuePair();
            dyHGuide.Name="dyH";
            dyHGuide.Value="sat2 rh3 htH wtH";

            definition.SecondaryItems.Items.Add(dyHGuide);
            // H is the midline point at the end angle, in absolute shape coordinates around the
            // centre hc, vc.
            var xHGuide=
            new NameValuePair();
            xHGuide.Name="xH";
            xHGuide.Value="+- hc dxH 0";

            definition.SecondaryItems.Items.Add(xHGuide);
            var yHGuide=
            new NameValuePair();
            yHGuide.Name="yH";
            yHGuide.Value="+- vc dyH 0";

            definition.SecondaryItems.Items.Add(yHGuide);
            // rI is the inner radius reduced to a circle by taking the smaller of the two. Later
            // intersection steps work on this circle and then scale back to the ellipse.
            var rIGuide=
            new NameValuePair();
            rIGuide.Name="rI";
            rIGuide.Value="min rw2 rh2";

            definition.SecondaryItems.Items.Add(rIGuide);
            // u1 through u21 derive, from H and rI, the largest angular length an arrowhead can
            // have before it runs past the inner edge. The result becomes maxAng.
            var u1Guide=
            new NameValuePair();
            u1Guide.Name="u1";
            u1Guide.Value="*/ dxH dxH 1";

            definition.SecondaryItems.Items.Add(u1Guide);
            var u2Guide=
            new NameValuePair();
            u2Guide.Name="u2";
            u2Guide.Value="*/ dyH dyH 1";

            definition.SecondaryItems.Items.Add(u2Guide);
            var u3Guide=
            new NameValuePair();
            u3Guide.Name="u3";
            u3Guide.Value="*/ rI rI 1";

            definition.SecondaryItems.Items.Add(u3Guide);
            var u4Guide=
            new NameValuePair();
            u4Guide.Name="u4";
            u4Guide.Value="+- u1 0 u3";

            definition.SecondaryItems.Items.Add(u4Guide);
            var u5Guide=
            new NameValuePair();
            u5Guide.Name="u5";
            u5Guide.Value="+- u2 0 u3";

            definition.SecondaryItems.Items.Add(u5Guide);
            // u6 and u7 form (dxH²-rI²)(dyH²-rI²)/(dxH²·dyH²), and u8 = 1 - u7. If u8 turns
            // negative, sqrt below has no real result; how that is handled rests with the
            // evaluator.
            var u6Guide=
            new NameValuePair();
            u6Guide.Name="u6";
            u6Guide.Value="*/ u4 u5 u1";

            definition.SecondaryItems.Items.Add(u6Guide);
            var u7Guide=
            new NameValuePair();
            u7Guide.Name="u7";
            u7Guide.Value="*/ u6 1 u2";

            definition.SecondaryItems.Items.Add(u7Guide);
            var u8Guide=
            new NameValuePair();
            u8Guide.Name="u8";
            u8Guide.Value="+- 1 0 u7";

            definition.SecondaryItems.Items.Add(u8Guide);
            var u9Guide=
            new NameValuePair();
            u9Guide.Name="u9";
            u9Guide.Value="sqrt u8";

            definition.SecondaryItems.Items.Add(u9Guide);
            var u10Guide=
            new NameValuePair();
            u10Guide.Name="u10";
            u10Guide.Value="*/ u4 1 dxH";

            definition.SecondaryItems.Items.Add(u10Guide);
            var u11Guide=
            new NameValuePair();
            u11Guide.Name="u11";
            u11Guide.Value="*/ u10 1 dyH";

            definition.SecondaryItems.Items.Add(u11Guide);
            // "+/ x y z" is (x+y)/z. u12 is a slope ratio that at2 then turns into an angle.
            var u12Guide=
            new NameValuePair();
            u12Guide.Name="u12";
            u12Guide.Value="+/ 1 u9 u11";

            definition.SecondaryItems.Items.Add(u12Guide);
            // "at2 x y" is atan2(y, x) in 60000ths of a degree, within -180°..180°.
            var u13Guide=
            new NameValuePair();
            u13Guide.Name="u13";
            u13Guide.Value="at2 1 u12";

            definition.SecondaryItems.Items.Add(u13Guide);
            // "?: c a b" yields a when c > 0, else b. Together with u14 this moves a negative
            // angle into 0..360°: u13 = -5400000 gives u14 = 16200000. An exact 0 also takes the b
            // branch and becomes 21600000.
            var u14Guide=
            new NameValuePair();
            u14Guide.Name="u14";
            u14Guide.Value="+- u13 21600000 0";

            definition.SecondaryItems.Items.Add(u14Guide);
            var u15Guide=
            new NameValuePair();
            u15Guide.Name="u15";
            u15Guide.Value="?: u13 u13 u14";

            definition.SecondaryItems.Items.Add(u15Guide);
            // u16 is the found angle measured from enAng, folded back into 0..360° by u17 and u18
            // in the same way as above.
            var u16Guide=
            new NameValuePair();
            u16Guide.Name="u16";
            u16Guide.Value="+- u15 0 enAng";

            definition.SecondaryItems.Items.Add(u16Guide);
            var u17Guide=
            new NameValuePair();
            u17Guide.Name="u17";
            u17Guide.Value="+- u16 21600000 0";

            definition.SecondaryItems.Items.Add(u17Guide);
            var u18Guide=
            new NameValuePair();
            u18Guide.Name="u18";
            u18Guide.Value="?: u16 u16 u17";

            definition.SecondaryItems.Items.Add(u18Guide);
            // u19 to u21 move angles above 180° (cd2) into the negative half. For example, u18 =
            // 18000000 gives u19 = 7200000 > 0, so u21 = u20 = -3600000. maxAng is then its
            // magnitude, 3600000.
            var u19Guide=
            new NameValuePair();
            u19Guide.Name="u19";
            u19Guide.Value="+- u18 0 cd2";

            definition.SecondaryItems.Items.Add(u19Guide);
            var u20Guide=
            new NameValuePair();
            u20Guide.Name="u20";
            u20Guide.Value="+- u18 0 21600000";

            definition.SecondaryItems.Items.Add(u20Guide);
            var u21Guide=
            new NameValuePair();
            u21Guide.Name="u21";
            u21Guide.Value="?: u19 u20 u18";

            definition.SecondaryItems.Items.Add(u21Guide);
            var maxAngGuide=
            new NameValuePair();
            maxAngGuide.Name="maxAng";
            maxAngGuide.Value="abs u21";

            definition.SecondaryItems.Items.Add(maxAngGuide);
            // aAng is adj2 clamped to 0..maxAng. It is the angular length shared by both
            // arrowheads.
            var aAngGuide=
            new NameValuePair();
            aAngGuide.Name="aAng";
            aAngGuide.Value="pin 0 adj2 maxAng";

            definition.SecondaryItems.Items.Add(aAngGuide);
            // ptAng is the angle of the end-arrow tip, aAng past the end angle. A is the tip point
            // on the midline at that angle.
            var ptAngGuide=
            new NameValuePair();
            ptAngGuide.Name="ptAng";
            ptAngGuide.Value="+- enAng aAng 0";

            definition.SecondaryItems.Items.Add(ptAngGuide);
            var wtAGuide=
            new NameValuePair();
            wtAGuide.Name="wtA";
            wtAGuide.Value="sin rw3 ptAng";

            definition.SecondaryItems.Items.Add(wtAGuide);
            var htAGuide=
            new NameValuePair();
            htAGuide.Name="htA";
            htAGuide.Value="cos rh3 ptAng";

            definition.SecondaryItems.Items.Add(htAGuide);
            var dxAGuide=
            new NameValuePair();
            dxAGuide.Name="dxA";
            dxAGuide.Value="cat2 rw3 htA wtA";

            definition.SecondaryItems.Items.Add(dxAGuide);
            var dyAGuide=
            new NameValuePair();
            dyAGuide.Name="dyA";
            dyAGuide.Value="sat2 rh3 htA wtA";

            definition.SecondaryItems.Items.Add(dyAGuide);
            var xAGuide=
            new NameValuePair();
            xAGuide.Name="xA";
            xAGuide.Value="+- hc dxA 0";

            definition.SecondaryItems.Items.Add(xAGuide);
            var yAGuide=
            new NameValuePair();
            yAGuide.Name="yA";
            yAGuide.Value="+- vc dyA 0";

            definition.SecondaryItems.Items.Add(yAGuide);
            // dxG/dyG and dxB/dyB are the same offset of thh along the ptAng direction. G is H
            // moved outward by it and B is H moved inward, so G and B are the two base corners of
            // the end arrowhead.
            var dxGGuide=
            new NameValuePair();
            dxGGuide.Name="dxG";
            dxGGuide.Value="cos thh ptAng";

            definition.SecondaryItems.Items.Add(dxGGuide);
            var dyGGuide=
            new NameValuePair();
            dyGGuide.Name="dyG";
            dyGGuide.Value="sin thh ptAng";

            definition.SecondaryItems.Items.Add(dyGGuide);
            var xGGuide=
            new NameValuePair();
            xGGuide.Name="xG";
            xGGuide.Value="+- xH dxG 0";

            definition.SecondaryItems.Items.Add(xGGuide);
            var yGGuide=
            new NameValuePair();
            yGGuide.Name="yG";
            yGGuide.Value="+- yH dyG 0";

            definition.SecondaryItems.Items.Add(yGGuide);
            var dxBGuide=
            new NameValuePair();
            dxBGuide.Name="dxB";
            dxBGuide.Value="cos thh ptAng";

            definition.SecondaryItems.Items.Add(dxBGuide);
            var dyBGuide=
            new NameValuePair();
            dyBGuide.Name="dyB";
            dyBGuide.Value="sin thh ptAng";

            definition.SecondaryItems.Items.Add(dyBGuide);
            var xBGuide=
            new NameValuePair();
            xBGuide.Name="xB";
            xBGuide.Value="+- xH 0 dxB 0";

            definition.SecondaryItems.Items.Add(xBGuide);
            var yBGuide=
            new NameValuePair();
            yBGuide.Name="yB";
            yBGuide.Value="+- yH 0 dyB 0";

            definition.SecondaryItems.Items.Add(yBGuide);
            // sx1/sy1 and sx2/sy2 re-express B and G relative to the centre, because the circle
            // intersections below assume a circle centred at the origin.
            var sx1Guide=
            new NameValuePair();
            sx1Guide.Name="sx1";
            sx1Guide.Value="+- xB 0 hc";

            definition.SecondaryItems.Items.Add(sx1Guide);
            var sy1Guide=
            new NameValuePair();
            sy1Guide.Name="sy1";
            sy1Guide.Value="+- yB 0 vc";

            definition.SecondaryItems.Items.Add(sy1Guide);
            var sx2Guide=
            new NameValuePair();
            sx2Guide.Name="sx2";
            sx2Guide.Value="+- xG 0 hc";

            definition.SecondaryItems.Items.Add(sx2Guide);
            var sy2Guide=
            new NameValuePair();
            sy2Guide.Name="sy2";
            sy2Guide.Value="+- yG 0 vc";

            definition.SecondaryItems.Items.Add(sy2Guide);
            // rO is the outer radius as a circle. x1O..y2O scale B and G by rO/rw1 and rO/rh1, so
            // the outer ellipse becomes this circle. sdxF/sdyF undo the scaling later.
            var rOGuide=
            new NameValuePair();
            rOGuide.Name="rO";
            rOGuide.Value="min rw1 rh1";

            definition.SecondaryItems.Items.Add(rOGuide);
            var x1OGuide=
            new NameValuePair();
            x1OGuide.Name="x1O";
            x1OGuide.Value="*/ sx1 rO rw1";

            definition.SecondaryItems.Items.Add(x1OGuide);
            var y1OGuide=
            new NameValuePair();
            y1OGuide.Name="y1O";
            y1OGuide.Value="*/ sy1 rO rh1";

            definition.SecondaryItems.Items.Add(y1OGuide);
            var x2OGuide=
            new NameValuePair();
            x2OGuide.Name="x2O";
            x2OGuide.Value="*/ sx2 rO rw1";

            definition.SecondaryItems.Items.Add(x2OGuide);
            var y2OGuide=
            new NameValuePair();
            y2OGuide.Name="y2O";
            y2OGuide.Value="*/ sy2 rO rh1";

            definition.SecondaryItems.Items.Add(y2OGuide);
            // dxO, dyO and dO are the direction and length of the line from B to G. "mod x y z" is
            // sqrt(x²+y²+z²), so with z = 0 it gives the planar length.
            var dxOGuide=
            new NameValuePair();
            dxOGuide.Name="dxO";
            dxOGuide.Value="+- x2O 0 x1O";

            definition.SecondaryItems.Items.Add(dxOGuide);
            var dyOGuide=
            new NameValuePair();
            dyOGuide.Name="dyO";
            dyOGuide.Value="+- y2O 0 y1O";

            definition.SecondaryItems.Items.Add(dyOGuide);
            var dOGuide=
            new NameValuePair();
            dOGuide.Name="dO";
            dOGuide.Value="mod dxO dyO 0";

            definition.SecondaryItems.Items.Add(dOGuide);
            // DO = x1O*y2O - x2O*y1O is the cross product used in the line-circle intersection
            // formula x = (D*dy ± sgn(dy)*dx*√Δ)/d², y = (-D*dx ± |dy|*√Δ)/d².
            var q1Guide=
            new NameValuePair();
            q1Guide.Name="q1";
            q1Guide.Value="*/ x1O y2O 1";

            definition.SecondaryItems.Items.Add(q1Guide);
            var q2Guide=
            new NameValuePair();
            q2Guide.Name="q2";
            q2Guide.Value="*/ x2O y1O 1";

            definition.SecondaryItems.Items.Add(q2Guide);
            var DOGuide=
            new NameValuePair();
            DOGuide.Name="DO";
            DOGuide.Value="+- q1 0 q2";

            definition.SecondaryItems.Items.Add(DOGuide);
            // q7 is the discriminant Δ = r²d² - D². A negative Δ means the line misses the circle;
            // q8 clamps it to 0 so that sqrt is not given a negative argument.
            var q3Guide=
            new NameValuePair();
            q3Guide.Name="q3";
            q3Guide.Value="*/ rO rO 1";

            definition.SecondaryItems.Items.Add(q3Guide);
            var q4Guide=
            new NameValuePair();
            q4Guide.Name="q4";
            q4Guide.Value="*/ dO dO 1";

            definition.SecondaryItems.Items.Add(q4Guide);
            var q5Guide=
            new NameValuePair();
            q5Guide.Name="q5";
            q5Guide.Value="*/ q3 q4 1";

            definition.SecondaryItems.Items.Add(q5Guide);
            var q6Guide=
            new NameValuePair();
            q6Guide.Name="q6";
            q6Guide.Value="*/ DO DO 1";

            definition.SecondaryItems.Items.Add(q6Guide);
            var q7Guide=
            new NameValuePair();
            q7Guide.Name="q7";
            q7Guide.Value="+- q5 0 q6";

            definition.SecondaryItems.Items.Add(q7Guide);
            var q8Guide=
            new NameValuePair();
            q8Guide.Name="q8";
            q8Guide.Value="max q7 0";

            definition.SecondaryItems.Items.Add(q8Guide);
            var sdelOGuide=
            new NameValuePair();
            sdelOGuide.Name="sdelO";
            sdelOGuide.Value="sqrt q8";

            definition.SecondaryItems.Items.Add(sdelOGuide);
            // sdyO is the sign of dyO, taken as -1 only when dyO < 0 and 1 when dyO is zero or
            // positive. It sets which root gets the + branch.
            var ndyOGuide=
            new NameValuePair();
            ndyOGuide.Name="ndyO";
            ndyOGuide.Value="*/ dyO -1 1";

            definition.SecondaryItems.Items.Add(ndyOGuide);
            var sdyOGuide=
            new NameValuePair();
            sdyOGuide.Name="sdyO";
            sdyOGuide.Value="?: ndyO -1 1";

            definition.SecondaryItems.Items.Add(sdyOGuide);
            var q9Guide=
            new NameValuePair();
            q9Guide.Name="q9";
            q9Guide.Value="*/ sdyO dxO 1";

            definition.SecondaryItems.Items.Add(q9Guide);
            var q10Guide=
            new NameValuePair();
            q10Guide.Name="q10";
            q10Guide.Value="*/ q9 sdelO 1";

            definition.SecondaryItems.Items.Add(q10Guide);
            var q11Guide=
            new NameValuePair();
            q11Guide.Name="q11";
            q11Guide.Value="*/ DO dyO 1";

            definition.SecondaryItems.Items.Add(q11Guide);
            // dxF1/dyF1 and dxF2/dyF2 are the two intersection points of line B–G with the circle
            // of radius rO. Each divides by q4 = dO².
            var dxF1Guide=
            new NameValuePair();
            dxF1Guide.Name="dxF1";
            dxF1Guide.Value="+/ q11 q10 q4";

            definition.SecondaryItems.Items.Add(dxF1Guide);
            var q12Guide=
            new NameValuePair();
            q12Guide.Name="q12";
            q12Guide.Value="+- q11 0 q10";

            definition.SecondaryItems.Items.Add(q12Guide);
            var dxF2Guide=
            new NameValuePair();
            dxF2Guide.Name="dxF2";
            dxF2Guide.Value="*/ q12 1 q4";

            definition.SecondaryItems.Items.Add(dxF2Guide);
            var adyOGuide=
            new NameValuePair();
            adyOGuide.Name="adyO";
            adyOGuide.Value="abs dyO";

            definition.SecondaryItems.Items.Add(adyOGuide);
            var q13Guide=
            new NameValuePair();
            q13Guide.Name="q13";
            q13Guide.Value="*/ adyO sdelO 1";

            definition.SecondaryItems.Items.Add(q13Guide);
            var q14Guide=
            new NameValuePair();
            q14Guide.Name="q14";
            q14Guide.Value="*/ DO dxO -1";

            definition.SecondaryItems.Items.Add(q14Guide);
            var dyF1Guide=
            new NameValuePair();
            dyF1Guide.Name="dyF1";
            dyF1Guide.Value="+/ q14 q13 q4";

            definition.SecondaryItems.Items.Add(dyF1Guide);
            var q15Guide=
            new NameValuePair();
            q15Guide.Name="q15";
            q15Guide.Value="+- q14 0 q13";

            definition.SecondaryItems.Items.Add(q15Guide);
            var dyF2Guide=
            new NameValuePair();
            dyF2Guide.Name="dyF2";
            dyF2Guide.Value="*/ q15 1 q4";

            definition.SecondaryItems.Items.Add(dyF2Guide);
            // q16 to q22 compare the distance of each root from G (x2O, y2O). q22 > 0 means F1 is
            // nearer, so dxF/dyF take the root nearer the outer corner.
            var q16Guide=
            new NameValuePair();
            q16Guide.Name="q16";
            q16Guide.Value="+- x2O 0 dxF1";

            definition.SecondaryItems.Items.Add(q16Guide);
            var q17Guide=
            new NameValuePair();
            q17Guide.Name="q17";
            q17Guide.Value="+- x2O 0 dxF2";

            definition.SecondaryItems.Items.Add(q17Guide);
            var q18Guide=
            new NameValuePair();
            q18Guide.Name="q18";
            q18Guide.Value="+- y2O 0 dyF1";

            definition.SecondaryItems.Items.Add(q18Guide);
            var q19Guide=
            new NameValuePair();
            q19Guide.Name="q19";
            q19Guide.Value="+- y2O 0 dyF2";

            definition.SecondaryItems.Items.Add(q19Guide);
            var q20Guide=
            new NameValuePair();
            q20Guide.Name="q20";
            q20Guide.Value="mod q16 q18 0";

            definition.SecondaryItems.Items.Add(q20Guide);
            var q21Guide=
            new NameValuePair();
            q21Guide.Name="q21";
            q21Guide.Value="mod q17 q19 0";

            definition.SecondaryItems.Items.Add(q21Guide);
            var q22Guide=
            new NameValuePair();
            q22Guide.Name="q22";
            q22Guide.Value="+- q21 0 q20";

            definition.SecondaryItems.Items.Add(q22Guide);
            var dxFGuide=
            new NameValuePair();
            dxFGuide.Name="dxF";
            dxFGuide.Value="?: q22 dxF1 dxF2";

            definition.SecondaryItems.Items.Add(dxFGuide);
            var dyFGuide=
            new NameValuePair();
            dyFGuide.Name="dyF";
            dyFGuide.Value="?: q22 dyF1 dyF2";

            definition.SecondaryItems.Items.Add(dyFGuide);
            // F is the chosen intersection scaled back from circle space onto the outer ellipse
            // and moved to absolute coordinates. It marks the outer end of the end arrowhead's
            // base, and handle F sits there.
            var sdxFGuide=
            new NameValuePair();
            sdxFGuide.Name="sdxF";
            sdxFGuide.Value="*/ dxF rw1 rO";

            definition.SecondaryItems.Items.Add(sdxFGuide);
            var sdyFGuide=
            new NameValuePair();
            sdyFGuide.Name="sdyF";
            sdyFGuide.Value="*/ dyF rh1 rO";

            definition.SecondaryItems.Items.Add(sdyFGuide);
            var xFGuide=
            new NameValuePair();
            xFGuide.Name="xF";
            xFGuide.Value="+- hc sdxF 0";

            definition.SecondaryItems.Items.Add(xFGuide);
            var yFGuide=
            new NameValuePair();
            yFGuide.Name="yF";
            yFGuide.Value="+- vc sdyF 0";

            definition.SecondaryItems.Items.Add(yFGuide);
            // The same intersection is repeated for the inner circle rI, scaled by rI/rw2 and
            // rI/rh2, to find C, where line B–G meets the inner edge.
            var x1IGuide=
            new NameValuePair();
            x1IGuide.Name="x1I";
            x1IGuide.Value="*/ sx1 rI rw2";

            definition.SecondaryItems.Items.Add(x1IGuide);
            var y1IGuide=
            new NameValuePair();
            y1IGuide.Name="y1I";
            y1IGuide.Value="*/ sy1 rI rh2";

            definition.SecondaryItems.Items.Add(y1IGuide);
            var x2IGuide=
            new NameValuePair();
            x2IGuide.Name="x2I";
            x2IGuide.Value="*/ sx2 rI rw2";

            definition.SecondaryItems.Items.Add(x2IGuide);
            var y2IGuide=
            new NameValuePair();
            y2IGuide.Name="y2I";
            y2IGuide.Value="*/ sy2 rI rh2";

            definition.SecondaryItems.Items.Add(y2IGuide);
            var dxIGuide=
            new NameValuePair();
            dxIGuide.Name="dxI";
            dxIGuide.Value="+- x2I 0 x1I";

            definition.SecondaryItems.Items.Add(dxIGuide);
            var dyIGuide=
            new NameValuePair();
            dyIGuide.Name="dyI";
            dyIGuide.Value="+- y2I 0 y1I";

            definition.SecondaryItems.Items.Add(dyIGuide);
            var dIGuide=
            new NameValuePair();
            dIGuide.Name="dI";
            dIGuide.Value="mod dxI dyI 0";

            definition.SecondaryItems.Items.Add(dIGuide);
            var v1Guide=
            new NameValuePair();
            v1Guide.Name="v1";
            v1Guide.Value="*/ x1I y2I 1";

            definition.SecondaryItems.Items.Add(v1Guide);
            var v2Guide=
            new NameValuePair();
            v2Guide.Name="v2";
            v2Guide.Value="*/ x2I y1I 1";

            definition.SecondaryItems.Items.Add(v2Guide);
            var DIGuide=
            new NameValuePair();
            DIGuide.Name="DI";
            DIGuide.Value="+- v1 0 v2";

            definition.SecondaryItems.Items.Add(DIGuide);
            var v3Guide=
            new NameValuePair();
            v3Guide.Name="v3";
            v3Guide.Value="*/ rI rI 1";

            definition.SecondaryItems.Items.Add(v3Guide);
            var v4Guide=
            new NameValuePair();
            v4Guide.Name="v4";
            v4Guide.Value="*/ dI dI 1";

            definition.SecondaryItems.Items.Add(v4Guide);
            var v5Guide=
            new NameValuePair();
            v5Guide.Name="v5";
            v5Guide.Value="*/ v3 v4 1";

            definition.SecondaryItems.Items.Add(v5Guide);
            var v6Guide=
            new NameValuePair();
            v6Guide.Name="v6";
            v6Guide.Value="*/ DI DI 1";

            definition.SecondaryItems.Items.Add(v6Guide);
            var v7Guide=
            new NameValuePair();
            v7Guide.Name="v7";
            v7Guide.Value="+- v5 0 v6";

            definition.SecondaryItems.Items.Add(v7Guide);
            var v8Guide=
            new NameValuePair();
            v8Guide.Name="v8";
            v8Guide.Value="max v7 0";

            definition.SecondaryItems.Items.Add(v8Guide);
            var sdelIGuide=
            new NameValuePair();
            sdelIGuide.Name="sdelI";
            sdelIGuide.Value="sqrt v8";

            definition.SecondaryItems.Items.Add(sdelIGuide);
            // v9 and v10 take their sign from sdyO, the value computed for the outer line, as the
            // string reads.
            var v9Guide=
            new NameValuePair();
            v9Guide.Name="v9";
            v9Guide.Value="*/ sdyO dxI 1";

            definition.SecondaryItems.Items.Add(v9Guide);
            var v10Guide=
            new NameValuePair();
            v10Guide.Name="v10";
            v10Guide.Value="*/ v9 sdelI 1";

            definition.SecondaryItems.Items.Add(v10Guide);
            var v11Guide=
            new NameValuePair();
            v11Guide.Name="v11";
            v11Guide.Value="*/ DI dyI 1";

            definition.SecondaryItems.Items.Add(v11Guide);
            // As for F, dxC1/dyC1 and dxC2/dyC2 are the two inner roots. v20 to v22 keep the one
            // nearer B (x1I, y1I), measuring from the first point rather than the second.
            var dxC1Guide=
            new NameValuePair();
            dxC1Guide.Name="dxC1";
            dxC1Guide.Value="+/ v11 v10 v4";

            definition.SecondaryItems.Items.Add(dxC1Guide);
            var v12Guide=
            new NameValuePair();
            v12Guide.Name="v12";
            v12Guide.Value="+- v11 0 v10";

            definition.SecondaryItems.Items.Add(v12Guide);
            var dxC2Guide=
            new NameValuePair();
            dxC2Guide.Name="dxC2";
            dxC2Guide.Value="*/ v12 1 v4";

            definition.SecondaryItems.Items.Add(dxC2Guide);
            var adyIGuide=
            new NameValuePair();
            adyIGuide.Name="adyI";
            adyIGuide.Value="abs dyI";

            definition.SecondaryItems.Items.Add(adyIGuide);
            var v13Guide=
            new NameValuePair();
            v13Guide.Name="v13";
            v13Guide.Value="*/ adyI sdelI 1";

            definition.SecondaryItems.Items.Add(v13Guide);
            var v14Guide=
            new NameValuePair();
            v14Guide.Name="v14";
            v14Guide.Value="*/ DI dxI -1";

            definition.SecondaryItems.Items.Add(v14Guide);
            var dyC1Guide=
            new NameValuePair();
            dyC1Guide.Name="dyC1";
            dyC1Guide.Value="+/ v14 v13 v4";

            definition.SecondaryItems.Items.Add(dyC1Guide);
            var v15Guide=
            new NameValuePair();
            v15Guide.Name="v15";
            v15Guide.Value="+- v14 0 v13";

            definition.SecondaryItems.Items.Add(v15Guide);
            var dyC2Guide=
            new NameValuePair();
            dyC2Guide.Name="dyC2";
            dyC2Guide.Value="*/ v15 1 v4";

            definition.SecondaryItems.Items.Add(dyC2Guide);
            var v16Guide=
            new NameValuePair();
            v16Guide.Name="v16";
            v16Guide.Value="+- x1I 0 dxC1";

            definition.SecondaryItems.Items.Add(v16Guide);
            var v17Guide=
            new NameValuePair();
            v17Guide.Name="v17";
            v17Guide.Value="+- x1I 0 dxC2";

            definition.SecondaryItems.Items.Add(v17Guide);
            var v18Guide=
            new NameValuePair();
            v18Guide.Name="v18";
            v18Guide.Value="+- y1I 0 dyC1";

            definition.SecondaryItems.Items.Add(v18Guide);
            var v19Guide=
            new NameValuePair();
            v19Guide.Name="v19";
            v19Guide.Value="+- y1I 0 dyC2";

            definition.SecondaryItems.Items.Add(v19Guide);
            var v20Guide=
            new NameValuePair();
            v20Guide.Name="v20";
            v20Guide.Value="mod v16 v18 0";

            definition.SecondaryItems.Items.Add(v20Guide);
            var v21Guide=
            new NameValuePair();
            v21Guide.Name="v21";
            v21Guide.Value="mod v17 v19 0";

            definition.SecondaryItems.Items.Add(v21Guide);
            var v22Guide=
            new NameValuePair();
            v22Guide.Name="v22";
            v22Guide.Value="+- v21 0 v20";

            definition.SecondaryItems.Items.Add(v22Guide);
            var dxCGuide=
            new NameValuePair();
            dxCGuide.Name="dxC";
            dxCGuide.Value="?: v22 dxC1 dxC2";

            definition.SecondaryItems.Items.Add(dxCGuide);
            var dyCGuide=
            new NameValuePair();
            dyCGuide.Name="dyC";
            dyCGuide.Value="?: v22 dyC1 dyC2";

            definition.SecondaryItems.Items.Add(dyCGuide);
            // sdxC/sdyC scale the inner root back by rw2/rI and rh2/rI, and xC/yC place it around
            // the centre.
            var sdxCGuide=
            new NameValuePair();
            sdxCGuide.Name="sdxC";
            sdxCGuide.Value="*/ dxC rw2 rI";

            definition.SecondaryItems.Items.Add(sdxCGuide);
            var sdyCGuide=
            new NameValuePair();
            sdyCGuide.Name="sdyC";
            sdyCGuide.Value="*/ dyC rh2 rI";

            definition.SecondaryItems.Items.Add(sdyCGuide);
            var xCGuide=
            new NameValuePair();
            xCGuide.Name="xC";
            xCGuide.Value="+- hc sdxC 0";

            definition.SecondaryItems.Items.Add(xCGuide);
            var yCGuide=
            new NameValuePair();
            yCGuide.Name="yC";
            yCGuide.Value="+- vc sdyC 0";

            definition.SecondaryItems.Items.Add(yCGuide);
            var wtIGuide=
            new NameValuePair();
            wtIGuide.Name="wtI";
            wtIGuide.Value="sin rw3 stAng";

            definition.SecondaryItems.Items.Add(wtIGuide);
            var htIGuide=
            new NameValuePair();
            htIGuide.Name="htI";
            htIGuide.Value="cos rh3 stAng";

            definition.SecondaryItems.Items.Add(htIGuide);
            // These two guides reuse the names dxI and dyI, which were defined above for the inner
            // line direction. Guides that follow and refer to dxI/dyI take the later definition
            // under in-order evaluation.
            var dxIStartGuide=
            new NameValuePair();
            dxIStartGuide.Name="dxI";
            dxIStartGuide.Value="cat2 rw3 htI wtI";

            definition.SecondaryItems.Items.Add(dxIStartGuide);
            var dyIStartGuide=
            new NameValuePair();
            dyIStartGuide.Name="dyI";
            dyIStartGuide.Value="sat2 rh3 htI wtI";

            definition.SecondaryItems.Items.Add(dyIStartGuide);
            var xIGuide=
            new NameValuePair();
            xIGuide.Name="xI";
            xIGuide.Value="+- hc dxI 0";

            definition.SecondaryItems.Items.Add(xIGuide);
            var yIGuide=
            new NameValuePair();
            yIGuide.Name="yI";
            yIGuide.Value="+- vc dyI 0";

            definition.SecondaryItems.Items.Add(yIGuide);
            // lptAng is the tip angle of the start arrowhead, aAng before stAng. It mirrors ptAng,
            // which lies aAng after enAng.
            var lptAngGuide=
            new NameValuePair();
            lptAngGuide.Name="lptAng";
            lptAngGuide.Value="+- stAng 0 aAng";

            definition.SecondaryItems.Items.Add(lptAngGuide);
            var wtLGuide=
            new NameValuePair();
            wtLGuide.Name="wtL";
            wtLGuide.Value="sin rw3 lptAng";

            definition.SecondaryItems.Items.Add(wtLGuide);
            var htLGuide=
            new NameValuePair();
            htLGuide.Name="htL";
            htLGuide.Value="cos rh3 lptAng";

            definition.SecondaryItems.Items.Add(htLGuide);
            var dxLGuide=
            new NameValuePair();
            dxLGuide.Name="dxL";
            dxLGuide.Value="cat2 rw3 htL wtL";

            definition.SecondaryItems.Items.Add(dxLGuide);
            var dyLGuide=
            new NameValuePair();
            dyLGuide.Name="dyL";
            dyLGuide.Value="sat2 rh3 htL wtL";

            definition.SecondaryItems.Items.Add(dyLGuide);
            var xLGuide=
            new NameValuePair();
            xLGuide.Name="xL";
            xLGuide.Value="+- hc dxL 0";

            definition.SecondaryItems.Items.Add(xLGuide);
            var yLGuide=
            new NameValuePair();
            yLGuide.Name="yL";
            yLGuide.Value="+- vc dyL 0";

            definition.SecondaryItems.Items.Add(yLGuide);
            var dxKGuide=
            new NameValuePair();
            dxKGuide.Name="dxK";
            dxKGuide.Value="cos thh lptAng";

            definition.SecondaryItems.Items.Add(dxKGuide);
            var dyKGuide=
            new NameValuePair();
            dyKGuide.Name="dyK";
            dyKGuide.Value="sin thh lptAng";

            definition.SecondaryItems.Items.Add(dyKGuide);
            var xKGuide=
            new NameValuePair();
            xKGuide.Name="xK";
            xKGuide.Value="+- xI dxK 0";

            definition.SecondaryItems.Items.Add(xKGuide);
            var yKGuide=
            new NameValuePair();
            yKGuide.Name="yK";
            yKGuide.Value="+- yI dyK 0";

            definition.SecondaryItems.Items.Add(yKGuide);
            var dxJGuide=
            new NameValuePair();
            dxJGuide.Name="dxJ";
            dxJGuide.Value="cos thh lptAng";

            definition.SecondaryItems.Items.Add(dxJGuide);
            var dyJGuide=
            new NameValuePair();
            dyJGuide.Name="dyJ";
            dyJGuide.Value="sin thh lptAng";

            definition.SecondaryItems.Items.Add(dyJGuide);
            var xJGuide=
            new NameValuePair();
            xJGuide.Name="xJ";
            xJGuide.Value="+- xI 0 dxJ 0";

            definition.SecondaryItems.Items.Add(xJGuide);
            var yJGuide=
            new NameValuePair();
            yJGuide.Name="yJ";
            yJGuide.Value="+- yI 0 dyJ 0";

            definition.SecondaryItems.Items.Add(yJGuide);
            // p1 to p5 compare half the F–C distance with thh. p5 > 0 means the band edges found
            // by intersection lie wider apart than the nominal arrowhead half-width.
            var p1Guide=
            new NameValuePair();
            p1Guide.Name="p1";
            p1Guide.Value="+- xF 0 xC";

            definition.SecondaryItems.Items.Add(p1Guide);
            var p2Guide=
            new NameValuePair();
            p2Guide.Name="p2";
            p2Guide.Value="+- yF 0 yC";

            definition.SecondaryItems.Items.Add(p2Guide);
            var p3Guide=
            new NameValuePair();
            p3Guide.Name="p3";
            p3Guide.Value="mod p1 p2 0";

            definition.SecondaryItems.Items.Add(p3Guide);
            var p4Guide=
            new NameValuePair();
            p4Guide.Name="p4";
            p4Guide.Value="*/ p3 1 2";

            definition.SecondaryItems.Items.Add(p4Guide);
            var p5Guide=
            new NameValuePair();
            p5Guide.Name="p5";
            p5Guide.Value="+- p4 0 thh";

            definition.SecondaryItems.Items.Add(p5Guide);
            // When p5 > 0 the path uses the intersection points F and C as the end arrowhead's
            // base corners; otherwise it uses the straight offsets G and B. The same p5 test picks
            // E/K and D/J for the start arrowhead.
            var xGpGuide=
            new NameValuePair();
            xGpGuide.Name="xGp";
            xGpGuide.Value="?: p5 xF xG";

            definition.SecondaryItems.Items.Add(xGpGuide);
            var yGpGuide=
            new NameValuePair();
            yGpGuide.Name="yGp";
            yGpGuide.Value="?: p5 yF yG";

            definition.SecondaryItems.Items.Add(yGpGuide);
            var xBpGuide=
            new NameValuePair();
            xBpGuide.Name="xBp";
            xBpGuide.Value="?: p5 xC xB";

            definition.SecondaryItems.Items.Add(xBpGuide);
            var yBpGuide=
            new NameValuePair();
            yBpGuide.Name="yBp";
            yBpGuide.Value="?: p5 yC yB";

            definition.SecondaryItems.Items.Add(yBpGuide);
            // en2 is the angle of F from the centre in 0..360°. It is where the outer arc has to
            // finish so that it meets the base of the end arrowhead.
            var en0Guide=
            new NameValuePair();
            en0Guide.Name="en0";
            en0Guide.Value="at2 sdxF sdyF";

            definition.SecondaryItems.Items.Add(en0Guide);
            var en1Guide=
            new NameValuePair();
            en1Guide.Name="en1";
            en1Guide.Value="+- en0 21600000 0";

            definition.SecondaryItems.Items.Add(en1Guide);
            var en2Guide=
            new NameValuePair();
            en2Guide.Name="en2";
            en2Guide.Value="?: en0 en0 en1";

            definition.SecondaryItems.Items.Add(en2Guide);
            // od2 is how far F lies past enAng. st2 moves stAng by the same amount, so both ends
            // of the outer arc are offset alike before E is placed.
            var od0Guide=
            new NameValuePair();
            od0Guide.Name="od0";
            od0Guide.Value="+- en2 0 enAng";

            definition.SecondaryItems.Items.Add(od0Guide);
            var od1Guide=
            new NameValuePair();
            od1Guide.Name="od1";
            od1Guide.Value="+- od0 21600000 0";

            definition.SecondaryItems.Items.Add(od1Guide);
            var od2Guide=
            new NameValuePair();
            od2Guide.Name="od2";
            od2Guide.Value="?: od0 od0 od1";

            definition.SecondaryItems.Items.Add(od2Guide);
            var st0Guide=
            new NameValuePair();
            st0Guide.Name="st0";
            st0Guide.Value="+- stAng 0 od2";

            definition.SecondaryItems.Items.Add(st0Guide);
            var st1Guide=
            new NameValuePair();
            st1Guide.Name="st1";
            st1Guide.Value="+- st0 21600000 0";

            definition.SecondaryItems.Items.Add(st1Guide);
            var st2Guide=
            new NameValuePair();
            st2Guide.Name="st2";
            st2Guide.Value="?: st0 st0 st1";

            definition.SecondaryItems.Items.Add(st2Guide);
            // swAng = en2 - st2 is folded into a positive sweep, so the outer arc runs forward.
            // For example, en2 = 3000000 and st2 = 18000000 give sw0 = -15000000 and swAng =
            // 6600000.
            var sw0Guide=
            new NameValuePair();
            sw0Guide.Name="sw0";
            sw0Guide.Value="+- en2 0 st2";

            definition.SecondaryItems.Items.Add(sw0Guide);
            var sw1Guide=
            new NameValuePair();
            sw1Guide.Name="sw1";
            sw1Guide.Value="+- sw0 21600000 0";

            definition.SecondaryItems.Items.Add(sw1Guide);
            var swAngGuide=
            new NameValuePair();
            swAngGuide.Name="swAng";
            swAngGuide.Value="?: sw0 sw0 sw1";

            definition.SecondaryItems.Items.Add(swAngGuide);
            // istAng is the angle of C in 0..360°, the start of the inner arc, which the path
            // draws right after reaching C.
            var ist0Guide=
            new NameValuePair();
            ist0Guide.Name="ist0";
            ist0Guide.Value="at2 sdxC sdyC";

            definition.SecondaryItems.Items.Add(ist0Guide);
            var ist1Guide=
            new NameValuePair();
            ist1Guide.Name="ist1";
            ist1Guide.Value="+- ist0 21600000 0";

            definition.SecondaryItems.Items.Add(ist1Guide);
            var istAngGuide=
            new NameValuePair();
            istAngGuide.Name="istAng";
            istAngGuide.Value="?: ist0 ist0 ist1";

            definition.SecondaryItems.Items.Add(istAngGuide);
            // id2 is C's offset from enAng forced to zero or below (id0 > 0 subtracts a full
            // turn). ien0 then applies it to stAng, and ien2 keeps the result under 360° by
            // subtracting a turn only when that stays positive.
            var id0Guide=
            new NameValuePair();
            id0Guide.Name="id0";
            id0Guide.Value="+- istAng 0 enAng";

            definition.SecondaryItems.Items.Add(id0Guide);
            var id1Guide=
            new NameValuePair();
            id1Guide.Name="id1";
            id1Guide.Value="+- id0 0 21600000";

            definition.SecondaryItems.Items.Add(id1Guide);
            var id2Guide=
            new NameValuePair();
            id2Guide.Name="id2";
            id2Guide.Value="?: id0 id1 id0";

            definition.SecondaryItems.Items.Add(id2Guide);
            var ien0Guide=
            new NameValuePair();
            ien0Guide.Name="ien0";
            ien0Guide.Value="+- stAng 0 id2";

            definition.SecondaryItems.Items.Add(ien0Guide);
            var ien1Guide=
            new NameValuePair();
            ien1Guide.Name="ien1";
            ien1Guide.Value="+- ien0 0 21600000";

            definition.SecondaryItems.Items.Add(ien1Guide);
            var ien2Guide=
            new NameValuePair();
            ien2Guide.Name="ien2";
            ien2Guide.Value="?: ien1 ien1 ien0";

            definition.SecondaryItems.Items.Add(ien2Guide);
            // iswAng is folded so that a positive isw1 loses a full turn, which makes the inner
            // sweep run backward from C. For example, istAng = 3000000 and ien2 = 18000000 give
            // isw1 = 15000000 and iswAng = -6600000.
            var isw1Guide=
            new NameValuePair();
            isw1Guide.Name="isw1";
            isw1Guide.Value="+- ien2 0 istAng";

            definition.SecondaryItems.Items.Add(isw1Guide);
            var isw2Guide=
            new NameValuePair();
            isw2Guide.Name="isw2";
            isw2Guide.Value="+- isw1 0 21600000";

            definition.SecondaryItems.Items.Add(isw2Guide);
            var iswAngGuide=
            new NameValuePair();
            iswAngGuide.Name="iswAng";
            iswAngGuide.Value="?: isw1 isw2 isw1";

            definition.SecondaryItems.Items.Add(iswAngGuide);
            // E is the point on the outer ellipse rw1/rh1 along angle st2, where the outer arc
            // begins. It also serves as the start arrowhead's outer corner when p5 > 0.
            var wtEGuide=
            new NameValuePair();
            wtEGuide.Name="wtE";
            wtEGuide.Value="sin rw1 st2";

            definition.SecondaryItems.Items.Add(wtEGuide);
            var htEGuide=
            new NameValuePair();
            htEGuide.Name="htE";
            htEGuide.Value="cos rh1 st2";

            definition.SecondaryItems.Items.Add(htEGuide);
            var dxEGuide=
            new NameValuePair();
            dxEGuide.Name="dxE";
            dxEGuide.Value="cat2 rw1 htE wtE";

            definition.SecondaryItems.Items.Add(dxEGuide);
            var dyEGuide=
            new NameValuePair();
            dyEGuide.Name="dyE";
            dyEGuide.Value="sat2 rh1 htE wtE";

            definition.SecondaryItems.Items.Add(dyEGuide);
            var xEGuide=
            new NameValuePair();
            xEGuide.Name="xE";
            xEGuide.Value="+- hc dxE 0";

            definition.SecondaryItems.Items.Add(xEGuide);
            var yEGuide=
            new NameValuePair();
            yEGuide.Name="yE";
            yEGuide.Value="+- vc dyE 0";

            definition.SecondaryItems.Items.Add(yEGuide);
            // D is the point on the inner ellipse along angle ien2, where the backward inner arc
            // ends.
            var wtDGuide=
            new NameValuePair();
            wtDGuide.Name="wtD";
            wtDGuide.Value="sin rw2 ien2";

            definition.SecondaryItems.Items.Add(wtDGuide);
            var htDGuide=
            new NameValuePair();
            htDGuide.Name="htD";
            htDGuide.Value="cos rh2 ien2";

            definition.SecondaryItems.Items.Add(htDGuide);
            var dxDGuide=
            new NameValuePair();
            dxDGuide.Name="dxD";
            dxDGuide.Value="cat2 rw2 htD wtD";

            definition.SecondaryItems.Items.Add(dxDGuide);
            var dyDGuide=
            new NameValuePair();
            dyDGuide.Name="dyD";
            dyDGuide.Value="sat2 rh2 htD wtD";

            definition.SecondaryItems.Items.Add(dyDGuide);
            var xDGuide=
            new NameValuePair();
            xDGuide.Name="xD";
            xDGuide.Value="+- hc dxD 0";

            definition.SecondaryItems.Items.Add(xDGuide);
            var yDGuide=
            new NameValuePair();
            yDGuide.Name="yD";
            yDGuide.Value="+- vc dyD 0";

            definition.SecondaryItems.Items.Add(yDGuide);
            var xKpGuide=
            new NameValuePair();
            xKpGuide.Name="xKp";
            xKpGuide.Value="?: p5 xE xK";

            definition.SecondaryItems.Items.Add(xKpGuide);
            var yKpGuide=
            new NameValuePair();
            yKpGuide.Name="yKp";
            yKpGuide.Value="?: p5 yE yK";

            definition.SecondaryItems.Items.Add(yKpGuide);
            var xJpGuide=
            new NameValuePair();
            xJpGuide.Name="xJp";
            xJpGuide.Value="?: p5 xD xJ";

            definition.SecondaryItems.Items.Add(xJpGuide);
            var yJpGuide=
            new NameValuePair();
            yJpGuide.Name="yJp";
            yJpGuide.Value="?: p5 yD yJ";

            definition.SecondaryItems.Items.Add(yJpGuide);
            // aL, aA, aB and aJ are the connection-site angles. The tips face ±90° (cd4) from
            // their arrow angle, and the base sites face 180° (cd2) around.
            var aLGuide=
            new NameValuePair();
            aLGuide.Name="aL";
            aLGuide.Value="+- lptAng 0 cd4";

            definition.SecondaryItems.Items.Add(aLGuide);
            var aAGuide=
            new NameValuePair();
            aAGuide.Name="aA";
            aAGuide.Value="+- ptAng cd4 0";

            definition.SecondaryItems.Items.Add(aAGuide);
            var aBGuide=
            new NameValuePair();
            aBGuide.Name="aB";
            aBGuide.Value="+- ptAng cd2 0";

            definition.SecondaryItems.Items.Add(aBGuide);
            var aJGuide=
            new NameValuePair();
            aJGuide.Name="aJ";
            aJGuide.Value="+- lptAng cd2 0";

            definition.SecondaryItems.Items.Add(aJGuide);
            // 2700000 is 45° in 60000ths of a degree. idx and idy are the outer radii projected at
            // 45°, giving the inscribed text square: rw1 = 43750 gives idx ≈ 30936.
            var idxGuide=
            new NameValuePair();
            idxGuide.Name="idx";
            idxGuide.Value="cos rw1 2700000";

            definition.SecondaryItems.Items.Add(idxGuide);
            var idyGuide=
            new NameValuePair();
            idyGuide.Name="idy";
            idyGuide.Value="sin rh1 2700000";

            definition.SecondaryItems.Items.Add(idyGuide);
            var ilGuide=
            new NameValuePair();
            ilGuide.Name="il";
            ilGuide.Value="+- hc 0 idx";

            definition.SecondaryItems.Items.Add(ilGuide);
            var irGuide=
            new NameValuePair();
            irGuide.Name="ir";
            irGuide.Value="+- hc idx 0";

            definition.SecondaryItems.Items.Add(irGuide);
            var itGuide=
            new NameValuePair();
            itGuide.Name="it";
            itGuide.Value="+- vc 0 idy";

            definition.SecondaryItems.Items.Add(itGuide);
            var ibGuide=
            new NameValuePair();
            ibGuide.Name="ib";
            ibGuide.Value="+- vc idy 0";

            definition.SecondaryItems.Items.Add(ibGuide);
            // Each ParagraphStyle here carries one drag handle. For the angular handles, FontStyle
            // names the adjust value, Alignment and Spacing give its min and max, and Link holds
            // the x and y guide names of the handle position.
            definition.PlotDetails=new StyleList();
            definition.PlotDetails.TextStyles=new List<TextStyle>();
            definition.PlotDetails.ParagraphStyles=new List<ParagraphStyle>();
            // Handle at the end tip A drives adj2 between 0 and the guide maxAng, so its upper
            // limit moves with the shape's geometry.
            var handleA=
            new ParagraphStyle();
            handleA.FontStyle="adj2";
            handleA.Alignment="0";
            handleA.Spacing="maxAng";
            handleA.Link=new LinkTarget();
            handleA.Link.Address="xA";
            handleA.Link.DisplayText="yA";

            definition.PlotDetails.ParagraphStyles.Add(handleA);
            // Handle at E drives adj4, the start angle, over 0..21599999.
            var handleE=
            new ParagraphStyle();
            handleE.FontStyle="adj4";
            handleE.Alignment="0";
            handleE.Spacing="21599999";
            handleE.Link=new LinkTarget();
            handleE.Link.Address="xE";
            handleE.Link.DisplayText="yE";

            definition.PlotDetails.ParagraphStyles.Add(handleE);
            // The only handle that drives two values: FontFamily, FontSize and FontColor give the
            // radial adj1 with range 0..maxAdj1, and FontStyle, Alignment and Spacing give the
            // angular adj3, all placed at F.
            var handleF=
            new ParagraphStyle();
            handleF.FontFamily="adj1";
            handleF.FontSize="0";
            handleF.FontColor="maxAdj1";
            handleF.FontStyle="adj3";
            handleF.Alignment="0";
            handleF.Spacing="21599999";
            handleF.Link=new LinkTarget();
            handleF.Link.Address="xF";
            handleF.Link.DisplayText="yF";

            definition.PlotDetails.ParagraphStyles.Add(handleF);
            // A radial-only handle at B for adj5 with range 0..25000. It sets no angle slots.
            var handleB=
            new ParagraphStyle();
            handleB.FontFamily="adj5";
            handleB.FontSize="0";
            handleB.FontColor="25000";
            handleB.Link=new LinkTarget();
            handleB.Link.Address="xB";
            handleB.Link.DisplayText="yB";

            definition.PlotDetails.ParagraphStyles.Add(handleB);
            // Each LinkedStyle is a connection site. Name holds the guide for its angle and Link
            // holds the x and y guide names.
            definition.LegendDetails=new StyleSet();
            definition.LegendDetails.LinkedStyles=new List<LinkedStyle>();
            var siteL=
            new LinkedStyle();
            siteL.Name="aL";
            siteL.Link=new LinkTarget();
            siteL.Link.Address="xL";
            siteL.Link.DisplayText="yL";

            definition.LegendDetails.LinkedStyles.Add(siteL);
            // The start-arrow base site uses Kp and lptAng, so it follows the same p5 choice as
            // the path.
            var siteKp=
            new LinkedStyle();
            siteKp.Name="lptAng";
            siteKp.Link=new LinkTarget();
            siteKp.Link.Address="xKp";
            siteKp.Link.DisplayText="yKp";

            definition.LegendDetails.LinkedStyles.Add(siteKp);
            var siteGp=
            new LinkedStyle();
            siteGp.Name="ptAng";
            siteGp.Link=new LinkTarget();
            siteGp.Link.Address="xGp";
            siteGp.Link.DisplayText="yGp";

            definition.LegendDetails.LinkedStyles.Add(siteGp);
            var siteA=
            new LinkedStyle();
            siteA.Name="aA";
            siteA.Link=new LinkTarget();
            siteA.Link.Address="xA";
            siteA.Link.DisplayText="yA";

            definition.LegendDetails.LinkedStyles.Add(siteA);
            var siteBp=
            new LinkedStyle();
            siteBp.Name="aB";
            siteBp.Link=new LinkTarget();
            siteBp.Link.Address="xBp";
            siteBp.Link.DisplayText="yBp";

            definition.LegendDetails.LinkedStyles.Add(siteBp);
            var siteJp=
            new LinkedStyle();
            siteJp.Name="aJ";
            siteJp.Link=new LinkTarget();
            siteJp.Link.Address="xJp";
            siteJp.Link.DisplayText="yJp";

            definition.LegendDetails.LinkedStyles.Add(siteJp);
            // The text rectangle is given by left, top, right and bottom guides il, it, ir and ib,
            // stored in Family, Size, Color and Style in that order.
            definition.TitleText=new FontSettings();
            definition.TitleText.Family="il";
            definition.TitleText.Size="it";
            definition.TitleText.Color="ir";
            definition.TitleText.Style="ib";
            // The single path is an ordered list of segments. Move, line and arc items each start
            // from where the previous one ended, so their order traces the outline.
            definition.Entries=new List<SeriesEntry>();
            var path=
            new SeriesEntry();
            path.Items=new List<CloneableBase>();
            // The outline starts at the start-arrow tip L on the midline.
            var moveToL=
            new DataSeries2();
            moveToL.Range=PathSegmentType.PathMove;
            var pointL=
            new LinkTarget();
            pointL.Address="xL";
            pointL.DisplayText="yL";

            moveToL.Values.Add(pointL);
            path.Items.Add(moveToL);
            // It goes to the start arrowhead's outer base corner Kp, then to E on the outer edge.
            var lineToKp=
            new DataSeries2();
            lineToKp.Range=PathSegmentType.PathLine;
            var pointKp=
            new LinkTarget();
            pointKp.Address="xKp";
            pointKp.DisplayText="yKp";

            lineToKp.Values.Add(pointKp);
            path.Items.Add(lineToKp);
            var lineToE=
            new DataSeries2();
            lineToE.Range=PathSegmentType.PathLine;
            var pointE=
            new LinkTarget();
            pointE.Address="xE";
            pointE.DisplayText="yE";

            lineToE.Values.Add(pointE);
            path.Items.Add(lineToE);
            // Outer arc: FontName and FontSize carry the radii rw1/rh1, FontColor the start angle
            // st2 and FontStyle the sweep swAng. It ends on the outer ellipse at angle en2.
            var outerArc=
            new CellTextStyle();
            outerArc.FontName="rw1";
            outerArc.FontSize="rh1";
            outerArc.FontColor="st2";
            outerArc.FontStyle="swAng";

            path.Items.Add(outerArc);
            // From the arc's end, the line goes to the end arrowhead's outer corner Gp, then to
            // the tip A, then back to the inner corner Bp.
            var lineToGp=
            new DataSeries2();
            lineToGp.Range=PathSegmentType.PathLine;
            var pointGp=
            new LinkTarget();
            pointGp.Address="xGp";
            pointGp.DisplayText="yGp";

            lineToGp.Values.Add(pointGp);
            path.Items.Add(lineToGp);
            var lineToA=
            new DataSeries2();
            lineToA.Range=PathSegmentType.PathLine;
            var pointA=
            new LinkTarget();
            pointA.Address="xA";
            pointA.DisplayText="yA";

            lineToA.Values.Add(pointA);
            path.Items.Add(lineToA);
            var lineToBp=
            new DataSeries2();
            lineToBp.Range=PathSegmentType.PathLine;
            var pointBp=
            new LinkTarget();
            pointBp.Address="xBp";
            pointBp.DisplayText="yBp";

            lineToBp.Values.Add(pointBp);
            path.Items.Add(lineToBp);
            // C is on the inner edge, where the inner arc begins.
            var lineToC=
            new DataSeries2();
            lineToC.Range=PathSegmentType.PathLine;
            var pointC=
            new LinkTarget();
            pointC.Address="xC";
            pointC.DisplayText="yC";

            lineToC.Values.Add(pointC);
            path.Items.Add(lineToC);
            // Inner arc: radii rw2/rh2, start istAng and the negative sweep iswAng, so it runs
            // back toward the start angle and ends at D.
            var innerArc=
            new CellTextStyle();
            innerArc.FontName="rw2";
            innerArc.FontSize="rh2";
            innerArc.FontColor="istAng";
            innerArc.FontStyle="iswAng";

            path.Items.Add(innerArc);
            // Jp is the start arrowhead's inner base corner. The close segment after it joins the
            // outline back to L.
            var lineToJp=
            new DataSeries2();
            lineToJp.Range=PathSegmentType.PathLine;
            var pointJp=
            new LinkTarget();
            pointJp.Address="xJp";
            pointJp.DisplayText="yJp";

            lineToJp.Values.Add(pointJp);
            path.Items.Add(lineToJp);
            // The item carries no data; its type alone marks the segment that closes the path.
            var closePath=
            new OptionalExtension();

            path.Items.Add(closePath);
            definition.Entries.Add(path);
            return definition;
        }
    }
}
