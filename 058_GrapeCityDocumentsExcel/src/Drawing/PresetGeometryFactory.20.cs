/*
 * Builds one preset shape definition as data: three adjust values, a chain of formula guides, two
 * adjust handles, three connection sites, a text bounds record and one drawing path. The guides
 * use DrawingML shape-guide formula syntax and also name DrawingML's built-in guides (wd2, hd2,
 * hc, vc, ss, l, t, r, b, cd2, cd4, 3cd4), so every later element refers to values only by guide
 * name. Each guide may only use names added before it, so the append order is part of the
 * definition. Each call fills a fresh ChartModel and returns it; no state is kept between calls.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Every value stored below is a string that holds either a literal number or a guide name.
		/// </summary>
		private ChartModel CreateDefinition() {
			ChartModel definition = new ChartModel();
			definition.Items = new NameValueList();
			definition.Items.Items = new List<NameValuePair>();
			// Adjust defaults, with angles in DrawingML's 60000ths of a degree: adj1 is 10800000
			// (180°) and adj2 is 0. adj3 is 25000, which a3 below reads as a fraction of 100000.
			NameValuePair adj1Guide = new NameValuePair();
			adj1Guide.Name = "adj1";
			adj1Guide.Value = "val 10800000";
			definition.Items.Items.Add(adj1Guide);
			NameValuePair adj2Guide = new NameValuePair();
			adj2Guide.Name = "adj2";
			adj2Guide.Value = "val 0";
			definition.Items.Items.Add(adj2Guide);
			NameValuePair adj3Guide = new NameValuePair();
			adj3Guide.Name = "adj3";
			adj3Guide.Value = "val 25000";
			definition.Items.Items.Add(adj3Guide);
			definition.SecondaryItems = new NameValueList();
			definition.SecondaryItems.Items = new List<NameValuePair>();
			// 'pin a b c' clamps b into [a, c], so stAng and istAng stay below one full turn of
			// 21600000; a supplied adj1 of 25000000 becomes 21599999. istAng is where the outer
			// arc ends and the inner arc begins.
			NameValuePair stAngGuide = new NameValuePair();
			stAngGuide.Name = "stAng";
			stAngGuide.Value = "pin 0 adj1 21599999";
			definition.SecondaryItems.Items.Add(stAngGuide);
			NameValuePair istAngGuide = new NameValuePair();
			istAngGuide.Name = "istAng";
			istAngGuide.Value = "pin 0 adj2 21599999";
			definition.SecondaryItems.Items.Add(istAngGuide);
			// Capping a3 at 50000 keeps dr below half of ss.
			NameValuePair a3Guide = new NameValuePair();
			a3Guide.Name = "a3";
			a3Guide.Value = "pin 0 adj3 50000";
			definition.SecondaryItems.Items.Add(a3Guide);
			// The sweep is istAng minus stAng, moved into a positive range. '?: x y z' yields y
			// when x > 0 and z otherwise. With the defaults, sw11 = 0 - 10800000 = -10800000 is
			// not positive, so swAng = sw12 = 10800000, a half turn. Equal angles give sw11 = 0
			// and so a full turn.
			NameValuePair sw11Guide = new NameValuePair();
			sw11Guide.Name = "sw11";
			sw11Guide.Value = "+- istAng 0 stAng";
			definition.SecondaryItems.Items.Add(sw11Guide);
			NameValuePair sw12Guide = new NameValuePair();
			sw12Guide.Name = "sw12";
			sw12Guide.Value = "+- sw11 21600000 0";
			definition.SecondaryItems.Items.Add(sw12Guide);
			NameValuePair swAngGuide = new NameValuePair();
			swAngGuide.Name = "swAng";
			swAngGuide.Value = "?: sw11 sw11 sw12";
			definition.SecondaryItems.Items.Add(swAngGuide);
			// The negated sweep lets the inner arc run back from istAng to stAng.
			NameValuePair iswAngGuide = new NameValuePair();
			iswAngGuide.Name = "iswAng";
			iswAngGuide.Value = "+- 0 0 swAng";
			definition.SecondaryItems.Items.Add(iswAngGuide);
			// wt and ht scale the sin and cos of an angle by the half width and half height. 'cat2
			// x y z' is x·cos(atan2(z, y)) and 'sat2 x y z' is x·sin(atan2(z, y)), which puts the
			// point on the outer ellipse even when width and height differ.
			NameValuePair wt1Guide = new NameValuePair();
			wt1Guide.Name = "wt1";
			wt1Guide.Value = "sin wd2 stAng";
			definition.SecondaryItems.Items.Add(wt1Guide);
			NameValuePair ht1Guide = new NameValuePair();
			ht1Guide.Name = "ht1";
			ht1Guide.Value = "cos hd2 stAng";
			definition.SecondaryItems.Items.Add(ht1Guide);
			NameValuePair wt3Guide = new NameValuePair();
			wt3Guide.Name = "wt3";
			wt3Guide.Value = "sin wd2 istAng";
			definition.SecondaryItems.Items.Add(wt3Guide);
			NameValuePair ht3Guide = new NameValuePair();
			ht3Guide.Name = "ht3";
			ht3Guide.Value = "cos hd2 istAng";
			definition.SecondaryItems.Items.Add(ht3Guide);
			NameValuePair dx1Guide = new NameValuePair();
			dx1Guide.Name = "dx1";
			dx1Guide.Value = "cat2 wd2 ht1 wt1";
			definition.SecondaryItems.Items.Add(dx1Guide);
			NameValuePair dy1Guide = new NameValuePair();
			dy1Guide.Name = "dy1";
			dy1Guide.Value = "sat2 hd2 ht1 wt1";
			definition.SecondaryItems.Items.Add(dy1Guide);
			NameValuePair dx3Guide = new NameValuePair();
			dx3Guide.Name = "dx3";
			dx3Guide.Value = "cat2 wd2 ht3 wt3";
			definition.SecondaryItems.Items.Add(dx3Guide);
			NameValuePair dy3Guide = new NameValuePair();
			dy3Guide.Name = "dy3";
			dy3Guide.Value = "sat2 hd2 ht3 wt3";
			definition.SecondaryItems.Items.Add(dy3Guide);
			// Offsetting from the centre hc, vc gives absolute points: x1,y1 on the outer ellipse
			// at stAng and x3,y3 at istAng.
			NameValuePair x1Guide = new NameValuePair();
			x1Guide.Name = "x1";
			x1Guide.Value = "+- hc dx1 0";
			definition.SecondaryItems.Items.Add(x1Guide);
			NameValuePair y1Guide = new NameValuePair();
			y1Guide.Name = "y1";
			y1Guide.Value = "+- vc dy1 0";
			definition.SecondaryItems.Items.Add(y1Guide);
			NameValuePair x3Guide = new NameValuePair();
			x3Guide.Name = "x3";
			x3Guide.Value = "+- hc dx3 0";
			definition.SecondaryItems.Items.Add(x3Guide);
			NameValuePair y3Guide = new NameValuePair();
			y3Guide.Name = "y3";
			y3Guide.Value = "+- vc dy3 0";
			definition.SecondaryItems.Items.Add(y3Guide);
			NameValuePair drGuide = new NameValuePair();
			drGuide.Name = "dr";
			drGuide.Value = "*/ ss a3 100000";
			definition.SecondaryItems.Items.Add(drGuide);
			NameValuePair iwd2Guide = new NameValuePair();
			iwd2Guide.Name = "iwd2";
			iwd2Guide.Value = "+- wd2 0 dr";
			definition.SecondaryItems.Items.Add(iwd2Guide);
			NameValuePair ihd2Guide = new NameValuePair();
			ihd2Guide.Name = "ihd2";
			ihd2Guide.Value = "+- hd2 0 dr";
			definition.SecondaryItems.Items.Add(ihd2Guide);
			// The same construction on the inner ellipse gives x2,y2 at istAng and x4,y4 at stAng.
			NameValuePair wt2Guide = new NameValuePair();
			wt2Guide.Name = "wt2";
			wt2Guide.Value = "sin iwd2 istAng";
			definition.SecondaryItems.Items.Add(wt2Guide);
			NameValuePair ht2Guide = new NameValuePair();
			ht2Guide.Name = "ht2";
			ht2Guide.Value = "cos ihd2 istAng";
			definition.SecondaryItems.Items.Add(ht2Guide);
			NameValuePair wt4Guide = new NameValuePair();
			wt4Guide.Name = "wt4";
			wt4Guide.Value = "sin iwd2 stAng";
			definition.SecondaryItems.Items.Add(wt4Guide);
			NameValuePair ht4Guide = new NameValuePair();
			ht4Guide.Name = "ht4";
			ht4Guide.Value = "cos ihd2 stAng";
			definition.SecondaryItems.Items.Add(ht4Guide);
			NameValuePair dx2Guide = new NameValuePair();
			dx2Guide.Name = "dx2";
			dx2Guide.Value = "cat2 iwd2 ht2 wt2";
			definition.SecondaryItems.Items.Add(dx2Guide);
			NameValuePair dy2Guide = new NameValuePair();
			dy2Guide.Name = "dy2";
			dy2Guide.Value = "sat2 ihd2 ht2 wt2";
			definition.SecondaryItems.Items.Add(dy2Guide);
			NameValuePair dx4Guide = new NameValuePair();
			dx4Guide.Name = "dx4";
			dx4Guide.Value = "cat2 iwd2 ht4 wt4";
			definition.SecondaryItems.Items.Add(dx4Guide);
			NameValuePair dy4Guide = new NameValuePair();
			dy4Guide.Name = "dy4";
			dy4Guide.Value = "sat2 ihd2 ht4 wt4";
			definition.SecondaryItems.Items.Add(dy4Guide);
			NameValuePair x2Guide = new NameValuePair();
			x2Guide.Name = "x2";
			x2Guide.Value = "+- hc dx2 0";
			definition.SecondaryItems.Items.Add(x2Guide);
			NameValuePair y2Guide = new NameValuePair();
			y2Guide.Name = "y2";
			y2Guide.Value = "+- vc dy2 0";
			definition.SecondaryItems.Items.Add(y2Guide);
			NameValuePair x4Guide = new NameValuePair();
			x4Guide.Name = "x4";
			x4Guide.Value = "+- hc dx4 0";
			definition.SecondaryItems.Items.Add(x4Guide);
			NameValuePair y4Guide = new NameValuePair();
			y4Guide.Name = "y4";
			y4Guide.Value = "+- vc dy4 0";
			definition.SecondaryItems.Items.Add(y4Guide);
			// The four groups that follow each test whether the sweep passes one axis angle (0,
			// cd4, cd2, 3cd4). If it does, that side of the bounds is the shape edge; otherwise it
			// is the extreme of the four arc end points. sw0 is the distance from stAng to the
			// next 0°, and da1 > 0 means the sweep goes beyond it.
			NameValuePair sw0Guide = new NameValuePair();
			sw0Guide.Name = "sw0";
			sw0Guide.Value = "+- 21600000 0 stAng";
			definition.SecondaryItems.Items.Add(sw0Guide);
			NameValuePair da1Guide = new NameValuePair();
			da1Guide.Name = "da1";
			da1Guide.Value = "+- swAng 0 sw0";
			definition.SecondaryItems.Items.Add(da1Guide);
			NameValuePair g1Guide = new NameValuePair();
			g1Guide.Name = "g1";
			g1Guide.Value = "max x1 x2";
			definition.SecondaryItems.Items.Add(g1Guide);
			NameValuePair g2Guide = new NameValuePair();
			g2Guide.Name = "g2";
			g2Guide.Value = "max x3 x4";
			definition.SecondaryItems.Items.Add(g2Guide);
			NameValuePair g3Guide = new NameValuePair();
			g3Guide.Name = "g3";
			g3Guide.Value = "max g1 g2";
			definition.SecondaryItems.Items.Add(g3Guide);
			// With the defaults, da1 = 10800000 - 10800000 = 0, which is not positive, so ir takes
			// g3, the largest of x1 to x4.
			NameValuePair irGuide = new NameValuePair();
			irGuide.Name = "ir";
			irGuide.Value = "?: da1 r g3";
			definition.SecondaryItems.Items.Add(irGuide);
			// The distance to cd4 is taken directly first. When stAng is already past cd4, it is
			// taken via 27000000, which is cd4 plus one turn, so the distance stays positive.
			NameValuePair sw1Guide = new NameValuePair();
			sw1Guide.Name = "sw1";
			sw1Guide.Value = "+- cd4 0 stAng";
			definition.SecondaryItems.Items.Add(sw1Guide);
			NameValuePair sw2Guide = new NameValuePair();
			sw2Guide.Name = "sw2";
			sw2Guide.Value = "+- 27000000 0 stAng";
			definition.SecondaryItems.Items.Add(sw2Guide);
			NameValuePair sw3Guide = new NameValuePair();
			sw3Guide.Name = "sw3";
			sw3Guide.Value = "?: sw1 sw1 sw2";
			definition.SecondaryItems.Items.Add(sw3Guide);
			NameValuePair da2Guide = new NameValuePair();
			da2Guide.Name = "da2";
			da2Guide.Value = "+- swAng 0 sw3";
			definition.SecondaryItems.Items.Add(da2Guide);
			NameValuePair g5Guide = new NameValuePair();
			g5Guide.Name = "g5";
			g5Guide.Value = "max y1 y2";
			definition.SecondaryItems.Items.Add(g5Guide);
			NameValuePair g6Guide = new NameValuePair();
			g6Guide.Name = "g6";
			g6Guide.Value = "max y3 y4";
			definition.SecondaryItems.Items.Add(g6Guide);
			NameValuePair g7Guide = new NameValuePair();
			g7Guide.Name = "g7";
			g7Guide.Value = "max g5 g6";
			definition.SecondaryItems.Items.Add(g7Guide);
			// With the defaults, sw1 = -5400000, so sw3 = 27000000 - 10800000 = 16200000 and da2 =
			// -5400000, giving ib = g7.
			NameValuePair ibGuide = new NameValuePair();
			ibGuide.Name = "ib";
			ibGuide.Value = "?: da2 b g7";
			definition.SecondaryItems.Items.Add(ibGuide);
			NameValuePair sw4Guide = new NameValuePair();
			sw4Guide.Name = "sw4";
			sw4Guide.Value = "+- cd2 0 stAng";
			definition.SecondaryItems.Items.Add(sw4Guide);
			// 32400000 is cd2 plus a full turn and plays the same role as 27000000 above. il takes
			// the minimum because it is the left side.
			NameValuePair sw5Guide = new NameValuePair();
			sw5Guide.Name = "sw5";
			sw5Guide.Value = "+- 32400000 0 stAng";
			definition.SecondaryItems.Items.Add(sw5Guide);
			NameValuePair sw6Guide = new NameValuePair();
			sw6Guide.Name = "sw6";
			sw6Guide.Value = "?: sw4 sw4 sw5";
			definition.SecondaryItems.Items.Add(sw6Guide);
			NameValuePair da3Guide = new NameValuePair();
			da3Guide.Name = "da3";
			da3Guide.Value = "+- swAng 0 sw6";
			definition.SecondaryItems.Items.Add(da3Guide);
			NameValuePair g9Guide = new NameValuePair();
			g9Guide.Name = "g9";
			g9Guide.Value = "min x1 x2";
			definition.SecondaryItems.Items.Add(g9Guide);
			NameValuePair g10Guide = new NameValuePair();
			g10Guide.Name = "g10";
			g10Guide.Value = "min x3 x4";
			definition.SecondaryItems.Items.Add(g10Guide);
			NameValuePair g11Guide = new NameValuePair();
			g11Guide.Name = "g11";
			g11Guide.Value = "min g9 g10";
			definition.SecondaryItems.Items.Add(g11Guide);
			NameValuePair ilGuide = new NameValuePair();
			ilGuide.Name = "il";
			ilGuide.Value = "?: da3 l g11";
			definition.SecondaryItems.Items.Add(ilGuide);
			NameValuePair sw7Guide = new NameValuePair();
			sw7Guide.Name = "sw7";
			sw7Guide.Value = "+- 3cd4 0 stAng";
			definition.SecondaryItems.Items.Add(sw7Guide);
			// 37800000 is 3cd4 plus a full turn.
			NameValuePair sw8Guide = new NameValuePair();
			sw8Guide.Name = "sw8";
			sw8Guide.Value = "+- 37800000 0 stAng";
			definition.SecondaryItems.Items.Add(sw8Guide);
			NameValuePair sw9Guide = new NameValuePair();
			sw9Guide.Name = "sw9";
			sw9Guide.Value = "?: sw7 sw7 sw8";
			definition.SecondaryItems.Items.Add(sw9Guide);
			// Here the defaults work out the other way: sw7 = 16200000 - 10800000 = 5400000 is
			// positive, so da4 = 10800000 - 5400000 = 5400000 > 0, and it becomes the shape's top
			// edge t.
			NameValuePair da4Guide = new NameValuePair();
			da4Guide.Name = "da4";
			da4Guide.Value = "+- swAng 0 sw9";
			definition.SecondaryItems.Items.Add(da4Guide);
			NameValuePair g13Guide = new NameValuePair();
			g13Guide.Name = "g13";
			g13Guide.Value = "min y1 y2";
			definition.SecondaryItems.Items.Add(g13Guide);
			NameValuePair g14Guide = new NameValuePair();
			g14Guide.Name = "g14";
			g14Guide.Value = "min y3 y4";
			definition.SecondaryItems.Items.Add(g14Guide);
			NameValuePair g15Guide = new NameValuePair();
			g15Guide.Name = "g15";
			g15Guide.Value = "min g13 g14";
			definition.SecondaryItems.Items.Add(g15Guide);
			NameValuePair itGuide = new NameValuePair();
			itGuide.Name = "it";
			itGuide.Value = "?: da4 t g15";
			definition.SecondaryItems.Items.Add(itGuide);
			// '+/ x y z' is (x + y) / z. x5,y5 is the midpoint across the ring at stAng (outer x1
			// and inner x4), and x6,y6 is the midpoint at istAng (outer x3 and inner x2).
			NameValuePair x5Guide = new NameValuePair();
			x5Guide.Name = "x5";
			x5Guide.Value = "+/ x1 x4 2";
			definition.SecondaryItems.Items.Add(x5Guide);
			NameValuePair y5Guide = new NameValuePair();
			y5Guide.Name = "y5";
			y5Guide.Value = "+/ y1 y4 2";
			definition.SecondaryItems.Items.Add(y5Guide);
			NameValuePair x6Guide = new NameValuePair();
			x6Guide.Name = "x6";
			x6Guide.Value = "+/ x3 x2 2";
			definition.SecondaryItems.Items.Add(x6Guide);
			NameValuePair y6Guide = new NameValuePair();
			y6Guide.Name = "y6";
			y6Guide.Value = "+/ y3 y2 2";
			definition.SecondaryItems.Items.Add(y6Guide);
			// cang1 is stAng minus a quarter turn, cang2 is istAng plus one, and cang3 is their
			// average.
			NameValuePair cang1Guide = new NameValuePair();
			cang1Guide.Name = "cang1";
			cang1Guide.Value = "+- stAng 0 cd4";
			definition.SecondaryItems.Items.Add(cang1Guide);
			NameValuePair cang2Guide = new NameValuePair();
			cang2Guide.Name = "cang2";
			cang2Guide.Value = "+- istAng cd4 0";
			definition.SecondaryItems.Items.Add(cang2Guide);
			NameValuePair cang3Guide = new NameValuePair();
			cang3Guide.Name = "cang3";
			cang3Guide.Value = "+/ cang1 cang2 2";
			definition.SecondaryItems.Items.Add(cang3Guide);
			// The first handle record pairs adj1 with the range 0 to 21599999, the same bounds
			// stAng's pin uses, and sits at x1,y1.
			definition.PlotDetails = new StyleList();
			definition.PlotDetails.TextStyles = new List<TextStyle>();
			definition.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			ParagraphStyle startHandle = new ParagraphStyle();
			startHandle.FontStyle = "adj1";
			startHandle.Alignment = "0";
			startHandle.Spacing = "21599999";
			startHandle.Link = new LinkTarget();
			startHandle.Link.Address = "x1";
			startHandle.Link.DisplayText = "y1";
			definition.PlotDetails.ParagraphStyles.Add(startHandle);
			// The second handle record carries two adjust values: adj3 with 0 to 50000, matching
			// a3's pin, and adj2 with 0 to 21599999, matching istAng's pin. It sits at x2,y2, the
			// inner point at istAng.
			ParagraphStyle endHandle = new ParagraphStyle();
			endHandle.FontFamily = "adj3";
			endHandle.FontSize = "0";
			endHandle.FontColor = "50000";
			endHandle.FontStyle = "adj2";
			endHandle.Alignment = "0";
			endHandle.Spacing = "21599999";
			endHandle.Link = new LinkTarget();
			endHandle.Link.Address = "x2";
			endHandle.Link.DisplayText = "y2";
			definition.PlotDetails.ParagraphStyles.Add(endHandle);
			definition.LegendDetails = new StyleSet();
			definition.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			// Three connection entries each pair an angle guide with a point: cang1 at the ring's
			// midpoint at stAng, cang2 at the midpoint at istAng, and cang3 at the centre hc,vc.
			LinkedStyle firstSite = new LinkedStyle();
			firstSite.Name = "cang1";
			firstSite.Link = new LinkTarget();
			firstSite.Link.Address = "x5";
			firstSite.Link.DisplayText = "y5";
			definition.LegendDetails.LinkedStyles.Add(firstSite);
			LinkedStyle secondSite = new LinkedStyle();
			secondSite.Name = "cang2";
			secondSite.Link = new LinkTarget();
			secondSite.Link.Address = "x6";
			secondSite.Link.DisplayText = "y6";
			definition.LegendDetails.LinkedStyles.Add(secondSite);
			LinkedStyle centerSite = new LinkedStyle();
			centerSite.Name = "cang3";
			centerSite.Link = new LinkTarget();
			centerSite.Link.Address = "hc";
			centerSite.Link.DisplayText = "vc";
			definition.LegendDetails.LinkedStyles.Add(centerSite);
			// Holds il, it, ir and ib from above; each was picked from either a shape edge or the
			// arc end extremes.
			definition.TitleText = new FontSettings();
			definition.TitleText.Family = "il";
			definition.TitleText.Size = "it";
			definition.TitleText.Color = "ir";
			definition.TitleText.Style = "ib";
			definition.Entries = new List<SeriesEntry>();
			// A single path traces the ring: a move to the outer point at stAng, the outer arc, a
			// line across to the inner ellipse, the inner arc back, and a final item.
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			DataSeries2 moveTo = new DataSeries2();
			moveTo.Range = PathSegmentType.PathMove;
			LinkTarget movePoint = new LinkTarget();
			movePoint.Address = "x1";
			movePoint.DisplayText = "y1";
			moveTo.Values.Add(movePoint);
			path.Items.Add(moveTo);
			// The outer arc's values are the outer half axes wd2, hd2, start stAng and sweep
			// swAng, so it ends at x3,y3, the outer point at istAng.
			CellTextStyle outerArc = new CellTextStyle();
			outerArc.FontName = "wd2";
			outerArc.FontSize = "hd2";
			outerArc.FontColor = "stAng";
			outerArc.FontStyle = "swAng";
			path.Items.Add(outerArc);
			// The line crosses the ring from the outer arc's end to x2,y2, the inner point at the
			// same angle istAng.
			DataSeries2 lineTo = new DataSeries2();
			lineTo.Range = PathSegmentType.PathLine;
			LinkTarget linePoint = new LinkTarget();
			linePoint.Address = "x2";
			linePoint.DisplayText = "y2";
			lineTo.Values.Add(linePoint);
			path.Items.Add(lineTo);
			// The inner arc starts at istAng and sweeps iswAng, the negative of swAng, so it runs
			// back to x4,y4 at stAng.
			CellTextStyle innerArc = new CellTextStyle();
			innerArc.FontName = "iwd2";
			innerArc.FontSize = "ihd2";
			innerArc.FontColor = "istAng";
			innerArc.FontStyle = "iswAng";
			path.Items.Add(innerArc);
			// Appended last with no values set.
			OptionalExtension close = new OptionalExtension();
			path.Items.Add(close);
			definition.Entries.Add(path);
			return definition;
		}
	}
}
