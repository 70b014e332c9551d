/*
 * Builds one preset shape description as a ChartModel whose string fields hold DrawingML-style
 * guide formulas and point references: four default adjust values, derived guides, four adjust
 * entries, four connection sites, a text rectangle and one outline path. Nothing is computed here;
 * every guide name used by the later entries and the path (x1..x4, y1..y3, maxAdj1..maxAdj4) is
 * defined in the guide list, and evaluating them is left to the code that reads the model. The
 * path traces a box along the bottom edge topped by an upward arrow whose tip sits at the top
 * center.
 */
namespace GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;


internal partial class PresetGeometryFactory
{
    private ChartModel BuildGeometry13()
    {
        var geometry = new ChartModel();
        geometry.Items = new NameValueList();
        geometry.Items.Items = new List<NameValuePair>();
        // Default adjust values; the guides below clamp each one with pin before use, so an
        // out-of-range value is pulled into range rather than rejected.
        var adj1 = new NameValuePair();
        adj1.Name = "adj1";
        adj1.Value = "val 25000";
        geometry.Items.Items.Add(adj1);
        var adj2 = new NameValuePair();
        adj2.Name = "adj2";
        adj2.Value = "val 25000";
        geometry.Items.Items.Add(adj2);
        var adj3 = new NameValuePair();
        adj3.Name = "adj3";
        adj3.Value = "val 25000";
        geometry.Items.Items.Add(adj3);
        var adj4 = new NameValuePair();
        adj4.Name = "adj4";
        adj4.Value = "val 64977";
        geometry.Items.Items.Add(adj4);
        geometry.SecondaryItems = new NameValueList();
        geometry.SecondaryItems.Items = new List<NameValuePair>();
        var maxAdj2 = new NameValuePair();
        maxAdj2.Name = "maxAdj2";
        // Worked example with w=200 and h=100 (ss=100, hc=100): maxAdj2=100000, so a2 stays 25000
        // and dx1=25. Capping a2 here keeps dx1 at no more than half the width.
        maxAdj2.Value = "*/ 50000 w ss";
        geometry.SecondaryItems.Items.Add(maxAdj2);
        var a2 = new NameValuePair();
        a2.Name = "a2";
        a2.Value = "pin 0 adj2 maxAdj2";
        geometry.SecondaryItems.Items.Add(a2);
        var maxAdj1 = new NameValuePair();
        maxAdj1.Name = "maxAdj1";
        // Capping a1 at twice a2 keeps dx2 (ss*a1/200000) no larger than dx1, so the shaft is
        // never wider than the arrowhead; in the example a1=25000 gives dx2=12.5.
        maxAdj1.Value = "*/ a2 2 1";
        geometry.SecondaryItems.Items.Add(maxAdj1);
        var a1 = new NameValuePair();
        a1.Name = "a1";
        a1.Value = "pin 0 adj1 maxAdj1";
        geometry.SecondaryItems.Items.Add(a1);
        var maxAdj3 = new NameValuePair();
        maxAdj3.Name = "maxAdj3";
        maxAdj3.Value = "*/ 100000 h ss";
        geometry.SecondaryItems.Items.Add(maxAdj3);
        var a3 = new NameValuePair();
        a3.Name = "a3";
        a3.Value = "pin 0 adj3 maxAdj3";
        geometry.SecondaryItems.Items.Add(a3);
        var q2 = new NameValuePair();
        q2.Name = "q2";
        // q2 restates a3 relative to the height, and maxAdj4=100000-q2 keeps dy2 at most h-y1, so
        // y2 never rises above the arrowhead base y1. Example: q2=25000, maxAdj4=75000, and a4
        // stays 64977.
        q2.Value = "*/ a3 ss h";
        geometry.SecondaryItems.Items.Add(q2);
        var maxAdj4 = new NameValuePair();
        maxAdj4.Name = "maxAdj4";
        maxAdj4.Value = "+- 100000 0 q2";
        geometry.SecondaryItems.Items.Add(maxAdj4);
        var a4 = new NameValuePair();
        a4.Name = "a4";
        a4.Value = "pin 0 adj4 maxAdj4";
        geometry.SecondaryItems.Items.Add(a4);
        var dx1 = new NameValuePair();
        dx1.Name = "dx1";
        dx1.Value = "*/ ss a2 100000";
        geometry.SecondaryItems.Items.Add(dx1);
        var dx2 = new NameValuePair();
        dx2.Name = "dx2";
        dx2.Value = "*/ ss a1 200000";
        geometry.SecondaryItems.Items.Add(dx2);
        var x1 = new NameValuePair();
        x1.Name = "x1";
        // Example: x1=75, x2=87.5, x3=112.5 and x4=125, symmetric about hc.
        x1.Value = "+- hc 0 dx1";
        geometry.SecondaryItems.Items.Add(x1);
        var x2 = new NameValuePair();
        x2.Name = "x2";
        x2.Value = "+- hc 0 dx2";
        geometry.SecondaryItems.Items.Add(x2);
        var x3 = new NameValuePair();
        x3.Name = "x3";
        x3.Value = "+- hc dx2 0";
        geometry.SecondaryItems.Items.Add(x3);
        var x4 = new NameValuePair();
        x4.Name = "x4";
        x4.Value = "+- hc dx1 0";
        geometry.SecondaryItems.Items.Add(x4);
        var y1 = new NameValuePair();
        y1.Name = "y1";
        y1.Value = "*/ ss a3 100000";
        geometry.SecondaryItems.Items.Add(y1);
        var dy2 = new NameValuePair();
        dy2.Name = "dy2";
        dy2.Value = "*/ h a4 100000";
        geometry.SecondaryItems.Items.Add(dy2);
        var y2 = new NameValuePair();
        y2.Name = "y2";
        // Example: y1=25, dy2=64.977, y2=35.023, and y3=67.5115, halfway between the box top y2
        // and the bottom edge.
        y2.Value = "+- b 0 dy2";
        geometry.SecondaryItems.Items.Add(y2);
        var y3 = new NameValuePair();
        y3.Name = "y3";
        y3.Value = "+/ y2 b 2";
        geometry.SecondaryItems.Items.Add(y3);
        geometry.PlotDetails = new StyleList();
        geometry.PlotDetails.TextStyles = new List<TextStyle>();
        geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
        // Adjust entries: each stores its adjust name, the lower bound 0 and its max guide, the
        // same bounds the pin guides use, plus a position in Link with Address as the x guide and
        // DisplayText as the y guide. The first two fill FontFamily, FontSize and FontColor; the
        // last two fill FontStyle, Alignment and Spacing.
        var handle1 = new TextStyle();
        handle1.FontFamily = "adj1";
        handle1.FontSize = "0";
        handle1.FontColor = "maxAdj1";
        handle1.Link = new LinkTarget();
        handle1.Link.Address = "x2";
        handle1.Link.DisplayText = "y1";
        geometry.PlotDetails.TextStyles.Add(handle1);
        var handle2 = new TextStyle();
        handle2.FontFamily = "adj2";
        handle2.FontSize = "0";
        handle2.FontColor = "maxAdj2";
        handle2.Link = new LinkTarget();
        handle2.Link.Address = "x1";
        handle2.Link.DisplayText = "t";
        geometry.PlotDetails.TextStyles.Add(handle2);
        var handle3 = new TextStyle();
        handle3.FontStyle = "adj3";
        handle3.Alignment = "0";
        handle3.Spacing = "maxAdj3";
        handle3.Link = new LinkTarget();
        handle3.Link.Address = "r";
        handle3.Link.DisplayText = "y1";
        geometry.PlotDetails.TextStyles.Add(handle3);
        var handle4 = new TextStyle();
        handle4.FontStyle = "adj4";
        handle4.Alignment = "0";
        handle4.Spacing = "maxAdj4";
        handle4.Link = new LinkTarget();
        handle4.Link.Address = "l";
        handle4.Link.DisplayText = "y2";
        geometry.PlotDetails.TextStyles.Add(handle4);
        geometry.LegendDetails = new StyleSet();
        geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
        // Connection sites: Name holds an angle guide and Link the point, giving the arrow tip at
        // top center, the left and right sides at height y3, and the bottom center.
        var connection1 = new LinkedStyle();
        connection1.Name = "3cd4";
        connection1.Link = new LinkTarget();
        connection1.Link.Address = "hc";
        connection1.Link.DisplayText = "t";
        geometry.LegendDetails.LinkedStyles.Add(connection1);
        var connection2 = new LinkedStyle();
        connection2.Name = "cd2";
        connection2.Link = new LinkTarget();
        connection2.Link.Address = "l";
        connection2.Link.DisplayText = "y3";
        geometry.LegendDetails.LinkedStyles.Add(connection2);
        var connection3 = new LinkedStyle();
        connection3.Name = "cd4";
        connection3.Link = new LinkTarget();
        connection3.Link.Address = "hc";
        connection3.Link.DisplayText = "b";
        geometry.LegendDetails.LinkedStyles.Add(connection3);
        var connection4 = new LinkedStyle();
        connection4.Name = "0";
        connection4.Link = new LinkTarget();
        connection4.Link.Address = "r";
        connection4.Link.DisplayText = "y3";
        geometry.LegendDetails.LinkedStyles.Add(connection4);
        // Text area spans l,y2 to r,b, the box below the arrowhead, with left, top, right and
        // bottom stored in Family, Size, Color and Style in that order.
        geometry.TitleText = new FontSettings();
        geometry.TitleText.Family = "l";
        geometry.TitleText.Size = "y2";
        geometry.TitleText.Color = "r";
        geometry.TitleText.Style = "b";
        geometry.Entries = new List<SeriesEntry>();
        var path = new SeriesEntry();
        path.Items = new List<CloneableBase>();
        // Points use Address for the x guide and DisplayText for the y guide. From l,y2 the path
        // runs right to the shaft, up its left side to y1, out to the head's left corner, to the
        // tip, mirrors that down the right side, then goes around the box to r,b and l,b.
        var moveTo = new DataSeries2();
        moveTo.Range = PathSegmentType.PathMove;
        var point1 = new LinkTarget();
        point1.Address = "l";
        point1.DisplayText = "y2";
        moveTo.Values.Add(point1);
        path.Items.Add(moveTo);
        var lineTo1 = new DataSeries2();
        lineTo1.Range = PathSegmentType.PathLine;
        var point2 = new LinkTarget();
        point2.Address = "x2";
        point2.DisplayText = "y2";
        lineTo1.Values.Add(point2);
        path.Items.Add(lineTo1);
        var lineTo2 = new DataSeries2();
        lineTo2.Range = PathSegmentType.PathLine;
        var point3 = new LinkTarget();
        point3.Address = "x2";
        point3.DisplayText = "y1";
        lineTo2.Values.Add(point3);
        path.Items.Add(lineTo2);
        var lineTo3 = new DataSeries2();
        lineTo3.Range = PathSegmentType.PathLine;
        var point4 = new LinkTarget();
        point4.Address = "x1";
        point4.DisplayText = "y1";
        lineTo3.Values.Add(point4);
        path.Items.Add(lineTo3);
        var lineTo4 = new DataSeries2();
        lineTo4.Range = PathSegmentType.PathLine;
        var point5 = new LinkTarget();
        point5.Address = "hc";
        point5.DisplayText = "t";
        lineTo4.Values.Add(point5);
        path.Items.Add(lineTo4);
        var lineTo5 = new DataSeries2();
        lineTo5.Range = PathSegmentType.PathLine;
        var point6 = new LinkTarget();
        point6.Address = "x4";
        point6.DisplayText = "y1";
        lineTo5.Values.Add(point6);
        path.Items.Add(lineTo5);
        var lineTo6 = new DataSeries2();
        lineTo6.Range = PathSegmentType.PathLine;
        var point7 = new LinkTarget();
        point7.Address = "x3";
        point7.DisplayText = "y1";
        lineTo6.Values.Add(point7);
        path.Items.Add(lineTo6);
        var lineTo7 = new DataSeries2();
        lineTo7.Range = PathSegmentType.PathLine;
        var point8 = new LinkTarget();
        point8.Address = "x3";
        point8.DisplayText = "y2";
        lineTo7.Values.Add(point8);
        path.Items.Add(lineTo7);
        var lineTo8 = new DataSeries2();
        lineTo8.Range = PathSegmentType.PathLine;
        var point9 = new LinkTarget();
        point9.Address = "r";
        point9.DisplayText = "y2";
        lineTo8.Values.Add(point9);
        path.Items.Add(lineTo8);
        var lineTo9 = new DataSeries2();
        lineTo9.Range = PathSegmentType.PathLine;
        var point10 = new LinkTarget();
        point10.Address = "r";
        point10.DisplayText = "b";
        lineTo9.Values.Add(point10);
        path.Items.Add(lineTo9);
        var lineTo10 = new DataSeries2();
        lineTo10.Range = PathSegmentType.PathLine;
        var point11 = new LinkTarget();
        point11.Address = "l";
        point11.DisplayText = "b";
        lineTo10.Values.Add(point11);
        path.Items.Add(lineTo10);
        // The last item holds no point and follows the final segment to l,b; no line segment of
        // its own returns to the starting point l,y2.
        var close = new OptionalExtension();
        path.Items.Add(close);
        geometry.Entries.Add(path);
        // Every object in the model is created in this call, so each call returns a separate
        // instance.
        return geometry;
    }
}
