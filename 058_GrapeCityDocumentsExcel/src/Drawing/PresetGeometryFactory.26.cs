/*
 * Builds three preset shape geometries as DrawingML guide-formula models. Each method returns a
 * new ChartModel whose string fields hold formula text and point names, not computed numbers;
 * nothing in these methods evaluates them. The first describes an upright cylinder sized by one
 * adjust value, with guides, a drag handle, connection sites, an inset rectangle and three paths.
 * The other two describe a square in a fixed 10 by 10 space, overlaid with a plus sign or with
 * diagonals and a vertical line. No state is shared between calls, so each returned model can be
 * changed without affecting another.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns the cylinder. The guides derive the rim ellipse's height from the shape's
        /// shorter side, and three paths draw an unstroked body, a lightened top face and an
        /// unfilled outline.
        /// </summary>
        ChartModel BuildRoundedCornerGeometry()
        {
            ChartModel ret = new ChartModel();
            // Items holds the single adjust value, 25000 by default; the guides below read it by
            // the name adj.
            ret.Items = new NameValueList();
            ret.Items.Items = new List<NameValuePair>();
            NameValuePair adjust = new NameValuePair();
            adjust.Name = "adj";
            adjust.Value = "val 25000";
            ret.Items.Items.Add(adjust);
            ret.SecondaryItems = new NameValueList();
            ret.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair maxAdjust = new NameValuePair();
            maxAdjust.Name = "maxAdj";
            // maxAdj scales with the height-to-short-side ratio. For a shape 100 wide and 200
            // high, ss is 100 and maxAdj is 50000*200/100 = 100000; for 200 wide and 100 high it
            // is 50000.
            maxAdjust.Value = "*/ 50000 h ss";
            ret.SecondaryItems.Items.Add(maxAdjust);
            NameValuePair pinned = new NameValuePair();
            pinned.Name = "a";
            // Clamps adj into 0..maxAdj. With the default 25000 on the example shape a stays
            // 25000, while an adjust of 120000 there would be cut to 100000.
            pinned.Value = "pin 0 adj maxAdj";
            ret.SecondaryItems.Items.Add(pinned);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            // y1 is the vertical radius of the rim ellipses: 100*25000/200000 = 12.5 for the
            // example shape.
            guideY1.Value = "*/ ss a 200000";
            ret.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            // y2 is twice y1, the lowest point of the top ellipse: 25 in the example.
            guideY2.Value = "+- y1 y1 0";
            ret.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            // y3 is the bottom edge minus y1, the centre line of the bottom rim: 200 - 12.5 =
            // 187.5 in the example.
            guideY3.Value = "+- b 0 y1";
            ret.SecondaryItems.Items.Add(guideY3);
            // One vertical drag handle placed at horizontal centre hc and height y2, so it sits at
            // the bottom of the top ellipse and moves with it.
            ret.PlotDetails = new StyleList();
            ret.PlotDetails.TextStyles = new List<TextStyle>();
            ret.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle handle = new TextStyle();
            // FontStyle, Alignment and Spacing carry the adjusted name, its lower bound 0 and its
            // upper bound maxAdj, in that order.
            handle.FontStyle = "adj";
            handle.Alignment = "0";
            handle.Spacing = "maxAdj";
            handle.Link = new LinkTarget();
            handle.Link.Address = "hc";
            handle.Link.DisplayText = "y2";
            ret.PlotDetails.TextStyles.Add(handle);
            // Five connection sites, each an angle and a point. Two face up at the horizontal
            // centre, one at y2 and one at the top edge t; then come left centre, bottom centre
            // and right centre. Angles are in 60000ths of a degree, so cd4, cd2 and 3cd4 stand for
            // 90, 180 and 270 degrees.
            ret.LegendDetails = new StyleSet();
            ret.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "3cd4";
            site1.Link = new LinkTarget();
            site1.Link.Address = "hc";
            site1.Link.DisplayText = "y2";
            ret.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "3cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "hc";
            site2.Link.DisplayText = "t";
            ret.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "l";
            site3.Link.DisplayText = "vc";
            ret.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "hc";
            site4.Link.DisplayText = "b";
            ret.LegendDetails.LinkedStyles.Add(site4);
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "0";
            site5.Link = new LinkTarget();
            site5.Link.Address = "r";
            site5.Link.DisplayText = "vc";
            ret.LegendDetails.LinkedStyles.Add(site5);
            // Inset rectangle with left l, top y2, right r and bottom y3, spanning the walls
            // between the top ellipse and the bottom rim: from 25 to 187.5 in the example.
            ret.TitleText = new FontSettings();
            ret.TitleText.Family = "l";
            ret.TitleText.Size = "y2";
            ret.TitleText.Color = "r";
            ret.TitleText.Style = "y3";
            // Paths are added in the order body, top face, outline.
            ret.Entries = new List<SeriesEntry>();
            SeriesEntry body = new SeriesEntry();
            // The body and the top face are fill only, with IsVisible false; the outline path
            // leaves it unset.
            body.IsVisible = false;
            body.IsLocked = false;
            body.Items = new List<CloneableBase>();
            // Segment types map to path commands. A DataSeries2 set to PathMove or PathLine takes
            // one point, with Address as x and DisplayText as y; a CellTextStyle is an arc, and an
            // OptionalExtension closes the subpath.
            DataSeries2 bodyMove = new DataSeries2();
            bodyMove.Range = PathSegmentType.PathMove;
            LinkTarget bodyMovePoint = new LinkTarget();
            bodyMovePoint.Address = "l";
            bodyMovePoint.DisplayText = "y1";
            bodyMove.Values.Add(bodyMovePoint);
            body.Items.Add(bodyMove);
            // The arc has width radius wd2, height radius y1, start angle cd2 and a sweep of
            // -10800000, which is -180 degrees. From the left end of the top rim it sweeps through
            // the lower half of that ellipse and ends at (r, y1).
            CellTextStyle bodyArc1 = new CellTextStyle();
            bodyArc1.FontName = "wd2";
            bodyArc1.FontSize = "y1";
            bodyArc1.FontColor = "cd2";
            bodyArc1.FontStyle = "-10800000";
            body.Items.Add(bodyArc1);
            // Straight down the right wall to the centre line of the bottom rim.
            DataSeries2 bodyLine = new DataSeries2();
            bodyLine.Range = PathSegmentType.PathLine;
            LinkTarget bodyLinePoint = new LinkTarget();
            bodyLinePoint.Address = "r";
            bodyLinePoint.DisplayText = "y3";
            bodyLine.Values.Add(bodyLinePoint);
            body.Items.Add(bodyLine);
            // Starts at angle 0 and sweeps +180 degrees, passing under the bottom rim back to (l,
            // y3); the close segment then returns up the left wall.
            CellTextStyle bodyArc2 = new CellTextStyle();
            bodyArc2.FontName = "wd2";
            bodyArc2.FontSize = "y1";
            bodyArc2.FontColor = "0";
            bodyArc2.FontStyle = "cd2";
            body.Items.Add(bodyArc2);
            OptionalExtension bodyClose = new OptionalExtension();
            body.Items.Add(bodyClose);
            ret.Entries.Add(body);
            SeriesEntry top = new SeriesEntry();
            top.IsVisible = false;
            // The fill mode is parsed from its name on each call; lighten gives this face a
            // lighter shade of the shape's fill.
            top.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "lighten");
            top.IsLocked = false;
            top.Items = new List<CloneableBase>();
            DataSeries2 topMove = new DataSeries2();
            topMove.Range = PathSegmentType.PathMove;
            LinkTarget topMovePoint = new LinkTarget();
            topMovePoint.Address = "l";
            topMovePoint.DisplayText = "y1";
            topMove.Values.Add(topMovePoint);
            top.Items.Add(topMove);
            // Two half-ellipse arcs on the same rim. The first goes over the top from left to
            // right (start 180, sweep +180); the second comes back underneath (start 0, sweep
            // +180), so together they fill the whole top ellipse.
            CellTextStyle topArc1 = new CellTextStyle();
            topArc1.FontName = "wd2";
            topArc1.FontSize = "y1";
            topArc1.FontColor = "cd2";
            topArc1.FontStyle = "cd2";
            top.Items.Add(topArc1);
            CellTextStyle topArc2 = new CellTextStyle();
            topArc2.FontName = "wd2";
            topArc2.FontSize = "y1";
            topArc2.FontColor = "0";
            topArc2.FontStyle = "cd2";
            top.Items.Add(topArc2);
            OptionalExtension topClose = new OptionalExtension();
            top.Items.Add(topClose);
            ret.Entries.Add(top);
            SeriesEntry outline = new SeriesEntry();
            // Fill mode none: this path adds strokes only and paints no area.
            outline.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            DataSeries2 outlineMove = new DataSeries2();
            outlineMove.Range = PathSegmentType.PathMove;
            LinkTarget outlineMovePoint = new LinkTarget();
            // Starts at the right end of the rim, so the two arcs trace the lower half and then
            // the upper half of the top ellipse, ending back at (r, y1).
            outlineMovePoint.Address = "r";
            outlineMovePoint.DisplayText = "y1";
            outlineMove.Values.Add(outlineMovePoint);
            outline.Items.Add(outlineMove);
            CellTextStyle outlineArc1 = new CellTextStyle();
            outlineArc1.FontName = "wd2";
            outlineArc1.FontSize = "y1";
            outlineArc1.FontColor = "0";
            outlineArc1.FontStyle = "cd2";
            outline.Items.Add(outlineArc1);
            CellTextStyle outlineArc2 = new CellTextStyle();
            outlineArc2.FontName = "wd2";
            outlineArc2.FontSize = "y1";
            outlineArc2.FontColor = "cd2";
            outlineArc2.FontStyle = "cd2";
            outline.Items.Add(outlineArc2);
            // Down the right wall, under the bottom rim by the next arc, then back up the left
            // wall.
            DataSeries2 outlineLine1 = new DataSeries2();
            outlineLine1.Range = PathSegmentType.PathLine;
            LinkTarget outlineLine1Point = new LinkTarget();
            outlineLine1Point.Address = "r";
            outlineLine1Point.DisplayText = "y3";
            outlineLine1.Values.Add(outlineLine1Point);
            outline.Items.Add(outlineLine1);
            CellTextStyle outlineArc3 = new CellTextStyle();
            outlineArc3.FontName = "wd2";
            outlineArc3.FontSize = "y1";
            outlineArc3.FontColor = "0";
            outlineArc3.FontStyle = "cd2";
            outline.Items.Add(outlineArc3);
            // No close segment follows, so the outline stays open and ends at (l, y1), a point the
            // top ellipse already passes through.
            DataSeries2 outlineLine2 = new DataSeries2();
            outlineLine2.Range = PathSegmentType.PathLine;
            LinkTarget outlineLine2Point = new LinkTarget();
            outlineLine2Point.Address = "l";
            outlineLine2Point.DisplayText = "y1";
            outlineLine2.Values.Add(outlineLine2Point);
            outline.Items.Add(outlineLine2);
            ret.Entries.Add(outline);
            return ret;
        }

        /// <summary>
        /// Returns a square with a plus sign through its centre. Coordinates are literal numbers,
        /// not guide names, and the model has no adjust values, guides, handles, connection sites
        /// or inset rectangle.
        /// </summary>
        ChartModel BuildTenUnitFrameGeometry()
        {
            ChartModel ret = new ChartModel() {Entries = new List<SeriesEntry>()};
            SeriesEntry frame = new SeriesEntry();
            // Offset and Length are both 10 on each path, matching the 0 to 10 range the points
            // use, so 5 is the midpoint on either axis.
            frame.Offset = 10;
            frame.Length = 10;
            frame.IsVisible = false;
            frame.Items = new List<CloneableBase>();
            // The frame runs (0,0), (0,10), (10,10), (10,0) and closes, giving a square that is
            // filled but not stroked.
            DataSeries2 frameMove = new DataSeries2();
            frameMove.Range = PathSegmentType.PathMove;
            LinkTarget frameMovePoint = new LinkTarget();
            frameMovePoint.Address = "0";
            frameMovePoint.DisplayText = "0";
            frameMove.Values.Add(frameMovePoint);
            frame.Items.Add(frameMove);
            DataSeries2 frameLine1 = new DataSeries2();
            frameLine1.Range = PathSegmentType.PathLine;
            LinkTarget frameLine1Point = new LinkTarget();
            frameLine1Point.Address = "0";
            frameLine1Point.DisplayText = "10";
            frameLine1.Values.Add(frameLine1Point);
            frame.Items.Add(frameLine1);
            DataSeries2 frameLine2 = new DataSeries2();
            frameLine2.Range = PathSegmentType.PathLine;
            LinkTarget frameLine2Point = new LinkTarget();
            frameLine2Point.Address = "10";
            frameLine2Point.DisplayText = "10";
            frameLine2.Values.Add(frameLine2Point);
            frame.Items.Add(frameLine2);
            DataSeries2 frameLine3 = new DataSeries2();
            frameLine3.Range = PathSegmentType.PathLine;
            LinkTarget frameLine3Point = new LinkTarget();
            frameLine3Point.Address = "10";
            frameLine3Point.DisplayText = "0";
            frameLine3.Values.Add(frameLine3Point);
            frame.Items.Add(frameLine3);
            OptionalExtension frameClose = new OptionalExtension();
            frame.Items.Add(frameClose);
            ret.Entries.Add(frame);
            SeriesEntry cross = new SeriesEntry();
            cross.Offset = 10;
            cross.Length = 10;
            // The cross is one unfilled path holding two separate strokes, each begun by its own
            // move: from (5,0) to (5,10), then from (0,5) to (10,5).
            cross.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            cross.IsLocked = false;
            cross.Items = new List<CloneableBase>();
            DataSeries2 verticalMove = new DataSeries2();
            verticalMove.Range = PathSegmentType.PathMove;
            LinkTarget verticalMovePoint = new LinkTarget();
            verticalMovePoint.Address = "5";
            verticalMovePoint.DisplayText = "0";
            verticalMove.Values.Add(verticalMovePoint);
            cross.Items.Add(verticalMove);
            DataSeries2 verticalLine = new DataSeries2();
            verticalLine.Range = PathSegmentType.PathLine;
            LinkTarget verticalLinePoint = new LinkTarget();
            verticalLinePoint.Address = "5";
            verticalLinePoint.DisplayText = "10";
            verticalLine.Values.Add(verticalLinePoint);
            cross.Items.Add(verticalLine);
            DataSeries2 horizontalMove = new DataSeries2();
            horizontalMove.Range = PathSegmentType.PathMove;
            LinkTarget horizontalMovePoint = new LinkTarget();
            horizontalMovePoint.Address = "0";
            horizontalMovePoint.DisplayText = "5";
            horizontalMove.Values.Add(horizontalMovePoint);
            cross.Items.Add(horizontalMove);
            DataSeries2 horizontalLine = new DataSeries2();
            horizontalLine.Range = PathSegmentType.PathLine;
            LinkTarget horizontalLinePoint = new LinkTarget();
            horizontalLinePoint.Address = "10";
            horizontalLinePoint.DisplayText = "5";
            horizontalLine.Values.Add(horizontalLinePoint);
            cross.Items.Add(horizontalLine);
            ret.Entries.Add(cross);
            return ret;
        }

        /// <summary>
        /// Returns the same unstroked 10 by 10 square as the plus builder, overlaid by one unfilled
        /// path with both diagonals and a vertical centre line.
        /// </summary>
        ChartModel BuildTenUnitMarkerGeometry()
        {
            ChartModel ret = new ChartModel() { Entries = new List<SeriesEntry>() };
            SeriesEntry frame = new SeriesEntry();
            frame.Offset = 10;
            frame.Length = 10;
            frame.IsVisible = false;
            frame.Items = new List<CloneableBase>();
            // The square is built point for point as in the plus builder, but as separate objects,
            // so changing one returned model never touches the other.
            DataSeries2 frameMove = new DataSeries2();
            frameMove.Range = PathSegmentType.PathMove;
            LinkTarget frameMovePoint = new LinkTarget();
            frameMovePoint.Address = "0";
            frameMovePoint.DisplayText = "0";
            frameMove.Values.Add(frameMovePoint);
            frame.Items.Add(frameMove);
            DataSeries2 frameLine1 = new DataSeries2();
            frameLine1.Range = PathSegmentType.PathLine;
            LinkTarget frameLine1Point = new LinkTarget();
            frameLine1Point.Address = "0";
            frameLine1Point.DisplayText = "10";
            frameLine1.Values.Add(frameLine1Point);
            frame.Items.Add(frameLine1);
            DataSeries2 frameLine2 = new DataSeries2();
            frameLine2.Range = PathSegmentType.PathLine;
            LinkTarget frameLine2Point = new LinkTarget();
            frameLine2Point.Address = "10";
            frameLine2Point.DisplayText = "10";
            frameLine2.Values.Add(frameLine2Point);
            frame.Items.Add(frameLine2);
            DataSeries2 frameLine3 = new DataSeries2();
            frameLine3.Range = PathSegmentType.PathLine;
            LinkTarget frameLine3Point = new LinkTarget();
            frameLine3Point.Address = "10";
            frameLine3Point.DisplayText = "0";
            frameLine3.Values.Add(frameLine3Point);
            frame.Items.Add(frameLine3);
            OptionalExtension frameClose = new OptionalExtension();
            frame.Items.Add(frameClose);
            ret.Entries.Add(frame);
            // Each move starts a new, unconnected line, so this path holds three separate strokes
            // and never closes.
            SeriesEntry marks = new SeriesEntry();
            marks.Offset = 10;
            marks.Length = 10;
            marks.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            marks.IsLocked = false;
            marks.Items = new List<CloneableBase>();
            // The diagonals run from (0,0) to (10,10) and from (0,10) to (10,0), crossing at the
            // centre (5,5).
            DataSeries2 diagonal1Move = new DataSeries2();
            diagonal1Move.Range = PathSegmentType.PathMove;
            LinkTarget diagonal1MovePoint = new LinkTarget();
            diagonal1MovePoint.Address = "0";
            diagonal1MovePoint.DisplayText = "0";
            diagonal1Move.Values.Add(diagonal1MovePoint);
            marks.Items.Add(diagonal1Move);
            DataSeries2 diagonal1Line = new DataSeries2();
            diagonal1Line.Range = PathSegmentType.PathLine;
            LinkTarget diagonal1LinePoint = new LinkTarget();
            diagonal1LinePoint.Address = "10";
            diagonal1LinePoint.DisplayText = "10";
            diagonal1Line.Values.Add(diagonal1LinePoint);
            marks.Items.Add(diagonal1Line);
            DataSeries2 diagonal2Move = new DataSeries2();
            diagonal2Move.Range = PathSegmentType.PathMove;
            LinkTarget diagonal2MovePoint = new LinkTarget();
            diagonal2MovePoint.Address = "0";
            diagonal2MovePoint.DisplayText = "10";
            diagonal2Move.Values.Add(diagonal2MovePoint);
            marks.Items.Add(diagonal2Move);
            DataSeries2 diagonal2Line = new DataSeries2();
            diagonal2Line.Range = PathSegmentType.PathLine;
            LinkTarget diagonal2LinePoint = new LinkTarget();
            diagonal2LinePoint.Address = "10";
            diagonal2LinePoint.DisplayText = "0";
            diagonal2Line.Values.Add(diagonal2LinePoint);
            marks.Items.Add(diagonal2Line);
            // A vertical line at x = 5 through that same centre; unlike the plus figure, no
            // horizontal line is added.
            DataSeries2 verticalMove = new DataSeries2();
            verticalMove.Range = PathSegmentType.PathMove;
            LinkTarget verticalMovePoint = new LinkTarget();
            verticalMovePoint.Address = "5";
            verticalMovePoint.DisplayText = "0";
            verticalMove.Values.Add(verticalMovePoint);
            marks.Items.Add(verticalMove);
            DataSeries2 verticalLine = new DataSeries2();
            verticalLine.Range = PathSegmentType.PathLine;
            LinkTarget verticalLinePoint = new LinkTarget();
            verticalLinePoint.Address = "5";
            verticalLinePoint.DisplayText = "10";
            verticalLine.Values.Add(verticalLinePoint);
            marks.Items.Add(verticalLine);
            ret.Entries.Add(marks);
            return ret;
        }
    }
}
