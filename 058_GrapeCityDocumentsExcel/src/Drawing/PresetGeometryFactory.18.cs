/*
 * Builds three preset shape outlines as ChartModel objects written as DrawingML guide-formula
 * strings. Items holds the adjust defaults, SecondaryItems holds the guides computed from them,
 * PlotDetails.TextStyles holds the drag handles, TitleText holds a four-reference box and Entries
 * holds a path of move and line segments. Nothing is computed here. Every coordinate is a name (l,
 * t, r, b, w, h, ss or a guide) that whatever later evaluates the model must resolve. Each method
 * builds a fresh object graph on every call and shares no state with the others.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  internal partial class PresetGeometryFactory
  {
    /// <summary>
    /// Returns an open polyline with two bends that runs from the top-left corner to the
    /// bottom-right corner. Take l=t=0, r=200, b=100 with both adjusts at 50000: x1=100 and y2=50,
    /// so the path runs (0,0), (100,0), (100,50), (200,50), (200,100).
    /// </summary>
    private ChartModel CreateTwoHandleGeometry()
    {
      ChartModel geometry = new ChartModel();
      geometry.Items = new NameValueList();
      geometry.Items.Items = new List<NameValuePair>();
      // Adjust defaults are "val" constants in 1/100000 of the dimension they scale, so 50000 puts
      // each bend at half the width or half the height.
      NameValuePair adjust1 = new NameValuePair();
      adjust1.Name = "adj1";
      adjust1.Value = "val 50000";
      geometry.Items.Items.Add(adjust1);
      NameValuePair adjust2 = new NameValuePair();
      adjust2.Name = "adj2";
      adjust2.Value = "val 50000";
      geometry.Items.Items.Add(adjust2);
      geometry.SecondaryItems = new NameValueList();
      geometry.SecondaryItems.Items = new List<NameValuePair>();
      NameValuePair guideX1 = new NameValuePair();
      guideX1.Name = "x1";
      guideX1.Value = "*/ w adj1 100000";
      geometry.SecondaryItems.Items.Add(guideX1);
      NameValuePair guideX2 = new NameValuePair();
      guideX2.Name = "x2";
      guideX2.Value = "+/ x1 r 2";
      geometry.SecondaryItems.Items.Add(guideX2);
      // y2 comes before y1 because y1's formula reads y2, and a guide may only reference names
      // defined above it. y1=(t+y2)/2 is 25 in the example.
      NameValuePair guideY2 = new NameValuePair();
      guideY2.Name = "y2";
      guideY2.Value = "*/ h adj2 100000";
      geometry.SecondaryItems.Items.Add(guideY2);
      NameValuePair guideY1 = new NameValuePair();
      guideY1.Name = "y1";
      guideY1.Value = "+/ t y2 2";
      geometry.SecondaryItems.Items.Add(guideY1);
      geometry.PlotDetails = new StyleList();
      geometry.PlotDetails.TextStyles = new List<TextStyle>();
      geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
      // The first handle names adj1 in FontFamily and sits at (x1, y1), the midpoint of the first
      // vertical leg, (100,25) in the example. adj1 feeds only x1, which scales w, so this handle
      // works along the horizontal.
      TextStyle handle1 = new TextStyle();
      handle1.FontFamily = "adj1";
      // These bounds are kept as text like every other value here: 2147483647 equals
      // Int32.MaxValue and -2147483647 is one above Int32.MinValue.
      handle1.FontSize = "-2147483647";
      handle1.FontColor = "2147483647";
      handle1.Link = new LinkTarget();
      handle1.Link.Address = "x1";
      handle1.Link.DisplayText = "y1";
      geometry.PlotDetails.TextStyles.Add(handle1);
      // The second handle uses the other trio of fields (FontStyle, Alignment, Spacing) for adj2,
      // which feeds only y2 and so scales h. It sits at (x2, y2), the midpoint of the horizontal
      // middle leg, (150,50) in the example.
      TextStyle handle2 = new TextStyle();
      handle2.FontStyle = "adj2";
      handle2.Alignment = "-2147483647";
      handle2.Spacing = "2147483647";
      handle2.Link = new LinkTarget();
      handle2.Link.Address = "x2";
      handle2.Link.DisplayText = "y2";
      geometry.PlotDetails.TextStyles.Add(handle2);
      // The four references l, t, r, b span the whole bounding box.
      geometry.TitleText = new FontSettings();
      geometry.TitleText.Family = "l";
      geometry.TitleText.Size = "t";
      geometry.TitleText.Color = "r";
      geometry.TitleText.Style = "b";
      geometry.Entries = new List<SeriesEntry>();
      SeriesEntry site = new SeriesEntry();
      // Enum.Parse here is case-sensitive and throws ArgumentException at run time if
      // ColorModification has no member spelled "none".
      site.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
      site.Items = new List<CloneableBase>();
      // Path items are DataSeries2 objects whose Range picks the segment kind. The first is a
      // PathMove to (l, t), and each later PathLine draws to its single LinkTarget point. Address
      // holds the x reference and DisplayText holds the y reference.
      DataSeries2 moveStart = new DataSeries2();
      moveStart.Range = PathSegmentType.PathMove;
      LinkTarget pointStart = new LinkTarget();
      pointStart.Address = "l";
      pointStart.DisplayText = "t";
      moveStart.Values.Add(pointStart);
      site.Items.Add(moveStart);
      DataSeries2 line1 = new DataSeries2();
      line1.Range = PathSegmentType.PathLine;
      LinkTarget point1 = new LinkTarget();
      point1.Address = "x1";
      point1.DisplayText = "t";
      line1.Values.Add(point1);
      site.Items.Add(line1);
      DataSeries2 line2 = new DataSeries2();
      line2.Range = PathSegmentType.PathLine;
      LinkTarget point2 = new LinkTarget();
      point2.Address = "x1";
      point2.DisplayText = "y2";
      line2.Values.Add(point2);
      site.Items.Add(line2);
      DataSeries2 line3 = new DataSeries2();
      line3.Range = PathSegmentType.PathLine;
      LinkTarget point3 = new LinkTarget();
      point3.Address = "r";
      point3.DisplayText = "y2";
      line3.Values.Add(point3);
      site.Items.Add(line3);
      // The last line ends at (r, b) and no further item follows, so this outline is left open.
      DataSeries2 line4 = new DataSeries2();
      line4.Range = PathSegmentType.PathLine;
      LinkTarget point4 = new LinkTarget();
      point4.Address = "r";
      point4.DisplayText = "b";
      line4.Values.Add(point4);
      site.Items.Add(line4);
      geometry.Entries.Add(site);
      return geometry;
    }
    /// <summary>
    /// Follows the two-handle layout but adds a third adjust that places the second vertical leg on
    /// its own, giving three bends before (r, b). Take l=t=0, r=200, b=100 with adj1=25000,
    /// adj2=50000, adj3=75000: x1=50, x3=150, x2=100 and y2=50, so the path runs (0,0), (50,0),
    /// (50,50), (150,50), (150,100), (200,100).
    /// </summary>
    private ChartModel CreateThreeHandleGeometry()
    {
      ChartModel geometry = new ChartModel();
      geometry.Items = new NameValueList();
      geometry.Items.Items = new List<NameValuePair>();
      NameValuePair adjust1 = new NameValuePair();
      adjust1.Name = "adj1";
      adjust1.Value = "val 50000";
      geometry.Items.Items.Add(adjust1);
      NameValuePair adjust2 = new NameValuePair();
      adjust2.Name = "adj2";
      adjust2.Value = "val 50000";
      geometry.Items.Items.Add(adjust2);
      NameValuePair adjust3 = new NameValuePair();
      adjust3.Name = "adj3";
      adjust3.Value = "val 50000";
      geometry.Items.Items.Add(adjust3);
      geometry.SecondaryItems = new NameValueList();
      geometry.SecondaryItems.Items = new List<NameValuePair>();
      NameValuePair guideX1 = new NameValuePair();
      guideX1.Name = "x1";
      guideX1.Value = "*/ w adj1 100000";
      geometry.SecondaryItems.Items.Add(guideX1);
      // x3 is defined before x2 because x2 is (x1+x3)/2, the middle of the horizontal leg, 100 in
      // the example.
      NameValuePair guideX3 = new NameValuePair();
      guideX3.Name = "x3";
      guideX3.Value = "*/ w adj3 100000";
      geometry.SecondaryItems.Items.Add(guideX3);
      NameValuePair guideX2 = new NameValuePair();
      guideX2.Name = "x2";
      guideX2.Value = "+/ x1 x3 2";
      geometry.SecondaryItems.Items.Add(guideX2);
      NameValuePair guideY2 = new NameValuePair();
      guideY2.Name = "y2";
      guideY2.Value = "*/ h adj2 100000";
      geometry.SecondaryItems.Items.Add(guideY2);
      NameValuePair guideY1 = new NameValuePair();
      guideY1.Name = "y1";
      guideY1.Value = "+/ t y2 2";
      geometry.SecondaryItems.Items.Add(guideY1);
      // y3 lies halfway between y2 and b, the middle of the second vertical leg, 75 in the
      // example.
      NameValuePair guideY3 = new NameValuePair();
      guideY3.Name = "y3";
      guideY3.Value = "+/ b y2 2";
      geometry.SecondaryItems.Items.Add(guideY3);
      geometry.PlotDetails = new StyleList();
      geometry.PlotDetails.TextStyles = new List<TextStyle>();
      geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
      TextStyle handle1 = new TextStyle();
      handle1.FontFamily = "adj1";
      handle1.FontSize = "-2147483647";
      handle1.FontColor = "2147483647";
      handle1.Link = new LinkTarget();
      handle1.Link.Address = "x1";
      handle1.Link.DisplayText = "y1";
      geometry.PlotDetails.TextStyles.Add(handle1);
      TextStyle handle2 = new TextStyle();
      handle2.FontStyle = "adj2";
      handle2.Alignment = "-2147483647";
      handle2.Spacing = "2147483647";
      handle2.Link = new LinkTarget();
      handle2.Link.Address = "x2";
      handle2.Link.DisplayText = "y2";
      geometry.PlotDetails.TextStyles.Add(handle2);
      // The third handle mirrors the first. adj3 feeds only x3, so it uses the FontFamily trio and
      // sits at (x3, y3), (150,75) in the example, while handle2 sits at (x2, y2) = (100,50).
      TextStyle handle3 = new TextStyle();
      handle3.FontFamily = "adj3";
      handle3.FontSize = "-2147483647";
      handle3.FontColor = "2147483647";
      handle3.Link = new LinkTarget();
      handle3.Link.Address = "x3";
      handle3.Link.DisplayText = "y3";
      geometry.PlotDetails.TextStyles.Add(handle3);
      geometry.TitleText = new FontSettings();
      geometry.TitleText.Family = "l";
      geometry.TitleText.Size = "t";
      geometry.TitleText.Color = "r";
      geometry.TitleText.Style = "b";
      geometry.Entries = new List<SeriesEntry>();
      SeriesEntry site = new SeriesEntry();
      site.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
      site.Items = new List<CloneableBase>();
      DataSeries2 moveStart = new DataSeries2();
      moveStart.Range = PathSegmentType.PathMove;
      LinkTarget pointStart = new LinkTarget();
      pointStart.Address = "l";
      pointStart.DisplayText = "t";
      moveStart.Values.Add(pointStart);
      site.Items.Add(moveStart);
      DataSeries2 line1 = new DataSeries2();
      line1.Range = PathSegmentType.PathLine;
      LinkTarget point1 = new LinkTarget();
      point1.Address = "x1";
      point1.DisplayText = "t";
      line1.Values.Add(point1);
      site.Items.Add(line1);
      DataSeries2 line2 = new DataSeries2();
      line2.Range = PathSegmentType.PathLine;
      LinkTarget point2 = new LinkTarget();
      point2.Address = "x1";
      point2.DisplayText = "y2";
      line2.Values.Add(point2);
      site.Items.Add(line2);
      // When all adjusts are at the 50000 default, x1 equals x3, so the middle leg has zero length
      // and this point repeats the previous one, (100,50) for a 200 by 100 box.
      DataSeries2 line3 = new DataSeries2();
      line3.Range = PathSegmentType.PathLine;
      LinkTarget point3 = new LinkTarget();
      point3.Address = "x3";
      point3.DisplayText = "y2";
      line3.Values.Add(point3);
      site.Items.Add(line3);
      DataSeries2 line4 = new DataSeries2();
      line4.Range = PathSegmentType.PathLine;
      LinkTarget point4 = new LinkTarget();
      point4.Address = "x3";
      point4.DisplayText = "b";
      line4.Values.Add(point4);
      site.Items.Add(line4);
      DataSeries2 line5 = new DataSeries2();
      line5.Range = PathSegmentType.PathLine;
      LinkTarget point5 = new LinkTarget();
      point5.Address = "r";
      point5.DisplayText = "b";
      line5.Values.Add(point5);
      site.Items.Add(line5);
      geometry.Entries.Add(site);
      return geometry;
    }
    /// <summary>
    /// Builds a closed outline: a bar along the bottom that turns up into a vertical shaft, capped
    /// by a triangular head at the top right. Adjusts default to 25000 and are clamped first, so
    /// any later guide reads a1..a3 and never the raw adjusts.
    /// </summary>
    private ChartModel CreatePinnedHandleGeometry()
    {
      ChartModel geometry = new ChartModel();
      geometry.Items = new NameValueList();
      geometry.Items.Items = new List<NameValuePair>();
      NameValuePair adjust1 = new NameValuePair();
      adjust1.Name = "adj1";
      adjust1.Value = "val 25000";
      geometry.Items.Items.Add(adjust1);
      NameValuePair adjust2 = new NameValuePair();
      adjust2.Name = "adj2";
      adjust2.Value = "val 25000";
      geometry.Items.Items.Add(adjust2);
      NameValuePair adjust3 = new NameValuePair();
      adjust3.Name = "adj3";
      adjust3.Value = "val 25000";
      geometry.Items.Items.Add(adjust3);
      geometry.SecondaryItems = new NameValueList();
      geometry.SecondaryItems.Items = new List<NameValuePair>();
      // "pin a b c" gives b clamped to [a, c], so adj1=80000 yields a1=50000 and a negative adj1
      // yields 0. The handles below carry the same 0 and 50000 bounds.
      NameValuePair guideA1 = new NameValuePair();
      guideA1.Name = "a1";
      guideA1.Value = "pin 0 adj1 50000";
      geometry.SecondaryItems.Items.Add(guideA1);
      NameValuePair guideA2 = new NameValuePair();
      guideA2.Name = "a2";
      guideA2.Value = "pin 0 adj2 50000";
      geometry.SecondaryItems.Items.Add(guideA2);
      NameValuePair guideA3 = new NameValuePair();
      guideA3.Name = "a3";
      guideA3.Value = "pin 0 adj3 50000";
      geometry.SecondaryItems.Items.Add(guideA3);
      // Worked example: l=t=0, r=200, b=100, so ss, the shorter side, is 100, with all adjusts at
      // 25000. This gives y1=25 as the head's base line, dx1=50 and x1=150.
      NameValuePair guideY1 = new NameValuePair();
      guideY1.Name = "y1";
      guideY1.Value = "*/ ss a3 100000";
      geometry.SecondaryItems.Items.Add(guideY1);
      NameValuePair guideDx1 = new NameValuePair();
      guideDx1.Name = "dx1";
      guideDx1.Value = "*/ ss a2 50000";
      geometry.SecondaryItems.Items.Add(guideDx1);
      NameValuePair guideX1 = new NameValuePair();
      guideX1.Name = "x1";
      guideX1.Value = "+- r 0 dx1";
      geometry.SecondaryItems.Items.Add(guideX1);
      // "+- a b c" is a+b-c. x3=r-dx3=175 is the head's tip column and x1=r-dx1=150 its left
      // corner, so the head is dx1 wide, which is twice dx3, with the tip centred.
      NameValuePair guideDx3 = new NameValuePair();
      guideDx3.Name = "dx3";
      guideDx3.Value = "*/ ss a2 100000";
      geometry.SecondaryItems.Items.Add(guideDx3);
      NameValuePair guideX3 = new NameValuePair();
      guideX3.Name = "x3";
      guideX3.Value = "+- r 0 dx3";
      geometry.SecondaryItems.Items.Add(guideX3);
      // dx2 is half the shaft width, 12.5 in the example, so x2=162.5 and x4=187.5 are the shaft's
      // left and right edges, centred on x3.
      NameValuePair guideDx2 = new NameValuePair();
      guideDx2.Name = "dx2";
      guideDx2.Value = "*/ ss a1 200000";
      geometry.SecondaryItems.Items.Add(guideDx2);
      NameValuePair guideX2 = new NameValuePair();
      guideX2.Name = "x2";
      guideX2.Value = "+- x3 0 dx2";
      geometry.SecondaryItems.Items.Add(guideX2);
      NameValuePair guideX4 = new NameValuePair();
      guideX4.Name = "x4";
      guideX4.Value = "+- x3 dx2 0";
      geometry.SecondaryItems.Items.Add(guideX4);
      // dy2=25 is the bar's thickness, which puts the bar's top edge at y2=75. x0=x4/2=93.75,
      // y3=87.5 is the bar's vertical middle, and y15=62.5 lies midway between y1 and b.
      NameValuePair guideDy2 = new NameValuePair();
      guideDy2.Name = "dy2";
      guideDy2.Value = "*/ ss a1 100000";
      geometry.SecondaryItems.Items.Add(guideDy2);
      NameValuePair guideY2 = new NameValuePair();
      guideY2.Name = "y2";
      guideY2.Value = "+- b 0 dy2";
      geometry.SecondaryItems.Items.Add(guideY2);
      NameValuePair guideX0 = new NameValuePair();
      guideX0.Name = "x0";
      guideX0.Value = "*/ x4 1 2";
      geometry.SecondaryItems.Items.Add(guideX0);
      NameValuePair guideY3 = new NameValuePair();
      guideY3.Name = "y3";
      guideY3.Value = "+/ y2 b 2";
      geometry.SecondaryItems.Items.Add(guideY3);
      NameValuePair guideY15 = new NameValuePair();
      guideY15.Name = "y15";
      guideY15.Value = "+/ y1 b 2";
      geometry.SecondaryItems.Items.Add(guideY15);
      geometry.PlotDetails = new StyleList();
      geometry.PlotDetails.TextStyles = new List<TextStyle>();
      geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
      // Handle1 drives adj1, which sets both the bar and the shaft thickness through a1, and it
      // uses the FontStyle trio like the vertical handles above. It sits at (l, y2) = (0,75), and
      // its Alignment and Spacing strings repeat the pin bounds 0 and 50000.
      TextStyle handle1 = new TextStyle();
      handle1.FontStyle = "adj1";
      handle1.Alignment = "0";
      handle1.Spacing = "50000";
      handle1.Link = new LinkTarget();
      handle1.Link.Address = "l";
      handle1.Link.DisplayText = "y2";
      geometry.PlotDetails.TextStyles.Add(handle1);
      // Handle2 drives adj2, which feeds only the horizontal offsets dx1 and dx3, so it uses the
      // FontFamily trio. It sits at (x1, t) = (150,0).
      TextStyle handle2 = new TextStyle();
      handle2.FontFamily = "adj2";
      handle2.FontSize = "0";
      handle2.FontColor = "50000";
      handle2.Link = new LinkTarget();
      handle2.Link.Address = "x1";
      handle2.Link.DisplayText = "t";
      geometry.PlotDetails.TextStyles.Add(handle2);
      // Handle3 drives adj3 through y1, the head's base line, and sits at (x2, y1) = (162.5,25).
      TextStyle handle3 = new TextStyle();
      handle3.FontStyle = "adj3";
      handle3.Alignment = "0";
      handle3.Spacing = "50000";
      handle3.Link = new LinkTarget();
      handle3.Link.Address = "x2";
      handle3.Link.DisplayText = "y1";
      geometry.PlotDetails.TextStyles.Add(handle3);
      // LegendDetails holds six LinkedStyle entries, each pairing a Name string with a point on
      // the outline. In the example these points are the head tip (175,0), the head's left corner
      // (150,25), the middle of the bar's left edge (0,87.5), a point on the bottom edge
      // (93.75,100), the shaft's right edge (187.5,62.5) and the head's right corner (200,25).
      geometry.LegendDetails = new StyleSet();
      geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
      LinkedStyle linked1 = new LinkedStyle();
      linked1.Name = "3cd4";
      linked1.Link = new LinkTarget();
      linked1.Link.Address = "x3";
      linked1.Link.DisplayText = "t";
      geometry.LegendDetails.LinkedStyles.Add(linked1);
      LinkedStyle linked2 = new LinkedStyle();
      linked2.Name = "cd2";
      linked2.Link = new LinkTarget();
      linked2.Link.Address = "x1";
      linked2.Link.DisplayText = "y1";
      geometry.LegendDetails.LinkedStyles.Add(linked2);
      LinkedStyle linked3 = new LinkedStyle();
      linked3.Name = "cd2";
      linked3.Link = new LinkTarget();
      linked3.Link.Address = "l";
      linked3.Link.DisplayText = "y3";
      geometry.LegendDetails.LinkedStyles.Add(linked3);
      LinkedStyle linked4 = new LinkedStyle();
      linked4.Name = "cd4";
      linked4.Link = new LinkTarget();
      linked4.Link.Address = "x0";
      linked4.Link.DisplayText = "b";
      geometry.LegendDetails.LinkedStyles.Add(linked4);
      LinkedStyle linked5 = new LinkedStyle();
      linked5.Name = "0";
      linked5.Link = new LinkTarget();
      linked5.Link.Address = "x4";
      linked5.Link.DisplayText = "y15";
      geometry.LegendDetails.LinkedStyles.Add(linked5);
      LinkedStyle linked6 = new LinkedStyle();
      linked6.Name = "0";
      linked6.Link = new LinkTarget();
      linked6.Link.Address = "r";
      linked6.Link.DisplayText = "y1";
      geometry.LegendDetails.LinkedStyles.Add(linked6);
      // Unlike the other two shapes, this box covers only the bar, from (l, y2) to (x4, b), which
      // is (0,75) to (187.5,100) in the example.
      geometry.TitleText = new FontSettings();
      geometry.TitleText.Family = "l";
      geometry.TitleText.Size = "y2";
      geometry.TitleText.Color = "x4";
      geometry.TitleText.Style = "b";
      geometry.Entries = new List<SeriesEntry>();
      SeriesEntry site = new SeriesEntry();
      site.Items = new List<CloneableBase>();
      // In the example the outline traced is (0,75), (162.5,75), (162.5,25), (150,25), (175,0),
      // (200,25), (187.5,25), (187.5,100), (0,100).
      DataSeries2 moveStart = new DataSeries2();
      moveStart.Range = PathSegmentType.PathMove;
      LinkTarget pointStart = new LinkTarget();
      pointStart.Address = "l";
      pointStart.DisplayText = "y2";
      moveStart.Values.Add(pointStart);
      site.Items.Add(moveStart);
      DataSeries2 line1 = new DataSeries2();
      line1.Range = PathSegmentType.PathLine;
      LinkTarget point1 = new LinkTarget();
      point1.Address = "x2";
      point1.DisplayText = "y2";
      line1.Values.Add(point1);
      site.Items.Add(line1);
      DataSeries2 line2 = new DataSeries2();
      line2.Range = PathSegmentType.PathLine;
      LinkTarget point2 = new LinkTarget();
      point2.Address = "x2";
      point2.DisplayText = "y1";
      line2.Values.Add(point2);
      site.Items.Add(line2);
      DataSeries2 line3 = new DataSeries2();
      line3.Range = PathSegmentType.PathLine;
      LinkTarget point3 = new LinkTarget();
      point3.Address = "x1";
      point3.DisplayText = "y1";
      line3.Values.Add(point3);
      site.Items.Add(line3);
      DataSeries2 line4 = new DataSeries2();
      line4.Range = PathSegmentType.PathLine;
      LinkTarget point4 = new LinkTarget();
      point4.Address = "x3";
      point4.DisplayText = "t";
      line4.Values.Add(point4);
      site.Items.Add(line4);
      DataSeries2 line5 = new DataSeries2();
      line5.Range = PathSegmentType.PathLine;
      LinkTarget point5 = new LinkTarget();
      point5.Address = "r";
      point5.DisplayText = "y1";
      line5.Values.Add(point5);
      site.Items.Add(line5);
      DataSeries2 line6 = new DataSeries2();
      line6.Range = PathSegmentType.PathLine;
      LinkTarget point6 = new LinkTarget();
      point6.Address = "x4";
      point6.DisplayText = "y1";
      line6.Values.Add(point6);
      site.Items.Add(line6);
      DataSeries2 line7 = new DataSeries2();
      line7.Range = PathSegmentType.PathLine;
      LinkTarget point7 = new LinkTarget();
      point7.Address = "x4";
      point7.DisplayText = "b";
      line7.Values.Add(point7);
      site.Items.Add(line7);
      DataSeries2 line8 = new DataSeries2();
      line8.Range = PathSegmentType.PathLine;
      LinkTarget point8 = new LinkTarget();
      point8.Address = "l";
      point8.DisplayText = "b";
      line8.Values.Add(point8);
      site.Items.Add(line8);
      // Only this builder appends an OptionalExtension after its last line. Its last point (l, b)
      // lies directly below the start point (l, y2).
      OptionalExtension closeSegment = new OptionalExtension();
      site.Items.Add(closeSegment);
      geometry.Entries.Add(site);
      return geometry;
    }
  }
}
