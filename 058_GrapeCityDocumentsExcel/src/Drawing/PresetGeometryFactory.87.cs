/*
 * Builds two preset shape definitions as ChartModel trees whose strings follow the DrawingML
 * shape-guide formula language: adjust defaults, guide formulas, adjust handles, four connection
 * sites, a text rectangle and one outline path. The first describes a rectangle whose top-right
 * corner alone is rounded. The second describes a rectangle whose top-left and bottom-right
 * corners share one radius while the other two corners share a second radius. Both methods are
 * private, keep no state and build a fresh object on each call, and their guides are listed so
 * each refers only to names defined above it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns the single-corner shape; the corner radius comes from the one adjust value
        /// "adj", scaled against the shorter side ss.
        /// </summary>
        private ChartModel BuildSingleAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adjust = new NameValuePair();
            // Default 16667 is in thousandths of a percent of ss, so with ss = 100000 the radius
            // starts at 16667.
            adjust.Name = "adj";
            adjust.Value = "val 16667";
            geometry.Items.Items.Add(adjust);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideA = new NameValuePair();
            guideA.Name = "a";
            // "pin 0 adj 50000" clamps adj into 0..50000, so the radius can never exceed half the
            // shorter side and the corner arc cannot cross the shape's midline.
            guideA.Value = "pin 0 adj 50000";
            geometry.SecondaryItems.Items.Add(guideA);
            NameValuePair guideDx1 = new NameValuePair();
            guideDx1.Name = "dx1";
            guideDx1.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            // "+- x y z" is x+y-z, so x1 = r - dx1 is where the straight top edge stops and the
            // arc begins; a 200000-wide shape gives x1 = 183333.
            guideX1.Value = "+- r 0 dx1";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideIdx = new NameValuePair();
            guideIdx.Name = "idx";
            // With dx1 = 16667, idx = 16667*29289/100000, about 4882, and ir below is then about
            // 195118 for a 200000-wide shape.
            guideIdx.Value = "*/ dx1 29289 100000";
            geometry.SecondaryItems.Items.Add(guideIdx);
            NameValuePair guideIr = new NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+- r 0 idx";
            geometry.SecondaryItems.Items.Add(guideIr);
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Handle record: names the adjust value it drives (adj), carries the two limits 0 and
            // 50000 matching the pin in guide a, and sits at (x1, t), the start of the arc.
            TextStyle handle = new TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "50000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle);
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Connection sites as angle plus point: top centre at 3cd4, left middle at cd2, bottom
            // centre at cd4 and right middle at 0.
            LinkedStyle topSite = new LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new LinkTarget();
            topSite.Link.Address = "hc";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            LinkedStyle leftSite = new LinkedStyle();
            leftSite.Name = "cd2";
            leftSite.Link = new LinkTarget();
            leftSite.Link.Address = "l";
            leftSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftSite);
            LinkedStyle bottomSite = new LinkedStyle();
            bottomSite.Name = "cd4";
            bottomSite.Link = new LinkTarget();
            bottomSite.Link.Address = "hc";
            bottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            LinkedStyle rightSite = new LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            // Text rectangle runs from (l, t) to (ir, b), pulling the right edge in by idx so text
            // stays off the rounded corner.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // Path starts at the top-left corner (l, t); every later point refers to the names
            // defined in the guide list above.
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "t";
            moveTo.Values.Add(movePoint);
            path.Items.Add(moveTo);
            DataSeries2 lineToTop = new DataSeries2();
            lineToTop.Range = PathSegmentType.PathLine;
            LinkTarget topPoint = new LinkTarget();
            topPoint.Address = "x1";
            topPoint.DisplayText = "t";
            lineToTop.Values.Add(topPoint);
            path.Items.Add(lineToTop);
            // Arc with both radii dx1, starting at 3cd4 and sweeping cd4 clockwise from the
            // current point (x1, t), so it ends at (r, dx1) on the right edge; with adj pinned to
            // 0 the radius is 0 and the corner is square.
            CellTextStyle arc = new CellTextStyle();
            arc.FontName = "dx1";
            arc.FontSize = "dx1";
            arc.FontColor = "3cd4";
            arc.FontStyle = "cd4";
            path.Items.Add(arc);
            // Straight line down the right edge from the arc's end to the bottom-right corner (r,
            // b).
            DataSeries2 lineToBottomRight = new DataSeries2();
            lineToBottomRight.Range = PathSegmentType.PathLine;
            LinkTarget bottomRightPoint = new LinkTarget();
            bottomRightPoint.Address = "r";
            bottomRightPoint.DisplayText = "b";
            lineToBottomRight.Values.Add(bottomRightPoint);
            path.Items.Add(lineToBottomRight);
            DataSeries2 lineToBottomLeft = new DataSeries2();
            lineToBottomLeft.Range = PathSegmentType.PathLine;
            LinkTarget bottomLeftPoint = new LinkTarget();
            bottomLeftPoint.Address = "l";
            bottomLeftPoint.DisplayText = "b";
            lineToBottomLeft.Values.Add(bottomLeftPoint);
            path.Items.Add(lineToBottomLeft);
            // The data-free item added last stands for the close step, joining (l, b) back to the
            // start at (l, t).
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns the two-radius shape: adj1 sets the radius of the top-left and bottom-right
        /// corners, adj2 the radius of the top-right and bottom-left corners.
        /// </summary>
        private ChartModel BuildDualAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 16667";
            geometry.Items.Items.Add(adjust1);
            NameValuePair adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            // adj2 defaults to 0, so a freshly built shape has square top-right and bottom-left
            // corners until that value changes.
            adjust2.Value = "val 0";
            geometry.Items.Items.Add(adjust2);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideA1 = new NameValuePair();
            guideA1.Name = "a1";
            // Both adjust values are clamped to 0..50000 on their own, so each radius stays within
            // half the shorter side.
            guideA1.Value = "pin 0 adj1 50000";
            geometry.SecondaryItems.Items.Add(guideA1);
            NameValuePair guideA2 = new NameValuePair();
            guideA2.Name = "a2";
            guideA2.Value = "pin 0 adj2 50000";
            geometry.SecondaryItems.Items.Add(guideA2);
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            // With ss = 100000 and the defaults, x1 = 16667 and a = 0, so x2 = r and y2 = b.
            guideX1.Value = "*/ ss a1 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            // y1 = b - x1 is where the right edge stops before the bottom-right arc of radius x1.
            guideY1.Value = "+- b 0 x1";
            geometry.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideA = new NameValuePair();
            guideA.Name = "a";
            guideA.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(guideA);
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- r 0 a";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- b 0 a";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideDx1 = new NameValuePair();
            guideDx1.Name = "dx1";
            // dx1 and dx2 scale each radius by 29289/100000; with the defaults dx1 is about 4882
            // and dx2 is 0.
            guideDx1.Value = "*/ x1 29289 100000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            NameValuePair guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ a 29289 100000";
            geometry.SecondaryItems.Items.Add(guideDx2);
            NameValuePair guideD = new NameValuePair();
            guideD.Name = "d";
            // d = dx1 - dx2 is only used as a sign test in the next guide.
            guideD.Value = "+- dx1 0 dx2";
            geometry.SecondaryItems.Items.Add(guideD);
            NameValuePair guideDx = new NameValuePair();
            guideDx.Name = "dx";
            // "?: x y z" yields y when x > 0, else z, so dx is the larger of dx1 and dx2; at d = 0
            // both are equal and the choice does not matter.
            guideDx.Value = "?: d dx1 dx2";
            geometry.SecondaryItems.Items.Add(guideDx);
            NameValuePair guideIr = new NameValuePair();
            guideIr.Name = "ir";
            // ir and ib pull the text rectangle's right and bottom edges in by that larger inset
            // dx.
            guideIr.Value = "+- r 0 dx";
            geometry.SecondaryItems.Items.Add(guideIr);
            NameValuePair guideIb = new NameValuePair();
            guideIb.Name = "ib";
            guideIb.Value = "+- b 0 dx";
            geometry.SecondaryItems.Items.Add(guideIb);
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // One handle per adjust value, both limited to 0..50000: the adj1 handle sits at (x1,
            // t) and the adj2 handle at (x2, t), the two ends of the straight top edge.
            TextStyle handle1 = new TextStyle();
            handle1.FontFamily = "adj1";
            handle1.FontSize = "0";
            handle1.FontColor = "50000";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle1);
            TextStyle handle2 = new TextStyle();
            handle2.FontFamily = "adj2";
            handle2.FontSize = "0";
            handle2.FontColor = "50000";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle2);
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Same four connection sites as the first shape, listed in the order right, bottom,
            // left, top.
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
            // Text rectangle spans (dx, dx) to (ir, ib), so it is inset by dx on all four sides.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "dx";
            geometry.TitleText.Size = "dx";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // Path starts at (x1, t), just past the top-left arc, and goes clockwise round the
            // shape.
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "x1";
            movePoint.DisplayText = "t";
            moveTo.Values.Add(movePoint);
            path.Items.Add(moveTo);
            DataSeries2 lineToTopRight = new DataSeries2();
            lineToTopRight.Range = PathSegmentType.PathLine;
            LinkTarget topRightPoint = new LinkTarget();
            topRightPoint.Address = "x2";
            topRightPoint.DisplayText = "t";
            lineToTopRight.Values.Add(topRightPoint);
            path.Items.Add(lineToTopRight);
            // Top-right arc of radius a from 3cd4 through cd4 ends at (r, a); with the default a =
            // 0 it is a zero-length step and the corner stays square.
            CellTextStyle topRightArc = new CellTextStyle();
            topRightArc.FontName = "a";
            topRightArc.FontSize = "a";
            topRightArc.FontColor = "3cd4";
            topRightArc.FontStyle = "cd4";
            path.Items.Add(topRightArc);
            DataSeries2 lineToRight = new DataSeries2();
            lineToRight.Range = PathSegmentType.PathLine;
            LinkTarget rightPoint = new LinkTarget();
            rightPoint.Address = "r";
            rightPoint.DisplayText = "y1";
            lineToRight.Values.Add(rightPoint);
            path.Items.Add(lineToRight);
            // Bottom-right arc of radius x1, starting at angle 0, takes the point from (r, y1) to
            // (r - x1, b).
            CellTextStyle bottomRightArc = new CellTextStyle();
            bottomRightArc.FontName = "x1";
            bottomRightArc.FontSize = "x1";
            bottomRightArc.FontColor = "0";
            bottomRightArc.FontStyle = "cd4";
            path.Items.Add(bottomRightArc);
            DataSeries2 lineToBottom = new DataSeries2();
            lineToBottom.Range = PathSegmentType.PathLine;
            LinkTarget bottomPoint = new LinkTarget();
            bottomPoint.Address = "a";
            bottomPoint.DisplayText = "b";
            lineToBottom.Values.Add(bottomPoint);
            path.Items.Add(lineToBottom);
            // Bottom-left arc of radius a, starting at cd4, runs from (a, b) to the left edge at
            // height b - a.
            CellTextStyle bottomLeftArc = new CellTextStyle();
            bottomLeftArc.FontName = "a";
            bottomLeftArc.FontSize = "a";
            bottomLeftArc.FontColor = "cd4";
            bottomLeftArc.FontStyle = "cd4";
            path.Items.Add(bottomLeftArc);
            DataSeries2 lineToLeft = new DataSeries2();
            lineToLeft.Range = PathSegmentType.PathLine;
            LinkTarget leftPoint = new LinkTarget();
            leftPoint.Address = "l";
            leftPoint.DisplayText = "x1";
            lineToLeft.Values.Add(leftPoint);
            path.Items.Add(lineToLeft);
            // Top-left arc of radius x1, starting at cd2, runs from (l, x1) back to (x1, t), the
            // path's starting point.
            CellTextStyle topLeftArc = new CellTextStyle();
            topLeftArc.FontName = "x1";
            topLeftArc.FontSize = "x1";
            topLeftArc.FontColor = "cd2";
            topLeftArc.FontStyle = "cd4";
            path.Items.Add(topLeftArc);
            // The data-free item closes the outline; the last arc already ends at the start point
            // (x1, t).
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
