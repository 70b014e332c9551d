/*
 * Builds, on each call, a fresh preset shape-geometry model: a list of named guide formulas, four
 * connection sites, a text rectangle and four paths. Guides refer to earlier guides by name, so
 * their list order matters. Path points name their coordinates by guide or by the built-in names
 * l, t, r, b, hc and vc rather than by number. The first path holds the bounding frame plus a
 * right-pointing triangle and a narrow bar. The second repeats the triangle and bar with a darken
 * fill, the third outlines them unfilled, and the fourth outlines the frame. Nothing is shared
 * between calls.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    partial class PresetGeometryFactory
    {

        /// <summary>
        /// Returns a new, unshared model whose formulas are still symbolic, so the same result fits
        /// any shape size once the guides are evaluated against that shape's width and height.
        /// </summary>
        private ChartModel BuildGeometry15()
        {
            ChartModel geometry = new ChartModel();

            // gdLst
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();

            NameValuePair guide1 = new NameValuePair();
            guide1.Name = "dx2";
            // dx2 is three eighths of the shorter side ss. For an 800 by 800 shape, ss is 800 and
            // dx2 is 300.
            guide1.Value = "*/ ss 3 8";
            geometry.SecondaryItems.Items.Add(guide1);

            NameValuePair guide2 = new NameValuePair();
            guide2.Name = "g9";
            // g9 and g10 lie dx2 above and below the vertical centre vc. With vc at 400 they are
            // 100 and 700, the top and bottom of the triangle and bar.
            guide2.Value = "+- vc 0 dx2";
            geometry.SecondaryItems.Items.Add(guide2);

            NameValuePair guide3 = new NameValuePair();
            guide3.Name = "g10";
            guide3.Value = "+- vc dx2 0";
            geometry.SecondaryItems.Items.Add(guide3);

            NameValuePair guide4 = new NameValuePair();
            guide4.Name = "g11";
            // g11 and g12 lie dx2 left and right of the horizontal centre hc. With hc at 400 they
            // are 100 and 700, the left edge of the triangle and the right edge of the bar.
            guide4.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(guide4);

            NameValuePair guide5 = new NameValuePair();
            guide5.Name = "g12";
            guide5.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(guide5);

            NameValuePair guide6 = new NameValuePair();
            guide6.Name = "g13";
            // g13 is three quarters of ss, 600 in the 800 example. It is the span that g14 and g15
            // are taken from.
            guide6.Value = "*/ ss 3 4";
            geometry.SecondaryItems.Items.Add(guide6);

            NameValuePair guide7 = new NameValuePair();
            guide7.Name = "g14";
            // g14 is three quarters of g13, 450 in the example. Added to g11 it fixes where the
            // triangle tip sits.
            guide7.Value = "*/ g13 3 4";
            geometry.SecondaryItems.Items.Add(guide7);

            NameValuePair guide8 = new NameValuePair();
            guide8.Name = "g15";
            // g15 is seven eighths of g13, 525 in the example. Added to g11 it fixes the bar's
            // left edge, so the gap between tip and bar is g15 minus g14, 75 here.
            guide8.Value = "*/ g13 7 8";
            geometry.SecondaryItems.Items.Add(guide8);

            NameValuePair guide9 = new NameValuePair();
            guide9.Name = "g16";
            // g16 is the tip x, g11 plus g14: 100 + 450 = 550 in the example.
            guide9.Value = "+- g11 g14 0";
            geometry.SecondaryItems.Items.Add(guide9);

            NameValuePair guide10 = new NameValuePair();
            guide10.Name = "g17";
            // g17 is the bar's left x, g11 plus g15: 100 + 525 = 625, leaving the bar 75 wide up
            // to g12 at 700.
            guide10.Value = "+- g11 g15 0";
            geometry.SecondaryItems.Items.Add(guide10);

            // cxnLst
            geometry.LegendDetails = new StyleSet();
            // Connection sites are stored as LinkedStyle entries. Name holds the angle,
            // Link.Address the horizontal reference and Link.DisplayText the vertical one.
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();

            LinkedStyle connection1 = new LinkedStyle();
            // Angle 0 sits at the middle of the right edge (r, vc).
            connection1.Name = "0";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "r";
            connection1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection1);

            LinkedStyle connection2 = new LinkedStyle();
            // cd4, cd2 and 3cd4 are a quarter, half and three quarters of a full turn. They place
            // sites at the bottom centre, left middle and top centre.
            connection2.Name = "cd4";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "hc";
            connection2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection2);

            // The variable names run out of order, but the list still comes out as 0, cd4, cd2,
            // 3cd4, which is increasing angle order.
            LinkedStyle connection4 = new LinkedStyle();
            connection4.Name = "cd2";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "l";
            connection4.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection4);

            LinkedStyle connection3 = new LinkedStyle();
            connection3.Name = "3cd4";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "hc";
            connection3.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection3);

            // *rect
            geometry.TitleText = new FontSettings();
            // The text rectangle reuses FontSettings fields: Family, Size, Color and Style carry
            // the left, top, right and bottom references. Here they span the whole shape.
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            geometry.Entries = new List<SeriesEntry>();

            SeriesEntry path1 = new SeriesEntry();
            // Both flags are set to false here; the darken path does the same, while the later
            // paths leave some of them at their defaults.
            path1.IsVisible = false;
            path1.IsLocked = false;
            // Each path's Items mixes DataSeries2 segments and OptionalExtension markers. Their
            // order is the drawing order.
            path1.Items = new List<CloneableBase>();

            DataSeries2 segment1 = new DataSeries2();
            // Range holds the segment kind: PathMove starts a new subpath and PathLine draws to
            // the given point. Each segment here carries one point in Values.
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            segment1.Values.Add(point1);

            path1.Items.Add(segment1);

            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "r";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);

            path1.Items.Add(segment2);

            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "r";
            point3.DisplayText = "b";
            segment3.Values.Add(point3);

            path1.Items.Add(segment3);

            DataSeries2 segment4 = new DataSeries2();
            segment4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "l";
            point4.DisplayText = "b";
            segment4.Values.Add(point4);

            path1.Items.Add(segment4);

            // An OptionalExtension in the item list closes the current subpath back to its start.
            // Without it the frame would be left open.
            OptionalExtension close1 = new OptionalExtension();
            path1.Items.Add(close1);

            // Second subpath, the triangle: tip (g16, vc), then top-left (g11, g9) and bottom-left
            // (g11, g10). In the example that is (550,400), (100,100), (100,700).
            DataSeries2 segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathMove;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "g16";
            point5.DisplayText = "vc";
            segment5.Values.Add(point5);

            path1.Items.Add(segment5);

            DataSeries2 segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "g11";
            point6.DisplayText = "g9";
            segment6.Values.Add(point6);

            path1.Items.Add(segment6);

            DataSeries2 segment7 = new DataSeries2();
            segment7.Range = PathSegmentType.PathLine;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "g11";
            point7.DisplayText = "g10";
            segment7.Values.Add(point7);

            path1.Items.Add(segment7);

            OptionalExtension close2 = new OptionalExtension();
            path1.Items.Add(close2);

            // Third subpath, the bar: a rectangle from g17 to g12 across and g9 to g10 down,
            // (625..700, 100..700) in the example.
            DataSeries2 segment8 = new DataSeries2();
            segment8.Range = PathSegmentType.PathMove;
            LinkTarget point8 = new LinkTarget();
            point8.Address = "g17";
            point8.DisplayText = "g9";
            segment8.Values.Add(point8);

            path1.Items.Add(segment8);

            DataSeries2 segment9 = new DataSeries2();
            segment9.Range = PathSegmentType.PathLine;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "g12";
            point9.DisplayText = "g9";
            segment9.Values.Add(point9);

            path1.Items.Add(segment9);

            DataSeries2 segment10 = new DataSeries2();
            segment10.Range = PathSegmentType.PathLine;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "g12";
            point10.DisplayText = "g10";
            segment10.Values.Add(point10);

            path1.Items.Add(segment10);

            DataSeries2 segment11 = new DataSeries2();
            segment11.Range = PathSegmentType.PathLine;
            LinkTarget point11 = new LinkTarget();
            point11.Address = "g17";
            point11.DisplayText = "g10";
            segment11.Values.Add(point11);

            path1.Items.Add(segment11);

            OptionalExtension close3 = new OptionalExtension();
            path1.Items.Add(close3);

            // The frame, triangle and bar share one path, so they are drawn as a single shape with
            // three closed subpaths.
            geometry.Entries.Add(path1);

            // darken
            SeriesEntry path2 = new SeriesEntry();
            path2.IsVisible = false;
            // Enum.Parse throws ArgumentException if "darken" is not a member name of
            // ColorModification. The same applies to "none" below.
            path2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
            path2.IsLocked = false;
            path2.Items = new List<CloneableBase>();

            // Same triangle and bar points as the first path, without the frame, so the darken
            // fill lands only on those two figures.
            DataSeries2 segment12 = new DataSeries2();
            segment12.Range = PathSegmentType.PathMove;
            LinkTarget point12 = new LinkTarget();
            point12.Address = "g16";
            point12.DisplayText = "vc";
            segment12.Values.Add(point12);

            path2.Items.Add(segment12);

            DataSeries2 segment13 = new DataSeries2();
            segment13.Range = PathSegmentType.PathLine;
            LinkTarget point13 = new LinkTarget();
            point13.Address = "g11";
            point13.DisplayText = "g9";
            segment13.Values.Add(point13);

            path2.Items.Add(segment13);

            DataSeries2 segment14 = new DataSeries2();
            segment14.Range = PathSegmentType.PathLine;
            LinkTarget point14 = new LinkTarget();
            point14.Address = "g11";
            point14.DisplayText = "g10";
            segment14.Values.Add(point14);

            path2.Items.Add(segment14);

            OptionalExtension close4 = new OptionalExtension();
            path2.Items.Add(close4);


            // The bar subpath repeats the first path's point order exactly.
            DataSeries2 segment15 = new DataSeries2();
            segment15.Range = PathSegmentType.PathMove;
            LinkTarget point15 = new LinkTarget();
            point15.Address = "g17";
            point15.DisplayText = "g9";
            segment15.Values.Add(point15);

            path2.Items.Add(segment15);

            DataSeries2 segment16 = new DataSeries2();
            segment16.Range = PathSegmentType.PathLine;
            LinkTarget point16 = new LinkTarget();
            point16.Address = "g12";
            point16.DisplayText = "g9";
            segment16.Values.Add(point16);

            path2.Items.Add(segment16);

            DataSeries2 segment17 = new DataSeries2();
            segment17.Range = PathSegmentType.PathLine;
            LinkTarget point17 = new LinkTarget();
            point17.Address = "g12";
            point17.DisplayText = "g10";
            segment17.Values.Add(point17);

            path2.Items.Add(segment17);

            DataSeries2 segment18 = new DataSeries2();
            segment18.Range = PathSegmentType.PathLine;
            LinkTarget point18 = new LinkTarget();
            point18.Address = "g17";
            point18.DisplayText = "g10";
            segment18.Values.Add(point18);

            path2.Items.Add(segment18);

            OptionalExtension close5 = new OptionalExtension();
            path2.Items.Add(close5);


            geometry.Entries.Add(path2);

            // none
            SeriesEntry path3 = new SeriesEntry();
            // An unfilled path that outlines the triangle and bar. IsVisible is left at its
            // default here.
            path3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path3.IsLocked = false;
            path3.Items = new List<CloneableBase>();

            DataSeries2 segment19 = new DataSeries2();
            segment19.Range = PathSegmentType.PathMove;
            LinkTarget point19 = new LinkTarget();
            point19.Address = "g16";
            point19.DisplayText = "vc";
            segment19.Values.Add(point19);

            path3.Items.Add(segment19);

            DataSeries2 segment20 = new DataSeries2();
            // The triangle is walked tip, bottom-left, top-left, the reverse of the first two
            // paths' order. The bar keeps the same order as before.
            segment20.Range = PathSegmentType.PathLine;
            LinkTarget point20 = new LinkTarget();
            point20.Address = "g11";
            point20.DisplayText = "g10";
            segment20.Values.Add(point20);

            path3.Items.Add(segment20);

            DataSeries2 segment21 = new DataSeries2();
            segment21.Range = PathSegmentType.PathLine;
            LinkTarget point21 = new LinkTarget();
            point21.Address = "g11";
            point21.DisplayText = "g9";
            segment21.Values.Add(point21);

            path3.Items.Add(segment21);

            OptionalExtension close6 = new OptionalExtension();
            path3.Items.Add(close6);


            // The bar outline starts a fresh subpath at (g17, g9), so no line joins it to the
            // triangle.
            DataSeries2 segment22 = new DataSeries2();
            segment22.Range = PathSegmentType.PathMove;
            LinkTarget point22 = new LinkTarget();
            point22.Address = "g17";
            point22.DisplayText = "g9";
            segment22.Values.Add(point22);

            path3.Items.Add(segment22);

            DataSeries2 segment23 = new DataSeries2();
            segment23.Range = PathSegmentType.PathLine;
            LinkTarget point23 = new LinkTarget();
            point23.Address = "g12";
            point23.DisplayText = "g9";
            segment23.Values.Add(point23);

            path3.Items.Add(segment23);

            DataSeries2 segment24 = new DataSeries2();
            segment24.Range = PathSegmentType.PathLine;
            LinkTarget point24 = new LinkTarget();
            point24.Address = "g12";
            point24.DisplayText = "g10";
            segment24.Values.Add(point24);

            path3.Items.Add(segment24);

            DataSeries2 segment25 = new DataSeries2();
            segment25.Range = PathSegmentType.PathLine;
            LinkTarget point25 = new LinkTarget();
            point25.Address = "g17";
            point25.DisplayText = "g10";
            segment25.Values.Add(point25);

            path3.Items.Add(segment25);

            OptionalExtension close7 = new OptionalExtension();
            path3.Items.Add(close7);


            geometry.Entries.Add(path3);

            // The last path outlines the bounding frame with no fill. Both IsVisible and IsLocked
            // are left at their defaults.
            SeriesEntry path4 = new SeriesEntry();
            path4.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path4.Items = new List<CloneableBase>();

            // The corners l,t → r,t → r,b → l,b match the frame in the first path, so the outline
            // follows the filled area's edge.
            DataSeries2 segment26 = new DataSeries2();
            segment26.Range = PathSegmentType.PathMove;
            LinkTarget point26 = new LinkTarget();
            point26.Address = "l";
            point26.DisplayText = "t";
            segment26.Values.Add(point26);

            path4.Items.Add(segment26);

            DataSeries2 segment27 = new DataSeries2();
            segment27.Range = PathSegmentType.PathLine;
            LinkTarget point27 = new LinkTarget();
            point27.Address = "r";
            point27.DisplayText = "t";
            segment27.Values.Add(point27);

            path4.Items.Add(segment27);

            DataSeries2 segment28 = new DataSeries2();
            segment28.Range = PathSegmentType.PathLine;
            LinkTarget point28 = new LinkTarget();
            point28.Address = "r";
            point28.DisplayText = "b";
            segment28.Values.Add(point28);

            path4.Items.Add(segment28);

            DataSeries2 segment29 = new DataSeries2();
            segment29.Range = PathSegmentType.PathLine;
            LinkTarget point29 = new LinkTarget();
            point29.Address = "l";
            point29.DisplayText = "b";
            segment29.Values.Add(point29);

            path4.Items.Add(segment29);

            // The closing marker draws the left edge from (l, b) back to (l, t).
            OptionalExtension close8 = new OptionalExtension();
            path4.Items.Add(close8);

            geometry.Entries.Add(path4);

            // The caller receives the complete model with all four paths in the order added, which
            // is also their drawing order.
            return geometry;
        }
    }
}
