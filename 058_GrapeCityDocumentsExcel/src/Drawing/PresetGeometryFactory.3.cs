/*
 * Builds shape geometry models from fixed data, one fresh object graph per call. Each method fills
 * in default adjustment values, guide formulas that turn those values into coordinates from the
 * shape's width and height, handle entries tied to those guides, four edge-midpoint sites, a text
 * rectangle and three paths. The paths refer to guides and the guides refer to adjustments only
 * through shared name strings, so a name must match exactly wherever it appears. The two methods
 * differ only in how many adjustments, guides, handles and leader points they create, and in
 * whether the frame path is marked invisible.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model with eight adjustments (adj1..adj8) feeding eight guides (y1, x1 ..
        /// y4, x4). It draws an outline rectangle, a vertical bar at x1, and an open line through
        /// the four guide points in order. Nothing is cached, so each call returns separate objects
        /// that the caller can change freely.
        /// </summary>
        private OOModels.ChartModel CreateEightAdjustGeometry()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            // Default adjustment values are stored as DrawingML "val N" strings under the names
            // adj1..adj8. The guide formulas below read them by those names, and the handle
            // entries name them again, so renaming one means renaming it in all three places.
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adjust1 = new OOModels.NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 18750";
            geometry.Items.Items.Add(adjust1);
            OOModels.NameValuePair adjust2 = new OOModels.NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val -8333";
            geometry.Items.Items.Add(adjust2);
            OOModels.NameValuePair adjust3 = new OOModels.NameValuePair();
            adjust3.Name = "adj3";
            adjust3.Value = "val 18750";
            geometry.Items.Items.Add(adjust3);
            OOModels.NameValuePair adjust4 = new OOModels.NameValuePair();
            adjust4.Name = "adj4";
            adjust4.Value = "val -16667";
            geometry.Items.Items.Add(adjust4);
            OOModels.NameValuePair adjust5 = new OOModels.NameValuePair();
            adjust5.Name = "adj5";
            adjust5.Value = "val 100000";
            geometry.Items.Items.Add(adjust5);
            OOModels.NameValuePair adjust6 = new OOModels.NameValuePair();
            adjust6.Name = "adj6";
            adjust6.Value = "val -16667";
            geometry.Items.Items.Add(adjust6);
            OOModels.NameValuePair adjust7 = new OOModels.NameValuePair();
            adjust7.Name = "adj7";
            adjust7.Value = "val 112963";
            geometry.Items.Items.Add(adjust7);
            OOModels.NameValuePair adjust8 = new OOModels.NameValuePair();
            adjust8.Name = "adj8";
            adjust8.Value = "val -8333";
            geometry.Items.Items.Add(adjust8);
            geometry.SecondaryItems = new OOModels.NameValueList();
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            // A negative adjustment gives a negative x. For example, with w = 300000 and adj2 =
            // -8333, x1 = -24999, which lies left of the shape's left edge.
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
            OOModels.NameValuePair guideY4 = new OOModels.NameValuePair();
            guideY4.Name = "y4";
            // Adjustments above 100000 push the guide past the far edge. For example, with h =
            // 100000 and adj7 = 112963, y4 = 112963, which is below the bottom edge b.
            guideY4.Value = "*/ h adj7 100000";
            geometry.SecondaryItems.Items.Add(guideY4);
            OOModels.NameValuePair guideX4 = new OOModels.NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "*/ w adj8 100000";
            geometry.SecondaryItems.Items.Add(guideX4);
            // Both lists are created even though ParagraphStyles stays empty here. Only TextStyles
            // receives entries, one per guide point.
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // Each entry names the adjustment behind its x guide in FontFamily and the one behind
            // its y guide in FontStyle, and its Link points at that guide pair. Here adj2 drives
            // x1, adj1 drives y1, and the Link is (x1, y1). The pairing must match the guide
            // formulas above.
            OOModels.TextStyle handle1 = new OOModels.TextStyle();
            handle1.FontFamily = "adj2";
            // All four entries carry the same four signed bound strings, so no entry's bounds
            // differ from another's.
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
            // Four sites sit at the midpoints of the right, bottom, left and top edges, using the
            // built-in DrawingML names r, b, l, t, hc and vc. Their Name strings are the DrawingML
            // angle constants 0, cd4, cd2 and 3cd4, which step a quarter turn at a time in that
            // same order.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle siteRight = new OOModels.LinkedStyle();
            siteRight.Name = "0";
            siteRight.Link = new OOModels.LinkTarget();
            siteRight.Link.Address = "r";
            siteRight.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(siteRight);
            OOModels.LinkedStyle siteBottom = new OOModels.LinkedStyle();
            siteBottom.Name = "cd4";
            siteBottom.Link = new OOModels.LinkTarget();
            siteBottom.Link.Address = "hc";
            siteBottom.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(siteBottom);
            OOModels.LinkedStyle siteLeft = new OOModels.LinkedStyle();
            siteLeft.Name = "cd2";
            siteLeft.Link = new OOModels.LinkTarget();
            siteLeft.Link.Address = "l";
            siteLeft.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(siteLeft);
            OOModels.LinkedStyle siteTop = new OOModels.LinkedStyle();
            siteTop.Name = "3cd4";
            siteTop.Link = new OOModels.LinkTarget();
            siteTop.Link.Address = "hc";
            siteTop.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(siteTop);
            // The text rectangle spans the full shape bounds l, t, r, b rather than any
            // guide-derived box.
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            // Paths are appended in the order frame, bar, leader. Each path is a list of segments
            // whose LinkTarget holds the x name in Address and the y name in DisplayText.
            geometry.Entries = new List<OOModels.SeriesEntry>();
            // This frame path sets only IsLocked and leaves IsVisible and Kind at their defaults.
            OOModels.SeriesEntry framePath = new OOModels.SeriesEntry();
            framePath.IsLocked = false;
            framePath.Items = new List<OOModels.CloneableBase>();
            // Values is appended to without being created here, so DataSeries2 must supply that
            // list itself.
            OOModels.DataSeries2 moveTopLeft = new OOModels.DataSeries2();
            moveTopLeft.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget topLeft = new OOModels.LinkTarget();
            topLeft.Address = "l";
            topLeft.DisplayText = "t";
            moveTopLeft.Values.Add(topLeft);
            framePath.Items.Add(moveTopLeft);
            OOModels.DataSeries2 lineTopRight = new OOModels.DataSeries2();
            lineTopRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget topRight = new OOModels.LinkTarget();
            topRight.Address = "r";
            topRight.DisplayText = "t";
            lineTopRight.Values.Add(topRight);
            framePath.Items.Add(lineTopRight);
            OOModels.DataSeries2 lineBottomRight = new OOModels.DataSeries2();
            lineBottomRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomRight = new OOModels.LinkTarget();
            bottomRight.Address = "r";
            bottomRight.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRight);
            framePath.Items.Add(lineBottomRight);
            OOModels.DataSeries2 lineBottomLeft = new OOModels.DataSeries2();
            lineBottomLeft.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomLeft = new OOModels.LinkTarget();
            bottomLeft.Address = "l";
            bottomLeft.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeft);
            framePath.Items.Add(lineBottomLeft);
            // After the four corners, an OptionalExtension with no fields set is the path's last
            // item. It is the only item of that type in any path built here.
            OOModels.OptionalExtension closeFrame = new OOModels.OptionalExtension();
            framePath.Items.Add(closeFrame);
            geometry.Entries.Add(framePath);
            OOModels.SeriesEntry barPath = new OOModels.SeriesEntry();
            // The enum value is looked up by name at run time with case-sensitive matching, so
            // ColorModification must have a member spelled exactly "none". Otherwise Enum.Parse
            // throws ArgumentException.
            barPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            barPath.IsLocked = false;
            barPath.Items = new List<OOModels.CloneableBase>();
            // The bar runs from the top edge to the bottom edge at x1. Since adj2 is negative by
            // default, x1 sits left of the outline at every positive width.
            OOModels.DataSeries2 moveBarTop = new OOModels.DataSeries2();
            moveBarTop.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget barTop = new OOModels.LinkTarget();
            barTop.Address = "x1";
            barTop.DisplayText = "t";
            moveBarTop.Values.Add(barTop);
            barPath.Items.Add(moveBarTop);
            OOModels.DataSeries2 lineBarBottom = new OOModels.DataSeries2();
            lineBarBottom.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget barBottom = new OOModels.LinkTarget();
            barBottom.Address = "x1";
            barBottom.DisplayText = "b";
            lineBarBottom.Values.Add(barBottom);
            barPath.Items.Add(lineBarBottom);
            geometry.Entries.Add(barPath);
            OOModels.SeriesEntry leaderPath = new OOModels.SeriesEntry();
            leaderPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            leaderPath.IsLocked = false;
            leaderPath.Items = new List<OOModels.CloneableBase>();
            // The leader path moves to (x1, y1) and then draws lines through (x2, y2), (x3, y3)
            // and (x4, y4). It has no trailing OptionalExtension, unlike the frame path.
            OOModels.DataSeries2 moveLeader1 = new OOModels.DataSeries2();
            moveLeader1.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget leaderPoint1 = new OOModels.LinkTarget();
            leaderPoint1.Address = "x1";
            leaderPoint1.DisplayText = "y1";
            moveLeader1.Values.Add(leaderPoint1);
            leaderPath.Items.Add(moveLeader1);
            OOModels.DataSeries2 lineLeader2 = new OOModels.DataSeries2();
            lineLeader2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderPoint2 = new OOModels.LinkTarget();
            leaderPoint2.Address = "x2";
            leaderPoint2.DisplayText = "y2";
            lineLeader2.Values.Add(leaderPoint2);
            leaderPath.Items.Add(lineLeader2);
            OOModels.DataSeries2 lineLeader3 = new OOModels.DataSeries2();
            lineLeader3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderPoint3 = new OOModels.LinkTarget();
            leaderPoint3.Address = "x3";
            leaderPoint3.DisplayText = "y3";
            lineLeader3.Values.Add(leaderPoint3);
            leaderPath.Items.Add(lineLeader3);
            OOModels.DataSeries2 lineLeader4 = new OOModels.DataSeries2();
            lineLeader4.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderPoint4 = new OOModels.LinkTarget();
            leaderPoint4.Address = "x4";
            leaderPoint4.DisplayText = "y4";
            lineLeader4.Values.Add(leaderPoint4);
            leaderPath.Items.Add(lineLeader4);
            geometry.Entries.Add(leaderPath);
            return geometry;
        }
        /// <summary>
        /// Returns a new model shaped like CreateEightAdjustGeometry but cut down to four
        /// adjustments, two guide points and two handle entries. Its leader is therefore a single
        /// segment from (x1, y1) to (x2, y2), and its frame path is flagged invisible.
        /// </summary>
        private OOModels.ChartModel CreateFourAdjustGeometry4()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adjust1 = new OOModels.NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 18750";
            geometry.Items.Items.Add(adjust1);
            OOModels.NameValuePair adjust2 = new OOModels.NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val -8333";
            geometry.Items.Items.Add(adjust2);
            OOModels.NameValuePair adjust3 = new OOModels.NameValuePair();
            adjust3.Name = "adj3";
            // adj3 exceeds 100000, so y2 lands below the bottom edge. For example, with h = 80000,
            // y2 = 80000 * 112500 / 100000 = 90000.
            adjust3.Value = "val 112500";
            geometry.Items.Items.Add(adjust3);
            OOModels.NameValuePair adjust4 = new OOModels.NameValuePair();
            adjust4.Name = "adj4";
            // adj4 is negative, so x2 lies left of the shape. For example, with w = 300000, x2 =
            // 300000 * -38333 / 100000 = -114999.
            adjust4.Value = "val -38333";
            geometry.Items.Items.Add(adjust4);
            // These are the same formula pattern as the eight-adjustment version but stop at x2.
            // Any path or handle that names y3, x3, y4 or x4 would find no guide here.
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
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // Only two handle entries exist, pairing adj2/adj1 with (x1, y1) and adj4/adj3 with
            // (x2, y2). The bound strings are the same as in the other method.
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
            // The sites and text rectangle that follow are identical to those in
            // CreateEightAdjustGeometry.
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle siteRight = new OOModels.LinkedStyle();
            siteRight.Name = "0";
            siteRight.Link = new OOModels.LinkTarget();
            siteRight.Link.Address = "r";
            siteRight.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(siteRight);
            OOModels.LinkedStyle siteBottom = new OOModels.LinkedStyle();
            siteBottom.Name = "cd4";
            siteBottom.Link = new OOModels.LinkTarget();
            siteBottom.Link.Address = "hc";
            siteBottom.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(siteBottom);
            OOModels.LinkedStyle siteLeft = new OOModels.LinkedStyle();
            siteLeft.Name = "cd2";
            siteLeft.Link = new OOModels.LinkTarget();
            siteLeft.Link.Address = "l";
            siteLeft.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(siteLeft);
            OOModels.LinkedStyle siteTop = new OOModels.LinkedStyle();
            siteTop.Name = "3cd4";
            siteTop.Link = new OOModels.LinkTarget();
            siteTop.Link.Address = "hc";
            siteTop.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(siteTop);
            geometry.TitleText = new OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry framePath = new OOModels.SeriesEntry();
            // Setting IsVisible to false is the one field that separates this frame path from the
            // one in CreateEightAdjustGeometry. Its corners and trailing OptionalExtension are
            // otherwise the same.
            framePath.IsVisible = false;
            framePath.IsLocked = false;
            framePath.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 moveTopLeft = new OOModels.DataSeries2();
            moveTopLeft.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget topLeft = new OOModels.LinkTarget();
            topLeft.Address = "l";
            topLeft.DisplayText = "t";
            moveTopLeft.Values.Add(topLeft);
            framePath.Items.Add(moveTopLeft);
            OOModels.DataSeries2 lineTopRight = new OOModels.DataSeries2();
            lineTopRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget topRight = new OOModels.LinkTarget();
            topRight.Address = "r";
            topRight.DisplayText = "t";
            lineTopRight.Values.Add(topRight);
            framePath.Items.Add(lineTopRight);
            OOModels.DataSeries2 lineBottomRight = new OOModels.DataSeries2();
            lineBottomRight.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomRight = new OOModels.LinkTarget();
            bottomRight.Address = "r";
            bottomRight.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRight);
            framePath.Items.Add(lineBottomRight);
            OOModels.DataSeries2 lineBottomLeft = new OOModels.DataSeries2();
            lineBottomLeft.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget bottomLeft = new OOModels.LinkTarget();
            bottomLeft.Address = "l";
            bottomLeft.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeft);
            framePath.Items.Add(lineBottomLeft);
            OOModels.OptionalExtension closeFrame = new OOModels.OptionalExtension();
            framePath.Items.Add(closeFrame);
            geometry.Entries.Add(framePath);
            OOModels.SeriesEntry barPath = new OOModels.SeriesEntry();
            // The same case-sensitive name lookup applies as above, so the call fails the same way
            // if the enum has no member "none".
            barPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            barPath.IsLocked = false;
            barPath.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 moveBarTop = new OOModels.DataSeries2();
            moveBarTop.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget barTop = new OOModels.LinkTarget();
            barTop.Address = "x1";
            barTop.DisplayText = "t";
            moveBarTop.Values.Add(barTop);
            barPath.Items.Add(moveBarTop);
            OOModels.DataSeries2 lineBarBottom = new OOModels.DataSeries2();
            lineBarBottom.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget barBottom = new OOModels.LinkTarget();
            barBottom.Address = "x1";
            barBottom.DisplayText = "b";
            lineBarBottom.Values.Add(barBottom);
            barPath.Items.Add(lineBarBottom);
            geometry.Entries.Add(barPath);
            // With only two guide points, the leader is one line. For example, with w = 300000 and
            // h = 80000, it runs from (-24999, 15000) to (-114999, 90000).
            OOModels.SeriesEntry leaderPath = new OOModels.SeriesEntry();
            leaderPath.Kind = (OOModels.ColorModification)System.Enum.Parse(typeof(OOModels.ColorModification), "none");
            leaderPath.IsLocked = false;
            leaderPath.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 moveLeader1 = new OOModels.DataSeries2();
            moveLeader1.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget leaderPoint1 = new OOModels.LinkTarget();
            leaderPoint1.Address = "x1";
            leaderPoint1.DisplayText = "y1";
            moveLeader1.Values.Add(leaderPoint1);
            leaderPath.Items.Add(moveLeader1);
            OOModels.DataSeries2 lineLeader2 = new OOModels.DataSeries2();
            lineLeader2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget leaderPoint2 = new OOModels.LinkTarget();
            leaderPoint2.Address = "x2";
            leaderPoint2.DisplayText = "y2";
            lineLeader2.Values.Add(leaderPoint2);
            leaderPath.Items.Add(lineLeader2);
            // The leader is the last of three paths, and the finished model is returned without
            // further validation of its names.
            geometry.Entries.Add(leaderPath);
            return geometry;
        }
    }
}
