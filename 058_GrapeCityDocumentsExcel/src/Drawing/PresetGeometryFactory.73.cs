using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model on each call. Worked numbers below assume the default adjust values
        /// and a 100000 by 100000 shape, so hc = vc = hd2 = 50000, rounded to whole units.
        /// </summary>
        private Drawing.OOModels.ChartModel CreateGeometry6()
        {
            Drawing.OOModels.ChartModel geometry = new Drawing.OOModels.ChartModel();
            // Adjust values with their defaults, each written as "val n". They are not clamped
            // here; the guides a1, crAng and a3 below clamp them.
            geometry.Items = new Drawing.OOModels.NameValueList();
            geometry.Items.Items = new List<Drawing.OOModels.NameValuePair>();
            Drawing.OOModels.NameValuePair adj1Value = new Drawing.OOModels.NameValuePair();
            adj1Value.Name = "adj1";
            adj1Value.Value = "val 23520";
            geometry.Items.Items.Add(adj1Value);
            Drawing.OOModels.NameValuePair adj2Value = new Drawing.OOModels.NameValuePair();
            adj2Value.Name = "adj2";
            // The default for adj2 sits exactly on the upper bound of the crAng clamp below, so
            // the stroke starts at its steepest allowed lean to the right.
            adj2Value.Value = "val 6600000";
            geometry.Items.Items.Add(adj2Value);
            Drawing.OOModels.NameValuePair adj3Value = new Drawing.OOModels.NameValuePair();
            adj3Value.Name = "adj3";
            adj3Value.Value = "val 11760";
            geometry.Items.Items.Add(adj3Value);
            // Guide formulas. Each one names only adjust values, built-in names (w, h, hc, vc,
            // hd2, t, cd4) or guides added earlier in this list, so keep this order when inserting
            // or moving entries.
            geometry.SecondaryItems = new Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<Drawing.OOModels.NameValuePair>();
            Drawing.OOModels.NameValuePair guideA1 = new Drawing.OOModels.NameValuePair();
            guideA1.Name = "a1";
            // "pin a b c" limits b to the range a..c: a1 keeps adj1 within 0..50000, and the
            // default 23520 passes unchanged.
            guideA1.Value = "pin 0 adj1 50000";
            geometry.SecondaryItems.Items.Add(guideA1);
            Drawing.OOModels.NameValuePair guideCrAng = new Drawing.OOModels.NameValuePair();
            guideCrAng.Name = "crAng";
            // crAng keeps adj2 within 4200000..6600000, the same bounds the adj2 handle uses
            // further down.
            guideCrAng.Value = "pin 4200000 adj2 6600000";
            geometry.SecondaryItems.Items.Add(guideCrAng);
            Drawing.OOModels.NameValuePair guideTwoA1 = new Drawing.OOModels.NameValuePair();
            guideTwoA1.Name = "2a1";
            // 2a1 = 2·23520 = 47040, so maxAdj3 = 100000 − 47040 = 52960. This keeps 2·a1 + a3 at
            // or below 100000, so both bars and the gap between them fit within h.
            guideTwoA1.Value = "*/ a1 2 1";
            geometry.SecondaryItems.Items.Add(guideTwoA1);
            Drawing.OOModels.NameValuePair guideMaxAdj3 = new Drawing.OOModels.NameValuePair();
            guideMaxAdj3.Name = "maxAdj3";
            guideMaxAdj3.Value = "+- 100000 0 2a1";
            geometry.SecondaryItems.Items.Add(guideMaxAdj3);
            Drawing.OOModels.NameValuePair guideA3 = new Drawing.OOModels.NameValuePair();
            guideA3.Name = "a3";
            // a3 = pin(0, 11760, 52960) = 11760. If adj1 reached 50000, maxAdj3 would be 0 and the
            // gap would close completely.
            guideA3.Value = "pin 0 adj3 maxAdj3";
            geometry.SecondaryItems.Items.Add(guideA3);
            Drawing.OOModels.NameValuePair guideDy1 = new Drawing.OOModels.NameValuePair();
            guideDy1.Name = "dy1";
            // dy1 = h·a1/100000 = 23520 is the thickness of each bar.
            guideDy1.Value = "*/ h a1 100000";
            geometry.SecondaryItems.Items.Add(guideDy1);
            Drawing.OOModels.NameValuePair guideDy2 = new Drawing.OOModels.NameValuePair();
            guideDy2.Name = "dy2";
            // dy2 = h·a3/200000 = 5880 is half the gap, so the gap is centred on vc.
            guideDy2.Value = "*/ h a3 200000";
            geometry.SecondaryItems.Items.Add(guideDy2);
            Drawing.OOModels.NameValuePair guideDx1 = new Drawing.OOModels.NameValuePair();
            guideDx1.Name = "dx1";
            // dx1 = w·73490/200000 = 36745 is half the bar length, so the bars run from x1 = 13255
            // to x8 = 86745, symmetric about hc.
            guideDx1.Value = "*/ w 73490 200000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            Drawing.OOModels.NameValuePair guideX1 = new Drawing.OOModels.NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "+- hc 0 dx1";
            geometry.SecondaryItems.Items.Add(guideX1);
            Drawing.OOModels.NameValuePair guideX8 = new Drawing.OOModels.NameValuePair();
            guideX8.Name = "x8";
            guideX8.Value = "+- hc dx1 0";
            geometry.SecondaryItems.Items.Add(guideX8);
            Drawing.OOModels.NameValuePair guideY2 = new Drawing.OOModels.NameValuePair();
            guideY2.Name = "y2";
            // Inner bar edges: y2 = 50000 − 5880 = 44120 and y3 = 55880.
            guideY2.Value = "+- vc 0 dy2";
            geometry.SecondaryItems.Items.Add(guideY2);
            Drawing.OOModels.NameValuePair guideY3 = new Drawing.OOModels.NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+- vc dy2 0";
            geometry.SecondaryItems.Items.Add(guideY3);
            Drawing.OOModels.NameValuePair guideY1 = new Drawing.OOModels.NameValuePair();
            guideY1.Name = "y1";
            // Outer bar edges: y1 = 44120 − 23520 = 20600 and y4 = 55880 + 23520 = 79400.
            guideY1.Value = "+- y2 0 dy1";
            geometry.SecondaryItems.Items.Add(guideY1);
            Drawing.OOModels.NameValuePair guideY4 = new Drawing.OOModels.NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- y3 dy1 0";
            geometry.SecondaryItems.Items.Add(guideY4);
            Drawing.OOModels.NameValuePair guideCadj2 = new Drawing.OOModels.NameValuePair();
            guideCadj2.Name = "cadj2";
            // cd4 is a quarter turn (5400000), so cadj2 lies within −1200000..1200000, with a
            // default of 1200000. Its sign later picks which way the stroke's ends are cut.
            guideCadj2.Value = "+- crAng 0 cd4";
            geometry.SecondaryItems.Items.Add(guideCadj2);
            Drawing.OOModels.NameValuePair guideXadj2 = new Drawing.OOModels.NameValuePair();
            guideXadj2.Name = "xadj2";
            // "tan x y" gives x·tan(y): xadj2 ≈ 50000·tan(cadj2) ≈ 18199, the sideways run of the
            // stroke's centre line over half the height. It is negative when cadj2 < 0.
            guideXadj2.Value = "tan hd2 cadj2";
            geometry.SecondaryItems.Items.Add(guideXadj2);
            Drawing.OOModels.NameValuePair guideLen = new Drawing.OOModels.NameValuePair();
            guideLen.Name = "len";
            // "mod a b c" gives sqrt(a²+b²+c²): len ≈ sqrt(18199² + 50000²) ≈ 53209. It is never
            // below hd2, so it is nonzero whenever h is, and the divisions by len below depend on
            // that.
            guideLen.Value = "mod xadj2 hd2 0";
            geometry.SecondaryItems.Items.Add(guideLen);
            Drawing.OOModels.NameValuePair guideBhw = new Drawing.OOModels.NameValuePair();
            guideBhw.Name = "bhw";
            // bhw = len·dy1/hd2 ≈ 25030 is the stroke's horizontal width, chosen so its thickness
            // measured across the slant equals the bar thickness dy1.
            guideBhw.Value = "*/ len dy1 hd2";
            geometry.SecondaryItems.Items.Add(guideBhw);
            Drawing.OOModels.NameValuePair guideBhw2 = new Drawing.OOModels.NameValuePair();
            guideBhw2.Name = "bhw2";
            guideBhw2.Value = "*/ bhw 1 2";
            geometry.SecondaryItems.Items.Add(guideBhw2);
            Drawing.OOModels.NameValuePair guideX7 = new Drawing.OOModels.NameValuePair();
            guideX7.Name = "x7";
            // x7 = hc + xadj2 − bhw2 ≈ 50000 + 18199 − 12515 = 55684, the stroke's left edge at
            // the top. It places the stroke's centre line through (hc, vc).
            guideX7.Value = "+- hc xadj2 bhw2";
            geometry.SecondaryItems.Items.Add(guideX7);
            Drawing.OOModels.NameValuePair guideDx67 = new Drawing.OOModels.NameValuePair();
            guideDx67.Name = "dx67";
            // Each dxN7 = xadj2·row/hd2 walks down the stroke's left edge from x7. Here dx67 ≈
            // 7498 gives x6 ≈ 48186 at row y1.
            guideDx67.Value = "*/ xadj2 y1 hd2";
            geometry.SecondaryItems.Items.Add(guideDx67);
            Drawing.OOModels.NameValuePair guideX6 = new Drawing.OOModels.NameValuePair();
            guideX6.Name = "x6";
            guideX6.Value = "+- x7 0 dx67";
            geometry.SecondaryItems.Items.Add(guideX6);
            Drawing.OOModels.NameValuePair guideDx57 = new Drawing.OOModels.NameValuePair();
            guideDx57.Name = "dx57";
            // The same step at y2, y3 and y4 gives x5 ≈ 39625, x4 ≈ 35345 and x3 ≈ 26784.
            guideDx57.Value = "*/ xadj2 y2 hd2";
            geometry.SecondaryItems.Items.Add(guideDx57);
            Drawing.OOModels.NameValuePair guideX5 = new Drawing.OOModels.NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "+- x7 0 dx57";
            geometry.SecondaryItems.Items.Add(guideX5);
            Drawing.OOModels.NameValuePair guideDx47 = new Drawing.OOModels.NameValuePair();
            guideDx47.Name = "dx47";
            guideDx47.Value = "*/ xadj2 y3 hd2";
            geometry.SecondaryItems.Items.Add(guideDx47);
            Drawing.OOModels.NameValuePair guideX4 = new Drawing.OOModels.NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- x7 0 dx47";
            geometry.SecondaryItems.Items.Add(guideX4);
            Drawing.OOModels.NameValuePair guideDx37 = new Drawing.OOModels.NameValuePair();
            guideDx37.Name = "dx37";
            guideDx37.Value = "*/ xadj2 y4 hd2";
            geometry.SecondaryItems.Items.Add(guideDx37);
            Drawing.OOModels.NameValuePair guideX3 = new Drawing.OOModels.NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "+- x7 0 dx37";
            geometry.SecondaryItems.Items.Add(guideX3);
            Drawing.OOModels.NameValuePair guideDx27 = new Drawing.OOModels.NameValuePair();
            guideDx27.Name = "dx27";
            // dx27 = 2·xadj2 equals xadj2·h/hd2, so x2 ≈ 19286 is the left edge at the bottom row.
            guideDx27.Value = "*/ xadj2 2 1";
            geometry.SecondaryItems.Items.Add(guideDx27);
            Drawing.OOModels.NameValuePair guideX2 = new Drawing.OOModels.NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- x7 0 dx27";
            geometry.SecondaryItems.Items.Add(guideX2);
            Drawing.OOModels.NameValuePair guideRx7 = new Drawing.OOModels.NameValuePair();
            guideRx7.Name = "rx7";
            // rxN = xN + bhw is the stroke's right edge at the same rows; for example, rx6 ≈ 48186
            // + 25030 = 73216.
            guideRx7.Value = "+- x7 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx7);
            Drawing.OOModels.NameValuePair guideRx6 = new Drawing.OOModels.NameValuePair();
            guideRx6.Name = "rx6";
            guideRx6.Value = "+- x6 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx6);
            Drawing.OOModels.NameValuePair guideRx5 = new Drawing.OOModels.NameValuePair();
            guideRx5.Name = "rx5";
            guideRx5.Value = "+- x5 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx5);
            Drawing.OOModels.NameValuePair guideRx4 = new Drawing.OOModels.NameValuePair();
            guideRx4.Name = "rx4";
            guideRx4.Value = "+- x4 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx4);
            Drawing.OOModels.NameValuePair guideRx3 = new Drawing.OOModels.NameValuePair();
            guideRx3.Name = "rx3";
            guideRx3.Value = "+- x3 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx3);
            Drawing.OOModels.NameValuePair guideRx2 = new Drawing.OOModels.NameValuePair();
            guideRx2.Name = "rx2";
            guideRx2.Value = "+- x2 bhw 0";
            geometry.SecondaryItems.Items.Add(guideRx2);
            Drawing.OOModels.NameValuePair guideDx7 = new Drawing.OOModels.NameValuePair();
            guideDx7.Name = "dx7";
            // dx7 ≈ 22101 and dy3 ≈ 8045 (below) are the components of a length dy1 taken across
            // the slant. They cut the stroke's top end square to its direction.
            guideDx7.Value = "*/ dy1 hd2 len";
            geometry.SecondaryItems.Items.Add(guideDx7);
            Drawing.OOModels.NameValuePair guideRxt = new Drawing.OOModels.NameValuePair();
            guideRxt.Name = "rxt";
            guideRxt.Value = "+- x7 dx7 0";
            geometry.SecondaryItems.Items.Add(guideRxt);
            Drawing.OOModels.NameValuePair guideLxt = new Drawing.OOModels.NameValuePair();
            guideLxt.Name = "lxt";
            guideLxt.Value = "+- rx7 0 dx7";
            geometry.SecondaryItems.Items.Add(guideLxt);
            Drawing.OOModels.NameValuePair guideRx = new Drawing.OOModels.NameValuePair();
            guideRx.Name = "rx";
            // "?: c a b" gives a when c > 0, otherwise b. With the default positive cadj2, the top
            // end runs from (lx, ly) = (x7, t) to (rx, ry) ≈ (77785, 8045).
            guideRx.Value = "?: cadj2 rxt rx7";
            geometry.SecondaryItems.Items.Add(guideRx);
            Drawing.OOModels.NameValuePair guideLx = new Drawing.OOModels.NameValuePair();
            guideLx.Name = "lx";
            // When cadj2 ≤ 0 the top end runs from (lxt, dy4) to (rx7, t). At exactly 0, xadj2 =
            // 0, len = hd2 and dx7 = bhw = dy1, so lxt = x7 and dy4 = 0, which gives a flat top.
            guideLx.Value = "?: cadj2 x7 lxt";
            geometry.SecondaryItems.Items.Add(guideLx);
            Drawing.OOModels.NameValuePair guideDy3 = new Drawing.OOModels.NameValuePair();
            guideDy3.Name = "dy3";
            guideDy3.Value = "*/ dy1 xadj2 len";
            geometry.SecondaryItems.Items.Add(guideDy3);
            Drawing.OOModels.NameValuePair guideDy4 = new Drawing.OOModels.NameValuePair();
            guideDy4.Name = "dy4";
            // dy4 negates dy3. When cadj2 < 0, xadj2 and dy3 are negative, so dy4 is a positive
            // offset down from the top.
            guideDy4.Value = "+- 0 0 dy3";
            geometry.SecondaryItems.Items.Add(guideDy4);
            Drawing.OOModels.NameValuePair guideRy = new Drawing.OOModels.NameValuePair();
            guideRy.Name = "ry";
            guideRy.Value = "?: cadj2 dy3 t";
            geometry.SecondaryItems.Items.Add(guideRy);
            Drawing.OOModels.NameValuePair guideLy = new Drawing.OOModels.NameValuePair();
            guideLy.Name = "ly";
            guideLy.Value = "?: cadj2 t dy4";
            geometry.SecondaryItems.Items.Add(guideLy);
            Drawing.OOModels.NameValuePair guideDlx = new Drawing.OOModels.NameValuePair();
            guideDlx.Name = "dlx";
            // The bottom end mirrors the top through the centre, as w − x and h − y. At the
            // defaults, drx ≈ 44316, dry = 100000, dlx ≈ 22215 and dly ≈ 91955.
            guideDlx.Value = "+- w 0 rx";
            geometry.SecondaryItems.Items.Add(guideDlx);
            Drawing.OOModels.NameValuePair guideDrx = new Drawing.OOModels.NameValuePair();
            guideDrx.Name = "drx";
            guideDrx.Value = "+- w 0 lx";
            geometry.SecondaryItems.Items.Add(guideDrx);
            Drawing.OOModels.NameValuePair guideDly = new Drawing.OOModels.NameValuePair();
            guideDly.Name = "dly";
            guideDly.Value = "+- h 0 ry";
            geometry.SecondaryItems.Items.Add(guideDly);
            Drawing.OOModels.NameValuePair guideDry = new Drawing.OOModels.NameValuePair();
            guideDry.Name = "dry";
            guideDry.Value = "+- h 0 ly";
            geometry.SecondaryItems.Items.Add(guideDry);
            Drawing.OOModels.NameValuePair guideXC1 = new Drawing.OOModels.NameValuePair();
            guideXC1.Name = "xC1";
            // "+/ a b c" gives (a+b)/c. xC1, yC1 ≈ (66735, 4023) is the middle of the top end, and
            // xC2, yC4 is the middle of the bottom end.
            guideXC1.Value = "+/ rx lx 2";
            geometry.SecondaryItems.Items.Add(guideXC1);
            Drawing.OOModels.NameValuePair guideXC2 = new Drawing.OOModels.NameValuePair();
            guideXC2.Name = "xC2";
            guideXC2.Value = "+/ drx dlx 2";
            geometry.SecondaryItems.Items.Add(guideXC2);
            Drawing.OOModels.NameValuePair guideYC1 = new Drawing.OOModels.NameValuePair();
            guideYC1.Name = "yC1";
            guideYC1.Value = "+/ ry ly 2";
            geometry.SecondaryItems.Items.Add(guideYC1);
            Drawing.OOModels.NameValuePair guideYC2 = new Drawing.OOModels.NameValuePair();
            guideYC2.Name = "yC2";
            // yC2 = 32360 and yC3 = 67640 are the vertical middles of the upper and lower bars.
            guideYC2.Value = "+/ y1 y2 2";
            geometry.SecondaryItems.Items.Add(guideYC2);
            Drawing.OOModels.NameValuePair guideYC3 = new Drawing.OOModels.NameValuePair();
            guideYC3.Name = "yC3";
            guideYC3.Value = "+/ y3 y4 2";
            geometry.SecondaryItems.Items.Add(guideYC3);
            Drawing.OOModels.NameValuePair guideYC4 = new Drawing.OOModels.NameValuePair();
            guideYC4.Name = "yC4";
            guideYC4.Value = "+/ dry dly 2";
            geometry.SecondaryItems.Items.Add(guideYC4);
            // Handles name an adjust value, a minimum, a maximum and a position. adj1 and adj3 go
            // in TextStyles and adj2 in ParagraphStyles. Their ranges repeat the pin bounds above,
            // so a change to a pin needs the same change here.
            geometry.PlotDetails = new Drawing.OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<Drawing.OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<Drawing.OOModels.ParagraphStyle>();
            Drawing.OOModels.TextStyle adj1Handle = new Drawing.OOModels.TextStyle();
            // The adj1 handle ranges over 0..50000 and sits at (l, y1), on the top edge of the
            // upper bar at the shape's left side.
            adj1Handle.FontStyle = "adj1";
            adj1Handle.Alignment = "0";
            adj1Handle.Spacing = "50000";
            adj1Handle.Link = new Drawing.OOModels.LinkTarget();
            adj1Handle.Link.Address = "l";
            adj1Handle.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(adj1Handle);
            Drawing.OOModels.ParagraphStyle adj2Handle = new Drawing.OOModels.ParagraphStyle();
            // The adj2 handle uses the crAng bounds and sits at (lx, t), the stroke's upper-left
            // corner when cadj2 > 0.
            adj2Handle.FontStyle = "adj2";
            adj2Handle.Alignment = "4200000";
            adj2Handle.Spacing = "6600000";
            adj2Handle.Link = new Drawing.OOModels.LinkTarget();
            adj2Handle.Link.Address = "lx";
            adj2Handle.Link.DisplayText = "t";
            geometry.PlotDetails.ParagraphStyles.Add(adj2Handle);
            Drawing.OOModels.TextStyle adj3Handle = new Drawing.OOModels.TextStyle();
            adj3Handle.FontStyle = "adj3";
            adj3Handle.Alignment = "0";
            // The maximum is the guide name maxAdj3 rather than a literal, so the adj3 range
            // shrinks as adj1 grows.
            adj3Handle.Spacing = "maxAdj3";
            adj3Handle.Link = new Drawing.OOModels.LinkTarget();
            adj3Handle.Link.Address = "r";
            adj3Handle.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(adj3Handle);
            // Connection points: Name holds an angle (0, cd4, cd2, 3cd4) and Link holds a point
            // built from guides.
            geometry.LegendDetails = new Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<Drawing.OOModels.LinkedStyle>();
            // Angle 0 goes at the right ends of both bars, at mid-thickness (x8, yC2) and (x8,
            // yC3).
            Drawing.OOModels.LinkedStyle site1 = new Drawing.OOModels.LinkedStyle();
            site1.Name = "0";
            site1.Link = new Drawing.OOModels.LinkTarget();
            site1.Link.Address = "x8";
            site1.Link.DisplayText = "yC2";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            Drawing.OOModels.LinkedStyle site2 = new Drawing.OOModels.LinkedStyle();
            site2.Name = "0";
            site2.Link = new Drawing.OOModels.LinkTarget();
            site2.Link.Address = "x8";
            site2.Link.DisplayText = "yC3";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            // cd4 goes at the middle of the stroke's bottom end.
            Drawing.OOModels.LinkedStyle site3 = new Drawing.OOModels.LinkedStyle();
            site3.Name = "cd4";
            site3.Link = new Drawing.OOModels.LinkTarget();
            site3.Link.Address = "xC2";
            site3.Link.DisplayText = "yC4";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            // cd2 goes at the left ends of both bars, at mid-thickness.
            Drawing.OOModels.LinkedStyle site4 = new Drawing.OOModels.LinkedStyle();
            site4.Name = "cd2";
            site4.Link = new Drawing.OOModels.LinkTarget();
            site4.Link.Address = "x1";
            site4.Link.DisplayText = "yC2";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            Drawing.OOModels.LinkedStyle site5 = new Drawing.OOModels.LinkedStyle();
            site5.Name = "cd2";
            site5.Link = new Drawing.OOModels.LinkTarget();
            site5.Link.Address = "x1";
            site5.Link.DisplayText = "yC3";
            geometry.LegendDetails.LinkedStyles.Add(site5);
            // 3cd4 goes at the middle of the stroke's top end.
            Drawing.OOModels.LinkedStyle site6 = new Drawing.OOModels.LinkedStyle();
            site6.Name = "3cd4";
            site6.Link = new Drawing.OOModels.LinkTarget();
            site6.Link.Address = "xC1";
            site6.Link.DisplayText = "yC1";
            geometry.LegendDetails.LinkedStyles.Add(site6);
            // Four guide names, x1, y1, x8 and y4, which together are the outer box of the two
            // bars.
            geometry.TitleText = new Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "x1";
            geometry.TitleText.Size = "y1";
            geometry.TitleText.Color = "x8";
            geometry.TitleText.Style = "y4";
            // The outline: one entry holding twenty point segments followed by one item without a
            // point.
            geometry.Entries = new List<Drawing.OOModels.SeriesEntry>();
            Drawing.OOModels.SeriesEntry path = new Drawing.OOModels.SeriesEntry();
            path.Items = new List<Drawing.OOModels.CloneableBase>();
            // Starts at the upper bar's top-left corner (x1, y1) ≈ (13255, 20600).
            Drawing.OOModels.DataSeries2 segment1 = new Drawing.OOModels.DataSeries2();
            segment1.Range = Drawing.OOModels.PathSegmentType.PathMove;
            Drawing.OOModels.LinkTarget point1 = new Drawing.OOModels.LinkTarget();
            point1.Address = "x1";
            point1.DisplayText = "y1";
            segment1.Values.Add(point1);
            path.Items.Add(segment1);
            // Runs along the bar's top to the stroke's left edge at (x6, y1), then up that edge to
            // the top end.
            Drawing.OOModels.DataSeries2 segment2 = new Drawing.OOModels.DataSeries2();
            segment2.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point2 = new Drawing.OOModels.LinkTarget();
            point2.Address = "x6";
            point2.DisplayText = "y1";
            segment2.Values.Add(point2);
            path.Items.Add(segment2);
            Drawing.OOModels.DataSeries2 segment3 = new Drawing.OOModels.DataSeries2();
            segment3.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point3 = new Drawing.OOModels.LinkTarget();
            point3.Address = "lx";
            point3.DisplayText = "ly";
            segment3.Values.Add(point3);
            path.Items.Add(segment3);
            // Crosses the top end, then comes down the stroke's right edge to the bar's top at
            // (rx6, y1).
            Drawing.OOModels.DataSeries2 segment4 = new Drawing.OOModels.DataSeries2();
            segment4.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point4 = new Drawing.OOModels.LinkTarget();
            point4.Address = "rx";
            point4.DisplayText = "ry";
            segment4.Values.Add(point4);
            path.Items.Add(segment4);
            Drawing.OOModels.DataSeries2 segment5 = new Drawing.OOModels.DataSeries2();
            segment5.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point5 = new Drawing.OOModels.LinkTarget();
            point5.Address = "rx6";
            point5.DisplayText = "y1";
            segment5.Values.Add(point5);
            path.Items.Add(segment5);
            // Runs to the upper bar's right end and down to its bottom at (x8, y2).
            Drawing.OOModels.DataSeries2 segment6 = new Drawing.OOModels.DataSeries2();
            segment6.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point6 = new Drawing.OOModels.LinkTarget();
            point6.Address = "x8";
            point6.DisplayText = "y1";
            segment6.Values.Add(point6);
            path.Items.Add(segment6);
            Drawing.OOModels.DataSeries2 segment7 = new Drawing.OOModels.DataSeries2();
            segment7.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point7 = new Drawing.OOModels.LinkTarget();
            point7.Address = "x8";
            point7.DisplayText = "y2";
            segment7.Values.Add(point7);
            path.Items.Add(segment7);
            // Comes back to the stroke's right edge, then follows it down through the gap to (rx4,
            // y3).
            Drawing.OOModels.DataSeries2 segment8 = new Drawing.OOModels.DataSeries2();
            segment8.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point8 = new Drawing.OOModels.LinkTarget();
            point8.Address = "rx5";
            point8.DisplayText = "y2";
            segment8.Values.Add(point8);
            path.Items.Add(segment8);
            Drawing.OOModels.DataSeries2 segment9 = new Drawing.OOModels.DataSeries2();
            segment9.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point9 = new Drawing.OOModels.LinkTarget();
            point9.Address = "rx4";
            point9.DisplayText = "y3";
            segment9.Values.Add(point9);
            path.Items.Add(segment9);
            // Goes around the lower bar's right part: out to x8, down to y4, then back to the
            // stroke at (rx3, y4).
            Drawing.OOModels.DataSeries2 segment10 = new Drawing.OOModels.DataSeries2();
            segment10.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point10 = new Drawing.OOModels.LinkTarget();
            point10.Address = "x8";
            point10.DisplayText = "y3";
            segment10.Values.Add(point10);
            path.Items.Add(segment10);
            Drawing.OOModels.DataSeries2 segment11 = new Drawing.OOModels.DataSeries2();
            segment11.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point11 = new Drawing.OOModels.LinkTarget();
            point11.Address = "x8";
            point11.DisplayText = "y4";
            segment11.Values.Add(point11);
            path.Items.Add(segment11);
            Drawing.OOModels.DataSeries2 segment12 = new Drawing.OOModels.DataSeries2();
            segment12.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point12 = new Drawing.OOModels.LinkTarget();
            point12.Address = "rx3";
            point12.DisplayText = "y4";
            segment12.Values.Add(point12);
            path.Items.Add(segment12);
            // Follows the stroke's right edge down to the bottom end, crosses it, and climbs the
            // left edge to (x3, y4).
            Drawing.OOModels.DataSeries2 segment13 = new Drawing.OOModels.DataSeries2();
            segment13.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point13 = new Drawing.OOModels.LinkTarget();
            point13.Address = "drx";
            point13.DisplayText = "dry";
            segment13.Values.Add(point13);
            path.Items.Add(segment13);
            Drawing.OOModels.DataSeries2 segment14 = new Drawing.OOModels.DataSeries2();
            segment14.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point14 = new Drawing.OOModels.LinkTarget();
            point14.Address = "dlx";
            point14.DisplayText = "dly";
            segment14.Values.Add(point14);
            path.Items.Add(segment14);
            Drawing.OOModels.DataSeries2 segment15 = new Drawing.OOModels.DataSeries2();
            segment15.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point15 = new Drawing.OOModels.LinkTarget();
            point15.Address = "x3";
            point15.DisplayText = "y4";
            segment15.Values.Add(point15);
            path.Items.Add(segment15);
            // Goes around the lower bar's left part: (x1, y4), then (x1, y3), then back to the
            // stroke at (x4, y3).
            Drawing.OOModels.DataSeries2 segment16 = new Drawing.OOModels.DataSeries2();
            segment16.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point16 = new Drawing.OOModels.LinkTarget();
            point16.Address = "x1";
            point16.DisplayText = "y4";
            segment16.Values.Add(point16);
            path.Items.Add(segment16);
            Drawing.OOModels.DataSeries2 segment17 = new Drawing.OOModels.DataSeries2();
            segment17.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point17 = new Drawing.OOModels.LinkTarget();
            point17.Address = "x1";
            point17.DisplayText = "y3";
            segment17.Values.Add(point17);
            path.Items.Add(segment17);
            Drawing.OOModels.DataSeries2 segment18 = new Drawing.OOModels.DataSeries2();
            segment18.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point18 = new Drawing.OOModels.LinkTarget();
            point18.Address = "x4";
            point18.DisplayText = "y3";
            segment18.Values.Add(point18);
            path.Items.Add(segment18);
            // Climbs the stroke's left edge across the gap to (x5, y2), then runs to the upper
            // bar's left end (x1, y2).
            Drawing.OOModels.DataSeries2 segment19 = new Drawing.OOModels.DataSeries2();
            segment19.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point19 = new Drawing.OOModels.LinkTarget();
            point19.Address = "x5";
            point19.DisplayText = "y2";
            segment19.Values.Add(point19);
            path.Items.Add(segment19);
            Drawing.OOModels.DataSeries2 segment20 = new Drawing.OOModels.DataSeries2();
            segment20.Range = Drawing.OOModels.PathSegmentType.PathLine;
            Drawing.OOModels.LinkTarget point20 = new Drawing.OOModels.LinkTarget();
            point20.Address = "x1";
            point20.DisplayText = "y2";
            segment20.Values.Add(point20);
            path.Items.Add(segment20);
            // This item carries no point. The last vertex (x1, y2) lies straight below the start
            // (x1, y1), so the remaining side runs along x1.
            Drawing.OOModels.OptionalExtension closePath = new Drawing.OOModels.OptionalExtension();
            path.Items.Add(closePath);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
