/*
 * Builds two fixed shape-geometry models as ChartModel graphs, one driven by four adjust values
 * and one by six. Each model holds a rectangular outline and an open leader polyline whose points
 * come from those adjust values. Inside each method, data flows one way: named adjust values feed
 * guide formulas, and the guides x1, y1 and so on feed the handle entries and the leader path. The
 * built-in names l, t, r, b, hc and vc place the outline, the connection points and the text
 * frame. Each call allocates new objects throughout, so no returned model shares a list or entry
 * with another.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {


        /// <summary>
        /// Returns the four-adjust model, whose leader is one straight segment from (x1, y1) to
        /// (x2, y2). With a 300 by 200 frame, the defaults put the start at about (-25, 37.5) and
        /// the end at about (-115, 225). Both points are left of the frame, and the end is also
        /// below it.
        /// </summary>
        private ChartModel CreateFourAdjustGeometry()
        {
            // Every sub-list on the model is created here before items are added, so nothing
            // depends on the ChartModel constructor allocating them.
            var geometry = new ChartModel();

            // Adjust values are stored as "val N" strings. The names adj1 to adj4 are what the
            // guide formulas look up, so renaming one means changing every formula and handle that
            // cites it. The formulas divide by 100000, so negative values fall left of or above
            // the frame, and values over 100000 fall past its far edge.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            var adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 18750";
            geometry.Items.Items.Add(adjust1);
            var adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val -8333";
            geometry.Items.Items.Add(adjust2);
            var adjust3 = new NameValuePair();
            adjust3.Name = "adj3";
            adjust3.Value = "val 112500";
            geometry.Items.Items.Add(adjust3);
            var adjust4 = new NameValuePair();
            adjust4.Name = "adj4";
            adjust4.Value = "val -38333";
            geometry.Items.Items.Add(adjust4);

            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            var guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            var guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w adj2 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            var guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h adj3 100000";
            geometry.SecondaryItems.Items.Add(guideY2);
            var guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w adj4 100000";
            geometry.SecondaryItems.Items.Add(guideX2);

            // Each TextStyle here pairs two adjust names with a point. FontFamily names the adjust
            // behind the x guide in Link.Address, and FontStyle names the adjust behind the y
            // guide in Link.DisplayText, as adj2 feeds x1 and adj1 feeds y1. The four remaining
            // numeric strings are identical in every handle. ParagraphStyles is left as an empty
            // list, not null.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            var handle1 = new TextStyle();
            handle1.FontFamily = "adj2";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.FontStyle = "adj1";
            handle1.Alignment = "-2147483647";
            handle1.Spacing = "2147483647";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            var handle2 = new TextStyle();
            handle2.FontFamily = "adj4";
            handle2.FontSize = "-2147483647";
            handle2.FontColor = "2147483647";
            handle2.FontStyle = "adj3";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle2);

            // Four connection entries, each pairing an angle name (0, cd4, cd2, 3cd4) with a point
            // built from built-in guides. The points are the midpoints of the right, bottom, left
            // and top edges, in that order.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var connection1 = new LinkedStyle();
            connection1.Name = "0";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "r";
            connection1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            var connection2 = new LinkedStyle();
            connection2.Name = "cd4";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "hc";
            connection2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            var connection3 = new LinkedStyle();
            connection3.Name = "cd2";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "l";
            connection3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            var connection4 = new LinkedStyle();
            connection4.Name = "3cd4";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "hc";
            connection4.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection4);

            // The text frame spans the whole shape from (l, t) to (r, b), so with the default
            // adjust values the leader's start point lies outside it.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            geometry.Entries = new List<SeriesEntry>();
            // The outline visits the corners clockwise on screen, starting at top-left. Each line
            // segment starts where the previous item ended, so these items must keep this order.
            // The OptionalExtension appended after the last corner carries no point of its own.
            var outlinePath = new SeriesEntry();
            outlinePath.IsLocked = false;
            outlinePath.Items = new List<CloneableBase>();
            // Values is used without being assigned, so DataSeries2 must supply a non-null list on
            // construction.
            var moveTopLeft = new DataSeries2();
            moveTopLeft.Range = PathSegmentType.PathMove;
            var topLeft = new LinkTarget();
            topLeft.Address = "l";
            topLeft.DisplayText = "t";
            moveTopLeft.Values.Add(topLeft);
            outlinePath.Items.Add(moveTopLeft);
            var lineTopRight = new DataSeries2();
            lineTopRight.Range = PathSegmentType.PathLine;
            var topRight = new LinkTarget();
            topRight.Address = "r";
            topRight.DisplayText = "t";
            lineTopRight.Values.Add(topRight);
            outlinePath.Items.Add(lineTopRight);
            var lineBottomRight = new DataSeries2();
            lineBottomRight.Range = PathSegmentType.PathLine;
            var bottomRight = new LinkTarget();
            bottomRight.Address = "r";
            bottomRight.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRight);
            outlinePath.Items.Add(lineBottomRight);
            var lineBottomLeft = new DataSeries2();
            lineBottomLeft.Range = PathSegmentType.PathLine;
            var bottomLeft = new LinkTarget();
            bottomLeft.Address = "l";
            bottomLeft.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeft);
            outlinePath.Items.Add(lineBottomLeft);
            var closeSegment = new OptionalExtension();
            outlinePath.Items.Add(closeSegment);
            geometry.Entries.Add(outlinePath);
            var leaderPath = new SeriesEntry();
            // Enum.Parse is case-sensitive here. It throws ArgumentException if ColorModification
            // has no member spelled "none", and the method then returns nothing. Unlike the
            // outline, the leader ends without an OptionalExtension item.
            leaderPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            leaderPath.IsLocked = false;
            leaderPath.Items = new List<CloneableBase>();
            // Both leader points come only from guides. Changing adj1 or adj2 moves only the start
            // point, and changing adj3 or adj4 moves only the end point.
            var moveStart = new DataSeries2();
            moveStart.Range = PathSegmentType.PathMove;
            var startPoint = new LinkTarget();
            startPoint.Address = "x1";
            startPoint.DisplayText = "y1";
            moveStart.Values.Add(startPoint);
            leaderPath.Items.Add(moveStart);
            var lineEnd = new DataSeries2();
            lineEnd.Range = PathSegmentType.PathLine;
            var endPoint = new LinkTarget();
            endPoint.Address = "x2";
            endPoint.DisplayText = "y2";
            lineEnd.Values.Add(endPoint);
            leaderPath.Items.Add(lineEnd);
            geometry.Entries.Add(leaderPath);



            return geometry;
        }
        /// <summary>
        /// Returns the six-adjust model. It matches the four-adjust one except that a third guide
        /// pair and a third handle add a bend, so the leader runs from (x1, y1) through (x2, y2) to
        /// (x3, y3). The shared parts are written out separately, so a change to the outline,
        /// connections or text frame has to be made in both methods.
        /// </summary>
        private ChartModel CreateSixAdjustGeometry()
        {
            var geometry = new ChartModel();

            // adj3 equals adj1 (18750), so y2 equals y1 and the first leader segment is horizontal
            // by default. With a 300 by 200 frame, x1 is about -25, x2 about -50, and y1 = y2 =
            // 37.5. Then x3 = 300 * -46667 / 100000, about -140, and y3 = 200 * 112500 / 100000 =
            // 225, below the frame.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            var adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 18750";
            geometry.Items.Items.Add(adjust1);
            var adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val -8333";
            geometry.Items.Items.Add(adjust2);
            var adjust3 = new NameValuePair();
            adjust3.Name = "adj3";
            adjust3.Value = "val 18750";
            geometry.Items.Items.Add(adjust3);
            var adjust4 = new NameValuePair();
            adjust4.Name = "adj4";
            adjust4.Value = "val -16667";
            geometry.Items.Items.Add(adjust4);
            var adjust5 = new NameValuePair();
            adjust5.Name = "adj5";
            adjust5.Value = "val 112500";
            geometry.Items.Items.Add(adjust5);
            var adjust6 = new NameValuePair();
            adjust6.Name = "adj6";
            adjust6.Value = "val -46667";
            geometry.Items.Items.Add(adjust6);

            // Guide pair k uses adj(2k-1) for its y guide and adj(2k) for its x guide, so y3 and
            // x3 read adj5 and adj6.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            var guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            var guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w adj2 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            var guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h adj3 100000";
            geometry.SecondaryItems.Items.Add(guideY2);
            var guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w adj4 100000";
            geometry.SecondaryItems.Items.Add(guideX2);
            var guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "*/ h adj5 100000";
            geometry.SecondaryItems.Items.Add(guideY3);
            var guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w adj6 100000";
            geometry.SecondaryItems.Items.Add(guideX3);

            // There is one handle per guide pair. handle3 is the only one absent from the
            // four-adjust model, and it ties adj6 to x3 and adj5 to y3.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            var handle1 = new TextStyle();
            handle1.FontFamily = "adj2";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.FontStyle = "adj1";
            handle1.Alignment = "-2147483647";
            handle1.Spacing = "2147483647";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            var handle2 = new TextStyle();
            handle2.FontFamily = "adj4";
            handle2.FontSize = "-2147483647";
            handle2.FontColor = "2147483647";
            handle2.FontStyle = "adj3";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle2);
            var handle3 = new TextStyle();
            handle3.FontFamily = "adj6";
            handle3.FontSize = "-2147483647";
            handle3.FontColor = "2147483647";
            handle3.FontStyle = "adj5";
            handle3.Alignment = "-2147483647";
            handle3.Spacing = "2147483647";
            handle3.Link = new LinkTarget();
            handle3.Link.Address = "x3";
            handle3.Link.DisplayText = "y3";
            geometry.PlotDetails.TextStyles.Add(handle3);

            // The connection points and the text frame below match the four-adjust method and use
            // no adjust value, so changing the leader never moves them.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var connection1 = new LinkedStyle();
            connection1.Name = "0";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "r";
            connection1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            var connection2 = new LinkedStyle();
            connection2.Name = "cd4";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "hc";
            connection2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            var connection3 = new LinkedStyle();
            connection3.Name = "cd2";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "l";
            connection3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            var connection4 = new LinkedStyle();
            connection4.Name = "3cd4";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "hc";
            connection4.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection4);

            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            geometry.Entries = new List<SeriesEntry>();
            // The outline has the same five items as in the four-adjust model: a move, three lines
            // and a trailing OptionalExtension.
            var outlinePath = new SeriesEntry();
            outlinePath.IsLocked = false;
            outlinePath.Items = new List<CloneableBase>();
            var moveTopLeft = new DataSeries2();
            moveTopLeft.Range = PathSegmentType.PathMove;
            var topLeft = new LinkTarget();
            topLeft.Address = "l";
            topLeft.DisplayText = "t";
            moveTopLeft.Values.Add(topLeft);
            outlinePath.Items.Add(moveTopLeft);
            var lineTopRight = new DataSeries2();
            lineTopRight.Range = PathSegmentType.PathLine;
            var topRight = new LinkTarget();
            topRight.Address = "r";
            topRight.DisplayText = "t";
            lineTopRight.Values.Add(topRight);
            outlinePath.Items.Add(lineTopRight);
            var lineBottomRight = new DataSeries2();
            lineBottomRight.Range = PathSegmentType.PathLine;
            var bottomRight = new LinkTarget();
            bottomRight.Address = "r";
            bottomRight.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRight);
            outlinePath.Items.Add(lineBottomRight);
            var lineBottomLeft = new DataSeries2();
            lineBottomLeft.Range = PathSegmentType.PathLine;
            var bottomLeft = new LinkTarget();
            bottomLeft.Address = "l";
            bottomLeft.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeft);
            outlinePath.Items.Add(lineBottomLeft);
            var closeSegment = new OptionalExtension();
            outlinePath.Items.Add(closeSegment);
            geometry.Entries.Add(outlinePath);
            // The leader has two segments instead of one. Dropping lineMiddle would give a
            // straight line from (x1, y1) to (x3, y3), and x2, y2 and handle2 would then have no
            // effect on the drawn path.
            var leaderPath = new SeriesEntry();
            leaderPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            leaderPath.IsLocked = false;
            leaderPath.Items = new List<CloneableBase>();
            var moveStart = new DataSeries2();
            moveStart.Range = PathSegmentType.PathMove;
            var startPoint = new LinkTarget();
            startPoint.Address = "x1";
            startPoint.DisplayText = "y1";
            moveStart.Values.Add(startPoint);
            leaderPath.Items.Add(moveStart);
            // This middle point is the bend. Its y guide starts equal to y1, so only adj4 moves it
            // sideways until adj3 is changed.
            var lineMiddle = new DataSeries2();
            lineMiddle.Range = PathSegmentType.PathLine;
            var middlePoint = new LinkTarget();
            middlePoint.Address = "x2";
            middlePoint.DisplayText = "y2";
            lineMiddle.Values.Add(middlePoint);
            leaderPath.Items.Add(lineMiddle);
            var lineEnd = new DataSeries2();
            lineEnd.Range = PathSegmentType.PathLine;
            var endPoint = new LinkTarget();
            endPoint.Address = "x3";
            endPoint.DisplayText = "y3";
            lineEnd.Values.Add(endPoint);
            leaderPath.Items.Add(lineEnd);
            geometry.Entries.Add(leaderPath);


            // The returned model holds two path entries: the closed-looking outline first, then
            // the leader.
            return geometry;
        }
    }
}
