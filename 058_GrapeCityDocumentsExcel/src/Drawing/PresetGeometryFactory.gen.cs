/*
 * Builds and returns a new ChartModel on each call that describes a five-point outline, square on
 * the left with a pointed right end, written as DrawingML guide formulas. One adjust value feeds a
 * chain of guides that clamp it and turn it into x1, the x position where the straight top and
 * bottom edges stop. Further guides derive ir and x2 from x1. The handle, connection sites, text
 * box and path then refer to these guide names and to the shape edges l, t, r, b and vc by string,
 * so renaming a guide means changing each string that refers to it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel CreateRoundedRectangleGeometry()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            geometry.Items = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.Items.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>(1);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair adjust = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            // The default adjust value; before clamping it makes the slanted part 50000/100000 of
            // ss, that is half the shorter side, wide.
            adjust.Name = "adj";
            adjust.Value = "val 50000";
            geometry.Items.Items.Add(adjust);
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            // The guides are evaluated in list order and each reads only earlier ones, so a guide
            // cannot be moved above a guide it uses.
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>(6);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair maxAdjGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdjGuide.Name = "maxAdj";
            // maxAdj is w * 100000 / ss, the largest adjust for which dx1 still fits in the width.
            // For example, w = 200 and h = 100 give ss = 100 and maxAdj = 200000, while w = 50 and
            // h = 100 give ss = 50 and maxAdj = 100000.
            maxAdjGuide.Value = "*/ 100000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdjGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair aGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            aGuide.Name = "a";
            // pin clamps adj to the range 0 to maxAdj, so a negative or oversized stored adjust
            // cannot push x1 right of r or left of l.
            aGuide.Value = "pin 0 adj maxAdj";
            geometry.SecondaryItems.Items.Add(aGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair dx1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dx1Guide.Name = "dx1";
            // dx1 = ss * a / 100000; with ss = 100 and a = 50000 this is 50.
            dx1Guide.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(dx1Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair x1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x1Guide.Name = "x1";
            // x1 = r + 0 - dx1, where the slanted sides start; for w = 200 with l = 0 and r = 200,
            // dx1 = 50 gives x1 = 150, and since dx1 never exceeds w, x1 never falls below l.
            x1Guide.Value = "+- r 0 dx1";
            geometry.SecondaryItems.Items.Add(x1Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair irGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            irGuide.Name = "ir";
            // ir = (x1 + r) / 2, midway along the slant, used below as the right edge of the text
            // box; in the example (150 + 200) / 2 = 175.
            irGuide.Value = "+/ x1 r 2";
            geometry.SecondaryItems.Items.Add(irGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair x2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x2Guide.Name = "x2";
            // x2 = x1 * 1 / 2, half of x1 (75 in the example), used as the x of the top connection
            // site.
            x2Guide.Value = "*/ x1 1 2";
            geometry.SecondaryItems.Items.Add(x2Guide);
            geometry.PlotDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle>(1);
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.ParagraphStyle>(1);
            // The single handle entry pairs the adj value with the values 0 and maxAdj and is
            // placed at (x1, t), the top corner where the slant begins.
            GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "maxAdj";
            handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle);
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            // Four connection sites, each a name paired with a point: (x2, t), (l, vc), (x1, b)
            // and (r, vc). In DrawingML the names 3cd4, cd2, cd4 and 0 are angle constants for
            // 270, 180, 90 and 0 degrees.
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>(4);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle topSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topSite.Link.Address = "x2";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle leftSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftSite.Name = "cd2";
            leftSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftSite.Link.Address = "l";
            leftSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftSite);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle bottomSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomSite.Name = "cd4";
            bottomSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomSite.Link.Address = "x1";
            bottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle rightSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            // The text box runs from (l, t) to (ir, b), so it spans the full height but stops
            // halfway along the slant, keeping text out of the narrowest part of the point.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>(1);
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry path = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Six items in drawing order: a move to the top-left corner, four lines clockwise
            // around the outline on screen, and a final item with no point.
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>(6);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 moveToStart = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The path has to open with a move so that the first line has a start point.
            moveToStart.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget startPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            startPoint.Address = "l";
            startPoint.DisplayText = "t";
            moveToStart.Values.Add(startPoint);
            path.Items.Add(moveToStart);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineToTop = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            lineToTop.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget topPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topPoint.Address = "x1";
            topPoint.DisplayText = "t";
            lineToTop.Values.Add(topPoint);
            path.Items.Add(lineToTop);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineToTip = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            lineToTip.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget tipPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            tipPoint.Address = "r";
            tipPoint.DisplayText = "vc";
            // (r, vc) is the tip of the point, at the vertical centre of the right edge.
            lineToTip.Values.Add(tipPoint);
            path.Items.Add(lineToTip);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineToBottom = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            lineToBottom.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget bottomPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomPoint.Address = "x1";
            bottomPoint.DisplayText = "b";
            lineToBottom.Values.Add(bottomPoint);
            path.Items.Add(lineToBottom);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineToLeft = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            lineToLeft.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget leftPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftPoint.Address = "l";
            leftPoint.DisplayText = "b";
            lineToLeft.Values.Add(leftPoint);
            path.Items.Add(lineToLeft);
            // Appended last with no point, after the line to (l, b); the edge from there back to
            // (l, t) is not given as a line of its own.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension close = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            // Every part of the returned graph is created in this call, so nothing is shared with
            // the results of earlier calls.
            return geometry;
        }
    }
}
