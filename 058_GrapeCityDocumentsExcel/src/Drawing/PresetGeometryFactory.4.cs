/*
 * Builds two fixed shape definitions as ChartModel objects, each a new object graph per call with
 * no state shared between calls. Both methods fill the same parts in the same order: named adjust
 * values in Items, point formulas in SecondaryItems that scale those values by w or h, drag
 * handles in PlotDetails that tie adjust pairs to computed points, four named points in
 * LegendDetails, a bounds rectangle in TitleText, and three path entries. Paths and handles refer
 * to guides and adjust values by name only, so renaming one entry means renaming every string that
 * refers to it. The two builders differ only in how many adjust pairs, guides, handles and leader
 * vertices they add: three or four.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a hidden rectangle frame, a vertical divider and a three-point leader line,
        /// driven by six adjust values that form three (x, y) pairs. With a 1000 by 1000 box, the
        /// defaults put the leader points at (-83.33, 187.5), (-166.67, 187.5) and (-466.67, 1125),
        /// so the leader runs out past the left edge and ends below the bottom.
        /// </summary>
        private OOModels.ChartModel BuildSixHandleGeometry()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            // Adjust values come in pairs. The odd-numbered ones scale heights and the
            // even-numbered ones scale widths, as the guides below show. Each is a "val n" literal
            // read in units of 1/100000 of the box size, because every guide divides by 100000.
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adj1 = new OOModels.NameValuePair();
            adj1.Name = "adj1";
            // 18750 out of 100000 puts y1 at 18.75% of the height.
            adj1.Value = "val 18750";
            geometry.Items.Items.Add(adj1);
            OOModels.NameValuePair adj2 = new OOModels.NameValuePair();
            adj2.Name = "adj2";
            // A negative value puts x1 left of the box's left edge: -8333 * w / 100000 is about
            // -8.3% of the width.
            adj2.Value = "val -8333";
            geometry.Items.Items.Add(adj2);
            OOModels.NameValuePair adj3 = new OOModels.NameValuePair();
            adj3.Name = "adj3";
            adj3.Value = "val 18750";
            geometry.Items.Items.Add(adj3);
            OOModels.NameValuePair adj4 = new OOModels.NameValuePair();
            adj4.Name = "adj4";
            adj4.Value = "val -16667";
            geometry.Items.Items.Add(adj4);
            OOModels.NameValuePair adj5 = new OOModels.NameValuePair();
            adj5.Name = "adj5";
            // 112500 is more than 100000, so y3 falls below the bottom edge, at 112.5% of the
            // height.
            adj5.Value = "val 112500";
            geometry.Items.Items.Add(adj5);
            OOModels.NameValuePair adj6 = new OOModels.NameValuePair();
            adj6.Name = "adj6";
            // -46667 puts x3 furthest left, about 46.7% of the width outside the box.
            adj6.Value = "val -46667";
            geometry.Items.Items.Add(adj6);
            geometry.SecondaryItems = new OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
            guideY1.Name = "y1";
            // Worked example with h = 1000: 1000 * 18750 / 100000 = 187.5.
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            // Worked example with w = 1000: 1000 * -8333 / 100000 = -83.33, left of the box.
            guideX1.Value = "*/ w adj2 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h adj3 100000";
            geometry.SecondaryItems.Items.Add(guideY2);
            OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w adj4 100000";
            geometry.SecondaryItems.Items.Add(guideX2);
            OOModels.NameValuePair guideY3 = new OOModels.NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "*/ h adj5 100000";
            geometry.SecondaryItems.Items.Add(guideY3);
            OOModels.NameValuePair guideX3 = new OOModels.NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w adj6 100000";
            geometry.SecondaryItems.Items.Add(guideX3);
            // Holds one handle per adjust pair. ParagraphStyles is created empty so that the model
            // holds a list here rather than null.
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // FontFamily names the adjust value that x1 is computed from, and FontStyle names the
            // one y1 is computed from. Link puts the handle at (x1, y1), the first leader point.
            // The same bound strings repeat on every handle, so handles differ only in their
            // adjust names and position.
            OOModels.TextStyle handle1 = new OOModels.TextStyle();
            handle1.FontFamily = "adj2";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.FontStyle = "adj1";
            handle1.Alignment = "-2147483647";
            handle1.Spacing = "2147483647";
            handle1.Link = new OOModels.LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // Same layout for the second pair: adj4 drives x2 and adj3 drives y2.
            OOModels.TextStyle handle2 = new OOModels.TextStyle();
            handle2.FontFamily = "adj4";
            handle2.FontSize = "-2147483647";
            handle2.FontColor = "2147483647";
            handle2.FontStyle = "adj3";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new OOModels.LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // Third pair: adj6 drives x3 and adj5 drives y3, which puts this handle at the
            // leader's end.
            OOModels.TextStyle handle3 = new OOModels.TextStyle();
            handle3.FontFamily = "adj6";
            handle3.FontSize = "-2147483647";
            handle3.FontColor = "2147483647";
            handle3.FontStyle = "adj5";
            handle3.Alignment = "-2147483647";
            handle3.Spacing = "2147483647";
            handle3.Link = new OOModels.LinkTarget();
            handle3.Link.Address = "x3";
            handle3.Link.DisplayText = "y3";
            geometry.PlotDetails.TextStyles.Add(handle3);
            // Four named points, one at the middle of each side, given with DrawingML's built-in
            // guide names as (r, vc), (hc, b), (l, vc) and (hc, t). Name is a separate string
            // paired with each point.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle site0 = new OOModels.LinkedStyle();
            site0.Name = "0";
            site0.Link = new OOModels.LinkTarget();
            site0.Link.Address = "r";
            site0.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site0);
            OOModels.LinkedStyle site1 = new OOModels.LinkedStyle();
            site1.Name = "cd4";
            site1.Link = new OOModels.LinkTarget();
            site1.Link.Address = "hc";
            site1.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            OOModels.LinkedStyle site2 = new OOModels.LinkedStyle();
            site2.Name = "cd2";
            site2.Link = new OOModels.LinkTarget();
            site2.Link.Address = "l";
            site2.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            OOModels.LinkedStyle site3 = new OOModels.LinkedStyle();
            site3.Name = "3cd4";
            site3.Link = new OOModels.LinkTarget();
            site3.Link.Address = "hc";
            site3.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            // The four fields hold l, t, r and b, so this rectangle spans the shape's own bounds
            // and follows no adjust value.
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            // Three path entries in drawing order: the frame, the divider, then the leader. Each
            // starts with a PathMove item followed by PathLine items. Each item holds one point,
            // with Address as x and DisplayText as y.
            geometry.Entries = new List<OOModels.SeriesEntry>();
            // The frame sets IsVisible to false and leaves Kind unset. The two entries after it do
            // the reverse: they set Kind and leave IsVisible unset.
            OOModels.SeriesEntry frame = new OOModels.SeriesEntry();
            frame.IsVisible = false;
            frame.IsLocked = false;
            frame.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 frameMove = new OOModels.DataSeries2();
            frameMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget frameMovePoint = new OOModels.LinkTarget();
            frameMovePoint.Address = "l";
            frameMovePoint.DisplayText = "t";
            // Values is added to without being assigned, so it must already exist once DataSeries2
            // is constructed.
            frameMove.Values.Add(frameMovePoint);
            frame.Items.Add(frameMove);
            // Corners go clockwise from the top-left: (l, t), (r, t), (r, b), (l, b).
            OOModels.DataSeries2 frameTop = new OOModels.DataSeries2();
            frameTop.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameTopPoint = new OOModels.LinkTarget();
            frameTopPoint.Address = "r";
            frameTopPoint.DisplayText = "t";
            frameTop.Values.Add(frameTopPoint);
            frame.Items.Add(frameTop);
            OOModels.DataSeries2 frameRight = new OOModels.DataSeries2();
            frameRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameRightPoint = new OOModels.LinkTarget();
            frameRightPoint.Address = "r";
            frameRightPoint.DisplayText = "b";
            frameRight.Values.Add(frameRightPoint);
            frame.Items.Add(frameRight);
            OOModels.DataSeries2 frameBottom = new OOModels.DataSeries2();
            frameBottom.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameBottomPoint = new OOModels.LinkTarget();
            frameBottomPoint.Address = "l";
            frameBottomPoint.DisplayText = "b";
            frameBottom.Values.Add(frameBottomPoint);
            frame.Items.Add(frameBottom);
            // Appended after the last corner as the fifth item. The divider and leader have no
            // such item after their last point.
            var frameClose = new OOModels.OptionalExtension();
            frame.Items.Add(frameClose);
            geometry.Entries.Add(frame);
            // A single vertical segment at x = x1, from top to bottom. With the default adj2, this
            // line lies outside the box, about 8.3% of the width to its left.
            OOModels.SeriesEntry divider = new OOModels.SeriesEntry();
            // Enum.Parse is case-sensitive and throws ArgumentException if ColorModification has
            // no member spelled "none", so renaming that member only fails at run time.
            divider.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
            divider.IsLocked = false;
            divider.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 dividerMove = new OOModels.DataSeries2();
            dividerMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget dividerMovePoint = new OOModels.LinkTarget();
            dividerMovePoint.Address = "x1";
            dividerMovePoint.DisplayText = "t";
            dividerMove.Values.Add(dividerMovePoint);
            divider.Items.Add(dividerMove);
            OOModels.DataSeries2 dividerLine = new OOModels.DataSeries2();
            dividerLine.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget dividerLinePoint = new OOModels.LinkTarget();
            dividerLinePoint.Address = "x1";
            dividerLinePoint.DisplayText = "b";
            dividerLine.Values.Add(dividerLinePoint);
            divider.Items.Add(dividerLine);
            geometry.Entries.Add(divider);
            // An open polyline through the three guide points in order, with no item after the
            // last one. With a 1000 by 1000 box it runs from (-83.33, 187.5) to (-166.67, 187.5)
            // and then down to (-466.67, 1125).
            OOModels.SeriesEntry leader = new OOModels.SeriesEntry();
            leader.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
            leader.IsLocked = false;
            leader.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 leaderMove = new OOModels.DataSeries2();
            leaderMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget leaderMovePoint = new OOModels.LinkTarget();
            // Starts on the divider line, because both use x1 for their x.
            leaderMovePoint.Address = "x1";
            leaderMovePoint.DisplayText = "y1";
            leaderMove.Values.Add(leaderMovePoint);
            leader.Items.Add(leaderMove);
            OOModels.DataSeries2 leaderLine2 = new OOModels.DataSeries2();
            leaderLine2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderLine2Point = new OOModels.LinkTarget();
            leaderLine2Point.Address = "x2";
            leaderLine2Point.DisplayText = "y2";
            leaderLine2.Values.Add(leaderLine2Point);
            leader.Items.Add(leaderLine2);
            OOModels.DataSeries2 leaderLine3 = new OOModels.DataSeries2();
            leaderLine3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderLine3Point = new OOModels.LinkTarget();
            leaderLine3Point.Address = "x3";
            leaderLine3Point.DisplayText = "y3";
            leaderLine3.Values.Add(leaderLine3Point);
            leader.Items.Add(leaderLine3);
            geometry.Entries.Add(leader);
            // Each call returns a new model, so a caller can change it without affecting later
            // results.
            return geometry;
        }

        /// <summary>
        /// Builds the same frame, divider and leader as BuildSixHandleGeometry, plus one more
        /// adjust pair, guide pair, handle and leader vertex. Of the shared pairs, only adj5 and
        /// adj6 differ, so the third point moves as well. With a 1000 by 1000 box the leader runs
        /// through (-83.33, 187.5), (-166.67, 187.5), (-166.67, 1000) and (-83.33, 1129.63).
        /// </summary>
        private OOModels.ChartModel BuildEightHandleGeometry()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adj1 = new OOModels.NameValuePair();
            adj1.Name = "adj1";
            adj1.Value = "val 18750";
            geometry.Items.Items.Add(adj1);
            OOModels.NameValuePair adj2 = new OOModels.NameValuePair();
            adj2.Name = "adj2";
            adj2.Value = "val -8333";
            geometry.Items.Items.Add(adj2);
            OOModels.NameValuePair adj3 = new OOModels.NameValuePair();
            adj3.Name = "adj3";
            adj3.Value = "val 18750";
            geometry.Items.Items.Add(adj3);
            OOModels.NameValuePair adj4 = new OOModels.NameValuePair();
            adj4.Name = "adj4";
            adj4.Value = "val -16667";
            geometry.Items.Items.Add(adj4);
            OOModels.NameValuePair adj5 = new OOModels.NameValuePair();
            adj5.Name = "adj5";
            // 100000 puts y3 exactly on the bottom edge: for h = 1000, 1000 * 100000 / 100000 =
            // 1000.
            adj5.Value = "val 100000";
            geometry.Items.Items.Add(adj5);
            OOModels.NameValuePair adj6 = new OOModels.NameValuePair();
            adj6.Name = "adj6";
            // -16667 matches adj4, so x3 equals x2 and the second leader segment is vertical.
            adj6.Value = "val -16667";
            geometry.Items.Items.Add(adj6);
            OOModels.NameValuePair adj7 = new OOModels.NameValuePair();
            adj7.Name = "adj7";
            // 112963 puts y4 just below the bottom edge, at 112.963% of the height.
            adj7.Value = "val 112963";
            geometry.Items.Items.Add(adj7);
            OOModels.NameValuePair adj8 = new OOModels.NameValuePair();
            adj8.Name = "adj8";
            // -8333 matches adj2, so x4 equals x1 and the leader's end lies directly below its
            // start, on the divider's x.
            adj8.Value = "val -8333";
            geometry.Items.Items.Add(adj8);
            geometry.SecondaryItems = new OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w adj2 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h adj3 100000";
            geometry.SecondaryItems.Items.Add(guideY2);
            OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w adj4 100000";
            geometry.SecondaryItems.Items.Add(guideX2);
            OOModels.NameValuePair guideY3 = new OOModels.NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "*/ h adj5 100000";
            geometry.SecondaryItems.Items.Add(guideY3);
            OOModels.NameValuePair guideX3 = new OOModels.NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w adj6 100000";
            geometry.SecondaryItems.Items.Add(guideX3);
            // The added guides follow the same rule as the first three: y4 comes from h and adj7,
            // and x4 comes from w and adj8.
            OOModels.NameValuePair guideY4 = new OOModels.NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "*/ h adj7 100000";
            geometry.SecondaryItems.Items.Add(guideY4);
            OOModels.NameValuePair guideX4 = new OOModels.NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "*/ w adj8 100000";
            geometry.SecondaryItems.Items.Add(guideX4);
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            OOModels.TextStyle handle1 = new OOModels.TextStyle();
            handle1.FontFamily = "adj2";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.FontStyle = "adj1";
            handle1.Alignment = "-2147483647";
            handle1.Spacing = "2147483647";
            handle1.Link = new OOModels.LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            OOModels.TextStyle handle2 = new OOModels.TextStyle();
            handle2.FontFamily = "adj4";
            handle2.FontSize = "-2147483647";
            handle2.FontColor = "2147483647";
            handle2.FontStyle = "adj3";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new OOModels.LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle2);
            OOModels.TextStyle handle3 = new OOModels.TextStyle();
            handle3.FontFamily = "adj6";
            handle3.FontSize = "-2147483647";
            handle3.FontColor = "2147483647";
            handle3.FontStyle = "adj5";
            handle3.Alignment = "-2147483647";
            handle3.Spacing = "2147483647";
            handle3.Link = new OOModels.LinkTarget();
            handle3.Link.Address = "x3";
            handle3.Link.DisplayText = "y3";
            geometry.PlotDetails.TextStyles.Add(handle3);
            // Fourth handle, present only in this builder: adj8 drives x4 and adj7 drives y4, so
            // it sits at the leader's end.
            OOModels.TextStyle handle4 = new OOModels.TextStyle();
            handle4.FontFamily = "adj8";
            handle4.FontSize = "-2147483647";
            handle4.FontColor = "2147483647";
            handle4.FontStyle = "adj7";
            handle4.Alignment = "-2147483647";
            handle4.Spacing = "2147483647";
            handle4.Link = new OOModels.LinkTarget();
            handle4.Link.Address = "x4";
            handle4.Link.DisplayText = "y4";
            geometry.PlotDetails.TextStyles.Add(handle4);
            // The named points, text rectangle, frame and divider below match
            // BuildSixHandleGeometry exactly. They are written out separately, so a change to one
            // builder must be repeated in the other to keep the two shapes alike.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle site0 = new OOModels.LinkedStyle();
            site0.Name = "0";
            site0.Link = new OOModels.LinkTarget();
            site0.Link.Address = "r";
            site0.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site0);
            OOModels.LinkedStyle site1 = new OOModels.LinkedStyle();
            site1.Name = "cd4";
            site1.Link = new OOModels.LinkTarget();
            site1.Link.Address = "hc";
            site1.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            OOModels.LinkedStyle site2 = new OOModels.LinkedStyle();
            site2.Name = "cd2";
            site2.Link = new OOModels.LinkTarget();
            site2.Link.Address = "l";
            site2.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            OOModels.LinkedStyle site3 = new OOModels.LinkedStyle();
            site3.Name = "3cd4";
            site3.Link = new OOModels.LinkTarget();
            site3.Link.Address = "hc";
            site3.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry frame = new OOModels.SeriesEntry();
            frame.IsVisible = false;
            frame.IsLocked = false;
            frame.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 frameMove = new OOModels.DataSeries2();
            frameMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget frameMovePoint = new OOModels.LinkTarget();
            frameMovePoint.Address = "l";
            frameMovePoint.DisplayText = "t";
            frameMove.Values.Add(frameMovePoint);
            frame.Items.Add(frameMove);
            OOModels.DataSeries2 frameTop = new OOModels.DataSeries2();
            frameTop.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameTopPoint = new OOModels.LinkTarget();
            frameTopPoint.Address = "r";
            frameTopPoint.DisplayText = "t";
            frameTop.Values.Add(frameTopPoint);
            frame.Items.Add(frameTop);
            OOModels.DataSeries2 frameRight = new OOModels.DataSeries2();
            frameRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameRightPoint = new OOModels.LinkTarget();
            frameRightPoint.Address = "r";
            frameRightPoint.DisplayText = "b";
            frameRight.Values.Add(frameRightPoint);
            frame.Items.Add(frameRight);
            OOModels.DataSeries2 frameBottom = new OOModels.DataSeries2();
            frameBottom.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameBottomPoint = new OOModels.LinkTarget();
            frameBottomPoint.Address = "l";
            frameBottomPoint.DisplayText = "b";
            frameBottom.Values.Add(frameBottomPoint);
            frame.Items.Add(frameBottom);
            var frameClose = new OOModels.OptionalExtension();
            frame.Items.Add(frameClose);
            geometry.Entries.Add(frame);
            OOModels.SeriesEntry divider = new OOModels.SeriesEntry();
            // Same case-sensitive parse of "none" as in the six-handle builder, with the same
            // run-time failure if the member is renamed.
            divider.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
            divider.IsLocked = false;
            divider.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 dividerMove = new OOModels.DataSeries2();
            dividerMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget dividerMovePoint = new OOModels.LinkTarget();
            dividerMovePoint.Address = "x1";
            dividerMovePoint.DisplayText = "t";
            dividerMove.Values.Add(dividerMovePoint);
            divider.Items.Add(dividerMove);
            OOModels.DataSeries2 dividerLine = new OOModels.DataSeries2();
            dividerLine.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget dividerLinePoint = new OOModels.LinkTarget();
            dividerLinePoint.Address = "x1";
            dividerLinePoint.DisplayText = "b";
            dividerLine.Values.Add(dividerLinePoint);
            divider.Items.Add(dividerLine);
            geometry.Entries.Add(divider);
            // Four vertices here instead of three. The added last segment runs from (x3, y3) to
            // (x4, y4).
            OOModels.SeriesEntry leader = new OOModels.SeriesEntry();
            leader.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
            leader.IsLocked = false;
            leader.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 leaderMove = new OOModels.DataSeries2();
            leaderMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget leaderMovePoint = new OOModels.LinkTarget();
            leaderMovePoint.Address = "x1";
            leaderMovePoint.DisplayText = "y1";
            leaderMove.Values.Add(leaderMovePoint);
            leader.Items.Add(leaderMove);
            OOModels.DataSeries2 leaderLine2 = new OOModels.DataSeries2();
            leaderLine2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderLine2Point = new OOModels.LinkTarget();
            leaderLine2Point.Address = "x2";
            leaderLine2Point.DisplayText = "y2";
            leaderLine2.Values.Add(leaderLine2Point);
            leader.Items.Add(leaderLine2);
            OOModels.DataSeries2 leaderLine3 = new OOModels.DataSeries2();
            leaderLine3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderLine3Point = new OOModels.LinkTarget();
            leaderLine3Point.Address = "x3";
            leaderLine3Point.DisplayText = "y3";
            leaderLine3.Values.Add(leaderLine3Point);
            leader.Items.Add(leaderLine3);
            // With h = w = 1000, this segment runs from (-166.67, 1000) to (-83.33, 1129.63), back
            // toward the divider's x.
            OOModels.DataSeries2 leaderLine4 = new OOModels.DataSeries2();
            leaderLine4.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderLine4Point = new OOModels.LinkTarget();
            leaderLine4Point.Address = "x4";
            leaderLine4Point.DisplayText = "y4";
            leaderLine4.Values.Add(leaderLine4Point);
            leader.Items.Add(leaderLine4);
            geometry.Entries.Add(leader);
            return geometry;
        }
    }
}
