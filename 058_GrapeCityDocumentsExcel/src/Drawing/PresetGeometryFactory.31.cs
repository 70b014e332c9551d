/*
 * Builds two preset shape outlines as ChartModel object graphs whose string fields hold
 * DrawingML-style guide formulas and coordinate tokens, not numbers. Both methods fill the same
 * slots in the same order: guide formulas in SecondaryItems, connection sites in LegendDetails,
 * the text rectangle in TitleText and the outline paths in Entries, with the first method also
 * setting adjust values in Items and drag handles in PlotDetails. Nothing is computed here; every
 * coordinate stays a token such as l, t, r, b, w, h, ss or a guide name. Each call builds new
 * objects, so no state is shared between calls or results.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;

    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns an L-shaped outline: a full-width bottom band whose height comes from adj1, plus
        /// a left column whose width comes from adj2. Both adjust values are fractions of the
        /// shorter side in units of 1/100000. Worked case, w=200 and h=100 (so ss=100, t=0, b=100):
        /// x1=50, y1=50, and the outline runs (0,0) to (50,0) to (50,50) to (200,50) to (200,100)
        /// to (0,100).
        /// </summary>
        private ChartModel CreateAdjustableGeometry()
        {
            ChartModel geometry = new ChartModel();
            // Default adjust values; "val 50000" sets each to half of the shorter side before any
            // user change.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adj1Pair = new NameValuePair();
            adj1Pair.Name = "adj1";
            adj1Pair.Value = "val 50000";
            geometry.Items.Items.Add(adj1Pair);
            NameValuePair adj2Pair = new NameValuePair();
            adj2Pair.Name = "adj2";
            adj2Pair.Value = "val 50000";
            geometry.Items.Items.Add(adj2Pair);
            // Guide list. Each guide refers only to built-in tokens, to adj1 and adj2, or to
            // guides listed above it, so the list order must be kept when entries are added or
            // moved.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair maxAdj1Guide = new NameValuePair();
            maxAdj1Guide.Name = "maxAdj1";
            maxAdj1Guide.Value = "*/ 100000 h ss";
            geometry.SecondaryItems.Items.Add(maxAdj1Guide);
            NameValuePair maxAdj2Guide = new NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            maxAdj2Guide.Value = "*/ 100000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj2Guide);
            NameValuePair a1Guide = new NameValuePair();
            a1Guide.Name = "a1";
            // "pin lo x hi" clamps x into [lo, hi], so a1 stays between 0 and maxAdj1 even when
            // adj1 is set out of range. For example, adj1=150000 with maxAdj1=100000 gives
            // a1=100000.
            a1Guide.Value = "pin 0 adj1 maxAdj1";
            geometry.SecondaryItems.Items.Add(a1Guide);
            NameValuePair a2Guide = new NameValuePair();
            a2Guide.Name = "a2";
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            geometry.SecondaryItems.Items.Add(a2Guide);
            NameValuePair x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            // x1 is the column's right edge and dy1 the band's height, both converted from
            // 1/100000 units of ss. With ss=100 and a2=50000, x1 = 100*50000/100000 = 50.
            x1Guide.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(x1Guide);
            NameValuePair dy1Guide = new NameValuePair();
            dy1Guide.Name = "dy1";
            dy1Guide.Value = "*/ ss a1 100000";
            geometry.SecondaryItems.Items.Add(dy1Guide);
            NameValuePair y1Guide = new NameValuePair();
            y1Guide.Name = "y1";
            // "+- a b c" is a+b-c, so y1 = b - dy1 is the top of the bottom band; with b=100 and
            // dy1=50, y1=50.
            y1Guide.Value = "+- b 0 dy1";
            geometry.SecondaryItems.Items.Add(y1Guide);
            NameValuePair cx1Guide = new NameValuePair();
            cx1Guide.Name = "cx1";
            // cx1 = x1/2 is the middle of the column's top edge. cy1 uses "+/ a b c" = (a+b)/c,
            // giving the middle of the band's right edge: (50+100)/2 = 75.
            cx1Guide.Value = "*/ x1 1 2";
            geometry.SecondaryItems.Items.Add(cx1Guide);
            NameValuePair cy1Guide = new NameValuePair();
            cy1Guide.Name = "cy1";
            cy1Guide.Value = "+/ y1 b 2";
            geometry.SecondaryItems.Items.Add(cy1Guide);
            NameValuePair dGuide = new NameValuePair();
            dGuide.Name = "d";
            // d = w - h is positive only for shapes wider than tall, and it drives the choice of
            // text rectangle below.
            dGuide.Value = "+- w 0 h";
            geometry.SecondaryItems.Items.Add(dGuide);
            NameValuePair itGuide = new NameValuePair();
            itGuide.Name = "it";
            // "?: c x y" gives x when c > 0, otherwise y. A wide shape (d > 0) places text in the
            // bottom band: top it=y1, right ir=r. A square or tall shape (d <= 0) places it in the
            // left column: top it=t, right ir=x1. With w=200 and h=100, it=50 and ir=200.
            itGuide.Value = "?: d y1 t";
            geometry.SecondaryItems.Items.Add(itGuide);
            NameValuePair irGuide = new NameValuePair();
            irGuide.Name = "ir";
            irGuide.Value = "?: d r x1";
            geometry.SecondaryItems.Items.Add(irGuide);
            // Drag handles, one per adjust value, each tied to a guide range and placed at an
            // outline corner the user can move.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // adj1's handle moves vertically at (l, y1) with range 0 to maxAdj1, so dragging
            // changes the band height.
            TextStyle adj1Handle = new TextStyle();
            adj1Handle.FontStyle = "adj1";
            adj1Handle.Alignment = "0";
            adj1Handle.Spacing = "maxAdj1";
            adj1Handle.Link = new LinkTarget();
            adj1Handle.Link.Address = "l";
            adj1Handle.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(adj1Handle);
            // adj2's handle moves horizontally at (x1, t) with range 0 to maxAdj2, so dragging
            // changes the column width.
            TextStyle adj2Handle = new TextStyle();
            adj2Handle.FontFamily = "adj2";
            adj2Handle.FontSize = "0";
            adj2Handle.FontColor = "maxAdj2";
            adj2Handle.Link = new LinkTarget();
            adj2Handle.Link.Address = "x1";
            adj2Handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(adj2Handle);
            // Connection sites, each with an angle token (0, cd4, cd2, 3cd4 for right, down, left
            // and up) and a point on the outline. Here they are the band's right edge, the bottom
            // centre, the left centre and the column's top midpoint.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle rightSite = new LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "cy1";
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
            topSite.Link.Address = "cx1";
            topSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topSite);
            // Text rectangle as left, top, right, bottom tokens, which here are l, it, ir and b,
            // so its area depends on the d test above.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "b";
            // A single closed path. Each DataSeries2 item holds one point, with Address as the x
            // token and DisplayText as the y token.
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The path must start with a move; each later line segment continues from the previous
            // point.
            DataSeries2 moveToLeftTop = new DataSeries2();
            moveToLeftTop.Range = PathSegmentType.PathMove;
            LinkTarget leftTop = new LinkTarget();
            leftTop.Address = "l";
            leftTop.DisplayText = "t";
            moveToLeftTop.Values.Add(leftTop);
            path.Items.Add(moveToLeftTop);
            DataSeries2 lineToX1Top = new DataSeries2();
            lineToX1Top.Range = PathSegmentType.PathLine;
            LinkTarget x1Top = new LinkTarget();
            x1Top.Address = "x1";
            x1Top.DisplayText = "t";
            lineToX1Top.Values.Add(x1Top);
            path.Items.Add(lineToX1Top);
            // This corner and the next one at (r, y1) form the inner step of the L; both move when
            // y1 or x1 change.
            DataSeries2 lineToX1Y1 = new DataSeries2();
            lineToX1Y1.Range = PathSegmentType.PathLine;
            LinkTarget x1Y1 = new LinkTarget();
            x1Y1.Address = "x1";
            x1Y1.DisplayText = "y1";
            lineToX1Y1.Values.Add(x1Y1);
            path.Items.Add(lineToX1Y1);
            DataSeries2 lineToRightY1 = new DataSeries2();
            lineToRightY1.Range = PathSegmentType.PathLine;
            LinkTarget rightY1 = new LinkTarget();
            rightY1.Address = "r";
            rightY1.DisplayText = "y1";
            lineToRightY1.Values.Add(rightY1);
            path.Items.Add(lineToRightY1);
            DataSeries2 lineToRightBottom = new DataSeries2();
            lineToRightBottom.Range = PathSegmentType.PathLine;
            LinkTarget rightBottom = new LinkTarget();
            rightBottom.Address = "r";
            rightBottom.DisplayText = "b";
            lineToRightBottom.Values.Add(rightBottom);
            path.Items.Add(lineToRightBottom);
            DataSeries2 lineToLeftBottom = new DataSeries2();
            lineToLeftBottom.Range = PathSegmentType.PathLine;
            LinkTarget leftBottom = new LinkTarget();
            leftBottom.Address = "l";
            leftBottom.DisplayText = "b";
            lineToLeftBottom.Values.Add(leftBottom);
            path.Items.Add(lineToLeftBottom);
            // The closing item comes last, after the line back to (l, b), so the outline returns
            // to its start at (l, t).
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Returns a rectangle frame marked by four small right triangles, one in each corner, with
        /// no adjust values or handles. The triangle leg dx is one twentieth of the shape's
        /// diagonal. Worked case, w=300 and h=400: md=500, dx=25, x1=275, y1=375. The text
        /// rectangle then runs from (25,25) to (275,375).
        /// </summary>
        private ChartModel CreateInsetGeometry()
        {
            ChartModel geometry = new ChartModel();
            // Items and PlotDetails are never set here, so no adjust values or drag handles are
            // defined for this outline.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair mdGuide = new NameValuePair();
            mdGuide.Name = "md";
            // "mod a b c" is sqrt(a*a + b*b + c*c), so md is the shape's diagonal; with w=300 and
            // h=400 it is 500.
            mdGuide.Value = "mod w h 0";
            geometry.SecondaryItems.Items.Add(mdGuide);
            NameValuePair dxGuide = new NameValuePair();
            dxGuide.Name = "dx";
            // dx = 1*md/20, which is 25 for a 500 diagonal. The same dx is used both as an x
            // offset from l and as a y offset from t.
            dxGuide.Value = "*/ 1 md 20";
            geometry.SecondaryItems.Items.Add(dxGuide);
            NameValuePair y1Guide = new NameValuePair();
            y1Guide.Name = "y1";
            // "+- 0 b dx" gives b - dx, and x1 likewise gives r - dx. These are the inner corner
            // coordinates near the bottom and right edges: 375 and 275 in the worked case.
            y1Guide.Value = "+- 0 b dx";
            geometry.SecondaryItems.Items.Add(y1Guide);
            NameValuePair x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "+- 0 r dx";
            geometry.SecondaryItems.Items.Add(x1Guide);
            // Twelve connection sites, one at each triangle vertex on the frame. Points on the
            // left edge face cd2, on the top 3cd4, on the bottom cd4 and on the right 0, so each
            // site's angle matches the side it lies on.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle leftTopSite = new LinkedStyle();
            leftTopSite.Name = "cd2";
            leftTopSite.Link = new LinkTarget();
            leftTopSite.Link.Address = "l";
            leftTopSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(leftTopSite);
            LinkedStyle leftDxSite = new LinkedStyle();
            leftDxSite.Name = "cd2";
            leftDxSite.Link = new LinkTarget();
            leftDxSite.Link.Address = "l";
            leftDxSite.Link.DisplayText = "dx";
            geometry.LegendDetails.LinkedStyles.Add(leftDxSite);
            LinkedStyle leftY1Site = new LinkedStyle();
            leftY1Site.Name = "cd2";
            leftY1Site.Link = new LinkTarget();
            leftY1Site.Link.Address = "l";
            leftY1Site.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(leftY1Site);
            LinkedStyle leftBottomSite = new LinkedStyle();
            leftBottomSite.Name = "cd2";
            leftBottomSite.Link = new LinkTarget();
            leftBottomSite.Link.Address = "l";
            leftBottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(leftBottomSite);
            // Top-edge sites sit at x = dx and x = x1, the inner ends of the two top triangles.
            LinkedStyle dxTopSite = new LinkedStyle();
            dxTopSite.Name = "3cd4";
            dxTopSite.Link = new LinkTarget();
            dxTopSite.Link.Address = "dx";
            dxTopSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(dxTopSite);
            LinkedStyle x1TopSite = new LinkedStyle();
            x1TopSite.Name = "3cd4";
            x1TopSite.Link = new LinkTarget();
            x1TopSite.Link.Address = "x1";
            x1TopSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(x1TopSite);
            // Bottom-edge sites mirror the top ones at the same x positions, with y = b.
            LinkedStyle dxBottomSite = new LinkedStyle();
            dxBottomSite.Name = "cd4";
            dxBottomSite.Link = new LinkTarget();
            dxBottomSite.Link.Address = "dx";
            dxBottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(dxBottomSite);
            LinkedStyle x1BottomSite = new LinkedStyle();
            x1BottomSite.Name = "cd4";
            x1BottomSite.Link = new LinkTarget();
            x1BottomSite.Link.Address = "x1";
            x1BottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(x1BottomSite);
            // Right-edge sites run down the edge in the same t, dx, y1, b order used on the left
            // edge.
            LinkedStyle rightTopSite = new LinkedStyle();
            rightTopSite.Name = "0";
            rightTopSite.Link = new LinkTarget();
            rightTopSite.Link.Address = "r";
            rightTopSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(rightTopSite);
            LinkedStyle rightDxSite = new LinkedStyle();
            rightDxSite.Name = "0";
            rightDxSite.Link = new LinkTarget();
            rightDxSite.Link.Address = "r";
            rightDxSite.Link.DisplayText = "dx";
            geometry.LegendDetails.LinkedStyles.Add(rightDxSite);
            LinkedStyle rightY1Site = new LinkedStyle();
            rightY1Site.Name = "0";
            rightY1Site.Link = new LinkTarget();
            rightY1Site.Link.Address = "r";
            rightY1Site.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(rightY1Site);
            LinkedStyle rightBottomSite = new LinkedStyle();
            rightBottomSite.Name = "0";
            rightBottomSite.Link = new LinkTarget();
            rightBottomSite.Link.Address = "r";
            rightBottomSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(rightBottomSite);
            // Text rectangle inset by dx on every side: left dx, top dx, right x1, bottom y1.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "dx";
            geometry.TitleText.Size = "dx";
            geometry.TitleText.Color = "x1";
            geometry.TitleText.Style = "y1";
            // Four separate closed paths, one triangle per corner, each a move followed by two
            // lines and a closing item. The order here is top-left, bottom-left, top-right,
            // bottom-right.
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry topLeftPath = new SeriesEntry();
            topLeftPath.Items = new List<CloneableBase>();
            DataSeries2 moveToLeftTop = new DataSeries2();
            moveToLeftTop.Range = PathSegmentType.PathMove;
            LinkTarget leftTop = new LinkTarget();
            leftTop.Address = "l";
            leftTop.DisplayText = "t";
            moveToLeftTop.Values.Add(leftTop);
            topLeftPath.Items.Add(moveToLeftTop);
            DataSeries2 lineToDxTop = new DataSeries2();
            lineToDxTop.Range = PathSegmentType.PathLine;
            LinkTarget dxTop = new LinkTarget();
            dxTop.Address = "dx";
            dxTop.DisplayText = "t";
            lineToDxTop.Values.Add(dxTop);
            topLeftPath.Items.Add(lineToDxTop);
            // The third vertex (l, dx) reuses dx as a y value, which keeps this triangle's legs
            // equal.
            DataSeries2 lineToLeftDx = new DataSeries2();
            lineToLeftDx.Range = PathSegmentType.PathLine;
            LinkTarget leftDx = new LinkTarget();
            leftDx.Address = "l";
            leftDx.DisplayText = "dx";
            lineToLeftDx.Values.Add(leftDx);
            topLeftPath.Items.Add(lineToLeftDx);
            OptionalExtension closeTopLeft = new OptionalExtension();
            topLeftPath.Items.Add(closeTopLeft);
            geometry.Entries.Add(topLeftPath);
            // The bottom-left triangle starts on the left edge at y1 and runs to (dx, b) and then
            // to the corner (l, b).
            SeriesEntry bottomLeftPath = new SeriesEntry();
            bottomLeftPath.Items = new List<CloneableBase>();
            DataSeries2 moveToLeftY1 = new DataSeries2();
            moveToLeftY1.Range = PathSegmentType.PathMove;
            LinkTarget leftY1 = new LinkTarget();
            leftY1.Address = "l";
            leftY1.DisplayText = "y1";
            moveToLeftY1.Values.Add(leftY1);
            bottomLeftPath.Items.Add(moveToLeftY1);
            DataSeries2 lineToDxBottom = new DataSeries2();
            lineToDxBottom.Range = PathSegmentType.PathLine;
            LinkTarget dxBottom = new LinkTarget();
            dxBottom.Address = "dx";
            dxBottom.DisplayText = "b";
            lineToDxBottom.Values.Add(dxBottom);
            bottomLeftPath.Items.Add(lineToDxBottom);
            DataSeries2 lineToLeftBottom = new DataSeries2();
            lineToLeftBottom.Range = PathSegmentType.PathLine;
            LinkTarget leftBottom = new LinkTarget();
            leftBottom.Address = "l";
            leftBottom.DisplayText = "b";
            lineToLeftBottom.Values.Add(leftBottom);
            bottomLeftPath.Items.Add(lineToLeftBottom);
            OptionalExtension closeBottomLeft = new OptionalExtension();
            bottomLeftPath.Items.Add(closeBottomLeft);
            geometry.Entries.Add(bottomLeftPath);
            // The top-right triangle goes from (x1, t) to the corner (r, t) and then down to (r,
            // dx).
            SeriesEntry topRightPath = new SeriesEntry();
            topRightPath.Items = new List<CloneableBase>();
            DataSeries2 moveToX1Top = new DataSeries2();
            moveToX1Top.Range = PathSegmentType.PathMove;
            LinkTarget x1Top = new LinkTarget();
            x1Top.Address = "x1";
            x1Top.DisplayText = "t";
            moveToX1Top.Values.Add(x1Top);
            topRightPath.Items.Add(moveToX1Top);
            DataSeries2 lineToRightTop = new DataSeries2();
            lineToRightTop.Range = PathSegmentType.PathLine;
            LinkTarget rightTop = new LinkTarget();
            rightTop.Address = "r";
            rightTop.DisplayText = "t";
            lineToRightTop.Values.Add(rightTop);
            topRightPath.Items.Add(lineToRightTop);
            DataSeries2 lineToRightDx = new DataSeries2();
            lineToRightDx.Range = PathSegmentType.PathLine;
            LinkTarget rightDx = new LinkTarget();
            rightDx.Address = "r";
            rightDx.DisplayText = "dx";
            lineToRightDx.Values.Add(rightDx);
            topRightPath.Items.Add(lineToRightDx);
            OptionalExtension closeTopRight = new OptionalExtension();
            topRightPath.Items.Add(closeTopRight);
            geometry.Entries.Add(topRightPath);
            // The bottom-right triangle goes from (r, y1) to the corner (r, b) and then left to
            // (x1, b).
            SeriesEntry bottomRightPath = new SeriesEntry();
            bottomRightPath.Items = new List<CloneableBase>();
            DataSeries2 moveToRightY1 = new DataSeries2();
            moveToRightY1.Range = PathSegmentType.PathMove;
            LinkTarget rightY1 = new LinkTarget();
            rightY1.Address = "r";
            rightY1.DisplayText = "y1";
            moveToRightY1.Values.Add(rightY1);
            bottomRightPath.Items.Add(moveToRightY1);
            DataSeries2 lineToRightBottom = new DataSeries2();
            lineToRightBottom.Range = PathSegmentType.PathLine;
            LinkTarget rightBottom = new LinkTarget();
            rightBottom.Address = "r";
            rightBottom.DisplayText = "b";
            lineToRightBottom.Values.Add(rightBottom);
            bottomRightPath.Items.Add(lineToRightBottom);
            DataSeries2 lineToX1Bottom = new DataSeries2();
            lineToX1Bottom.Range = PathSegmentType.PathLine;
            LinkTarget x1Bottom = new LinkTarget();
            x1Bottom.Address = "x1";
            x1Bottom.DisplayText = "b";
            lineToX1Bottom.Values.Add(x1Bottom);
            bottomRightPath.Items.Add(lineToX1Bottom);
            // Each triangle needs its own closing item, since every path is closed separately
            // before the next one starts with a move.
            OptionalExtension closeBottomRight = new OptionalExtension();
            bottomRightPath.Items.Add(closeBottomRight);
            geometry.Entries.Add(bottomRightPath);
            return geometry;
        }
    }
}
