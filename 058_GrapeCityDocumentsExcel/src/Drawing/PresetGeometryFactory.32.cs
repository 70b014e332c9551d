/*
 * Builds three preset shape geometries as ChartModel trees. Each method returns a newly allocated
 * model and shares no state with the others. Adjust values go in Items and guide formulas in
 * SecondaryItems. Drag handles go in PlotDetails, connection sites in LegendDetails, the text
 * rectangle in TitleText and drawing paths in Entries. Every value is stored as an unevaluated
 * string in DrawingML guide syntax. A point is a LinkTarget whose Address holds the x coordinate
 * and whose DisplayText holds the y coordinate.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a box-like shape: a front rectangle plus a top face and a right face, each offset
        /// by a depth y1 that adj sets as a fraction of ss in 1/100000 units. Worked for a 400 by
        /// 200 frame at the origin with adj 25000: y1 is 50, x4 is 350 and y4 is 150, so the front
        /// face spans (0,50) to (350,200).
        /// </summary>
        private ChartModel BuildShadedGeometry()
        {
            ChartModel angle = new ChartModel();
            angle.Items = new NameValueList();
            angle.Items.Items = new List<NameValuePair>();
            // The default adj of 25000 becomes 25 percent once guide y1 divides by 100000; the
            // handle below can change it.
            NameValuePair adjust = new NameValuePair();
            adjust.Name = "adj";
            adjust.Value = "val 25000";
            angle.Items.Items.Add(adjust);
            angle.SecondaryItems = new NameValueList();
            angle.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guide1 = new NameValuePair();
            guide1.Name = "a";
            // Clamps adj to 0..100000. A stored 150000 therefore acts as 100000, which on a square
            // 200 by 200 frame makes y1 equal 200 and the front face zero high.
            guide1.Value = "pin 0 adj 100000";
            angle.SecondaryItems.Items.Add(guide1);
            NameValuePair guide2 = new NameValuePair();
            guide2.Name = "y1";
            // ss is the shorter side, so the depth follows the smaller dimension: 200*25000/100000
            // gives y1 = 50 for a 400 by 200 frame.
            guide2.Value = "*/ ss a 100000";
            angle.SecondaryItems.Items.Add(guide2);
            NameValuePair guide3 = new NameValuePair();
            guide3.Name = "y4";
            guide3.Value = "+- b 0 y1";
            angle.SecondaryItems.Items.Add(guide3);
            NameValuePair guide4 = new NameValuePair();
            guide4.Name = "y2";
            guide4.Value = "*/ y4 1 2";
            angle.SecondaryItems.Items.Add(guide4);
            NameValuePair guide5 = new NameValuePair();
            guide5.Name = "y3";
            // y3 lies midway between y1 and b, at (50+200)/2 = 125 in the example; the left and
            // right-face connection sites use it as their height.
            guide5.Value = "+/ y1 b 2";
            angle.SecondaryItems.Items.Add(guide5);
            NameValuePair guide6 = new NameValuePair();
            guide6.Name = "x4";
            guide6.Value = "+- r 0 y1";
            angle.SecondaryItems.Items.Add(guide6);
            NameValuePair guide7 = new NameValuePair();
            guide7.Name = "x2";
            guide7.Value = "*/ x4 1 2";
            angle.SecondaryItems.Items.Add(guide7);
            NameValuePair guide8 = new NameValuePair();
            guide8.Name = "x3";
            guide8.Value = "+/ y1 r 2";
            angle.SecondaryItems.Items.Add(guide8);
            // ParagraphStyles is created but stays empty; only TextStyles receives the handle.
            angle.PlotDetails = new StyleList();
            angle.PlotDetails.TextStyles = new List<TextStyle>();
            angle.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Handle tied to adj, storing the same 0..100000 range as the pin in guide a. It sits
            // at (l, y1), the left end of the edge between the top and front faces, so dragging it
            // changes y1.
            TextStyle handle = new TextStyle();
            handle.FontStyle = "adj";
            handle.Alignment = "0";
            handle.Spacing = "100000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "l";
            handle.Link.DisplayText = "y1";
            angle.PlotDetails.TextStyles.Add(handle);
            // Each connection site pairs a DrawingML angle constant (3cd4 is 270 degrees, cd2 180,
            // cd4 90) with a point. The top sites are at (x3, t) and (x2, y1), the left at (l,
            // y3), the bottom at (x2, b) and the right at (x4, y3) and (r, y2).
            angle.LegendDetails = new StyleSet();
            angle.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "3cd4";
            site1.Link = new LinkTarget();
            site1.Link.Address = "x3";
            site1.Link.DisplayText = "t";
            angle.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "3cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "x2";
            site2.Link.DisplayText = "y1";
            angle.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "l";
            site3.Link.DisplayText = "y3";
            angle.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "x2";
            site4.Link.DisplayText = "b";
            angle.LegendDetails.LinkedStyles.Add(site4);
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "0";
            site5.Link = new LinkTarget();
            site5.Link.Address = "x4";
            site5.Link.DisplayText = "y3";
            angle.LegendDetails.LinkedStyles.Add(site5);
            LinkedStyle site6 = new LinkedStyle();
            site6.Name = "0";
            site6.Link = new LinkTarget();
            site6.Link.Address = "r";
            site6.Link.DisplayText = "y2";
            angle.LegendDetails.LinkedStyles.Add(site6);
            // The text rectangle, stored in left, top, right, bottom order, covers only the front
            // face, from (l, y1) to (x4, b).
            angle.TitleText = new FontSettings();
            angle.TitleText.Family = "l";
            angle.TitleText.Size = "y1";
            angle.TitleText.Color = "x4";
            angle.TitleText.Style = "b";
            angle.Entries = new List<SeriesEntry>();
            // First of four paths, the front face rectangle. IsVisible and IsLocked are both
            // cleared and Kind is left at its default.
            SeriesEntry path1 = new SeriesEntry();
            path1.IsVisible = false;
            path1.IsLocked = false;
            path1.Items = new List<CloneableBase>();
            DataSeries2 segment1 = new DataSeries2();
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "y1";
            segment1.Values.Add(point1);
            path1.Items.Add(segment1);
            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "x4";
            point2.DisplayText = "y1";
            segment2.Values.Add(point2);
            path1.Items.Add(segment2);
            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "x4";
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
            // Each face ends with an OptionalExtension item after its four corners.
            OptionalExtension close1 = new OptionalExtension();
            path1.Items.Add(close1);
            angle.Entries.Add(path1);
            SeriesEntry path2 = new SeriesEntry();
            path2.IsVisible = false;
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
            // ColorModification member. darkenLess marks the right face, a parallelogram through
            // (x4, y1), (r, t), (r, y4) and (x4, b), which is (350,50), (400,0), (400,150) and
            // (350,200) in the example.
            path2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            path2.IsLocked = false;
            path2.Items = new List<CloneableBase>();
            DataSeries2 segment5 = new DataSeries2();
            segment5.Range = PathSegmentType.PathMove;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "x4";
            point5.DisplayText = "y1";
            segment5.Values.Add(point5);
            path2.Items.Add(segment5);
            DataSeries2 segment6 = new DataSeries2();
            segment6.Range = PathSegmentType.PathLine;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "r";
            point6.DisplayText = "t";
            segment6.Values.Add(point6);
            path2.Items.Add(segment6);
            DataSeries2 segment7 = new DataSeries2();
            segment7.Range = PathSegmentType.PathLine;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "r";
            point7.DisplayText = "y4";
            segment7.Values.Add(point7);
            path2.Items.Add(segment7);
            DataSeries2 segment8 = new DataSeries2();
            segment8.Range = PathSegmentType.PathLine;
            LinkTarget point8 = new LinkTarget();
            point8.Address = "x4";
            point8.DisplayText = "b";
            segment8.Values.Add(point8);
            path2.Items.Add(segment8);
            OptionalExtension close2 = new OptionalExtension();
            path2.Items.Add(close2);
            angle.Entries.Add(path2);
            SeriesEntry path3 = new SeriesEntry();
            path3.IsVisible = false;
            // lightenLess marks the top face through (l, y1), (y1, t), (r, t) and (x4, y1). The
            // second point uses guide y1 as an x value, (50, 0) in the example, so the face slants
            // by the same depth in both directions.
            path3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "lightenLess");
            path3.IsLocked = false;
            path3.Items = new List<CloneableBase>();
            DataSeries2 segment9 = new DataSeries2();
            segment9.Range = PathSegmentType.PathMove;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "l";
            point9.DisplayText = "y1";
            segment9.Values.Add(point9);
            path3.Items.Add(segment9);
            DataSeries2 segment10 = new DataSeries2();
            segment10.Range = PathSegmentType.PathLine;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "y1";
            point10.DisplayText = "t";
            segment10.Values.Add(point10);
            path3.Items.Add(segment10);
            DataSeries2 segment11 = new DataSeries2();
            segment11.Range = PathSegmentType.PathLine;
            LinkTarget point11 = new LinkTarget();
            point11.Address = "r";
            point11.DisplayText = "t";
            segment11.Values.Add(point11);
            path3.Items.Add(segment11);
            DataSeries2 segment12 = new DataSeries2();
            segment12.Range = PathSegmentType.PathLine;
            LinkTarget point12 = new LinkTarget();
            point12.Address = "x4";
            point12.DisplayText = "y1";
            segment12.Values.Add(point12);
            path3.Items.Add(segment12);
            OptionalExtension close3 = new OptionalExtension();
            path3.Items.Add(close3);
            angle.Entries.Add(path3);
            // Outline path: Kind is none and IsVisible is left at its default. It traces the
            // six-sided silhouette (l, y1), (y1, t), (r, t), (r, y4), (x4, b), (l, b) and then the
            // inner edges.
            SeriesEntry path4 = new SeriesEntry();
            path4.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path4.IsLocked = false;
            path4.Items = new List<CloneableBase>();
            DataSeries2 segment13 = new DataSeries2();
            segment13.Range = PathSegmentType.PathMove;
            LinkTarget point13 = new LinkTarget();
            point13.Address = "l";
            point13.DisplayText = "y1";
            segment13.Values.Add(point13);
            path4.Items.Add(segment13);
            DataSeries2 segment14 = new DataSeries2();
            segment14.Range = PathSegmentType.PathLine;
            LinkTarget point14 = new LinkTarget();
            point14.Address = "y1";
            point14.DisplayText = "t";
            segment14.Values.Add(point14);
            path4.Items.Add(segment14);
            DataSeries2 segment15 = new DataSeries2();
            segment15.Range = PathSegmentType.PathLine;
            LinkTarget point15 = new LinkTarget();
            point15.Address = "r";
            point15.DisplayText = "t";
            segment15.Values.Add(point15);
            path4.Items.Add(segment15);
            DataSeries2 segment16 = new DataSeries2();
            segment16.Range = PathSegmentType.PathLine;
            LinkTarget point16 = new LinkTarget();
            point16.Address = "r";
            point16.DisplayText = "y4";
            segment16.Values.Add(point16);
            path4.Items.Add(segment16);
            DataSeries2 segment17 = new DataSeries2();
            segment17.Range = PathSegmentType.PathLine;
            LinkTarget point17 = new LinkTarget();
            point17.Address = "x4";
            point17.DisplayText = "b";
            segment17.Values.Add(point17);
            path4.Items.Add(segment17);
            DataSeries2 segment18 = new DataSeries2();
            segment18.Range = PathSegmentType.PathLine;
            LinkTarget point18 = new LinkTarget();
            point18.Address = "l";
            point18.DisplayText = "b";
            segment18.Values.Add(point18);
            path4.Items.Add(segment18);
            OptionalExtension close4 = new OptionalExtension();
            path4.Items.Add(close4);
            // After the outline come two subpaths with no OptionalExtension item: (l, y1) to (x4,
            // y1) to (r, t), and (x4, y1) down to (x4, b). Each starts with PathMove, so no line
            // joins it to the previous point.
            DataSeries2 segment19 = new DataSeries2();
            segment19.Range = PathSegmentType.PathMove;
            LinkTarget point19 = new LinkTarget();
            point19.Address = "l";
            point19.DisplayText = "y1";
            segment19.Values.Add(point19);
            path4.Items.Add(segment19);
            DataSeries2 segment20 = new DataSeries2();
            segment20.Range = PathSegmentType.PathLine;
            LinkTarget point20 = new LinkTarget();
            point20.Address = "x4";
            point20.DisplayText = "y1";
            segment20.Values.Add(point20);
            path4.Items.Add(segment20);
            DataSeries2 segment21 = new DataSeries2();
            segment21.Range = PathSegmentType.PathLine;
            LinkTarget point21 = new LinkTarget();
            point21.Address = "r";
            point21.DisplayText = "t";
            segment21.Values.Add(point21);
            path4.Items.Add(segment21);
            DataSeries2 segment22 = new DataSeries2();
            segment22.Range = PathSegmentType.PathMove;
            LinkTarget point22 = new LinkTarget();
            point22.Address = "x4";
            point22.DisplayText = "y1";
            segment22.Values.Add(point22);
            path4.Items.Add(segment22);
            DataSeries2 segment23 = new DataSeries2();
            segment23.Range = PathSegmentType.PathLine;
            LinkTarget point23 = new LinkTarget();
            point23.Address = "x4";
            point23.DisplayText = "b";
            segment23.Values.Add(point23);
            path4.Items.Add(segment23);
            angle.Entries.Add(path4);
            return angle;
        }

        /// <summary>
        /// Builds a shape with no adjust values, guides, handles or connection sites. It holds one
        /// curve from the top-left to the bottom-right corner and a text rectangle equal to the
        /// full bounds l, t, r, b.
        /// </summary>
        private ChartModel BuildSimpleGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path1 = new SeriesEntry();
            path1.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path1.Items = new List<CloneableBase>();
            DataSeries2 segment1 = new DataSeries2();
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            segment1.Values.Add(point1);
            path1.Items.Add(segment1);
            DataSeries2 segment2 = new DataSeries2();
            // A cubic segment takes three points in order: two control points, then the end point.
            // For a 400 by 200 frame at the origin, wd2 is 200 and hd2 is 100, so the curve runs
            // from (0,0) through controls (200,0) and (400,100) to (400,200).
            segment2.Range = PathSegmentType.PathCubicBez;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "wd2";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);
            LinkTarget point3 = new LinkTarget();
            point3.Address = "r";
            point3.DisplayText = "hd2";
            segment2.Values.Add(point3);
            LinkTarget point4 = new LinkTarget();
            point4.Address = "r";
            point4.DisplayText = "b";
            segment2.Values.Add(point4);
            path1.Items.Add(segment2);
            // No OptionalExtension item follows the curve, unlike the faces in
            // BuildShadedGeometry.
            geometry.Entries.Add(path1);
            return geometry;
        }

        /// <summary>
        /// Builds an S-shaped curve from the top-left to the bottom-right corner. Its middle
        /// crossing x2 moves horizontally with adj1, which is a fraction of w in 1/100000 units.
        /// </summary>
        private ChartModel BuildAdjustableGeometry()
        {
            ChartModel actionButtonBackPrevious = new ChartModel();
            actionButtonBackPrevious.Items = new NameValueList();
            actionButtonBackPrevious.Items.Items = new List<NameValuePair>();
            NameValuePair adjust = new NameValuePair();
            adjust.Name = "adj1";
            adjust.Value = "val 50000";
            actionButtonBackPrevious.Items.Items.Add(adjust);
            actionButtonBackPrevious.SecondaryItems = new NameValueList();
            actionButtonBackPrevious.SecondaryItems.Items = new List<NameValuePair>();
            // Order matters because x1 and x3 reference x2. Worked for w 400 and h 200 at the
            // origin with adj1 50000: x2 is 400*50000/100000 = 200, x1 is (0+200)/2 = 100, x3 is
            // (400+200)/2 = 300 and y3 is 200*3/4 = 150.
            NameValuePair guide1 = new NameValuePair();
            guide1.Name = "x2";
            // No pin guide is applied, so adj1 feeds x2 directly: adj1 of 0 puts the crossing at x
            // 0 and 100000 puts it at w.
            guide1.Value = "*/ w adj1 100000";
            actionButtonBackPrevious.SecondaryItems.Items.Add(guide1);
            NameValuePair guide2 = new NameValuePair();
            guide2.Name = "x1";
            guide2.Value = "+/ l x2 2";
            actionButtonBackPrevious.SecondaryItems.Items.Add(guide2);
            NameValuePair guide3 = new NameValuePair();
            guide3.Name = "x3";
            guide3.Value = "+/ r x2 2";
            actionButtonBackPrevious.SecondaryItems.Items.Add(guide3);
            NameValuePair guide4 = new NameValuePair();
            guide4.Name = "y3";
            guide4.Value = "*/ h 3 4";
            actionButtonBackPrevious.SecondaryItems.Items.Add(guide4);
            actionButtonBackPrevious.PlotDetails = new StyleList();
            actionButtonBackPrevious.PlotDetails.TextStyles = new List<TextStyle>();
            actionButtonBackPrevious.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Handle for adj1, placed at (x2, vc), the curve's midpoint. Unlike the handle in
            // BuildShadedGeometry, it sets FontFamily, FontSize and FontColor, and its limits are
            // -2147483647 and 2147483647 rather than 0 and 100000.
            TextStyle handle = new TextStyle();
            handle.FontFamily = "adj1";
            handle.FontSize = "-2147483647";
            handle.FontColor = "2147483647";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x2";
            handle.Link.DisplayText = "vc";
            actionButtonBackPrevious.PlotDetails.TextStyles.Add(handle);
            actionButtonBackPrevious.TitleText = new FontSettings();
            actionButtonBackPrevious.TitleText.Family = "l";
            actionButtonBackPrevious.TitleText.Size = "t";
            actionButtonBackPrevious.TitleText.Color = "r";
            actionButtonBackPrevious.TitleText.Style = "b";
            actionButtonBackPrevious.Entries = new List<SeriesEntry>();
            SeriesEntry path1 = new SeriesEntry();
            path1.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path1.Items = new List<CloneableBase>();
            DataSeries2 segment1 = new DataSeries2();
            segment1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            segment1.Values.Add(point1);
            path1.Items.Add(segment1);
            // First half of the S runs from (l, t) through controls (x1, t) and (x2, hd4) to (x2,
            // vc). In the example that is (100,0) and (200,50), ending at (200,100).
            DataSeries2 segment2 = new DataSeries2();
            segment2.Range = PathSegmentType.PathCubicBez;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "x1";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);
            LinkTarget point3 = new LinkTarget();
            point3.Address = "x2";
            point3.DisplayText = "hd4";
            segment2.Values.Add(point3);
            LinkTarget point4 = new LinkTarget();
            point4.Address = "x2";
            point4.DisplayText = "vc";
            segment2.Values.Add(point4);
            path1.Items.Add(segment2);
            // The second half mirrors the first: controls (x2, y3) and (x3, b) lead to (r, b),
            // which is (200,150), (300,200) and (400,200) in the example. Both halves meet with a
            // vertical tangent at the midpoint.
            DataSeries2 segment3 = new DataSeries2();
            segment3.Range = PathSegmentType.PathCubicBez;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "x2";
            point5.DisplayText = "y3";
            segment3.Values.Add(point5);
            LinkTarget point6 = new LinkTarget();
            point6.Address = "x3";
            point6.DisplayText = "b";
            segment3.Values.Add(point6);
            LinkTarget point7 = new LinkTarget();
            point7.Address = "r";
            point7.DisplayText = "b";
            segment3.Values.Add(point7);
            path1.Items.Add(segment3);
            actionButtonBackPrevious.Entries.Add(path1);
            return actionButtonBackPrevious;
        }
    }
}
