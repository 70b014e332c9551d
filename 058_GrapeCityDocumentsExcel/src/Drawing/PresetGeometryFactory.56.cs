namespace GrapeCity.Documents.Excel.Drawing {
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  internal partial class PresetGeometryFactory {

    /// <summary>
    /// Returns a fresh model on each call and holds no state, so callers may change the result
    /// freely. The outline runs round an ellipse centred on (hc, vc) and places a raised feature at
    /// each of nine angles: 310°, 350°, 30°, 70°, 110°, 150°, 190°, 230° and 270°, where 3cd4 is
    /// 270°. Angles are in 60000ths of a degree, so 18600000 is 310° and the features sit 40°
    /// (2400000) apart.
    /// </summary>
    private ChartModel CreateGeometry5() {
      ChartModel model = new ChartModel();
      // Default adjust values. They are only starting points: the pin guides below clamp them, so
      // a caller-supplied adj1 of 30000 acts as 20000, and a negative one acts as 0.
      model.Items = new NameValueList { Items = new List<NameValuePair>() };
      model.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 10000" });
      model.Items.Items.Add(new NameValuePair { Name = "adj2", Value = "val 1763" });

      model.SecondaryItems = new NameValueList { Items = new List<NameValuePair>() };
      List<NameValuePair> guides = model.SecondaryItems.Items;
      guides.Add(new NameValuePair { Name = "a1", Value = "pin 0 adj1 20000" });
      guides.Add(new NameValuePair { Name = "a2", Value = "pin 0 adj2 2679" });
      // th and lFD scale the clamped adjusts by ss, the shorter side. For a 100x100 shape with the
      // defaults, th = 100*10000/100000 = 10 and lFD = 100*1763/100000 = 1.763.
      guides.Add(new NameValuePair { Name = "th", Value = "*/ ss a1 100000" });
      guides.Add(new NameValuePair { Name = "lFD", Value = "*/ ss a2 100000" });
      // l3 = th/2 + lFD/2. In the 100x100 example, l3 = 5 + 0.8815 = 5.8815. It becomes the second
      // argument of the at2 that gives ha.
      guides.Add(new NameValuePair { Name = "th2", Value = "*/ th 1 2" });
      guides.Add(new NameValuePair { Name = "l2", Value = "*/ lFD 1 2" });
      guides.Add(new NameValuePair { Name = "l3", Value = "+- th2 l2 0" });
      // rh and rw are the ellipse radii, each inset by th from the half-height and half-width. For
      // 100x100 both are 40. For 200x100, rh = 40 and rw = 90.
      guides.Add(new NameValuePair { Name = "rh", Value = "+- hd2 0 th" });
      guides.Add(new NameValuePair { Name = "rw", Value = "+- wd2 0 th" });
      // dr = rw - rh, so maxr takes rh when rw > rh and rw otherwise, which is the smaller radius.
      // In the 200x100 case dr = 50 and maxr = 40. In the square case dr = 0, the test fails and
      // maxr = rw = 40.
      guides.Add(new NameValuePair { Name = "dr", Value = "+- rw 0 rh" });
      guides.Add(new NameValuePair { Name = "maxr", Value = "?: dr rh rw" });
      // ha is the angular half-width of each feature: atan(l3/maxr). In the 100x100 example that
      // is atan(5.8815/40), about 8.4°. The A point of each group sits at the group angle minus ha
      // and the D point at the group angle plus ha.
      guides.Add(new NameValuePair { Name = "ha", Value = "at2 maxr l3" });

      // First group, centred on 310°. aA1 and aD1 bracket that angle by ±ha, giving about 301.6°
      // and 318.4° in the square example.
      guides.Add(new NameValuePair { Name = "aA1", Value = "+- 18600000 0 ha" });
      guides.Add(new NameValuePair { Name = "aD1", Value = "+- 18600000 ha 0" });
      guides.Add(new NameValuePair { Name = "ta11", Value = "cos rw aA1" });
      guides.Add(new NameValuePair { Name = "ta12", Value = "sin rh aA1" });
      // bA1 = atan2(rh·sin aA1, rw·cos aA1) turns the angle into the polar angle of the matching
      // point on the rw-by-rh ellipse. When rw equals rh, bA1 equals aA1.
      guides.Add(new NameValuePair { Name = "bA1", Value = "at2 ta11 ta12" });
      guides.Add(new NameValuePair { Name = "cta1", Value = "cos rh bA1" });
      guides.Add(new NameValuePair { Name = "sta1", Value = "sin rw bA1" });
      // ma1 and na1 give the ellipse radius at polar angle bA1 as rw·rh / sqrt((rh·cos)² +
      // (rw·sin)²). dxa1 and dya1 then place (xA1, yA1) on the ellipse about (hc, vc). The D point
      // below repeats the same steps for aD1.
      guides.Add(new NameValuePair { Name = "ma1", Value = "mod cta1 sta1 0" });
      guides.Add(new NameValuePair { Name = "na1", Value = "*/ rw rh ma1" });
      guides.Add(new NameValuePair { Name = "dxa1", Value = "cos na1 bA1" });
      guides.Add(new NameValuePair { Name = "dya1", Value = "sin na1 bA1" });
      guides.Add(new NameValuePair { Name = "xA1", Value = "+- hc dxa1 0" });
      guides.Add(new NameValuePair { Name = "yA1", Value = "+- vc dya1 0" });
      guides.Add(new NameValuePair { Name = "td11", Value = "cos rw aD1" });
      guides.Add(new NameValuePair { Name = "td12", Value = "sin rh aD1" });
      guides.Add(new NameValuePair { Name = "bD1", Value = "at2 td11 td12" });
      guides.Add(new NameValuePair { Name = "ctd1", Value = "cos rh bD1" });
      guides.Add(new NameValuePair { Name = "std1", Value = "sin rw bD1" });
      guides.Add(new NameValuePair { Name = "md1", Value = "mod ctd1 std1 0" });
      guides.Add(new NameValuePair { Name = "nd1", Value = "*/ rw rh md1" });
      guides.Add(new NameValuePair { Name = "dxd1", Value = "cos nd1 bD1" });
      guides.Add(new NameValuePair { Name = "dyd1", Value = "sin nd1 bD1" });
      guides.Add(new NameValuePair { Name = "xD1", Value = "+- hc dxd1 0" });
      guides.Add(new NameValuePair { Name = "yD1", Value = "+- vc dyd1 0" });
      // xAD1 and yAD1 form the chord from D1 to A1. lAD1 is its length, and no other entry in the
      // model refers to it.
      guides.Add(new NameValuePair { Name = "xAD1", Value = "+- xA1 0 xD1" });
      guides.Add(new NameValuePair { Name = "yAD1", Value = "+- yA1 0 yD1" });
      guides.Add(new NameValuePair { Name = "lAD1", Value = "mod xAD1 yAD1 0" });
      // The name a1 is added a second time here, now as the chord direction atan2(xAD1, yAD1). th
      // above already took the clamped-adjust a1, while dxF1 through xC1t below refer to this one.
      // When guides are evaluated in list order, moving either entry changes which value each
      // reader sees. a2, a3 and a4 repeat the same pattern with a2.
      guides.Add(new NameValuePair { Name = "a1", Value = "at2 yAD1 xAD1" });
      // F1 is D1 moved by lFD along the chord direction, and E1 is A1 moved by the same amount the
      // other way. This pulls the feature's sides in by lFD at each end.
      guides.Add(new NameValuePair { Name = "dxF1", Value = "sin lFD a1" });
      guides.Add(new NameValuePair { Name = "dyF1", Value = "cos lFD a1" });
      guides.Add(new NameValuePair { Name = "xF1", Value = "+- xD1 dxF1 0" });
      guides.Add(new NameValuePair { Name = "yF1", Value = "+- yD1 dyF1 0" });
      guides.Add(new NameValuePair { Name = "xE1", Value = "+- xA1 0 dxF1" });
      guides.Add(new NameValuePair { Name = "yE1", Value = "+- yA1 0 dyF1" });
      // C1 and B1 shift F1 and E1 by th perpendicular to the chord (sign chosen by the +- forms).
      // The path visits A1, B1, C1, D1 in that order.
      guides.Add(new NameValuePair { Name = "yC1t", Value = "sin th a1" });
      guides.Add(new NameValuePair { Name = "xC1t", Value = "cos th a1" });
      guides.Add(new NameValuePair { Name = "yC1", Value = "+- yF1 yC1t 0" });
      guides.Add(new NameValuePair { Name = "xC1", Value = "+- xF1 0 xC1t" });
      guides.Add(new NameValuePair { Name = "yB1", Value = "+- yE1 yC1t 0" });
      guides.Add(new NameValuePair { Name = "xB1", Value = "+- xE1 0 xC1t" });

      // Second group, centred on 350°. It repeats the first group's steps with the suffix 2.
      guides.Add(new NameValuePair { Name = "aA2", Value = "+- 21000000 0 ha" });
      guides.Add(new NameValuePair { Name = "aD2", Value = "+- 21000000 ha 0" });
      guides.Add(new NameValuePair { Name = "ta21", Value = "cos rw aA2" });
      guides.Add(new NameValuePair { Name = "ta22", Value = "sin rh aA2" });
      guides.Add(new NameValuePair { Name = "bA2", Value = "at2 ta21 ta22" });
      guides.Add(new NameValuePair { Name = "cta2", Value = "cos rh bA2" });
      guides.Add(new NameValuePair { Name = "sta2", Value = "sin rw bA2" });
      guides.Add(new NameValuePair { Name = "ma2", Value = "mod cta2 sta2 0" });
      guides.Add(new NameValuePair { Name = "na2", Value = "*/ rw rh ma2" });
      guides.Add(new NameValuePair { Name = "dxa2", Value = "cos na2 bA2" });
      guides.Add(new NameValuePair { Name = "dya2", Value = "sin na2 bA2" });
      guides.Add(new NameValuePair { Name = "xA2", Value = "+- hc dxa2 0" });
      guides.Add(new NameValuePair { Name = "yA2", Value = "+- vc dya2 0" });
      guides.Add(new NameValuePair { Name = "td21", Value = "cos rw aD2" });
      guides.Add(new NameValuePair { Name = "td22", Value = "sin rh aD2" });
      guides.Add(new NameValuePair { Name = "bD2", Value = "at2 td21 td22" });
      guides.Add(new NameValuePair { Name = "ctd2", Value = "cos rh bD2" });
      guides.Add(new NameValuePair { Name = "std2", Value = "sin rw bD2" });
      guides.Add(new NameValuePair { Name = "md2", Value = "mod ctd2 std2 0" });
      guides.Add(new NameValuePair { Name = "nd2", Value = "*/ rw rh md2" });
      guides.Add(new NameValuePair { Name = "dxd2", Value = "cos nd2 bD2" });
      guides.Add(new NameValuePair { Name = "dyd2", Value = "sin nd2 bD2" });
      guides.Add(new NameValuePair { Name = "xD2", Value = "+- hc dxd2 0" });
      guides.Add(new NameValuePair { Name = "yD2", Value = "+- vc dyd2 0" });
      guides.Add(new NameValuePair { Name = "xAD2", Value = "+- xA2 0 xD2" });
      guides.Add(new NameValuePair { Name = "yAD2", Value = "+- yA2 0 yD2" });
      guides.Add(new NameValuePair { Name = "lAD2", Value = "mod xAD2 yAD2 0" });
      guides.Add(new NameValuePair { Name = "a2", Value = "at2 yAD2 xAD2" });
      guides.Add(new NameValuePair { Name = "dxF2", Value = "sin lFD a2" });
      guides.Add(new NameValuePair { Name = "dyF2", Value = "cos lFD a2" });
      guides.Add(new NameValuePair { Name = "xF2", Value = "+- xD2 dxF2 0" });
      guides.Add(new NameValuePair { Name = "yF2", Value = "+- yD2 dyF2 0" });
      guides.Add(new NameValuePair { Name = "xE2", Value = "+- xA2 0 dxF2" });
      guides.Add(new NameValuePair { Name = "yE2", Value = "+- yA2 0 dyF2" });
      guides.Add(new NameValuePair { Name = "yC2t", Value = "sin th a2" });
      guides.Add(new NameValuePair { Name = "xC2t", Value = "cos th a2" });
      guides.Add(new NameValuePair { Name = "yC2", Value = "+- yF2 yC2t 0" });
      guides.Add(new NameValuePair { Name = "xC2", Value = "+- xF2 0 xC2t" });
      guides.Add(new NameValuePair { Name = "yB2", Value = "+- yE2 yC2t 0" });
      guides.Add(new NameValuePair { Name = "xB2", Value = "+- xE2 0 xC2t" });
      // swAng1 is the angle from D1 to A2 on the ellipse (bA2 - bD1). The arc entry after D1 in
      // the path uses it to reach the next group.
      guides.Add(new NameValuePair { Name = "swAng1", Value = "+- bA2 0 bD1" });

      // Third group, centred on 30°. 1800000 is 30°, which wraps past 360°, so bA3 - bD2 in swAng2
      // stays a small positive step.
      guides.Add(new NameValuePair { Name = "aA3", Value = "+- 1800000 0 ha" });
      guides.Add(new NameValuePair { Name = "aD3", Value = "+- 1800000 ha 0" });
      guides.Add(new NameValuePair { Name = "ta31", Value = "cos rw aA3" });
      guides.Add(new NameValuePair { Name = "ta32", Value = "sin rh aA3" });
      guides.Add(new NameValuePair { Name = "bA3", Value = "at2 ta31 ta32" });
      guides.Add(new NameValuePair { Name = "cta3", Value = "cos rh bA3" });
      guides.Add(new NameValuePair { Name = "sta3", Value = "sin rw bA3" });
      guides.Add(new NameValuePair { Name = "ma3", Value = "mod cta3 sta3 0" });
      guides.Add(new NameValuePair { Name = "na3", Value = "*/ rw rh ma3" });
      guides.Add(new NameValuePair { Name = "dxa3", Value = "cos na3 bA3" });
      guides.Add(new NameValuePair { Name = "dya3", Value = "sin na3 bA3" });
      guides.Add(new NameValuePair { Name = "xA3", Value = "+- hc dxa3 0" });
      guides.Add(new NameValuePair { Name = "yA3", Value = "+- vc dya3 0" });
      guides.Add(new NameValuePair { Name = "td31", Value = "cos rw aD3" });
      guides.Add(new NameValuePair { Name = "td32", Value = "sin rh aD3" });
      guides.Add(new NameValuePair { Name = "bD3", Value = "at2 td31 td32" });
      guides.Add(new NameValuePair { Name = "ctd3", Value = "cos rh bD3" });
      guides.Add(new NameValuePair { Name = "std3", Value = "sin rw bD3" });
      guides.Add(new NameValuePair { Name = "md3", Value = "mod ctd3 std3 0" });
      guides.Add(new NameValuePair { Name = "nd3", Value = "*/ rw rh md3" });
      guides.Add(new NameValuePair { Name = "dxd3", Value = "cos nd3 bD3" });
      guides.Add(new NameValuePair { Name = "dyd3", Value = "sin nd3 bD3" });
      guides.Add(new NameValuePair { Name = "xD3", Value = "+- hc dxd3 0" });
      guides.Add(new NameValuePair { Name = "yD3", Value = "+- vc dyd3 0" });
      guides.Add(new NameValuePair { Name = "xAD3", Value = "+- xA3 0 xD3" });
      guides.Add(new NameValuePair { Name = "yAD3", Value = "+- yA3 0 yD3" });
      guides.Add(new NameValuePair { Name = "lAD3", Value = "mod xAD3 yAD3 0" });
      guides.Add(new NameValuePair { Name = "a3", Value = "at2 yAD3 xAD3" });
      guides.Add(new NameValuePair { Name = "dxF3", Value = "sin lFD a3" });
      guides.Add(new NameValuePair { Name = "dyF3", Value = "cos lFD a3" });
      guides.Add(new NameValuePair { Name = "xF3", Value = "+- xD3 dxF3 0" });
      guides.Add(new NameValuePair { Name = "yF3", Value = "+- yD3 dyF3 0" });
      guides.Add(new NameValuePair { Name = "xE3", Value = "+- xA3 0 dxF3" });
      guides.Add(new NameValuePair { Name = "yE3", Value = "+- yA3 0 dyF3" });
      guides.Add(new NameValuePair { Name = "yC3t", Value = "sin th a3" });
      guides.Add(new NameValuePair { Name = "xC3t", Value = "cos th a3" });
      guides.Add(new NameValuePair { Name = "yC3", Value = "+- yF3 yC3t 0" });
      guides.Add(new NameValuePair { Name = "xC3", Value = "+- xF3 0 xC3t" });
      guides.Add(new NameValuePair { Name = "yB3", Value = "+- yE3 yC3t 0" });
      guides.Add(new NameValuePair { Name = "xB3", Value = "+- xE3 0 xC3t" });
      guides.Add(new NameValuePair { Name = "swAng2", Value = "+- bA3 0 bD2" });

      // Fourth group, centred on 70°, built like the first three. Its B, C and D points are the
      // last ones computed in full. Groups 5 to 8 mirror groups 1 to 4 across the width.
      guides.Add(new NameValuePair { Name = "aA4", Value = "+- 4200000 0 ha" });
      guides.Add(new NameValuePair { Name = "aD4", Value = "+- 4200000 ha 0" });
      guides.Add(new NameValuePair { Name = "ta41", Value = "cos rw aA4" });
      guides.Add(new NameValuePair { Name = "ta42", Value = "sin rh aA4" });
      guides.Add(new NameValuePair { Name = "bA4", Value = "at2 ta41 ta42" });
      guides.Add(new NameValuePair { Name = "cta4", Value = "cos rh bA4" });
      guides.Add(new NameValuePair { Name = "sta4", Value = "sin rw bA4" });
      guides.Add(new NameValuePair { Name = "ma4", Value = "mod cta4 sta4 0" });
      guides.Add(new NameValuePair { Name = "na4", Value = "*/ rw rh ma4" });
      guides.Add(new NameValuePair { Name = "dxa4", Value = "cos na4 bA4" });
      guides.Add(new NameValuePair { Name = "dya4", Value = "sin na4 bA4" });
      guides.Add(new NameValuePair { Name = "xA4", Value = "+- hc dxa4 0" });
      guides.Add(new NameValuePair { Name = "yA4", Value = "+- vc dya4 0" });
      guides.Add(new NameValuePair { Name = "td41", Value = "cos rw aD4" });
      guides.Add(new NameValuePair { Name = "td42", Value = "sin rh aD4" });
      guides.Add(new NameValuePair { Name = "bD4", Value = "at2 td41 td42" });
      guides.Add(new NameValuePair { Name = "ctd4", Value = "cos rh bD4" });
      guides.Add(new NameValuePair { Name = "std4", Value = "sin rw bD4" });
      guides.Add(new NameValuePair { Name = "md4", Value = "mod ctd4 std4 0" });
      guides.Add(new NameValuePair { Name = "nd4", Value = "*/ rw rh md4" });
      guides.Add(new NameValuePair { Name = "dxd4", Value = "cos nd4 bD4" });
      guides.Add(new NameValuePair { Name = "dyd4", Value = "sin nd4 bD4" });
      guides.Add(new NameValuePair { Name = "xD4", Value = "+- hc dxd4 0" });
      guides.Add(new NameValuePair { Name = "yD4", Value = "+- vc dyd4 0" });
      guides.Add(new NameValuePair { Name = "xAD4", Value = "+- xA4 0 xD4" });
      guides.Add(new NameValuePair { Name = "yAD4", Value = "+- yA4 0 yD4" });
      guides.Add(new NameValuePair { Name = "lAD4", Value = "mod xAD4 yAD4 0" });
      guides.Add(new NameValuePair { Name = "a4", Value = "at2 yAD4 xAD4" });
      guides.Add(new NameValuePair { Name = "dxF4", Value = "sin lFD a4" });
      guides.Add(new NameValuePair { Name = "dyF4", Value = "cos lFD a4" });
      guides.Add(new NameValuePair { Name = "xF4", Value = "+- xD4 dxF4 0" });
      guides.Add(new NameValuePair { Name = "yF4", Value = "+- yD4 dyF4 0" });
      guides.Add(new NameValuePair { Name = "xE4", Value = "+- xA4 0 dxF4" });
      guides.Add(new NameValuePair { Name = "yE4", Value = "+- yA4 0 dyF4" });
      guides.Add(new NameValuePair { Name = "yC4t", Value = "sin th a4" });
      guides.Add(new NameValuePair { Name = "xC4t", Value = "cos th a4" });
      guides.Add(new NameValuePair { Name = "yC4", Value = "+- yF4 yC4t 0" });
      guides.Add(new NameValuePair { Name = "xC4", Value = "+- xF4 0 xC4t" });
      guides.Add(new NameValuePair { Name = "yB4", Value = "+- yE4 yC4t 0" });
      guides.Add(new NameValuePair { Name = "xB4", Value = "+- xE4 0 xC4t" });
      guides.Add(new NameValuePair { Name = "swAng3", Value = "+- bA4 0 bD3" });

      // Fifth group, centred on 110°. Only its angles are computed. Its x values are w minus the
      // fourth group's x values, in reverse order: xD5 mirrors xA4 and xB5 mirrors xC4. The path
      // pairs them with yA4 and yC4, so the mirrored feature is walked in the opposite point
      // order.
      guides.Add(new NameValuePair { Name = "aA5", Value = "+- 6600000 0 ha" });
      guides.Add(new NameValuePair { Name = "aD5", Value = "+- 6600000 ha 0" });
      guides.Add(new NameValuePair { Name = "ta51", Value = "cos rw aA5" });
      guides.Add(new NameValuePair { Name = "ta52", Value = "sin rh aA5" });
      guides.Add(new NameValuePair { Name = "bA5", Value = "at2 ta51 ta52" });
      guides.Add(new NameValuePair { Name = "td51", Value = "cos rw aD5" });
      guides.Add(new NameValuePair { Name = "td52", Value = "sin rh aD5" });
      guides.Add(new NameValuePair { Name = "bD5", Value = "at2 td51 td52" });
      guides.Add(new NameValuePair { Name = "xD5", Value = "+- w 0 xA4" });
      guides.Add(new NameValuePair { Name = "xC5", Value = "+- w 0 xB4" });
      guides.Add(new NameValuePair { Name = "xB5", Value = "+- w 0 xC4" });
      // swAng4 runs from D4 at the end of the fourth group to A5, the mirror of D4, and bridges
      // the arc that crosses the vertical centre line.
      guides.Add(new NameValuePair { Name = "swAng4", Value = "+- bA5 0 bD4" });

      // Groups 6 to 8 (150°, 190°, 230°) compute only bD, because their B, C and D x values are
      // mirrored from groups 3, 2 and 1. Their arc sweeps reuse swAng2, swAng1 and swAng5 in the
      // path rather than new guides.
      guides.Add(new NameValuePair { Name = "aD6", Value = "+- 9000000 ha 0" });
      guides.Add(new NameValuePair { Name = "td61", Value = "cos rw aD6" });
      guides.Add(new NameValuePair { Name = "td62", Value = "sin rh aD6" });
      guides.Add(new NameValuePair { Name = "bD6", Value = "at2 td61 td62" });
      guides.Add(new NameValuePair { Name = "xD6", Value = "+- w 0 xA3" });
      guides.Add(new NameValuePair { Name = "xC6", Value = "+- w 0 xB3" });
      guides.Add(new NameValuePair { Name = "xB6", Value = "+- w 0 xC3" });

      guides.Add(new NameValuePair { Name = "aD7", Value = "+- 11400000 ha 0" });
      guides.Add(new NameValuePair { Name = "td71", Value = "cos rw aD7" });
      guides.Add(new NameValuePair { Name = "td72", Value = "sin rh aD7" });
      guides.Add(new NameValuePair { Name = "bD7", Value = "at2 td71 td72" });
      guides.Add(new NameValuePair { Name = "xD7", Value = "+- w 0 xA2" });
      guides.Add(new NameValuePair { Name = "xC7", Value = "+- w 0 xB2" });
      guides.Add(new NameValuePair { Name = "xB7", Value = "+- w 0 xC2" });

      guides.Add(new NameValuePair { Name = "aD8", Value = "+- 13800000 ha 0" });
      guides.Add(new NameValuePair { Name = "td81", Value = "cos rw aD8" });
      guides.Add(new NameValuePair { Name = "td82", Value = "sin rh aD8" });
      guides.Add(new NameValuePair { Name = "bD8", Value = "at2 td81 td82" });
      // xA8 mirrors xD1 and is used only by TitleText. The path enters the eighth group at B8
      // after the arc.
      guides.Add(new NameValuePair { Name = "xA8", Value = "+- w 0 xD1" });
      guides.Add(new NameValuePair { Name = "xD8", Value = "+- w 0 xA1" });
      guides.Add(new NameValuePair { Name = "xC8", Value = "+- w 0 xB1" });
      guides.Add(new NameValuePair { Name = "xB8", Value = "+- w 0 xC1" });

      // Top group at 3cd4 (270°). Its feature is axis-aligned, so it skips the chord and
      // perpendicular steps. xA9 reflects xD9 about hc, E9 and F9 step lFD inward, and yC9 lifts
      // by th.
      guides.Add(new NameValuePair { Name = "aA9", Value = "+- 3cd4 0 ha" });
      guides.Add(new NameValuePair { Name = "aD9", Value = "+- 3cd4 ha 0" });
      guides.Add(new NameValuePair { Name = "td91", Value = "cos rw aD9" });
      guides.Add(new NameValuePair { Name = "td92", Value = "sin rh aD9" });
      guides.Add(new NameValuePair { Name = "bD9", Value = "at2 td91 td92" });
      guides.Add(new NameValuePair { Name = "ctd9", Value = "cos rh bD9" });
      guides.Add(new NameValuePair { Name = "std9", Value = "sin rw bD9" });
      guides.Add(new NameValuePair { Name = "md9", Value = "mod ctd9 std9 0" });
      guides.Add(new NameValuePair { Name = "nd9", Value = "*/ rw rh md9" });
      guides.Add(new NameValuePair { Name = "dxd9", Value = "cos nd9 bD9" });
      guides.Add(new NameValuePair { Name = "dyd9", Value = "sin nd9 bD9" });
      guides.Add(new NameValuePair { Name = "xD9", Value = "+- hc dxd9 0" });
      guides.Add(new NameValuePair { Name = "yD9", Value = "+- vc dyd9 0" });
      guides.Add(new NameValuePair { Name = "ta91", Value = "cos rw aA9" });
      guides.Add(new NameValuePair { Name = "ta92", Value = "sin rh aA9" });
      // bA9 is computed only to give swAng5 = bA9 - bD8. xA9 reuses dxd9 directly, so there are no
      // A-side ellipse steps here.
      guides.Add(new NameValuePair { Name = "bA9", Value = "at2 ta91 ta92" });
      guides.Add(new NameValuePair { Name = "xA9", Value = "+- hc 0 dxd9" });
      guides.Add(new NameValuePair { Name = "xF9", Value = "+- xD9 0 lFD" });
      guides.Add(new NameValuePair { Name = "xE9", Value = "+- xA9 lFD 0" });
      guides.Add(new NameValuePair { Name = "yC9", Value = "+- yD9 0 th" });
      guides.Add(new NameValuePair { Name = "swAng5", Value = "+- bA9 0 bD8" });

      // Connection points are the midpoints of each B–C edge, for example xCxn1 = (xB1 + xC1)/2.
      // Points 5 to 8 mirror 4 to 1 through r, the right edge, and reuse the same y guides.
      guides.Add(new NameValuePair { Name = "xCxn1", Value = "+/ xB1 xC1 2" });
      guides.Add(new NameValuePair { Name = "yCxn1", Value = "+/ yB1 yC1 2" });
      guides.Add(new NameValuePair { Name = "xCxn2", Value = "+/ xB2 xC2 2" });
      guides.Add(new NameValuePair { Name = "yCxn2", Value = "+/ yB2 yC2 2" });
      guides.Add(new NameValuePair { Name = "xCxn3", Value = "+/ xB3 xC3 2" });
      guides.Add(new NameValuePair { Name = "yCxn3", Value = "+/ yB3 yC3 2" });
      guides.Add(new NameValuePair { Name = "xCxn4", Value = "+/ xB4 xC4 2" });
      guides.Add(new NameValuePair { Name = "yCxn4", Value = "+/ yB4 yC4 2" });
      guides.Add(new NameValuePair { Name = "xCxn5", Value = "+- r 0 xCxn4" });
      guides.Add(new NameValuePair { Name = "xCxn6", Value = "+- r 0 xCxn3" });
      guides.Add(new NameValuePair { Name = "xCxn7", Value = "+- r 0 xCxn2" });
      guides.Add(new NameValuePair { Name = "xCxn8", Value = "+- r 0 xCxn1" });

      // Two entries whose string values match the pin ranges used by a1 and a2 (adj1 in 0..20000,
      // adj2 in 0..2679). They are anchored at (xD9, yD9) and (xA9, yD9) on the top feature. Their
      // limits must change together with the pins at the top of the guide list.
      model.PlotDetails = new StyleList();
      model.PlotDetails.TextStyles = new List<TextStyle>();
      model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
      model.PlotDetails.TextStyles.Add(new TextStyle {
        FontStyle = "adj1",
        Alignment = "0",
        Spacing = "20000",
        Link = new LinkTarget { Address = "xD9", DisplayText = "yD9" }
      });
      model.PlotDetails.TextStyles.Add(new TextStyle {
        FontFamily = "adj2",
        FontSize = "0",
        FontColor = "2679",
        Link = new LinkTarget { Address = "xA9", DisplayText = "yD9" }
      });

      // Nine named points. Each Name is the angle of its feature, as a number or as 3cd4, and each
      // Link is a midpoint guide pair. The last one uses (hc, yC9), the centre of the top
      // feature's raised edge.
      model.LegendDetails = new StyleSet { LinkedStyles = new List<LinkedStyle>() };
      List<LinkedStyle> connections = model.LegendDetails.LinkedStyles;
      connections.Add(new LinkedStyle { Name = "18600000", Link = new LinkTarget { Address = "xCxn1", DisplayText = "yCxn1" } });
      connections.Add(new LinkedStyle { Name = "21000000", Link = new LinkTarget { Address = "xCxn2", DisplayText = "yCxn2" } });
      connections.Add(new LinkedStyle { Name = "1800000", Link = new LinkTarget { Address = "xCxn3", DisplayText = "yCxn3" } });
      connections.Add(new LinkedStyle { Name = "4200000", Link = new LinkTarget { Address = "xCxn4", DisplayText = "yCxn4" } });
      connections.Add(new LinkedStyle { Name = "6600000", Link = new LinkTarget { Address = "xCxn5", DisplayText = "yCxn4" } });
      connections.Add(new LinkedStyle { Name = "9000000", Link = new LinkTarget { Address = "xCxn6", DisplayText = "yCxn3" } });
      connections.Add(new LinkedStyle { Name = "11400000", Link = new LinkTarget { Address = "xCxn7", DisplayText = "yCxn2" } });
      connections.Add(new LinkedStyle { Name = "13800000", Link = new LinkTarget { Address = "xCxn8", DisplayText = "yCxn1" } });
      connections.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "yC9" } });

      // Four guide names. xA8 is w - xD1, so the two x names lie symmetrically about the centre
      // when hc is w/2. The y names come from the first and third groups.
      model.TitleText = new FontSettings();
      model.TitleText.Family = "xA8";
      model.TitleText.Size = "yD1";
      model.TitleText.Color = "xD1";
      model.TitleText.Style = "yD3";

      // One outline path. It starts at A1, and each group adds three lines (B, C, D) followed by
      // an arc entry carrying rh, rw, the angle of the D point just reached, and a sweep that
      // brings the outline to the next group's A point.
      model.Entries = new List<SeriesEntry>();
      SeriesEntry path = new SeriesEntry { Items = new List<CloneableBase>() };
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "xA1", DisplayText = "yA1" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB1", DisplayText = "yB1" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC1", DisplayText = "yC1" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD1", DisplayText = "yD1" } } });
      // Arc from D1: radii rh and rw, start angle bD1, sweep swAng1. The same rh, rw pair is
      // repeated in every arc entry.
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD1", FontStyle = "swAng1" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB2", DisplayText = "yB2" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC2", DisplayText = "yC2" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD2", DisplayText = "yD2" } } });
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD2", FontStyle = "swAng2" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB3", DisplayText = "yB3" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC3", DisplayText = "yC3" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD3", DisplayText = "yD3" } } });
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD3", FontStyle = "swAng3" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB4", DisplayText = "yB4" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC4", DisplayText = "yC4" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD4", DisplayText = "yD4" } } });
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD4", FontStyle = "swAng4" });
      // Mirrored fifth group: x from the w-minus guides, y from the fourth group in reverse (yC4,
      // yB4, yA4).
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB5", DisplayText = "yC4" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC5", DisplayText = "yB4" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD5", DisplayText = "yA4" } } });
      // The arcs after mirrored groups reuse the sweeps of their mirror images: swAng3, then
      // swAng2, swAng1 and swAng5 below.
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD5", FontStyle = "swAng3" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB6", DisplayText = "yC3" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC6", DisplayText = "yB3" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD6", DisplayText = "yA3" } } });
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD6", FontStyle = "swAng2" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB7", DisplayText = "yC2" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC7", DisplayText = "yB2" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD7", DisplayText = "yA2" } } });
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD7", FontStyle = "swAng1" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xB8", DisplayText = "yC1" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xC8", DisplayText = "yB1" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD8", DisplayText = "yA1" } } });
      // Arc from D8 into the top group by swAng5, ending where the line to (xE9, yC9) begins.
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD8", FontStyle = "swAng5" });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xE9", DisplayText = "yC9" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xF9", DisplayText = "yC9" } } });
      path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "xD9", DisplayText = "yD9" } } });
      // Last arc, from D9 with swAng5 again, back toward A1 where the path began.
      path.Items.Add(new CellTextStyle { FontSize = "rh", FontName = "rw", FontColor = "bD9", FontStyle = "swAng5" });
      // An OptionalExtension with no settings is the last item of the path.
      path.Items.Add(new OptionalExtension());
      model.Entries.Add(path);
      return model;
    }
  }
}
