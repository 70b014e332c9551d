/*
 * Builds the description of one preset shape as a ChartModel tree: a right-pointing arrow with a
 * notched shaft that has two thin bars ahead of its left end. The model holds the default adjust
 * values, guide formulas that turn them into coordinates, two adjust handles, four connection
 * sites, a text rectangle and one path. The formulas are strings in the DrawingML guide syntax, so
 * they are only stored here and are evaluated wherever this model is consumed. Each entry names
 * only adjusts, earlier guides or built-in shape values such as w, h, ss, l, r, t, b and vc, so
 * the guide list must keep its order.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a new, unshared model on each call, so a caller can change the result without
        /// affecting later calls.
        /// </summary>
        private ChartModel CreateShapeGeometry4()
        {
            var a = new ChartModel();
            a.Items = new NameValueList();
            a.Items.Items = new List<NameValuePair>();
            // Two adjust values, both defaulting to 50000: adj1 sets the shaft thickness and adj2
            // sets the head length, as the guides below show.
            var t00 = new NameValuePair();
            t00.Name = "adj1";
            t00.Value = "val 50000";
            a.Items.Items.Add(t00);
            var t01 = new NameValuePair();
            t01.Name = "adj2";
            t01.Value = "val 50000";
            a.Items.Items.Add(t01);
            a.SecondaryItems = new NameValueList();
            a.SecondaryItems.Items = new List<NameValuePair>();
            // Caps the head length relative to the width, so a wide shape allows a longer head:
            // 84375*200/100 gives 168750.
            var t02 = new NameValuePair();
            t02.Name = "maxAdj2";
            t02.Value = "*/ 84375 w ss";
            a.SecondaryItems.Items.Add(t02);
            // adj1 is clamped into 0..100000 and adj2 into 0..maxAdj2, so an out-of-range adjust
            // cannot move the points past the shape.
            var t03 = new NameValuePair();
            t03.Name = "a1";
            t03.Value = "pin 0 adj1 100000";
            a.SecondaryItems.Items.Add(t03);
            var t04 = new NameValuePair();
            t04.Name = "a2";
            t04.Value = "pin 0 adj2 maxAdj2";
            a.SecondaryItems.Items.Add(t04);
            // x4 is where the shaft starts, at 5/32 of ss, leaving room for the two bars: 100*5/32
            // gives 15.625.
            var t05 = new NameValuePair();
            t05.Name = "x4";
            t05.Value = "*/ ss 5 32";
            a.SecondaryItems.Items.Add(t05);
            // Head length dx5 = 100*50000/100000 = 50, so the head base is at x5 = 200-50 = 150.
            var t06 = new NameValuePair();
            t06.Name = "dx5";
            t06.Value = "*/ ss a2 100000";
            a.SecondaryItems.Items.Add(t06);
            var t07 = new NameValuePair();
            t07.Name = "x5";
            t07.Value = "+- r 0 dx5";
            a.SecondaryItems.Items.Add(t07);
            // dy1 is half the shaft thickness: 100*50000/200000 = 25, so the shaft runs from y1=25
            // to y2=75 around vc=50.
            var t08 = new NameValuePair();
            t08.Name = "dy1";
            t08.Value = "*/ h a1 200000";
            a.SecondaryItems.Items.Add(t08);
            var t09 = new NameValuePair();
            t09.Name = "y1";
            t09.Value = "+- vc 0 dy1";
            a.SecondaryItems.Items.Add(t09);
            var t10 = new NameValuePair();
            t10.Name = "y2";
            t10.Value = "+- vc dy1 0";
            a.SecondaryItems.Items.Add(t10);
            // dx6 scales the head length by the shaft's share of the half height: 25*50/50 = 25,
            // so x6 = 175. The text rectangle then stops inside the slope of the head.
            var t11 = new NameValuePair();
            t11.Name = "dx6";
            t11.Value = "*/ dy1 dx5 hd2";
            a.SecondaryItems.Items.Add(t11);
            var t12 = new NameValuePair();
            t12.Name = "x6";
            t12.Value = "+- r 0 dx6";
            a.SecondaryItems.Items.Add(t12);
            // Adjust handles. This entry stores the adj1 name, the range 0 to 100000 and a handle
            // position at (l, y1), so dragging it vertically on the left edge changes the
            // thickness.
            a.PlotDetails = new StyleList();
            a.PlotDetails.TextStyles = new List<TextStyle>();
            a.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            var t13 = new TextStyle();
            t13.FontStyle = "adj1";
            t13.Alignment = "0";
            t13.Spacing = "100000";
            t13.Link = new LinkTarget();
            t13.Link.Address = "l";
            t13.Link.DisplayText = "y1";
            a.PlotDetails.TextStyles.Add(t13);
            // Second handle: adj2 with range 0 to maxAdj2, placed at (x5, t) on the head base, so
            // it moves horizontally.
            var t14 = new TextStyle();
            t14.FontFamily = "adj2";
            t14.FontSize = "0";
            t14.FontColor = "maxAdj2";
            t14.Link = new LinkTarget();
            t14.Link.Address = "x5";
            t14.Link.DisplayText = "t";
            a.PlotDetails.TextStyles.Add(t14);
            // Connection sites, each an angle constant and a point. cd4 is 90 degrees, cd2 is 180
            // and 3cd4 is 270. Together they cover the top and bottom of the head base at x5, the
            // left middle and the tip at (r, vc).
            a.LegendDetails = new StyleSet();
            a.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var t15 = new LinkedStyle();
            t15.Name = "3cd4";
            t15.Link = new LinkTarget();
            t15.Link.Address = "x5";
            t15.Link.DisplayText = "t";
            a.LegendDetails.LinkedStyles.Add(t15);
            var t16 = new LinkedStyle();
            t16.Name = "cd2";
            t16.Link = new LinkTarget();
            t16.Link.Address = "l";
            t16.Link.DisplayText = "vc";
            a.LegendDetails.LinkedStyles.Add(t16);
            var t17 = new LinkedStyle();
            t17.Name = "cd4";
            t17.Link = new LinkTarget();
            t17.Link.Address = "x5";
            t17.Link.DisplayText = "b";
            a.LegendDetails.LinkedStyles.Add(t17);
            var t18 = new LinkedStyle();
            t18.Name = "0";
            t18.Link = new LinkTarget();
            t18.Link.Address = "r";
            t18.Link.DisplayText = "vc";
            a.LegendDetails.LinkedStyles.Add(t18);
            // Text rectangle from (x4, y1) to (x6, y2): 15.625..175 by 25..75 in the example, so
            // the text stays inside the shaft and the head.
            a.TitleText = new FontSettings();
            a.TitleText.Family = "x4";
            a.TitleText.Size = "y1";
            a.TitleText.Color = "x6";
            a.TitleText.Style = "y2";
            // A single path made of three figures. Each figure is a move followed by lines, and an
            // OptionalExtension entry follows its last line.
            a.Entries = new List<SeriesEntry>();
            var t19 = new SeriesEntry();
            t19.Items = new List<CloneableBase>();
            // First bar: rectangle from l to ss/32 (3.125 in the example), spanning the shaft
            // height y1..y2.
            var t19s0 = new DataSeries2();
            t19s0.Range = PathSegmentType.PathMove;
            var t19s0p0 = new LinkTarget();
            t19s0p0.Address = "l";
            t19s0p0.DisplayText = "y1";
            t19s0.Values.Add(t19s0p0);
            t19.Items.Add(t19s0);
            var t19s1 = new DataSeries2();
            t19s1.Range = PathSegmentType.PathLine;
            var t19s1p0 = new LinkTarget();
            t19s1p0.Address = "ssd32";
            t19s1p0.DisplayText = "y1";
            t19s1.Values.Add(t19s1p0);
            t19.Items.Add(t19s1);
            var t19s2 = new DataSeries2();
            t19s2.Range = PathSegmentType.PathLine;
            var t19s2p0 = new LinkTarget();
            t19s2p0.Address = "ssd32";
            t19s2p0.DisplayText = "y2";
            t19s2.Values.Add(t19s2p0);
            t19.Items.Add(t19s2);
            var t19s3 = new DataSeries2();
            t19s3.Range = PathSegmentType.PathLine;
            var t19s3p0 = new LinkTarget();
            t19s3p0.Address = "l";
            t19s3p0.DisplayText = "y2";
            t19s3.Values.Add(t19s3p0);
            t19.Items.Add(t19s3);
            // Ends the first bar. The next move starts the second bar.
            var t19s4 = new OptionalExtension();
            t19.Items.Add(t19s4);
            // Second bar: rectangle from ss/16 to ss/8 (6.25 to 12.5), at the same height. The
            // gaps between the bars are what show the notches.
            var t19s5 = new DataSeries2();
            t19s5.Range = PathSegmentType.PathMove;
            var t19s5p0 = new LinkTarget();
            t19s5p0.Address = "ssd16";
            t19s5p0.DisplayText = "y1";
            t19s5.Values.Add(t19s5p0);
            t19.Items.Add(t19s5);
            var t19s6 = new DataSeries2();
            t19s6.Range = PathSegmentType.PathLine;
            var t19s6p0 = new LinkTarget();
            t19s6p0.Address = "ssd8";
            t19s6p0.DisplayText = "y1";
            t19s6.Values.Add(t19s6p0);
            t19.Items.Add(t19s6);
            var t19s7 = new DataSeries2();
            t19s7.Range = PathSegmentType.PathLine;
            var t19s7p0 = new LinkTarget();
            t19s7p0.Address = "ssd8";
            t19s7p0.DisplayText = "y2";
            t19s7.Values.Add(t19s7p0);
            t19.Items.Add(t19s7);
            var t19s8 = new DataSeries2();
            t19s8.Range = PathSegmentType.PathLine;
            var t19s8p0 = new LinkTarget();
            t19s8p0.Address = "ssd16";
            t19s8p0.DisplayText = "y2";
            t19s8.Values.Add(t19s8p0);
            t19.Items.Add(t19s8);
            // Ends the second bar before the arrow outline begins.
            var t19s9 = new OptionalExtension();
            t19.Items.Add(t19s9);
            // Arrow outline, clockwise from the shaft's top-left at (x4, y1). It runs along the
            // shaft top to x5, up to the top edge and out to the tip at (r, vc), then mirrors back
            // to (x4, y2).
            var t19s10 = new DataSeries2();
            t19s10.Range = PathSegmentType.PathMove;
            var t19s10p0 = new LinkTarget();
            t19s10p0.Address = "x4";
            t19s10p0.DisplayText = "y1";
            t19s10.Values.Add(t19s10p0);
            t19.Items.Add(t19s10);
            var t19s11 = new DataSeries2();
            t19s11.Range = PathSegmentType.PathLine;
            var t19s11p0 = new LinkTarget();
            t19s11p0.Address = "x5";
            t19s11p0.DisplayText = "y1";
            t19s11.Values.Add(t19s11p0);
            t19.Items.Add(t19s11);
            var t19s12 = new DataSeries2();
            t19s12.Range = PathSegmentType.PathLine;
            var t19s12p0 = new LinkTarget();
            t19s12p0.Address = "x5";
            t19s12p0.DisplayText = "t";
            t19s12.Values.Add(t19s12p0);
            t19.Items.Add(t19s12);
            var t19s13 = new DataSeries2();
            t19s13.Range = PathSegmentType.PathLine;
            var t19s13p0 = new LinkTarget();
            t19s13p0.Address = "r";
            t19s13p0.DisplayText = "vc";
            t19s13.Values.Add(t19s13p0);
            t19.Items.Add(t19s13);
            // Lower side of the head. The outline mirrors the upper points around vc, so both
            // shaft edges stay symmetric for any adj1.
            var t19s14 = new DataSeries2();
            t19s14.Range = PathSegmentType.PathLine;
            var t19s14p0 = new LinkTarget();
            t19s14p0.Address = "x5";
            t19s14p0.DisplayText = "b";
            t19s14.Values.Add(t19s14p0);
            t19.Items.Add(t19s14);
            var t19s15 = new DataSeries2();
            t19s15.Range = PathSegmentType.PathLine;
            var t19s15p0 = new LinkTarget();
            t19s15p0.Address = "x5";
            t19s15p0.DisplayText = "y2";
            t19s15.Values.Add(t19s15p0);
            t19.Items.Add(t19s15);
            var t19s16 = new DataSeries2();
            t19s16.Range = PathSegmentType.PathLine;
            var t19s16p0 = new LinkTarget();
            t19s16p0.Address = "x4";
            t19s16p0.DisplayText = "y2";
            t19s16.Values.Add(t19s16p0);
            t19.Items.Add(t19s16);
            // Ends the outline figure. The last line returns to x4, so the figure is closed back
            // at its start.
            var t19s17 = new OptionalExtension();
            t19.Items.Add(t19s17);
            a.Entries.Add(t19);
            return a;
        }
    }
}
