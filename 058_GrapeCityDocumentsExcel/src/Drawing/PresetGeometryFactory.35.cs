/*
 * Builds, from scratch, one preset shape definition as a ChartModel whose string fields hold
 * DrawingML-style shape formulas. Items holds three adjust values with defaults. SecondaryItems
 * holds an ordered list of guide formulas that turn those values and the built-in box names (w, h,
 * ss, l, t, r, b, hd2) into coordinates and angles. PlotDetails and LegendDetails hold handle and
 * connection entries that refer to those guides. TitleText names a rectangle, and Entries holds
 * three drawing paths whose points and arcs are written only as guide names or literals, so every
 * geometric value is resolved later from these strings.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new, fully populated ChartModel on each call and reads no state, so callers
        /// may change the result freely; no numbers are computed here, only formula strings are
        /// stored.
        /// </summary>
        private ChartModel CreateGeometry4()
        {
            // Each list is created before anything is added, because the Items, SecondaryItems,
            // PlotDetails, LegendDetails and Entries collections are assigned here rather than
            // assumed to exist.
            var presetGeom = new ChartModel();
            presetGeom.Items = new NameValueList();
            presetGeom.Items.Items = new List<NameValuePair>();
            // Adjust defaults are scaled so that 100000 stands for ss; th = ss*a1/100000 below
            // means the default 25000 gives a thickness of a quarter of ss, and adj2's 50000 gives
            // half of ss.
            var gd1 = new NameValuePair();
            gd1.Name = "adj1";
            gd1.Value = "val 25000";
            presetGeom.Items.Items.Add(gd1);
            var gd2 = new NameValuePair();
            gd2.Name = "adj2";
            gd2.Value = "val 50000";
            presetGeom.Items.Items.Add(gd2);
            var gd3 = new NameValuePair();
            gd3.Name = "adj3";
            gd3.Value = "val 25000";
            presetGeom.Items.Items.Add(gd3);
            presetGeom.SecondaryItems = new NameValueList();
            presetGeom.SecondaryItems.Items = new List<NameValuePair>();
            // With w=200 and h=100, ss=100 and maxAdj2 = 50000*100/100 = 50000; a wider box lowers
            // maxAdj2 relative to ss, a taller one raises it.
            var gd4 = new NameValuePair();
            gd4.Name = "maxAdj2";
            gd4.Value = "*/ 50000 h ss";
            presetGeom.SecondaryItems.Items.Add(gd4);
            var gd5 = new NameValuePair();
            gd5.Name = "a2";
            gd5.Value = "pin 0 adj2 maxAdj2";
            presetGeom.SecondaryItems.Items.Add(gd5);
            // adj1 is clamped to 0..a2, so the thickness th can never exceed the width aw; with
            // the defaults a1 = 25000 and a2 = 50000, giving th = 25 and aw = 50 when ss = 100.
            var gd6 = new NameValuePair();
            gd6.Name = "a1";
            gd6.Value = "pin 0 adj1 a2";
            presetGeom.SecondaryItems.Items.Add(gd6);
            var gd7 = new NameValuePair();
            gd7.Name = "th";
            gd7.Value = "*/ ss a1 100000";
            presetGeom.SecondaryItems.Items.Add(gd7);
            var gd8 = new NameValuePair();
            gd8.Name = "aw";
            gd8.Value = "*/ ss a2 100000";
            presetGeom.SecondaryItems.Items.Add(gd8);
            // q1 is a quarter of th+aw, and hR is half the height minus that; with th=25, aw=50,
            // h=100 this gives q1 = 18.75 and hR = 31.25, the vertical radius used by every arc
            // below.
            var gd9 = new NameValuePair();
            gd9.Name = "q1";
            gd9.Value = "+/ th aw 4";
            presetGeom.SecondaryItems.Items.Add(gd9);
            var gd10 = new NameValuePair();
            gd10.Name = "hR";
            gd10.Value = "+- hd2 0 q1";
            presetGeom.SecondaryItems.Items.Add(gd10);
            // q7 through q11 compute sqrt((2*hR)^2 - th^2); with hR=31.25 and th=25 that is
            // sqrt(3906.25 - 625) ≈ 57.28.
            var gd11 = new NameValuePair();
            gd11.Name = "q7";
            gd11.Value = "*/ hR 2 1";
            presetGeom.SecondaryItems.Items.Add(gd11);
            var gd12 = new NameValuePair();
            gd12.Name = "q8";
            gd12.Value = "*/ q7 q7 1";
            presetGeom.SecondaryItems.Items.Add(gd12);
            var gd13 = new NameValuePair();
            gd13.Name = "q9";
            gd13.Value = "*/ th th 1";
            presetGeom.SecondaryItems.Items.Add(gd13);
            var gd14 = new NameValuePair();
            gd14.Name = "q10";
            gd14.Value = "+- q8 0 q9";
            presetGeom.SecondaryItems.Items.Add(gd14);
            var gd15 = new NameValuePair();
            gd15.Name = "q11";
            gd15.Value = "sqrt q10";
            presetGeom.SecondaryItems.Items.Add(gd15);
            // idx scales that root by w/q7; continuing the example, 57.28*200/62.5 ≈ 183.3.
            var gd16 = new NameValuePair();
            gd16.Name = "idx";
            gd16.Value = "*/ q11 w q7";
            presetGeom.SecondaryItems.Items.Add(gd16);
            // maxAdj3 expresses idx in the 100000-per-ss scale, so adj3 is clamped to 0..maxAdj3;
            // in the example maxAdj3 ≈ 183300, so the default 25000 passes unchanged and ah = 25.
            var gd17 = new NameValuePair();
            gd17.Name = "maxAdj3";
            gd17.Value = "*/ 100000 idx ss";
            presetGeom.SecondaryItems.Items.Add(gd17);
            var gd18 = new NameValuePair();
            gd18.Name = "a3";
            gd18.Value = "pin 0 adj3 maxAdj3";
            presetGeom.SecondaryItems.Items.Add(gd18);
            var gd19 = new NameValuePair();
            gd19.Name = "ah";
            gd19.Value = "*/ ss a3 100000";
            presetGeom.SecondaryItems.Items.Add(gd19);
            // y3 sits one thickness below hR; in the example 31.25 + 25 = 56.25.
            var gd20 = new NameValuePair();
            gd20.Name = "y3";
            gd20.Value = "+- hR th 0";
            presetGeom.SecondaryItems.Items.Add(gd20);
            // q2 through q5 give sqrt(w^2 - ah^2), and dy scales it by hR/w; with w=200 and ah=25,
            // sqrt(39375) ≈ 198.43 and dy ≈ 31.0.
            var gd21 = new NameValuePair();
            gd21.Name = "q2";
            gd21.Value = "*/ w w 1";
            presetGeom.SecondaryItems.Items.Add(gd21);
            var gd22 = new NameValuePair();
            gd22.Name = "q3";
            gd22.Value = "*/ ah ah 1";
            presetGeom.SecondaryItems.Items.Add(gd22);
            var gd23 = new NameValuePair();
            gd23.Name = "q4";
            gd23.Value = "+- q2 0 q3";
            presetGeom.SecondaryItems.Items.Add(gd23);
            var gd24 = new NameValuePair();
            gd24.Name = "q5";
            gd24.Value = "sqrt q4";
            presetGeom.SecondaryItems.Items.Add(gd24);
            var gd25 = new NameValuePair();
            gd25.Name = "dy";
            gd25.Value = "*/ q5 hR w";
            presetGeom.SecondaryItems.Items.Add(gd25);
            // y5 and y7 shift hR and y3 down by the same dy, about 62.3 and 87.3 in the example,
            // so the band between them keeps thickness th.
            var gd26 = new NameValuePair();
            gd26.Name = "y5";
            gd26.Value = "+- hR dy 0";
            presetGeom.SecondaryItems.Items.Add(gd26);
            var gd27 = new NameValuePair();
            gd27.Name = "y7";
            gd27.Value = "+- y3 dy 0";
            presetGeom.SecondaryItems.Items.Add(gd27);
            // dh is half of aw - th, the amount the head extends beyond the band on each side;
            // with aw=50, th=25, dh=12.5, giving y4 ≈ 49.8 and y8 ≈ 99.8.
            var gd28 = new NameValuePair();
            gd28.Name = "q6";
            gd28.Value = "+- aw 0 th";
            presetGeom.SecondaryItems.Items.Add(gd28);
            var gd29 = new NameValuePair();
            gd29.Name = "dh";
            gd29.Value = "*/ q6 1 2";
            presetGeom.SecondaryItems.Items.Add(gd29);
            var gd30 = new NameValuePair();
            gd30.Name = "y4";
            gd30.Value = "+- y5 0 dh";
            presetGeom.SecondaryItems.Items.Add(gd30);
            var gd31 = new NameValuePair();
            gd31.Name = "y8";
            gd31.Value = "+- y7 dh 0";
            presetGeom.SecondaryItems.Items.Add(gd31);
            // y6 is the point half the width aw above the bottom edge, 100 - 25 = 75 in the
            // example; the first path starts there at the left edge.
            var gd32 = new NameValuePair();
            gd32.Name = "aw2";
            gd32.Value = "*/ aw 1 2";
            presetGeom.SecondaryItems.Items.Add(gd32);
            var gd33 = new NameValuePair();
            gd33.Name = "y6";
            gd33.Value = "+- b 0 aw2";
            presetGeom.SecondaryItems.Items.Add(gd33);
            // x1 is the head length measured from the left edge, so the head spans l..x1.
            var gd34 = new NameValuePair();
            gd34.Name = "x1";
            gd34.Value = "+- l ah 0";
            presetGeom.SecondaryItems.Items.Add(gd34);
            // swAng is the angle of the vector (ah, dy); mswAng is its negation.
            var gd35 = new NameValuePair();
            gd35.Name = "swAng";
            gd35.Value = "at2 ah dy";
            presetGeom.SecondaryItems.Items.Add(gd35);
            var gd36 = new NameValuePair();
            gd36.Name = "mswAng";
            gd36.Value = "+- 0 0 swAng";
            presetGeom.SecondaryItems.Items.Add(gd36);
            var gd37 = new NameValuePair();
            gd37.Name = "ix";
            gd37.Value = "+- l idx 0";
            presetGeom.SecondaryItems.Items.Add(gd37);
            // iy is the midpoint of hR and y3, halfway through the band; the last connection entry
            // uses it on the right edge.
            var gd38 = new NameValuePair();
            gd38.Name = "iy";
            gd38.Value = "+/ hR y3 2";
            presetGeom.SecondaryItems.Items.Add(gd38);
            // dang2 is the angle of (idx, th/2); swAng2 and swAng3 split the two arcs of the first
            // path around that angle, and stAng3 is its negation used as the second arc's start.
            var gd39 = new NameValuePair();
            gd39.Name = "q12";
            gd39.Value = "*/ th 1 2";
            presetGeom.SecondaryItems.Items.Add(gd39);
            var gd40 = new NameValuePair();
            gd40.Name = "dang2";
            gd40.Value = "at2 idx q12";
            presetGeom.SecondaryItems.Items.Add(gd40);
            var gd41 = new NameValuePair();
            gd41.Name = "swAng2";
            gd41.Value = "+- dang2 0 swAng";
            presetGeom.SecondaryItems.Items.Add(gd41);
            var gd42 = new NameValuePair();
            gd42.Name = "swAng3";
            gd42.Value = "+- swAng dang2 0";
            presetGeom.SecondaryItems.Items.Add(gd42);
            var gd43 = new NameValuePair();
            gd43.Name = "stAng3";
            gd43.Value = "+- 0 0 dang2";
            presetGeom.SecondaryItems.Items.Add(gd43);
            // Each entry below pairs an adjust value name with 0 and a guide that match the pin
            // bounds above (adj1 0..a2, adj2 0..maxAdj2, adj3 0..maxAdj3), plus a point written as
            // two guide names.
            presetGeom.PlotDetails = new StyleList();
            presetGeom.PlotDetails.TextStyles = new List<TextStyle>();
            presetGeom.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            var ahXY1 = new TextStyle();
            ahXY1.FontStyle = "adj1";
            ahXY1.Alignment = "0";
            ahXY1.Spacing = "a2";
            ahXY1.Link = new LinkTarget();
            ahXY1.Link.Address = "x1";
            ahXY1.Link.DisplayText = "y5";
            presetGeom.PlotDetails.TextStyles.Add(ahXY1);
            var ahXY2 = new TextStyle();
            ahXY2.FontStyle = "adj2";
            ahXY2.Alignment = "0";
            ahXY2.Spacing = "maxAdj2";
            ahXY2.Link = new LinkTarget();
            ahXY2.Link.Address = "r";
            ahXY2.Link.DisplayText = "y4";
            presetGeom.PlotDetails.TextStyles.Add(ahXY2);
            // The third entry stores the same name, lower bound and upper bound pattern in
            // FontFamily, FontSize and FontColor instead of FontStyle, Alignment and Spacing.
            var ahXY3 = new TextStyle();
            ahXY3.FontFamily = "adj3";
            ahXY3.FontSize = "0";
            ahXY3.FontColor = "maxAdj3";
            ahXY3.Link = new LinkTarget();
            ahXY3.Link.Address = "x1";
            ahXY3.Link.DisplayText = "b";
            presetGeom.PlotDetails.TextStyles.Add(ahXY3);
            // Each entry pairs an angle name (cd2, cd4 or the literal 0) with a point; three share
            // cd2 and sit at the head, one is at the band's lower inner end and one at the right
            // edge.
            presetGeom.LegendDetails = new StyleSet();
            presetGeom.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var cxnSiteEntry1 = new LinkedStyle();
            cxnSiteEntry1.Name = "cd2";
            cxnSiteEntry1.Link = new LinkTarget();
            cxnSiteEntry1.Link.Address = "l";
            cxnSiteEntry1.Link.DisplayText = "q12";
            presetGeom.LegendDetails.LinkedStyles.Add(cxnSiteEntry1);
            var cxnSiteEntry2 = new LinkedStyle();
            cxnSiteEntry2.Name = "cd2";
            cxnSiteEntry2.Link = new LinkTarget();
            cxnSiteEntry2.Link.Address = "x1";
            cxnSiteEntry2.Link.DisplayText = "y4";
            presetGeom.LegendDetails.LinkedStyles.Add(cxnSiteEntry2);
            var cxnSiteEntry3 = new LinkedStyle();
            cxnSiteEntry3.Name = "cd2";
            cxnSiteEntry3.Link = new LinkTarget();
            cxnSiteEntry3.Link.Address = "l";
            cxnSiteEntry3.Link.DisplayText = "y6";
            presetGeom.LegendDetails.LinkedStyles.Add(cxnSiteEntry3);
            var cxnSiteEntry4 = new LinkedStyle();
            cxnSiteEntry4.Name = "cd4";
            cxnSiteEntry4.Link = new LinkTarget();
            cxnSiteEntry4.Link.Address = "x1";
            cxnSiteEntry4.Link.DisplayText = "y8";
            presetGeom.LegendDetails.LinkedStyles.Add(cxnSiteEntry4);
            var cxnSiteEntry5 = new LinkedStyle();
            cxnSiteEntry5.Name = "0";
            cxnSiteEntry5.Link = new LinkTarget();
            cxnSiteEntry5.Link.Address = "r";
            cxnSiteEntry5.Link.DisplayText = "iy";
            presetGeom.LegendDetails.LinkedStyles.Add(cxnSiteEntry5);
            // The four fields hold the built-in edge names l, t, r and b, so this rectangle is the
            // full shape box.
            presetGeom.TitleText = new FontSettings();
            presetGeom.TitleText.Family = "l";
            presetGeom.TitleText.Size = "t";
            presetGeom.TitleText.Color = "r";
            presetGeom.TitleText.Style = "b";
            // Three paths are added in order: a closed body without outline, a closed darker
            // piece, and an outline-only path that traces the visible edges.
            presetGeom.Entries = new List<SeriesEntry>();
            // IsVisible and IsLocked are both false for the first path.
            var path1 = new SeriesEntry();
            path1.IsVisible = false;
            path1.IsLocked = false;
            path1.Items = new List<CloneableBase>();
            // The first path goes from the head tip (l, y6) to the head's upper corner (x1, y4)
            // and then to the band's lower edge at (x1, y5).
            var moveTo1 = new DataSeries2();
            moveTo1.Range = PathSegmentType.PathMove;
            var point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "y6";
            moveTo1.Values.Add(point1);
            path1.Items.Add(moveTo1);
            var lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            var point2 = new LinkTarget();
            point2.Address = "x1";
            point2.DisplayText = "y4";
            lineTo1.Values.Add(point2);
            path1.Items.Add(lineTo1);
            var lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            var point3 = new LinkTarget();
            point3.Address = "x1";
            point3.DisplayText = "y5";
            lineTo2.Values.Add(point3);
            path1.Items.Add(lineTo2);
            // Arc entries store horizontal radius, vertical radius, start angle and sweep angle in
            // FontName, FontSize, FontColor and FontStyle; each uses radii w and hR, so arcs span
            // the full width.
            var arcTo1 = new CellTextStyle();
            arcTo1.FontName = "w";
            arcTo1.FontSize = "hR";
            arcTo1.FontColor = "swAng";
            arcTo1.FontStyle = "swAng2";
            path1.Items.Add(arcTo1);
            var arcTo2 = new CellTextStyle();
            arcTo2.FontName = "w";
            arcTo2.FontSize = "hR";
            arcTo2.FontColor = "stAng3";
            arcTo2.FontStyle = "swAng3";
            path1.Items.Add(arcTo2);
            var lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            var point4 = new LinkTarget();
            point4.Address = "x1";
            point4.DisplayText = "y8";
            lineTo3.Values.Add(point4);
            path1.Items.Add(lineTo3);
            // An OptionalExtension item closes the path back to its first point; path1 and path2
            // each end with one.
            var close1 = new OptionalExtension();
            path1.Items.Add(close1);
            presetGeom.Entries.Add(path1);
            var path2 = new SeriesEntry();
            // Enum.Parse converts the name to a ColorModification value; a name absent from that
            // enum would throw ArgumentException at this line.
            path2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            path2.IsVisible = false;
            path2.IsLocked = false;
            path2.Items = new List<CloneableBase>();
            // This path starts at (r, y3) and follows arcs from there to the top edge, covering
            // the inner curved part.
            var moveTo2 = new DataSeries2();
            moveTo2.Range = PathSegmentType.PathMove;
            var point5 = new LinkTarget();
            point5.Address = "r";
            point5.DisplayText = "y3";
            moveTo2.Values.Add(point5);
            path2.Items.Add(moveTo2);
            var arcTo3 = new CellTextStyle();
            arcTo3.FontName = "w";
            arcTo3.FontSize = "hR";
            arcTo3.FontColor = "0";
            // Sweep -5400000 is a negative quarter turn in the 60000ths-of-a-degree angle units,
            // with start angle 0.
            arcTo3.FontStyle = "-5400000";
            path2.Items.Add(arcTo3);
            var lineTo4 = new DataSeries2();
            lineTo4.Range = PathSegmentType.PathLine;
            var point6 = new LinkTarget();
            point6.Address = "l";
            point6.DisplayText = "t";
            lineTo4.Values.Add(point6);
            path2.Items.Add(lineTo4);
            // Start 3cd4 and sweep cd4 bring the path from the top-left back around, mirroring the
            // first arc.
            var arcTo4 = new CellTextStyle();
            arcTo4.FontName = "w";
            arcTo4.FontSize = "hR";
            arcTo4.FontColor = "3cd4";
            arcTo4.FontStyle = "cd4";
            path2.Items.Add(arcTo4);
            var close2 = new OptionalExtension();
            path2.Items.Add(close2);
            presetGeom.Entries.Add(path2);
            var path3 = new SeriesEntry();
            // The outline path parses none, sets only IsLocked and leaves IsVisible at its default
            // value.
            path3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path3.IsLocked = false;
            path3.Items = new List<CloneableBase>();
            var moveTo3 = new DataSeries2();
            moveTo3.Range = PathSegmentType.PathMove;
            var point7 = new LinkTarget();
            point7.Address = "r";
            point7.DisplayText = "y3";
            moveTo3.Values.Add(point7);
            path3.Items.Add(moveTo3);
            var arcTo5 = new CellTextStyle();
            arcTo5.FontName = "w";
            arcTo5.FontSize = "hR";
            arcTo5.FontColor = "0";
            arcTo5.FontStyle = "-5400000";
            path3.Items.Add(arcTo5);
            var lineTo5 = new DataSeries2();
            lineTo5.Range = PathSegmentType.PathLine;
            var point8 = new LinkTarget();
            point8.Address = "l";
            point8.DisplayText = "t";
            lineTo5.Values.Add(point8);
            path3.Items.Add(lineTo5);
            var arcTo6 = new CellTextStyle();
            arcTo6.FontName = "w";
            arcTo6.FontSize = "hR";
            arcTo6.FontColor = "3cd4";
            arcTo6.FontStyle = "cd4";
            path3.Items.Add(arcTo6);
            // After repeating path2's outer curve, the path returns to (r, y3) and then follows
            // the lower arc by swAng to reach the head.
            var lineTo6 = new DataSeries2();
            lineTo6.Range = PathSegmentType.PathLine;
            var point9 = new LinkTarget();
            point9.Address = "r";
            point9.DisplayText = "y3";
            lineTo6.Values.Add(point9);
            path3.Items.Add(lineTo6);
            var arcTo7 = new CellTextStyle();
            arcTo7.FontName = "w";
            arcTo7.FontSize = "hR";
            arcTo7.FontColor = "0";
            arcTo7.FontStyle = "swAng";
            path3.Items.Add(arcTo7);
            var lineTo7 = new DataSeries2();
            lineTo7.Range = PathSegmentType.PathLine;
            var point10 = new LinkTarget();
            point10.Address = "x1";
            point10.DisplayText = "y8";
            lineTo7.Values.Add(point10);
            path3.Items.Add(lineTo7);
            // These three lines trace the arrowhead: lower corner (x1, y8), tip (l, y6), upper
            // corner (x1, y4), then the band edge at (x1, y5).
            var lineTo8 = new DataSeries2();
            lineTo8.Range = PathSegmentType.PathLine;
            var point11 = new LinkTarget();
            point11.Address = "l";
            point11.DisplayText = "y6";
            lineTo8.Values.Add(point11);
            path3.Items.Add(lineTo8);
            var lineTo9 = new DataSeries2();
            lineTo9.Range = PathSegmentType.PathLine;
            var point12 = new LinkTarget();
            point12.Address = "x1";
            point12.DisplayText = "y4";
            lineTo9.Values.Add(point12);
            path3.Items.Add(lineTo9);
            var lineTo10 = new DataSeries2();
            lineTo10.Range = PathSegmentType.PathLine;
            var point13 = new LinkTarget();
            point13.Address = "x1";
            point13.DisplayText = "y5";
            lineTo10.Values.Add(point13);
            path3.Items.Add(lineTo10);
            // The final arc repeats arcTo1's values, and no close item follows, so this outline
            // path stays open at the arc's end.
            var arcTo8 = new CellTextStyle();
            arcTo8.FontName = "w";
            arcTo8.FontSize = "hR";
            arcTo8.FontColor = "swAng";
            arcTo8.FontStyle = "swAng2";
            path3.Items.Add(arcTo8);
            presetGeom.Entries.Add(path3);
            // The model is returned directly, with no caching, so two calls never share lists or
            // entries.
            return presetGeom;
        }
    }
}
