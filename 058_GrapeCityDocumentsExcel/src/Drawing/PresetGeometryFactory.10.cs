/*
 * Builds, on every call, a fresh ChartModel that describes a preset shape in DrawingML shape-guide
 * form: named guide formulas, four edge-midpoint anchors, a text rectangle and four path entries.
 * The guide formulas in SecondaryItems are kept as strings, and every point and arc in the entries
 * names one of those guides or a built-in such as l, t, r, b, hc, vc or ss. The first three
 * entries draw the same curved mark with a stem and a round dot, and differ only in IsVisible,
 * IsLocked and Kind. The first and fourth entries also trace the bounding rectangle. The order of
 * guides and of path items is significant.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Fills the model in a fixed order: guides, anchors, text rectangle, then entries. Every
        /// reference is a plain string, so nothing here evaluates a formula or checks that a
        /// referenced guide name exists; a misspelled name compiles and runs without complaint in
        /// this method.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildShapeDefinition3()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel shape = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            // The list starts empty and is filled with Add, so the guides keep their insertion
            // order. Each formula refers only to built-ins or to guides added above it, and that
            // order has to be kept when a guide is inserted or moved.
            shape.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            shape.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair> { };
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair dx2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dx2Guide.Name = "dx2";
            dx2Guide.Value = "*/ ss 3 8";
            shape.SecondaryItems.Items.Add(dx2Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g9Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g9Guide.Name = "g9";
            // g9 = vc + 0 - dx2 shifts the drawing up from the vertical centre. In the 112 square
            // vc = 56, so g9 = 56 - 42 = 14. g11 below does the same horizontally from hc and is
            // also 14 in a square shape, which keeps the mark centred both ways.
            g9Guide.Value = "+- vc 0 dx2";
            shape.SecondaryItems.Items.Add(g9Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g11Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g11Guide.Name = "g11";
            g11Guide.Value = "+- hc 0 dx2";
            shape.SecondaryItems.Items.Add(g11Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g13Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g13Guide.Name = "g13";
            // g13 = ss*3/4 is the base that the proportions below scale from: 112*3/4 = 84. The
            // sizes of the mark's parts follow this guide, while its placement comes from g9 and
            // g11.
            g13Guide.Value = "*/ ss 3 4";
            shape.SecondaryItems.Items.Add(g13Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g14Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g14Guide.Name = "g14";
            // With g13 = 84 the fractions work out to g14 = 84/7 = 12, g15 = 84*3/14 = 18, g16 =
            // 84*2/7 = 24, g19 = 36 and g20 = 48. Every divisor divides 84 evenly, so no rounding
            // enters the example.
            g14Guide.Value = "*/ g13 1 7";
            shape.SecondaryItems.Items.Add(g14Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g15Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g15Guide.Name = "g15";
            g15Guide.Value = "*/ g13 3 14";
            shape.SecondaryItems.Items.Add(g15Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g16Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g16Guide.Name = "g16";
            g16Guide.Value = "*/ g13 2 7";
            shape.SecondaryItems.Items.Add(g16Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g19Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g19Guide.Name = "g19";
            g19Guide.Value = "*/ g13 3 7";
            shape.SecondaryItems.Items.Add(g19Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g20Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g20Guide.Name = "g20";
            g20Guide.Value = "*/ g13 4 7";
            shape.SecondaryItems.Items.Add(g20Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g21Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g21Guide.Name = "g21";
            // g21 = 84*17/28 = 51, g23 = 84*21/28 = 63 and g24 = 84*11/14 = 66; they become
            // vertical distances below g9 for the stem and the dot.
            g21Guide.Value = "*/ g13 17 28";
            shape.SecondaryItems.Items.Add(g21Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g23Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g23Guide.Name = "g23";
            g23Guide.Value = "*/ g13 21 28";
            shape.SecondaryItems.Items.Add(g23Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g24Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g24Guide.Name = "g24";
            g24Guide.Value = "*/ g13 11 14";
            shape.SecondaryItems.Items.Add(g24Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g27Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g27Guide.Name = "g27";
            // From here on the guides are absolute positions. The vertical ones add a distance to
            // g9, and the horizontal ones add a distance to g11. In the 112 example g27 = 14 + 24
            // = 38, g29 = 14 + 51 = 65, g30 = 14 + 63 = 77 and g31 = 14 + 66 = 80.
            g27Guide.Value = "+- g9 g16 0";
            shape.SecondaryItems.Items.Add(g27Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g29Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g29Guide.Name = "g29";
            g29Guide.Value = "+- g9 g21 0";
            shape.SecondaryItems.Items.Add(g29Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g30Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g30Guide.Name = "g30";
            g30Guide.Value = "+- g9 g23 0";
            shape.SecondaryItems.Items.Add(g30Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g31Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g31Guide.Name = "g31";
            g31Guide.Value = "+- g9 g24 0";
            shape.SecondaryItems.Items.Add(g31Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g33Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g33Guide.Name = "g33";
            // g33 = g11 + g15 = 14 + 18 = 32 is the x of the mark's start point. The next two
            // guides, g36 = 14 + 36 = 50 and g37 = 14 + 48 = 62, are the stem's two x values.
            g33Guide.Value = "+- g11 g15 0";
            shape.SecondaryItems.Items.Add(g33Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g36Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g36Guide.Name = "g36";
            g36Guide.Value = "+- g11 g19 0";
            shape.SecondaryItems.Items.Add(g36Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g37Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g37Guide.Name = "g37";
            g37Guide.Value = "+- g11 g20 0";
            shape.SecondaryItems.Items.Add(g37Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g41Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g41Guide.Name = "g41";
            // g41 = 84/14 = 6 and g42 = 84*3/28 = 9 are the small radii for the tight arcs and the
            // dot. They come last but reference only g13, so their position still satisfies the
            // ordering rule.
            g41Guide.Value = "*/ g13 1 14";
            shape.SecondaryItems.Items.Add(g41Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair g42Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            g42Guide.Name = "g42";
            g42Guide.Value = "*/ g13 3 28";
            shape.SecondaryItems.Items.Add(g42Guide);
            // Each of the four LinkedStyles pairs a Name holding an angle name (0, cd4, cd2, 3cd4)
            // with a LinkTarget at an edge midpoint. The midpoints are right, bottom, left and
            // top, in that order. Address holds the x and DisplayText the y, the same convention
            // every point in this method uses.
            shape.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            shape.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle> { };
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle rightStyle = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightStyle.Name = "0";
            rightStyle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightStyle.Link.Address = "r";
            rightStyle.Link.DisplayText = "vc";
            shape.LegendDetails.LinkedStyles.Add(rightStyle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle bottomStyle = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomStyle.Name = "cd4";
            bottomStyle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomStyle.Link.Address = "hc";
            bottomStyle.Link.DisplayText = "b";
            shape.LegendDetails.LinkedStyles.Add(bottomStyle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle leftStyle = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftStyle.Name = "cd2";
            leftStyle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftStyle.Link.Address = "l";
            leftStyle.Link.DisplayText = "vc";
            shape.LegendDetails.LinkedStyles.Add(leftStyle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle topStyle = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topStyle.Name = "3cd4";
            topStyle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topStyle.Link.Address = "hc";
            topStyle.Link.DisplayText = "t";
            shape.LegendDetails.LinkedStyles.Add(topStyle);
            // The four strings are the edge names l, t, r and b, so this rectangle spans the whole
            // bounding box rather than an inner area derived from the guides.
            shape.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            shape.TitleText.Family = "l";
            shape.TitleText.Size = "t";
            shape.TitleText.Color = "r";
            shape.TitleText.Style = "b";
            // Four path entries are added in order. The first three carry value-for-value
            // identical mark and dot items, so any change to the mark has to be repeated in each
            // of them.
            shape.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry> { };
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry entry1 = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // The first entry sets IsVisible and IsLocked to false and leaves Kind at its default.
            // Unlike the second and third entries, which hold only the mark and dot, it holds the
            // frame rectangle as well.
            entry1.IsVisible = false;
            entry1.IsLocked = false;
            entry1.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase> { };
            // Every point segment is a DataSeries2: Range picks the segment kind and Values holds
            // one LinkTarget. PathMove starts a subpath at the top-left corner (l, t).
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameMove1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameMove1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameStart1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameStart1.Address = "l";
            frameStart1.DisplayText = "t";
            frameMove1.Values.Add(frameStart1);
            entry1.Items.Add(frameMove1);
            // Three PathLine segments run through (r, t), (r, b) and (l, b), clockwise with y
            // growing downward. In the 112 square these are (112, 0), (112, 112) and (0, 112).
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineA1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineA1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerA1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerA1.Address = "r";
            frameCornerA1.DisplayText = "t";
            frameLineA1.Values.Add(frameCornerA1);
            entry1.Items.Add(frameLineA1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineB1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineB1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerB1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerB1.Address = "r";
            frameCornerB1.DisplayText = "b";
            frameLineB1.Values.Add(frameCornerB1);
            entry1.Items.Add(frameLineB1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineC1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineC1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerC1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerC1.Address = "l";
            frameCornerC1.DisplayText = "b";
            frameLineC1.Values.Add(frameCornerC1);
            entry1.Items.Add(frameLineC1);
            // An OptionalExtension with no properties set follows the last line and ends the frame
            // subpath before the mark's PathMove. The same kind of item ends the mark and the dot
            // further down.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension frameClose1 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry1.Items.Add(frameClose1);
            // The mark's subpath starts at (g33, g27), which is (32, 38) in the 112 example: left
            // of and above the centre (56, 56).
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 markMove1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            markMove1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget markStart1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            markStart1.Address = "g33";
            markStart1.DisplayText = "g27";
            markMove1.Values.Add(markStart1);
            entry1.Items.Add(markMove1);
            // Arc items are CellTextStyle objects whose four strings follow the DrawingML arcTo
            // order: two radii, then the start angle and the sweep angle. This first arc uses g16
            // = 24 for both radii, starts at cd2 and sweeps cd2, a half turn.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcA1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcA1.FontName = "g16";
            markArcA1.FontSize = "g16";
            markArcA1.FontColor = "cd2";
            markArcA1.FontStyle = "cd2";
            entry1.Items.Add(markArcA1);
            // This arc uses different horizontal and vertical radii, g14 = 12 and g15 = 18, starts
            // at angle 0 and sweeps cd4, a quarter turn.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcB1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcB1.FontName = "g14";
            markArcB1.FontSize = "g15";
            markArcB1.FontColor = "0";
            markArcB1.FontStyle = "cd4";
            entry1.Items.Add(markArcB1);
            // The sweep -5400000 is negative, so this arc runs the opposite way from 3cd4. In
            // DrawingML angle units of 60000ths of a degree that is a quarter turn back. It uses
            // the small radii g41 = 6 and g42 = 9.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcC1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcC1.FontName = "g41";
            markArcC1.FontSize = "g42";
            markArcC1.FontColor = "3cd4";
            markArcC1.FontStyle = "-5400000";
            entry1.Items.Add(markArcC1);
            // The stem is three straight segments ending at (g37, g30) = (62, 77), (g36, g30) =
            // (50, 77) and (g36, g29) = (50, 65). Each LinkTarget again holds x in Address and y
            // in DisplayText.
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineA1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineA1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointA1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointA1.Address = "g37";
            stemPointA1.DisplayText = "g30";
            stemLineA1.Values.Add(stemPointA1);
            entry1.Items.Add(stemLineA1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineB1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineB1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointB1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointB1.Address = "g36";
            stemPointB1.DisplayText = "g30";
            stemLineB1.Values.Add(stemPointB1);
            entry1.Items.Add(stemLineB1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineC1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineC1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointC1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointC1.Address = "g36";
            stemPointC1.DisplayText = "g29";
            stemLineC1.Values.Add(stemPointC1);
            entry1.Items.Add(stemLineC1);
            // Arcs D and E reuse the radii of B and C with different start angles. D keeps g14/g15
            // and cd4 but starts at cd2 instead of 0. E keeps g41/g42 and the -5400000 sweep but
            // starts at cd4 instead of 3cd4.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcD1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcD1.FontName = "g14";
            markArcD1.FontSize = "g15";
            markArcD1.FontColor = "cd2";
            markArcD1.FontStyle = "cd4";
            entry1.Items.Add(markArcD1);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcE1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcE1.FontName = "g41";
            markArcE1.FontSize = "g42";
            markArcE1.FontColor = "cd4";
            markArcE1.FontStyle = "-5400000";
            entry1.Items.Add(markArcE1);
            // F uses g14 = 12 for both radii and sweeps -10800000, half of the 21600000 full turn
            // used by the dot, so it is a reversed semicircle starting from angle 0.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcF1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcF1.FontName = "g14";
            markArcF1.FontSize = "g14";
            markArcF1.FontColor = "0";
            markArcF1.FontStyle = "-10800000";
            entry1.Items.Add(markArcF1);
            // Closing here, before the dot's PathMove, keeps the mark and the dot as two separate
            // subpaths within the same entry.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension markClose1 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry1.Items.Add(markClose1);
            // The dot starts at (hc, g31) = (56, 80). That is on the vertical centre line, between
            // the stem's x values 50 and 62, and below the stem's lowest y of 77.
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 dotMove1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            dotMove1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget dotStart1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            dotStart1.Address = "hc";
            dotStart1.DisplayText = "g31";
            dotMove1.Values.Add(dotStart1);
            entry1.Items.Add(dotMove1);
            // With radius g42 = 9 in both directions, a start at 3cd4 and a sweep of 21600000 (a
            // full turn), this arc draws a circle 18 units across. The start point (56, 80) lies
            // on the circle's edge, not at its centre.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle dotArc1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            dotArc1.FontName = "g42";
            dotArc1.FontSize = "g42";
            dotArc1.FontColor = "3cd4";
            dotArc1.FontStyle = "21600000";
            entry1.Items.Add(dotArc1);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension dotClose1 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry1.Items.Add(dotClose1);
            // entry1 is added only after all its items are in place. Every later entry builds its
            // own objects, even where the values are identical, so no path item is shared between
            // entries.
            shape.Entries.Add(entry1);
            // The second entry repeats the mark and dot without the frame, again sets IsVisible
            // and IsLocked to false, and sets Kind to darken.
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry entry2 = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            entry2.IsVisible = false;
            // Enum.Parse matches the name case-sensitively and throws ArgumentException if
            // ColorModification has no member named darken. Renaming that enum member therefore
            // breaks this method at run time rather than at compile time.
            entry2.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification), "darken");
            entry2.IsLocked = false;
            entry2.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase> { };
            // From here to the dot's close, every item copies entry1's mark and dot value for
            // value: start (32, 38), arcs A to F, the three stem lines and the closing items.
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 markMove2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            markMove2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget markStart2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            markStart2.Address = "g33";
            markStart2.DisplayText = "g27";
            markMove2.Values.Add(markStart2);
            entry2.Items.Add(markMove2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcA2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcA2.FontName = "g16";
            markArcA2.FontSize = "g16";
            markArcA2.FontColor = "cd2";
            markArcA2.FontStyle = "cd2";
            entry2.Items.Add(markArcA2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcB2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcB2.FontName = "g14";
            markArcB2.FontSize = "g15";
            markArcB2.FontColor = "0";
            markArcB2.FontStyle = "cd4";
            entry2.Items.Add(markArcB2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcC2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcC2.FontName = "g41";
            markArcC2.FontSize = "g42";
            markArcC2.FontColor = "3cd4";
            markArcC2.FontStyle = "-5400000";
            entry2.Items.Add(markArcC2);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineA2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineA2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointA2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointA2.Address = "g37";
            stemPointA2.DisplayText = "g30";
            stemLineA2.Values.Add(stemPointA2);
            entry2.Items.Add(stemLineA2);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineB2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineB2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointB2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointB2.Address = "g36";
            stemPointB2.DisplayText = "g30";
            stemLineB2.Values.Add(stemPointB2);
            entry2.Items.Add(stemLineB2);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineC2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineC2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointC2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointC2.Address = "g36";
            stemPointC2.DisplayText = "g29";
            stemLineC2.Values.Add(stemPointC2);
            entry2.Items.Add(stemLineC2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcD2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcD2.FontName = "g14";
            markArcD2.FontSize = "g15";
            markArcD2.FontColor = "cd2";
            markArcD2.FontStyle = "cd4";
            entry2.Items.Add(markArcD2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcE2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcE2.FontName = "g41";
            markArcE2.FontSize = "g42";
            markArcE2.FontColor = "cd4";
            markArcE2.FontStyle = "-5400000";
            entry2.Items.Add(markArcE2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcF2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcF2.FontName = "g14";
            markArcF2.FontSize = "g14";
            markArcF2.FontColor = "0";
            markArcF2.FontStyle = "-10800000";
            entry2.Items.Add(markArcF2);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension markClose2 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry2.Items.Add(markClose2);
            // The dot uses the same start (56, 80), radius g42 = 9 and full-turn sweep as in the
            // first entry.
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 dotMove2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            dotMove2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget dotStart2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            dotStart2.Address = "hc";
            dotStart2.DisplayText = "g31";
            dotMove2.Values.Add(dotStart2);
            entry2.Items.Add(dotMove2);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle dotArc2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            dotArc2.FontName = "g42";
            dotArc2.FontSize = "g42";
            dotArc2.FontColor = "3cd4";
            dotArc2.FontStyle = "21600000";
            entry2.Items.Add(dotArc2);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension dotClose2 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry2.Items.Add(dotClose2);
            shape.Entries.Add(entry2);
            // Unlike the first two, this entry leaves IsVisible unassigned, so it keeps the type's
            // default. It sets Kind to none and IsLocked to false, and its items again copy the
            // mark and dot.
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry entry3 = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Parsing "none" depends on the enum member name at run time in the same way as darken
            // above.
            entry3.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification), "none");
            entry3.IsLocked = false;
            entry3.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase> { };
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 markMove3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            markMove3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget markStart3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            markStart3.Address = "g33";
            markStart3.DisplayText = "g27";
            markMove3.Values.Add(markStart3);
            entry3.Items.Add(markMove3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcA3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcA3.FontName = "g16";
            markArcA3.FontSize = "g16";
            markArcA3.FontColor = "cd2";
            markArcA3.FontStyle = "cd2";
            entry3.Items.Add(markArcA3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcB3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcB3.FontName = "g14";
            markArcB3.FontSize = "g15";
            markArcB3.FontColor = "0";
            markArcB3.FontStyle = "cd4";
            entry3.Items.Add(markArcB3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcC3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcC3.FontName = "g41";
            markArcC3.FontSize = "g42";
            markArcC3.FontColor = "3cd4";
            markArcC3.FontStyle = "-5400000";
            entry3.Items.Add(markArcC3);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineA3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineA3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointA3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointA3.Address = "g37";
            stemPointA3.DisplayText = "g30";
            stemLineA3.Values.Add(stemPointA3);
            entry3.Items.Add(stemLineA3);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineB3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineB3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointB3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointB3.Address = "g36";
            stemPointB3.DisplayText = "g30";
            stemLineB3.Values.Add(stemPointB3);
            entry3.Items.Add(stemLineB3);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 stemLineC3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            stemLineC3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget stemPointC3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            stemPointC3.Address = "g36";
            stemPointC3.DisplayText = "g29";
            stemLineC3.Values.Add(stemPointC3);
            entry3.Items.Add(stemLineC3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcD3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcD3.FontName = "g14";
            markArcD3.FontSize = "g15";
            markArcD3.FontColor = "cd2";
            markArcD3.FontStyle = "cd4";
            entry3.Items.Add(markArcD3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcE3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcE3.FontName = "g41";
            markArcE3.FontSize = "g42";
            markArcE3.FontColor = "cd4";
            markArcE3.FontStyle = "-5400000";
            entry3.Items.Add(markArcE3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle markArcF3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            markArcF3.FontName = "g14";
            markArcF3.FontSize = "g14";
            markArcF3.FontColor = "0";
            markArcF3.FontStyle = "-10800000";
            entry3.Items.Add(markArcF3);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension markClose3 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry3.Items.Add(markClose3);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 dotMove3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            dotMove3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget dotStart3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            dotStart3.Address = "hc";
            dotStart3.DisplayText = "g31";
            dotMove3.Values.Add(dotStart3);
            entry3.Items.Add(dotMove3);
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle dotArc3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            dotArc3.FontName = "g42";
            dotArc3.FontSize = "g42";
            dotArc3.FontColor = "3cd4";
            dotArc3.FontStyle = "21600000";
            entry3.Items.Add(dotArc3);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension dotClose3 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry3.Items.Add(dotClose3);
            shape.Entries.Add(entry3);
            // The last entry holds only the frame rectangle. It sets Kind to none and assigns
            // neither IsVisible nor IsLocked, so both keep their defaults.
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry entry4 = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            entry4.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification), "none");
            entry4.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase> { };
            // The frame points repeat entry1's: (l, t), (r, t), (r, b) and (l, b), then a closing
            // item. In the 112 square they run from (0, 0) around to (0, 112).
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameMove4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameMove4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameStart4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameStart4.Address = "l";
            frameStart4.DisplayText = "t";
            frameMove4.Values.Add(frameStart4);
            entry4.Items.Add(frameMove4);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineA4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineA4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerA4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerA4.Address = "r";
            frameCornerA4.DisplayText = "t";
            frameLineA4.Values.Add(frameCornerA4);
            entry4.Items.Add(frameLineA4);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineB4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineB4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerB4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerB4.Address = "r";
            frameCornerB4.DisplayText = "b";
            frameLineB4.Values.Add(frameCornerB4);
            entry4.Items.Add(frameLineB4);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 frameLineC4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            frameLineC4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget frameCornerC4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            frameCornerC4.Address = "l";
            frameCornerC4.DisplayText = "b";
            frameLineC4.Values.Add(frameCornerC4);
            entry4.Items.Add(frameLineC4);
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension frameClose4 = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            entry4.Items.Add(frameClose4);
            shape.Entries.Add(entry4);
            // The model and everything in it are created within this call, and no field of the
            // factory is read or written. Each call therefore returns a separate object graph that
            // the caller can change without affecting other calls.
            return shape;
        }
    }
}
