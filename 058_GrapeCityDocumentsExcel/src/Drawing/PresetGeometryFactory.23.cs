namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Allocates a fresh model and fresh lists on each call and keeps no state, so the models
		/// from two calls share no objects.
		/// </summary>
		private ChartModel CreateGeometry()
		{
			ChartModel model = new ChartModel();
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();

			NameValuePair adjust = new NameValuePair();
			adjust.Name = "adj";
			// This is the default for adj. Guide a clamps it into 0..25000, so 8333 passes
			// unchanged, while 30000 would become 25000.
			adjust.Value = "val 8333";

			model.Items.Items.Add(adjust);
			// SecondaryItems holds the guides in the order they depend on each other: x3 reads x2,
			// y2 and y3 read x1, and ir reads il, which reads it. A guide moved above one it reads
			// would see that name unset when the list is read top to bottom.
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();

            NameValuePair guideA = new NameValuePair();
            guideA.Name = "a";
            guideA.Value = "pin 0 adj 25000";

            model.SecondaryItems.Items.Add(guideA);

            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            // Worked example with ss at 1200: x1 = 1200 * 8333 / 100000 is about 100, and x2 below
            // is about 200, twice x1.
            guideX1.Value = "*/ ss a 100000";

            model.SecondaryItems.Items.Add(guideX1);

            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ ss a 50000";

            model.SecondaryItems.Items.Add(guideX2);

            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            // With r at 2000, x3 = 2000 - 200 = 1800 and x4 = 2000 - 100 = 1900. These are the two
            // right-hand columns the paths use.
            guideX3.Value = "+- r 0 x2";

            model.SecondaryItems.Items.Add(guideX3);

            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- r 0 x1";

            model.SecondaryItems.Items.Add(guideX4);

            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            // y2 and y3 sit x1 either side of vc, so with vc at 600 they are 500 and 700. y4 with
            // b at 1200 is 1100.
            guideY2.Value = "+- vc 0 x1";

            model.SecondaryItems.Items.Add(guideY2);

            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+- vc x1 0";

            model.SecondaryItems.Items.Add(guideY3);

            NameValuePair guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- b 0 x1";

            model.SecondaryItems.Items.Add(guideY4);

            NameValuePair guideIt = new NameValuePair();
            guideIt.Name = "it";
            // it scales x1 again, to about 29 for an x1 of 100. il, ir and ib below build on it.
            guideIt.Value = "*/ x1 29289 100000";

            model.SecondaryItems.Items.Add(guideIt);

            NameValuePair guideIl = new NameValuePair();
            guideIl.Name = "il";
            // il = x1 + it is about 129 in the example. ir is r - il, about 1871, while ib is b -
            // it, about 1171.
            guideIl.Value = "+- x1 it 0";

            model.SecondaryItems.Items.Add(guideIl);

            NameValuePair guideIr = new NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+- r 0 il";

            model.SecondaryItems.Items.Add(guideIr);

            NameValuePair guideIb = new NameValuePair();
            guideIb.Name = "ib";
            guideIb.Value = "+- b 0 it";

            model.SecondaryItems.Items.Add(guideIb);
            // PlotDetails carries one handle entry. FontStyle names adj, and Alignment and Spacing
            // give 0 and 25000, the same bounds guide a passes to pin. Its Link (l, x1) puts the
            // point at about (0, 100) when l is 0.
            model.PlotDetails = new StyleList();
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

            TextStyle handle = new TextStyle();
            handle.FontStyle = "adj";
            handle.Alignment = "0";
            handle.Spacing = "25000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "l";
            handle.Link.DisplayText = "x1";

            model.PlotDetails.TextStyles.Add(handle);
            // Four entries, one for the middle of each side: each Link pairs hc with t or b, or
            // pairs vc with l or r.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();

            LinkedStyle siteTop = new LinkedStyle();
            siteTop.Name = "3cd4";
            siteTop.Link = new LinkTarget();
            siteTop.Link.Address = "hc";
            siteTop.Link.DisplayText = "t";

            model.LegendDetails.LinkedStyles.Add(siteTop);

            LinkedStyle siteLeft = new LinkedStyle();
            siteLeft.Name = "cd2";
            siteLeft.Link = new LinkTarget();
            siteLeft.Link.Address = "l";
            siteLeft.Link.DisplayText = "vc";

            model.LegendDetails.LinkedStyles.Add(siteLeft);

            LinkedStyle siteBottom = new LinkedStyle();
            siteBottom.Name = "cd4";
            siteBottom.Link = new LinkTarget();
            siteBottom.Link.Address = "hc";
            siteBottom.Link.DisplayText = "b";

            model.LegendDetails.LinkedStyles.Add(siteBottom);

            LinkedStyle siteRight = new LinkedStyle();
            siteRight.Name = "0";
            siteRight.Link = new LinkTarget();
            siteRight.Link.Address = "r";
            siteRight.Link.DisplayText = "vc";

            model.LegendDetails.LinkedStyles.Add(siteRight);
            // TitleText holds guide names rather than font values. Family and Size both take il,
            // Color takes ir and Style takes ib, giving about 129, 129, 1871 and 1171 with the
            // example numbers.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "il";
            model.TitleText.Size = "il";
            model.TitleText.Color = "ir";
            model.TitleText.Style = "ib";
            // Entries holds the two paths, with fillPath first and strokePath second.
            model.Entries = new List<SeriesEntry>();

            SeriesEntry fillPath = new SeriesEntry();
            // fillPath sets IsVisible and IsLocked to false and leaves Kind unset. strokePath sets
            // Kind and leaves these two flags at their defaults.
            fillPath.IsVisible = false;
            fillPath.IsLocked = false;
            fillPath.Items = new List<CloneableBase>();

            DataSeries2 fillMove = new DataSeries2();
            // Each point is a LinkTarget read as (Address, DisplayText). This move starts at (x2,
            // b), about (200, 1200) in the example.
            fillMove.Range = PathSegmentType.PathMove;
            LinkTarget fillMovePoint = new LinkTarget();
            fillMovePoint.Address = "x2";
            fillMovePoint.DisplayText = "b";

            fillMove.Values.Add(fillMovePoint);
            fillPath.Items.Add(fillMove);

            CellTextStyle fillArc1 = new CellTextStyle();
            // Every arc in both paths passes x1 for FontName and FontSize, so x1 is the only guide
            // that sizes the arcs. FontColor and FontStyle vary per arc and take either guide
            // tokens or the literals 0 and -5400000.
            fillArc1.FontName = "x1";
            fillArc1.FontSize = "x1";
            fillArc1.FontColor = "cd4";
            fillArc1.FontStyle = "cd4";

            fillPath.Items.Add(fillArc1);

            DataSeries2 fillLine1 = new DataSeries2();
            fillLine1.Range = PathSegmentType.PathLine;
            LinkTarget fillLine1Point = new LinkTarget();
            fillLine1Point.Address = "x1";
            // Line to (x1, y3), about (100, 700) in the example.
            fillLine1Point.DisplayText = "y3";

            fillLine1.Values.Add(fillLine1Point);
            fillPath.Items.Add(fillLine1);

            // Two arcs run back to back here with no line between them. Each arc continues from
            // wherever the previous item left the pen, so swapping them changes the outline.
            CellTextStyle fillArc2 = new CellTextStyle();
            fillArc2.FontName = "x1";
            fillArc2.FontSize = "x1";
            fillArc2.FontColor = "0";
            fillArc2.FontStyle = "-5400000";

            fillPath.Items.Add(fillArc2);

            CellTextStyle fillArc3 = new CellTextStyle();
            fillArc3.FontName = "x1";
            fillArc3.FontSize = "x1";
            fillArc3.FontColor = "cd4";
            fillArc3.FontStyle = "-5400000";

            fillPath.Items.Add(fillArc3);

            DataSeries2 fillLine2 = new DataSeries2();
            fillLine2.Range = PathSegmentType.PathLine;
            LinkTarget fillLine2Point = new LinkTarget();
            fillLine2Point.Address = "x1";
            // Both coordinates are x1, about (100, 100), so the same distance is used on both
            // axes.
            fillLine2Point.DisplayText = "x1";

            fillLine2.Values.Add(fillLine2Point);
            fillPath.Items.Add(fillLine2);

            CellTextStyle fillArc4 = new CellTextStyle();
            fillArc4.FontName = "x1";
            fillArc4.FontSize = "x1";
            fillArc4.FontColor = "cd2";
            fillArc4.FontStyle = "cd4";

            fillPath.Items.Add(fillArc4);

            DataSeries2 fillLine3 = new DataSeries2();
            fillLine3.Range = PathSegmentType.PathLine;
            LinkTarget fillLine3Point = new LinkTarget();
            // Line to (x3, t), about (1800, 0) with t at 0.
            fillLine3Point.Address = "x3";
            fillLine3Point.DisplayText = "t";

            fillLine3.Values.Add(fillLine3Point);
            fillPath.Items.Add(fillLine3);

            CellTextStyle fillArc5 = new CellTextStyle();
            fillArc5.FontName = "x1";
            fillArc5.FontSize = "x1";
            fillArc5.FontColor = "3cd4";
            fillArc5.FontStyle = "cd4";

            fillPath.Items.Add(fillArc5);

            DataSeries2 fillLine4 = new DataSeries2();
            fillLine4.Range = PathSegmentType.PathLine;
            LinkTarget fillLine4Point = new LinkTarget();
            // This point and fillLine5 below sit at about (1900, 500) and (1900, 1100), both on
            // the x4 column.
            fillLine4Point.Address = "x4";
            fillLine4Point.DisplayText = "y2";

            fillLine4.Values.Add(fillLine4Point);
            fillPath.Items.Add(fillLine4);

            CellTextStyle fillArc6 = new CellTextStyle();
            fillArc6.FontName = "x1";
            fillArc6.FontSize = "x1";
            fillArc6.FontColor = "cd2";
            fillArc6.FontStyle = "-5400000";

            fillPath.Items.Add(fillArc6);

            CellTextStyle fillArc7 = new CellTextStyle();
            fillArc7.FontName = "x1";
            fillArc7.FontSize = "x1";
            fillArc7.FontColor = "3cd4";
            fillArc7.FontStyle = "-5400000";

            fillPath.Items.Add(fillArc7);

            DataSeries2 fillLine5 = new DataSeries2();
            fillLine5.Range = PathSegmentType.PathLine;
            LinkTarget fillLine5Point = new LinkTarget();
            fillLine5Point.Address = "x4";
            fillLine5Point.DisplayText = "y4";

            fillLine5.Values.Add(fillLine5Point);
            fillPath.Items.Add(fillLine5);

            CellTextStyle fillArc8 = new CellTextStyle();
            fillArc8.FontName = "x1";
            fillArc8.FontSize = "x1";
            fillArc8.FontColor = "0";
            fillArc8.FontStyle = "cd4";

            fillPath.Items.Add(fillArc8);

            // The last item in fillPath, placed after the eighth arc. It carries no points.
            OptionalExtension close = new OptionalExtension();

            fillPath.Items.Add(close);

            model.Entries.Add(fillPath);

            SeriesEntry strokePath = new SeriesEntry();
            // Enum.Parse matches "none" by exact case and throws ArgumentException if
            // ColorModification has no such member, so renaming that member fails at run time, not
            // at compile time.
            strokePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            strokePath.Items = new List<CloneableBase>();

            // Follows the same segments as fillPath. It has no close segment and is drawn as one
            // open stroke, so the curl edges stay visible over the fill.
            DataSeries2 strokeMove1 = new DataSeries2();
            strokeMove1.Range = PathSegmentType.PathMove;
            LinkTarget strokeMove1Point = new LinkTarget();
            strokeMove1Point.Address = "x2";
            strokeMove1Point.DisplayText = "b";

            strokeMove1.Values.Add(strokeMove1Point);
            strokePath.Items.Add(strokeMove1);

            // The arc tokens here and below repeat fillPath's arcs item for item, so an edit to
            // one path's arcs needs the same edit in the other to keep the two outlines aligned.
            CellTextStyle strokeArc1 = new CellTextStyle();
            strokeArc1.FontName = "x1";
            strokeArc1.FontSize = "x1";
            strokeArc1.FontColor = "cd4";
            strokeArc1.FontStyle = "cd4";

            strokePath.Items.Add(strokeArc1);

            DataSeries2 strokeLine1 = new DataSeries2();
            strokeLine1.Range = PathSegmentType.PathLine;
            LinkTarget strokeLine1Point = new LinkTarget();
            strokeLine1Point.Address = "x1";
            strokeLine1Point.DisplayText = "y3";

            strokeLine1.Values.Add(strokeLine1Point);
            strokePath.Items.Add(strokeLine1);

            CellTextStyle strokeArc2 = new CellTextStyle();
            strokeArc2.FontName = "x1";
            strokeArc2.FontSize = "x1";
            strokeArc2.FontColor = "0";
            strokeArc2.FontStyle = "-5400000";

            strokePath.Items.Add(strokeArc2);

            CellTextStyle strokeArc3 = new CellTextStyle();
            strokeArc3.FontName = "x1";
            strokeArc3.FontSize = "x1";
            strokeArc3.FontColor = "cd4";
            strokeArc3.FontStyle = "-5400000";

            strokePath.Items.Add(strokeArc3);

            DataSeries2 strokeLine2 = new DataSeries2();
            strokeLine2.Range = PathSegmentType.PathLine;
            LinkTarget strokeLine2Point = new LinkTarget();
            strokeLine2Point.Address = "x1";
            strokeLine2Point.DisplayText = "x1";

            strokeLine2.Values.Add(strokeLine2Point);
            strokePath.Items.Add(strokeLine2);

            CellTextStyle strokeArc4 = new CellTextStyle();
            strokeArc4.FontName = "x1";
            strokeArc4.FontSize = "x1";
            strokeArc4.FontColor = "cd2";
            strokeArc4.FontStyle = "cd4";

            strokePath.Items.Add(strokeArc4);

            // Draws a line to (x3, t). This matches the point fillPath reaches by a line at this
            // step, so the top edge is stroked.
            DataSeries2 strokeMove2 = new DataSeries2();
            strokeMove2.Range = PathSegmentType.PathLine;
            LinkTarget strokeMove2Point = new LinkTarget();
            strokeMove2Point.Address = "x3";
            strokeMove2Point.DisplayText = "t";

            strokeMove2.Values.Add(strokeMove2Point);
            strokePath.Items.Add(strokeMove2);

            CellTextStyle strokeArc5 = new CellTextStyle();
            strokeArc5.FontName = "x1";
            strokeArc5.FontSize = "x1";
            strokeArc5.FontColor = "3cd4";
            strokeArc5.FontStyle = "cd4";

            strokePath.Items.Add(strokeArc5);

            DataSeries2 strokeLine3 = new DataSeries2();
            strokeLine3.Range = PathSegmentType.PathLine;
            LinkTarget strokeLine3Point = new LinkTarget();
            strokeLine3Point.Address = "x4";
            // Same point as fillLine4, about (1900, 500), followed by the same back-to-back arc
            // pair as in fillPath.
            strokeLine3Point.DisplayText = "y2";

            strokeLine3.Values.Add(strokeLine3Point);
            strokePath.Items.Add(strokeLine3);

            CellTextStyle strokeArc6 = new CellTextStyle();
            strokeArc6.FontName = "x1";
            strokeArc6.FontSize = "x1";
            strokeArc6.FontColor = "cd2";
            strokeArc6.FontStyle = "-5400000";

            strokePath.Items.Add(strokeArc6);

            CellTextStyle strokeArc7 = new CellTextStyle();
            strokeArc7.FontName = "x1";
            strokeArc7.FontSize = "x1";
            strokeArc7.FontColor = "3cd4";
            strokeArc7.FontStyle = "-5400000";

            strokePath.Items.Add(strokeArc7);

            DataSeries2 strokeLine4 = new DataSeries2();
            strokeLine4.Range = PathSegmentType.PathLine;
            LinkTarget strokeLine4Point = new LinkTarget();
            strokeLine4Point.Address = "x4";
            strokeLine4Point.DisplayText = "y4";

            strokeLine4.Values.Add(strokeLine4Point);
            strokePath.Items.Add(strokeLine4);

            CellTextStyle strokeArc8 = new CellTextStyle();
            strokeArc8.FontName = "x1";
            strokeArc8.FontSize = "x1";
            strokeArc8.FontColor = "0";
            strokeArc8.FontStyle = "cd4";

            // strokePath ends here after its eighth arc, one item shorter than fillPath.
            strokePath.Items.Add(strokeArc8);

            // Added after fillPath, so it is second in Entries.
            model.Entries.Add(strokePath);
			return model;
		}
	}

}
