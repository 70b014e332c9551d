/*
 * Builds two preset shape definitions as ChartModel graphs, using DrawingML-style guide formulas
 * held as strings. Each method constructs a fresh model from scratch and returns it, with no
 * shared state between calls. Items holds the adjustable inputs and SecondaryItems the guides
 * derived from them. The handle, connection-site, text-rectangle and path sections refer to those
 * guides by name, so a guide must be listed before anything that uses it. Evaluation of the
 * strings happens wherever the returned model is consumed; here they are only stored.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a four-sided shape whose bottom edge spans the full width and whose top edge runs
        /// from x2 to x3. adj1 controls how far the top-left corner is inset and adj2 the
        /// top-right, independently of each other.
        /// </summary>
        private ChartModel CreateTwoAdjustGeometry2()
        {
            ChartModel geometry = new ChartModel();
            // Default adjust values; "val 25000" is a literal, so both insets start at a quarter
            // of maxAdj.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adj1 = new NameValuePair();
            adj1.Name = "adj1";
            adj1.Value = "val 25000";
            geometry.Items.Items.Add(adj1);
            NameValuePair adj2 = new NameValuePair();
            adj2.Name = "adj2";
            adj2.Value = "val 25000";
            geometry.Items.Items.Add(adj2);
            // Guide order matters because each guide may only reference built-in names (w, ss, r,
            // wd3, hd3) or guides listed above it.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair maxAdj = new NameValuePair();
            maxAdj.Name = "maxAdj";
            // maxAdj scales the adjust ceiling to the aspect ratio so the insets cannot exceed
            // half the width. Example: w=200, h=100 gives ss=100 and maxAdj=50000*200/100=100000.
            maxAdj.Value = "*/ 50000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj);
            NameValuePair a1 = new NameValuePair();
            a1.Name = "a1";
            // pin clamps adj1 into [0, maxAdj], so out-of-range or negative adjust values still
            // yield a valid shape; a2 below does the same for adj2.
            a1.Value = "pin 0 adj1 maxAdj";
            geometry.SecondaryItems.Items.Add(a1);
            NameValuePair a2 = new NameValuePair();
            a2.Name = "a2";
            a2.Value = "pin 0 adj2 maxAdj";
            geometry.SecondaryItems.Items.Add(a2);
            NameValuePair x1 = new NameValuePair();
            x1.Name = "x1";
            // x1 uses half of the scale that x2 uses. With ss=100 and a1=25000, x1=12.5 and x2=25.
            // x1 is used only as a connection-site position.
            x1.Value = "*/ ss a1 200000";
            geometry.SecondaryItems.Items.Add(x1);
            NameValuePair x2 = new NameValuePair();
            x2.Name = "x2";
            x2.Value = "*/ ss a1 100000";
            geometry.SecondaryItems.Items.Add(x2);
            NameValuePair dx3 = new NameValuePair();
            dx3.Name = "dx3";
            dx3.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(dx3);
            NameValuePair x3 = new NameValuePair();
            x3.Name = "x3";
            // x3 mirrors the right inset from the right edge: with w=200 and dx3=25, x3=175.
            x3.Value = "+- r 0 dx3";
            geometry.SecondaryItems.Items.Add(x3);
            NameValuePair x4 = new NameValuePair();
            x4.Name = "x4";
            // x4 is the midpoint of the right slanted edge: (200+175)/2=187.5 in the example.
            x4.Value = "+/ r x3 2";
            geometry.SecondaryItems.Items.Add(x4);
            NameValuePair il = new NameValuePair();
            il.Name = "il";
            // il, it and ir bound the text rectangle, shrinking it as the insets grow. With
            // a1=25000 and maxAdj=100000, il = wd3*0.25, about 16.7 for w=200.
            il.Value = "*/ wd3 a1 maxAdj";
            geometry.SecondaryItems.Items.Add(il);
            NameValuePair adjm = new NameValuePair();
            adjm.Name = "adjm";
            // The top inset of the text box follows whichever of the two adjusts is larger, so
            // text clears the steeper side.
            adjm.Value = "max a1 a2";
            geometry.SecondaryItems.Items.Add(adjm);
            NameValuePair it = new NameValuePair();
            it.Name = "it";
            it.Value = "*/ hd3 adjm maxAdj";
            geometry.SecondaryItems.Items.Add(it);
            NameValuePair irt = new NameValuePair();
            irt.Name = "irt";
            irt.Value = "*/ wd3 a2 maxAdj";
            geometry.SecondaryItems.Items.Add(irt);
            NameValuePair ir = new NameValuePair();
            ir.Name = "ir";
            ir.Value = "+- r 0 irt";
            geometry.SecondaryItems.Items.Add(ir);
            // The two TextStyle entries carry handle data. FontFamily names the adjust value being
            // driven, FontSize and FontColor give its range 0..maxAdj, and Link gives the handle
            // position (x2, t) or (x3, t) on the top edge.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle handle1 = new TextStyle();
            handle1.FontFamily = "adj1";
            handle1.FontSize = "0";
            handle1.FontColor = "maxAdj";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x2";
            handle1.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle1);
            TextStyle handle2 = new TextStyle();
            handle2.FontFamily = "adj2";
            handle2.FontSize = "0";
            handle2.FontColor = "maxAdj";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x3";
            handle2.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // Connection sites: Name is the angle in 60000ths of a degree (0, cd4, cd2, 3cd4), and
            // Link gives the point. These are the right slant midpoint, bottom centre, left slant
            // midpoint and top centre.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "0";
            site1.Link = new LinkTarget();
            site1.Link.Address = "x4";
            site1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "hc";
            site2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "x1";
            site3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "3cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "hc";
            site4.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            // Text rectangle bounds left, top, right, bottom from the guides above; the bottom is
            // the shape's own bottom edge.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            // A single closed outline: a move to the bottom-left corner, three line segments, then
            // the OptionalExtension entry, which ends the figure back at its start.
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 moveStart = new DataSeries2();
            moveStart.Range = PathSegmentType.PathMove;
            LinkTarget moveStartPoint = new LinkTarget();
            moveStartPoint.Address = "l";
            moveStartPoint.DisplayText = "b";
            moveStart.Values.Add(moveStartPoint);
            path.Items.Add(moveStart);
            DataSeries2 lineTop1 = new DataSeries2();
            lineTop1.Range = PathSegmentType.PathLine;
            LinkTarget lineTop1Point = new LinkTarget();
            lineTop1Point.Address = "x2";
            lineTop1Point.DisplayText = "t";
            lineTop1.Values.Add(lineTop1Point);
            path.Items.Add(lineTop1);
            DataSeries2 lineTop2 = new DataSeries2();
            lineTop2.Range = PathSegmentType.PathLine;
            LinkTarget lineTop2Point = new LinkTarget();
            lineTop2Point.Address = "x3";
            lineTop2Point.DisplayText = "t";
            lineTop2.Values.Add(lineTop2Point);
            path.Items.Add(lineTop2);
            DataSeries2 lineEnd = new DataSeries2();
            lineEnd.Range = PathSegmentType.PathLine;
            LinkTarget lineEndPoint = new LinkTarget();
            lineEndPoint.Address = "r";
            lineEndPoint.DisplayText = "b";
            lineEnd.Values.Add(lineEndPoint);
            path.Items.Add(lineEnd);
            // Without this closing entry the outline would end at (r, b) and the bottom edge would
            // not be part of the figure.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Builds an elliptical ring with a diagonal bar across it. The ring is made by an outer
        /// ellipse and two inner D-shaped subpaths, one on each side of the bar. A single adjust
        /// value sets both the ring thickness and the bar width.
        /// </summary>
        private ChartModel CreateArcGeometry3()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adj = new NameValuePair();
            adj.Name = "adj";
            // Default thickness is 18750/100000 of the shorter side; pin below caps it at 50000,
            // so the ring can never be thicker than half of ss.
            adj.Value = "val 18750";
            geometry.Items.Items.Add(adj);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair a = new NameValuePair();
            a.Name = "a";
            a.Value = "pin 0 adj 50000";
            geometry.SecondaryItems.Items.Add(a);
            NameValuePair dr = new NameValuePair();
            dr.Name = "dr";
            // dr is the ring thickness in shape units. Example: w=h=100, adj=18750 gives a=18750,
            // dr=18.75, and the inner radii iwd2=ihd2=31.25.
            dr.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(dr);
            NameValuePair iwd2 = new NameValuePair();
            iwd2.Name = "iwd2";
            iwd2.Value = "+- wd2 0 dr";
            geometry.SecondaryItems.Items.Add(iwd2);
            NameValuePair ihd2 = new NameValuePair();
            ihd2.Name = "ihd2";
            ihd2.Value = "+- hd2 0 dr";
            geometry.SecondaryItems.Items.Add(ihd2);
            NameValuePair ang = new NameValuePair();
            ang.Name = "ang";
            // ang is the diagonal's angle from the shape's width and height, in 60000ths of a
            // degree; a square gives 2700000 (45 degrees).
            ang.Value = "at2 w h";
            geometry.SecondaryItems.Items.Add(ang);
            NameValuePair ct = new NameValuePair();
            ct.Name = "ct";
            ct.Value = "cos ihd2 ang";
            geometry.SecondaryItems.Items.Add(ct);
            NameValuePair st = new NameValuePair();
            st.Name = "st";
            st.Value = "sin iwd2 ang";
            geometry.SecondaryItems.Items.Add(st);
            NameValuePair m = new NameValuePair();
            m.Name = "m";
            // ct, st, m and n find the inner ellipse's radius n along the diagonal. mod is the
            // square root of the sum of squares, so for a circle n reduces to the inner radius
            // itself (31.25 in the example).
            m.Value = "mod ct st 0";
            geometry.SecondaryItems.Items.Add(m);
            NameValuePair n = new NameValuePair();
            n.Name = "n";
            n.Value = "*/ iwd2 ihd2 m";
            geometry.SecondaryItems.Items.Add(n);
            NameValuePair drd2 = new NameValuePair();
            drd2.Name = "drd2";
            drd2.Value = "*/ dr 1 2";
            geometry.SecondaryItems.Items.Add(drd2);
            NameValuePair dang = new NameValuePair();
            dang.Name = "dang";
            // dang is the angular half-width of the bar seen from the centre at radius n. Example:
            // at2(31.25, 9.375) gives about 16.7 degrees.
            dang.Value = "at2 n drd2";
            geometry.SecondaryItems.Items.Add(dang);
            NameValuePair twoDang = new NameValuePair();
            twoDang.Name = "2dang";
            twoDang.Value = "*/ dang 2 1";
            geometry.SecondaryItems.Items.Add(twoDang);
            NameValuePair swAng = new NameValuePair();
            swAng.Name = "swAng";
            // The inner arcs sweep backwards by half a turn less the bar's angle. Example: -180 +
            // 33.4 = about -146.6 degrees, so each arc stops short of the bar on the far side.
            swAng.Value = "+- -10800000 2dang 0";
            geometry.SecondaryItems.Items.Add(swAng);
            NameValuePair t3 = new NameValuePair();
            t3.Name = "t3";
            // t3 is the same diagonal angle as ang. stAng1 starts the first inner arc just below
            // the diagonal (45 - 16.7 = 28.3 degrees in the example), and stAng2 starts the second
            // one half a turn later.
            t3.Value = "at2 w h";
            geometry.SecondaryItems.Items.Add(t3);
            NameValuePair stAng1 = new NameValuePair();
            stAng1.Name = "stAng1";
            stAng1.Value = "+- t3 0 dang";
            geometry.SecondaryItems.Items.Add(stAng1);
            NameValuePair stAng2 = new NameValuePair();
            stAng2.Name = "stAng2";
            stAng2.Value = "+- stAng1 0 cd2";
            geometry.SecondaryItems.Items.Add(stAng2);
            // Same radius-along-angle method as m and n, but at stAng1, giving the start point of
            // the first inner arc.
            NameValuePair ct1 = new NameValuePair();
            ct1.Name = "ct1";
            ct1.Value = "cos ihd2 stAng1";
            geometry.SecondaryItems.Items.Add(ct1);
            NameValuePair st1 = new NameValuePair();
            st1.Name = "st1";
            st1.Value = "sin iwd2 stAng1";
            geometry.SecondaryItems.Items.Add(st1);
            NameValuePair m1 = new NameValuePair();
            m1.Name = "m1";
            m1.Value = "mod ct1 st1 0";
            geometry.SecondaryItems.Items.Add(m1);
            NameValuePair n1 = new NameValuePair();
            n1.Name = "n1";
            n1.Value = "*/ iwd2 ihd2 m1";
            geometry.SecondaryItems.Items.Add(n1);
            NameValuePair dx1 = new NameValuePair();
            dx1.Name = "dx1";
            dx1.Value = "cos n1 stAng1";
            geometry.SecondaryItems.Items.Add(dx1);
            NameValuePair dy1 = new NameValuePair();
            dy1.Name = "dy1";
            dy1.Value = "sin n1 stAng1";
            geometry.SecondaryItems.Items.Add(dy1);
            // x1, y1 and x2, y2 are opposite points about the centre. Example: dx1 is about 27.5
            // and dy1 about 14.8, so the inner arcs start at (77.5, 64.8) and (22.5, 35.2).
            NameValuePair x1 = new NameValuePair();
            x1.Name = "x1";
            x1.Value = "+- hc dx1 0";
            geometry.SecondaryItems.Items.Add(x1);
            NameValuePair y1 = new NameValuePair();
            y1.Name = "y1";
            y1.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(y1);
            NameValuePair x2 = new NameValuePair();
            x2.Name = "x2";
            x2.Value = "+- hc 0 dx1";
            geometry.SecondaryItems.Items.Add(x2);
            NameValuePair y2 = new NameValuePair();
            y2.Name = "y2";
            y2.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(y2);
            NameValuePair idx = new NameValuePair();
            idx.Name = "idx";
            // The cos and sin of the half-radii at 2700000 (45 degrees) give the largest
            // axis-aligned box inside the outer ellipse. il, ir, it and ib are about 14.6 and 85.4
            // for a 100x100 shape, and serve as the text rectangle and diagonal connection sites.
            idx.Value = "cos wd2 2700000";
            geometry.SecondaryItems.Items.Add(idx);
            NameValuePair idy = new NameValuePair();
            idy.Name = "idy";
            idy.Value = "sin hd2 2700000";
            geometry.SecondaryItems.Items.Add(idy);
            NameValuePair il = new NameValuePair();
            il.Name = "il";
            il.Value = "+- hc 0 idx";
            geometry.SecondaryItems.Items.Add(il);
            NameValuePair ir = new NameValuePair();
            ir.Name = "ir";
            ir.Value = "+- hc idx 0";
            geometry.SecondaryItems.Items.Add(ir);
            NameValuePair it = new NameValuePair();
            it.Name = "it";
            it.Value = "+- vc 0 idy";
            geometry.SecondaryItems.Items.Add(it);
            NameValuePair ib = new NameValuePair();
            ib.Name = "ib";
            ib.Value = "+- vc idy 0";
            geometry.SecondaryItems.Items.Add(ib);
            // One handle: it drives adj over 0..50000 and sits at (dr, vc), on the left edge of
            // the ring at the vertical centre. It is stored in ParagraphStyles, while TextStyles
            // stays empty.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            ParagraphStyle handle = new ParagraphStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "50000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "dr";
            handle.Link.DisplayText = "vc";
            geometry.PlotDetails.ParagraphStyles.Add(handle);
            // Eight connection sites around the outer ellipse: the four side midpoints plus the
            // four corners of the inscribed box, each paired with an outward angle.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "3cd4";
            site1.Link = new LinkTarget();
            site1.Link.Address = "hc";
            site1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "3cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "il";
            site2.Link.DisplayText = "it";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "l";
            site3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "il";
            site4.Link.DisplayText = "ib";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "cd4";
            site5.Link = new LinkTarget();
            site5.Link.Address = "hc";
            site5.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site5);
            LinkedStyle site6 = new LinkedStyle();
            site6.Name = "cd4";
            site6.Link = new LinkTarget();
            site6.Link.Address = "ir";
            site6.Link.DisplayText = "ib";
            geometry.LegendDetails.LinkedStyles.Add(site6);
            LinkedStyle site7 = new LinkedStyle();
            site7.Name = "0";
            site7.Link = new LinkTarget();
            site7.Link.Address = "r";
            site7.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site7);
            LinkedStyle site8 = new LinkedStyle();
            site8.Name = "3cd4";
            site8.Link = new LinkTarget();
            site8.Link.Address = "ir";
            site8.Link.DisplayText = "it";
            geometry.LegendDetails.LinkedStyles.Add(site8);
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";
            geometry.Entries = new List<SeriesEntry>();
            // All three subpaths share one SeriesEntry, so the outer ellipse and the two inner cut
            // shapes belong to the same path.
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 moveLeft = new DataSeries2();
            moveLeft.Range = PathSegmentType.PathMove;
            LinkTarget moveLeftPoint = new LinkTarget();
            moveLeftPoint.Address = "l";
            moveLeftPoint.DisplayText = "vc";
            moveLeft.Values.Add(moveLeftPoint);
            path.Items.Add(moveLeft);
            // CellTextStyle entries act as arcs here: FontName and FontSize are the x and y radii,
            // FontColor the start angle, and FontStyle the sweep. These four quarter arcs start at
            // cd2, 3cd4, 0 and cd4, each sweeping cd4, and together trace the full outer ellipse
            // from (l, vc).
            CellTextStyle outerArc1 = new CellTextStyle();
            outerArc1.FontName = "wd2";
            outerArc1.FontSize = "hd2";
            outerArc1.FontColor = "cd2";
            outerArc1.FontStyle = "cd4";
            path.Items.Add(outerArc1);
            CellTextStyle outerArc2 = new CellTextStyle();
            outerArc2.FontName = "wd2";
            outerArc2.FontSize = "hd2";
            outerArc2.FontColor = "3cd4";
            outerArc2.FontStyle = "cd4";
            path.Items.Add(outerArc2);
            CellTextStyle outerArc3 = new CellTextStyle();
            outerArc3.FontName = "wd2";
            outerArc3.FontSize = "hd2";
            outerArc3.FontColor = "0";
            outerArc3.FontStyle = "cd4";
            path.Items.Add(outerArc3);
            CellTextStyle outerArc4 = new CellTextStyle();
            outerArc4.FontName = "wd2";
            outerArc4.FontSize = "hd2";
            outerArc4.FontColor = "cd4";
            outerArc4.FontStyle = "cd4";
            path.Items.Add(outerArc4);
            OptionalExtension closeOuter = new OptionalExtension();
            path.Items.Add(closeOuter);
            // Inner subpaths start with their own move to the precomputed arc start, since the arc
            // continues from the current point and must begin on the inner ellipse at stAng1.
            DataSeries2 moveInner1 = new DataSeries2();
            moveInner1.Range = PathSegmentType.PathMove;
            LinkTarget moveInner1Point = new LinkTarget();
            moveInner1Point.Address = "x1";
            moveInner1Point.DisplayText = "y1";
            moveInner1.Values.Add(moveInner1Point);
            path.Items.Add(moveInner1);
            CellTextStyle innerArc1 = new CellTextStyle();
            innerArc1.FontName = "iwd2";
            innerArc1.FontSize = "ihd2";
            innerArc1.FontColor = "stAng1";
            innerArc1.FontStyle = "swAng";
            path.Items.Add(innerArc1);
            // Closing draws the straight chord back to (x1, y1); this chord forms one side of the
            // diagonal bar.
            OptionalExtension closeInner1 = new OptionalExtension();
            path.Items.Add(closeInner1);
            // The second inner shape mirrors the first through the centre: it uses the opposite
            // start point and stAng2, with the same swAng.
            DataSeries2 moveInner2 = new DataSeries2();
            moveInner2.Range = PathSegmentType.PathMove;
            LinkTarget moveInner2Point = new LinkTarget();
            moveInner2Point.Address = "x2";
            moveInner2Point.DisplayText = "y2";
            moveInner2.Values.Add(moveInner2Point);
            path.Items.Add(moveInner2);
            CellTextStyle innerArc2 = new CellTextStyle();
            innerArc2.FontName = "iwd2";
            innerArc2.FontSize = "ihd2";
            innerArc2.FontColor = "stAng2";
            innerArc2.FontStyle = "swAng";
            path.Items.Add(innerArc2);
            OptionalExtension closeInner2 = new OptionalExtension();
            path.Items.Add(closeInner2);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
