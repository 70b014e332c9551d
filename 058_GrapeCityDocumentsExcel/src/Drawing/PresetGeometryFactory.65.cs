/*
 * Builds, on every call, a new ChartModel holding a preset-shape definition written in DrawingML
 * geometry syntax. Four adjust values get defaults, a list of guide formulas derives coordinates
 * from them, four entries place drag handles, four more place connection sites, a text rectangle
 * is set, and one path of points is traced. Each guide formula uses only built-in names such as w,
 * h, ss, hc, vc, l, r, t and b, or guides listed above it. Nothing is shared between calls, and
 * the result stays correct only while that order is kept.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {

		/// <summary>
		/// Takes no input and uses no instance state, so each call returns an independent model
		/// that the caller may change freely.
		/// </summary>
		private ChartModel CreateShapeGeometry()
		{
			ChartModel model = new ChartModel();
			// Adjust defaults are stored as "val n" strings in thousandths of a percent, so 25000
			// means 25%.
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			NameValuePair pair = new NameValuePair();
			pair.Name = "adj1";
			pair.Value = "val 25000";
			model.Items.Items.Add(pair);
			NameValuePair pair1 = new NameValuePair();
			pair1.Name = "adj2";
			pair1.Value = "val 25000";
			model.Items.Items.Add(pair1);
			NameValuePair pair2 = new NameValuePair();
			pair2.Name = "adj3";
			pair2.Value = "val 25000";
			model.Items.Items.Add(pair2);
			// The fourth default is 48123, which is below the 75000 cap maxAdj4 reaches when a3 is
			// 25000, so the pin further down leaves it unchanged.
			NameValuePair pair3 = new NameValuePair();
			pair3.Name = "adj4";
			pair3.Value = "val 48123";
			model.Items.Items.Add(pair3);
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair pair4 = new NameValuePair();
			pair4.Name = "maxAdj2";
			// maxAdj2 = 50000*h/ss, which gives 50000 here, because h is the short side.
			pair4.Value = "*/ 50000 h ss";
			model.SecondaryItems.Items.Add(pair4);
			NameValuePair pair5 = new NameValuePair();
			pair5.Name = "a2";
			// a2 = 25000, the default clamped into 0..50000.
			pair5.Value = "pin 0 adj2 maxAdj2";
			model.SecondaryItems.Items.Add(pair5);
			NameValuePair pair6 = new NameValuePair();
			pair6.Name = "maxAdj1";
			// maxAdj1 is twice a2, giving 50000, so a1 can never be more than double a2.
			pair6.Value = "*/ a2 2 1";
			model.SecondaryItems.Items.Add(pair6);
			NameValuePair pair7 = new NameValuePair();
			pair7.Name = "a1";
			pair7.Value = "pin 0 adj1 maxAdj1";
			model.SecondaryItems.Items.Add(pair7);
			NameValuePair pair8 = new NameValuePair();
			pair8.Name = "maxAdj3";
			// maxAdj3 = 50000*w/ss, which gives 100000 here, so a3 is the default 25000.
			pair8.Value = "*/ 50000 w ss";
			model.SecondaryItems.Items.Add(pair8);
			NameValuePair pair9 = new NameValuePair();
			pair9.Name = "a3";
			pair9.Value = "pin 0 adj3 maxAdj3";
			model.SecondaryItems.Items.Add(pair9);
			NameValuePair pair10 = new NameValuePair();
			pair10.Name = "q2";
			// q2 = a3*ss/wd2 = 25000*100/100 = 25000. maxAdj4 = 100000-25000 = 75000, so a larger
			// a3 leaves less room for a4.
			pair10.Value = "*/ a3 ss wd2";
			model.SecondaryItems.Items.Add(pair10);
			NameValuePair pair11 = new NameValuePair();
			pair11.Name = "maxAdj4";
			pair11.Value = "+- 100000 0 q2";
			model.SecondaryItems.Items.Add(pair11);
			NameValuePair pair12 = new NameValuePair();
			pair12.Name = "a4";
			pair12.Value = "pin 0 adj4 maxAdj4";
			model.SecondaryItems.Items.Add(pair12);
			NameValuePair pair13 = new NameValuePair();
			pair13.Name = "dy1";
			// dy1 = 100*25000/100000 = 25 and dy2 = 100*25000/200000 = 12.5. y1..y4 sit at vc∓dy,
			// giving 25, 37.5, 62.5 and 75, with y1 the outermost above centre and y4 the
			// outermost below.
			pair13.Value = "*/ ss a2 100000";
			model.SecondaryItems.Items.Add(pair13);
			NameValuePair pair14 = new NameValuePair();
			pair14.Name = "dy2";
			pair14.Value = "*/ ss a1 200000";
			model.SecondaryItems.Items.Add(pair14);
			NameValuePair pair15 = new NameValuePair();
			pair15.Name = "y1";
			pair15.Value = "+- vc 0 dy1";
			model.SecondaryItems.Items.Add(pair15);
			NameValuePair pair16 = new NameValuePair();
			pair16.Name = "y2";
			pair16.Value = "+- vc 0 dy2";
			model.SecondaryItems.Items.Add(pair16);
			NameValuePair pair17 = new NameValuePair();
			pair17.Name = "y3";
			pair17.Value = "+- vc dy2 0";
			model.SecondaryItems.Items.Add(pair17);
			NameValuePair pair18 = new NameValuePair();
			pair18.Name = "y4";
			pair18.Value = "+- vc dy1 0";
			model.SecondaryItems.Items.Add(pair18);
			NameValuePair pair19 = new NameValuePair();
			pair19.Name = "x1";
			// x1 = ss*a3/100000 = 25, and x4 = r-x1 = 175, which mirrors x1 from the right edge.
			pair19.Value = "*/ ss a3 100000";
			model.SecondaryItems.Items.Add(pair19);
			NameValuePair pair20 = new NameValuePair();
			pair20.Name = "x4";
			pair20.Value = "+- r 0 x1";
			model.SecondaryItems.Items.Add(pair20);
			NameValuePair pair21 = new NameValuePair();
			pair21.Name = "dx2";
			// dx2 = w*a4/200000 = 200*48123/200000 = 48.123. x2 = 51.877 and x3 = 148.123 straddle
			// hc at equal distances.
			pair21.Value = "*/ w a4 200000";
			model.SecondaryItems.Items.Add(pair21);
			NameValuePair pair22 = new NameValuePair();
			pair22.Name = "x2";
			pair22.Value = "+- hc 0 dx2";
			model.SecondaryItems.Items.Add(pair22);
			NameValuePair pair23 = new NameValuePair();
			pair23.Name = "x3";
			pair23.Value = "+- hc dx2 0";
			model.SecondaryItems.Items.Add(pair23);
			// Each entry pairs one adjust name with the lower bound "0", its max guide as the
			// upper bound, and a point. The first two use FontStyle, Alignment and Spacing for
			// these, and the last two use FontFamily, FontSize and FontColor.
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			TextStyle textStyle = new TextStyle();
			textStyle.FontStyle = "adj1";
			textStyle.Alignment = "0";
			textStyle.Spacing = "maxAdj1";
			textStyle.Link = new LinkTarget();
			textStyle.Link.Address = "x1";
			textStyle.Link.DisplayText = "y2";
			model.PlotDetails.TextStyles.Add(textStyle);
			TextStyle textStyle1 = new TextStyle();
			textStyle1.FontStyle = "adj2";
			textStyle1.Alignment = "0";
			textStyle1.Spacing = "maxAdj2";
			textStyle1.Link = new LinkTarget();
			textStyle1.Link.Address = "l";
			textStyle1.Link.DisplayText = "y1";
			model.PlotDetails.TextStyles.Add(textStyle1);
			TextStyle textStyle2 = new TextStyle();
			textStyle2.FontFamily = "adj3";
			textStyle2.FontSize = "0";
			textStyle2.FontColor = "maxAdj3";
			textStyle2.Link = new LinkTarget();
			textStyle2.Link.Address = "x1";
			textStyle2.Link.DisplayText = "t";
			model.PlotDetails.TextStyles.Add(textStyle2);
			TextStyle textStyle3 = new TextStyle();
			textStyle3.FontFamily = "adj4";
			textStyle3.FontSize = "0";
			textStyle3.FontColor = "maxAdj4";
			textStyle3.Link = new LinkTarget();
			textStyle3.Link.Address = "x2";
			textStyle3.Link.DisplayText = "b";
			model.PlotDetails.TextStyles.Add(textStyle3);
			// Connection sites are named by angle constants (3cd4, cd2, cd4, 0) and sit at the
			// top, left, bottom and right midpoints.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle linkedStyle = new LinkedStyle();
			linkedStyle.Name = "3cd4";
			linkedStyle.Link = new LinkTarget();
			linkedStyle.Link.Address = "hc";
			linkedStyle.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(linkedStyle);
			LinkedStyle linkedStyle1 = new LinkedStyle();
			linkedStyle1.Name = "cd2";
			linkedStyle1.Link = new LinkTarget();
			linkedStyle1.Link.Address = "l";
			linkedStyle1.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(linkedStyle1);
			LinkedStyle linkedStyle2 = new LinkedStyle();
			linkedStyle2.Name = "cd4";
			linkedStyle2.Link = new LinkTarget();
			linkedStyle2.Link.Address = "hc";
			linkedStyle2.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(linkedStyle2);
			LinkedStyle linkedStyle3 = new LinkedStyle();
			linkedStyle3.Name = "0";
			linkedStyle3.Link = new LinkTarget();
			linkedStyle3.Link.Address = "r";
			linkedStyle3.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(linkedStyle3);
			// The four fields hold x2, t, x3 and b, a rectangle over the full-height middle strip
			// between x2 and x3.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "x2";
			model.TitleText.Size = "t";
			model.TitleText.Color = "x3";
			model.TitleText.Style = "b";
			// One entry holds the whole outline: a move followed by seventeen lines, in drawing
			// order.
			model.Entries = new List<SeriesEntry>();
			SeriesEntry entry = new SeriesEntry();
			entry.Items = new List<CloneableBase>();
			// The move starts the outline at the left tip (l, vc), then lines run to (x1, y1) and
			// back in to (x1, y2).
			DataSeries2 series = new DataSeries2();
			series.Range = PathSegmentType.PathMove;
			LinkTarget target = new LinkTarget();
			target.Address = "l";
			target.DisplayText = "vc";
			series.Values.Add(target);
			entry.Items.Add(series);
			DataSeries2 series1 = new DataSeries2();
			series1.Range = PathSegmentType.PathLine;
			LinkTarget target1 = new LinkTarget();
			target1.Address = "x1";
			target1.DisplayText = "y1";
			series1.Values.Add(target1);
			entry.Items.Add(series1);
			DataSeries2 series2 = new DataSeries2();
			series2.Range = PathSegmentType.PathLine;
			LinkTarget target2 = new LinkTarget();
			target2.Address = "x1";
			target2.DisplayText = "y2";
			series2.Values.Add(target2);
			entry.Items.Add(series2);
			DataSeries2 series3 = new DataSeries2();
			series3.Range = PathSegmentType.PathLine;
			LinkTarget target3 = new LinkTarget();
			target3.Address = "x2";
			target3.DisplayText = "y2";
			series3.Values.Add(target3);
			entry.Items.Add(series3);
			// Lines climb up the left side of the middle strip to the top edge, cross it at t, and
			// come down to y2.
			DataSeries2 series4 = new DataSeries2();
			series4.Range = PathSegmentType.PathLine;
			LinkTarget target4 = new LinkTarget();
			target4.Address = "x2";
			target4.DisplayText = "t";
			series4.Values.Add(target4);
			entry.Items.Add(series4);
			DataSeries2 series5 = new DataSeries2();
			series5.Range = PathSegmentType.PathLine;
			LinkTarget target5 = new LinkTarget();
			target5.Address = "x3";
			target5.DisplayText = "t";
			series5.Values.Add(target5);
			entry.Items.Add(series5);
			DataSeries2 series6 = new DataSeries2();
			series6.Range = PathSegmentType.PathLine;
			LinkTarget target6 = new LinkTarget();
			target6.Address = "x3";
			target6.DisplayText = "y2";
			series6.Values.Add(target6);
			entry.Items.Add(series6);
			DataSeries2 series7 = new DataSeries2();
			series7.Range = PathSegmentType.PathLine;
			LinkTarget target7 = new LinkTarget();
			target7.Address = "x4";
			target7.DisplayText = "y2";
			series7.Values.Add(target7);
			entry.Items.Add(series7);
			// Lines run out to (x4, y1), reach the right tip at (r, vc), and come back to (x4, y4)
			// and (x4, y3).
			DataSeries2 series8 = new DataSeries2();
			series8.Range = PathSegmentType.PathLine;
			LinkTarget target8 = new LinkTarget();
			target8.Address = "x4";
			target8.DisplayText = "y1";
			series8.Values.Add(target8);
			entry.Items.Add(series8);
			DataSeries2 series9 = new DataSeries2();
			series9.Range = PathSegmentType.PathLine;
			LinkTarget target9 = new LinkTarget();
			target9.Address = "r";
			target9.DisplayText = "vc";
			series9.Values.Add(target9);
			entry.Items.Add(series9);
			DataSeries2 series10 = new DataSeries2();
			series10.Range = PathSegmentType.PathLine;
			LinkTarget target10 = new LinkTarget();
			target10.Address = "x4";
			target10.DisplayText = "y4";
			series10.Values.Add(target10);
			entry.Items.Add(series10);
			DataSeries2 series11 = new DataSeries2();
			series11.Range = PathSegmentType.PathLine;
			LinkTarget target11 = new LinkTarget();
			target11.Address = "x4";
			target11.DisplayText = "y3";
			series11.Values.Add(target11);
			entry.Items.Add(series11);
			// Lines go down the right side of the middle strip to b, cross the bottom, go up to
			// y3, and end at (x1, y4), below the starting tip.
			DataSeries2 series12 = new DataSeries2();
			series12.Range = PathSegmentType.PathLine;
			LinkTarget target12 = new LinkTarget();
			target12.Address = "x3";
			target12.DisplayText = "y3";
			series12.Values.Add(target12);
			entry.Items.Add(series12);
			DataSeries2 series13 = new DataSeries2();
			series13.Range = PathSegmentType.PathLine;
			LinkTarget target13 = new LinkTarget();
			target13.Address = "x3";
			target13.DisplayText = "b";
			series13.Values.Add(target13);
			entry.Items.Add(series13);
			DataSeries2 series14 = new DataSeries2();
			series14.Range = PathSegmentType.PathLine;
			LinkTarget target14 = new LinkTarget();
			target14.Address = "x2";
			target14.DisplayText = "b";
			series14.Values.Add(target14);
			entry.Items.Add(series14);
			DataSeries2 series15 = new DataSeries2();
			series15.Range = PathSegmentType.PathLine;
			LinkTarget target15 = new LinkTarget();
			target15.Address = "x2";
			target15.DisplayText = "y3";
			series15.Values.Add(target15);
			entry.Items.Add(series15);
			DataSeries2 series16 = new DataSeries2();
			series16.Range = PathSegmentType.PathLine;
			LinkTarget target16 = new LinkTarget();
			target16.Address = "x1";
			target16.DisplayText = "y3";
			series16.Values.Add(target16);
			entry.Items.Add(series16);
			DataSeries2 series17 = new DataSeries2();
			series17.Range = PathSegmentType.PathLine;
			LinkTarget target17 = new LinkTarget();
			target17.Address = "x1";
			target17.DisplayText = "y4";
			series17.Values.Add(target17);
			entry.Items.Add(series17);
			// An OptionalExtension item goes after the last line point, as the final item of the
			// entry.
			OptionalExtension extension = new OptionalExtension();
			entry.Items.Add(extension);
			model.Entries.Add(entry);
			return model;
		}
	}
}
