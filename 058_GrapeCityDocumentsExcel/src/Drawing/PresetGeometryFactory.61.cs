/*
 * Builds two preset shape geometries as in-memory models whose string fields hold DrawingML-style
 * guide formulas and guide names rather than numbers. Each method fills one ChartModel in the same
 * sequence: default adjust values in Items, derived guides in SecondaryItems, drag handles in
 * PlotDetails.TextStyles, connection points in LegendDetails.LinkedStyles, a text area in
 * TitleText, and one closed outline in Entries. Points are pairs of names, with the x name in
 * Address and the y name in DisplayText, resolved against built-in names such as l, r, t, b and vc
 * and the guides above. The methods share no state, and each call returns a new model, so a caller
 * can change the result without affecting later calls.
 */
#nullable disable

namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  
internal partial class PresetGeometryFactory
{
            /// <summary>
            /// Produces an arrow whose tip sits at the left middle (l,vc) and whose straight shaft
            /// runs to the right edge. adj1 sets the shaft thickness as a share of h, and adj2 sets
            /// the head length as a share of ss.
            /// </summary>
            private ChartModel CreateGeometryWithTwoAdjustments()
    {
      ChartModel geometry = new ChartModel();
      geometry.Items = new NameValueList();
      geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
      NameValuePair adj1 = new NameValuePair();
      adj1.Name = "adj1";
      // Adjust defaults are written as "val n". Here 50000 is half of the 100000 cap that a1 is
      // pinned to, so by default the shaft is half the height.
      adj1.Value = "val 50000";
      geometry.Items.Items.Add(adj1);
      NameValuePair adj2 = new NameValuePair();
      adj2.Name = "adj2";
      adj2.Value = "val 50000";
      geometry.Items.Items.Add(adj2);
      // Every guide refers only to built-in names or to guides listed above it, so new guides must
      // be placed after everything they use.
      geometry.SecondaryItems = new NameValueList();
      geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
      NameValuePair maxAdj2 = new NameValuePair();
      maxAdj2.Name = "maxAdj2";
      maxAdj2.Value = "*/ 100000 w ss";
      geometry.SecondaryItems.Items.Add(maxAdj2);
      NameValuePair a1 = new NameValuePair();
      a1.Name = "a1";
      // Capping a1 at 100000 limits dy1 = h*a1/200000 to h/2, which keeps y1 and y2 inside t..b.
      a1.Value = "pin 0 adj1 100000";
      geometry.SecondaryItems.Items.Add(a1);
      NameValuePair a2 = new NameValuePair();
      a2.Name = "a2";
      a2.Value = "pin 0 adj2 maxAdj2";
      geometry.SecondaryItems.Items.Add(a2);
      NameValuePair dx2 = new NameValuePair();
      dx2.Name = "dx2";
      // Worked example with l=0, w=200, h=100, ss=100 and vc=hd2=50: maxAdj2=200000, a2=50000,
      // dx2=50 and x2=50; a1=50000, dy1=25, y1=25 and y2=75.
      dx2.Value = "*/ ss a2 100000";
      geometry.SecondaryItems.Items.Add(dx2);
      NameValuePair x2 = new NameValuePair();
      x2.Name = "x2";
      x2.Value = "+- l dx2 0";
      geometry.SecondaryItems.Items.Add(x2);
      NameValuePair dy1 = new NameValuePair();
      dy1.Name = "dy1";
      dy1.Value = "*/ h a1 200000";
      geometry.SecondaryItems.Items.Add(dy1);
      NameValuePair y1 = new NameValuePair();
      y1.Name = "y1";
      y1.Value = "+- vc 0 dy1";
      geometry.SecondaryItems.Items.Add(y1);
      NameValuePair y2 = new NameValuePair();
      y2.Name = "y2";
      y2.Value = "+- vc dy1 0";
      geometry.SecondaryItems.Items.Add(y2);
      NameValuePair dx1 = new NameValuePair();
      dx1.Name = "dx1";
      // Scaling dx2 by y1/hd2 places x1 = x2-dx1 where the head's upper edge, running from (l,vc)
      // to (x2,t), crosses y1. In the example dx1=25*50/50=25 and x1=25, the midpoint of that
      // edge.
      dx1.Value = "*/ y1 dx2 hd2";
      geometry.SecondaryItems.Items.Add(dx1);
      NameValuePair x1 = new NameValuePair();
      x1.Name = "x1";
      x1.Value = "+- x2  0 dx1";
      geometry.SecondaryItems.Items.Add(x1);
      geometry.PlotDetails = new StyleList();
      geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
      geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
      // handle1 carries adj1 with the same 0 and 100000 bounds that a1 is pinned to. It sits at
      // (r,y1), the shaft's top right corner, so its guide drives a y coordinate.
      TextStyle handle1 = new TextStyle();
      handle1.FontStyle = "adj1";
      handle1.Alignment = "0";
      handle1.Spacing = "100000";
      handle1.Link = new LinkTarget();
      handle1.Link.Address = "r";
      handle1.Link.DisplayText = "y1";
      geometry.PlotDetails.TextStyles.Add(handle1);
      // handle2 stores its guide and bounds in FontFamily, FontSize and FontColor instead. Like
      // a2, it is bounded by maxAdj2, and it sits at the head's top corner (x2,t), whose x it
      // controls.
      TextStyle handle2 = new TextStyle();
      handle2.FontFamily = "adj2";
      handle2.FontSize = "0";
      handle2.FontColor = "maxAdj2";
      handle2.Link = new LinkTarget();
      handle2.Link.Address = "x2";
      handle2.Link.DisplayText = "t";
      geometry.PlotDetails.TextStyles.Add(handle2);
      // Four connection points: the head's top and bottom corners at x2, the tip at (l,vc) and the
      // shaft's end at (r,vc), each with a constant Name string from the guide vocabulary.
      geometry.LegendDetails = new StyleSet();
      geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<LinkedStyle>();
      LinkedStyle siteTop = new LinkedStyle();
      siteTop.Name = "3cd4";
      siteTop.Link = new LinkTarget();
      siteTop.Link.Address = "x2";
      siteTop.Link.DisplayText = "t";
      geometry.LegendDetails.LinkedStyles.Add(siteTop);
      LinkedStyle siteLeft = new LinkedStyle();
      siteLeft.Name = "cd2";
      siteLeft.Link = new LinkTarget();
      siteLeft.Link.Address = "l";
      siteLeft.Link.DisplayText = "vc";
      geometry.LegendDetails.LinkedStyles.Add(siteLeft);
      LinkedStyle siteBottom = new LinkedStyle();
      siteBottom.Name = "cd4";
      siteBottom.Link = new LinkTarget();
      siteBottom.Link.Address = "x2";
      siteBottom.Link.DisplayText = "b";
      geometry.LegendDetails.LinkedStyles.Add(siteBottom);
      LinkedStyle siteRight = new LinkedStyle();
      siteRight.Name = "0";
      siteRight.Link = new LinkTarget();
      siteRight.Link.Address = "r";
      siteRight.Link.DisplayText = "vc";
      geometry.LegendDetails.LinkedStyles.Add(siteRight);
      // The text area runs from x1 on the head's slope to r, between the shaft edges y1 and y2,
      // listed in left, top, right, bottom order.
      geometry.TitleText = new FontSettings();
      geometry.TitleText.Family = "x1";
      geometry.TitleText.Size = "y1";
      geometry.TitleText.Color = "r";
      geometry.TitleText.Style = "y2";
      // The outline visits the tip, head top, shaft top-left, shaft top-right, shaft bottom-right,
      // shaft bottom-left and head bottom. Each segment holds one point, and its Range marks it as
      // a move or a line.
      geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
      SeriesEntry path = new SeriesEntry();
      path.Items = new System.Collections.Generic.List<CloneableBase>();
      DataSeries2 moveTo = new DataSeries2();
      moveTo.Range = PathSegmentType.PathMove;
      LinkTarget point1 = new LinkTarget();
      point1.Address = "l";
      point1.DisplayText = "vc";
      moveTo.Values.Add(point1);
      path.Items.Add(moveTo);
      DataSeries2 lineTo1 = new DataSeries2();
      lineTo1.Range = PathSegmentType.PathLine;
      LinkTarget point2 = new LinkTarget();
      point2.Address = "x2";
      point2.DisplayText = "t";
      lineTo1.Values.Add(point2);
      path.Items.Add(lineTo1);
      DataSeries2 lineTo2 = new DataSeries2();
      lineTo2.Range = PathSegmentType.PathLine;
      LinkTarget point3 = new LinkTarget();
      point3.Address = "x2";
      point3.DisplayText = "y1";
      lineTo2.Values.Add(point3);
      path.Items.Add(lineTo2);
      DataSeries2 lineTo3 = new DataSeries2();
      lineTo3.Range = PathSegmentType.PathLine;
      LinkTarget point4 = new LinkTarget();
      point4.Address = "r";
      point4.DisplayText = "y1";
      lineTo3.Values.Add(point4);
      path.Items.Add(lineTo3);
      DataSeries2 lineTo4 = new DataSeries2();
      lineTo4.Range = PathSegmentType.PathLine;
      LinkTarget point5 = new LinkTarget();
      point5.Address = "r";
      point5.DisplayText = "y2";
      lineTo4.Values.Add(point5);
      path.Items.Add(lineTo4);
      DataSeries2 lineTo5 = new DataSeries2();
      lineTo5.Range = PathSegmentType.PathLine;
      LinkTarget point6 = new LinkTarget();
      point6.Address = "x2";
      point6.DisplayText = "y2";
      lineTo5.Values.Add(point6);
      path.Items.Add(lineTo5);
      DataSeries2 lineTo6 = new DataSeries2();
      lineTo6.Range = PathSegmentType.PathLine;
      LinkTarget point7 = new LinkTarget();
      point7.Address = "x2";
      point7.DisplayText = "b";
      lineTo6.Values.Add(point7);
      path.Items.Add(lineTo6);
      // This last item carries no point and ends the figure, so the edge from the head's bottom
      // corner back to the tip completes the head.
      OptionalExtension close = new OptionalExtension();
      path.Items.Add(close);
      geometry.Entries.Add(path);
      return geometry;
    }

            /// <summary>
            /// Produces a box on the right joined to a left-pointing arrow. adj1 sets the shaft
            /// thickness, adj2 the head thickness, adj3 the head length and adj4 the box width as a
            /// share of w. The cap on adj1 depends on a2, so a2 must be resolved before a1.
            /// </summary>
            private ChartModel CreateGeometryWithFourAdjustments()
    {
      ChartModel geometry = new ChartModel();
      geometry.Items = new NameValueList();
      geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
      NameValuePair adj1 = new NameValuePair();
      adj1.Name = "adj1";
      adj1.Value = "val 25000";
      geometry.Items.Items.Add(adj1);
      NameValuePair adj2 = new NameValuePair();
      adj2.Name = "adj2";
      adj2.Value = "val 25000";
      geometry.Items.Items.Add(adj2);
      NameValuePair adj3 = new NameValuePair();
      adj3.Name = "adj3";
      adj3.Value = "val 25000";
      geometry.Items.Items.Add(adj3);
      NameValuePair adj4 = new NameValuePair();
      adj4.Name = "adj4";
      // 64977 is the default box-width share of w; with w=400 it gives dx2 of about 259.9.
      adj4.Value = "val 64977";
      geometry.Items.Items.Add(adj4);
      geometry.SecondaryItems = new NameValueList();
      geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
      NameValuePair maxAdj2 = new NameValuePair();
      maxAdj2.Name = "maxAdj2";
      // maxAdj2 = 50000*h/ss caps dy1 = ss*a2/100000 at h/2, which keeps the head within t..b.
      maxAdj2.Value = "*/ 50000 h ss";
      geometry.SecondaryItems.Items.Add(maxAdj2);
      NameValuePair a2 = new NameValuePair();
      a2.Name = "a2";
      a2.Value = "pin 0 adj2 maxAdj2";
      geometry.SecondaryItems.Items.Add(a2);
      NameValuePair maxAdj1 = new NameValuePair();
      maxAdj1.Name = "maxAdj1";
      // Doubling a2 for maxAdj1 keeps dy2 = ss*a1/200000 no larger than dy1. As a result the shaft
      // is never thicker than the head, and y1<=y2 and y3<=y4 always hold.
      maxAdj1.Value = "*/ a2 2 1";
      geometry.SecondaryItems.Items.Add(maxAdj1);
      NameValuePair a1 = new NameValuePair();
      a1.Name = "a1";
      a1.Value = "pin 0 adj1 maxAdj1";
      geometry.SecondaryItems.Items.Add(a1);
      NameValuePair maxAdj3 = new NameValuePair();
      maxAdj3.Name = "maxAdj3";
      maxAdj3.Value = "*/ 100000 w ss";
      geometry.SecondaryItems.Items.Add(maxAdj3);
      NameValuePair a3 = new NameValuePair();
      a3.Name = "a3";
      a3.Value = "pin 0 adj3 maxAdj3";
      geometry.SecondaryItems.Items.Add(a3);
      NameValuePair q2 = new NameValuePair();
      q2.Name = "q2";
      // q2 restates x1 as a share of w (a3*ss/w). maxAdj4 = 100000 - q2 therefore limits dx2 to w
      // - x1, which keeps the box's left edge x2 at or to the right of the head's base x1 when l
      // is 0.
      q2.Value = "*/ a3 ss w";
      geometry.SecondaryItems.Items.Add(q2);
      NameValuePair maxAdj4 = new NameValuePair();
      maxAdj4.Name = "maxAdj4";
      // Because maxAdj4 derives from a3, widening the head shrinks the largest box width allowed.
      maxAdj4.Value = "+- 100000 0 q2";
      geometry.SecondaryItems.Items.Add(maxAdj4);
      NameValuePair a4 = new NameValuePair();
      a4.Name = "a4";
      a4.Value = "pin 0 adj4 maxAdj4";
      geometry.SecondaryItems.Items.Add(a4);
      NameValuePair dy1 = new NameValuePair();
      dy1.Name = "dy1";
      // Worked example with w=400, h=100, ss=100 and vc=50 under the defaults: maxAdj2=50000,
      // a2=25000, maxAdj1=50000, a1=25000, q2=6250, maxAdj4=93750, a4=64977, dy1=25 and dy2=12.5.
      dy1.Value = "*/ ss a2 100000";
      geometry.SecondaryItems.Items.Add(dy1);
      NameValuePair dy2 = new NameValuePair();
      dy2.Name = "dy2";
      dy2.Value = "*/ ss a1 200000";
      geometry.SecondaryItems.Items.Add(dy2);
      // The four y levels, from top to bottom, are head top y1=25, shaft top y2=37.5, shaft bottom
      // y3=62.5 and head bottom y4=75 in the example.
      NameValuePair y1 = new NameValuePair();
      y1.Name = "y1";
      y1.Value = "+- vc 0 dy1";
      geometry.SecondaryItems.Items.Add(y1);
      NameValuePair y2 = new NameValuePair();
      y2.Name = "y2";
      y2.Value = "+- vc 0 dy2";
      geometry.SecondaryItems.Items.Add(y2);
      NameValuePair y3 = new NameValuePair();
      y3.Name = "y3";
      y3.Value = "+- vc dy2 0";
      geometry.SecondaryItems.Items.Add(y3);
      NameValuePair y4 = new NameValuePair();
      y4.Name = "y4";
      y4.Value = "+- vc dy1 0";
      geometry.SecondaryItems.Items.Add(y4);
      NameValuePair x1 = new NameValuePair();
      x1.Name = "x1";
      // x1 is measured from 0 using ss rather than w, which is why maxAdj3 scales by w/ss: at the
      // cap, x1 equals w.
      x1.Value = "*/ ss a3 100000";
      geometry.SecondaryItems.Items.Add(x1);
      NameValuePair dx2 = new NameValuePair();
      dx2.Name = "dx2";
      // dx2 is the box width measured back from r. In the example dx2=259.908, x2=140.092, and x3,
      // the box's horizontal middle, is 270.046.
      dx2.Value = "*/ w a4 100000";
      geometry.SecondaryItems.Items.Add(dx2);
      NameValuePair x2 = new NameValuePair();
      x2.Name = "x2";
      x2.Value = "+- r 0 dx2";
      geometry.SecondaryItems.Items.Add(x2);
      NameValuePair x3 = new NameValuePair();
      x3.Name = "x3";
      x3.Value = "+/ x2 r 2";
      geometry.SecondaryItems.Items.Add(x3);
      geometry.PlotDetails = new StyleList();
      geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
      geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
      // handle1 sits at (x1,y2), where the shaft's top meets the head. Its upper bound is the
      // guide maxAdj1 rather than a literal, so the bound moves with adj2.
      TextStyle handle1 = new TextStyle();
      handle1.FontStyle = "adj1";
      handle1.Alignment = "0";
      handle1.Spacing = "maxAdj1";
      handle1.Link = new LinkTarget();
      handle1.Link.Address = "x1";
      handle1.Link.DisplayText = "y2";
      geometry.PlotDetails.TextStyles.Add(handle1);
      // handle2 at (l,y1) shares its x with the tip and its y with the head's top corner.
      TextStyle handle2 = new TextStyle();
      handle2.FontStyle = "adj2";
      handle2.Alignment = "0";
      handle2.Spacing = "maxAdj2";
      handle2.Link = new LinkTarget();
      handle2.Link.Address = "l";
      handle2.Link.DisplayText = "y1";
      geometry.PlotDetails.TextStyles.Add(handle2);
      // handle3 uses the FontFamily trio, like the first method's adj2 handle, and sits on the top
      // edge at x1.
      TextStyle handle3 = new TextStyle();
      handle3.FontFamily = "adj3";
      handle3.FontSize = "0";
      handle3.FontColor = "maxAdj3";
      handle3.Link = new LinkTarget();
      handle3.Link.Address = "x1";
      handle3.Link.DisplayText = "t";
      geometry.PlotDetails.TextStyles.Add(handle3);
      // handle4 sits at the box's bottom-left corner (x2,b) and is bounded by maxAdj4, which moves
      // as adj3 changes.
      TextStyle handle4 = new TextStyle();
      handle4.FontFamily = "adj4";
      handle4.FontSize = "0";
      handle4.FontColor = "maxAdj4";
      handle4.Link = new LinkTarget();
      handle4.Link.Address = "x2";
      handle4.Link.DisplayText = "b";
      geometry.PlotDetails.TextStyles.Add(handle4);
      // The top and bottom connection points use x3, so they stay centred on the box as adj4
      // changes. The left point is the tip and the right point lies on the box's right edge.
      geometry.LegendDetails = new StyleSet();
      geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<LinkedStyle>();
      LinkedStyle siteTop = new LinkedStyle();
      siteTop.Name = "3cd4";
      siteTop.Link = new LinkTarget();
      siteTop.Link.Address = "x3";
      siteTop.Link.DisplayText = "t";
      geometry.LegendDetails.LinkedStyles.Add(siteTop);
      LinkedStyle siteLeft = new LinkedStyle();
      siteLeft.Name = "cd2";
      siteLeft.Link = new LinkTarget();
      siteLeft.Link.Address = "l";
      siteLeft.Link.DisplayText = "vc";
      geometry.LegendDetails.LinkedStyles.Add(siteLeft);
      LinkedStyle siteBottom = new LinkedStyle();
      siteBottom.Name = "cd4";
      siteBottom.Link = new LinkTarget();
      siteBottom.Link.Address = "x3";
      siteBottom.Link.DisplayText = "b";
      geometry.LegendDetails.LinkedStyles.Add(siteBottom);
      LinkedStyle siteRight = new LinkedStyle();
      siteRight.Name = "0";
      siteRight.Link = new LinkTarget();
      siteRight.Link.Address = "r";
      siteRight.Link.DisplayText = "vc";
      geometry.LegendDetails.LinkedStyles.Add(siteRight);
      // The text area is the box alone: x2, t, r, b.
      geometry.TitleText = new FontSettings();
      geometry.TitleText.Family = "x2";
      geometry.TitleText.Size = "t";
      geometry.TitleText.Color = "r";
      geometry.TitleText.Style = "b";
      geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
      SeriesEntry path = new SeriesEntry();
      path.Items = new System.Collections.Generic.List<CloneableBase>();
      // The outline runs from the tip to the head top and along the shaft top from x1 to x2. It
      // then goes up the box's left edge to t, around the box's right side, back to (x2,b), and
      // mirrors the shaft and head below vc.
      DataSeries2 moveTo = new DataSeries2();
      moveTo.Range = PathSegmentType.PathMove;
      LinkTarget point1 = new LinkTarget();
      point1.Address = "l";
      point1.DisplayText = "vc";
      moveTo.Values.Add(point1);
      path.Items.Add(moveTo);
      DataSeries2 lineTo1 = new DataSeries2();
      lineTo1.Range = PathSegmentType.PathLine;
      LinkTarget point2 = new LinkTarget();
      point2.Address = "x1";
      point2.DisplayText = "y1";
      lineTo1.Values.Add(point2);
      path.Items.Add(lineTo1);
      DataSeries2 lineTo2 = new DataSeries2();
      lineTo2.Range = PathSegmentType.PathLine;
      LinkTarget point3 = new LinkTarget();
      point3.Address = "x1";
      point3.DisplayText = "y2";
      lineTo2.Values.Add(point3);
      path.Items.Add(lineTo2);
      DataSeries2 lineTo3 = new DataSeries2();
      lineTo3.Range = PathSegmentType.PathLine;
      LinkTarget point4 = new LinkTarget();
      point4.Address = "x2";
      point4.DisplayText = "y2";
      lineTo3.Values.Add(point4);
      path.Items.Add(lineTo3);
      DataSeries2 lineTo4 = new DataSeries2();
      lineTo4.Range = PathSegmentType.PathLine;
      LinkTarget point5 = new LinkTarget();
      point5.Address = "x2";
      point5.DisplayText = "t";
      lineTo4.Values.Add(point5);
      path.Items.Add(lineTo4);
      DataSeries2 lineTo5 = new DataSeries2();
      lineTo5.Range = PathSegmentType.PathLine;
      LinkTarget point6 = new LinkTarget();
      point6.Address = "r";
      point6.DisplayText = "t";
      lineTo5.Values.Add(point6);
      path.Items.Add(lineTo5);
      DataSeries2 lineTo6 = new DataSeries2();
      lineTo6.Range = PathSegmentType.PathLine;
      LinkTarget point7 = new LinkTarget();
      point7.Address = "r";
      point7.DisplayText = "b";
      lineTo6.Values.Add(point7);
      path.Items.Add(lineTo6);
      DataSeries2 lineTo7 = new DataSeries2();
      lineTo7.Range = PathSegmentType.PathLine;
      LinkTarget point8 = new LinkTarget();
      point8.Address = "x2";
      point8.DisplayText = "b";
      lineTo7.Values.Add(point8);
      path.Items.Add(lineTo7);
      DataSeries2 lineTo8 = new DataSeries2();
      lineTo8.Range = PathSegmentType.PathLine;
      LinkTarget point9 = new LinkTarget();
      point9.Address = "x2";
      point9.DisplayText = "y3";
      lineTo8.Values.Add(point9);
      path.Items.Add(lineTo8);
      DataSeries2 lineTo9 = new DataSeries2();
      lineTo9.Range = PathSegmentType.PathLine;
      LinkTarget point10 = new LinkTarget();
      point10.Address = "x1";
      point10.DisplayText = "y3";
      lineTo9.Values.Add(point10);
      path.Items.Add(lineTo9);
      DataSeries2 lineTo10 = new DataSeries2();
      lineTo10.Range = PathSegmentType.PathLine;
      LinkTarget point11 = new LinkTarget();
      point11.Address = "x1";
      point11.DisplayText = "y4";
      lineTo10.Values.Add(point11);
      path.Items.Add(lineTo10);
      // This closing item returns from the head's bottom corner (x1,y4) to the tip.
      OptionalExtension close = new OptionalExtension();
      path.Items.Add(close);
      geometry.Entries.Add(path);
      return geometry;
    }
  }
}
