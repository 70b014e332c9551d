/*
 * Builds, from fixed literal data, a shape description made of eight adjust values, eight guide
 * formulas, four drag handles, four connection sites, a text rectangle and two drawing paths. The
 * adjust values feed the guides, and the guides give the points that the handles and the second
 * path use. The first path traces the shape's full bounding rectangle. The second path is a
 * four-point polyline whose points all come from the guides. Nothing is cached or shared, so each
 * call returns a new, independent model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a fresh ChartModel on every call. Names link the parts: guides read adjusts by
        /// name ("adj1".."adj8"), and handles and path points read guides by name ("x1".."y4"), so
        /// renaming any entry breaks each string that refers to it.
        /// </summary>
        private ChartModel BuildGeometry()
        {
            ChartModel geometry = new ChartModel();
            // Adjust defaults go in Items as "val N" strings, in the order adj1 to adj8.
            // Odd-numbered adjusts feed the y guides and even-numbered ones feed the x guides, as
            // shown in SecondaryItems below.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 18750";
            geometry.Items.Items.Add(adjust1);
            NameValuePair adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            // A negative value is allowed. With a width of 600000, guide x1 = 600000 * -8333 /
            // 100000 = -49998, which puts the point left of the shape's left edge.
            adjust2.Value = "val -8333";
            geometry.Items.Items.Add(adjust2);
            NameValuePair adjust3 = new NameValuePair();
            adjust3.Name = "adj3";
            adjust3.Value = "val 18750";
            geometry.Items.Items.Add(adjust3);
            NameValuePair adjust4 = new NameValuePair();
            adjust4.Name = "adj4";
            adjust4.Value = "val -16667";
            geometry.Items.Items.Add(adjust4);
            NameValuePair adjust5 = new NameValuePair();
            adjust5.Name = "adj5";
            adjust5.Value = "val 100000";
            geometry.Items.Items.Add(adjust5);
            NameValuePair adjust6 = new NameValuePair();
            adjust6.Name = "adj6";
            adjust6.Value = "val -16667";
            geometry.Items.Items.Add(adjust6);
            NameValuePair adjust7 = new NameValuePair();
            adjust7.Name = "adj7";
            // This value is above 100000, so guide y4 falls below the bottom edge. With a height
            // of 100000, y4 = 100000 * 112963 / 100000 = 112963.
            adjust7.Value = "val 112963";
            geometry.Items.Items.Add(adjust7);
            NameValuePair adjust8 = new NameValuePair();
            adjust8.Name = "adj8";
            adjust8.Value = "val -8333";
            geometry.Items.Items.Add(adjust8);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            // For example, with h = 80000 and adj1 = 18750, y1 = 80000 * 18750 / 100000 = 15000.
            guideY1.Value = "*/ h adj1 100000";
            geometry.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w adj2 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h adj3 100000";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w adj4 100000";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "*/ h adj5 100000";
            geometry.SecondaryItems.Items.Add(guideY3);
            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w adj6 100000";
            geometry.SecondaryItems.Items.Add(guideX3);
            NameValuePair guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "*/ h adj7 100000";
            geometry.SecondaryItems.Items.Add(guideY4);
            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "*/ w adj8 100000";
            geometry.SecondaryItems.Items.Add(guideX4);
            // Each TextStyle below carries handle data, not font data. FontFamily and FontStyle
            // name the adjusts moved along x and along y. FontSize/FontColor and Alignment/Spacing
            // give the bounds -2147483647 and 2147483647, which in effect leave them unbounded.
            // Link gives the handle's position as a guide pair.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle handle1 = new TextStyle();
            handle1.FontFamily = "adj2";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.FontStyle = "adj1";
            handle1.Alignment = "-2147483647";
            handle1.Spacing = "2147483647";
            // Handle 1 sits at guide point (x1, y1), the same point the callout path starts from.
            // Dragging it changes adj2 and adj1, the two adjusts that x1 and y1 are computed from.
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            TextStyle handle2 = new TextStyle();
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
            TextStyle handle3 = new TextStyle();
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
            TextStyle handle4 = new TextStyle();
            handle4.FontFamily = "adj8";
            handle4.FontSize = "-2147483647";
            handle4.FontColor = "2147483647";
            handle4.FontStyle = "adj7";
            handle4.Alignment = "-2147483647";
            handle4.Spacing = "2147483647";
            handle4.Link = new LinkTarget();
            handle4.Link.Address = "x4";
            handle4.Link.DisplayText = "y4";
            geometry.PlotDetails.TextStyles.Add(handle4);
            // Each connection site stores an angle name in Name and a point in Link. Address is
            // the x reference and DisplayText is the y reference. The four sites are the right,
            // bottom, left and top edge midpoints.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle rightSite = new LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            LinkedStyle bottomSite = new LinkedStyle();
            bottomSite.Name = "cd4";
            bottomSite.Link = new LinkTarget();
            bottomSite.Link.Address = "hc";
            bottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            LinkedStyle leftSite = new LinkedStyle();
            leftSite.Name = "cd2";
            leftSite.Link = new LinkTarget();
            leftSite.Link.Address = "l";
            leftSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftSite);
            LinkedStyle topSite = new LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new LinkTarget();
            topSite.Link.Address = "hc";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            // The text rectangle reuses the four font fields as left, top, right and bottom. Here
            // they are set to the full bounds "l", "t", "r" and "b".
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            // Entries holds the paths in drawing order. The frame comes first and the callout
            // polyline second.
            geometry.Entries = new List<SeriesEntry>();
            // IsLocked is set to false and Kind is left at its default value. Each segment is a
            // DataSeries2 whose Range holds the segment type and whose Values hold one point.
            SeriesEntry framePath = new SeriesEntry();
            framePath.IsLocked = false;
            framePath.Items = new List<CloneableBase>();
            DataSeries2 moveTopLeft = new DataSeries2();
            moveTopLeft.Range = PathSegmentType.PathMove;
            LinkTarget topLeftPoint = new LinkTarget();
            topLeftPoint.Address = "l";
            topLeftPoint.DisplayText = "t";
            moveTopLeft.Values.Add(topLeftPoint);
            framePath.Items.Add(moveTopLeft);
            DataSeries2 lineTopRight = new DataSeries2();
            lineTopRight.Range = PathSegmentType.PathLine;
            LinkTarget topRightPoint = new LinkTarget();
            topRightPoint.Address = "r";
            topRightPoint.DisplayText = "t";
            lineTopRight.Values.Add(topRightPoint);
            framePath.Items.Add(lineTopRight);
            DataSeries2 lineBottomRight = new DataSeries2();
            lineBottomRight.Range = PathSegmentType.PathLine;
            LinkTarget bottomRightPoint = new LinkTarget();
            bottomRightPoint.Address = "r";
            bottomRightPoint.DisplayText = "b";
            lineBottomRight.Values.Add(bottomRightPoint);
            framePath.Items.Add(lineBottomRight);
            DataSeries2 lineBottomLeft = new DataSeries2();
            lineBottomLeft.Range = PathSegmentType.PathLine;
            LinkTarget bottomLeftPoint = new LinkTarget();
            bottomLeftPoint.Address = "l";
            bottomLeftPoint.DisplayText = "b";
            lineBottomLeft.Values.Add(bottomLeftPoint);
            framePath.Items.Add(lineBottomLeft);
            // This item has no data and is appended after the fourth corner, ending the frame
            // path's item list. The callout path below has no such item.
            OptionalExtension closeSegment = new OptionalExtension();
            framePath.Items.Add(closeSegment);
            geometry.Entries.Add(framePath);
            SeriesEntry calloutPath = new SeriesEntry();
            // Enum.Parse is case-sensitive here. It throws ArgumentException if ColorModification
            // has no member named exactly "none".
            calloutPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            calloutPath.IsLocked = false;
            calloutPath.Items = new List<CloneableBase>();
            // The polyline runs through the guide points (x1,y1), (x2,y2), (x3,y3) and (x4,y4) in
            // that order. Because adjusts can be negative or above 100000, these points may lie
            // outside the frame.
            DataSeries2 moveStart = new DataSeries2();
            moveStart.Range = PathSegmentType.PathMove;
            LinkTarget startPoint = new LinkTarget();
            startPoint.Address = "x1";
            startPoint.DisplayText = "y1";
            moveStart.Values.Add(startPoint);
            calloutPath.Items.Add(moveStart);
            DataSeries2 lineSecond = new DataSeries2();
            lineSecond.Range = PathSegmentType.PathLine;
            LinkTarget secondPoint = new LinkTarget();
            secondPoint.Address = "x2";
            secondPoint.DisplayText = "y2";
            lineSecond.Values.Add(secondPoint);
            calloutPath.Items.Add(lineSecond);
            DataSeries2 lineThird = new DataSeries2();
            lineThird.Range = PathSegmentType.PathLine;
            LinkTarget thirdPoint = new LinkTarget();
            thirdPoint.Address = "x3";
            thirdPoint.DisplayText = "y3";
            lineThird.Values.Add(thirdPoint);
            calloutPath.Items.Add(lineThird);
            DataSeries2 lineFourth = new DataSeries2();
            lineFourth.Range = PathSegmentType.PathLine;
            LinkTarget fourthPoint = new LinkTarget();
            fourthPoint.Address = "x4";
            fourthPoint.DisplayText = "y4";
            lineFourth.Values.Add(fourthPoint);
            calloutPath.Items.Add(lineFourth);
            // The callout path is added after the frame, so it is drawn on top of it.
            geometry.Entries.Add(calloutPath);
            return geometry;
        }
    }
}
