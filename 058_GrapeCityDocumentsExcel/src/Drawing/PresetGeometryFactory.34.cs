namespace GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections.Generic;


internal partial class PresetGeometryFactory
{
    /// <summary>
    /// Returns a freshly allocated model with no state shared between calls, so callers may mutate
    /// the result without affecting later calls.
    /// </summary>
    private ChartModel CreateShapeDefinition()
    {
        ChartModel model = new ChartModel();
        // Items holds the adjust defaults, each written as "val N"; later guides and handles refer
        // to them by the names adj1, adj2 and adj3.
        model.Items = new NameValueList();
        model.Items.Items = new List<NameValuePair>();
        // Worked example used through the guides below: take w=200, h=100, so ss=100, wd2=100,
        // r=200, b=100, with these defaults adj1=25000, adj2=50000, adj3=25000.
        NameValuePair adj1 = new NameValuePair();
        adj1.Name = "adj1";
        adj1.Value = "val 25000";
        model.Items.Items.Add(adj1);
        NameValuePair adj2 = new NameValuePair();
        adj2.Name = "adj2";
        adj2.Value = "val 50000";
        model.Items.Items.Add(adj2);
        NameValuePair adj3 = new NameValuePair();
        adj3.Name = "adj3";
        adj3.Value = "val 25000";
        model.Items.Items.Add(adj3);
        // SecondaryItems is the ordered guide list; each formula uses only built-ins, adjust
        // values or guides listed above it, so moving a guide above one it reads breaks that
        // order.
        model.SecondaryItems = new NameValueList();
        model.SecondaryItems.Items = new List<NameValuePair>();
        // maxAdj2 = 50000*w/ss; with the example sizes that is 50000*200/100 = 100000, so a2 =
        // pin(0, 50000, 100000) = 50000.
        NameValuePair maxAdj2Guide = new NameValuePair();
        maxAdj2Guide.Name = "maxAdj2";
        maxAdj2Guide.Value = "*/ 50000 w ss";
        model.SecondaryItems.Items.Add(maxAdj2Guide);
        NameValuePair a2Guide = new NameValuePair();
        a2Guide.Name = "a2";
        a2Guide.Value = "pin 0 adj2 maxAdj2";
        model.SecondaryItems.Items.Add(a2Guide);
        // a1 is capped at 100000 rather than a size-dependent maximum; in the example a1 = 25000.
        NameValuePair a1Guide = new NameValuePair();
        a1Guide.Name = "a1";
        a1Guide.Value = "pin 0 adj1 100000";
        model.SecondaryItems.Items.Add(a1Guide);
        // th and aw convert the clamped percentages into lengths: th = 100*25000/100000 = 25 and
        // aw = 100*50000/100000 = 50.
        NameValuePair thGuide = new NameValuePair();
        thGuide.Name = "th";
        thGuide.Value = "*/ ss a1 100000";
        model.SecondaryItems.Items.Add(thGuide);
        NameValuePair awGuide = new NameValuePair();
        awGuide.Name = "aw";
        awGuide.Value = "*/ ss a2 100000";
        model.SecondaryItems.Items.Add(awGuide);
        // q1 = (th+aw)/4 = 18.75, so wR = wd2 - q1 = 81.25 in the example.
        NameValuePair q1Guide = new NameValuePair();
        q1Guide.Name = "q1";
        q1Guide.Value = "+/ th aw 4";
        model.SecondaryItems.Items.Add(q1Guide);
        NameValuePair wRGuide = new NameValuePair();
        wRGuide.Name = "wR";
        wRGuide.Value = "+- wd2 0 q1";
        model.SecondaryItems.Items.Add(wRGuide);
        // q7 through q11 compute sqrt((2*wR)^2 - th^2): q7 = 162.5, q8 = 26406.25, q9 = 625, q10 =
        // 25781.25, q11 ≈ 160.57; a negative q10 would have no real root.
        NameValuePair q7Guide = new NameValuePair();
        q7Guide.Name = "q7";
        q7Guide.Value = "*/ wR 2 1";
        model.SecondaryItems.Items.Add(q7Guide);
        NameValuePair q8Guide = new NameValuePair();
        q8Guide.Name = "q8";
        q8Guide.Value = "*/ q7 q7 1";
        model.SecondaryItems.Items.Add(q8Guide);
        NameValuePair q9Guide = new NameValuePair();
        q9Guide.Name = "q9";
        q9Guide.Value = "*/ th th 1";
        model.SecondaryItems.Items.Add(q9Guide);
        NameValuePair q10Guide = new NameValuePair();
        q10Guide.Name = "q10";
        q10Guide.Value = "+- q8 0 q9";
        model.SecondaryItems.Items.Add(q10Guide);
        NameValuePair q11Guide = new NameValuePair();
        q11Guide.Name = "q11";
        q11Guide.Value = "sqrt q10";
        model.SecondaryItems.Items.Add(q11Guide);
        // idy = q11*h/q7 ≈ 160.57*100/162.5 ≈ 98.8, and maxAdj3 = 100000*idy/ss ≈ 98800, the upper
        // bound applied when clamping adj3 into a3.
        NameValuePair idyGuide = new NameValuePair();
        idyGuide.Name = "idy";
        idyGuide.Value = "*/ q11 h q7";
        model.SecondaryItems.Items.Add(idyGuide);
        NameValuePair maxAdj3Guide = new NameValuePair();
        maxAdj3Guide.Name = "maxAdj3";
        maxAdj3Guide.Value = "*/ 100000 idy ss";
        model.SecondaryItems.Items.Add(maxAdj3Guide);
        NameValuePair a3Guide = new NameValuePair();
        a3Guide.Name = "a3";
        a3Guide.Value = "pin 0 adj3 maxAdj3";
        model.SecondaryItems.Items.Add(a3Guide);
        // ah is scaled from adj3 directly: 100*25000/100000 = 25 in the example.
        NameValuePair ahGuide = new NameValuePair();
        ahGuide.Name = "ah";
        ahGuide.Value = "*/ ss adj3 100000";
        model.SecondaryItems.Items.Add(ahGuide);
        // x3 = wR + th = 106.25.
        NameValuePair x3Guide = new NameValuePair();
        x3Guide.Name = "x3";
        x3Guide.Value = "+- wR th 0";
        model.SecondaryItems.Items.Add(x3Guide);
        // q2 to q5 give sqrt(h^2 - ah^2) = sqrt(10000 - 625) ≈ 96.82, and dx scales that by wR/h
        // to about 78.67.
        NameValuePair q2Guide = new NameValuePair();
        q2Guide.Name = "q2";
        q2Guide.Value = "*/ h h 1";
        model.SecondaryItems.Items.Add(q2Guide);
        NameValuePair q3Guide = new NameValuePair();
        q3Guide.Name = "q3";
        q3Guide.Value = "*/ ah ah 1";
        model.SecondaryItems.Items.Add(q3Guide);
        NameValuePair q4Guide = new NameValuePair();
        q4Guide.Name = "q4";
        q4Guide.Value = "+- q2 0 q3";
        model.SecondaryItems.Items.Add(q4Guide);
        NameValuePair q5Guide = new NameValuePair();
        q5Guide.Name = "q5";
        q5Guide.Value = "sqrt q4";
        model.SecondaryItems.Items.Add(q5Guide);
        NameValuePair dxGuide = new NameValuePair();
        dxGuide.Name = "dx";
        dxGuide.Value = "*/ q5 wR h";
        model.SecondaryItems.Items.Add(dxGuide);
        // x5 = wR + dx ≈ 159.92 and x7 = x3 + dx ≈ 184.92, two x positions at the height y1.
        NameValuePair x5Guide = new NameValuePair();
        x5Guide.Name = "x5";
        x5Guide.Value = "+- wR dx 0";
        model.SecondaryItems.Items.Add(x5Guide);
        NameValuePair x7Guide = new NameValuePair();
        x7Guide.Name = "x7";
        x7Guide.Value = "+- x3 dx 0";
        model.SecondaryItems.Items.Add(x7Guide);
        // dh is half of aw - th, here 12.5, so x4 = x5 - dh ≈ 147.42 and x8 = x7 + dh ≈ 197.42.
        NameValuePair q6Guide = new NameValuePair();
        q6Guide.Name = "q6";
        q6Guide.Value = "+- aw 0 th";
        model.SecondaryItems.Items.Add(q6Guide);
        NameValuePair dhGuide = new NameValuePair();
        dhGuide.Name = "dh";
        dhGuide.Value = "*/ q6 1 2";
        model.SecondaryItems.Items.Add(dhGuide);
        NameValuePair x4Guide = new NameValuePair();
        x4Guide.Name = "x4";
        x4Guide.Value = "+- x5 0 dh";
        model.SecondaryItems.Items.Add(x4Guide);
        NameValuePair x8Guide = new NameValuePair();
        x8Guide.Name = "x8";
        x8Guide.Value = "+- x7 dh 0";
        model.SecondaryItems.Items.Add(x8Guide);
        // x6 = r - aw/2 = 175 and y1 = b - ah = 75; path segments later pair these with other x
        // positions.
        NameValuePair aw2Guide = new NameValuePair();
        aw2Guide.Name = "aw2";
        aw2Guide.Value = "*/ aw 1 2";
        model.SecondaryItems.Items.Add(aw2Guide);
        NameValuePair x6Guide = new NameValuePair();
        x6Guide.Name = "x6";
        x6Guide.Value = "+- r 0 aw2";
        model.SecondaryItems.Items.Add(x6Guide);
        NameValuePair y1Guide = new NameValuePair();
        y1Guide.Name = "y1";
        y1Guide.Value = "+- b 0 ah";
        model.SecondaryItems.Items.Add(y1Guide);
        // swAng is the at2 angle built from ah and dx, and mswAng is its negation, used as a sweep
        // in the opposite direction.
        NameValuePair swAngGuide = new NameValuePair();
        swAngGuide.Name = "swAng";
        swAngGuide.Value = "at2 ah dx";
        model.SecondaryItems.Items.Add(swAngGuide);
        NameValuePair mswAngGuide = new NameValuePair();
        mswAngGuide.Name = "mswAng";
        mswAngGuide.Value = "+- 0 0 swAng";
        model.SecondaryItems.Items.Add(mswAngGuide);
        // iy = b - idy ≈ 1.2 and ix is the midpoint of wR and x3, 93.75; these form the start
        // point of the second and third paths.
        NameValuePair iyGuide = new NameValuePair();
        iyGuide.Name = "iy";
        iyGuide.Value = "+- b 0 idy";
        model.SecondaryItems.Items.Add(iyGuide);
        NameValuePair ixGuide = new NameValuePair();
        ixGuide.Name = "ix";
        ixGuide.Value = "+/ wR x3 2";
        model.SecondaryItems.Items.Add(ixGuide);
        // q12 = th/2 = 12.5; dang2 is the at2 angle built from idy and q12.
        NameValuePair q12Guide = new NameValuePair();
        q12Guide.Name = "q12";
        q12Guide.Value = "*/ th 1 2";
        model.SecondaryItems.Items.Add(q12Guide);
        NameValuePair dang2Guide = new NameValuePair();
        dang2Guide.Name = "dang2";
        dang2Guide.Value = "at2 idy q12";
        model.SecondaryItems.Items.Add(dang2Guide);
        // 3cd4, cd4 and cd2 are the built-in angles of 270, 90 and 180 degrees, so stAng = 270° +
        // swAng, stAng2 = 270° - dang2, swAng2 = dang2 - 90° and swAng3 = 90° + dang2.
        NameValuePair stAngGuide = new NameValuePair();
        stAngGuide.Name = "stAng";
        stAngGuide.Value = "+- 3cd4 swAng 0";
        model.SecondaryItems.Items.Add(stAngGuide);
        NameValuePair stAng2Guide = new NameValuePair();
        stAng2Guide.Name = "stAng2";
        stAng2Guide.Value = "+- 3cd4 0 dang2";
        model.SecondaryItems.Items.Add(stAng2Guide);
        NameValuePair swAng2Guide = new NameValuePair();
        swAng2Guide.Name = "swAng2";
        swAng2Guide.Value = "+- dang2 0 cd4";
        model.SecondaryItems.Items.Add(swAng2Guide);
        NameValuePair swAng3Guide = new NameValuePair();
        swAng3Guide.Name = "swAng3";
        swAng3Guide.Value = "+- cd4 dang2 0";
        model.SecondaryItems.Items.Add(swAng3Guide);
        // Three entries whose fields hold guide names rather than real text styling; each pairs an
        // adjust name and two limits with a point given as an x guide (Address) and a y guide
        // (DisplayText).
        model.PlotDetails = new StyleList();
        model.PlotDetails.TextStyles = new List<TextStyle>();
        model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
        // Holds adj1, a lower limit of 0 and adj2 as the upper limit, anchored at (x7, y1).
        TextStyle handle1 = new TextStyle();
        handle1.FontFamily = "adj1";
        handle1.FontSize = "0";
        handle1.FontColor = "adj2";
        handle1.Link = new LinkTarget();
        handle1.Link.Address = "x7";
        handle1.Link.DisplayText = "y1";
        model.PlotDetails.TextStyles.Add(handle1);
        // Holds adj2 with limits 0 and maxAdj2, matching the pin used for a2, anchored at (x4, b).
        TextStyle handle2 = new TextStyle();
        handle2.FontFamily = "adj2";
        handle2.FontSize = "0";
        handle2.FontColor = "maxAdj2";
        handle2.Link = new LinkTarget();
        handle2.Link.Address = "x4";
        handle2.Link.DisplayText = "b";
        model.PlotDetails.TextStyles.Add(handle2);
        // Uses FontStyle, Alignment and Spacing instead of FontFamily, FontSize and FontColor, so
        // a reader of this list has to tell the third entry apart by which fields are set; its
        // upper limit is maxAdj3.
        TextStyle handle3 = new TextStyle();
        handle3.FontStyle = "adj3";
        handle3.Alignment = "0";
        handle3.Spacing = "maxAdj3";
        handle3.Link = new LinkTarget();
        handle3.Link.Address = "r";
        handle3.Link.DisplayText = "y1";
        model.PlotDetails.TextStyles.Add(handle3);
        // Five entries, each pairing an angle name (3cd4, cd4 or 0) with a point built from
        // guides, such as (ix, t) and (x8, y1).
        model.LegendDetails = new StyleSet();
        model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
        LinkedStyle site1 = new LinkedStyle();
        site1.Name = "3cd4";
        site1.Link = new LinkTarget();
        site1.Link.Address = "ix";
        site1.Link.DisplayText = "t";
        model.LegendDetails.LinkedStyles.Add(site1);
        LinkedStyle site2 = new LinkedStyle();
        site2.Name = "cd4";
        site2.Link = new LinkTarget();
        site2.Link.Address = "q12";
        site2.Link.DisplayText = "b";
        model.LegendDetails.LinkedStyles.Add(site2);
        LinkedStyle site3 = new LinkedStyle();
        site3.Name = "cd4";
        site3.Link = new LinkTarget();
        site3.Link.Address = "x4";
        site3.Link.DisplayText = "y1";
        model.LegendDetails.LinkedStyles.Add(site3);
        LinkedStyle site4 = new LinkedStyle();
        site4.Name = "cd4";
        site4.Link = new LinkTarget();
        site4.Link.Address = "x6";
        site4.Link.DisplayText = "b";
        model.LegendDetails.LinkedStyles.Add(site4);
        LinkedStyle site5 = new LinkedStyle();
        site5.Name = "0";
        site5.Link = new LinkTarget();
        site5.Link.Address = "x8";
        site5.Link.DisplayText = "y1";
        model.LegendDetails.LinkedStyles.Add(site5);
        // The four fields name the built-in left, top, right and bottom edges, so this region
        // spans the whole shape box.
        model.TitleText = new FontSettings();
        model.TitleText.Family = "l";
        model.TitleText.Size = "t";
        model.TitleText.Color = "r";
        model.TitleText.Style = "b";
        // Three paths are added in order; each lists its segments in Items, where a DataSeries2 is
        // a move or line to one point, a CellTextStyle is an arc and an OptionalExtension closes
        // the figure.
        model.Entries = new List<SeriesEntry>();
        // The first path starts at (x6, b), runs to the two points at height y1, arcs, rises to
        // (x3, t), arcs back and closes.
        SeriesEntry path1 = new SeriesEntry();
        path1.IsVisible = false;
        path1.IsLocked = false;
        path1.Items = new List<CloneableBase>();
        DataSeries2 move1 = new DataSeries2();
        move1.Range = PathSegmentType.PathMove;
        LinkTarget point1 = new LinkTarget();
        point1.Address = "x6";
        point1.DisplayText = "b";
        move1.Values.Add(point1);
        path1.Items.Add(move1);
        DataSeries2 line1 = new DataSeries2();
        line1.Range = PathSegmentType.PathLine;
        LinkTarget point2 = new LinkTarget();
        point2.Address = "x4";
        point2.DisplayText = "y1";
        line1.Values.Add(point2);
        path1.Items.Add(line1);
        DataSeries2 line2 = new DataSeries2();
        line2.Range = PathSegmentType.PathLine;
        LinkTarget point3 = new LinkTarget();
        point3.Address = "x5";
        point3.DisplayText = "y1";
        line2.Values.Add(point3);
        path1.Items.Add(line2);
        // Arc fields hold guide names: extents wR and h, start angle stAng and sweep mswAng; the
        // same four-name pattern is used by every arc below.
        CellTextStyle arc1 = new CellTextStyle();
        arc1.FontName = "wR";
        arc1.FontSize = "h";
        arc1.FontColor = "stAng";
        arc1.FontStyle = "mswAng";
        path1.Items.Add(arc1);
        DataSeries2 line3 = new DataSeries2();
        line3.Range = PathSegmentType.PathLine;
        LinkTarget point4 = new LinkTarget();
        point4.Address = "x3";
        point4.DisplayText = "t";
        line3.Values.Add(point4);
        path1.Items.Add(line3);
        CellTextStyle arc2 = new CellTextStyle();
        arc2.FontName = "wR";
        arc2.FontSize = "h";
        arc2.FontColor = "3cd4";
        arc2.FontStyle = "swAng";
        path1.Items.Add(arc2);
        DataSeries2 line4 = new DataSeries2();
        line4.Range = PathSegmentType.PathLine;
        LinkTarget point5 = new LinkTarget();
        point5.Address = "x8";
        point5.DisplayText = "y1";
        line4.Values.Add(point5);
        path1.Items.Add(line4);
        // Closing returns the pen to (x6, b), the point the move started from.
        OptionalExtension close1 = new OptionalExtension();
        path1.Items.Add(close1);
        model.Entries.Add(path1);
        // Enum.Parse matches the name against ColorModification members and throws
        // ArgumentException if none matches, so the string must keep that member's exact spelling.
        SeriesEntry path2 = new SeriesEntry();
        path2.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "darkenLess");
        path2.IsVisible = false;
        path2.IsLocked = false;
        path2.Items = new List<CloneableBase>();
        // The second path starts at (ix, iy), arcs with stAng2 and swAng2, drops to (l, b), arcs
        // from 180 degrees by swAng3 and closes.
        DataSeries2 move2 = new DataSeries2();
        move2.Range = PathSegmentType.PathMove;
        LinkTarget point6 = new LinkTarget();
        point6.Address = "ix";
        point6.DisplayText = "iy";
        move2.Values.Add(point6);
        path2.Items.Add(move2);
        CellTextStyle arc3 = new CellTextStyle();
        arc3.FontName = "wR";
        arc3.FontSize = "h";
        arc3.FontColor = "stAng2";
        arc3.FontStyle = "swAng2";
        path2.Items.Add(arc3);
        DataSeries2 line5 = new DataSeries2();
        line5.Range = PathSegmentType.PathLine;
        LinkTarget point7 = new LinkTarget();
        point7.Address = "l";
        point7.DisplayText = "b";
        line5.Values.Add(point7);
        path2.Items.Add(line5);
        CellTextStyle arc4 = new CellTextStyle();
        arc4.FontName = "wR";
        arc4.FontSize = "h";
        arc4.FontColor = "cd2";
        arc4.FontStyle = "swAng3";
        path2.Items.Add(arc4);
        OptionalExtension close2 = new OptionalExtension();
        path2.Items.Add(close2);
        model.Entries.Add(path2);
        // The third path keeps IsVisible at its default, unlike the first two, and uses the "none"
        // member for Kind.
        SeriesEntry path3 = new SeriesEntry();
        path3.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none");
        path3.IsLocked = false;
        path3.Items = new List<CloneableBase>();
        // Its first four segments repeat the second path's move, arc, line and arc, except that
        // the last arc sweeps a fixed cd4 instead of swAng3.
        DataSeries2 move3 = new DataSeries2();
        move3.Range = PathSegmentType.PathMove;
        LinkTarget point8 = new LinkTarget();
        point8.Address = "ix";
        point8.DisplayText = "iy";
        move3.Values.Add(point8);
        path3.Items.Add(move3);
        CellTextStyle arc5 = new CellTextStyle();
        arc5.FontName = "wR";
        arc5.FontSize = "h";
        arc5.FontColor = "stAng2";
        arc5.FontStyle = "swAng2";
        path3.Items.Add(arc5);
        DataSeries2 line6 = new DataSeries2();
        line6.Range = PathSegmentType.PathLine;
        LinkTarget point9 = new LinkTarget();
        point9.Address = "l";
        point9.DisplayText = "b";
        line6.Values.Add(point9);
        path3.Items.Add(line6);
        CellTextStyle arc6 = new CellTextStyle();
        arc6.FontName = "wR";
        arc6.FontSize = "h";
        arc6.FontColor = "cd2";
        arc6.FontStyle = "cd4";
        path3.Items.Add(arc6);
        // From here it repeats the first path's segments up to (x8, y1), then adds lines through
        // (x6, b), (x4, y1) and (x5, y1).
        DataSeries2 line7 = new DataSeries2();
        line7.Range = PathSegmentType.PathLine;
        LinkTarget point10 = new LinkTarget();
        point10.Address = "x3";
        point10.DisplayText = "t";
        line7.Values.Add(point10);
        path3.Items.Add(line7);
        CellTextStyle arc7 = new CellTextStyle();
        arc7.FontName = "wR";
        arc7.FontSize = "h";
        arc7.FontColor = "3cd4";
        arc7.FontStyle = "swAng";
        path3.Items.Add(arc7);
        DataSeries2 line8 = new DataSeries2();
        line8.Range = PathSegmentType.PathLine;
        LinkTarget point11 = new LinkTarget();
        point11.Address = "x8";
        point11.DisplayText = "y1";
        line8.Values.Add(point11);
        path3.Items.Add(line8);
        DataSeries2 line9 = new DataSeries2();
        line9.Range = PathSegmentType.PathLine;
        LinkTarget point12 = new LinkTarget();
        point12.Address = "x6";
        point12.DisplayText = "b";
        line9.Values.Add(point12);
        path3.Items.Add(line9);
        DataSeries2 line10 = new DataSeries2();
        line10.Range = PathSegmentType.PathLine;
        LinkTarget point13 = new LinkTarget();
        point13.Address = "x4";
        point13.DisplayText = "y1";
        line10.Values.Add(point13);
        path3.Items.Add(line10);
        DataSeries2 line11 = new DataSeries2();
        line11.Range = PathSegmentType.PathLine;
        LinkTarget point14 = new LinkTarget();
        point14.Address = "x5";
        point14.DisplayText = "y1";
        line11.Values.Add(point14);
        path3.Items.Add(line11);
        // The path ends with the same arc as the first path's first arc and has no closing
        // segment, so the figure stays open.
        CellTextStyle arc8 = new CellTextStyle();
        arc8.FontName = "wR";
        arc8.FontSize = "h";
        arc8.FontColor = "stAng";
        arc8.FontStyle = "mswAng";
        path3.Items.Add(arc8);
        // The returned model holds only formula strings; every length and angle is computed later
        // from the actual shape size.
        model.Entries.Add(path3);
        return model;
    }
}
