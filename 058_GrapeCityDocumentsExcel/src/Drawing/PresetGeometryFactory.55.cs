/*
 * Builds, from fixed strings, the model of a preset shape whose outline is defined by DrawingML
 * shape guide formulas: two adjust values, an ordered list of named guides, two adjust-handle
 * entries, six connection entries, a text box and one path. The guides derive every point from the
 * shape's built-in sizes (w, h, hc, vc, wd2, hd2, ss) and the two adjust values. They place six
 * groups of points on an ellipse at angles 60° apart, and build several groups by mirroring others
 * with h - y or w - x. The path walks these points, alternating three straight lines with one
 * elliptical arc, six times over. Nothing is evaluated here: every value stays a string, and
 * entries refer to each other only by name.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        
        /// <summary>
        /// Takes no input and touches no fields, so each call returns a new, independent ChartModel
        /// holding the same constant definition. A caller may change the result without affecting
        /// later calls.
        /// </summary>
        private ChartModel CreatePresetGeometry()
        {
            ChartModel body = new ChartModel();
            // Items holds the adjust values, which are the only tunable inputs; every guide below
            // reads them through a1 and a2 rather than directly.
            body.Items = new NameValueList();
            body.Items.Items = new System.Collections.Generic.List<NameValuePair>();
            // "val 15000" is a plain constant formula. It is clamped by the pin in guide a1, so
            // values outside 0..20000 would not pass through unchanged.
            NameValuePair adj_ = new NameValuePair();
            adj_.Name = "adj1";
            adj_.Value = "val 15000";
            body.Items.Items.Add(adj_);
            // The second adjust value, 3526, is clamped into 0..5358 by guide a2 and scales the
            // length lFD.
            NameValuePair adj2 = new NameValuePair();
            adj2.Name = "adj2";
            adj2.Value = "val 3526";
            body.Items.Items.Add(adj2);
            // SecondaryItems holds the guides, and their order matters: under DrawingML rules
            // guides are evaluated top to bottom. Each formula names only built-in sizes,
            // constants or guides listed above it, so reordering could make a name unresolved or
            // pick up a different value.
            body.SecondaryItems = new NameValueList();
            body.SecondaryItems.Items = new List<NameValuePair>();
            // "pin lo x hi" clamps x into lo..hi. With adj1 = 15000, a1 = 15000; an adj1 of 25000
            // would give 20000, and -5 would give 0.
            NameValuePair gd = new NameValuePair();
            gd.Name = "a1";
            gd.Value = "pin 0 adj1 20000";
            body.SecondaryItems.Items.Add(gd);
            // Same clamp for the second adjust value: adj2 = 3526 lies inside 0..5358, so a2 =
            // 3526.
            NameValuePair gd2 = new NameValuePair();
            gd2.Name = "a2";
            gd2.Value = "pin 0 adj2 5358";
            body.SecondaryItems.Items.Add(gd2);
            NameValuePair gd3 = new NameValuePair();
            gd3.Name = "th";
            gd3.Value = "*/ ss a1 100000";
            body.SecondaryItems.Items.Add(gd3);
            // lFD = ss*a2/100000. With ss = 100000 this is 3526, the length that moves the F and E
            // points along the line between A and D.
            NameValuePair gd4 = new NameValuePair();
            gd4.Name = "lFD";
            gd4.Value = "*/ ss a2 100000";
            body.SecondaryItems.Items.Add(gd4);
            // th2 and l2 halve th and lFD (7500 and 1763 in the running example); l3 sums them
            // with "+- x y z" = x+y-z, giving 9263.
            NameValuePair gd5 = new NameValuePair();
            gd5.Name = "th2";
            gd5.Value = "*/ th 1 2";
            body.SecondaryItems.Items.Add(gd5);
            NameValuePair gd6 = new NameValuePair();
            gd6.Name = "l2";
            gd6.Value = "*/ lFD 1 2";
            body.SecondaryItems.Items.Add(gd6);
            NameValuePair gd7 = new NameValuePair();
            gd7.Name = "l3";
            gd7.Value = "+- th2 l2 0";
            body.SecondaryItems.Items.Add(gd7);
            // rh = hd2 - th and, two lines down, rw = wd2 - th: the ellipse radii shrunk by th.
            // For a 100000 by 100000 shape both are 50000 - 15000 = 35000.
            NameValuePair gd8 = new NameValuePair();
            gd8.Name = "rh";
            gd8.Value = "+- hd2 0 th";
            body.SecondaryItems.Items.Add(gd8);
            NameValuePair gd9 = new NameValuePair();
            gd9.Name = "rw";
            gd9.Value = "+- wd2 0 th";
            body.SecondaryItems.Items.Add(gd9);
            // dr = rw - rh decides the choice in maxr.
            NameValuePair gd10 = new NameValuePair();
            gd10.Name = "dr";
            gd10.Value = "+- rw 0 rh";
            body.SecondaryItems.Items.Add(gd10);
            // "?: x y z" yields y when x > 0 and z otherwise. With dr = rw - rh, maxr is rh when
            // rw > rh and rw otherwise, so it always ends up as the smaller radius (rw on a tie).
            // In the square example it is 35000.
            NameValuePair gd11 = new NameValuePair();
            gd11.Name = "maxr";
            gd11.Value = "?: dr rh rw";
            body.SecondaryItems.Items.Add(gd11);
            // "at2 x y" is the angle of the point (x, y). ha is the angle of (maxr, l3), about
            // 14.8° for (35000, 9263). Each group of points spans ha on either side of its base
            // angle.
            NameValuePair gd12 = new NameValuePair();
            gd12.Name = "ha";
            gd12.Value = "at2 maxr l3";
            body.SecondaryItems.Items.Add(gd12);
            // Angles are in 60000ths of a degree, so 19800000 is 330°. aA1 = 330° - ha and, next,
            // aD1 = 330° + ha bound the first group of points.
            NameValuePair gd13 = new NameValuePair();
            gd13.Name = "aA1";
            gd13.Value = "+- 19800000 0 ha";
            body.SecondaryItems.Items.Add(gd13);
            NameValuePair gd14 = new NameValuePair();
            gd14.Name = "aD1";
            gd14.Value = "+- 19800000 ha 0";
            body.SecondaryItems.Items.Add(gd14);
            // ta11, ta12 and bA1 turn the direction aA1 into the angle of the point (rw·cos aA1,
            // rh·sin aA1). When rw = rh this leaves the angle unchanged; on an ellipse it shifts
            // it so that later arcs, which take such angles, meet these points.
            NameValuePair gd15 = new NameValuePair();
            gd15.Name = "ta11";
            gd15.Value = "cos rw aA1";
            body.SecondaryItems.Items.Add(gd15);
            NameValuePair gd16 = new NameValuePair();
            gd16.Name = "ta12";
            gd16.Value = "sin rh aA1";
            body.SecondaryItems.Items.Add(gd16);
            NameValuePair gd17 = new NameValuePair();
            gd17.Name = "bA1";
            gd17.Value = "at2 ta11 ta12";
            body.SecondaryItems.Items.Add(gd17);
            // cta1, sta1, ma1 and na1 give the ellipse radius in direction bA1: "mod x y z" is the
            // root of x²+y²+z², so na1 = rw·rh / sqrt((rh·cos bA1)² + (rw·sin bA1)²). When rw = rh
            // = 35000 this gives na1 = 35000.
            NameValuePair gd18 = new NameValuePair();
            gd18.Name = "cta1";
            gd18.Value = "cos rh bA1";
            body.SecondaryItems.Items.Add(gd18);
            NameValuePair gd19 = new NameValuePair();
            gd19.Name = "sta1";
            gd19.Value = "sin rw bA1";
            body.SecondaryItems.Items.Add(gd19);
            NameValuePair gd20 = new NameValuePair();
            gd20.Name = "ma1";
            gd20.Value = "mod cta1 sta1 0";
            body.SecondaryItems.Items.Add(gd20);
            NameValuePair gd21 = new NameValuePair();
            gd21.Name = "na1";
            gd21.Value = "*/ rw rh ma1";
            body.SecondaryItems.Items.Add(gd21);
            // dxa1 and dya1 split na1 into x and y offsets, and xA1, yA1 add them to the centre
            // (hc, vc). This places A1 on the shrunk ellipse at angle bA1.
            NameValuePair gd22 = new NameValuePair();
            gd22.Name = "dxa1";
            gd22.Value = "cos na1 bA1";
            body.SecondaryItems.Items.Add(gd22);
            NameValuePair gd23 = new NameValuePair();
            gd23.Name = "dya1";
            gd23.Value = "sin na1 bA1";
            body.SecondaryItems.Items.Add(gd23);
            NameValuePair gd24 = new NameValuePair();
            gd24.Name = "xA1";
            gd24.Value = "+- hc dxa1 0";
            body.SecondaryItems.Items.Add(gd24);
            NameValuePair gd25 = new NameValuePair();
            gd25.Name = "yA1";
            gd25.Value = "+- vc dya1 0";
            body.SecondaryItems.Items.Add(gd25);
            // The same five-step chain as for A1, run on aD1, places D1 on the ellipse at the
            // other edge of the first group.
            NameValuePair gd26 = new NameValuePair();
            gd26.Name = "td11";
            gd26.Value = "cos rw aD1";
            body.SecondaryItems.Items.Add(gd26);
            NameValuePair gd27 = new NameValuePair();
            gd27.Name = "td12";
            gd27.Value = "sin rh aD1";
            body.SecondaryItems.Items.Add(gd27);
            NameValuePair gd28 = new NameValuePair();
            gd28.Name = "bD1";
            gd28.Value = "at2 td11 td12";
            body.SecondaryItems.Items.Add(gd28);
            NameValuePair gd29 = new NameValuePair();
            gd29.Name = "ctd1";
            gd29.Value = "cos rh bD1";
            body.SecondaryItems.Items.Add(gd29);
            NameValuePair gd30 = new NameValuePair();
            gd30.Name = "std1";
            gd30.Value = "sin rw bD1";
            body.SecondaryItems.Items.Add(gd30);
            NameValuePair gd31 = new NameValuePair();
            gd31.Name = "md1";
            gd31.Value = "mod ctd1 std1 0";
            body.SecondaryItems.Items.Add(gd31);
            NameValuePair gd32 = new NameValuePair();
            gd32.Name = "nd1";
            gd32.Value = "*/ rw rh md1";
            body.SecondaryItems.Items.Add(gd32);
            NameValuePair gd33 = new NameValuePair();
            gd33.Name = "dxd1";
            gd33.Value = "cos nd1 bD1";
            body.SecondaryItems.Items.Add(gd33);
            NameValuePair gd34 = new NameValuePair();
            gd34.Name = "dyd1";
            gd34.Value = "sin nd1 bD1";
            body.SecondaryItems.Items.Add(gd34);
            NameValuePair gd35 = new NameValuePair();
            gd35.Name = "xD1";
            gd35.Value = "+- hc dxd1 0";
            body.SecondaryItems.Items.Add(gd35);
            NameValuePair gd36 = new NameValuePair();
            gd36.Name = "yD1";
            gd36.Value = "+- vc dyd1 0";
            body.SecondaryItems.Items.Add(gd36);
            // xAD1 and yAD1 form the vector from D1 to A1.
            NameValuePair gd37 = new NameValuePair();
            gd37.Name = "xAD1";
            gd37.Value = "+- xA1 0 xD1";
            body.SecondaryItems.Items.Add(gd37);
            NameValuePair gd38 = new NameValuePair();
            gd38.Name = "yAD1";
            gd38.Value = "+- yA1 0 yD1";
            body.SecondaryItems.Items.Add(gd38);
            NameValuePair gd39 = new NameValuePair();
            gd39.Name = "lAD1";
            gd39.Value = "mod xAD1 yAD1 0";
            body.SecondaryItems.Items.Add(gd39);
            // This reuses the name a1, so every guide from here on that reads a1 gets the
            // direction angle at2 yAD1 xAD1 rather than the clamped adjust value. The clamped
            // value was already consumed by th above.
            NameValuePair gd40 = new NameValuePair();
            gd40.Name = "a1";
            gd40.Value = "at2 yAD1 xAD1";
            body.SecondaryItems.Items.Add(gd40);
            // dxF1 = lFD·sin a1 and dyF1 = lFD·cos a1 step a distance lFD along the chord. F1
            // moves that far from D1 and E1 moves the same amount back from A1, so both lie on the
            // chord between them.
            NameValuePair gd41 = new NameValuePair();
            gd41.Name = "dxF1";
            gd41.Value = "sin lFD a1";
            body.SecondaryItems.Items.Add(gd41);
            NameValuePair gd42 = new NameValuePair();
            gd42.Name = "dyF1";
            gd42.Value = "cos lFD a1";
            body.SecondaryItems.Items.Add(gd42);
            NameValuePair gd43 = new NameValuePair();
            gd43.Name = "xF1";
            gd43.Value = "+- xD1 dxF1 0";
            body.SecondaryItems.Items.Add(gd43);
            NameValuePair gd44 = new NameValuePair();
            gd44.Name = "yF1";
            gd44.Value = "+- yD1 dyF1 0";
            body.SecondaryItems.Items.Add(gd44);
            NameValuePair gd45 = new NameValuePair();
            gd45.Name = "xE1";
            gd45.Value = "+- xA1 0 dxF1";
            body.SecondaryItems.Items.Add(gd45);
            NameValuePair gd46 = new NameValuePair();
            gd46.Name = "yE1";
            gd46.Value = "+- yA1 0 dyF1";
            body.SecondaryItems.Items.Add(gd46);
            // yC1t and xC1t are a th-long step at angle a1, with sine and cosine swapped relative
            // to the chord step. C1 is F1 shifted by it and B1 is E1 shifted by it, so both sit th
            // away from the chord.
            NameValuePair gd47 = new NameValuePair();
            gd47.Name = "yC1t";
            gd47.Value = "sin th a1";
            body.SecondaryItems.Items.Add(gd47);
            NameValuePair gd48 = new NameValuePair();
            gd48.Name = "xC1t";
            gd48.Value = "cos th a1";
            body.SecondaryItems.Items.Add(gd48);
            NameValuePair gd49 = new NameValuePair();
            gd49.Name = "yC1";
            gd49.Value = "+- yF1 yC1t 0";
            body.SecondaryItems.Items.Add(gd49);
            NameValuePair gd50 = new NameValuePair();
            gd50.Name = "xC1";
            gd50.Value = "+- xF1 0 xC1t";
            body.SecondaryItems.Items.Add(gd50);
            NameValuePair gd51 = new NameValuePair();
            gd51.Name = "yB1";
            gd51.Value = "+- yE1 yC1t 0";
            body.SecondaryItems.Items.Add(gd51);
            NameValuePair gd52 = new NameValuePair();
            gd52.Name = "xB1";
            gd52.Value = "+- xE1 0 xC1t";
            body.SecondaryItems.Items.Add(gd52);
            // The sixth group is centred on 3cd4 (270°). Only its D point comes from the ellipse
            // chain; the other points are derived from it in the lines that follow.
            NameValuePair gd53 = new NameValuePair();
            gd53.Name = "aD6";
            gd53.Value = "+- 3cd4 ha 0";
            body.SecondaryItems.Items.Add(gd53);
            NameValuePair gd54 = new NameValuePair();
            gd54.Name = "td61";
            gd54.Value = "cos rw aD6";
            body.SecondaryItems.Items.Add(gd54);
            NameValuePair gd55 = new NameValuePair();
            gd55.Name = "td62";
            gd55.Value = "sin rh aD6";
            body.SecondaryItems.Items.Add(gd55);
            NameValuePair gd56 = new NameValuePair();
            gd56.Name = "bD6";
            gd56.Value = "at2 td61 td62";
            body.SecondaryItems.Items.Add(gd56);
            NameValuePair gd57 = new NameValuePair();
            gd57.Name = "ctd6";
            gd57.Value = "cos rh bD6";
            body.SecondaryItems.Items.Add(gd57);
            NameValuePair gd58 = new NameValuePair();
            gd58.Name = "std6";
            gd58.Value = "sin rw bD6";
            body.SecondaryItems.Items.Add(gd58);
            NameValuePair gd59 = new NameValuePair();
            gd59.Name = "md6";
            gd59.Value = "mod ctd6 std6 0";
            body.SecondaryItems.Items.Add(gd59);
            NameValuePair gd60 = new NameValuePair();
            gd60.Name = "nd6";
            gd60.Value = "*/ rw rh md6";
            body.SecondaryItems.Items.Add(gd60);
            NameValuePair gd61 = new NameValuePair();
            gd61.Name = "dxd6";
            gd61.Value = "cos nd6 bD6";
            body.SecondaryItems.Items.Add(gd61);
            NameValuePair gd62 = new NameValuePair();
            gd62.Name = "dyd6";
            gd62.Value = "sin nd6 bD6";
            body.SecondaryItems.Items.Add(gd62);
            NameValuePair gd63 = new NameValuePair();
            gd63.Name = "xD6";
            gd63.Value = "+- hc dxd6 0";
            body.SecondaryItems.Items.Add(gd63);
            NameValuePair gd64 = new NameValuePair();
            gd64.Name = "yD6";
            gd64.Value = "+- vc dyd6 0";
            body.SecondaryItems.Items.Add(gd64);
            // xA6 = hc - dxd6 mirrors xD6 across the centre line at the same y. F6 and E6 are
            // stepped lFD toward each other, and yC6 = yD6 - th sets their shared y.
            NameValuePair gd65 = new NameValuePair();
            gd65.Name = "xA6";
            gd65.Value = "+- hc 0 dxd6";
            body.SecondaryItems.Items.Add(gd65);
            NameValuePair gd66 = new NameValuePair();
            gd66.Name = "xF6";
            gd66.Value = "+- xD6 0 lFD";
            body.SecondaryItems.Items.Add(gd66);
            NameValuePair gd67 = new NameValuePair();
            gd67.Name = "xE6";
            gd67.Value = "+- xA6 lFD 0";
            body.SecondaryItems.Items.Add(gd67);
            NameValuePair gd68 = new NameValuePair();
            gd68.Name = "yC6";
            gd68.Value = "+- yD6 0 th";
            body.SecondaryItems.Items.Add(gd68);
            // swAng1 = bA1 - bD6 is a sweep angle; the path passes it to three of its six arcs.
            NameValuePair gd69 = new NameValuePair();
            gd69.Name = "swAng1";
            gd69.Value = "+- bA1 0 bD6";
            body.SecondaryItems.Items.Add(gd69);
            // The second group sits at 1800000 (30°) ± ha. Only its angles bA2 and bD2 are
            // computed on the ellipse; its y values come from mirroring group one.
            NameValuePair gd70 = new NameValuePair();
            gd70.Name = "aA2";
            gd70.Value = "+- 1800000 0 ha";
            body.SecondaryItems.Items.Add(gd70);
            NameValuePair gd71 = new NameValuePair();
            gd71.Name = "aD2";
            gd71.Value = "+- 1800000 ha 0";
            body.SecondaryItems.Items.Add(gd71);
            NameValuePair gd72 = new NameValuePair();
            gd72.Name = "ta21";
            gd72.Value = "cos rw aA2";
            body.SecondaryItems.Items.Add(gd72);
            NameValuePair gd73 = new NameValuePair();
            gd73.Name = "ta22";
            gd73.Value = "sin rh aA2";
            body.SecondaryItems.Items.Add(gd73);
            NameValuePair gd74 = new NameValuePair();
            gd74.Name = "bA2";
            gd74.Value = "at2 ta21 ta22";
            body.SecondaryItems.Items.Add(gd74);
            // yA2 = h - yD1 reflects group one across the horizontal centre. A and D swap names,
            // as do B and C, because reflection reverses their order along the outline.
            NameValuePair gd75 = new NameValuePair();
            gd75.Name = "yA2";
            gd75.Value = "+- h 0 yD1";
            body.SecondaryItems.Items.Add(gd75);
            NameValuePair gd76 = new NameValuePair();
            gd76.Name = "td21";
            gd76.Value = "cos rw aD2";
            body.SecondaryItems.Items.Add(gd76);
            NameValuePair gd77 = new NameValuePair();
            gd77.Name = "td22";
            gd77.Value = "sin rh aD2";
            body.SecondaryItems.Items.Add(gd77);
            NameValuePair gd78 = new NameValuePair();
            gd78.Name = "bD2";
            gd78.Value = "at2 td21 td22";
            body.SecondaryItems.Items.Add(gd78);
            NameValuePair gd79 = new NameValuePair();
            gd79.Name = "yD2";
            gd79.Value = "+- h 0 yA1";
            body.SecondaryItems.Items.Add(gd79);
            NameValuePair gd80 = new NameValuePair();
            gd80.Name = "yC2";
            gd80.Value = "+- h 0 yB1";
            body.SecondaryItems.Items.Add(gd80);
            NameValuePair gd81 = new NameValuePair();
            gd81.Name = "yB2";
            gd81.Value = "+- h 0 yC1";
            body.SecondaryItems.Items.Add(gd81);
            // "val xC1" copies xC1 unchanged; the path itself uses xC1 for this point.
            NameValuePair gd82 = new NameValuePair();
            gd82.Name = "xB2";
            gd82.Value = "val xC1";
            body.SecondaryItems.Items.Add(gd82);
            // swAng2 = bA2 - bD1. The arc that starts at bD1 therefore ends at angle bA2, where
            // the second group begins.
            NameValuePair gd83 = new NameValuePair();
            gd83.Name = "swAng2";
            gd83.Value = "+- bA2 0 bD1";
            body.SecondaryItems.Items.Add(gd83);
            // The third group is centred on cd4 (90°). Its y values reflect group six across the
            // horizontal centre, and its x values are reused from group six.
            NameValuePair gd84 = new NameValuePair();
            gd84.Name = "aD3";
            gd84.Value = "+- cd4 ha 0";
            body.SecondaryItems.Items.Add(gd84);
            NameValuePair gd85 = new NameValuePair();
            gd85.Name = "td31";
            gd85.Value = "cos rw aD3";
            body.SecondaryItems.Items.Add(gd85);
            NameValuePair gd86 = new NameValuePair();
            gd86.Name = "td32";
            gd86.Value = "sin rh aD3";
            body.SecondaryItems.Items.Add(gd86);
            NameValuePair gd87 = new NameValuePair();
            gd87.Name = "bD3";
            gd87.Value = "at2 td31 td32";
            body.SecondaryItems.Items.Add(gd87);
            NameValuePair gd88 = new NameValuePair();
            gd88.Name = "yD3";
            gd88.Value = "+- h 0 yD6";
            body.SecondaryItems.Items.Add(gd88);
            NameValuePair gd89 = new NameValuePair();
            gd89.Name = "yB3";
            gd89.Value = "+- h 0 yC6";
            body.SecondaryItems.Items.Add(gd89);
            // The fourth group at 9000000 (150°) ± ha reflects group one across the vertical
            // centre with w - x and keeps group two's y values.
            NameValuePair gd90 = new NameValuePair();
            gd90.Name = "aD4";
            gd90.Value = "+- 9000000 ha 0";
            body.SecondaryItems.Items.Add(gd90);
            NameValuePair gd91 = new NameValuePair();
            gd91.Name = "td41";
            gd91.Value = "cos rw aD4";
            body.SecondaryItems.Items.Add(gd91);
            NameValuePair gd92 = new NameValuePair();
            gd92.Name = "td42";
            gd92.Value = "sin rh aD4";
            body.SecondaryItems.Items.Add(gd92);
            NameValuePair gd93 = new NameValuePair();
            gd93.Name = "bD4";
            gd93.Value = "at2 td41 td42";
            body.SecondaryItems.Items.Add(gd93);
            NameValuePair gd94 = new NameValuePair();
            gd94.Name = "xD4";
            gd94.Value = "+- w 0 xD1";
            body.SecondaryItems.Items.Add(gd94);
            NameValuePair gd95 = new NameValuePair();
            gd95.Name = "xC4";
            gd95.Value = "+- w 0 xC1";
            body.SecondaryItems.Items.Add(gd95);
            NameValuePair gd96 = new NameValuePair();
            gd96.Name = "xB4";
            gd96.Value = "+- w 0 xB1";
            body.SecondaryItems.Items.Add(gd96);
            // The fifth group at 12600000 (210°) ± ha reflects group one the same way with w - x
            // and keeps group one's y values. The swap of A/D and B/C again follows the reversed
            // order.
            NameValuePair gd97 = new NameValuePair();
            gd97.Name = "aD5";
            gd97.Value = "+- 12600000 ha 0";
            body.SecondaryItems.Items.Add(gd97);
            NameValuePair gd98 = new NameValuePair();
            gd98.Name = "td51";
            gd98.Value = "cos rw aD5";
            body.SecondaryItems.Items.Add(gd98);
            NameValuePair gd99 = new NameValuePair();
            gd99.Name = "td52";
            gd99.Value = "sin rh aD5";
            body.SecondaryItems.Items.Add(gd99);
            NameValuePair gd100 = new NameValuePair();
            gd100.Name = "bD5";
            gd100.Value = "at2 td51 td52";
            body.SecondaryItems.Items.Add(gd100);
            NameValuePair gd101 = new NameValuePair();
            gd101.Name = "xD5";
            gd101.Value = "+- w 0 xA1";
            body.SecondaryItems.Items.Add(gd101);
            NameValuePair gd102 = new NameValuePair();
            gd102.Name = "xC5";
            gd102.Value = "+- w 0 xB1";
            body.SecondaryItems.Items.Add(gd102);
            NameValuePair gd103 = new NameValuePair();
            gd103.Name = "xB5";
            gd103.Value = "+- w 0 xC1";
            body.SecondaryItems.Items.Add(gd103);
            // "+/ x y z" is (x+y)/z, so xCxn1 and yCxn1 are the midpoint of B1 and C1. yCxn2 = b -
            // yCxn1 reflects that midpoint across the horizontal centre.
            NameValuePair gd104 = new NameValuePair();
            gd104.Name = "xCxn1";
            gd104.Value = "+/ xB1 xC1 2";
            body.SecondaryItems.Items.Add(gd104);
            NameValuePair gd105 = new NameValuePair();
            gd105.Name = "yCxn1";
            gd105.Value = "+/ yB1 yC1 2";
            body.SecondaryItems.Items.Add(gd105);
            NameValuePair gd106 = new NameValuePair();
            gd106.Name = "yCxn2";
            gd106.Value = "+- b 0 yCxn1";
            body.SecondaryItems.Items.Add(gd106);
            NameValuePair gd107 = new NameValuePair();
            gd107.Name = "xCxn4";
            gd107.Value = "+/ r 0 xCxn1";
            body.SecondaryItems.Items.Add(gd107);
            // PlotDetails stores the two adjust-handle entries as TextStyle items; ParagraphStyles
            // is created empty.
            body.PlotDetails = new StyleList();
            body.PlotDetails.TextStyles = new List<TextStyle>();
            body.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // The first entry names adj1, holds 0 and 20000 (the same bounds as the pin in a1) and
            // links to the point (xD6, yD6).
            TextStyle adj_1 = new TextStyle();
            adj_1.FontStyle = "adj1";
            adj_1.Alignment = "0";
            adj_1.Spacing = "20000";
            adj_1.Link = new LinkTarget();
            adj_1.Link.Address = "xD6";
            adj_1.Link.DisplayText = "yD6";
            body.PlotDetails.TextStyles.Add(adj_1);
            // The second entry carries adj2 and the bounds 0 and 5358 from a2, but in FontFamily,
            // FontSize and FontColor rather than the properties used above. It links to (xA6,
            // yD6).
            TextStyle adj_2 = new TextStyle();
            adj_2.FontFamily = "adj2";
            adj_2.FontSize = "0";
            adj_2.FontColor = "5358";
            adj_2.Link = new LinkTarget();
            adj_2.Link.Address = "xA6";
            adj_2.Link.DisplayText = "yD6";
            body.PlotDetails.TextStyles.Add(adj_2);
            // LegendDetails holds six entries, each named by an angle (330°, 30°, 90°, 150°, 210°,
            // 270°) and linked to a point guide pair, one for each group around the ellipse.
            body.LegendDetails = new StyleSet();
            body.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // The 330° and 30° entries use the B1–C1 midpoint and its reflection. The 150° and
            // 210° entries below use xCxn4 with the same two y values.
            LinkedStyle cnx = new LinkedStyle();
            cnx.Name = "19800000";
            cnx.Link = new LinkTarget();
            cnx.Link.Address = "xCxn1";
            cnx.Link.DisplayText = "yCxn1";
            body.LegendDetails.LinkedStyles.Add(cnx);
            LinkedStyle cnx2 = new LinkedStyle();
            cnx2.Name = "1800000";
            cnx2.Link = new LinkTarget();
            cnx2.Link.Address = "xCxn1";
            cnx2.Link.DisplayText = "yCxn2";
            body.LegendDetails.LinkedStyles.Add(cnx2);
            // The 90° and 270° entries sit on the vertical centre line hc, at yB3 and yC6.
            LinkedStyle cnx3 = new LinkedStyle();
            cnx3.Name = "cd4";
            cnx3.Link = new LinkTarget();
            cnx3.Link.Address = "hc";
            cnx3.Link.DisplayText = "yB3";
            body.LegendDetails.LinkedStyles.Add(cnx3);
            LinkedStyle cnx4 = new LinkedStyle();
            cnx4.Name = "9000000";
            cnx4.Link = new LinkTarget();
            cnx4.Link.Address = "xCxn4";
            cnx4.Link.DisplayText = "yCxn2";
            body.LegendDetails.LinkedStyles.Add(cnx4);
            LinkedStyle cnx5 = new LinkedStyle();
            cnx5.Name = "12600000";
            cnx5.Link = new LinkTarget();
            cnx5.Link.Address = "xCxn4";
            cnx5.Link.DisplayText = "yCxn1";
            body.LegendDetails.LinkedStyles.Add(cnx5);
            LinkedStyle cnx6 = new LinkedStyle();
            cnx6.Name = "3cd4";
            cnx6.Link = new LinkTarget();
            cnx6.Link.Address = "hc";
            cnx6.Link.DisplayText = "yC6";
            body.LegendDetails.LinkedStyles.Add(cnx6);
            // TitleText holds four guide names, xD5, yA1, xA1 and yD2: x values from groups five
            // and one, and y values from group one and its reflection.
            body.TitleText = new FontSettings();
            body.TitleText.Family = "xD5";
            body.TitleText.Size = "yA1";
            body.TitleText.Color = "xA1";
            body.TitleText.Style = "yD2";
            // Entries holds a single path. Its items are read in list order: a move, then straight
            // lines and arc items interleaved.
            body.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The outline starts at A1, the first point of group one.
            DataSeries2 pth = new DataSeries2();
            pth.Range = PathSegmentType.PathMove;
            LinkTarget gv = new LinkTarget();
            gv.Address = "xA1";
            gv.DisplayText = "yA1";
            pth.Values.Add(gv);
            path.Items.Add(pth);
            // Lines to B1, C1 and D1 trace group one: out from the ellipse, across, and back onto
            // it.
            DataSeries2 pth2 = new DataSeries2();
            pth2.Range = PathSegmentType.PathLine;
            LinkTarget gv2 = new LinkTarget();
            gv2.Address = "xB1";
            gv2.DisplayText = "yB1";
            pth2.Values.Add(gv2);
            path.Items.Add(pth2);
            DataSeries2 pth3 = new DataSeries2();
            pth3.Range = PathSegmentType.PathLine;
            LinkTarget gv3 = new LinkTarget();
            gv3.Address = "xC1";
            gv3.DisplayText = "yC1";
            pth3.Values.Add(gv3);
            path.Items.Add(pth3);
            DataSeries2 pth4 = new DataSeries2();
            pth4.Range = PathSegmentType.PathLine;
            LinkTarget gv4 = new LinkTarget();
            gv4.Address = "xD1";
            gv4.DisplayText = "yD1";
            pth4.Values.Add(gv4);
            path.Items.Add(pth4);
            // This arc item holds the radii rh and rw, start angle bD1 and sweep swAng2. It runs
            // from D1 along the ellipse to angle bA2, where the next group begins.
            CellTextStyle pth5 = new CellTextStyle();
            pth5.FontSize = "rh";
            pth5.FontName = "rw";
            pth5.FontColor = "bD1";
            pth5.FontStyle = "swAng2";
            path.Items.Add(pth5);
            // Group two is traced through the mirrored points: x values from group one paired with
            // y values reflected by h - y.
            DataSeries2 pth6 = new DataSeries2();
            pth6.Range = PathSegmentType.PathLine;
            LinkTarget gv5 = new LinkTarget();
            gv5.Address = "xC1";
            gv5.DisplayText = "yB2";
            pth6.Values.Add(gv5);
            path.Items.Add(pth6);
            DataSeries2 pth7 = new DataSeries2();
            pth7.Range = PathSegmentType.PathLine;
            LinkTarget gv6 = new LinkTarget();
            gv6.Address = "xB1";
            gv6.DisplayText = "yC2";
            pth7.Values.Add(gv6);
            path.Items.Add(pth7);
            DataSeries2 pth8 = new DataSeries2();
            pth8.Range = PathSegmentType.PathLine;
            LinkTarget gv7 = new LinkTarget();
            gv7.Address = "xA1";
            gv7.DisplayText = "yD2";
            pth8.Values.Add(gv7);
            path.Items.Add(pth8);
            // Arc from bD2 with sweep swAng1 to the third group.
            CellTextStyle pth9 = new CellTextStyle();
            pth9.FontSize = "rh";
            pth9.FontName = "rw";
            pth9.FontColor = "bD2";
            pth9.FontStyle = "swAng1";
            path.Items.Add(pth9);
            // Group three uses group six's x values with its reflected y values, from F6 to E6 at
            // depth yB3 and then to A6.
            DataSeries2 pth10 = new DataSeries2();
            pth10.Range = PathSegmentType.PathLine;
            LinkTarget gv8 = new LinkTarget();
            gv8.Address = "xF6";
            gv8.DisplayText = "yB3";
            pth10.Values.Add(gv8);
            path.Items.Add(pth10);
            DataSeries2 pth11 = new DataSeries2();
            pth11.Range = PathSegmentType.PathLine;
            LinkTarget gv9 = new LinkTarget();
            gv9.Address = "xE6";
            gv9.DisplayText = "yB3";
            pth11.Values.Add(gv9);
            path.Items.Add(pth11);
            DataSeries2 pth12 = new DataSeries2();
            pth12.Range = PathSegmentType.PathLine;
            LinkTarget gv10 = new LinkTarget();
            gv10.Address = "xA6";
            gv10.DisplayText = "yD3";
            pth12.Values.Add(gv10);
            path.Items.Add(pth12);
            // Arc from bD3 with sweep swAng1.
            CellTextStyle pth13 = new CellTextStyle();
            pth13.FontSize = "rh";
            pth13.FontName = "rw";
            pth13.FontColor = "bD3";
            pth13.FontStyle = "swAng1";
            path.Items.Add(pth13);
            // Group four is group one's points reflected by w - x, at group two's y values.
            DataSeries2 pth14 = new DataSeries2();
            pth14.Range = PathSegmentType.PathLine;
            LinkTarget gv11 = new LinkTarget();
            gv11.Address = "xB4";
            gv11.DisplayText = "yC2";
            pth14.Values.Add(gv11);
            path.Items.Add(pth14);
            DataSeries2 pth15 = new DataSeries2();
            pth15.Range = PathSegmentType.PathLine;
            LinkTarget gv12 = new LinkTarget();
            gv12.Address = "xC4";
            gv12.DisplayText = "yB2";
            pth15.Values.Add(gv12);
            path.Items.Add(pth15);
            DataSeries2 pth16 = new DataSeries2();
            pth16.Range = PathSegmentType.PathLine;
            LinkTarget gv13 = new LinkTarget();
            gv13.Address = "xD4";
            gv13.DisplayText = "yA2";
            pth16.Values.Add(gv13);
            path.Items.Add(pth16);
            // Arc from bD4 with sweep swAng2, the same sweep as the arc leaving group one.
            CellTextStyle pth17 = new CellTextStyle();
            pth17.FontSize = "rh";
            pth17.FontName = "rw";
            pth17.FontColor = "bD4";
            pth17.FontStyle = "swAng2";
            path.Items.Add(pth17);
            // Group five uses group one's y values with x values reflected by w - x.
            DataSeries2 pth18 = new DataSeries2();
            pth18.Range = PathSegmentType.PathLine;
            LinkTarget gv14 = new LinkTarget();
            gv14.Address = "xB5";
            gv14.DisplayText = "yC1";
            pth18.Values.Add(gv14);
            path.Items.Add(pth18);
            DataSeries2 pth19 = new DataSeries2();
            pth19.Range = PathSegmentType.PathLine;
            LinkTarget gv15 = new LinkTarget();
            gv15.Address = "xC5";
            gv15.DisplayText = "yB1";
            pth19.Values.Add(gv15);
            path.Items.Add(pth19);
            DataSeries2 pth20 = new DataSeries2();
            pth20.Range = PathSegmentType.PathLine;
            LinkTarget gv16 = new LinkTarget();
            gv16.Address = "xD5";
            gv16.DisplayText = "yA1";
            pth20.Values.Add(gv16);
            path.Items.Add(pth20);
            // Arc from bD5 with sweep swAng1.
            CellTextStyle pth21 = new CellTextStyle();
            pth21.FontSize = "rh";
            pth21.FontName = "rw";
            pth21.FontColor = "bD5";
            pth21.FontStyle = "swAng1";
            path.Items.Add(pth21);
            // Group six runs from E6 to F6 at depth yC6, then to D6 on the ellipse.
            DataSeries2 pth22 = new DataSeries2();
            pth22.Range = PathSegmentType.PathLine;
            LinkTarget gv17 = new LinkTarget();
            gv17.Address = "xE6";
            gv17.DisplayText = "yC6";
            pth22.Values.Add(gv17);
            path.Items.Add(pth22);
            DataSeries2 pth23 = new DataSeries2();
            pth23.Range = PathSegmentType.PathLine;
            LinkTarget gv18 = new LinkTarget();
            gv18.Address = "xF6";
            gv18.DisplayText = "yC6";
            pth23.Values.Add(gv18);
            path.Items.Add(pth23);
            DataSeries2 pth24 = new DataSeries2();
            pth24.Range = PathSegmentType.PathLine;
            LinkTarget gv19 = new LinkTarget();
            gv19.Address = "xD6";
            gv19.DisplayText = "yD6";
            pth24.Values.Add(gv19);
            path.Items.Add(pth24);
            // The final arc starts at bD6 with sweep swAng1 = bA1 - bD6, so it ends at angle bA1,
            // where the path started.
            CellTextStyle pth25 = new CellTextStyle();
            pth25.FontSize = "rh";
            pth25.FontName = "rw";
            pth25.FontColor = "bD6";
            pth25.FontStyle = "swAng1";
            path.Items.Add(pth25);
            // An OptionalExtension with no properties set is appended as the last item, after the
            // final arc.
            OptionalExtension pth26 = new OptionalExtension();
            path.Items.Add(pth26);
            // Returns the model with its one path; the caller receives the only reference to it.
            body.Entries.Add(path);
            return body;
        }
    }
}
