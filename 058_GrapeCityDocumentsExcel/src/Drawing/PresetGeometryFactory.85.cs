using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {

        #region shapes

        /// <summary>
        /// Returns a right-pointing arrow: a shaft from the left edge to x1, and a head from x1 to
        /// the right edge that narrows to a point at (r, vc). adj1 sets the shaft thickness as a
        /// fraction of the height, and adj2 sets the head length as a fraction of the shorter side.
        /// With w=200 and h=100 the defaults give the outline (0,25) (150,25) (150,0) (200,50)
        /// (150,100) (150,75) (0,75).
        /// </summary>
        GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildTwoAdjustGeometry()
        {
            var geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            {
                // Adjust defaults are in 100000ths, so 50000 means one half. Guides read these by
                // name through the pin formulas below.
                geometry.Items = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
                geometry.Items.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
                var adj1Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj1Value.Name = "adj1";
                adj1Value.Value = "val 50000";
                geometry.Items.Items.Add(adj1Value);
                var adj2Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj2Value.Name = "adj2";
                adj2Value.Value = "val 50000";
                geometry.Items.Items.Add(adj2Value);
            }
            // Guides are listed so that each one refers only to built-in names (w, h, ss, r, vc,
            // hd2) or to guides added above it. Keep that order when inserting or moving entries.
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            var maxAdj2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            // Caps adj2 so the head length dx1 can be at most the full width. For w=200 and ss=100
            // this is 100000*200/100 = 200000, so a2 may reach twice the shorter side's fraction.
            // On a square shape it equals 100000.
            maxAdj2Guide.Value = "*/ 100000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj2Guide);
            var a1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a1Guide.Name = "a1";
            // Clamps adj1 to 0..100000, which keeps the shaft between zero thickness and the full
            // height. Values outside that range are pinned, not rejected.
            a1Guide.Value = "pin 0 adj1 100000";
            geometry.SecondaryItems.Items.Add(a1Guide);
            var a2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a2Guide.Name = "a2";
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            geometry.SecondaryItems.Items.Add(a2Guide);
            var dx1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dx1Guide.Name = "dx1";
            // Head length in shape units. Example: ss=100, a2=50000 gives dx1 = 100*50000/100000 =
            // 50.
            dx1Guide.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(dx1Guide);
            var x1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x1Guide.Name = "x1";
            // Where the head starts, measured back from the right edge: 200 - 50 = 150.
            x1Guide.Value = "+- r 0 dx1";
            geometry.SecondaryItems.Items.Add(x1Guide);
            var dy1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dy1Guide.Name = "dy1";
            // Half of the shaft thickness: 200000 in the divisor halves a1's fraction of h. With
            // h=100 and a1=50000, dy1 = 25.
            dy1Guide.Value = "*/ h a1 200000";
            geometry.SecondaryItems.Items.Add(dy1Guide);
            var y1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y1Guide.Name = "y1";
            // With vc=50 and dy1=25, the shaft edges are y1=25 and y2=75, symmetric about the
            // vertical center.
            y1Guide.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(y1Guide);
            var y2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(y2Guide);
            var dx2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dx2Guide.Name = "dx2";
            // Scales the head length by how far the shaft edge sits from the top, relative to half
            // the height (hd2). With y1=25, dx1=50 and hd2=50, dx2 = 25*50/50 = 25. This gives the
            // x where the sloped head edge crosses the shaft's top line.
            dx2Guide.Value = "*/ y1 dx1 hd2";
            geometry.SecondaryItems.Items.Add(dx2Guide);
            var x2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x2Guide.Name = "x2";
            // The text rectangle's right edge: 150 + 25 = 175. At this x the head is as tall as
            // the shaft, so text inside it stays within the outline.
            x2Guide.Value = "+- x1 dx2 0";
            geometry.SecondaryItems.Items.Add(x2Guide);
            // The ParagraphStyles list is created empty and stays empty here. Both handles go into
            // TextStyles.
            geometry.PlotDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.ParagraphStyle>();
            // Handle for adj1, placed at (l, y1) on the shaft's top edge. Link.Address holds the x
            // guide and Link.DisplayText the y guide, as in the path points. adj1 moves y1, so
            // this handle stores its reference and its 0..100000 range in FontStyle, Alignment and
            // Spacing.
            var adj1Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj1Handle.FontStyle = "adj1";
            adj1Handle.Alignment = "0";
            adj1Handle.Spacing = "100000";
            adj1Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj1Handle.Link.Address = "l";
            adj1Handle.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(adj1Handle);
            // Handle for adj2, placed at (x1, t) where the head begins. adj2 moves x1, so this
            // handle stores its reference and range in FontFamily, FontSize and FontColor, the
            // triple used here for horizontally acting handles. Its upper bound is the maxAdj2
            // guide, not a constant, so the handle range follows the shape's aspect.
            var adj2Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj2Handle.FontFamily = "adj2";
            adj2Handle.FontSize = "0";
            adj2Handle.FontColor = "maxAdj2";
            adj2Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj2Handle.Link.Address = "x1";
            adj2Handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(adj2Handle);
            // Connection sites. Each Name is a DrawingML angle constant (3cd4 = 270°, cd2 = 180°,
            // cd4 = 90°, 0 = 0°), and each Link is the site's x and y guide.
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            // The top and bottom sites sit at x1, on the head's base line, not at the horizontal
            // center. Both lie at the tips of the head's base, which reaches the full height.
            var topSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topSite.Link.Address = "x1";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            var leftSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftSite.Name = "cd2";
            leftSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftSite.Link.Address = "l";
            leftSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftSite);
            var bottomSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomSite.Name = "cd4";
            bottomSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomSite.Link.Address = "x1";
            bottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            var rightSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            // The right site is the arrow's point, (r, vc). The left site is the middle of the
            // shaft's flat end.
            rightSite.Name = "0";
            rightSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            // The text rectangle: Family and Color take x guides, Size and Style take y guides.
            // Here it spans (l, y1) to (x2, y2), the shaft plus the part of the head that is at
            // least as tall as the shaft.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "y1";
            geometry.TitleText.Color = "x2";
            geometry.TitleText.Style = "y2";
            // A single path entry. Its Items hold one DataSeries2 per move or line, each carrying
            // one point, with a final entry that has no point.
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            var path = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            {
                // The path starts at the shaft's top-left corner and goes clockwise: along the
                // shaft top, up to the head's top tip, to the point, and then back along the
                // mirrored lower half.
                var segment1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
                var point1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point1.Address = "l";
                point1.DisplayText = "y1";
                segment1.Values.Add(point1);
                path.Items.Add(segment1);
            }
            {
                var segment2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point2.Address = "x1";
                point2.DisplayText = "y1";
                segment2.Values.Add(point2);
                path.Items.Add(segment2);
            }
            {
                var segment3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point3.Address = "x1";
                point3.DisplayText = "t";
                segment3.Values.Add(point3);
                path.Items.Add(segment3);
            }
            {
                // The point at (r, vc) is the only vertex not on a shaft or head-base line. It is
                // reached from (x1, t) and left towards (x1, b), forming the two sloped edges.
                var segment4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point4.Address = "r";
                point4.DisplayText = "vc";
                segment4.Values.Add(point4);
                path.Items.Add(segment4);
            }
            {
                var segment5 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment5.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point5 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point5.Address = "x1";
                point5.DisplayText = "b";
                segment5.Values.Add(point5);
                path.Items.Add(segment5);
            }
            {
                var segment6 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment6.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point6 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point6.Address = "x1";
                point6.DisplayText = "y2";
                segment6.Values.Add(point6);
                path.Items.Add(segment6);
            }
            {
                var segment7 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment7.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point7 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                // The last point (l, y2) is the shaft's bottom-left corner. No line segment joins
                // it back to the start (l, y1).
                point7.Address = "l";
                point7.DisplayText = "y2";
                segment7.Values.Add(point7);
                path.Items.Add(segment7);
            }
            // An OptionalExtension with no points, appended after the last line segment. The seven
            // point segments before it are the whole outline.
            var close = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            // The model is built fresh on every call, so callers may change it without affecting
            // later calls.
            return geometry;
        }
        /// <summary>
        /// Returns a rectangular box from l to x2 with a right-pointing arrow attached to its right
        /// side at mid-height. adj1 sets the arrow shaft thickness, adj2 the head width, adj3 the
        /// head length and adj4 the box width, each in 100000ths. With w=200 and h=100 the defaults
        /// give a box from x=0 to about 130 and an arrow from there to the point at (200,50).
        /// </summary>
        GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildFourAdjustGeometry()
        {
            var geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            {
                // Four adjust defaults. adj4 = 64977 makes the box take about 65% of the width,
                // before the clamp further down.
                geometry.Items = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
                geometry.Items.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
                var adj1Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj1Value.Name = "adj1";
                adj1Value.Value = "val 25000";
                geometry.Items.Items.Add(adj1Value);
                var adj2Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj2Value.Name = "adj2";
                adj2Value.Value = "val 25000";
                geometry.Items.Items.Add(adj2Value);
                var adj3Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj3Value.Name = "adj3";
                adj3Value.Value = "val 25000";
                geometry.Items.Items.Add(adj3Value);
                var adj4Value = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
                adj4Value.Name = "adj4";
                adj4Value.Value = "val 64977";
                geometry.Items.Items.Add(adj4Value);
            }
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            var maxAdj2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            // Caps the head width: dy1 comes from a2 and ss, and this cap keeps 2*dy1 no larger
            // than h. For h=100 and ss=100, maxAdj2 = 50000*100/100 = 50000.
            maxAdj2Guide.Value = "*/ 50000 h ss";
            geometry.SecondaryItems.Items.Add(maxAdj2Guide);
            var a2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a2Guide.Name = "a2";
            // a2 is clamped first because maxAdj1 depends on it. This is why the a2 guide comes
            // before a1 in the list.
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            geometry.SecondaryItems.Items.Add(a2Guide);
            var maxAdj1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj1Guide.Name = "maxAdj1";
            // Makes the shaft at most as thick as the head. With a2=25000, maxAdj1 = 50000, and a1
            // = 25000 stays as given.
            maxAdj1Guide.Value = "*/ a2 2 1";
            geometry.SecondaryItems.Items.Add(maxAdj1Guide);
            var a1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a1Guide.Name = "a1";
            a1Guide.Value = "pin 0 adj1 maxAdj1";
            geometry.SecondaryItems.Items.Add(a1Guide);
            var maxAdj3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj3Guide.Name = "maxAdj3";
            // Caps the head length at the full width, as in the other shape: 100000*200/100 =
            // 200000 for w=200 and ss=100.
            maxAdj3Guide.Value = "*/ 100000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj3Guide);
            var a3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a3Guide.Name = "a3";
            a3Guide.Value = "pin 0 adj3 maxAdj3";
            geometry.SecondaryItems.Items.Add(a3Guide);
            var q2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q2Guide.Name = "q2";
            // Turns a3 from a fraction of ss into a fraction of w. With a3=25000, ss=100 and
            // w=200, q2 = 25000*100/200 = 12500, so the head takes 12.5% of the width.
            q2Guide.Value = "*/ a3 ss w";
            geometry.SecondaryItems.Items.Add(q2Guide);
            var maxAdj4Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj4Guide.Name = "maxAdj4";
            // Leaves room for the head: the box may take at most 100000 - 12500 = 87500 of the
            // width, so x2 can never pass x3.
            maxAdj4Guide.Value = "+- 100000 0 q2";
            geometry.SecondaryItems.Items.Add(maxAdj4Guide);
            var a4Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a4Guide.Name = "a4";
            // With the defaults a4 = 64977, which is below 87500 and so unchanged. On a narrow
            // shape, a larger a3 lowers maxAdj4 and can pin a4 down.
            a4Guide.Value = "pin 0 adj4 maxAdj4";
            geometry.SecondaryItems.Items.Add(a4Guide);
            var dy1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dy1Guide.Name = "dy1";
            // Half of the head width. With ss=100 and a2=25000, dy1 = 25.
            dy1Guide.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(dy1Guide);
            var dy2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dy2Guide.Name = "dy2";
            // Half of the shaft thickness: 100*25000/200000 = 12.5.
            dy2Guide.Value = "*/ ss a1 200000";
            geometry.SecondaryItems.Items.Add(dy2Guide);
            var y1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y1Guide.Name = "y1";
            // With vc=50, the y guides run from the top down: y1=25 is the head's top, y2=37.5 the
            // shaft's top, y3=62.5 the shaft's bottom and y4=75 the head's bottom.
            y1Guide.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(y1Guide);
            var y2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+- vc 0 dy2";
            geometry.SecondaryItems.Items.Add(y2Guide);
            var y3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y3Guide.Name = "y3";
            y3Guide.Value = "+- vc dy2 0";
            geometry.SecondaryItems.Items.Add(y3Guide);
            var y4Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y4Guide.Name = "y4";
            y4Guide.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(y4Guide);
            var dx3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dx3Guide.Name = "dx3";
            // Head length 100*25000/100000 = 25, so the head starts at x3 = 200 - 25 = 175.
            dx3Guide.Value = "*/ ss a3 100000";
            geometry.SecondaryItems.Items.Add(dx3Guide);
            var x3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x3Guide.Name = "x3";
            x3Guide.Value = "+- r 0 dx3";
            geometry.SecondaryItems.Items.Add(x3Guide);
            var x2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x2Guide.Name = "x2";
            // The box's right edge, as a fraction of the full width. With w=200 and a4=64977 this
            // is about 130.
            x2Guide.Value = "*/ w a4 100000";
            geometry.SecondaryItems.Items.Add(x2Guide);
            var x1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x1Guide.Name = "x1";
            // Half of x2, the box's horizontal center (about 65). The top and bottom connection
            // sites use it.
            x1Guide.Value = "*/ x2 1 2";
            geometry.SecondaryItems.Items.Add(x1Guide);
            geometry.PlotDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.ParagraphStyle>();
            // Handle for adj1 at (x3, y2), on the shaft's top edge where the head begins. It uses
            // the FontStyle, Alignment and Spacing triple because adj1 moves a y guide. Its upper
            // bound is the maxAdj1 guide.
            var adj1Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj1Handle.FontStyle = "adj1";
            adj1Handle.Alignment = "0";
            adj1Handle.Spacing = "maxAdj1";
            adj1Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj1Handle.Link.Address = "x3";
            adj1Handle.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(adj1Handle);
            // Handle for adj2 at (r, y1): it sits at the right edge, at the height of the head's
            // top corner. adj2 moves y1, so it also uses the FontStyle triple, bounded by maxAdj2.
            var adj2Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj2Handle.FontStyle = "adj2";
            adj2Handle.Alignment = "0";
            adj2Handle.Spacing = "maxAdj2";
            adj2Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj2Handle.Link.Address = "r";
            adj2Handle.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(adj2Handle);
            // Handle for adj3 at (x3, t). adj3 moves x3, so it uses the FontFamily, FontSize and
            // FontColor triple, bounded by maxAdj3.
            var adj3Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj3Handle.FontFamily = "adj3";
            adj3Handle.FontSize = "0";
            adj3Handle.FontColor = "maxAdj3";
            adj3Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj3Handle.Link.Address = "x3";
            adj3Handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(adj3Handle);
            // Handle for adj4 at (x2, b), on the box's bottom-right corner. Its bound, maxAdj4,
            // already subtracts the head's share of the width, so dragging cannot push x2 past x3.
            var adj4Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            adj4Handle.FontFamily = "adj4";
            adj4Handle.FontSize = "0";
            adj4Handle.FontColor = "maxAdj4";
            adj4Handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            adj4Handle.Link.Address = "x2";
            adj4Handle.Link.DisplayText = "b";
            geometry.PlotDetails.TextStyles.Add(adj4Handle);
            // The same four angle constants as in the other shape. Here the top and bottom sites
            // use x1, the box's center, not the arrow.
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            var topSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topSite.Link.Address = "x1";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            var leftSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftSite.Name = "cd2";
            leftSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftSite.Link.Address = "l";
            leftSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftSite);
            var bottomSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomSite.Name = "cd4";
            bottomSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomSite.Link.Address = "x1";
            bottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            var rightSite = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            // The text rectangle covers only the box: (l, t) to (x2, b). The arrow part carries no
            // text area.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "x2";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            var path = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            {
                // The path starts at the box's top-left corner and runs clockwise. It reaches the
                // arrow through the box's right side at y2 and returns at y3.
                var segment1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
                var point1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point1.Address = "l";
                point1.DisplayText = "t";
                segment1.Values.Add(point1);
                path.Items.Add(segment1);
            }
            {
                var segment2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point2.Address = "x2";
                point2.DisplayText = "t";
                segment2.Values.Add(point2);
                path.Items.Add(segment2);
            }
            {
                var segment3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point3.Address = "x2";
                point3.DisplayText = "y2";
                segment3.Values.Add(point3);
                path.Items.Add(segment3);
            }
            {
                var segment4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point4.Address = "x3";
                point4.DisplayText = "y2";
                segment4.Values.Add(point4);
                path.Items.Add(segment4);
            }
            {
                // From (x3, y1) to the point at (r, vc) and back to (x3, y4): the head's two
                // sloped edges, spanning 2*dy1 in height.
                var segment5 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment5.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point5 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point5.Address = "x3";
                point5.DisplayText = "y1";
                segment5.Values.Add(point5);
                path.Items.Add(segment5);
            }
            {
                var segment6 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment6.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point6 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point6.Address = "r";
                point6.DisplayText = "vc";
                segment6.Values.Add(point6);
                path.Items.Add(segment6);
            }
            {
                var segment7 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment7.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point7 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point7.Address = "x3";
                point7.DisplayText = "y4";
                segment7.Values.Add(point7);
                path.Items.Add(segment7);
            }
            {
                var segment8 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment8.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point8 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point8.Address = "x3";
                point8.DisplayText = "y3";
                segment8.Values.Add(point8);
                path.Items.Add(segment8);
            }
            {
                var segment9 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment9.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point9 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point9.Address = "x2";
                point9.DisplayText = "y3";
                segment9.Values.Add(point9);
                path.Items.Add(segment9);
            }
            {
                // After the arrow returns to the box at (x2, y3), the path goes down to the box's
                // bottom-right corner and along the bottom edge to the left.
                var segment10 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment10.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point10 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point10.Address = "x2";
                point10.DisplayText = "b";
                segment10.Values.Add(point10);
                path.Items.Add(segment10);
            }
            {
                var segment11 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
                segment11.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
                var point11 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
                point11.Address = "l";
                point11.DisplayText = "b";
                segment11.Values.Add(point11);
                path.Items.Add(segment11);
            }
            // An OptionalExtension with no points ends the list after the eleven point segments,
            // as in the other shape.
            var close = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }


        #endregion shapes
    }
}
