/*
 * Builds three preset shape definitions as ChartModel objects whose string fields hold
 * DrawingML-style shape-guide formulas and point references rather than numbers. Every builder
 * fills the same slots in the same pattern: Items for default adjustment values, SecondaryItems
 * for derived guides, LegendDetails for connection sites, TitleText for four guide names, and
 * Entries for one outline made of a move, line segments and a trailing empty item. Nothing is
 * computed here; the strings only name built-in guides such as l, r, t, b, hc, vc, wd2 and hd2,
 * the adjustments, or guides defined earlier in the list. Under the DrawingML guide convention,
 * derived guides are evaluated in list order, so the order of SecondaryItems matters. The builders
 * share no state, and each call creates a new model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {

        #region Rule
        /// <summary>
        /// Describes a closed outline with ten vertices lying on an ellipse centred at (hc, vc),
        /// spaced every 36 degrees, with horizontal radius wd2 and vertical radius shd2.
        /// </summary>
        private ChartModel BuildEllipseBasedGeometry()
        {
            ChartModel dsnRule = new ChartModel();
            dsnRule.Items = new NameValueList();
            dsnRule.Items.Items = new List<NameValuePair>();
            // The vf default is a literal ("val n") and is used only to stretch the vertical
            // radius. With hd2 = 500, shd2 = 500 * 105146 / 100000 ≈ 525.7. Because 1.05146 * sin
            // 72° ≈ 1.0000, dy1 comes out at about hd2, so the top and bottom vertices reach t and
            // b.
            NameValuePair defAdjust = new NameValuePair();
            defAdjust.Name = "vf";
            defAdjust.Value = "val 105146";
            dsnRule.Items.Items.Add(defAdjust);
            dsnRule.SecondaryItems = new NameValueList();
            dsnRule.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair d1 = new NameValuePair();
            d1.Name = "shd2";
            d1.Value = "*/ hd2 vf 100000";
            dsnRule.SecondaryItems.Items.Add(d1);
            // A "cos x a" formula means x * cos(a), with angles in 60000ths of a degree. That
            // makes 2160000 equal to 36° and 4320000 equal to 72°. With wd2 = 500, dx1 ≈ 404.5 and
            // dx2 ≈ 154.5.
            NameValuePair d2 = new NameValuePair();
            d2.Name = "dx1";
            d2.Value = "cos wd2 2160000";
            dsnRule.SecondaryItems.Items.Add(d2);
            NameValuePair d3 = new NameValuePair();
            d3.Name = "dx2";
            d3.Value = "cos wd2 4320000";
            dsnRule.SecondaryItems.Items.Add(d3);
            NameValuePair d4 = new NameValuePair();
            d4.Name = "x1";
            d4.Value = "+- hc 0 dx1";
            dsnRule.SecondaryItems.Items.Add(d4);
            // A "+- a b c" formula means a + b - c. The guides x1 and x2 lie left of hc and x3 and
            // x4 mirror them to the right. With hc = 500 this gives x1 ≈ 95.5, x2 ≈ 345.5, x3 ≈
            // 654.5 and x4 ≈ 904.5.
            NameValuePair d5 = new NameValuePair();
            d5.Name = "x2";
            d5.Value = "+- hc 0 dx2";
            dsnRule.SecondaryItems.Items.Add(d5);
            NameValuePair d6 = new NameValuePair();
            d6.Name = "x3";
            d6.Value = "+- hc dx2 0";
            dsnRule.SecondaryItems.Items.Add(d6);
            NameValuePair d7 = new NameValuePair();
            d7.Name = "x4";
            d7.Value = "+- hc dx1 0";
            dsnRule.SecondaryItems.Items.Add(d7);
            // The dy guides pair their angles the opposite way from the dx guides (72° here, 36°
            // for dy2). This keeps each vertex on the ellipse: x1 and x4 go with y2 and y3, while
            // x2 and x3 go with y1 and y4. With shd2 ≈ 525.7, dy1 ≈ 500 and dy2 ≈ 309.
            NameValuePair d8 = new NameValuePair();
            d8.Name = "dy1";
            d8.Value = "sin shd2 4320000";
            dsnRule.SecondaryItems.Items.Add(d8);
            NameValuePair d9 = new NameValuePair();
            d9.Name = "dy2";
            d9.Value = "sin shd2 2160000";
            dsnRule.SecondaryItems.Items.Add(d9);
            // Since y grows downward, y1 and y2 lie above vc and y3 and y4 mirror them below.
            NameValuePair d10 = new NameValuePair();
            d10.Name = "y1";
            d10.Value = "+- vc 0 dy1";
            dsnRule.SecondaryItems.Items.Add(d10);
            NameValuePair d11 = new NameValuePair();
            d11.Name = "y2";
            d11.Value = "+- vc 0 dy2";
            dsnRule.SecondaryItems.Items.Add(d11);
            NameValuePair d12 = new NameValuePair();
            d12.Name = "y3";
            d12.Value = "+- vc dy2 0";
            dsnRule.SecondaryItems.Items.Add(d12);
            NameValuePair d13 = new NameValuePair();
            d13.Name = "y4";
            d13.Value = "+- vc dy1 0";
            dsnRule.SecondaryItems.Items.Add(d13);
            // Each connection site pairs an angle name from the built-in guide set (0, cd4, cd2 or
            // 3cd4, that is 0°, 90°, 180° or 270°) with a point whose Address is the x guide and
            // whose DisplayText is the y guide. The three right-hand vertices get 0, the two
            // bottom ones cd4, the three left ones cd2, and the two top ones 3cd4.
            dsnRule.LegendDetails = new StyleSet();
            dsnRule.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle p1 = new LinkedStyle();
            p1.Name = "0";
            p1.Link = new LinkTarget();
            p1.Link.Address = "x4";
            p1.Link.DisplayText = "y2";
            dsnRule.LegendDetails.LinkedStyles.Add(p1);
            LinkedStyle p2 = new LinkedStyle();
            p2.Name = "0";
            p2.Link = new LinkTarget();
            p2.Link.Address = "r";
            p2.Link.DisplayText = "vc";
            dsnRule.LegendDetails.LinkedStyles.Add(p2);
            LinkedStyle p3 = new LinkedStyle();
            p3.Name = "0";
            p3.Link = new LinkTarget();
            p3.Link.Address = "x4";
            p3.Link.DisplayText = "y3";
            dsnRule.LegendDetails.LinkedStyles.Add(p3);
            LinkedStyle p4 = new LinkedStyle();
            p4.Name = "cd4";
            p4.Link = new LinkTarget();
            p4.Link.Address = "x3";
            p4.Link.DisplayText = "y4";
            dsnRule.LegendDetails.LinkedStyles.Add(p4);
            LinkedStyle p5 = new LinkedStyle();
            p5.Name = "cd4";
            p5.Link = new LinkTarget();
            p5.Link.Address = "x2";
            p5.Link.DisplayText = "y4";
            dsnRule.LegendDetails.LinkedStyles.Add(p5);
            LinkedStyle p6 = new LinkedStyle();
            p6.Name = "cd2";
            p6.Link = new LinkTarget();
            p6.Link.Address = "x1";
            p6.Link.DisplayText = "y3";
            dsnRule.LegendDetails.LinkedStyles.Add(p6);
            LinkedStyle p7 = new LinkedStyle();
            p7.Name = "cd2";
            p7.Link = new LinkTarget();
            p7.Link.Address = "l";
            p7.Link.DisplayText = "vc";
            dsnRule.LegendDetails.LinkedStyles.Add(p7);
            LinkedStyle p8 = new LinkedStyle();
            p8.Name = "cd2";
            p8.Link = new LinkTarget();
            p8.Link.Address = "x1";
            p8.Link.DisplayText = "y2";
            dsnRule.LegendDetails.LinkedStyles.Add(p8);
            LinkedStyle p9 = new LinkedStyle();
            p9.Name = "3cd4";
            p9.Link = new LinkTarget();
            p9.Link.Address = "x2";
            p9.Link.DisplayText = "y1";
            dsnRule.LegendDetails.LinkedStyles.Add(p9);
            LinkedStyle p10 = new LinkedStyle();
            p10.Name = "3cd4";
            p10.Link = new LinkTarget();
            p10.Link.Address = "x3";
            p10.Link.DisplayText = "y1";
            dsnRule.LegendDetails.LinkedStyles.Add(p10);
            // These four slots hold x1, y2, x4 and y3, following the x, y, x, y pattern of the
            // points. They span the region between the inner vertices to the left and right of
            // centre.
            dsnRule.TitleText = new FontSettings();
            dsnRule.TitleText.Family = "x1";
            dsnRule.TitleText.Size = "y2";
            dsnRule.TitleText.Color = "x4";
            dsnRule.TitleText.Style = "y3";
            dsnRule.Entries = new List<SeriesEntry>();
            // Each DataSeries2 takes its segment kind from Range and its point from one LinkTarget
            // (x in Address, y in DisplayText). The outline starts at the left point (l, vc) and
            // visits the vertices over the top first, then back along the bottom.
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 m = new DataSeries2();
            m.Range = PathSegmentType.PathMove;
            LinkTarget pr1 = new LinkTarget();
            pr1.Address = "l";
            pr1.DisplayText = "vc";
            m.Values.Add(pr1);
            path.Items.Add(m);
            DataSeries2 l1 = new DataSeries2();
            l1.Range = PathSegmentType.PathLine;
            LinkTarget pr2 = new LinkTarget();
            pr2.Address = "x1";
            pr2.DisplayText = "y2";
            l1.Values.Add(pr2);
            path.Items.Add(l1);
            DataSeries2 l2 = new DataSeries2();
            l2.Range = PathSegmentType.PathLine;
            LinkTarget pr3 = new LinkTarget();
            pr3.Address = "x2";
            pr3.DisplayText = "y1";
            l2.Values.Add(pr3);
            path.Items.Add(l2);
            DataSeries2 l3 = new DataSeries2();
            l3.Range = PathSegmentType.PathLine;
            LinkTarget pr4 = new LinkTarget();
            pr4.Address = "x3";
            pr4.DisplayText = "y1";
            l3.Values.Add(pr4);
            path.Items.Add(l3);
            DataSeries2 l4 = new DataSeries2();
            l4.Range = PathSegmentType.PathLine;
            LinkTarget pr5 = new LinkTarget();
            pr5.Address = "x4";
            pr5.DisplayText = "y2";
            l4.Values.Add(pr5);
            path.Items.Add(l4);
            DataSeries2 l5 = new DataSeries2();
            l5.Range = PathSegmentType.PathLine;
            LinkTarget pr6 = new LinkTarget();
            pr6.Address = "r";
            pr6.DisplayText = "vc";
            l5.Values.Add(pr6);
            path.Items.Add(l5);
            DataSeries2 l6 = new DataSeries2();
            l6.Range = PathSegmentType.PathLine;
            LinkTarget pr7 = new LinkTarget();
            pr7.Address = "x4";
            pr7.DisplayText = "y3";
            l6.Values.Add(pr7);
            path.Items.Add(l6);
            DataSeries2 l7 = new DataSeries2();
            l7.Range = PathSegmentType.PathLine;
            LinkTarget pr8 = new LinkTarget();
            pr8.Address = "x3";
            pr8.DisplayText = "y4";
            l7.Values.Add(pr8);
            path.Items.Add(l7);
            DataSeries2 l8 = new DataSeries2();
            l8.Range = PathSegmentType.PathLine;
            LinkTarget pr9 = new LinkTarget();
            pr9.Address = "x2";
            pr9.DisplayText = "y4";
            l8.Values.Add(pr9);
            path.Items.Add(l8);
            DataSeries2 l9 = new DataSeries2();
            l9.Range = PathSegmentType.PathLine;
            LinkTarget pr10 = new LinkTarget();
            pr10.Address = "x1";
            pr10.DisplayText = "y3";
            l9.Values.Add(pr10);
            path.Items.Add(l9);
            // This item carries no coordinates and follows the last vertex in the position a close
            // command takes. Every outline in this file ends with one.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            dsnRule.Entries.Add(path);
            return dsnRule;
        }
        /// <summary>
        /// Describes a four-vertex slanted band along the top-left corner, whose depth along both
        /// edges is set by the single adjustment adj.
        /// </summary>
        private ChartModel BuildRoundRectGeometry2()
        {
            ChartModel dsnRule = new ChartModel();
            dsnRule.Items = new NameValueList();
            dsnRule.Items.Items = new List<NameValuePair>();
            // The default 50000 puts the band's lower-right edge at half the width and half the
            // height.
            NameValuePair defAdjust = new NameValuePair();
            defAdjust.Name = "adj";
            defAdjust.Value = "val 50000";
            dsnRule.Items.Items.Add(defAdjust);
            dsnRule.SecondaryItems = new NameValueList();
            dsnRule.SecondaryItems.Items = new List<NameValuePair>();
            // A "pin lo x hi" formula clamps x into [lo, hi]. An adj of 150000 becomes 100000, and
            // -5 becomes 0, so x2 and y2 never leave the shape's box.
            NameValuePair rule1 = new NameValuePair();
            rule1.Name = "a";
            rule1.Value = "pin 0 adj 100000";
            dsnRule.SecondaryItems.Items.Add(rule1);
            // With w = 1000 and a = 50000, x2 = 500 and x1 = 250 (half of x2). Every offset below
            // is taken from l = 0 and t = 0, so this trace assumes the box starts at the origin.
            NameValuePair rule2 = new NameValuePair();
            rule2.Name = "x2";
            rule2.Value = "*/ w a 100000";
            dsnRule.SecondaryItems.Items.Add(rule2);
            NameValuePair rule3 = new NameValuePair();
            rule3.Name = "x1";
            rule3.Value = "*/ x2 1 2";
            dsnRule.SecondaryItems.Items.Add(rule3);
            // A "+/ a b c" formula means (a + b) / c, so x3 is the midpoint of x2 and r: (500 +
            // 1000) / 2 = 750.
            NameValuePair rule4 = new NameValuePair();
            rule4.Name = "x3";
            rule4.Value = "+/ x2 r 2";
            dsnRule.SecondaryItems.Items.Add(rule4);
            // These mirror the x guides using h and b. With h = 600, y2 = 300, y1 = 150 and y3 =
            // (300 + 600) / 2 = 450.
            NameValuePair rule5 = new NameValuePair();
            rule5.Name = "y2";
            rule5.Value = "*/ h a 100000";
            dsnRule.SecondaryItems.Items.Add(rule5);
            NameValuePair rule6 = new NameValuePair();
            rule6.Name = "y1";
            rule6.Value = "*/ y2 1 2";
            dsnRule.SecondaryItems.Items.Add(rule6);
            NameValuePair rule7 = new NameValuePair();
            rule7.Name = "y3";
            rule7.Value = "+/ y2 b 2";
            dsnRule.SecondaryItems.Items.Add(rule7);
            // This entry carries the adjustment name adj and the bounds 0 and 100000, which match
            // the pin in a. Its point (l, y2) moves with adj along the left edge. ParagraphStyles
            // is created but left empty.
            dsnRule.PlotDetails = new StyleList();
            dsnRule.PlotDetails.TextStyles = new List<TextStyle>();
            dsnRule.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle gd = new TextStyle();
            gd.FontStyle = "adj";
            gd.Alignment = "0";
            gd.Spacing = "100000";
            gd.Link = new LinkTarget();
            gd.Link.Address = "l";
            gd.Link.DisplayText = "y2";
            dsnRule.PlotDetails.TextStyles.Add(gd);
            dsnRule.LegendDetails = new StyleSet();
            dsnRule.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // The sites are the centre and the midpoints of three edges: (l, y3) on the left edge
            // from (l, y2) to (l, b), (x1, y1) on the slanted edge from (l, y2) to (x2, t), and
            // (x3, t) on the top edge from (x2, t) to (r, t).
            LinkedStyle checkpoint1 = new LinkedStyle();
            checkpoint1.Name = "0";
            checkpoint1.Link = new LinkTarget();
            checkpoint1.Link.Address = "hc";
            checkpoint1.Link.DisplayText = "vc";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint1);
            LinkedStyle checkpoint2 = new LinkedStyle();
            checkpoint2.Name = "cd2";
            checkpoint2.Link = new LinkTarget();
            checkpoint2.Link.Address = "l";
            checkpoint2.Link.DisplayText = "y3";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint2);
            LinkedStyle checkpoint3 = new LinkedStyle();
            checkpoint3.Name = "cd2";
            checkpoint3.Link = new LinkTarget();
            checkpoint3.Link.Address = "x1";
            checkpoint3.Link.DisplayText = "y1";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint3);
            LinkedStyle checkpoint4 = new LinkedStyle();
            checkpoint4.Name = "3cd4";
            checkpoint4.Link = new LinkTarget();
            checkpoint4.Link.Address = "x3";
            checkpoint4.Link.DisplayText = "t";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint4);
            // The four slots hold l, t, x3 and y3, a box from the top-left corner to the edge
            // midpoints. With the trace above, this is (0, 0) to (750, 450).
            dsnRule.TitleText = new FontSettings();
            dsnRule.TitleText.Family = "l";
            dsnRule.TitleText.Size = "t";
            dsnRule.TitleText.Color = "x3";
            dsnRule.TitleText.Style = "y3";
            dsnRule.Entries = new List<SeriesEntry>();
            // With w = 1000, h = 600 and adj = 50000, the path runs (0, 300) → (500, 0) → (1000,
            // 0) → (0, 600). At adj = 100000, x2 = r and y2 = b, so the first and third points
            // meet and the band collapses onto the diagonal.
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 m = new DataSeries2();
            m.Range = PathSegmentType.PathMove;
            LinkTarget pr1 = new LinkTarget();
            pr1.Address = "l";
            pr1.DisplayText = "y2";
            m.Values.Add(pr1);
            path.Items.Add(m);
            DataSeries2 l1 = new DataSeries2();
            l1.Range = PathSegmentType.PathLine;
            LinkTarget pr2 = new LinkTarget();
            pr2.Address = "x2";
            pr2.DisplayText = "t";
            l1.Values.Add(pr2);
            path.Items.Add(l1);
            DataSeries2 l2 = new DataSeries2();
            l2.Range = PathSegmentType.PathLine;
            LinkTarget pr3 = new LinkTarget();
            pr3.Address = "r";
            pr3.DisplayText = "t";
            l2.Values.Add(pr3);
            path.Items.Add(l2);
            DataSeries2 l3 = new DataSeries2();
            l3.Range = PathSegmentType.PathLine;
            LinkTarget pr4 = new LinkTarget();
            pr4.Address = "l";
            pr4.DisplayText = "b";
            l3.Values.Add(pr4);
            path.Items.Add(l3);
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            dsnRule.Entries.Add(path);
            return dsnRule;
        }
        /// <summary>
        /// Describes a diamond with its vertices at the midpoints of the four sides. It has no
        /// adjustments, so no default-adjustment list is built.
        /// </summary>
        private ChartModel BuildInnerRectGeometry()
        {
            ChartModel dsnRule = new ChartModel();
            dsnRule.SecondaryItems = new NameValueList();
            dsnRule.SecondaryItems.Items = new List<NameValuePair>();
            // The guides ir and ib sit three quarters of the way across and down. With w = 800 and
            // h = 400, ir = 600 and ib = 300.
            NameValuePair rule1 = new NameValuePair();
            rule1.Name = "ir";
            rule1.Value = "*/ w 3 4";
            dsnRule.SecondaryItems.Items.Add(rule1);
            NameValuePair rule2 = new NameValuePair();
            rule2.Name = "ib";
            rule2.Value = "*/ h 3 4";
            dsnRule.SecondaryItems.Items.Add(rule2);
            dsnRule.LegendDetails = new StyleSet();
            dsnRule.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // There is one connection site per vertex, each with the angle facing outward from it:
            // 3cd4 at the top, cd2 at the left, cd4 at the bottom and 0 at the right.
            LinkedStyle checkpoint1 = new LinkedStyle();
            checkpoint1.Name = "3cd4";
            checkpoint1.Link = new LinkTarget();
            checkpoint1.Link.Address = "hc";
            checkpoint1.Link.DisplayText = "t";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint1);
            LinkedStyle checkpoint2 = new LinkedStyle();
            checkpoint2.Name = "cd2";
            checkpoint2.Link = new LinkTarget();
            checkpoint2.Link.Address = "l";
            checkpoint2.Link.DisplayText = "vc";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint2);
            LinkedStyle checkpoint3 = new LinkedStyle();
            checkpoint3.Name = "cd4";
            checkpoint3.Link = new LinkTarget();
            checkpoint3.Link.Address = "hc";
            checkpoint3.Link.DisplayText = "b";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint3);
            LinkedStyle checkpoint4 = new LinkedStyle();
            checkpoint4.Name = "0";
            checkpoint4.Link = new LinkTarget();
            checkpoint4.Link.Address = "r";
            checkpoint4.Link.DisplayText = "vc";
            dsnRule.LegendDetails.LinkedStyles.Add(checkpoint4);
            // The four slots hold wd4, hd4, ir and ib. With w = 800 and h = 400 this is 200, 100,
            // 600 and 300, the central half of the box in each direction, which fits inside the
            // diamond.
            dsnRule.TitleText = new FontSettings();
            dsnRule.TitleText.Family = "wd4";
            dsnRule.TitleText.Size = "hd4";
            dsnRule.TitleText.Color = "ir";
            dsnRule.TitleText.Style = "ib";
            dsnRule.Entries = new List<SeriesEntry>();
            // The path runs (l, vc) → (hc, t) → (r, vc) → (hc, b), then the empty trailing item.
            // With w = 800 and h = 400 that is (0, 200) → (400, 0) → (800, 200) → (400, 400).
            SeriesEntry p = new SeriesEntry();
            p.Items = new List<CloneableBase>();
            DataSeries2 m = new DataSeries2();
            m.Range = PathSegmentType.PathMove;
            LinkTarget pr1 = new LinkTarget();
            pr1.Address = "l";
            pr1.DisplayText = "vc";
            m.Values.Add(pr1);
            p.Items.Add(m);
            DataSeries2 l1 = new DataSeries2();
            l1.Range = PathSegmentType.PathLine;
            LinkTarget pr2 = new LinkTarget();
            pr2.Address = "hc";
            pr2.DisplayText = "t";
            l1.Values.Add(pr2);
            p.Items.Add(l1);
            DataSeries2 l2 = new DataSeries2();
            l2.Range = PathSegmentType.PathLine;
            LinkTarget pr3 = new LinkTarget();
            pr3.Address = "r";
            pr3.DisplayText = "vc";
            l2.Values.Add(pr3);
            p.Items.Add(l2);
            DataSeries2 l3 = new DataSeries2();
            l3.Range = PathSegmentType.PathLine;
            LinkTarget pr4 = new LinkTarget();
            pr4.Address = "hc";
            pr4.DisplayText = "b";
            l3.Values.Add(pr4);
            p.Items.Add(l3);
            OptionalExtension close = new OptionalExtension();
            p.Items.Add(close);
            dsnRule.Entries.Add(p);
            return dsnRule;
        }
        #endregion
    }

}
