/*
 * Builds two shape descriptions as ChartModel objects whose string fields hold DrawingML-style
 * guide formulas. Both methods fill the same slots in the same order: the adjust value in Items,
 * derived guides in SecondaryItems, a handle in PlotDetails, connection points in LegendDetails,
 * four guide names in TitleText and one outline in Entries. Guides refer to earlier guides by
 * name, so each guide list is added in dependency order. Every call builds a new model with new
 * lists.
 */
#pragma warning disable CS0109
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
internal partial class PresetGeometryFactory
{		
	/// <summary>
	/// Builds a four-sided outline whose bottom spans the full width and whose top is inset by x2
	/// from each side; one adjust value, default 25000, sets that inset.
	/// </summary>
	private ChartModel CreateRoundRectGeometry8()
	{
		ChartModel m = new ChartModel();
		m.Items=new NameValueList();
		m.Items.Items = new List< NameValuePair>();
		 NameValuePair adjust = new  NameValuePair();
		adjust.Name = "adj";
		// With a 100 by 50 shape, this default gives an inset x2 of 12.5, traced through the
		// guides below.
		adjust.Value = "val 25000";
		m.Items.Items.Add(adjust);
		m.SecondaryItems=new NameValueList();
		m.SecondaryItems.Items = new List< NameValuePair>();
		 NameValuePair maxAdjGuide = new  NameValuePair();
		maxAdjGuide.Name = "maxAdj";
		maxAdjGuide.Value = "*/ 50000 w ss";
		m.SecondaryItems.Items.Add(maxAdjGuide);
		 NameValuePair aGuide = new  NameValuePair();
		aGuide.Name = "a";
		// "pin lo v hi" clamps the adjust into 0..maxAdj, so an out-of-range value cannot push the
		// two top points past each other; the default gives a=25000.
		aGuide.Value = "pin 0 adj maxAdj";
		m.SecondaryItems.Items.Add(aGuide);
		 NameValuePair x1Guide = new  NameValuePair();
		x1Guide.Name = "x1";
		// x1 is half of x2: 50*25000/200000 = 6.25, and x2 = 50*25000/100000 = 12.5 with the same
		// numbers.
		x1Guide.Value = "*/ ss a 200000";
		m.SecondaryItems.Items.Add(x1Guide);
		 NameValuePair x2Guide = new  NameValuePair();
		x2Guide.Name = "x2";
		x2Guide.Value = "*/ ss a 100000";
		m.SecondaryItems.Items.Add(x2Guide);
		 NameValuePair x3Guide = new  NameValuePair();
		x3Guide.Name = "x3";
		// "+- a b c" means a+b-c, so x3 and x4 mirror x2 and x1 from the right edge: 100-12.5 =
		// 87.5 and 100-6.25 = 93.75.
		x3Guide.Value = "+- r 0 x2";
		m.SecondaryItems.Items.Add(x3Guide);
		 NameValuePair x4Guide = new  NameValuePair();
		x4Guide.Name = "x4";
		x4Guide.Value = "+- r 0 x1";
		m.SecondaryItems.Items.Add(x4Guide);
		 NameValuePair ilGuide = new  NameValuePair();
		ilGuide.Name = "il";
		// il, it and ir scale a third of the width or height by a/maxAdj: 33.33*0.25 = 8.33,
		// 16.67*0.25 = 4.17 and 100-8.33 = 91.67 in the example; they are used only in TitleText
		// below.
		ilGuide.Value = "*/ wd3 a maxAdj";
		m.SecondaryItems.Items.Add(ilGuide);
		 NameValuePair itGuide = new  NameValuePair();
		itGuide.Name = "it";
		itGuide.Value = "*/ hd3 a maxAdj";
		m.SecondaryItems.Items.Add(itGuide);
		 NameValuePair irGuide = new  NameValuePair();
		irGuide.Name = "ir";
		irGuide.Value = "+- r 0 il";
		m.SecondaryItems.Items.Add(irGuide);
		m.PlotDetails = new StyleList();
		m.PlotDetails.TextStyles = new List< TextStyle>();
		m.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
		// The handle entry uses text style fields to name the adjust value adj and its range 0 to
		// maxAdj, and places the grip at (x2, t), the top-left point of the outline.
		TextStyle handle = new TextStyle();
		handle.FontFamily = "adj";
		handle.FontSize = "0";
		handle.FontColor = "maxAdj";
		handle.Link = new LinkTarget();
		handle.Link.Address = "x2";
		handle.Link.DisplayText = "t";
		m.PlotDetails.TextStyles.Add(handle);
		m.LegendDetails = new StyleSet();
		m.LegendDetails.LinkedStyles = new List< LinkedStyle>();
		 // Each connection point pairs an angle name with an x,y guide pair: top centre, left
		 // slope midpoint at (x1, vc), bottom centre and right slope midpoint at (x4, vc).
		 LinkedStyle site0 = new  LinkedStyle();
		site0.Name = "3cd4";
		site0.Link = new LinkTarget();
		site0.Link.Address = "hc";
		site0.Link.DisplayText = "t";
		m.LegendDetails.LinkedStyles.Add(site0);
		 LinkedStyle site1 = new  LinkedStyle();
		site1.Name = "cd2";
		site1.Link = new LinkTarget();
		site1.Link.Address = "x1";
		site1.Link.DisplayText = "vc";
		m.LegendDetails.LinkedStyles.Add(site1);
		 LinkedStyle site2 = new  LinkedStyle();
		site2.Name = "cd4";
		site2.Link = new LinkTarget();
		site2.Link.Address = "hc";
		site2.Link.DisplayText = "b";
		m.LegendDetails.LinkedStyles.Add(site2);
		 LinkedStyle site3 = new  LinkedStyle();
		site3.Name = "0";
		site3.Link = new LinkTarget();
		site3.Link.Address = "x4";
		site3.Link.DisplayText = "vc";
		m.LegendDetails.LinkedStyles.Add(site3);
		// Holds il, it, ir and b, a box inset from the outline on three sides that reaches the
		// bottom edge.
		m.TitleText = new FontSettings();
		m.TitleText.Family = "il";
		m.TitleText.Size = "it";
		m.TitleText.Color = "ir";
		m.TitleText.Style = "b";
		m.Entries = new List<SeriesEntry>();
		 SeriesEntry path = new SeriesEntry();
		path.Items = new List<CloneableBase>();
		 // Path order matters: move to bottom-left, line to (x2, t), across to (x3, t), down to
		 // bottom-right; the item named close is added after the last line.
		 DataSeries2 moveTo = new DataSeries2();
		moveTo.Range = PathSegmentType.PathMove;
		LinkTarget movePoint = new LinkTarget();
		movePoint.Address = "l";
		movePoint.DisplayText = "b";
		moveTo.Values.Add(movePoint);
		path.Items.Add(moveTo);
		 DataSeries2 line1 = new DataSeries2();
		line1.Range = PathSegmentType.PathLine;
		LinkTarget linePoint1 = new LinkTarget();
		linePoint1.Address = "x2";
		linePoint1.DisplayText = "t";
		line1.Values.Add(linePoint1);
		path.Items.Add(line1);
		 DataSeries2 line2 = new DataSeries2();
		line2.Range = PathSegmentType.PathLine;
		LinkTarget linePoint2 = new LinkTarget();
		linePoint2.Address = "x3";
		linePoint2.DisplayText = "t";
		line2.Values.Add(linePoint2);
		path.Items.Add(line2);
		 DataSeries2 line3 = new DataSeries2();
		line3.Range = PathSegmentType.PathLine;
		LinkTarget linePoint3 = new LinkTarget();
		linePoint3.Address = "r";
		linePoint3.DisplayText = "b";
		line3.Values.Add(linePoint3);
		path.Items.Add(line3);
		 OptionalExtension close = new OptionalExtension();
		path.Items.Add(close);
		m.Entries.Add(path);
		return m;
	}
	/// <summary>
	/// Builds a three-point outline: a full-width base along b and an apex on the top edge at x2,
	/// placed along the width by the adjust value, whose default 50000 puts it at the centre.
	/// </summary>
	private ChartModel CreateRoundCornerGeometry()
	{
		ChartModel m = new ChartModel();
		m.Items=new NameValueList();
		m.Items.Items = new List< NameValuePair>();
		 NameValuePair adjust = new  NameValuePair();
		adjust.Name = "adj";
		adjust.Value = "val 50000";
		m.Items.Items.Add(adjust);
		m.SecondaryItems=new NameValueList();
		m.SecondaryItems.Items = new List< NameValuePair>();
		 NameValuePair aGuide = new  NameValuePair();
		aGuide.Name = "a";
		// Here the clamp's upper bound is the fixed 100000, so the apex can travel the full width:
		// w=100 and a=50000 give x1 = 25 and x2 = 50.
		aGuide.Value = "pin 0 adj 100000";
		m.SecondaryItems.Items.Add(aGuide);
		 NameValuePair x1Guide = new  NameValuePair();
		x1Guide.Name = "x1";
		x1Guide.Value = "*/ w a 200000";
		m.SecondaryItems.Items.Add(x1Guide);
		 NameValuePair x2Guide = new  NameValuePair();
		x2Guide.Name = "x2";
		x2Guide.Value = "*/ w a 100000";
		m.SecondaryItems.Items.Add(x2Guide);
		 NameValuePair x3Guide = new  NameValuePair();
		x3Guide.Name = "x3";
		// x3 is the right slope's midpoint, (x2 + r)/2 = x1 + wd2: 25 + 50 = 75.
		x3Guide.Value = "+- x1 wd2 0";
		m.SecondaryItems.Items.Add(x3Guide);
		m.PlotDetails = new StyleList();
		m.PlotDetails.TextStyles = new List< TextStyle>();
		m.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
		// The handle keeps the range at 0 to 100000 and sits on the apex at (x2, t).
		TextStyle handle = new TextStyle();
		handle.FontFamily = "adj";
		handle.FontSize = "0";
		handle.FontColor = "100000";
		handle.Link = new LinkTarget();
		handle.Link.Address = "x2";
		handle.Link.DisplayText = "t";
		m.PlotDetails.TextStyles.Add(handle);
		m.LegendDetails = new StyleSet();
		m.LegendDetails.LinkedStyles = new List< LinkedStyle>();
		 // Six connection points: apex, left slope midpoint, bottom-left corner, bottom at the
		 // apex's x, bottom-right corner and right slope midpoint; the three bottom points share
		 // the angle cd4.
		 LinkedStyle site0 = new  LinkedStyle();
		site0.Name = "3cd4";
		site0.Link = new LinkTarget();
		site0.Link.Address = "x2";
		site0.Link.DisplayText = "t";
		m.LegendDetails.LinkedStyles.Add(site0);
		 LinkedStyle site1 = new  LinkedStyle();
		site1.Name = "cd2";
		site1.Link = new LinkTarget();
		site1.Link.Address = "x1";
		site1.Link.DisplayText = "vc";
		m.LegendDetails.LinkedStyles.Add(site1);
		 LinkedStyle site2 = new  LinkedStyle();
		site2.Name = "cd4";
		site2.Link = new LinkTarget();
		site2.Link.Address = "l";
		site2.Link.DisplayText = "b";
		m.LegendDetails.LinkedStyles.Add(site2);
		 LinkedStyle site3 = new  LinkedStyle();
		site3.Name = "cd4";
		site3.Link = new LinkTarget();
		site3.Link.Address = "x2";
		site3.Link.DisplayText = "b";
		m.LegendDetails.LinkedStyles.Add(site3);
		 LinkedStyle site4 = new  LinkedStyle();
		site4.Name = "cd4";
		site4.Link = new LinkTarget();
		site4.Link.Address = "r";
		site4.Link.DisplayText = "b";
		m.LegendDetails.LinkedStyles.Add(site4);
		 LinkedStyle site5 = new  LinkedStyle();
		site5.Name = "0";
		site5.Link = new LinkTarget();
		site5.Link.Address = "x3";
		site5.Link.DisplayText = "vc";
		m.LegendDetails.LinkedStyles.Add(site5);
		// The box runs from x1 to x3 across and from vc to b down, the lower half between the two
		// slope midpoints.
		m.TitleText = new FontSettings();
		m.TitleText.Family = "x1";
		m.TitleText.Size = "vc";
		m.TitleText.Color = "x3";
		m.TitleText.Style = "b";
		m.Entries = new List<SeriesEntry>();
		 SeriesEntry path = new SeriesEntry();
		path.Items = new List<CloneableBase>();
		 // Only two lines follow the move, from bottom-left up to the apex and down to
		 // bottom-right; the close item is added after them.
		 DataSeries2 moveTo = new DataSeries2();
		moveTo.Range = PathSegmentType.PathMove;
		LinkTarget movePoint = new LinkTarget();
		movePoint.Address = "l";
		movePoint.DisplayText = "b";
		moveTo.Values.Add(movePoint);
		path.Items.Add(moveTo);
		 DataSeries2 line1 = new DataSeries2();
		line1.Range = PathSegmentType.PathLine;
		LinkTarget linePoint1 = new LinkTarget();
		linePoint1.Address = "x2";
		linePoint1.DisplayText = "t";
		line1.Values.Add(linePoint1);
		path.Items.Add(line1);
		 DataSeries2 line2 = new DataSeries2();
		line2.Range = PathSegmentType.PathLine;
		LinkTarget linePoint2 = new LinkTarget();
		linePoint2.Address = "r";
		linePoint2.DisplayText = "b";
		line2.Values.Add(linePoint2);
		path.Items.Add(line2);
		 OptionalExtension close = new OptionalExtension();
		path.Items.Add(close);
		m.Entries.Add(path);
		return m;
	}

	}
}
