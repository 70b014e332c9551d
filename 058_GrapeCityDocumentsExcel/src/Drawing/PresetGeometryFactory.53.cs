/*
 * Builds two fixed shape outlines as ChartModel trees, filled field by field from string formulas
 * in the DrawingML shape-guide syntax: an adjust value, guides derived from it, a drag handle,
 * four connection sites, a text rectangle and a list of drawing paths. Neither method reads or
 * writes a field, so every call returns a new model that shares nothing with other calls, and the
 * two methods can be called in any order. Formula names such as l, t, r, b, hc, vc and ss are the
 * shape box's built-in guides. Each derived guide uses only names listed before it, so list order
 * is part of the data.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel;
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using SeriesEntry = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry; // two imported namespaces hold this name: the one this file means
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a rectangle whose bottom-right corner is cut off on a diagonal, with a small
        /// triangle drawn over that cut and a border path around both. Every size comes from the
        /// single adjust value through the guides below. For example, in a 1000 by 600 box ss is
        /// 600, and the default 16667 gives a cut of about 100 and a fold depth of 20.
        /// </summary>
        private ChartModel BuildRoundedRectGeometry()
        {
            ChartModel geometry = new ChartModel();
            // The adjust list holds one entry, "adj", with a default of 16667. Once pinned, it is
            // read as a fraction of 100000 of the shorter side.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair adjustValue;
            adjustValue = new NameValuePair();
            adjustValue.Name = "adj";
            adjustValue.Value = "val 16667";
            geometry.Items.Items.Add(adjustValue);
            // Guides are evaluated top to bottom. dy2 is ss*a/100000, and dy1 is a fifth of dy2.
            // For a 1000 by 600 box with l and t at 0, this gives dy2 100, dy1 20, x1 900, x2 920,
            // y2 500 and y1 520. If the entries were reordered, dy1, x2 or y1 would refer to a
            // guide that is not yet defined.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair pinnedAdjust;
            pinnedAdjust = new NameValuePair();
            pinnedAdjust.Name = "a";
            // The pin clamps adj into 0..50000, so the cut never exceeds half the shorter side. An
            // input of 60000 yields 50000, giving dy2 of 300 in a 600-high box. A negative input
            // yields 0, which collapses the cut so that x1 equals r and y2 equals b.
            pinnedAdjust.Value = "pin 0 adj 50000";
            geometry.SecondaryItems.Items.Add(pinnedAdjust);
            NameValuePair cornerSize;
            cornerSize = new NameValuePair();
            cornerSize.Name = "dy2";
            cornerSize.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(cornerSize);
            NameValuePair foldSize;
            foldSize = new NameValuePair();
            foldSize.Name = "dy1";
            foldSize.Value = "*/ dy2 1 5";
            geometry.SecondaryItems.Items.Add(foldSize);
            NameValuePair cornerLeft;
            cornerLeft = new NameValuePair();
            cornerLeft.Name = "x1";
            cornerLeft.Value = "+- r 0 dy2";
            geometry.SecondaryItems.Items.Add(cornerLeft);
            NameValuePair foldLeft;
            foldLeft = new NameValuePair();
            foldLeft.Name = "x2";
            // x2 and y1 step back from the cut's ends by dy1 to place the fold tip. In the example
            // the tip is (920, 520), which lies on the body's side of the cut: 920 + 520 is 1440,
            // less than the 1500 that every point on the cut line sums to.
            foldLeft.Value = "+- x1 dy1 0";
            geometry.SecondaryItems.Items.Add(foldLeft);
            NameValuePair cornerTop;
            cornerTop = new NameValuePair();
            cornerTop.Name = "y2";
            cornerTop.Value = "+- b 0 dy2";
            geometry.SecondaryItems.Items.Add(cornerTop);
            NameValuePair foldTop;
            foldTop = new NameValuePair();
            foldTop.Name = "y1";
            foldTop.Value = "+- y2 dy1 0";
            geometry.SecondaryItems.Items.Add(foldTop);
            // The handle record names adj, its range 0 to 50000, and its position x1,b. That
            // position is where the cut meets the bottom edge, so the handle moves with the cut
            // size. The paragraph style list is created empty.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
            TextStyle adjustHandle;
            adjustHandle = new TextStyle();
            adjustHandle.FontFamily = "adj";
            adjustHandle.FontSize = "0";
            adjustHandle.FontColor = "50000";
            adjustHandle.Link = new LinkTarget();
            adjustHandle.Link.Address = "x1";
            adjustHandle.Link.DisplayText = "b";
            geometry.PlotDetails.TextStyles.Add(adjustHandle);
            // Four connection sites sit at the middle of each side, each paired with a shape-guide
            // angle constant. They are 3cd4 (270 degrees) at top center, cd2 (180) at left middle,
            // cd4 (90) at bottom center and 0 at right middle. The second method repeats the same
            // four.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<LinkedStyle>();
            LinkedStyle topConnection;
            topConnection = new LinkedStyle();
            topConnection.Name = "3cd4";
            topConnection.Link = new LinkTarget();
            topConnection.Link.Address = "hc";
            topConnection.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topConnection);
            LinkedStyle leftConnection;
            leftConnection = new LinkedStyle();
            leftConnection.Name = "cd2";
            leftConnection.Link = new LinkTarget();
            leftConnection.Link.Address = "l";
            leftConnection.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftConnection);
            LinkedStyle bottomConnection;
            bottomConnection = new LinkedStyle();
            bottomConnection.Name = "cd4";
            bottomConnection.Link = new LinkTarget();
            bottomConnection.Link.Address = "hc";
            bottomConnection.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomConnection);
            LinkedStyle rightConnection;
            rightConnection = new LinkedStyle();
            rightConnection.Name = "0";
            rightConnection.Link = new LinkTarget();
            rightConnection.Link.Address = "r";
            rightConnection.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightConnection);
            // The text rectangle is l,t to r,y2, so text stops above the cut. In the example it
            // spans 0 to 1000 across and 0 to 500 down.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "y2";
            // Three paths are added in order: the body, the fold and the border. Later paths are
            // painted over earlier ones, so the fold covers part of the body and the border covers
            // both.
            geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
            SeriesEntry outline;
            outline = new SeriesEntry();
            // IsVisible and IsLocked are set false here and on the fold path. The border path sets
            // only IsLocked, leaving IsVisible at whatever a new SeriesEntry starts with.
            outline.IsVisible = false;
            outline.IsLocked = false;
            outline.Items = new System.Collections.Generic.List<CloneableBase>();
            // The body is a pentagon: l,t → r,t → r,y2 → x1,b → l,b. In the example, its diagonal
            // from (1000, 500) to (900, 600) replaces the removed corner.
            DataSeries2 moveToTopLeft;
            moveToTopLeft = new DataSeries2();
            moveToTopLeft.Range = PathSegmentType.PathMove;
            LinkTarget topLeft;
            topLeft = new LinkTarget();
            topLeft.Address = "l";
            topLeft.DisplayText = "t";
            moveToTopLeft.Values.Add(topLeft);
            outline.Items.Add(moveToTopLeft);
            DataSeries2 lineToTopRight;
            lineToTopRight = new DataSeries2();
            lineToTopRight.Range = PathSegmentType.PathLine;
            LinkTarget topRight;
            topRight = new LinkTarget();
            topRight.Address = "r";
            topRight.DisplayText = "t";
            lineToTopRight.Values.Add(topRight);
            outline.Items.Add(lineToTopRight);
            DataSeries2 lineToRightCorner;
            lineToRightCorner = new DataSeries2();
            lineToRightCorner.Range = PathSegmentType.PathLine;
            LinkTarget rightCorner;
            rightCorner = new LinkTarget();
            rightCorner.Address = "r";
            rightCorner.DisplayText = "y2";
            lineToRightCorner.Values.Add(rightCorner);
            outline.Items.Add(lineToRightCorner);
            DataSeries2 lineToBottomCorner;
            lineToBottomCorner = new DataSeries2();
            lineToBottomCorner.Range = PathSegmentType.PathLine;
            LinkTarget bottomCorner;
            bottomCorner = new LinkTarget();
            bottomCorner.Address = "x1";
            bottomCorner.DisplayText = "b";
            lineToBottomCorner.Values.Add(bottomCorner);
            outline.Items.Add(lineToBottomCorner);
            DataSeries2 lineToBottomLeft;
            lineToBottomLeft = new DataSeries2();
            lineToBottomLeft.Range = PathSegmentType.PathLine;
            LinkTarget bottomLeft;
            bottomLeft = new LinkTarget();
            bottomLeft.Address = "l";
            bottomLeft.DisplayText = "b";
            lineToBottomLeft.Values.Add(bottomLeft);
            outline.Items.Add(lineToBottomLeft);
            // A trailing OptionalExtension follows the last segment. The fold path and both rings
            // of the second method end the same way, but the border path below has no such entry.
            OptionalExtension closeOutline;
            closeOutline = new OptionalExtension();
            outline.Items.Add(closeOutline);
            geometry.Entries.Add(outline);
            SeriesEntry fold;
            fold = new SeriesEntry();
            fold.IsVisible = false;
            // Enum.Parse throws ArgumentException if ColorModification has no member matching
            // "darkenLess", because this overload is case-sensitive. The same holds for "none" on
            // the border path.
            fold.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "darkenLess");
            fold.IsLocked = false;
            fold.Items = new System.Collections.Generic.List<CloneableBase>();
            // The fold triangle runs x1,b → x2,y1 → r,y2, which is (900, 600), (920, 520), (1000,
            // 500) in the example. Its base is the body's diagonal cut.
            DataSeries2 moveToFoldStart;
            moveToFoldStart = new DataSeries2();
            moveToFoldStart.Range = PathSegmentType.PathMove;
            LinkTarget foldStart;
            foldStart = new LinkTarget();
            foldStart.Address = "x1";
            foldStart.DisplayText = "b";
            moveToFoldStart.Values.Add(foldStart);
            fold.Items.Add(moveToFoldStart);
            DataSeries2 lineToFoldTip;
            lineToFoldTip = new DataSeries2();
            lineToFoldTip.Range = PathSegmentType.PathLine;
            LinkTarget foldTip;
            foldTip = new LinkTarget();
            foldTip.Address = "x2";
            foldTip.DisplayText = "y1";
            lineToFoldTip.Values.Add(foldTip);
            fold.Items.Add(lineToFoldTip);
            DataSeries2 lineToFoldEnd;
            lineToFoldEnd = new DataSeries2();
            lineToFoldEnd.Range = PathSegmentType.PathLine;
            LinkTarget foldEnd;
            foldEnd = new LinkTarget();
            foldEnd.Address = "r";
            foldEnd.DisplayText = "y2";
            lineToFoldEnd.Values.Add(foldEnd);
            fold.Items.Add(lineToFoldEnd);
            OptionalExtension closeFold;
            closeFold = new OptionalExtension();
            fold.Items.Add(closeFold);
            geometry.Entries.Add(fold);
            // Kind is parsed from "none", and the path has no trailing entry. It traces the
            // triangle x1,b → x2,y1 → r,y2 → x1,b, then continues along the body l,b → l,t → r,t →
            // r,y2. As a result, every edge of the body and the triangle is drawn exactly once in
            // a single polyline.
            SeriesEntry border;
            border = new SeriesEntry();
            border.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none");
            border.IsLocked = false;
            border.Items = new System.Collections.Generic.List<CloneableBase>();
            DataSeries2 borderMove;
            borderMove = new DataSeries2();
            borderMove.Range = PathSegmentType.PathMove;
            LinkTarget borderStart;
            borderStart = new LinkTarget();
            borderStart.Address = "x1";
            borderStart.DisplayText = "b";
            borderMove.Values.Add(borderStart);
            border.Items.Add(borderMove);
            DataSeries2 borderLine1;
            borderLine1 = new DataSeries2();
            borderLine1.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint1;
            borderPoint1 = new LinkTarget();
            borderPoint1.Address = "x2";
            borderPoint1.DisplayText = "y1";
            borderLine1.Values.Add(borderPoint1);
            border.Items.Add(borderLine1);
            DataSeries2 borderLine2;
            borderLine2 = new DataSeries2();
            borderLine2.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint2;
            borderPoint2 = new LinkTarget();
            borderPoint2.Address = "r";
            borderPoint2.DisplayText = "y2";
            borderLine2.Values.Add(borderPoint2);
            border.Items.Add(borderLine2);
            DataSeries2 borderLine3;
            borderLine3 = new DataSeries2();
            borderLine3.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint3;
            borderPoint3 = new LinkTarget();
            borderPoint3.Address = "x1";
            borderPoint3.DisplayText = "b";
            borderLine3.Values.Add(borderPoint3);
            border.Items.Add(borderLine3);
            DataSeries2 borderLine4;
            borderLine4 = new DataSeries2();
            borderLine4.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint4;
            borderPoint4 = new LinkTarget();
            borderPoint4.Address = "l";
            borderPoint4.DisplayText = "b";
            borderLine4.Values.Add(borderPoint4);
            border.Items.Add(borderLine4);
            DataSeries2 borderLine5;
            borderLine5 = new DataSeries2();
            borderLine5.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint5;
            borderPoint5 = new LinkTarget();
            borderPoint5.Address = "l";
            borderPoint5.DisplayText = "t";
            borderLine5.Values.Add(borderPoint5);
            border.Items.Add(borderLine5);
            DataSeries2 borderLine6;
            borderLine6 = new DataSeries2();
            borderLine6.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint6;
            borderPoint6 = new LinkTarget();
            borderPoint6.Address = "r";
            borderPoint6.DisplayText = "t";
            borderLine6.Values.Add(borderPoint6);
            border.Items.Add(borderLine6);
            DataSeries2 borderLine7;
            borderLine7 = new DataSeries2();
            borderLine7.Range = PathSegmentType.PathLine;
            LinkTarget borderPoint7;
            borderPoint7 = new LinkTarget();
            borderPoint7.Address = "r";
            borderPoint7.DisplayText = "y2";
            borderLine7.Values.Add(borderPoint7);
            border.Items.Add(borderLine7);
            geometry.Entries.Add(border);
            // All three paths share the same point names. Changing a guide moves the body, fold
            // and border together.
            return geometry;
        }
        /// <summary>
        /// Returns a frame: the outer box plus an inner box inset on every side by the same
        /// distance x1, built as one path with two rings. In a 1000 by 600 box, ss is 600 and the
        /// default 12500 gives x1 = 75, x4 = 925 and y4 = 525.
        /// </summary>
        private ChartModel BuildSnippedRectGeometry()
        {
            ChartModel geometry;
            geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair adjustValue;
            adjustValue = new NameValuePair();
            adjustValue.Name = "adj1";
            adjustValue.Value = "val 12500";
            geometry.Items.Items.Add(adjustValue);
            // a1 pins adj1 into 0..50000, so the inset is at most half the shorter side. At 50000
            // in a 600-high box, x1 is 300 and y4 is 300, which shrinks the inner ring to zero
            // height. x1 also serves as the inner top because t is 0 in shape coordinates, while
            // x4 and y4 mirror the inset from r and b.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair pinnedAdjust;
            pinnedAdjust = new NameValuePair();
            pinnedAdjust.Name = "a1";
            pinnedAdjust.Value = "pin 0 adj1 50000";
            geometry.SecondaryItems.Items.Add(pinnedAdjust);
            NameValuePair insetSize;
            insetSize = new NameValuePair();
            insetSize.Name = "x1";
            insetSize.Value = "*/ ss a1 100000";
            geometry.SecondaryItems.Items.Add(insetSize);
            NameValuePair innerRight;
            innerRight = new NameValuePair();
            innerRight.Name = "x4";
            innerRight.Value = "+- r 0 x1";
            geometry.SecondaryItems.Items.Add(innerRight);
            NameValuePair innerBottom;
            innerBottom = new NameValuePair();
            innerBottom.Name = "y4";
            innerBottom.Value = "+- b 0 x1";
            geometry.SecondaryItems.Items.Add(innerBottom);
            // The handle names adj1 with range 0 to 50000. It sits at x1,t on the top edge,
            // directly above the inner ring's left side.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
            TextStyle adjustHandle;
            adjustHandle = new TextStyle();
            adjustHandle.FontFamily = "adj1";
            adjustHandle.FontSize = "0";
            adjustHandle.FontColor = "50000";
            adjustHandle.Link = new LinkTarget();
            adjustHandle.Link.Address = "x1";
            adjustHandle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(adjustHandle);
            // These connection sites match the first method's four exactly, so shapes built by
            // either method connect at the same side midpoints.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<LinkedStyle>();
            LinkedStyle topConnection;
            topConnection = new LinkedStyle();
            topConnection.Name = "3cd4";
            topConnection.Link = new LinkTarget();
            topConnection.Link.Address = "hc";
            topConnection.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topConnection);
            LinkedStyle leftConnection;
            leftConnection = new LinkedStyle();
            leftConnection.Name = "cd2";
            leftConnection.Link = new LinkTarget();
            leftConnection.Link.Address = "l";
            leftConnection.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftConnection);
            LinkedStyle bottomConnection;
            bottomConnection = new LinkedStyle();
            bottomConnection.Name = "cd4";
            bottomConnection.Link = new LinkTarget();
            bottomConnection.Link.Address = "hc";
            bottomConnection.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomConnection);
            LinkedStyle rightConnection;
            rightConnection = new LinkedStyle();
            rightConnection.Name = "0";
            rightConnection.Link = new LinkTarget();
            rightConnection.Link.Address = "r";
            rightConnection.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightConnection);
            // The text rectangle is the inner ring, x1,x1 to x4,y4, which is (75, 75) to (925,
            // 525) in the example. This keeps text off the frame band.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x1";
            geometry.TitleText.Size = "x1";
            geometry.TitleText.Color = "x4";
            geometry.TitleText.Style = "y4";
            // A single path holds both rings. Unlike the first method's paths, it leaves
            // IsVisible, IsLocked and Kind unset.
            geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
            SeriesEntry outline;
            outline = new SeriesEntry();
            outline.Items = new System.Collections.Generic.List<CloneableBase>();
            // The outer ring runs clockwise on screen: l,t → r,t → r,b → l,b.
            DataSeries2 outerMove;
            outerMove = new DataSeries2();
            outerMove.Range = PathSegmentType.PathMove;
            LinkTarget outerTopLeft;
            outerTopLeft = new LinkTarget();
            outerTopLeft.Address = "l";
            outerTopLeft.DisplayText = "t";
            outerMove.Values.Add(outerTopLeft);
            outline.Items.Add(outerMove);
            DataSeries2 outerTopLine;
            outerTopLine = new DataSeries2();
            outerTopLine.Range = PathSegmentType.PathLine;
            LinkTarget outerTopRight;
            outerTopRight = new LinkTarget();
            outerTopRight.Address = "r";
            outerTopRight.DisplayText = "t";
            outerTopLine.Values.Add(outerTopRight);
            outline.Items.Add(outerTopLine);
            DataSeries2 outerRightLine;
            outerRightLine = new DataSeries2();
            outerRightLine.Range = PathSegmentType.PathLine;
            LinkTarget outerBottomRight;
            outerBottomRight = new LinkTarget();
            outerBottomRight.Address = "r";
            outerBottomRight.DisplayText = "b";
            outerRightLine.Values.Add(outerBottomRight);
            outline.Items.Add(outerRightLine);
            DataSeries2 outerBottomLine;
            outerBottomLine = new DataSeries2();
            outerBottomLine.Range = PathSegmentType.PathLine;
            LinkTarget outerBottomLeft;
            outerBottomLeft = new LinkTarget();
            outerBottomLeft.Address = "l";
            outerBottomLeft.DisplayText = "b";
            outerBottomLine.Values.Add(outerBottomLeft);
            outline.Items.Add(outerBottomLine);
            OptionalExtension closeOuter;
            closeOuter = new OptionalExtension();
            outline.Items.Add(closeOuter);
            // The inner ring starts a new sub-path with its own move and runs the other way: x1,x1
            // → x1,y4 → x4,y4 → x4,x1. Because the windings are opposite, the inner area has a
            // winding number of zero under the nonzero rule and is also outside under even-odd.
            // Only the band between the rings is filled.
            DataSeries2 innerMove;
            innerMove = new DataSeries2();
            innerMove.Range = PathSegmentType.PathMove;
            LinkTarget innerTopLeft;
            innerTopLeft = new LinkTarget();
            innerTopLeft.Address = "x1";
            innerTopLeft.DisplayText = "x1";
            innerMove.Values.Add(innerTopLeft);
            outline.Items.Add(innerMove);
            DataSeries2 innerLeftLine;
            innerLeftLine = new DataSeries2();
            innerLeftLine.Range = PathSegmentType.PathLine;
            LinkTarget innerBottomLeft;
            innerBottomLeft = new LinkTarget();
            innerBottomLeft.Address = "x1";
            innerBottomLeft.DisplayText = "y4";
            innerLeftLine.Values.Add(innerBottomLeft);
            outline.Items.Add(innerLeftLine);
            DataSeries2 innerBottomLine;
            innerBottomLine = new DataSeries2();
            innerBottomLine.Range = PathSegmentType.PathLine;
            LinkTarget innerBottomRight;
            innerBottomRight = new LinkTarget();
            innerBottomRight.Address = "x4";
            innerBottomRight.DisplayText = "y4";
            innerBottomLine.Values.Add(innerBottomRight);
            outline.Items.Add(innerBottomLine);
            DataSeries2 innerRightLine;
            innerRightLine = new DataSeries2();
            innerRightLine.Range = PathSegmentType.PathLine;
            LinkTarget innerTopRight;
            innerTopRight = new LinkTarget();
            innerTopRight.Address = "x4";
            innerTopRight.DisplayText = "x1";
            innerRightLine.Values.Add(innerTopRight);
            outline.Items.Add(innerRightLine);
            OptionalExtension closeInner;
            closeInner = new OptionalExtension();
            outline.Items.Add(closeInner);
            geometry.Entries.Add(outline);
            // The model holds no guide results, only formulas. Sizes are worked out from the box
            // each time the formulas are evaluated, so one model fits any box.
            return geometry;
        }
    }
}
