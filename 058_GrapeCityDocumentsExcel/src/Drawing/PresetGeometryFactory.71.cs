/*
 * Builds two preset shape geometries as ChartModel objects whose strings use DrawingML guide
 * formula syntax. Adjust defaults go in Items, derived guides in SecondaryItems, adjust handles in
 * PlotDetails, named points in LegendDetails, a text rectangle in TitleText, and one path in
 * Entries. Each guide names only adjust values, shape names such as w, h, hc, vc and b, or guides
 * listed above it, so the list follows dependency order. Both builders take no input and share no
 * state, and each call returns a new model.
 */
using System;
using System.Collections.Generic;
using static System.Math;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel;

#nullable disable
namespace GrapeCity.Documents.Excel.Drawing {
    using SeriesEntry = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry; // the path of a shape geometry, not the root namespace's SeriesEntry
	internal partial class PresetGeometryFactory
    {
		#region 其他方法
		

		/// <summary>
		/// Builds a geometry whose path is two arc subpaths around hc and a horizontal band from x1
		/// to x3, with its three adjust values clamped against each other.
		/// </summary>
		private ChartModel BuildPrimaryShape()
		{
			ChartModel model = new ChartModel();
			// Default adjust values; each is read only through a pin guide below, so an
			// out-of-range adjustment is clamped rather than used raw.
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			NameValuePair pair = new NameValuePair();
			pair.Name = "adj1";
			pair.Value = "val 23520";
			model.Items.Items.Add(pair);
			NameValuePair pair2 = new NameValuePair();
			pair2.Name = "adj2";
			pair2.Value = "val 5880";
			model.Items.Items.Add(pair2);
			NameValuePair pair3 = new NameValuePair();
			pair3.Name = "adj3";
			pair3.Value = "val 11760";
			model.Items.Items.Add(pair3);
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair pair4 = new NameValuePair();
			pair4.Name = "a1";
			pair4.Value = "pin 1000 adj1 36745";
			model.SecondaryItems.Items.Add(pair4);
			NameValuePair pair5 = new NameValuePair();
			pair5.Name = "ma1";
			pair5.Value = "+- 0 0 a1";
			model.SecondaryItems.Items.Add(pair5);
			// ma1 is -a1, so ma3h = (73490 - a1)/4; with a1 = 23520 that is 49970/4 = 12492.5.
			NameValuePair pair6 = new NameValuePair();
			pair6.Name = "ma3h";
			pair6.Value = "+/ 73490 ma1 4";
			model.SecondaryItems.Items.Add(pair6);
			// This bound makes rad = h*a3/100000 at most 36745*w/100000, which equals dx1, so x2 =
			// hc - rad never lies left of x1.
			NameValuePair pair7 = new NameValuePair();
			pair7.Name = "ma3w";
			pair7.Value = "*/ 36745 w h";
			model.SecondaryItems.Items.Add(pair7);
			NameValuePair pair8 = new NameValuePair();
			pair8.Name = "maxAdj3";
			pair8.Value = "min ma3h ma3w";
			model.SecondaryItems.Items.Add(pair8);
			// With the defaults on a square shape, maxAdj3 = min(12492.5, 36745) = 12492.5, so
			// adj3 = 11760 passes unchanged.
			NameValuePair pair9 = new NameValuePair();
			pair9.Name = "a3";
			pair9.Value = "pin 1000 adj3 maxAdj3";
			model.SecondaryItems.Items.Add(pair9);
			NameValuePair pair10 = new NameValuePair();
			pair10.Name = "m4a3";
			pair10.Value = "*/ -4 a3 1";
			model.SecondaryItems.Items.Add(pair10);
			// maxAdj2 = 73490 - 4*a3 - a1. Because a3 is capped at (73490 - a1)/4, this is never
			// negative, so a2 has a non-empty range. With defaults it is 73490 - 47040 - 23520 =
			// 2930.
			NameValuePair pair11 = new NameValuePair();
			pair11.Name = "maxAdj2";
			pair11.Value = "+- 73490 m4a3 a1";
			model.SecondaryItems.Items.Add(pair11);
			// The default adj2 of 5880 exceeds 2930, so a2 comes out as 2930, not the listed
			// default.
			NameValuePair pair12 = new NameValuePair();
			pair12.Name = "a2";
			pair12.Value = "pin 0 adj2 maxAdj2";
			model.SecondaryItems.Items.Add(pair12);
			// dy1 is half of h*a1/100000, so the band y3..y4 has total height h*a1/100000, centred
			// on vc.
			NameValuePair pair13 = new NameValuePair();
			pair13.Name = "dy1";
			pair13.Value = "*/ h a1 200000";
			model.SecondaryItems.Items.Add(pair13);
			NameValuePair pair14 = new NameValuePair();
			pair14.Name = "yg";
			pair14.Value = "*/ h a2 100000";
			model.SecondaryItems.Items.Add(pair14);
			NameValuePair pair15 = new NameValuePair();
			pair15.Name = "rad";
			pair15.Value = "*/ h a3 100000";
			model.SecondaryItems.Items.Add(pair15);
			// dx1 uses a fixed 73490 rather than an adjust value, so the band always spans that
			// share of w, centred on hc.
			NameValuePair pair16 = new NameValuePair();
			pair16.Name = "dx1";
			pair16.Value = "*/ w 73490 200000";
			model.SecondaryItems.Items.Add(pair16);
			NameValuePair pair17 = new NameValuePair();
			pair17.Name = "y3";
			pair17.Value = "+- vc 0 dy1";
			model.SecondaryItems.Items.Add(pair17);
			NameValuePair pair18 = new NameValuePair();
			pair18.Name = "y4";
			pair18.Value = "+- vc dy1 0";
			model.SecondaryItems.Items.Add(pair18);
			NameValuePair pair19 = new NameValuePair();
			pair19.Name = "a";
			pair19.Value = "+- yg rad 0";
			model.SecondaryItems.Items.Add(pair19);
			// The guides stack upward from the band. For a shape 100000 high with vc at 50000 and
			// defaults: y3 = 38240, a = 2930 + 11760 = 14690, y2 = 23550, and y1 = 11790.
			NameValuePair pair20 = new NameValuePair();
			pair20.Name = "y2";
			pair20.Value = "+- y3 0 a";
			model.SecondaryItems.Items.Add(pair20);
			NameValuePair pair21 = new NameValuePair();
			pair21.Name = "y1";
			pair21.Value = "+- y2 0 rad";
			model.SecondaryItems.Items.Add(pair21);
			// y5 mirrors y1 about vc when vc is h/2: with the numbers above it is 100000 - 11790 =
			// 88210, which is 38210 on each side of 50000.
			NameValuePair pair22 = new NameValuePair();
			pair22.Name = "y5";
			pair22.Value = "+- b 0 y1";
			model.SecondaryItems.Items.Add(pair22);
			NameValuePair pair23 = new NameValuePair();
			pair23.Name = "x1";
			pair23.Value = "+- hc 0 dx1";
			model.SecondaryItems.Items.Add(pair23);
			NameValuePair pair24 = new NameValuePair();
			pair24.Name = "x3";
			pair24.Value = "+- hc dx1 0";
			model.SecondaryItems.Items.Add(pair24);
			NameValuePair pair25 = new NameValuePair();
			pair25.Name = "x2";
			pair25.Value = "+- hc 0 rad";
			model.SecondaryItems.Items.Add(pair25);
			// Each TextStyle pairs an adjust name with a minimum and a maximum that match that
			// adjust's pin guide, plus a position in Link. The first entry has bounds 1000..36745
			// at (l, y3).
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			TextStyle style = new TextStyle();
			style.FontStyle = "adj1";
			style.Alignment = "1000";
			style.Spacing = "36745";
			style.Link = new LinkTarget();
			style.Link.Address = "l";
			style.Link.DisplayText = "y3";
			model.PlotDetails.TextStyles.Add(style);
			TextStyle style2 = new TextStyle();
			style2.FontStyle = "adj2";
			style2.Alignment = "0";
			style2.Spacing = "maxAdj2";
			style2.Link = new LinkTarget();
			style2.Link.Address = "r";
			style2.Link.DisplayText = "y2";
			model.PlotDetails.TextStyles.Add(style2);
			// Unlike the two entries above, this one fills FontFamily, FontSize and FontColor
			// instead of FontStyle, Alignment and Spacing. It still carries adj3 with the pin
			// bounds 1000 and maxAdj3, at (x2, t).
			TextStyle style3 = new TextStyle();
			style3.FontFamily = "adj3";
			style3.FontSize = "1000";
			style3.FontColor = "maxAdj3";
			style3.Link = new LinkTarget();
			style3.Link.Address = "x2";
			style3.Link.DisplayText = "t";
			model.PlotDetails.TextStyles.Add(style3);
			// Named points at the band's right end (x3, vc), the lower point (hc, y5), the band's
			// left end (x1, vc) and the upper point (hc, y1). Each is keyed by 0, cd4, cd2 or
			// 3cd4.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle linked = new LinkedStyle();
			linked.Name = "0";
			linked.Link = new LinkTarget();
			linked.Link.Address = "x3";
			linked.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(linked);
			LinkedStyle linked2 = new LinkedStyle();
			linked2.Name = "cd4";
			linked2.Link = new LinkTarget();
			linked2.Link.Address = "hc";
			linked2.Link.DisplayText = "y5";
			model.LegendDetails.LinkedStyles.Add(linked2);
			LinkedStyle linked3 = new LinkedStyle();
			linked3.Name = "cd2";
			linked3.Link = new LinkTarget();
			linked3.Link.Address = "x1";
			linked3.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(linked3);
			LinkedStyle linked4 = new LinkedStyle();
			linked4.Name = "3cd4";
			linked4.Link = new LinkTarget();
			linked4.Link.Address = "hc";
			linked4.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(linked4);
			// The rectangle x1, y3, x3, y4 is the same band that the last subpath traces.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "x1";
			model.TitleText.Size = "y3";
			model.TitleText.Color = "x3";
			model.TitleText.Style = "y4";
			// The path is one SeriesEntry whose Items are appended in sequence, mixing DataSeries2
			// points, CellTextStyle entries and OptionalExtension markers. Each PathLine continues
			// from the point set just before it.
			model.Entries = new List<SeriesEntry>();
			SeriesEntry entry = new SeriesEntry();
			entry.Items = new List<CloneableBase>();
			DataSeries2 series = new DataSeries2();
			series.Range = PathSegmentType.PathMove;
			LinkTarget target = new LinkTarget();
			target.Address = "hc";
			target.DisplayText = "y1";
			series.Values.Add(target);
			entry.Items.Add(series);
			// Follows the move to (hc, y1). It holds rad twice, 3cd4, and 21600000, which is a
			// full turn in DrawingML's 60000ths of a degree.
			CellTextStyle cellStyle = new CellTextStyle();
			cellStyle.FontSize = "rad";
			cellStyle.FontName = "rad";
			cellStyle.FontColor = "3cd4";
			cellStyle.FontStyle = "21600000";
			entry.Items.Add(cellStyle);
			// OptionalExtension separates this arc subpath from the next move to (hc, y5).
			OptionalExtension extension = new OptionalExtension();
			entry.Items.Add(extension);
			DataSeries2 series2 = new DataSeries2();
			series2.Range = PathSegmentType.PathMove;
			LinkTarget target2 = new LinkTarget();
			target2.Address = "hc";
			target2.DisplayText = "y5";
			series2.Values.Add(target2);
			entry.Items.Add(series2);
			CellTextStyle cellStyle2 = new CellTextStyle();
			cellStyle2.FontSize = "rad";
			cellStyle2.FontName = "rad";
			// Same as the first arc except for cd4, and it starts from the lower point y5 instead
			// of y1.
			cellStyle2.FontColor = "cd4";
			cellStyle2.FontStyle = "21600000";
			entry.Items.Add(cellStyle2);
			OptionalExtension extension2 = new OptionalExtension();
			entry.Items.Add(extension2);
			// A move to (x1, y3) followed by three lines through (x3, y3), (x3, y4) and (x1, y4)
			// traces the band, and the trailing OptionalExtension ends it.
			DataSeries2 series3 = new DataSeries2();
			series3.Range = PathSegmentType.PathMove;
			LinkTarget target3 = new LinkTarget();
			target3.Address = "x1";
			target3.DisplayText = "y3";
			series3.Values.Add(target3);
			entry.Items.Add(series3);
			DataSeries2 series4 = new DataSeries2();
			series4.Range = PathSegmentType.PathLine;
			LinkTarget target4 = new LinkTarget();
			target4.Address = "x3";
			target4.DisplayText = "y3";
			series4.Values.Add(target4);
			entry.Items.Add(series4);
			DataSeries2 series5 = new DataSeries2();
			series5.Range = PathSegmentType.PathLine;
			LinkTarget target5 = new LinkTarget();
			target5.Address = "x3";
			target5.DisplayText = "y4";
			series5.Values.Add(target5);
			entry.Items.Add(series5);
			DataSeries2 series6 = new DataSeries2();
			series6.Range = PathSegmentType.PathLine;
			LinkTarget target6 = new LinkTarget();
			target6.Address = "x1";
			target6.DisplayText = "y4";
			series6.Values.Add(target6);
			entry.Items.Add(series6);
			OptionalExtension extension3 = new OptionalExtension();
			entry.Items.Add(extension3);
			model.Entries.Add(entry);
			return model;
		}

		/// <summary>
		/// Builds a geometry of two equal bars stacked about vc, both spanning x1..x2, with a gap
		/// set by adj2 and bar height set by adj1.
		/// </summary>
		private ChartModel BuildAlternateShape()
		{
			ChartModel model = new ChartModel();
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			NameValuePair pair = new NameValuePair();
			pair.Name = "adj1";
			pair.Value = "val 23520";
			model.Items.Items.Add(pair);
			NameValuePair pair2 = new NameValuePair();
			pair2.Name = "adj2";
			pair2.Value = "val 11760";
			model.Items.Items.Add(pair2);
			// a1 is clamped to 0..36745, and 2a1 doubles it for the gap limit below; with default
			// adj1 of 23520, 2a1 = 47040.
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair pair3 = new NameValuePair();
			pair3.Name = "a1";
			pair3.Value = "pin 0 adj1 36745";
			model.SecondaryItems.Items.Add(pair3);
			NameValuePair pair4 = new NameValuePair();
			pair4.Name = "2a1";
			pair4.Value = "*/ a1 2 1";
			model.SecondaryItems.Items.Add(pair4);
			// mAdj2 = 100000 - 2*a1 caps the gap so that y1 = h*(100000 - a2 - 2*a1)/200000 stays
			// at or above the top and y4 stays at or below h. With defaults, mAdj2 = 52960, so
			// adj2 = 11760 passes.
			NameValuePair pair5 = new NameValuePair();
			pair5.Name = "mAdj2";
			pair5.Value = "+- 100000 0 2a1";
			model.SecondaryItems.Items.Add(pair5);
			NameValuePair pair6 = new NameValuePair();
			pair6.Name = "a2";
			pair6.Value = "pin 0 adj2 mAdj2";
			model.SecondaryItems.Items.Add(pair6);
			// dy1 is one bar's full height, h*a1/100000, while dy2 is half the gap, h*a2/200000.
			NameValuePair pair7 = new NameValuePair();
			pair7.Name = "dy1";
			pair7.Value = "*/ h a1 100000";
			model.SecondaryItems.Items.Add(pair7);
			NameValuePair pair8 = new NameValuePair();
			pair8.Name = "dy2";
            pair8.Value = "*/ h a2 200000";
			model.SecondaryItems.Items.Add(pair8);
			NameValuePair pair9 = new NameValuePair();
			pair9.Name = "dx1";
			pair9.Value = "*/ w 73490 200000";
			model.SecondaryItems.Items.Add(pair9);
			NameValuePair pair10 = new NameValuePair();
			pair10.Name = "y2";
			pair10.Value = "+- vc 0 dy2";
			model.SecondaryItems.Items.Add(pair10);
			NameValuePair pair11 = new NameValuePair();
			pair11.Name = "y3";
			pair11.Value = "+- vc dy2 0";
			model.SecondaryItems.Items.Add(pair11);
			// For a shape 100000 high with defaults: dy1 = 23520 and dy2 = 5880, so y2 = 44120, y3
			// = 55880, y1 = 20600, and y4 = 79400.
			NameValuePair pair12 = new NameValuePair();
			pair12.Name = "y1";
			pair12.Value = "+- y2 0 dy1";
			model.SecondaryItems.Items.Add(pair12);
			NameValuePair pair13 = new NameValuePair();
			pair13.Name = "y4";
			pair13.Value = "+- y3 dy1 0";
			model.SecondaryItems.Items.Add(pair13);
			NameValuePair pair14 = new NameValuePair();
			pair14.Name = "x1";
			pair14.Value = "+- hc 0 dx1";
			model.SecondaryItems.Items.Add(pair14);
			NameValuePair pair15 = new NameValuePair();
			pair15.Name = "x2";
			pair15.Value = "+- hc dx1 0";
			model.SecondaryItems.Items.Add(pair15);
			// yC1 and yC2 are the vertical midpoints of the two bars; with the numbers above they
			// are 32360 and 67640.
			NameValuePair pair16 = new NameValuePair();
			pair16.Name = "yC1";
			pair16.Value = "+/ y1 y2 2";
			model.SecondaryItems.Items.Add(pair16);
			NameValuePair pair17 = new NameValuePair();
			pair17.Name = "yC2";
			pair17.Value = "+/ y3 y4 2";
			model.SecondaryItems.Items.Add(pair17);
			// Handle entries whose bounds repeat the pins: adj1 at 0..36745 placed at (l, y1), and
			// adj2 at 0..mAdj2 placed at (r, y2).
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			TextStyle style = new TextStyle();
			style.FontStyle = "adj1";
			style.Alignment = "0";
			style.Spacing = "36745";
			style.Link = new LinkTarget();
			style.Link.Address = "l";
			style.Link.DisplayText = "y1";
			model.PlotDetails.TextStyles.Add(style);
			TextStyle style2 = new TextStyle();
			style2.FontStyle = "adj2";
			style2.Alignment = "0";
			style2.Spacing = "mAdj2";
			style2.Link = new LinkTarget();
			style2.Link.Address = "r";
			style2.Link.DisplayText = "y2";
			model.PlotDetails.TextStyles.Add(style2);
			// Six named points: the right ends (x2, yC1) and (x2, yC2) under 0, the bottom (hc,
			// y4) under cd4, the left ends (x1, yC1) and (x1, yC2) under cd2, and the top (hc, y1)
			// under 3cd4. Names repeat, so a lookup keyed only by Name would see duplicates.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle linked = new LinkedStyle();
			linked.Name = "0";
			linked.Link = new LinkTarget();
			linked.Link.Address = "x2";
			linked.Link.DisplayText = "yC1";
			model.LegendDetails.LinkedStyles.Add(linked);
			LinkedStyle linked2 = new LinkedStyle();
			linked2.Name = "0";
			linked2.Link = new LinkTarget();
			linked2.Link.Address = "x2";
			linked2.Link.DisplayText = "yC2";
			model.LegendDetails.LinkedStyles.Add(linked2);
			LinkedStyle linked3 = new LinkedStyle();
			linked3.Name = "cd4";
			linked3.Link = new LinkTarget();
			linked3.Link.Address = "hc";
			linked3.Link.DisplayText = "y4";
			model.LegendDetails.LinkedStyles.Add(linked3);
			LinkedStyle linked4 = new LinkedStyle();
			linked4.Name = "cd2";
			linked4.Link = new LinkTarget();
			linked4.Link.Address = "x1";
			linked4.Link.DisplayText = "yC1";
			model.LegendDetails.LinkedStyles.Add(linked4);
			LinkedStyle linked5 = new LinkedStyle();
			linked5.Name = "cd2";
			linked5.Link = new LinkTarget();
			linked5.Link.Address = "x1";
			linked5.Link.DisplayText = "yC2";
			model.LegendDetails.LinkedStyles.Add(linked5);
			LinkedStyle linked6 = new LinkedStyle();
			linked6.Name = "3cd4";
			linked6.Link = new LinkTarget();
			linked6.Link.Address = "hc";
			linked6.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(linked6);
			// The text rectangle spans from the top bar's top (x1, y1) to the bottom bar's bottom
			// (x2, y4), covering both bars and the gap.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "x1";
			model.TitleText.Size = "y1";
			model.TitleText.Color = "x2";
			model.TitleText.Style = "y4";
			// One SeriesEntry with two rectangle subpaths, each a PathMove then three PathLine
			// points, each closed off by an OptionalExtension.
			model.Entries = new List<SeriesEntry>();
			SeriesEntry entry = new SeriesEntry();
			entry.Items = new List<CloneableBase>();
			DataSeries2 series = new DataSeries2();
			series.Range = PathSegmentType.PathMove;
			LinkTarget target = new LinkTarget();
			target.Address = "x1";
			target.DisplayText = "y1";
			series.Values.Add(target);
			entry.Items.Add(series);
			DataSeries2 series2 = new DataSeries2();
			series2.Range = PathSegmentType.PathLine;
			LinkTarget target2 = new LinkTarget();
			target2.Address = "x2";
			target2.DisplayText = "y1";
			series2.Values.Add(target2);
			entry.Items.Add(series2);
			DataSeries2 series3 = new DataSeries2();
			series3.Range = PathSegmentType.PathLine;
			LinkTarget target3 = new LinkTarget();
			target3.Address = "x2";
			target3.DisplayText = "y2";
			series3.Values.Add(target3);
			entry.Items.Add(series3);
			DataSeries2 series4 = new DataSeries2();
			series4.Range = PathSegmentType.PathLine;
			LinkTarget target4 = new LinkTarget();
			target4.Address = "x1";
			target4.DisplayText = "y2";
			series4.Values.Add(target4);
			entry.Items.Add(series4);
			OptionalExtension extension = new OptionalExtension();
			entry.Items.Add(extension);
			// The second rectangle repeats the first with y3 and y4 in place of y1 and y2.
			DataSeries2 series5 = new DataSeries2();
			series5.Range = PathSegmentType.PathMove;
			LinkTarget target5 = new LinkTarget();
			target5.Address = "x1";
			target5.DisplayText = "y3";
			series5.Values.Add(target5);
			entry.Items.Add(series5);
			DataSeries2 series6 = new DataSeries2();
			series6.Range = PathSegmentType.PathLine;
			LinkTarget target6 = new LinkTarget();
			target6.Address = "x2";
			target6.DisplayText = "y3";
			series6.Values.Add(target6);
			entry.Items.Add(series6);
			DataSeries2 series7 = new DataSeries2();
			series7.Range = PathSegmentType.PathLine;
			LinkTarget target7 = new LinkTarget();
			target7.Address = "x2";
			target7.DisplayText = "y4";
			series7.Values.Add(target7);
			entry.Items.Add(series7);
			DataSeries2 series8 = new DataSeries2();
			series8.Range = PathSegmentType.PathLine;
			LinkTarget target8 = new LinkTarget();
			target8.Address = "x1";
			target8.DisplayText = "y4";
			series8.Values.Add(target8);
			entry.Items.Add(series8);
			OptionalExtension extension2 = new OptionalExtension();
			entry.Items.Add(extension2);
			model.Entries.Add(entry);
			return model;
		}
		#endregion

	}
}
