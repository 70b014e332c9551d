namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Six-point outline in a 10 by 10 path space: two pointed ends at mid-height joined by
        /// flat top and bottom edges. The text rectangle is narrowed to the middle three fifths of
        /// the width so text stays clear of the slanted ends.
        /// </summary>
        ChartModel CreateGeometryVariantA()
        {
            ChartModel geometry = new ChartModel();
            // The list is created only by variants that declare guides; B and C leave
            // `SecondaryItems` unset.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guide = new NameValuePair();
            guide.Name = "x2";
            // Multiply-divide formula, w * 4 / 5. For a shape 200 wide, `x2` is 160, mirroring the
            // built-in `wd5` of 40 on the left.
            guide.Value = "*/ w 4 5";
            geometry.SecondaryItems.Items.Add(guide);
            // Connection sites, one per side. `Name` holds the direction angle (`3cd4` up, `cd2`
            // left, `cd4` down, `0` right), and `Link` holds the point as `Address` = x,
            // `DisplayText` = y.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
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
            // Text rectangle in the order Family = left, Size = top, Color = right, Style =
            // bottom. For a width of 200 it spans x 40 to 160, from `wd5` to the `x2` guide above.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "wd5";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "x2";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // Path width and height that the point coordinates are measured against. Scaling maps
            // them onto the real shape, so point (8,0) on a 200-wide shape lands at x 160, the
            // same place as `x2`.
            path.Offset = 10;
            path.Length = 10;
            path.Items = new List<CloneableBase>();
            // Each segment is a `DataSeries2` whose `Range` picks the command and whose single
            // `LinkTarget` gives the point as x in `Address` and y in `DisplayText`. Here the pen
            // starts at the left point (0,5).
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget startPoint = new LinkTarget();
            startPoint.Address = "0";
            startPoint.DisplayText = "5";
            moveTo.Values.Add(startPoint);
            path.Items.Add(moveTo);
            DataSeries2 lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "2";
            point1.DisplayText = "0";
            lineTo1.Values.Add(point1);
            path.Items.Add(lineTo1);
            DataSeries2 lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "8";
            point2.DisplayText = "0";
            lineTo2.Values.Add(point2);
            path.Items.Add(lineTo2);
            DataSeries2 lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "10";
            point3.DisplayText = "5";
            lineTo3.Values.Add(point3);
            path.Items.Add(lineTo3);
            DataSeries2 lineTo4 = new DataSeries2();
            lineTo4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "8";
            point4.DisplayText = "10";
            lineTo4.Values.Add(point4);
            path.Items.Add(lineTo4);
            DataSeries2 lineTo5 = new DataSeries2();
            lineTo5.Range = PathSegmentType.PathLine;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "2";
            point5.DisplayText = "10";
            lineTo5.Values.Add(point5);
            path.Items.Add(lineTo5);
            // The `OptionalExtension` item closes the path back to (0,5). Without it the left edge
            // from (2,10) would stay open and the outline would not be filled as a closed shape.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Plain rectangle: a unit path traced clockwise from the top-left corner. The text
        /// rectangle covers the whole shape, and no guides are needed.
        /// </summary>
        ChartModel CreateGeometryVariantB()
        {
            ChartModel geometry = new ChartModel();
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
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
            // Left, top, right and bottom all sit on the shape's own edges, so text may use the
            // full area.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // A 1 by 1 path space lets the corners be written as 0 and 1; scaling stretches them
            // to any width and height.
            path.Offset = 1;
            path.Length = 1;
            path.Items = new List<CloneableBase>();
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget startPoint = new LinkTarget();
            startPoint.Address = "0";
            startPoint.DisplayText = "0";
            moveTo.Values.Add(startPoint);
            path.Items.Add(moveTo);
            DataSeries2 lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "1";
            point1.DisplayText = "0";
            lineTo1.Values.Add(point1);
            path.Items.Add(lineTo1);
            DataSeries2 lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "1";
            point2.DisplayText = "1";
            lineTo2.Values.Add(point2);
            path.Items.Add(lineTo2);
            DataSeries2 lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "0";
            point3.DisplayText = "1";
            lineTo3.Values.Add(point3);
            path.Items.Add(lineTo3);
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Rectangle with its top-left corner cut off diagonally. The path runs in a 5 by 5 space,
        /// so the cut spans one fifth of each side.
        /// </summary>
        ChartModel CreateGeometryVariantC()
        {
            ChartModel geometry = new ChartModel();
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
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
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            // The top is lowered to `hd5`, one fifth of the height, which matches the corner cut's
            // depth. For a height of 50 the text starts at y 10, below the point where the slanted
            // edge ends.
            geometry.TitleText.Size = "hd5";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // In a 5-unit space, the start (0,1) and the next point (1,0) lie one fifth in from
            // the corner. They scale with the shape just as the `hd5` text top does.
            path.Offset = 5;
            path.Length = 5;
            path.Items = new List<CloneableBase>();
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget startPoint = new LinkTarget();
            startPoint.Address = "0";
            startPoint.DisplayText = "1";
            moveTo.Values.Add(startPoint);
            path.Items.Add(moveTo);
            // Diagonal from (0,1) to (1,0) forms the cut; the remaining lines trace the full right
            // and bottom edges.
            DataSeries2 lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "1";
            point1.DisplayText = "0";
            lineTo1.Values.Add(point1);
            path.Items.Add(lineTo1);
            DataSeries2 lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "5";
            point2.DisplayText = "0";
            lineTo2.Values.Add(point2);
            path.Items.Add(lineTo2);
            DataSeries2 lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "5";
            point3.DisplayText = "5";
            lineTo3.Values.Add(point3);
            path.Items.Add(lineTo3);
            DataSeries2 lineTo4 = new DataSeries2();
            lineTo4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "0";
            point4.DisplayText = "5";
            lineTo4.Values.Add(point4);
            path.Items.Add(lineTo4);
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Shape with wavy top and bottom edges: two half-ellipse arcs across each edge, joined by
        /// straight sides. Two guides place the lower connection site and the text bottom.
        /// </summary>
        ChartModel CreateGeometryVariantD() {
            ChartModel geometry = new ChartModel();
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // h * 9 / 10; for a height of 100, `y2` is 90, the lower edge's mid-line where the
            // bottom connection site sits.
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h 9 10";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideIb = new NameValuePair();
            guideIb.Name = "ib";
            // h * 4 / 5, used only as the text rectangle's bottom; for a height of 100, `ib` is
            // 80, which keeps text above the lower wave.
            guideIb.Value = "*/ h 4 5";
            geometry.SecondaryItems.Items.Add(guideIb);
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle topSite = new LinkedStyle();
            topSite.Name = "3cd4";
            topSite.Link = new LinkTarget();
            topSite.Link.Address = "hc";
            // Top site sits at `hd10`, one tenth down, on the upper wave's mid-line rather than
            // the bounding box top. This mirrors the bottom site at `y2`.
            topSite.Link.DisplayText = "hd10";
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
            bottomSite.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(bottomSite);
            LinkedStyle rightSite = new LinkedStyle();
            rightSite.Name = "0";
            rightSite.Link = new LinkTarget();
            rightSite.Link.Address = "r";
            rightSite.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(rightSite);
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "hd5";
            geometry.TitleText.Color = "r";
            // The text band spans y from `hd5` to the `ib` guide; for a height of 100 that is 20
            // to 80, clear of both waves.
            geometry.TitleText.Style = "ib";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // In this 20 by 20 space each wave is 2 units deep, one tenth of the height. That
            // matches the `hd10` and `y2` site positions.
            path.Offset = 20;
            path.Length = 20;
            path.Items = new List<CloneableBase>();
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget startPoint = new LinkTarget();
            startPoint.Address = "0";
            startPoint.DisplayText = "2";
            moveTo.Values.Add(startPoint);
            path.Items.Add(moveTo);
            // Arc item whose four values follow the DrawingML arc order: width radius 5, height
            // radius 2, start angle `cd2`, and swing in 60000ths of a degree. The -10800000 swing
            // is a half turn; from (0,2) it runs through (5,4) and ends at (10,2).
            CellTextStyle arc1 = new CellTextStyle();
            arc1.FontName = "5";
            arc1.FontSize = "2";
            arc1.FontColor = "cd2";
            arc1.FontStyle = "-10800000";
            path.Items.Add(arc1);
            // Same ellipse with the opposite swing (`cd2`). It continues from (10,2) over the
            // crest at (15,0) to (20,2), which completes an S-shaped upper edge ending on the
            // right side.
            CellTextStyle arc2 = new CellTextStyle();
            arc2.FontName = "5";
            arc2.FontSize = "2";
            arc2.FontColor = "cd2";
            arc2.FontStyle = "cd2";
            path.Items.Add(arc2);
            // Straight right edge down to (20,18), where the lower wave begins.
            DataSeries2 lineTo = new DataSeries2();
            lineTo.Range = PathSegmentType.PathLine;
            LinkTarget linePoint = new LinkTarget();
            linePoint.Address = "20";
            linePoint.DisplayText = "18";
            lineTo.Values.Add(linePoint);
            path.Items.Add(lineTo);
            // Start angle 0 and a negative half-turn swing: from (20,18) it arcs up through
            // (15,16) to (10,18).
            CellTextStyle arc3 = new CellTextStyle();
            arc3.FontName = "5";
            arc3.FontSize = "2";
            arc3.FontColor = "0";
            arc3.FontStyle = "-10800000";
            path.Items.Add(arc3);
            // Positive half-turn swing from (10,18) down through (5,20) to (0,18). The lower edge
            // repeats the upper edge's rise and fall, shifted down by 16 units.
            CellTextStyle arc4 = new CellTextStyle();
            arc4.FontName = "5";
            arc4.FontSize = "2";
            arc4.FontColor = "0";
            arc4.FontStyle = "cd2";
            path.Items.Add(arc4);
            // Closing adds the straight left edge from (0,18) back up to the start point (0,2).
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
    }


}
