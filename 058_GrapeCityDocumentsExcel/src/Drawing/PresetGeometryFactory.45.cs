/*
 * Builds five shape outlines as ChartModel object graphs whose string fields carry DrawingML
 * preset-geometry data. Guide formulas go into SecondaryItems, and attachment points paired with
 * angle names go into LegendDetails.LinkedStyles. TitleText holds a text rectangle's left, top,
 * right and bottom, and Entries holds a single path. Each builder allocates every list and object
 * it fills from locals only, so the methods share no state and need no call order. Every value is
 * a string that names a DrawingML built-in guide such as w, h, l, t, r, b, hc, vc or wd2, names a
 * guide defined earlier in the same method, or gives a literal in path units.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new graph whose outline runs straight along the top-left quarter and the left
        /// side, with a half-ellipse for the right side. All points are written with shape guides
        /// rather than literal path units. The guides compute a point at 45 degrees on that
        /// half-ellipse, which gives the text box its right, top and bottom edges.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildEllipse()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new
               GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            // Guides are added in the order DrawingML evaluates them, so idx and idy must stay
            // ahead of ir, it and ib, which read them.
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
                        idxGuide =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            idxGuide.Name = "idx";
            // In DrawingML guide syntax, "cos x a" is x times the cosine of a, with angles in
            // 60000ths of a degree, so 2700000 is 45 degrees. For a 200 by 100 shape, wd2 is 100
            // and idx is about 70.7.
            idxGuide.Value = "cos wd2 2700000";
            geometry.SecondaryItems.Items.Add(idxGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair idyGuide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            idyGuide.Name = "idy";
            // Same 45 degree angle on the vertical radius: for a 100 high shape, hd2 is 50 and idy
            // is about 35.4.
            idyGuide.Value = "sin hd2 2700000";
            geometry.SecondaryItems.Items.Add(idyGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair irGuide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            irGuide.Name = "ir";
            // "+- a b c" is a plus b minus c, so ir = hc + idx. For a 200 wide shape that is 100 +
            // 70.7, about 170.7, a point on the curved right edge.
            irGuide.Value = "+- hc idx 0";
            geometry.SecondaryItems.Items.Add(irGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair itGuide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            itGuide.Name = "it";
            // it = vc - idy, about 50 - 35.4 = 14.6 for a 100 high shape, which is the upper point
            // where the 45 degree line meets the half-ellipse.
            itGuide.Value = "+- vc 0 idy";
            geometry.SecondaryItems.Items.Add(itGuide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair ibGuide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            ibGuide.Name = "ib";
            // ib = vc + idy, about 85.4 in the same example, mirroring it below the centre line.
            ibGuide.Value = "+- vc idy 0";
            geometry.SecondaryItems.Items.Add(ibGuide);
            // Four attachment points, each pairing an angle name with an x in Link.Address and a y
            // in Link.DisplayText. They sit at top centre, left middle, bottom centre and right
            // middle. 3cd4, cd2, cd4 and 0 are the DrawingML built-in names for 270, 180, 90 and 0
            // degrees.
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            // The top-centre point (hc, t) gets angle 3cd4, pointing up, since DrawingML angles
            // run clockwise from the positive x axis.
            topHandle.Name = "3cd4";
            topHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle.Link.Address = "hc";
            topHandle.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        leftHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftHandle.Name = "cd2";
            leftHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftHandle.Link.Address = "l";
            leftHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle.Name = "cd4";
            bottomHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomHandle.Link.Address = "hc";
            bottomHandle.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        rightHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            // Angle 0 points right, matching the point (r, vc) on the far right of the
            // half-ellipse.
            rightHandle.Name = "0";
            rightHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightHandle.Link.Address = "r";
            rightHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightHandle);
            // The four FontSettings fields hold the text rectangle as left, top, right, bottom.
            // The left edge is the shape's l, and the other three are the 45 degree guides. A 200
            // by 100 shape gives a box from (0, 14.6) to (170.7, 85.4), whose right corners touch
            // the curve.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";
            // Exactly one path is produced.
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
                        path =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Item order is drawing order: a move, a line, an arc, another line, then the closing
            // item.
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        moveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The pen starts at the top-left corner (l, t).
            moveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget movePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "t";
            // Values is filled without being created here, so this code depends on DataSeries2
            // supplying the list.
            moveTo.Values.Add(movePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)moveTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The straight top edge runs to (hc, t), which is the top of the ellipse centred at
            // (hc, vc) and so the arc's start point.
            lineTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint.Address = "hc";
            linePoint.DisplayText = "t";
            lineTo.Values.Add(linePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo);
            // The four fields hold the arc in DrawingML arcTo order: width radius wd2, height
            // radius hd2, start angle 3cd4 and sweep cd2. Starting at 270 degrees and sweeping 180
            // clockwise, the pen passes (r, vc) and stops at (hc, b). Changing the start angle
            // without moving the previous point would detach the arc from the top edge.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
                        arcTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            arcTo.FontName = "wd2";
            arcTo.FontSize = "hd2";
            arcTo.FontColor = "3cd4";
            arcTo.FontStyle = "cd2";
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)arcTo);
            // From the arc's end at (hc, b), the bottom edge runs back to the bottom-left corner.
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            lineTo2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint2 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint2.Address = "l";
            linePoint2.DisplayText = "b";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo2);
            // Appended last with no fields set, after the final point, as in every builder in this
            // class.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
                        closeSegment =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)closeSegment);
            // Unlike the other builders, no Offset or Length is set, because every point here
            // names a shape guide rather than a literal.
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns a new graph for a six-sided outline on a 6 by 6 path grid. Slanted edges meet in
        /// a point on the left, a half-ellipse forms the right side, and flat top and bottom edges
        /// join them. Only one guide, x2, is computed. The text box reuses it together with the
        /// built-in wd6.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildBevelShape()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new
               GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
                        x2Guide =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x2Guide.Name = "x2";
            x2Guide.Value = "*/ w 5 6";
            geometry.SecondaryItems.Items.Add(x2Guide);
            // The same four compass-point attachments as the other builders: top centre, left
            // middle, bottom centre and right middle. On the left, (l, vc) is the pointed tip of
            // the outline.
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topHandle.Name = "3cd4";
            topHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle.Link.Address = "hc";
            topHandle.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        leftHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftHandle.Name = "cd2";
            leftHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftHandle.Link.Address = "l";
            leftHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle.Name = "cd4";
            bottomHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomHandle.Link.Address = "hc";
            bottomHandle.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        rightHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightHandle.Name = "0";
            rightHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightHandle.Link.Address = "r";
            rightHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightHandle);
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            // The text box spans from wd6 to x2 horizontally and from t to b vertically. For a 120
            // wide shape that is 20 to 100, the x range where the top and bottom edges are flat.
            geometry.TitleText.Family = "wd6";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "x2";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
                        path =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Offset and Length are both 6, matching the 0 to 6 range the literal path points
            // below use in each direction.
            path.Offset = 6L;
            path.Length = 6L;
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        moveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The pen starts at (0, 3), the left tip at half height.
            moveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget movePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            movePoint.Address = "0";
            movePoint.DisplayText = "3";
            moveTo.Values.Add(movePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)moveTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The upper slant rises to (1, 0). On a 120 by 60 shape one path unit is 20 across and
            // 10 down, so this is (20, 0).
            lineTo1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint1 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint1.Address = "1";
            linePoint1.DisplayText = "0";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The top edge runs to (5, 0), one unit short of the right side, leaving room for the
            // arc's width radius of 1.
            lineTo2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint2 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint2.Address = "5";
            linePoint2.DisplayText = "0";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo2);
            // The arc has width radius 1, height radius 3, start 3cd4 and sweep cd2. Its ellipse
            // is centred at (5, 3), so the pen bulges out to (6, 3) on the right edge and ends at
            // (5, 6). A radius change here must be matched in the neighbouring points.
            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
                        arcTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            arcTo.FontName = "1";
            arcTo.FontSize = "3";
            arcTo.FontColor = "3cd4";
            arcTo.FontStyle = "cd2";
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)arcTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo3 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The bottom edge runs back to (1, 6). The closing item then supplies the lower slant
            // to the start point (0, 3).
            lineTo3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint3 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint3.Address = "1";
            linePoint3.DisplayText = "6";
            lineTo3.Values.Add(linePoint3);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo3);
            // Appended last with no fields set, after the final point.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
                        closeSegment =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns a new graph for a rectangle whose bottom edge is one cubic curve on a 21600 by
        /// 21600 path grid. The guides y1 and y2 convert two of the curve's path-unit heights into
        /// shape units. The text box stops at y1, and the bottom attachment point sits at y2.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildCan()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new
               GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
                        y1Guide =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y1Guide.Name = "y1";
            // y1 = h * 17322 / 21600 is the height where the straight right edge ends. For h = 100
            // that is about 80.2, and it must stay equal to the 17322 used in the path for the
            // text box to stop at the curve.
            y1Guide.Value = "*/ h 17322 21600";
            geometry.SecondaryItems.Items.Add(y1Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair y2Guide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y2Guide.Name = "y2";
            // y2 = h * 20172 / 21600, about 93.4 for h = 100, the same fraction as the curve's
            // left end point.
            y2Guide.Value = "*/ h 20172 21600";
            geometry.SecondaryItems.Items.Add(y2Guide);
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topHandle.Name = "3cd4";
            topHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle.Link.Address = "hc";
            topHandle.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        leftHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftHandle.Name = "cd2";
            leftHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            leftHandle.Link.Address = "l";
            leftHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle.Name = "cd4";
            bottomHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomHandle.Link.Address = "hc";
            // The bottom attachment point is (hc, y2) rather than (hc, b), because the curve
            // leaves the shape's bottom edge unmet. At its midpoint the curve reaches about 20153
            // path units, close to y2's 20172.
            bottomHandle.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        rightHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightHandle.Name = "0";
            rightHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            rightHandle.Link.Address = "r";
            rightHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightHandle);
            // The text box is left, top, right and y1, so text stays above the curved bottom.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "y1";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
                        path =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Offset and Length are 21600, matching the literal coordinates the path below uses.
            path.Offset = 21600L;
            path.Length = 21600L;
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        moveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The pen starts at the top-left corner (0, 0).
            moveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget movePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            movePoint.Address = "0";
            movePoint.DisplayText = "0";
            moveTo.Values.Add(movePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)moveTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The top edge runs to the top-right corner (21600, 0).
            lineTo1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint1 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint1.Address = "21600";
            linePoint1.DisplayText = "0";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The right edge descends to 17322, the height y1 reproduces in shape units.
            lineTo2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint2 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint2.Address = "21600";
            linePoint2.DisplayText = "17322";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo2);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        curveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The cubic Bezier takes its three points in order: first control point, second
            // control point, then end point.
            curveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget controlPoint1 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            controlPoint1.Address = "10800";
            // The first control point sits at the curve's own start height, 17322, so the curve
            // leaves the right edge heading left.
            controlPoint1.DisplayText = "17322";
            curveTo.Values.Add(controlPoint1);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
                        controlPoint2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            controlPoint2.Address = "10800";
            // The second control point lies at 23922, beyond the 21600 grid. Only control points
            // may lie outside the grid, and the curve itself stays within it. At t = 0.5 the curve
            // is at (10800, about 20153).
            controlPoint2.DisplayText = "23922";
            curveTo.Values.Add(controlPoint2);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
                        endPoint =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            endPoint.Address = "0";
            // The curve ends on the left edge at 20172. The closing item then supplies the left
            // edge back up to (0, 0).
            endPoint.DisplayText = "20172";
            curveTo.Values.Add(endPoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)curveTo);
            // Appended last with no fields set, after the curve.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
                        closeSegment =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns a new graph for a triangle on a 2 by 2 path grid, with its apex at top centre
        /// and its base along the bottom. The left and right attachment points and the text box sit
        /// on or inside the slanted edges at half height.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildQuarterShape()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new
               GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
                        x2Guide =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x2Guide.Name = "x2";
            // x2 is three quarters of the width, 75 for a 100 wide shape, where the right slant
            // crosses the middle height.
            x2Guide.Value = "*/ w 3 4";
            geometry.SecondaryItems.Items.Add(x2Guide);
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topHandle.Name = "3cd4";
            topHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle.Link.Address = "hc";
            topHandle.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        leftHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftHandle.Name = "cd2";
            leftHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The left attachment point is at wd4, not l. The left slant runs from (0, 2) to (1,
            // 0), so at half height, path y = 1, it is at x = 0.5 of 2, which is a quarter of the
            // width.
            leftHandle.Link.Address = "wd4";
            leftHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle.Name = "cd4";
            bottomHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomHandle.Link.Address = "hc";
            bottomHandle.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        rightHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightHandle.Name = "0";
            rightHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // By the same reasoning, the right slant from (1, 0) to (2, 2) crosses the middle
            // height at x = 1.5 of 2, which is x2.
            rightHandle.Link.Address = "x2";
            rightHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightHandle);
            // The text box is wd4, vc, x2, b: the lower half of the triangle, as wide as the
            // triangle is at half height. For a 100 by 100 shape that is (25, 50) to (75, 100).
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "wd4";
            geometry.TitleText.Size = "vc";
            geometry.TitleText.Color = "x2";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
                        path =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Offset and Length are 2, matching the literal coordinates below.
            path.Offset = 2L;
            path.Length = 2L;
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        moveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The pen starts at the bottom-left corner (0, 2).
            moveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget movePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            movePoint.Address = "0";
            movePoint.DisplayText = "2";
            moveTo.Values.Add(movePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)moveTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The left slant rises to the apex (1, 0) at top centre.
            lineTo1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint1 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint1.Address = "1";
            linePoint1.DisplayText = "0";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The right slant descends to the bottom-right corner (2, 2). The closing item
            // supplies the base back to the start.
            lineTo2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint2 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint2.Address = "2";
            linePoint2.DisplayText = "2";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo2);
            // Appended last with no fields set, after the final point.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
                        closeSegment =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns a new graph for a parallelogram on a 5 by 5 path grid, with its top edge shifted
        /// one unit right of its bottom edge. Four width-fraction guides place the attachment
        /// points at edge midpoints and bound the text box. Six attachment points are produced, two
        /// on the top edge and two on the bottom edge.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildFoldedCorner()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel geometry = new
               GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
                        x3Guide =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x3Guide.Name = "x3";
            // For a 100 wide shape, x3 through x6 are 40, 60, 80 and 90. Each is a fraction of w
            // whose denominator matches the 5 unit grid, or half a unit for the tenths.
            x3Guide.Value = "*/ w 2 5";
            geometry.SecondaryItems.Items.Add(x3Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair x4Guide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x4Guide.Name = "x4";
            x4Guide.Value = "*/ w 3 5";
            geometry.SecondaryItems.Items.Add(x4Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair x5Guide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x5Guide.Name = "x5";
            x5Guide.Value = "*/ w 4 5";
            geometry.SecondaryItems.Items.Add(x5Guide);
            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair x6Guide = new
               GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x6Guide.Name = "x6";
            x6Guide.Value = "*/ w 9 10";
            geometry.SecondaryItems.Items.Add(x6Guide);
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
            // The first top point is (x4, t). The top edge covers path x 1 to 5, which is w/5 to
            // w, so its midpoint is 3w/5, which is x4.
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topHandle1.Name = "3cd4";
            topHandle1.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle1.Link.Address = "x4";
            topHandle1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle1);
            // A second top point at (hc, t) shares the angle 3cd4. Two points with the same angle
            // are kept as separate entries.
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        topHandle2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            topHandle2.Name = "3cd4";
            topHandle2.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            topHandle2.Link.Address = "hc";
            topHandle2.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(topHandle2);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        leftHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            leftHandle.Name = "cd2";
            leftHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The left slant runs from (0, 5) to (1, 0), so at half height it is at x = 0.5 of 5,
            // which is w/10, wd10.
            leftHandle.Link.Address = "wd10";
            leftHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(leftHandle);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle1.Name = "cd4";
            bottomHandle1.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The bottom edge covers path x 0 to 4, which is 0 to 4w/5, so its midpoint is 2w/5,
            // which is x3. A second bottom point at hc follows.
            bottomHandle1.Link.Address = "x3";
            bottomHandle1.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle1);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        bottomHandle2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            bottomHandle2.Name = "cd4";
            bottomHandle2.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            bottomHandle2.Link.Address = "hc";
            bottomHandle2.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(bottomHandle2);
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
                        rightHandle =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            rightHandle.Name = "0";
            rightHandle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The right slant from (5, 0) to (4, 5) crosses half height at x = 4.5 of 5, which is
            // 9w/10, x6.
            rightHandle.Link.Address = "x6";
            rightHandle.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightHandle);
            // The text box runs from wd5 to x5, which is w/5 to 4w/5, 20 to 80 for a 100 wide
            // shape. That is the x range shared by the top and bottom edges, so the box stays
            // inside both slants from t to b.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "wd5";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "x5";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
                        path =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // Offset and Length are 5, matching the literal coordinates below.
            path.Offset = 5L;
            path.Length = 5L;
            path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        moveTo =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The pen starts at the bottom-left corner (0, 5).
            moveTo.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget movePoint = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            movePoint.Address = "0";
            movePoint.DisplayText = "5";
            moveTo.Values.Add(movePoint);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)moveTo);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo1 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The left slant rises to (1, 0), one unit in from the left.
            lineTo1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint1 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint1.Address = "1";
            linePoint1.DisplayText = "0";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo1);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo2 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The top edge runs to the top-right corner (5, 0).
            lineTo2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint2 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint2.Address = "5";
            linePoint2.DisplayText = "0";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo2);
            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
                        lineTo3 =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            // The right slant descends to (4, 5). The closing item supplies the bottom edge back
            // to (0, 5).
            lineTo3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget linePoint3 = new
               GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            linePoint3.Address = "4";
            linePoint3.DisplayText = "5";
            lineTo3.Values.Add(linePoint3);
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)lineTo3);
            // Appended last with no fields set, after the final point, ending the path as in the
            // other builders.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
                        closeSegment =
                        new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
            path.Items.Add((GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase)closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
