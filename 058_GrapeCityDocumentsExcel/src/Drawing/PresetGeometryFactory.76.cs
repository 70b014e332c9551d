namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {

        #region Drawing

        /// <summary>
        /// Builds a right-pointing arrow whose tail is cut by a V notch. The path runs from the
        /// shaft's left end to the head base at x2, up to the top, out to the tip at (r, vc), down
        /// to the bottom, back along the shaft and in to the notch point (x1, vc). adj1 sets the
        /// shaft thickness as a share of height, and adj2 sets the head length as a share of ss.
        /// </summary>
        private ChartModel CreateTwoAdjustGeometry3()
        {
            var geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // Both adjust values default to 50000, which is half in the 100000-based units that
            // the guides below divide by.
            var adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 50000";
            geometry.Items.Items.Add(adjust1);
            var adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val 50000";
            geometry.Items.Items.Add(adjust2);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // maxAdj2 is 100000*w/ss. For a box with w=200 and h=100, ss=100 gives maxAdj2=200000,
            // so a2 may grow until dx2 equals the full width.
            var maxAdj2Guide = new NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            maxAdj2Guide.Value = "*/ 100000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj2Guide);
            // The pins clamp the raw adjust values before any use. a1 stays in [0, 100000], so the
            // shaft never exceeds the height, and a2 stays in [0, maxAdj2], so the head never
            // exceeds the width.
            var a1Guide = new NameValuePair();
            a1Guide.Name = "a1";
            a1Guide.Value = "pin 0 adj1 100000";
            geometry.SecondaryItems.Items.Add(a1Guide);
            var a2Guide = new NameValuePair();
            a2Guide.Name = "a2";
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            geometry.SecondaryItems.Items.Add(a2Guide);
            // Traced with w=200, h=100 and the defaults: dx2 = 100*50000/100000 = 50 and x2 = 150;
            // dy1 = 100*50000/200000 = 25, so y1 = 50-25 = 25 and y2 = 75; hd2 = 50, so x1 =
            // 25*50/50 = 25 and x3 = 175.
            var dx2Guide = new NameValuePair();
            dx2Guide.Name = "dx2";
            dx2Guide.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(dx2Guide);
            var x2Guide = new NameValuePair();
            x2Guide.Name = "x2";
            x2Guide.Value = "+- r 0 dx2";
            geometry.SecondaryItems.Items.Add(x2Guide);
            var dy1Guide = new NameValuePair();
            dy1Guide.Name = "dy1";
            dy1Guide.Value = "*/ h a1 200000";
            geometry.SecondaryItems.Items.Add(dy1Guide);
            var y1Guide = new NameValuePair();
            y1Guide.Name = "y1";
            y1Guide.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(y1Guide);
            var y2Guide = new NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(y2Guide);
            // x1/dy1 equals dx2/hd2, so the notch edges run parallel to the head edges. Every
            // guide refers only to box names or guides listed above it, so keep that order when
            // adding guides.
            var x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "*/ dy1 dx2 hd2";
            geometry.SecondaryItems.Items.Add(x1Guide);
            var x3Guide = new NameValuePair();
            x3Guide.Name = "x3";
            x3Guide.Value = "+- r 0 x1";
            geometry.SecondaryItems.Items.Add(x3Guide);
            // ParagraphStyles is left as an empty list, and only TextStyles receives handles.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // This handle keeps adj1 with the range 0..100000 in FontStyle, Alignment and Spacing,
            // matching a1's pin, and sits at (r, y1). The second handle uses FontFamily, FontSize
            // and FontColor instead, so the two fill different property groups.
            var handle1 = new TextStyle();
            handle1.FontStyle = "adj1";
            handle1.Alignment = "0";
            handle1.Spacing = "100000";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "r";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // Range 0..maxAdj2 repeats a2's pin. The handle sits at (x2, t), the top corner of the
            // head.
            var handle2 = new TextStyle();
            handle2.FontFamily = "adj2";
            handle2.FontSize = "0";
            handle2.FontColor = "maxAdj2";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle2);

            // Each connection point is named by direction and matches a path vertex: "3cd4" at the
            // head's top corner, "cd2" at the notch, "cd4" at the head's bottom corner and "0" at
            // the tip.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var connection1 = new LinkedStyle();
            connection1.Name = "3cd4";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "x2";
            connection1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            var connection2 = new LinkedStyle();
            connection2.Name = "cd2";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "x1";
            connection2.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            var connection3 = new LinkedStyle();
            connection3.Name = "cd4";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "x2";
            connection3.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            var connection4 = new LinkedStyle();
            connection4.Name = "0";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "r";
            connection4.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection4);

            // Across both methods these four slots hold the left, top, right and bottom guides of
            // the text rectangle. Here the rectangle spans x1 to x3 across and the shaft band y1
            // to y2 down, which is 25..175 by 25..75 in the trace above.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x1";
            geometry.TitleText.Size = "y1";
            geometry.TitleText.Color = "x3";
            geometry.TitleText.Style = "y2";

            // There is one path, made of a move, seven lines and a close, which visits the eight
            // outline corners in order.
            geometry.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // Each point uses Address as its x guide and DisplayText as its y guide, while Range
            // chooses a move or a line segment.
            var moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            var movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "y1";
            moveTo.Values.Add(movePoint);
            path.Items.Add(moveTo);

            var lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            var linePoint1 = new LinkTarget();
            linePoint1.Address = "x2";
            linePoint1.DisplayText = "y1";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add(lineTo1);

            var lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            var linePoint2 = new LinkTarget();
            linePoint2.Address = "x2";
            linePoint2.DisplayText = "t";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add(lineTo2);

            // The tip at (r, vc) lies on the vertical centre, midway between the top and bottom
            // corners of the head.
            var lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            var linePoint3 = new LinkTarget();
            linePoint3.Address = "r";
            linePoint3.DisplayText = "vc";
            lineTo3.Values.Add(linePoint3);
            path.Items.Add(lineTo3);

            var lineTo4 = new DataSeries2();
            lineTo4.Range = PathSegmentType.PathLine;
            var linePoint4 = new LinkTarget();
            linePoint4.Address = "x2";
            linePoint4.DisplayText = "b";
            lineTo4.Values.Add(linePoint4);
            path.Items.Add(lineTo4);

            var lineTo5 = new DataSeries2();
            lineTo5.Range = PathSegmentType.PathLine;
            var linePoint5 = new LinkTarget();
            linePoint5.Address = "x2";
            linePoint5.DisplayText = "y2";
            lineTo5.Values.Add(linePoint5);
            path.Items.Add(lineTo5);

            // This segment returns along the lower shaft edge to the left side, and the next goes
            // in to the notch before the close.
            var lineTo6 = new DataSeries2();
            lineTo6.Range = PathSegmentType.PathLine;
            var linePoint6 = new LinkTarget();
            linePoint6.Address = "l";
            linePoint6.DisplayText = "y2";
            lineTo6.Values.Add(linePoint6);
            path.Items.Add(lineTo6);

            var lineTo7 = new DataSeries2();
            lineTo7.Range = PathSegmentType.PathLine;
            var linePoint7 = new LinkTarget();
            linePoint7.Address = "x1";
            linePoint7.DisplayText = "vc";
            lineTo7.Values.Add(linePoint7);
            path.Items.Add(lineTo7);

            // The close element holds no point and is appended after the last line, so it must
            // stay last in Items.
            var closePath = new OptionalExtension();
            path.Items.Add(closePath);

            geometry.Entries.Add(path);

            return geometry;
        }

        /// <summary>
        /// Builds an eight-sided outline whose four corners are cut off by x1. The path visits
        /// (l,x1), (x1,t), (x2,t), (r,x1), (r,y2), (x2,b), (x1,b) and (l,y2). The cut size comes
        /// from ss, so each cut has equal legs on both axes whatever the box proportions.
        /// </summary>
        private ChartModel CreateOneAdjustGeometry()
        {
            var geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // The single adjust defaults to 29289 in the same 100000-based units.
            var adjust = new NameValuePair();
            adjust.Name = "adj";
            adjust.Value = "val 29289";
            geometry.Items.Items.Add(adjust);
            
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // Pinning to [0, 50000] caps x1 at ss/2, which keeps x1 at or below x2 and y2 so that
            // opposite cuts meet at most and never cross. With w=200 and h=100, x1 =
            // 100*29289/100000 ≈ 29.3, x2 ≈ 170.7 and y2 ≈ 70.7.
            var aGuide = new NameValuePair();
            aGuide.Name = "a";
            aGuide.Value = "pin 0 adj 50000";
            geometry.SecondaryItems.Items.Add(aGuide);
            var x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(x1Guide);
            var x2Guide = new NameValuePair();
            x2Guide.Name = "x2";
            x2Guide.Value = "+- r 0 x1";
            geometry.SecondaryItems.Items.Add(x2Guide);
            var y2Guide = new NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+- b 0 x1";
            geometry.SecondaryItems.Items.Add(y2Guide);
            // il is half of x1, which places (il, il) at the midpoint of the top-left cut edge. In
            // the trace il ≈ 14.6, ir ≈ 185.4 and ib ≈ 85.4.
            var ilGuide = new NameValuePair();
            ilGuide.Name = "il";
            ilGuide.Value = "*/ x1 1 2";
            geometry.SecondaryItems.Items.Add(ilGuide);
            var irGuide = new NameValuePair();
            irGuide.Name = "ir";
            irGuide.Value = "+- r 0 il";
            geometry.SecondaryItems.Items.Add(irGuide);
            var ibGuide = new NameValuePair();
            ibGuide.Name = "ib";
            ibGuide.Value = "+- b 0 il";
            geometry.SecondaryItems.Items.Add(ibGuide);
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // The range 0..50000 repeats a's pin, and the handle sits at (x1, t), the top end of
            // the upper-left cut. It uses the FontFamily group, as the arrow's second handle does.
            var handle = new TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "50000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle);
            
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Two points share each direction name and sit at both ends of one straight side: "0"
            // on the right edge, "cd4" on the bottom, "cd2" on the left and "3cd4" on the top.
            // Name is therefore not unique in this list.
            var connection1 = new LinkedStyle();
            connection1.Name = "0";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "r";
            connection1.Link.DisplayText = "x1";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            var connection2 = new LinkedStyle();
            connection2.Name = "0";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "r";
            connection2.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            var connection3 = new LinkedStyle();
            connection3.Name = "cd4";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "x2";
            connection3.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            var connection4 = new LinkedStyle();
            connection4.Name = "cd4";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "x1";
            connection4.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection4);
            var connection5 = new LinkedStyle();
            connection5.Name = "cd2";
            connection5.Link = new LinkTarget();
            connection5.Link.Address = "l";
            connection5.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(connection5);
            var connection6 = new LinkedStyle();
            connection6.Name = "cd2";
            connection6.Link = new LinkTarget();
            connection6.Link.Address = "l";
            connection6.Link.DisplayText = "x1";
            geometry.LegendDetails.LinkedStyles.Add(connection6);
            var connection7 = new LinkedStyle();
            connection7.Name = "3cd4";
            connection7.Link = new LinkTarget();
            connection7.Link.Address = "x1";
            connection7.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection7);
            var connection8 = new LinkedStyle();
            connection8.Name = "3cd4";
            connection8.Link = new LinkTarget();
            connection8.Link.Address = "x2";
            connection8.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection8);

            // Family and Size both use il, which gives equal left and top insets, while Color ir
            // and Style ib give the right and bottom edges.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "il";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";

            geometry.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // The outline starts at the upper end of the left side and walks the top, the right
            // side and the bottom in turn.
            var moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            var movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "x1";
            moveTo.Values.Add(movePoint);
            path.Items.Add(moveTo);

            var lineTo1 = new DataSeries2();
            lineTo1.Range = PathSegmentType.PathLine;
            var linePoint1 = new LinkTarget();
            linePoint1.Address = "x1";
            linePoint1.DisplayText = "t";
            lineTo1.Values.Add(linePoint1);
            path.Items.Add(lineTo1);

            var lineTo2 = new DataSeries2();
            lineTo2.Range = PathSegmentType.PathLine;
            var linePoint2 = new LinkTarget();
            linePoint2.Address = "x2";
            linePoint2.DisplayText = "t";
            lineTo2.Values.Add(linePoint2);
            path.Items.Add(lineTo2);

            var lineTo3 = new DataSeries2();
            lineTo3.Range = PathSegmentType.PathLine;
            var linePoint3 = new LinkTarget();
            linePoint3.Address = "r";
            linePoint3.DisplayText = "x1";
            lineTo3.Values.Add(linePoint3);
            path.Items.Add(lineTo3);

            var lineTo4 = new DataSeries2();
            lineTo4.Range = PathSegmentType.PathLine;
            var linePoint4 = new LinkTarget();
            linePoint4.Address = "r";
            linePoint4.DisplayText = "y2";
            lineTo4.Values.Add(linePoint4);
            path.Items.Add(lineTo4);

            var lineTo5 = new DataSeries2();
            lineTo5.Range = PathSegmentType.PathLine;
            var linePoint5 = new LinkTarget();
            linePoint5.Address = "x2";
            linePoint5.DisplayText = "b";
            lineTo5.Values.Add(linePoint5);
            path.Items.Add(lineTo5);

            var lineTo6 = new DataSeries2();
            lineTo6.Range = PathSegmentType.PathLine;
            var linePoint6 = new LinkTarget();
            linePoint6.Address = "x1";
            linePoint6.DisplayText = "b";
            lineTo6.Values.Add(linePoint6);
            path.Items.Add(lineTo6);

            // This last line reaches the lower end of the left side, and the close then finishes
            // that side.
            var lineTo7 = new DataSeries2();
            lineTo7.Range = PathSegmentType.PathLine;
            var linePoint7 = new LinkTarget();
            linePoint7.Address = "l";
            linePoint7.DisplayText = "y2";
            lineTo7.Values.Add(linePoint7);
            path.Items.Add(lineTo7);

            var closePath = new OptionalExtension();
            path.Items.Add(closePath);

            geometry.Entries.Add(path);

            // The returned model is fully populated, and a new one is built on every call.
            return geometry;
        }
        #endregion

    }
}
