/*
 * Builds two shape geometry definitions as ChartModel objects, each made of shape guides,
 * connection sites, a text rectangle and a list of drawing paths whose coordinates are names
 * rather than numbers. The names are either built-in frame values such as l, t, r, b, hc, vc and
 * ss, or guides defined in SecondaryItems, and the formula strings follow the DrawingML guide
 * syntax, so whatever consumes the model must resolve them against a concrete shape size.
 * BuildDefaultGeometry2 layers four paths: a frame outline with an icon made of a left-pointing
 * triangle and a thin vertical bar, a darkened copy of the icon, a plain copy of the icon, and the
 * frame outline again. BuildSimpleGeometry2 keeps only the connection sites, the text rectangle
 * and a single rectangle path. Both methods build fresh objects on every call and share no state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {

        /// <summary>
        /// Returns a new geometry laid out on the shape frame: a rectangle from l,t to r,b and,
        /// centred on hc,vc, a triangle whose apex points left plus a thin bar to the left of that
        /// apex. Nothing is cached, so a caller may change the result without affecting later
        /// calls.
        /// </summary>
        private ChartModel BuildDefaultGeometry2()
        {

            // Every list on the model gets a new instance here before items are added, so the
            // method does not rely on ChartModel creating any of them.
            ChartModel geometry = new ChartModel();

            // -- START GEOMETRY DEFINIT --

            // -- ADJUSTMENT VAL AND GUIDE LIST --
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // dx2 = ss * 3 / 8
            NameValuePair dx2 = new NameValuePair();
            dx2.Name = "dx2";
            // For an 800 by 800 frame, ss is 800 and hc and vc are 400, so dx2 = 800*3/8 = 300; in
            // that frame the next four guides come out as g9 = 100, g10 = 700, g11 = 100 and g12 =
            // 700.
            dx2.Value = "*/ ss 3 8";
            geometry.SecondaryItems.Items.Add(dx2);

            // G9
            NameValuePair g9 = new NameValuePair();
            g9.Name = "g9";
            // g9 and g10 are the top and bottom of the icon area, dx2 above and below the vertical
            // centre; g11 and g12 are its left and right edges, so the icon area is a square of
            // side 2*dx2, three quarters of ss.
            g9.Value = "+- vc 0 dx2";
            geometry.SecondaryItems.Items.Add(g9);

            // G10
            NameValuePair g10 = new NameValuePair();
            g10.Name = "g10";
            g10.Value = "+- vc dx2 0";
            geometry.SecondaryItems.Items.Add(g10);

            // G11
            NameValuePair g11 = new NameValuePair();
            g11.Name = "g11";
            g11.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(g11);

            // G12
            NameValuePair g12 = new NameValuePair();
            g12.Name = "g12";
            g12.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(g12);

            // G13
            NameValuePair g13 = new NameValuePair();
            g13.Name = "g13";
            // g13 equals the icon area width (2*dx2 = ss*3/4); g14 and g15 are one eighth and one
            // quarter of it, which is 75 and 150 in the 800 frame.
            g13.Value = "*/ ss 3 4";
            geometry.SecondaryItems.Items.Add(g13);

            // G14
            NameValuePair g14 = new NameValuePair();
            g14.Name = "g14";
            g14.Value = "*/ g13 1 8";
            geometry.SecondaryItems.Items.Add(g14);

            // G15
            NameValuePair g15 = new NameValuePair();
            g15.Name = "g15";
            g15.Value = "*/ g13 1 4";
            geometry.SecondaryItems.Items.Add(g15);

            // G16
            NameValuePair g16 = new NameValuePair();
            g16.Name = "g16";
            // g16 = g11 + g14 is the right edge of the bar (100 + 75 = 175 in the 800 frame), and
            // g17 = g11 + g15 is the x of the triangle apex (100 + 150 = 250), leaving a 75-unit
            // gap between bar and apex.
            g16.Value = "+- g11 g14 0";
            geometry.SecondaryItems.Items.Add(g16);

            // G17
            NameValuePair g17 = new NameValuePair();
            g17.Name = "g17";
            g17.Value = "+- g11 g15 0";
            geometry.SecondaryItems.Items.Add(g17);

            // -- CONNECTION SITE LIST --
            geometry.LegendDetails = new StyleSet();
            // Each connection site stores its angle in Name and its point in Link, with Address as
            // the x guide and DisplayText as the y guide; the four sites sit at the middle of each
            // frame edge.
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();

            // CONNECTION SITE 1, A0
            LinkedStyle site1 = new LinkedStyle();
            // Angle 0 with point r,vc is the right-edge midpoint; cd4, cd2 and 3cd4 are the
            // built-in quarter-, half- and three-quarter-circle angles used for the bottom, left
            // and top sites that follow.
            site1.Name = "0";
            site1.Link = new LinkTarget();
            site1.Link.Address = "r";
            site1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site1);

            // CONNECTION SITE 2, A1
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "hc";
            site2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site2);

            // CONNECTION SITE 3, A2
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "l";
            site3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site3);

            // CONNECTION SITE 4, A3
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "3cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "hc";
            site4.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site4);

            // -- TEXT RECTANGLE --
            geometry.TitleText = new FontSettings();
            // The text rectangle is stored in font-named fields: Family, Size, Color and Style
            // hold the left, top, right and bottom guides, so the text area covers the whole
            // frame.
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            // -- PATH LIST/PATH --
            geometry.Entries = new List<SeriesEntry>();

            // -- PATH 1
            SeriesEntry path1 = new SeriesEntry();
            // Path 1 sets IsVisible and IsLocked to false and leaves Kind unset; one item list
            // holds three closed subpaths, in order the frame rectangle, the triangle and the bar.
            path1.IsVisible = false;
            path1.IsLocked = false;
            // Items holds segments in drawing order: a DataSeries2 whose Range is PathMove starts
            // a subpath, one whose Range is PathLine draws a line to its point, and an
            // OptionalExtension entry closes the current subpath.
            path1.Items = new List<CloneableBase>();

            // MOVE POINT AT 'l', 't'
            DataSeries2 segment1 = new DataSeries2();
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            // Values is never assigned here before Add, so DataSeries2 must create the list
            // itself; each segment carries exactly one point, with x in Address and y in
            // DisplayText.
            segment1.Values.Add(point1);
            path1.Items.Add(segment1);

            // LINE TO AT 'r', 't'
            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "r";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);
            path1.Items.Add(segment2);

            // LINE TO AT 'r', 'b'
            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "r";
            point3.DisplayText = "b";
            segment3.Values.Add(point3);
            path1.Items.Add(segment3);

            // LINE TO AT 'l', 'b'
            DataSeries2 segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "l";
            point4.DisplayText = "b";
            segment4.Values.Add(point4);
            path1.Items.Add(segment4);

            // CLOSE SHAPE
            OptionalExtension close1 = new OptionalExtension();
            // Closing here ends the frame rectangle, so the next move starts a separate subpath
            // instead of drawing a line from l,b to the triangle apex.
            path1.Items.Add(close1);

            // MOVE POINT AT 'g17', 'vc'
            DataSeries2 segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathMove;
            LinkTarget point5 = new LinkTarget();
            // Triangle: apex at g17,vc (250,400 in the 800 frame), then lines to g12,g9 (700,100)
            // and g12,g10 (700,700), closed back to the apex.
            point5.Address = "g17";
            point5.DisplayText = "vc";
            segment5.Values.Add(point5);
            path1.Items.Add(segment5);

            // LINE TO AT 'g12', 'g9'
            DataSeries2 segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "g12";
            point6.DisplayText = "g9";
            segment6.Values.Add(point6);
            path1.Items.Add(segment6);

            // LINE TO AT 'g12', 'g10'
            DataSeries2 segment7 = new DataSeries2();
            segment7.Range = PathSegmentType.PathLine;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "g12";
            point7.DisplayText = "g10";
            segment7.Values.Add(point7);
            path1.Items.Add(segment7);

            // CLOSE SHAPE
            OptionalExtension close2 = new OptionalExtension();
            path1.Items.Add(close2);

            // MOVE POINT AT 'g16', 'g9'
            DataSeries2 segment8 = new DataSeries2();
            segment8.Range = PathSegmentType.PathMove;
            LinkTarget point8 = new LinkTarget();
            // Bar: a rectangle spanning x from g11 to g16 (100 to 175) and y from g9 to g10 (100
            // to 700), traced top-right, top-left, bottom-left, bottom-right.
            point8.Address = "g16";
            point8.DisplayText = "g9";
            segment8.Values.Add(point8);
            path1.Items.Add(segment8);

            // LINE TO AT 'g11', 'g9'
            DataSeries2 segment9 = new DataSeries2();
            segment9.Range = PathSegmentType.PathLine;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "g11";
            point9.DisplayText = "g9";
            segment9.Values.Add(point9);
            path1.Items.Add(segment9);

            // LINE TO AT 'g11', 'g10'
            DataSeries2 segment10 = new DataSeries2();
            segment10.Range = PathSegmentType.PathLine;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "g11";
            point10.DisplayText = "g10";
            segment10.Values.Add(point10);
            path1.Items.Add(segment10);

            // LINE TO AT 'g16', 'g10'
            DataSeries2 segment11 = new DataSeries2();
            segment11.Range = PathSegmentType.PathLine;
            LinkTarget point11 = new LinkTarget();
            point11.Address = "g16";
            point11.DisplayText = "g10";
            segment11.Values.Add(point11);
            path1.Items.Add(segment11);

            // CLOSE SHAPE
            OptionalExtension close3 = new OptionalExtension();
            path1.Items.Add(close3);

            // ADD PATH '1' TO LIST OF PATHS
            geometry.Entries.Add(path1);

            // -- PATH 2
            SeriesEntry path2 = new SeriesEntry();
            // Path 2 repeats the triangle and bar of path 1 without the frame, sets IsVisible and
            // IsLocked to false, and parses Kind from "darken". Enum.Parse is case-sensitive by
            // default, so ColorModification needs a member spelled exactly darken, or this line
            // throws ArgumentException at run time.
            path2.IsVisible = false;
            // 'DARKEN' MODE
            path2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
            path2.IsLocked = false;
            path2.Items = new List<CloneableBase>();

            // MOVE POINT AT 'g17', 'vc'
            DataSeries2 segment12 = new DataSeries2();
            segment12.Range = PathSegmentType.PathMove;
            LinkTarget point12 = new LinkTarget();
            point12.Address = "g17";
            point12.DisplayText = "vc";
            segment12.Values.Add(point12);
            path2.Items.Add(segment12);

            // LINE TO AT 'g12', 'g9'
            DataSeries2 segment13 = new DataSeries2();
            segment13.Range = PathSegmentType.PathLine;
            LinkTarget point13 = new LinkTarget();
            point13.Address = "g12";
            point13.DisplayText = "g9";
            segment13.Values.Add(point13);
            path2.Items.Add(segment13);

            // LINE TO AT 'g12', 'g10'
            DataSeries2 segment14 = new DataSeries2();
            segment14.Range = PathSegmentType.PathLine;
            LinkTarget point14 = new LinkTarget();
            point14.Address = "g12";
            point14.DisplayText = "g10";
            segment14.Values.Add(point14);
            path2.Items.Add(segment14);

            // CLOSE SHAPE
            OptionalExtension close4 = new OptionalExtension();
            path2.Items.Add(close4);

            // MOVE POINT AT 'g16', 'g9'
            DataSeries2 segment15 = new DataSeries2();
            segment15.Range = PathSegmentType.PathMove;
            LinkTarget point15 = new LinkTarget();
            point15.Address = "g16";
            point15.DisplayText = "g9";
            segment15.Values.Add(point15);
            path2.Items.Add(segment15);

            // LINE TO AT 'g11', 'g9'
            DataSeries2 segment16 = new DataSeries2();
            segment16.Range = PathSegmentType.PathLine;
            LinkTarget point16 = new LinkTarget();
            point16.Address = "g11";
            point16.DisplayText = "g9";
            segment16.Values.Add(point16);
            path2.Items.Add(segment16);

            // LINE TO AT 'g11', 'g10'
            DataSeries2 segment17 = new DataSeries2();
            segment17.Range = PathSegmentType.PathLine;
            LinkTarget point17 = new LinkTarget();
            point17.Address = "g11";
            point17.DisplayText = "g10";
            segment17.Values.Add(point17);
            path2.Items.Add(segment17);

            // LINE TO AT 'g16', 'g10'
            DataSeries2 segment18 = new DataSeries2();
            segment18.Range = PathSegmentType.PathLine;
            LinkTarget point18 = new LinkTarget();
            point18.Address = "g16";
            point18.DisplayText = "g10";
            segment18.Values.Add(point18);
            path2.Items.Add(segment18);

            // CLOSE SHAPE
            OptionalExtension close5 = new OptionalExtension();
            path2.Items.Add(close5);

            // ADD PATH '2' TO LIST OF PATHS
            geometry.Entries.Add(path2);

            // -- PATH 3
            SeriesEntry path3 = new SeriesEntry();
            // 'NONE' MODE
            path3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path3.IsLocked = false;
            // Path 3 sets Kind to none and, unlike paths 1 and 2, does not set IsVisible. Its
            // triangle matches theirs, but its bar is traced in the opposite order: top-right,
            // bottom-right, bottom-left, top-left.
            path3.Items = new List<CloneableBase>();

            // MOVE POINT AT 'g17', 'vc'
            DataSeries2 segment19 = new DataSeries2();
            segment19.Range = PathSegmentType.PathMove;
            LinkTarget point19 = new LinkTarget();
            // Apex of the triangle, the same point that opens the triangle subpath of paths 1 and
            // 2.
            point19.Address = "g17";
            point19.DisplayText = "vc";
            segment19.Values.Add(point19);
            path3.Items.Add(segment19);

            // LINE TO AT 'g12', 'g9'
            DataSeries2 segment20 = new DataSeries2();
            segment20.Range = PathSegmentType.PathLine;
            LinkTarget point20 = new LinkTarget();
            point20.Address = "g12";
            point20.DisplayText = "g9";
            segment20.Values.Add(point20);
            path3.Items.Add(segment20);

            // LINE TO AT 'g12', 'g10'
            DataSeries2 segment21 = new DataSeries2();
            segment21.Range = PathSegmentType.PathLine;
            LinkTarget point21 = new LinkTarget();
            point21.Address = "g12";
            point21.DisplayText = "g10";
            segment21.Values.Add(point21);
            path3.Items.Add(segment21);

            // CLOSE SHAPE
            OptionalExtension close6 = new OptionalExtension();
            path3.Items.Add(close6);

            // MOVE POINT AT 'g16', 'g9'
            DataSeries2 segment22 = new DataSeries2();
            segment22.Range = PathSegmentType.PathMove;
            LinkTarget point22 = new LinkTarget();
            point22.Address = "g16";
            point22.DisplayText = "g9";
            segment22.Values.Add(point22);
            path3.Items.Add(segment22);

            // LINE TO AT 'g16', 'g10'
            DataSeries2 segment23 = new DataSeries2();
            segment23.Range = PathSegmentType.PathLine;
            LinkTarget point23 = new LinkTarget();
            point23.Address = "g16";
            point23.DisplayText = "g10";
            segment23.Values.Add(point23);
            path3.Items.Add(segment23);

            // LINE TO AT 'g11', 'g10'
            DataSeries2 segment24 = new DataSeries2();
            segment24.Range = PathSegmentType.PathLine;
            LinkTarget point24 = new LinkTarget();
            point24.Address = "g11";
            point24.DisplayText = "g10";
            segment24.Values.Add(point24);
            path3.Items.Add(segment24);

            // LINE TO AT 'g11', 'g9'
            DataSeries2 segment25 = new DataSeries2();
            segment25.Range = PathSegmentType.PathLine;
            LinkTarget point25 = new LinkTarget();
            point25.Address = "g11";
            point25.DisplayText = "g9";
            segment25.Values.Add(point25);
            path3.Items.Add(segment25);

            // CLOSE SHAPE
            OptionalExtension close7 = new OptionalExtension();
            path3.Items.Add(close7);

            // ADD PATH '3' TO PATH LIST
            geometry.Entries.Add(path3);

            // -- PATH 4
            SeriesEntry path4 = new SeriesEntry();
            // 'NONE' MODE
            path4.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            // Path 4 is the frame rectangle alone with Kind none; IsVisible and IsLocked keep
            // whatever values SeriesEntry starts with.
            path4.Items = new List<CloneableBase>();

            // MOVE POINT AT 'l', 't'
            DataSeries2 segment26 = new DataSeries2();
            segment26.Range = PathSegmentType.PathMove;
            LinkTarget point26 = new LinkTarget();
            // Same four corners as the first subpath of path 1, in the same clockwise order
            // starting at the top-left.
            point26.Address = "l";
            point26.DisplayText = "t";
            segment26.Values.Add(point26);
            path4.Items.Add(segment26);

            // LINE TO AT 'r', 't'
            DataSeries2 segment27 = new DataSeries2();
            segment27.Range = PathSegmentType.PathLine;
            LinkTarget point27 = new LinkTarget();
            point27.Address = "r";
            point27.DisplayText = "t";
            segment27.Values.Add(point27);
            path4.Items.Add(segment27);

            // LINE TO AT 'r', 'b'
            DataSeries2 segment28 = new DataSeries2();
            segment28.Range = PathSegmentType.PathLine;
            LinkTarget point28 = new LinkTarget();
            point28.Address = "r";
            point28.DisplayText = "b";
            segment28.Values.Add(point28);
            path4.Items.Add(segment28);

            // LINE TO AT 'l', 'b'
            DataSeries2 segment29 = new DataSeries2();
            segment29.Range = PathSegmentType.PathLine;
            LinkTarget point29 = new LinkTarget();
            point29.Address = "l";
            point29.DisplayText = "b";
            segment29.Values.Add(point29);
            path4.Items.Add(segment29);

            // CLOSE SHAPE
            OptionalExtension close8 = new OptionalExtension();
            path4.Items.Add(close8);

            // ADD PATH '4' TO PATH LIST
            geometry.Entries.Add(path4);

            // Entries now holds four paths in the order 1 to 4, so a consumer that draws in list
            // order draws the frame outline last, over the icon layers.
            return geometry;
        }

        /// <summary>
        /// Returns a new geometry with no guide list: SecondaryItems is never assigned, so every
        /// coordinate must be a built-in name. The connection sites and text rectangle match
        /// BuildDefaultGeometry2, and the only path is the frame rectangle.
        /// </summary>
        private ChartModel BuildSimpleGeometry2()
        {

            // Only LegendDetails, TitleText and Entries are populated; every other member keeps
            // the value ChartModel starts with.
            ChartModel geometry = new ChartModel();

            // -- CONNECTION SITE LIST --
            geometry.LegendDetails = new StyleSet();
            // The same four edge-midpoint sites as in BuildDefaultGeometry2, with the same order
            // and angles; they are duplicated rather than shared, so an edit to one method does
            // not reach the other.
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();

            // CONNECTION SITE 1, A0
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "0";
            site1.Link = new LinkTarget();
            site1.Link.Address = "r";
            site1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site1);

            // CONNECTION SITE 2, A1
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "hc";
            site2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site2);

            // CONNECTION SITE 3, A2
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "l";
            site3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site3);

            // CONNECTION SITE 4, A3
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "3cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "hc";
            site4.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site4);

            // -- TEXT RECTANGLE --
            geometry.TitleText = new FontSettings();
            // Text rectangle from l,t to r,b, stored in the same Family, Size, Color and Style
            // fields as in BuildDefaultGeometry2.
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            // -- PATH LIST/PATH --
            geometry.Entries = new List<SeriesEntry>();

            // -- PATH 1
            SeriesEntry path1 = new SeriesEntry();
            // Unlike the paths in BuildDefaultGeometry2, this path sets none of IsVisible,
            // IsLocked or Kind, so all three keep whatever SeriesEntry starts with.
            path1.Items = new List<CloneableBase>();

            // MOVE POINT AT L, T
            DataSeries2 segment1 = new DataSeries2();
            // Clockwise outline from the top-left through top-right and bottom-right to
            // bottom-left, closed by the entry added after the last line.
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            segment1.Values.Add(point1);
            path1.Items.Add(segment1);

            // LINE TO AT R, T
            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "r";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);
            path1.Items.Add(segment2);

            // LINE TO AT R, B
            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "r";
            point3.DisplayText = "b";
            segment3.Values.Add(point3);
            path1.Items.Add(segment3);

            // LINE TO AT L, B
            DataSeries2 segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "l";
            point4.DisplayText = "b";
            segment4.Values.Add(point4);
            path1.Items.Add(segment4);

            // CLOSE SHAPE
            OptionalExtension close1 = new OptionalExtension();
            // Without this close the outline would end at l,b and leave the left edge undrawn.
            path1.Items.Add(close1);

            // ADD PATH '1' TO LIST OF PATHS
            geometry.Entries.Add(path1);

            // Entries holds exactly one path here.
            return geometry;
        }
    }
}
