/*
 * Builds a parameterised outline shape as DrawingML guide formulas and returns it as a new
 * ChartModel on each call, with no shared state. Items holds three adjust defaults, and
 * SecondaryItems derives coordinate guides from them and from built-in names such as l, t, r, b,
 * hc and ss. The remaining sections refer to those guides only by name: bounded adjust entries
 * with positions, four named points, a four-guide rectangle and one path of a move plus sixteen
 * lines. Nothing is evaluated here; coordinates stay symbolic until something resolves the model
 * against a concrete size. Renaming or reordering a guide means updating every string that refers
 * to it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Each call allocates a fresh model, so changes a caller makes to one result never reach
        /// another. The worked numbers below assume all adjusts at their defaults and a 100 by 100
        /// box: l=0, t=0, r=100, b=100, hc=50, ss=100.
        /// </summary>
        private ChartModel BuildGeometry7()
        {
            ChartModel chartModel = new ChartModel();
            // Items holds the adjust defaults, all 25000, on a scale where 100000 stands for the
            // whole of ss, as the later divisions by 100000 show.
            chartModel.Items = new NameValueList();
            chartModel.Items.Items = new List<NameValuePair>();
            NameValuePair pair = new NameValuePair();
            pair.Name = "adj1";
            pair.Value = "val 25000";
            chartModel.Items.Items.Add(pair);
            NameValuePair pair2 = new NameValuePair();
            pair2.Name = "adj2";
            pair2.Value = "val 25000";
            chartModel.Items.Items.Add(pair2);
            NameValuePair pair3 = new NameValuePair();
            pair3.Name = "adj3";
            pair3.Value = "val 25000";
            chartModel.Items.Items.Add(pair3);
            chartModel.SecondaryItems = new NameValueList();
            chartModel.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair pair4 = new NameValuePair();
            pair4.Name = "a2";
            // a2 = pin(0, 25000, 50000) = 25000; any adj2 above 50000 is cut to 50000.
            pair4.Value = "pin 0 adj2 50000";
            chartModel.SecondaryItems.Items.Add(pair4);
            NameValuePair pair5 = new NameValuePair();
            pair5.Name = "maxAdj1";
            // maxAdj1 = a2*2/1 = 50000, so the upper limit on adj1 rises and falls with a2.
            pair5.Value = "*/ a2 2 1";
            chartModel.SecondaryItems.Items.Add(pair5);
            NameValuePair pair6 = new NameValuePair();
            pair6.Name = "a1";
            // a1 = pin(0, 25000, 50000) = 25000, clamped by the limit just derived rather than by
            // a constant.
            pair6.Value = "pin 0 adj1 maxAdj1";
            chartModel.SecondaryItems.Items.Add(pair6);
            NameValuePair pair7 = new NameValuePair();
            pair7.Name = "q1";
            // q1 = 100000 - 50000 = 50000, and maxAdj3 takes half of it (25000), so a larger adj2
            // leaves less room for adj3.
            pair7.Value = "+- 100000 0 maxAdj1";
            chartModel.SecondaryItems.Items.Add(pair7);
            NameValuePair pair8 = new NameValuePair();
            pair8.Name = "maxAdj3";
            pair8.Value = "*/ q1 1 2";
            chartModel.SecondaryItems.Items.Add(pair8);
            NameValuePair pair9 = new NameValuePair();
            pair9.Name = "a3";
            // a3 = pin(0, 25000, 25000) = 25000; the default sits exactly on its upper bound.
            pair9.Value = "pin 0 adj3 maxAdj3";
            chartModel.SecondaryItems.Items.Add(pair9);
            NameValuePair pair10 = new NameValuePair();
            pair10.Name = "x1";
            // x1 = 100*25000/100000 = 25. It is also used as a vertical offset from the top in the
            // path and positions below.
            pair10.Value = "*/ ss a3 100000";
            chartModel.SecondaryItems.Items.Add(pair10);
            NameValuePair pair11 = new NameValuePair();
            pair11.Name = "dx2";
            // dx2 = 25 on the same scale. It is a horizontal half-width here, but it is also
            // subtracted from b for y4.
            pair11.Value = "*/ ss a2 100000";
            chartModel.SecondaryItems.Items.Add(pair11);
            NameValuePair pair12 = new NameValuePair();
            pair12.Name = "x2";
            // x2 = 50 - 25 = 25 and x5 = 50 + 25 = 75 sit dx2 either side of hc.
            pair12.Value = "+- hc 0 dx2";
            chartModel.SecondaryItems.Items.Add(pair12);
            NameValuePair pair13 = new NameValuePair();
            pair13.Name = "x5";
            pair13.Value = "+- hc dx2 0";
            chartModel.SecondaryItems.Items.Add(pair13);
            NameValuePair pair14 = new NameValuePair();
            pair14.Name = "dx3";
            // Dividing by 200000 halves the scale, so dx3 = 12.5, giving x3 = 37.5 and x4 = 62.5
            // around hc.
            pair14.Value = "*/ ss a1 200000";
            chartModel.SecondaryItems.Items.Add(pair14);
            NameValuePair pair15 = new NameValuePair();
            pair15.Name = "x3";
            pair15.Value = "+- hc 0 dx3";
            chartModel.SecondaryItems.Items.Add(pair15);
            NameValuePair pair16 = new NameValuePair();
            pair16.Name = "x4";
            pair16.Value = "+- hc dx3 0";
            chartModel.SecondaryItems.Items.Add(pair16);
            NameValuePair pair17 = new NameValuePair();
            pair17.Name = "x6";
            // x6 = 100 - 25 = 75 mirrors x1 from the right edge.
            pair17.Value = "+- r 0 x1";
            chartModel.SecondaryItems.Items.Add(pair17);
            NameValuePair pair18 = new NameValuePair();
            pair18.Name = "dy2";
            // Dividing by 50000 doubles the scale: dy2 = 50 and y2 = 100 - 50 = 50.
            pair18.Value = "*/ ss a2 50000";
            chartModel.SecondaryItems.Items.Add(pair18);
            NameValuePair pair19 = new NameValuePair();
            pair19.Name = "y2";
            pair19.Value = "+- b 0 dy2";
            chartModel.SecondaryItems.Items.Add(pair19);
            NameValuePair pair20 = new NameValuePair();
            pair20.Name = "y4";
            // y4 = 100 - 25 = 75 uses the horizontal dx2. y3 = 62.5 and y5 = 87.5 then sit dx3
            // above and below it.
            pair20.Value = "+- b 0 dx2";
            chartModel.SecondaryItems.Items.Add(pair20);
            NameValuePair pair21 = new NameValuePair();
            pair21.Name = "y3";
            pair21.Value = "+- y4 0 dx3";
            chartModel.SecondaryItems.Items.Add(pair21);
            NameValuePair pair22 = new NameValuePair();
            pair22.Name = "y5";
            pair22.Value = "+- y4 dx3 0";
            chartModel.SecondaryItems.Items.Add(pair22);
            NameValuePair pair23 = new NameValuePair();
            pair23.Name = "il";
            // il = 12.5*25/25 = 12.5. It scales dx3 by the ratio x1/dx2, which is 1 when a3 equals
            // a2.
            pair23.Value = "*/ dx3 x1 dx2";
            chartModel.SecondaryItems.Items.Add(pair23);
            NameValuePair pair24 = new NameValuePair();
            pair24.Name = "ir";
            // ir = 100 - 12.5 = 87.5 mirrors il from the right edge.
            pair24.Value = "+- r 0 il";
            chartModel.SecondaryItems.Items.Add(pair24);
            // Each TextStyles entry pairs an adjust name with 0 and the same upper bound used in
            // its pin above (maxAdj1, 50000, maxAdj3), plus a position given as two guide names.
            chartModel.PlotDetails = new StyleList();
            chartModel.PlotDetails.TextStyles = new List<TextStyle>();
            chartModel.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Throughout this method, Link.Address holds the horizontal name and DisplayText the
            // vertical one. This entry sits at (x3, x1) = (37.5, 25).
            TextStyle textStyle = new TextStyle();
            textStyle.FontFamily = "adj1";
            textStyle.FontSize = "0";
            textStyle.FontColor = "maxAdj1";
            textStyle.Link = new LinkTarget();
            textStyle.Link.Address = "x3";
            textStyle.Link.DisplayText = "x1";
            chartModel.PlotDetails.TextStyles.Add(textStyle);
            // The adj2 entry uses a fixed bound of 50000, matching its pin, and sits at (x2, t) =
            // (25, 0).
            TextStyle textStyle2 = new TextStyle();
            textStyle2.FontFamily = "adj2";
            textStyle2.FontSize = "0";
            textStyle2.FontColor = "50000";
            textStyle2.Link = new LinkTarget();
            textStyle2.Link.Address = "x2";
            textStyle2.Link.DisplayText = "t";
            chartModel.PlotDetails.TextStyles.Add(textStyle2);
            // This entry stores its name and bounds in FontStyle, Alignment and Spacing instead of
            // FontFamily, FontSize and FontColor. Its position (r, x1) is (100, 25).
            TextStyle textStyle3 = new TextStyle();
            textStyle3.FontStyle = "adj3";
            textStyle3.Alignment = "0";
            textStyle3.Spacing = "maxAdj3";
            textStyle3.Link = new LinkTarget();
            textStyle3.Link.Address = "r";
            textStyle3.Link.DisplayText = "x1";
            chartModel.PlotDetails.TextStyles.Add(textStyle3);
            // Four named points. Three of them, (hc, t) = (50, 0), (l, y4) = (0, 75) and (r, y4) =
            // (100, 75), are path vertices; (hc, y5) = (50, 87.5) is not on the path.
            chartModel.LegendDetails = new StyleSet();
            chartModel.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle linkedStyle = new LinkedStyle();
            linkedStyle.Name = "3cd4";
            linkedStyle.Link = new LinkTarget();
            linkedStyle.Link.Address = "hc";
            linkedStyle.Link.DisplayText = "t";
            chartModel.LegendDetails.LinkedStyles.Add(linkedStyle);
            LinkedStyle linkedStyle2 = new LinkedStyle();
            linkedStyle2.Name = "cd2";
            linkedStyle2.Link = new LinkTarget();
            linkedStyle2.Link.Address = "l";
            linkedStyle2.Link.DisplayText = "y4";
            chartModel.LegendDetails.LinkedStyles.Add(linkedStyle2);
            LinkedStyle linkedStyle3 = new LinkedStyle();
            linkedStyle3.Name = "cd4";
            linkedStyle3.Link = new LinkTarget();
            linkedStyle3.Link.Address = "hc";
            linkedStyle3.Link.DisplayText = "y5";
            chartModel.LegendDetails.LinkedStyles.Add(linkedStyle3);
            LinkedStyle linkedStyle4 = new LinkedStyle();
            linkedStyle4.Name = "0";
            linkedStyle4.Link = new LinkTarget();
            linkedStyle4.Link.Address = "r";
            linkedStyle4.Link.DisplayText = "y4";
            chartModel.LegendDetails.LinkedStyles.Add(linkedStyle4);
            // The four guide names il, y3, ir and y5 resolve to 12.5, 62.5, 87.5 and 87.5. They
            // span the horizontal band between y3 and y5 that the path runs along.
            chartModel.TitleText = new FontSettings();
            chartModel.TitleText.Family = "il";
            chartModel.TitleText.Size = "y3";
            chartModel.TitleText.Color = "ir";
            chartModel.TitleText.Style = "y5";
            // The single entry holds one path, and the order of its items is the drawing order.
            chartModel.Entries = new List<SeriesEntry>();
            SeriesEntry seriesEntry = new SeriesEntry();
            seriesEntry.Items = new List<CloneableBase>();
            // The full trace in the 100 box is (0,75), (25,50), (25,62.5), (37.5,62.5), (37.5,25),
            // (25,25), (50,0), (75,25), (62.5,25), (62.5,62.5), (75,62.5), (75,50), (100,75),
            // (75,100), (75,87.5), (25,87.5), (25,100). This is an outline with tips at left, top
            // and right.
            DataSeries2 series = new DataSeries2();
            series.Range = PathSegmentType.PathMove;
            LinkTarget linkTarget2 = new LinkTarget();
            linkTarget2.Address = "l";
            linkTarget2.DisplayText = "y4";
            series.Values.Add(linkTarget2);
            seriesEntry.Items.Add(series);
            // (x1, y2) = (25, 50) and then (x1, y3) = (25, 62.5) form the upper flank of the left
            // tip and its step in to the band.
            DataSeries2 series2 = new DataSeries2();
            series2.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget3 = new LinkTarget();
            linkTarget3.Address = "x1";
            linkTarget3.DisplayText = "y2";
            series2.Values.Add(linkTarget3);
            seriesEntry.Items.Add(series2);
            DataSeries2 series3 = new DataSeries2();
            series3.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget4 = new LinkTarget();
            linkTarget4.Address = "x1";
            linkTarget4.DisplayText = "y3";
            series3.Values.Add(linkTarget4);
            seriesEntry.Items.Add(series3);
            DataSeries2 series4 = new DataSeries2();
            series4.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget5 = new LinkTarget();
            linkTarget5.Address = "x3";
            linkTarget5.DisplayText = "y3";
            series4.Values.Add(linkTarget5);
            seriesEntry.Items.Add(series4);
            // (x3, x1) = (37.5, 25) ends the climb up the left side of the vertical bar, which is
            // 2*dx3 = 25 wide.
            DataSeries2 series5 = new DataSeries2();
            series5.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget6 = new LinkTarget();
            linkTarget6.Address = "x3";
            linkTarget6.DisplayText = "x1";
            series5.Values.Add(linkTarget6);
            seriesEntry.Items.Add(series5);
            DataSeries2 series6 = new DataSeries2();
            series6.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget7 = new LinkTarget();
            linkTarget7.Address = "x2";
            linkTarget7.DisplayText = "x1";
            series6.Values.Add(linkTarget7);
            seriesEntry.Items.Add(series6);
            // (hc, t) = (50, 0) is the top tip. The points before it rise on the left of the
            // vertical bar and the points after it fall on the right.
            DataSeries2 series7 = new DataSeries2();
            series7.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget8 = new LinkTarget();
            linkTarget8.Address = "hc";
            linkTarget8.DisplayText = "t";
            series7.Values.Add(linkTarget8);
            seriesEntry.Items.Add(series7);
            DataSeries2 series8 = new DataSeries2();
            series8.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget9 = new LinkTarget();
            linkTarget9.Address = "x5";
            linkTarget9.DisplayText = "x1";
            series8.Values.Add(linkTarget9);
            seriesEntry.Items.Add(series8);
            DataSeries2 series9 = new DataSeries2();
            series9.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget10 = new LinkTarget();
            linkTarget10.Address = "x4";
            linkTarget10.DisplayText = "x1";
            series9.Values.Add(linkTarget10);
            seriesEntry.Items.Add(series9);
            DataSeries2 series10 = new DataSeries2();
            series10.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget11 = new LinkTarget();
            linkTarget11.Address = "x4";
            linkTarget11.DisplayText = "y3";
            series10.Values.Add(linkTarget11);
            seriesEntry.Items.Add(series10);
            // (x6, y3) = (75, 62.5) returns to the band's upper edge before the right tip begins.
            DataSeries2 series11 = new DataSeries2();
            series11.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget12 = new LinkTarget();
            linkTarget12.Address = "x6";
            linkTarget12.DisplayText = "y3";
            series11.Values.Add(linkTarget12);
            seriesEntry.Items.Add(series11);
            DataSeries2 series12 = new DataSeries2();
            series12.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget13 = new LinkTarget();
            linkTarget13.Address = "x6";
            linkTarget13.DisplayText = "y2";
            series12.Values.Add(linkTarget13);
            seriesEntry.Items.Add(series12);
            // (r, y4) = (100, 75) is the right tip, mirroring the move point at (l, y4) across hc.
            DataSeries2 series13 = new DataSeries2();
            series13.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget14 = new LinkTarget();
            linkTarget14.Address = "r";
            linkTarget14.DisplayText = "y4";
            series13.Values.Add(linkTarget14);
            seriesEntry.Items.Add(series13);
            DataSeries2 series14 = new DataSeries2();
            series14.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget15 = new LinkTarget();
            linkTarget15.Address = "x6";
            linkTarget15.DisplayText = "b";
            series14.Values.Add(linkTarget15);
            seriesEntry.Items.Add(series14);
            DataSeries2 series15 = new DataSeries2();
            series15.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget16 = new LinkTarget();
            linkTarget16.Address = "x6";
            linkTarget16.DisplayText = "y5";
            series15.Values.Add(linkTarget16);
            seriesEntry.Items.Add(series15);
            // (x1, y5) = (25, 87.5) runs along the band's lower edge from right to left.
            DataSeries2 series16 = new DataSeries2();
            series16.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget17 = new LinkTarget();
            linkTarget17.Address = "x1";
            linkTarget17.DisplayText = "y5";
            series16.Values.Add(linkTarget17);
            seriesEntry.Items.Add(series16);
            // The last line ends at (x1, b) = (25, 100), the lower flank of the left tip; no line
            // back to (l, y4) is listed.
            DataSeries2 series17 = new DataSeries2();
            series17.Range = PathSegmentType.PathLine;
            LinkTarget linkTarget18 = new LinkTarget();
            linkTarget18.Address = "x1";
            linkTarget18.DisplayText = "b";
            series17.Values.Add(linkTarget18);
            seriesEntry.Items.Add(series17);
            // The OptionalExtension item is added after the last line point, so it is the final
            // item in the entry.
            OptionalExtension extension = new OptionalExtension();
            seriesEntry.Items.Add(extension);
            chartModel.Entries.Add(seriesEntry);
            return chartModel;
        }
    }
}
