/*
 * Builds three shape outlines as object trees, and each method allocates a fresh ChartModel, so no
 * instance is shared between calls and the methods need no call order. Each model holds an ordered
 * list of connection sites, a text box given by four references, and three paths in Entries order.
 * The first path is closed and has IsVisible cleared, the middle one is a detail path, and the
 * last is a closed outline; the last two have Kind parsed from "none". The string values follow
 * DrawingML shape vocabulary: "hc"/"vc" are centre lines, "t", "l", "b", "r" are edges, and "cd4",
 * "cd2", "3cd4" are quarter, half and three-quarter turns.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Models a square body with one line inset from the left edge and one inset from the top
		/// edge. The text box starts at "wd8"/"hd8", one eighth of the width and height in, and
		/// runs to the right and bottom edges, so the text sits beyond both lines.
		/// </summary>
		private ChartModel CreateBasicGeometry()
		{
			var geometry = new ChartModel();
			// Each LinkedStyle pairs an angle in Name with a point whose Address is the x and
			// whose DisplayText is the y. For example, ("3cd4", hc, t) is the top-centre site at a
			// three-quarter turn. The list keeps the order added: top, left, bottom, right.
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			var topSite = new LinkedStyle();
			topSite.Name = "3cd4";
			topSite.Link = new LinkTarget();
			topSite.Link.Address = "hc";
			topSite.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(topSite);
			var leftSite = new LinkedStyle();
			leftSite.Name = "cd2";
			leftSite.Link = new LinkTarget();
			leftSite.Link.Address = "l";
			leftSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(leftSite);
			var bottomSite = new LinkedStyle();
			bottomSite.Name = "cd4";
			bottomSite.Link = new LinkTarget();
			bottomSite.Link.Address = "hc";
			bottomSite.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(bottomSite);
			var rightSite = new LinkedStyle();
			rightSite.Name = "0";
			rightSite.Link = new LinkTarget();
			rightSite.Link.Address = "r";
			rightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(rightSite);
			// Family, Size, Color and Style hold the left, top, right and bottom of the text box,
			// in that order.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "wd8";
			geometry.TitleText.Size = "hd8";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			geometry.Entries = new List<SeriesEntry>();

			// Background path on a 1 by 1 grid (Offset and Length are both 1), with corners (0,0),
			// (1,0), (1,1), (0,1). IsVisible and IsLocked are both cleared.
			var fillPath = new SeriesEntry();
			fillPath.IsVisible = false;
			fillPath.IsLocked = false;
			fillPath.Offset = 1L;
			fillPath.Length = 1L;
			fillPath.Items = new List<CloneableBase>();
			var fillMove = new DataSeries2();
			fillMove.Range = PathSegmentType.PathMove;
			var fillMovePoint = new LinkTarget();
			fillMovePoint.Address = "0";
			fillMovePoint.DisplayText = "0";
			fillMove.Values.Add(fillMovePoint);
			fillPath.Items.Add(fillMove);
			var fillLine1 = new DataSeries2();
			fillLine1.Range = PathSegmentType.PathLine;
			var fillLine1Point = new LinkTarget();
			fillLine1Point.Address = "1";
			fillLine1Point.DisplayText = "0";
			fillLine1.Values.Add(fillLine1Point);
			fillPath.Items.Add(fillLine1);
			var fillLine2 = new DataSeries2();
			fillLine2.Range = PathSegmentType.PathLine;
			var fillLine2Point = new LinkTarget();
			fillLine2Point.Address = "1";
			fillLine2Point.DisplayText = "1";
			fillLine2.Values.Add(fillLine2Point);
			fillPath.Items.Add(fillLine2);
			var fillLine3 = new DataSeries2();
			fillLine3.Range = PathSegmentType.PathLine;
			var fillLine3Point = new LinkTarget();
			fillLine3Point.Address = "0";
			fillLine3Point.DisplayText = "1";
			fillLine3.Values.Add(fillLine3Point);
			fillPath.Items.Add(fillLine3);
			// The closing item carries no data; it ends the figure so the last point joins back to
			// (0,0).
			var fillClose = new OptionalExtension();
			fillPath.Items.Add(fillClose);
			geometry.Entries.Add(fillPath);

			// Detail lines on an 8 by 8 grid: move to (1,0), line to (1,8), move to (0,1), line to
			// (8,1). Scaled to a 160 by 80 box, the vertical line lands at x = 20 and the
			// horizontal one at y = 10, which matches the wd8/hd8 corner of the text box.
			var crossPath = new SeriesEntry();
			// Enum.Parse is case-sensitive here and throws ArgumentException if ColorModification
			// has no member named exactly "none".
			crossPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			crossPath.IsLocked = false;
			crossPath.Offset = 8L;
			crossPath.Length = 8L;
			crossPath.Items = new List<CloneableBase>();
			var crossMove1 = new DataSeries2();
			crossMove1.Range = PathSegmentType.PathMove;
			var crossMove1Point = new LinkTarget();
			crossMove1Point.Address = "1";
			crossMove1Point.DisplayText = "0";
			crossMove1.Values.Add(crossMove1Point);
			crossPath.Items.Add(crossMove1);
			var crossLine1 = new DataSeries2();
			crossLine1.Range = PathSegmentType.PathLine;
			var crossLine1Point = new LinkTarget();
			crossLine1Point.Address = "1";
			crossLine1Point.DisplayText = "8";
			crossLine1.Values.Add(crossLine1Point);
			crossPath.Items.Add(crossLine1);
			// The second move is needed because without it the horizontal line would continue on
			// from (1,8).
			var crossMove2 = new DataSeries2();
			crossMove2.Range = PathSegmentType.PathMove;
			var crossMove2Point = new LinkTarget();
			crossMove2Point.Address = "0";
			crossMove2Point.DisplayText = "1";
			crossMove2.Values.Add(crossMove2Point);
			crossPath.Items.Add(crossMove2);
			var crossLine2 = new DataSeries2();
			crossLine2.Range = PathSegmentType.PathLine;
			var crossLine2Point = new LinkTarget();
			crossLine2Point.Address = "8";
			crossLine2Point.DisplayText = "1";
			crossLine2.Values.Add(crossLine2Point);
			crossPath.Items.Add(crossLine2);
			geometry.Entries.Add(crossPath);

			// Repeats the background rectangle on the 1 by 1 grid and comes last in Entries, after
			// the detail lines; IsLocked is left at its default here.
			var outlinePath = new SeriesEntry();
			outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			outlinePath.Offset = 1L;
			outlinePath.Length = 1L;
			outlinePath.Items = new List<CloneableBase>();
			var outlineMove = new DataSeries2();
			outlineMove.Range = PathSegmentType.PathMove;
			var outlineMovePoint = new LinkTarget();
			outlineMovePoint.Address = "0";
			outlineMovePoint.DisplayText = "0";
			outlineMove.Values.Add(outlineMovePoint);
			outlinePath.Items.Add(outlineMove);
			var outlineLine1 = new DataSeries2();
			outlineLine1.Range = PathSegmentType.PathLine;
			var outlineLine1Point = new LinkTarget();
			outlineLine1Point.Address = "1";
			outlineLine1Point.DisplayText = "0";
			outlineLine1.Values.Add(outlineLine1Point);
			outlinePath.Items.Add(outlineLine1);
			var outlineLine2 = new DataSeries2();
			outlineLine2.Range = PathSegmentType.PathLine;
			var outlineLine2Point = new LinkTarget();
			outlineLine2Point.Address = "1";
			outlineLine2Point.DisplayText = "1";
			outlineLine2.Values.Add(outlineLine2Point);
			outlinePath.Items.Add(outlineLine2);
			var outlineLine3 = new DataSeries2();
			outlineLine3.Range = PathSegmentType.PathLine;
			var outlineLine3Point = new LinkTarget();
			outlineLine3Point.Address = "0";
			outlineLine3Point.DisplayText = "1";
			outlineLine3.Values.Add(outlineLine3Point);
			outlinePath.Items.Add(outlineLine3);
			var outlineClose = new OptionalExtension();
			outlinePath.Items.Add(outlineClose);
			geometry.Entries.Add(outlinePath);
			return geometry;
		}

		/// <summary>
		/// Models an upright cylinder-like body: a box whose top and bottom are half-ellipses. The
		/// lower half of the top ellipse is drawn again as an open rim curve. The single guide y3
		/// sets the bottom of the text box.
		/// </summary>
		private ChartModel CreateFormulaGeometryA()
		{
			var geometry = new ChartModel();
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			var guide = new NameValuePair();
			guide.Name = "y3";
			guide.Value = "*/ h 5 6";
			geometry.SecondaryItems.Items.Add(guide);
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			// An extra top-facing site at (hc, hd3) comes first, so this list has five sites. hd3,
			// one third down, is y = 2 on the 6-unit grid, which is the lowest point of the rim
			// arc.
			var innerTopSite = new LinkedStyle();
			innerTopSite.Name = "3cd4";
			innerTopSite.Link = new LinkTarget();
			innerTopSite.Link.Address = "hc";
			innerTopSite.Link.DisplayText = "hd3";
			geometry.LegendDetails.LinkedStyles.Add(innerTopSite);
			var topSite = new LinkedStyle();
			topSite.Name = "3cd4";
			topSite.Link = new LinkTarget();
			topSite.Link.Address = "hc";
			topSite.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(topSite);
			var leftSite = new LinkedStyle();
			leftSite.Name = "cd2";
			leftSite.Link = new LinkTarget();
			leftSite.Link.Address = "l";
			leftSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(leftSite);
			var bottomSite = new LinkedStyle();
			bottomSite.Name = "cd4";
			bottomSite.Link = new LinkTarget();
			bottomSite.Link.Address = "hc";
			bottomSite.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(bottomSite);
			var rightSite = new LinkedStyle();
			rightSite.Name = "0";
			rightSite.Link = new LinkTarget();
			rightSite.Link.Address = "r";
			rightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(rightSite);
			// The text box spans from the left to the right edge, and vertically from hd3 (the
			// rim's lowest point) to y3 (the start of the bottom curve).
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "hd3";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "y3";
			geometry.Entries = new List<SeriesEntry>();

			// Body on a 6 by 6 grid, starting at (0,1), the left end of the top ellipse.
			var bodyPath = new SeriesEntry();
			bodyPath.IsVisible = false;
			bodyPath.IsLocked = false;
			bodyPath.Offset = 6L;
			bodyPath.Length = 6L;
			bodyPath.Items = new List<CloneableBase>();
			var bodyMove = new DataSeries2();
			bodyMove.Range = PathSegmentType.PathMove;
			var bodyMovePoint = new LinkTarget();
			bodyMovePoint.Address = "0";
			bodyMovePoint.DisplayText = "1";
			bodyMove.Values.Add(bodyMovePoint);
			bodyPath.Items.Add(bodyMove);
			// In the arc item, FontName and FontSize hold the x and y radii (3 and 1), FontColor
			// the start angle and FontStyle the sweep. Starting at cd2 and sweeping cd2 from (0,1)
			// around centre (3,1), the arc passes (3,0) and ends at (6,1), forming the top edge.
			var bodyTopArc = new CellTextStyle();
			bodyTopArc.FontName = "3";
			bodyTopArc.FontSize = "1";
			bodyTopArc.FontColor = "cd2";
			bodyTopArc.FontStyle = "cd2";
			bodyPath.Items.Add(bodyTopArc);
			// The line drops from (6,1) to (6,5). Each arc is placed from the current point, so
			// this endpoint decides where the next arc sits.
			var bodyLine = new DataSeries2();
			bodyLine.Range = PathSegmentType.PathLine;
			var bodyLinePoint = new LinkTarget();
			bodyLinePoint.Address = "6";
			bodyLinePoint.DisplayText = "5";
			bodyLine.Values.Add(bodyLinePoint);
			bodyPath.Items.Add(bodyLine);
			// With start 0 and sweep cd2 from (6,5) around centre (3,5), the arc passes (3,6) and
			// ends at (0,5). The close then draws the left side back up to (0,1).
			var bodyBottomArc = new CellTextStyle();
			bodyBottomArc.FontName = "3";
			bodyBottomArc.FontSize = "1";
			bodyBottomArc.FontColor = "0";
			bodyBottomArc.FontStyle = "cd2";
			bodyPath.Items.Add(bodyBottomArc);
			var bodyClose = new OptionalExtension();
			bodyPath.Items.Add(bodyClose);
			geometry.Entries.Add(bodyPath);

			// Rim on the same grid: from (6,1), start 0, sweep cd2 around centre (3,1), through
			// (3,2) to (0,1). This is the front half of the top ellipse; with no close item, it
			// stays an open curve.
			var rimPath = new SeriesEntry();
			rimPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			rimPath.IsLocked = false;
			rimPath.Offset = 6L;
			rimPath.Length = 6L;
			rimPath.Items = new List<CloneableBase>();
			var rimMove = new DataSeries2();
			rimMove.Range = PathSegmentType.PathMove;
			var rimMovePoint = new LinkTarget();
			rimMovePoint.Address = "6";
			rimMovePoint.DisplayText = "1";
			rimMove.Values.Add(rimMovePoint);
			rimPath.Items.Add(rimMove);
			var rimArc = new CellTextStyle();
			rimArc.FontName = "3";
			rimArc.FontSize = "1";
			rimArc.FontColor = "0";
			rimArc.FontStyle = "cd2";
			rimPath.Items.Add(rimArc);
			geometry.Entries.Add(rimPath);

			// Repeats the body path item for item. Changing the body's points without changing
			// this copy leaves the two out of step.
			var outlinePath = new SeriesEntry();
			outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			outlinePath.Offset = 6L;
			outlinePath.Length = 6L;
			outlinePath.Items = new List<CloneableBase>();
			var outlineMove = new DataSeries2();
			outlineMove.Range = PathSegmentType.PathMove;
			var outlineMovePoint = new LinkTarget();
			outlineMovePoint.Address = "0";
			outlineMovePoint.DisplayText = "1";
			outlineMove.Values.Add(outlineMovePoint);
			outlinePath.Items.Add(outlineMove);
			var outlineTopArc = new CellTextStyle();
			outlineTopArc.FontName = "3";
			outlineTopArc.FontSize = "1";
			outlineTopArc.FontColor = "cd2";
			outlineTopArc.FontStyle = "cd2";
			outlinePath.Items.Add(outlineTopArc);
			var outlineLine = new DataSeries2();
			outlineLine.Range = PathSegmentType.PathLine;
			var outlineLinePoint = new LinkTarget();
			outlineLinePoint.Address = "6";
			outlineLinePoint.DisplayText = "5";
			outlineLine.Values.Add(outlineLinePoint);
			outlinePath.Items.Add(outlineLine);
			var outlineBottomArc = new CellTextStyle();
			outlineBottomArc.FontName = "3";
			outlineBottomArc.FontSize = "1";
			outlineBottomArc.FontColor = "0";
			outlineBottomArc.FontStyle = "cd2";
			outlinePath.Items.Add(outlineBottomArc);
			var outlineClose = new OptionalExtension();
			outlinePath.Items.Add(outlineClose);
			geometry.Entries.Add(outlinePath);
			return geometry;
		}

		/// <summary>
		/// Models a cylinder lying on its side: a box whose left and right ends are half-ellipses.
		/// The left half of the right ellipse is drawn again as a rim. Guide x2 sets both an inner
		/// connection site and the right edge of the text box.
		/// </summary>
		private ChartModel CreateFormulaGeometryB()
		{
			var geometry = new ChartModel();
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			var guide = new NameValuePair();
			guide.Name = "x2";
			guide.Value = "*/ w 2 3";
			geometry.SecondaryItems.Items.Add(guide);
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			var topSite = new LinkedStyle();
			topSite.Name = "3cd4";
			topSite.Link = new LinkTarget();
			topSite.Link.Address = "hc";
			topSite.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(topSite);
			var leftSite = new LinkedStyle();
			leftSite.Name = "cd2";
			leftSite.Link = new LinkTarget();
			leftSite.Link.Address = "l";
			leftSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(leftSite);
			var bottomSite = new LinkedStyle();
			bottomSite.Name = "cd4";
			bottomSite.Link = new LinkTarget();
			bottomSite.Link.Address = "hc";
			bottomSite.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(bottomSite);
			// The inner site at (x2, vc) with angle 0 is added before the right-edge site, so this
			// list runs top, left, bottom, inner right, right.
			var innerRightSite = new LinkedStyle();
			innerRightSite.Name = "0";
			innerRightSite.Link = new LinkTarget();
			innerRightSite.Link.Address = "x2";
			innerRightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(innerRightSite);
			var rightSite = new LinkedStyle();
			rightSite.Name = "0";
			rightSite.Link = new LinkTarget();
			rightSite.Link.Address = "r";
			rightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(rightSite);
			// Left at wd6 (x = 1 of 6, where the left arc meets the straight edges), top and
			// bottom at the shape edges, right at x2.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "wd6";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "x2";
			geometry.TitleText.Style = "b";
			geometry.Entries = new List<SeriesEntry>();

			var bodyPath = new SeriesEntry();
			bodyPath.IsVisible = false;
			bodyPath.IsLocked = false;
			bodyPath.Offset = 6L;
			bodyPath.Length = 6L;
			bodyPath.Items = new List<CloneableBase>();
			// Starts at (1,0), and the top line runs to (5,0).
			var bodyMove = new DataSeries2();
			bodyMove.Range = PathSegmentType.PathMove;
			var bodyMovePoint = new LinkTarget();
			bodyMovePoint.Address = "1";
			bodyMovePoint.DisplayText = "0";
			bodyMove.Values.Add(bodyMovePoint);
			bodyPath.Items.Add(bodyMove);
			var bodyTopLine = new DataSeries2();
			bodyTopLine.Range = PathSegmentType.PathLine;
			var bodyTopLinePoint = new LinkTarget();
			bodyTopLinePoint.Address = "5";
			bodyTopLinePoint.DisplayText = "0";
			bodyTopLine.Values.Add(bodyTopLinePoint);
			bodyPath.Items.Add(bodyTopLine);
			// The radii are 1 across and 3 down. With start 3cd4 and sweep cd2 from (5,0) around
			// centre (5,3), the arc passes (6,3) and ends at (5,6), forming the right end.
			var bodyRightArc = new CellTextStyle();
			bodyRightArc.FontName = "1";
			bodyRightArc.FontSize = "3";
			bodyRightArc.FontColor = "3cd4";
			bodyRightArc.FontStyle = "cd2";
			bodyPath.Items.Add(bodyRightArc);
			// The bottom line goes back to (1,6). The left arc then starts at cd4 and sweeps cd2
			// around centre (1,3), through (0,3) to (1,0), so the close adds no visible segment.
			var bodyBottomLine = new DataSeries2();
			bodyBottomLine.Range = PathSegmentType.PathLine;
			var bodyBottomLinePoint = new LinkTarget();
			bodyBottomLinePoint.Address = "1";
			bodyBottomLinePoint.DisplayText = "6";
			bodyBottomLine.Values.Add(bodyBottomLinePoint);
			bodyPath.Items.Add(bodyBottomLine);
			var bodyLeftArc = new CellTextStyle();
			bodyLeftArc.FontName = "1";
			bodyLeftArc.FontSize = "3";
			bodyLeftArc.FontColor = "cd4";
			bodyLeftArc.FontStyle = "cd2";
			bodyPath.Items.Add(bodyLeftArc);
			var bodyClose = new OptionalExtension();
			bodyPath.Items.Add(bodyClose);
			geometry.Entries.Add(bodyPath);

			// Rim from (5,6): start cd4, sweep cd2 around centre (5,3), through (4,3) back up to
			// (5,0). It is left open, like the rim of the upright variant.
			var rimPath = new SeriesEntry();
			rimPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			rimPath.IsLocked = false;
			rimPath.Offset = 6L;
			rimPath.Length = 6L;
			rimPath.Items = new List<CloneableBase>();
			var rimMove = new DataSeries2();
			rimMove.Range = PathSegmentType.PathMove;
			var rimMovePoint = new LinkTarget();
			rimMovePoint.Address = "5";
			rimMovePoint.DisplayText = "6";
			rimMove.Values.Add(rimMovePoint);
			rimPath.Items.Add(rimMove);
			var rimArc = new CellTextStyle();
			rimArc.FontName = "1";
			rimArc.FontSize = "3";
			rimArc.FontColor = "cd4";
			rimArc.FontStyle = "cd2";
			rimPath.Items.Add(rimArc);
			geometry.Entries.Add(rimPath);

			// Uses the same item sequence as the body path and must be kept in step with it.
			var outlinePath = new SeriesEntry();
			outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			outlinePath.Offset = 6L;
			outlinePath.Length = 6L;
			outlinePath.Items = new List<CloneableBase>();
			var outlineMove = new DataSeries2();
			outlineMove.Range = PathSegmentType.PathMove;
			var outlineMovePoint = new LinkTarget();
			outlineMovePoint.Address = "1";
			outlineMovePoint.DisplayText = "0";
			outlineMove.Values.Add(outlineMovePoint);
			outlinePath.Items.Add(outlineMove);
			var outlineTopLine = new DataSeries2();
			outlineTopLine.Range = PathSegmentType.PathLine;
			var outlineTopLinePoint = new LinkTarget();
			outlineTopLinePoint.Address = "5";
			outlineTopLinePoint.DisplayText = "0";
			outlineTopLine.Values.Add(outlineTopLinePoint);
			outlinePath.Items.Add(outlineTopLine);
			var outlineRightArc = new CellTextStyle();
			outlineRightArc.FontName = "1";
			outlineRightArc.FontSize = "3";
			outlineRightArc.FontColor = "3cd4";
			outlineRightArc.FontStyle = "cd2";
			outlinePath.Items.Add(outlineRightArc);
			var outlineBottomLine = new DataSeries2();
			outlineBottomLine.Range = PathSegmentType.PathLine;
			var outlineBottomLinePoint = new LinkTarget();
			outlineBottomLinePoint.Address = "1";
			outlineBottomLinePoint.DisplayText = "6";
			outlineBottomLine.Values.Add(outlineBottomLinePoint);
			outlinePath.Items.Add(outlineBottomLine);
			var outlineLeftArc = new CellTextStyle();
			outlineLeftArc.FontName = "1";
			outlineLeftArc.FontSize = "3";
			outlineLeftArc.FontColor = "cd4";
			outlineLeftArc.FontStyle = "cd2";
			outlinePath.Items.Add(outlineLeftArc);
			var outlineClose = new OptionalExtension();
			outlinePath.Items.Add(outlineClose);
			geometry.Entries.Add(outlinePath);
			return geometry;
		}
	}
}
