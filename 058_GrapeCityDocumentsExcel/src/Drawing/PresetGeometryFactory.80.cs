/*
 * Builds the definition of a preset shape whose outline is a cross of four arrows pointing left,
 * up, right and down from the centre. The method fills one ChartModel in order: three adjust
 * defaults, guide formulas that derive coordinates from those adjusts and the built-in shape
 * names, three drag handles, four connection sites, a text rectangle, and one closed path of 24
 * points. Every coordinate is held as a name or formula string rather than a number, so it only
 * yields numbers once evaluated against a concrete width and height. Each call creates and returns
 * a new model and touches no shared state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Common;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Text;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    internal partial class PresetGeometryFactory
    {

        /// <summary>
        /// Returns a fully populated model on each call. The result never depends on input or on
        /// object state, so later changes to one returned model do not affect another.
        /// </summary>
        private ChartModel BuildGeometryDefinition2()
        {
            ChartModel geometry = new ChartModel();

            // Adjust defaults, each in the form "val n" in thousandths of a percent. All three
            // start at 22500, that is 22.5%, and the guides below clamp them before use.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            var adj1 = new NameValuePair();
            adj1.Name = "adj1";
            adj1.Value = "val 22500";
            geometry.Items.Items.Add(adj1);
            var adj2 = new NameValuePair();
            adj2.Name = "adj2";
            adj2.Value = "val 22500";
            geometry.Items.Items.Add(adj2);
            var adj3 = new NameValuePair();
            adj3.Name = "adj3";
            adj3.Value = "val 22500";
            geometry.Items.Items.Add(adj3);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // Clamps adj2 to 0..50000, so each arrowhead can be at most as wide as the shorter
            // side. With the default, a2 = 22500.
            var guideA2 = new NameValuePair();
            guideA2.Name = "a2";
            guideA2.Value = "pin 0 adj2 50000";
            geometry.SecondaryItems.Items.Add(guideA2);
            // adj1 sets the arrow shaft thickness and may not exceed twice a2, so the shaft can
            // never be wider than the head. Default: maxAdj1 = 22500*2/1 = 45000, and a1 = pin 0
            // 22500 45000 = 22500.
            var guideMaxAdj1 = new NameValuePair();
            guideMaxAdj1.Name = "maxAdj1";
            guideMaxAdj1.Value = "*/ a2 2 1";
            geometry.SecondaryItems.Items.Add(guideMaxAdj1);
            var guideA1 = new NameValuePair();
            guideA1.Name = "a1";
            guideA1.Value = "pin 0 adj1 maxAdj1";
            geometry.SecondaryItems.Items.Add(guideA1);
            // Whatever the shaft does not use is split between two opposite arrowheads, so adj3 is
            // limited to half the remainder. Default: q1 = 100000-45000 = 55000 and maxAdj3 =
            // 27500, so a3 stays 22500.
            var guideQ1 = new NameValuePair();
            guideQ1.Name = "q1";
            guideQ1.Value = "+- 100000 0 maxAdj1";
            geometry.SecondaryItems.Items.Add(guideQ1);
            var guideMaxAdj3 = new NameValuePair();
            guideMaxAdj3.Name = "maxAdj3";
            guideMaxAdj3.Value = "*/ q1 1 2";
            geometry.SecondaryItems.Items.Add(guideMaxAdj3);
            var guideA3 = new NameValuePair();
            guideA3.Name = "a3";
            guideA3.Value = "pin 0 adj3 maxAdj3";
            geometry.SecondaryItems.Items.Add(guideA3);
            // Worked example for a 200 by 100 shape with default adjusts: ss = 100, so x1 = 22.5.
            // That is the arrowhead length, used both as an x offset from the left and as a y
            // offset from the top.
            var guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ ss a3 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            // dx2 is the arrowhead half-width: 100*22500/100000 = 22.5, giving x2 = 77.5 and x5 =
            // 122.5 around hc = 100.
            var guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(guideDx2);
            var guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideX2);
            var guideX5 = new NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(guideX5);
            // dx3 is the shaft half-thickness. The divisor 200000 halves a1: 100*22500/200000 =
            // 11.25, giving x3 = 88.75 and x4 = 111.25.
            var guideDx3 = new NameValuePair();
            guideDx3.Name = "dx3";
            guideDx3.Value = "*/ ss a1 200000";
            geometry.SecondaryItems.Items.Add(guideDx3);
            var guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "+- hc 0 dx3";
            geometry.SecondaryItems.Items.Add(guideX3);
            var guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- hc dx3 0";
            geometry.SecondaryItems.Items.Add(guideX4);
            // x6 is where the right arrowhead starts: 200-22.5 = 177.5.
            var guideX6 = new NameValuePair();
            guideX6.Name = "x6";
            guideX6.Value = "+- r 0 x1";
            geometry.SecondaryItems.Items.Add(guideX6);
            // Vertical offsets reuse dx2 and dx3 measured from vc = 50. In the example, y2 = 27.5,
            // y5 = 72.5, y3 = 38.75 and y4 = 61.25.
            var guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- vc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideY2);
            var guideY5 = new NameValuePair();
            guideY5.Name = "y5";
            guideY5.Value = "+- vc dx2 0";
            geometry.SecondaryItems.Items.Add(guideY5);
            var guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+- vc 0 dx3";
            geometry.SecondaryItems.Items.Add(guideY3);
            var guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- vc dx3 0";
            geometry.SecondaryItems.Items.Add(guideY4);
            var guideY6 = new NameValuePair();
            guideY6.Name = "y6";
            // y6 mirrors x1 from the bottom edge, so it is the y coordinate where the bottom
            // arrowhead starts: 100-22.5 = 77.5.
            guideY6.Value = "+- b 0 x1";
            geometry.SecondaryItems.Items.Add(guideY6);
            // il scales x1 by dx3/dx2, which places the left edge of the text rectangle where the
            // shaft line meets the arrowhead slope. In the example, 11.25*22.5/22.5 = 11.25, and
            // ir = 200-11.25 = 188.75.
            var guideIl = new NameValuePair();
            guideIl.Name = "il";
            guideIl.Value = "*/ dx3 x1 dx2";
            geometry.SecondaryItems.Items.Add(guideIl);
            var guideIr = new NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+- r 0 il";
            geometry.SecondaryItems.Items.Add(guideIr);
            // Drag handles. The first two store the adjust name, lower bound and upper bound in
            // FontFamily, FontSize and FontColor, and their handle position in Link as x (Address)
            // and y (DisplayText).
            geometry.PlotDetails=new StyleList();
            geometry.PlotDetails.TextStyles=new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles=new List<ParagraphStyle>();
            // Handle for adj1, bounded by the guide maxAdj1 rather than a constant. It sits at
            // (x3, x1), the top-left corner of the shaft where it meets the top arrowhead.
            var handle1 = new TextStyle();
            handle1.FontFamily = "adj1";
            handle1.FontSize="0";
            handle1.FontColor="maxAdj1";
            handle1.Link=new LinkTarget();
            handle1.Link.Address="x3";
            handle1.Link.DisplayText="x1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // Handle for adj2 with a fixed upper bound of 50000. It sits at (x2, t), a point on
            // the top edge.
            var handle2 = new TextStyle();
            handle2.FontFamily = "adj2";
            handle2.FontSize="0";
            handle2.FontColor="50000";
            handle2.Link=new LinkTarget();
            handle2.Link.Address="x2";
            handle2.Link.DisplayText="t";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // The adj3 handle fills FontStyle, Alignment and Spacing instead of the three
            // properties used above, with the same meaning of name, lower bound and upper bound.
            // Changing one group of slots does not affect the other. It sits at (r, x1) on the
            // right edge.
            var handle3 = new TextStyle();
            handle3.FontStyle = "adj3";
            handle3.Alignment="0";
            handle3.Spacing="maxAdj3";
            handle3.Link=new LinkTarget();
            handle3.Link.Address="r";
            handle3.Link.DisplayText="x1";
            geometry.PlotDetails.TextStyles.Add(handle3);
            // Connection sites, each named by an angle constant in 60000ths of a degree: 3cd4 is
            // 270, cd2 is 180, cd4 is 90, and 0 is 0. Each one is placed at an arrow tip, so
            // connectors attach to the four points of the cross.
            geometry.LegendDetails=new StyleSet();
            geometry.LegendDetails.LinkedStyles=new List<LinkedStyle>();
            var connectionTop = new LinkedStyle();
            connectionTop.Name="3cd4";
            connectionTop.Link=new LinkTarget();
            connectionTop.Link.Address="hc";
            connectionTop.Link.DisplayText="t";
            geometry.LegendDetails.LinkedStyles.Add(connectionTop);
            var connectionLeft = new LinkedStyle();
            connectionLeft.Name="cd2";
            connectionLeft.Link=new LinkTarget();
            connectionLeft.Link.Address="l";
            connectionLeft.Link.DisplayText="vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionLeft);
            var connectionBottom = new LinkedStyle();
            connectionBottom.Name="cd4";
            connectionBottom.Link=new LinkTarget();
            connectionBottom.Link.Address="hc";
            connectionBottom.Link.DisplayText="b";
            geometry.LegendDetails.LinkedStyles.Add(connectionBottom);
            var connectionRight = new LinkedStyle();
            connectionRight.Name="0";
            connectionRight.Link=new LinkTarget();
            connectionRight.Link.Address="r";
            connectionRight.Link.DisplayText="vc";
            geometry.LegendDetails.LinkedStyles.Add(connectionRight);
            // Text rectangle, given as left, top, right and bottom in Family, Size, Color and
            // Style. It spans the horizontal shaft between the slopes, from il to ir and from y3
            // to y4.
            geometry.TitleText=new FontSettings();
            geometry.TitleText.Family="il";
            geometry.TitleText.Size="y3";
            geometry.TitleText.Color="ir";
            geometry.TitleText.Style="y4";
            // One closed path, traced clockwise from the left arrow tip. Each DataSeries2 holds
            // one point with x in Address and y in DisplayText, and Range marks it as a move or a
            // line.
            geometry.Entries=new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items=new List<CloneableBase>();
            // The single move starts at the left tip (l, vc). Every later point is a straight
            // line, so the outline has no curves.
            var moveStart = new DataSeries2();
            moveStart.Range=PathSegmentType.PathMove;
            var moveStartPoint = new LinkTarget();
            moveStartPoint.Address="l";
            moveStartPoint.DisplayText="vc";
            moveStart.Values.Add(moveStartPoint);
            path.Items.Add(moveStart);
            var line1 = new DataSeries2();
            line1.Range=PathSegmentType.PathLine;
            var point1 = new LinkTarget();
            point1.Address="x1";
            point1.DisplayText="y2";
            line1.Values.Add(point1);
            path.Items.Add(line1);
            var line2 = new DataSeries2();
            line2.Range=PathSegmentType.PathLine;
            var point2 = new LinkTarget();
            point2.Address="x1";
            point2.DisplayText="y3";
            line2.Values.Add(point2);
            path.Items.Add(line2);
            var line3 = new DataSeries2();
            line3.Range=PathSegmentType.PathLine;
            var point3 = new LinkTarget();
            point3.Address="x3";
            point3.DisplayText="y3";
            line3.Values.Add(point3);
            path.Items.Add(line3);
            // Up the left side of the vertical shaft to the base of the top arrowhead at y = x1,
            // then out to its corner x2.
            var line4 = new DataSeries2();
            line4.Range=PathSegmentType.PathLine;
            var point4 = new LinkTarget();
            point4.Address="x3";
            point4.DisplayText="x1";
            line4.Values.Add(point4);
            path.Items.Add(line4);
            var line5 = new DataSeries2();
            line5.Range=PathSegmentType.PathLine;
            var point5 = new LinkTarget();
            point5.Address="x2";
            point5.DisplayText="x1";
            line5.Values.Add(point5);
            path.Items.Add(line5);
            var line6 = new DataSeries2();
            line6.Range=PathSegmentType.PathLine;
            var point6 = new LinkTarget();
            point6.Address="hc";
            point6.DisplayText="t";
            line6.Values.Add(point6);
            // Top tip at (hc, t). The sequence then mirrors across hc to x5 and x4 before running
            // right along the shaft edge y3.
            path.Items.Add(line6);
            var line7 = new DataSeries2();
            line7.Range=PathSegmentType.PathLine;
            var point7 = new LinkTarget();
            point7.Address="x5";
            point7.DisplayText="x1";
            line7.Values.Add(point7);
            path.Items.Add(line7);
            var line8 = new DataSeries2();
            line8.Range=PathSegmentType.PathLine;
            var point8 = new LinkTarget();
            point8.Address="x4";
            point8.DisplayText="x1";
            line8.Values.Add(point8);
            path.Items.Add(line8);
            var line9 = new DataSeries2();
            line9.Range=PathSegmentType.PathLine;
            var point9 = new LinkTarget();
            point9.Address="x4";
            point9.DisplayText="y3";
            line9.Values.Add(point9);
            path.Items.Add(line9);
            var line10 = new DataSeries2();
            line10.Range=PathSegmentType.PathLine;
            var point10 = new LinkTarget();
            point10.Address="x6";
            point10.DisplayText="y3";
            line10.Values.Add(point10);
            path.Items.Add(line10);
            var line11 = new DataSeries2();
            line11.Range=PathSegmentType.PathLine;
            var point11 = new LinkTarget();
            point11.Address="x6";
            point11.DisplayText="y2";
            line11.Values.Add(point11);
            path.Items.Add(line11);
            var line12 = new DataSeries2();
            line12.Range=PathSegmentType.PathLine;
            var point12 = new LinkTarget();
            point12.Address="r";
            point12.DisplayText="vc";
            line12.Values.Add(point12);
            // Right tip at (r, vc). It is followed by the lower half of the right arrowhead at y5,
            // then back along y4.
            path.Items.Add(line12);
            var line13 = new DataSeries2();
            line13.Range=PathSegmentType.PathLine;
            var point13 = new LinkTarget();
            point13.Address="x6";
            point13.DisplayText="y5";
            line13.Values.Add(point13);
            path.Items.Add(line13);
            var line14 = new DataSeries2();
            line14.Range=PathSegmentType.PathLine;
            var point14 = new LinkTarget();
            point14.Address="x6";
            point14.DisplayText="y4";
            line14.Values.Add(point14);
            path.Items.Add(line14);
            var line15 = new DataSeries2();
            line15.Range=PathSegmentType.PathLine;
            var point15 = new LinkTarget();
            point15.Address="x4";
            point15.DisplayText="y4";
            line15.Values.Add(point15);
            path.Items.Add(line15);
            var line16 = new DataSeries2();
            line16.Range=PathSegmentType.PathLine;
            var point16 = new LinkTarget();
            point16.Address="x4";
            point16.DisplayText="y6";
            line16.Values.Add(point16);
            // Down to y6, the base of the bottom arrowhead, whose tip is (hc, b). The outline then
            // returns through x2 and x3, mirroring the top arrow.
            path.Items.Add(line16);
            var line17 = new DataSeries2();
            line17.Range=PathSegmentType.PathLine;
            var point17 = new LinkTarget();
            point17.Address="x5";
            point17.DisplayText="y6";
            line17.Values.Add(point17);
            path.Items.Add(line17);
            var line18 = new DataSeries2();
            line18.Range=PathSegmentType.PathLine;
            var point18 = new LinkTarget();
            point18.Address="hc";
            point18.DisplayText="b";
            line18.Values.Add(point18);
            path.Items.Add(line18);
            var line19 = new DataSeries2();
            line19.Range=PathSegmentType.PathLine;
            var point19 = new LinkTarget();
            point19.Address="x2";
            point19.DisplayText="y6";
            line19.Values.Add(point19);
            path.Items.Add(line19);
            var line20 = new DataSeries2();
            line20.Range=PathSegmentType.PathLine;
            var point20 = new LinkTarget();
            point20.Address="x3";
            point20.DisplayText="y6";
            line20.Values.Add(point20);
            path.Items.Add(line20);
            var line21 = new DataSeries2();
            line21.Range=PathSegmentType.PathLine;
            var point21 = new LinkTarget();
            point21.Address="x3";
            point21.DisplayText="y4";
            line21.Values.Add(point21);
            path.Items.Add(line21);
            var line22 = new DataSeries2();
            line22.Range=PathSegmentType.PathLine;
            var point22 = new LinkTarget();
            point22.Address="x1";
            point22.DisplayText="y4";
            line22.Values.Add(point22);
            path.Items.Add(line22);
            var line23 = new DataSeries2();
            line23.Range=PathSegmentType.PathLine;
            var point23 = new LinkTarget();
            point23.Address="x1";
            point23.DisplayText="y5";
            // Last point (x1, y5) is the lower corner of the left arrowhead, which completes 24
            // points in all.
            line23.Values.Add(point23);
            path.Items.Add(line23);
            // The final item, named close, ends the outline after (x1, y5), so the shape is a
            // closed path.
            var close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);

            // The caller receives the model with every section filled and with all its lists
            // created in this method.
            return geometry;
        }
    }
}
