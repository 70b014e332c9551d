namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Describes a twelve-corner cross: a horizontal bar and a vertical bar that share the
        /// centre. Its arm thickness is set by adj1 and its arm length by fixed fractions of w and
        /// h.
        /// </summary>
        private ChartModel CreateAdjustableShapeGeometry2()
        {
            ChartModel geometry = new ChartModel();
            // Items holds the adjust values that a user may override; here there is only adj1,
            // with its default in 'val' form.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adj1 = new NameValuePair();
            adj1.Name = "adj1";
            adj1.Value = "val 23520";
            geometry.Items.Items.Add(adj1);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // a1 clamps adj1 into 0..73490, so an out-of-range override cannot push the inner
            // corners past the arm ends.
            NameValuePair guideA1 = new NameValuePair();
            guideA1.Name = "a1";
            guideA1.Value = "pin 0 adj1 73490";
            geometry.SecondaryItems.Items.Add(guideA1);
            // dx1 and dy1 are half the arm spans along each axis (73490/200000 of w and h). They
            // do not depend on adj1, so the cross keeps its reach while the thickness changes.
            NameValuePair guideDx1 = new NameValuePair();
            guideDx1.Name = "dx1";
            guideDx1.Value = "*/ w 73490 200000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            NameValuePair guideDy1 = new NameValuePair();
            guideDy1.Name = "dy1";
            guideDy1.Value = "*/ h 73490 200000";
            geometry.SecondaryItems.Items.Add(guideDy1);
            // dx2 is half the arm thickness taken from ss, not from w or h. Both bars therefore
            // get the same thickness on a non-square box. Example with w=h=ss=200000 and
            // adj1=23520: dx1=73490 and dx2=23520.
            NameValuePair guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ ss a1 200000";
            geometry.SecondaryItems.Items.Add(guideDx2);
            // The four x guides are hc-dx1, hc-dx2, hc+dx2 and hc+dx1, in left-to-right order.
            // With the example above, hc=100000, so they are 26510, 76480, 123520 and 173490. The
            // path relies on x1<x2<x3<x4.
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "+- hc 0 dx1";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(guideX3);
            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- hc dx1 0";
            geometry.SecondaryItems.Items.Add(guideX4);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(guideY1);
            // y2 and y3 offset vc by dx2, not by a dy guide, so the horizontal bar's thickness
            // matches the vertical bar's. Only y1 and y4, the bar ends, use dy1.
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- vc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+- vc dx2 0";
            geometry.SecondaryItems.Items.Add(guideY3);
            NameValuePair guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(guideY4);
            // PlotDetails carries the drag handle in its TextStyles list; ParagraphStyles is
            // created empty, so readers can iterate it without a null check.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // The handle names adj1 and carries 0 and 73490, the same bounds as the a1 pin. Its
            // point (l, y2) has a y that follows adj1, and keeping these strings in step with the
            // pin keeps the handle consistent with the clamped value.
            TextStyle handle = new TextStyle();
            handle.FontStyle = "adj1";
            handle.Alignment = "0";
            handle.Spacing = "73490";
            handle.Link = new LinkTarget();
            handle.Link.Address = "l";
            handle.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle);
            // Each LinkedStyle is a connection point: Name holds the angle in DrawingML angle
            // units (cd4, cd2, 3cd4) and Link holds x in Address and y in DisplayText. The four
            // points sit at the right, bottom, left and top arm tips.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle connection1 = new LinkedStyle();
            connection1.Name = "0";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "x4";
            connection1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            LinkedStyle connection2 = new LinkedStyle();
            connection2.Name = "cd4";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "hc";
            connection2.Link.DisplayText = "y4";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            LinkedStyle connection3 = new LinkedStyle();
            connection3.Name = "cd2";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "x1";
            connection3.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            LinkedStyle connection4 = new LinkedStyle();
            connection4.Name = "3cd4";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "hc";
            connection4.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(connection4);
            // The text rectangle spans the horizontal bar: left x1, top y2, right x4, bottom y3,
            // stored in Family, Size, Color and Style respectively.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x1";
            geometry.TitleText.Size = "y2";
            geometry.TitleText.Color = "x4";
            geometry.TitleText.Style = "y3";
            // Entries holds one path whose items run in drawing order: a move, then line segments,
            // then a final item with no coordinates.
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // Values is not created here, so DataSeries2 must supply it itself before points are
            // added. Each point is x in Address and y in DisplayText.
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget moveToPoint = new LinkTarget();
            moveToPoint.Address = "x1";
            moveToPoint.DisplayText = "y2";
            moveTo.Values.Add(moveToPoint);
            path.Items.Add(moveTo);
            // The outline starts at the left end of the horizontal bar's top edge and runs
            // clockwise. It goes up the left side of the vertical bar to (x2, y1) and across its
            // top to (x3, y1).
            DataSeries2 line1 = new DataSeries2();
            line1.Range = PathSegmentType.PathLine;
            LinkTarget line1Point = new LinkTarget();
            line1Point.Address = "x2";
            line1Point.DisplayText = "y2";
            line1.Values.Add(line1Point);
            path.Items.Add(line1);
            DataSeries2 line2 = new DataSeries2();
            line2.Range = PathSegmentType.PathLine;
            LinkTarget line2Point = new LinkTarget();
            line2Point.Address = "x2";
            line2Point.DisplayText = "y1";
            line2.Values.Add(line2Point);
            path.Items.Add(line2);
            DataSeries2 line3 = new DataSeries2();
            line3.Range = PathSegmentType.PathLine;
            LinkTarget line3Point = new LinkTarget();
            line3Point.Address = "x3";
            line3Point.DisplayText = "y1";
            line3.Values.Add(line3Point);
            path.Items.Add(line3);
            DataSeries2 line4 = new DataSeries2();
            line4.Range = PathSegmentType.PathLine;
            LinkTarget line4Point = new LinkTarget();
            line4Point.Address = "x3";
            line4Point.DisplayText = "y2";
            line4.Values.Add(line4Point);
            path.Items.Add(line4);
            // After coming down to (x3, y2), the outline runs out to the right tip (x4, y2 to x4,
            // y3), then back in to (x3, y3) before dropping down the vertical bar.
            DataSeries2 line5 = new DataSeries2();
            line5.Range = PathSegmentType.PathLine;
            LinkTarget line5Point = new LinkTarget();
            line5Point.Address = "x4";
            line5Point.DisplayText = "y2";
            line5.Values.Add(line5Point);
            path.Items.Add(line5);
            DataSeries2 line6 = new DataSeries2();
            line6.Range = PathSegmentType.PathLine;
            LinkTarget line6Point = new LinkTarget();
            line6Point.Address = "x4";
            line6Point.DisplayText = "y3";
            line6.Values.Add(line6Point);
            path.Items.Add(line6);
            DataSeries2 line7 = new DataSeries2();
            line7.Range = PathSegmentType.PathLine;
            LinkTarget line7Point = new LinkTarget();
            line7Point.Address = "x3";
            line7Point.DisplayText = "y3";
            line7.Values.Add(line7Point);
            path.Items.Add(line7);
            DataSeries2 line8 = new DataSeries2();
            line8.Range = PathSegmentType.PathLine;
            LinkTarget line8Point = new LinkTarget();
            line8Point.Address = "x3";
            line8Point.DisplayText = "y4";
            line8.Values.Add(line8Point);
            path.Items.Add(line8);
            // From the bottom (x3, y4 to x2, y4), the outline climbs to (x2, y3) and runs out to
            // the left tip at (x1, y3), the last explicit corner.
            DataSeries2 line9 = new DataSeries2();
            line9.Range = PathSegmentType.PathLine;
            LinkTarget line9Point = new LinkTarget();
            line9Point.Address = "x2";
            line9Point.DisplayText = "y4";
            line9.Values.Add(line9Point);
            path.Items.Add(line9);
            DataSeries2 line10 = new DataSeries2();
            line10.Range = PathSegmentType.PathLine;
            LinkTarget line10Point = new LinkTarget();
            line10Point.Address = "x2";
            line10Point.DisplayText = "y3";
            line10.Values.Add(line10Point);
            path.Items.Add(line10);
            DataSeries2 line11 = new DataSeries2();
            line11.Range = PathSegmentType.PathLine;
            LinkTarget line11Point = new LinkTarget();
            line11Point.Address = "x1";
            line11Point.DisplayText = "y3";
            line11.Values.Add(line11Point);
            path.Items.Add(line11);
            // The OptionalExtension item is added last and carries no point, so nothing follows
            // the eleventh line in the path.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Describes a crescent from two elliptical arcs: an outer half-ellipse as wide as the box
        /// and an inner arc. adj sets how far the inner edge sits from the left, via g0.
        /// </summary>
        private ChartModel CreateArcShapeGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // adj defaults to 50000; the guide a clamps it into 0..87500 before anything else uses
            // it.
            NameValuePair adj = new NameValuePair();
            adj.Name = "adj";
            adj.Value = "val 50000";
            geometry.Items.Items.Add(adj);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideA = new NameValuePair();
            guideA.Name = "a";
            guideA.Value = "pin 0 adj 87500";
            geometry.SecondaryItems.Items.Add(guideA);
            // g0 is the inner-edge offset on the ss scale, and g0w rescales it to the width, so
            // the handle and inner arc follow w on a non-square box. Example with w=h=ss=200000
            // and adj=50000: g0=g0w=100000.
            NameValuePair guideG0 = new NameValuePair();
            guideG0.Name = "g0";
            guideG0.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(guideG0);
            NameValuePair guideG0w = new NameValuePair();
            guideG0w.Name = "g0w";
            guideG0w.Value = "*/ g0 w ss";
            geometry.SecondaryItems.Items.Add(guideG0w);
            // g1 through g8 derive the inner ellipse from g0 and ss. With the example, g1=100000,
            // g2=100000, g3=400000, g4=800000, g5=700000, g6=600000, g7=350000 and g8=250000. g1
            // is a divisor, and pinning a below 100000 keeps it above zero.
            NameValuePair guideG1 = new NameValuePair();
            guideG1.Name = "g1";
            guideG1.Value = "+- ss 0 g0";
            geometry.SecondaryItems.Items.Add(guideG1);
            NameValuePair guideG2 = new NameValuePair();
            guideG2.Name = "g2";
            guideG2.Value = "*/ g0 g0 g1";
            geometry.SecondaryItems.Items.Add(guideG2);
            NameValuePair guideG3 = new NameValuePair();
            guideG3.Name = "g3";
            guideG3.Value = "*/ ss ss g1";
            geometry.SecondaryItems.Items.Add(guideG3);
            NameValuePair guideG4 = new NameValuePair();
            guideG4.Name = "g4";
            guideG4.Value = "*/ g3 2 1";
            geometry.SecondaryItems.Items.Add(guideG4);
            NameValuePair guideG5 = new NameValuePair();
            guideG5.Name = "g5";
            guideG5.Value = "+- g4 0 g2";
            geometry.SecondaryItems.Items.Add(guideG5);
            NameValuePair guideG6 = new NameValuePair();
            guideG6.Name = "g6";
            guideG6.Value = "+- g5 0 g0";
            geometry.SecondaryItems.Items.Add(guideG6);
            NameValuePair guideG6w = new NameValuePair();
            guideG6w.Name = "g6w";
            guideG6w.Value = "*/ g6 w ss";
            geometry.SecondaryItems.Items.Add(guideG6w);
            NameValuePair guideG7 = new NameValuePair();
            guideG7.Name = "g7";
            guideG7.Value = "*/ g5 1 2";
            geometry.SecondaryItems.Items.Add(guideG7);
            NameValuePair guideG8 = new NameValuePair();
            guideG8.Name = "g8";
            guideG8.Value = "+- g7 0 g0";
            geometry.SecondaryItems.Items.Add(guideG8);
            // dy1 scales g8 to the half height and becomes the inner arc's vertical radius:
            // 250000*100000/200000 = 125000 in the example. g10h and g11h offset vc by it.
            NameValuePair guideDy1 = new NameValuePair();
            guideDy1.Name = "dy1";
            guideDy1.Value = "*/ g8 hd2 ss";
            geometry.SecondaryItems.Items.Add(guideDy1);
            NameValuePair guideG10h = new NameValuePair();
            guideG10h.Name = "g10h";
            guideG10h.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(guideG10h);
            NameValuePair guideG11h = new NameValuePair();
            guideG11h.Name = "g11h";
            guideG11h.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(guideG11h);
            // g12 scales g0 by a fixed ratio and g13 is what remains of ss. q1 to q4 then give
            // sqrt(ss^2 - g13^2), which dy4 maps onto hd2 to set the text rectangle's top and
            // bottom around vc.
            NameValuePair guideG12 = new NameValuePair();
            guideG12.Name = "g12";
            guideG12.Value = "*/ g0 9598 32768";
            geometry.SecondaryItems.Items.Add(guideG12);
            NameValuePair guideG12w = new NameValuePair();
            guideG12w.Name = "g12w";
            guideG12w.Value = "*/ g12 w ss";
            geometry.SecondaryItems.Items.Add(guideG12w);
            NameValuePair guideG13 = new NameValuePair();
            guideG13.Name = "g13";
            guideG13.Value = "+- ss 0 g12";
            geometry.SecondaryItems.Items.Add(guideG13);
            NameValuePair guideQ1 = new NameValuePair();
            guideQ1.Name = "q1";
            guideQ1.Value = "*/ ss ss 1";
            geometry.SecondaryItems.Items.Add(guideQ1);
            NameValuePair guideQ2 = new NameValuePair();
            guideQ2.Name = "q2";
            guideQ2.Value = "*/ g13 g13 1";
            geometry.SecondaryItems.Items.Add(guideQ2);
            NameValuePair guideQ3 = new NameValuePair();
            guideQ3.Name = "q3";
            guideQ3.Value = "+- q1 0 q2";
            geometry.SecondaryItems.Items.Add(guideQ3);
            NameValuePair guideQ4 = new NameValuePair();
            guideQ4.Name = "q4";
            guideQ4.Value = "sqrt q3";
            geometry.SecondaryItems.Items.Add(guideQ4);
            NameValuePair guideDy4 = new NameValuePair();
            guideDy4.Name = "dy4";
            guideDy4.Value = "*/ q4 hd2 ss";
            geometry.SecondaryItems.Items.Add(guideDy4);
            NameValuePair guideG15h = new NameValuePair();
            guideG15h.Name = "g15h";
            guideG15h.Value = "+- vc 0 dy4";
            geometry.SecondaryItems.Items.Add(guideG15h);
            NameValuePair guideG16h = new NameValuePair();
            guideG16h.Name = "g16h";
            guideG16h.Value = "+- vc dy4 0";
            geometry.SecondaryItems.Items.Add(guideG16h);
            // g18w is half the gap between g6w and g0w, which is (600000-100000)/2 = 250000 in the
            // example. It is the inner arc's horizontal radius.
            NameValuePair guideG17w = new NameValuePair();
            guideG17w.Name = "g17w";
            guideG17w.Value = "+- g6w 0 g0w";
            geometry.SecondaryItems.Items.Add(guideG17w);
            NameValuePair guideG18w = new NameValuePair();
            guideG18w.Name = "g18w";
            guideG18w.Value = "*/ g17w 1 2";
            geometry.SecondaryItems.Items.Add(guideG18w);
            // dx2p places the inner ellipse centre relative to the right edge:
            // 100000+250000-200000 = 150000. dx2 negates it, and dy2 is -hd2, giving the vector
            // from that centre to the top-right corner.
            NameValuePair guideDx2p = new NameValuePair();
            guideDx2p.Name = "dx2p";
            guideDx2p.Value = "+- g0w g18w w";
            geometry.SecondaryItems.Items.Add(guideDx2p);
            NameValuePair guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ dx2p -1 1";
            geometry.SecondaryItems.Items.Add(guideDx2);
            NameValuePair guideDy2 = new NameValuePair();
            guideDy2.Name = "dy2";
            guideDy2.Value = "*/ hd2 -1 1";
            geometry.SecondaryItems.Items.Add(guideDy2);
            // stAng1 and enAngp1 are at2 angles in 60000ths of a degree, toward the top and bottom
            // right corners. In the example they are about -146.3 and +146.3 degrees.
            NameValuePair guideStAng1 = new NameValuePair();
            guideStAng1.Name = "stAng1";
            guideStAng1.Value = "at2 dx2 dy2";
            geometry.SecondaryItems.Items.Add(guideStAng1);
            NameValuePair guideEnAngp1 = new NameValuePair();
            guideEnAngp1.Name = "enAngp1";
            guideEnAngp1.Value = "at2 dx2 hd2";
            geometry.SecondaryItems.Items.Add(guideEnAngp1);
            // Subtracting 21600000, a full turn, makes enAng1 about -213.7 degrees. swAng1 =
            // enAng1 - stAng1 is then about -67.4 degrees, a negative sweep that runs the inner
            // arc back counter-clockwise.
            NameValuePair guideEnAng1 = new NameValuePair();
            guideEnAng1.Name = "enAng1";
            guideEnAng1.Value = "+- enAngp1 0 21600000";
            geometry.SecondaryItems.Items.Add(guideEnAng1);
            NameValuePair guideSwAng1 = new NameValuePair();
            guideSwAng1.Name = "swAng1";
            guideSwAng1.Value = "+- enAng1 0 stAng1";
            geometry.SecondaryItems.Items.Add(guideSwAng1);
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Unlike the cross, this handle fills FontFamily, FontSize and FontColor (adj, 0,
            // 87500 matching the pin bounds). Its point's x, g0w, is the coordinate that moves
            // with adj, while y stays at vc.
            TextStyle handle = new TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "87500";
            handle.Link = new LinkTarget();
            handle.Link.Address = "g0w";
            handle.Link.DisplayText = "vc";
            geometry.PlotDetails.TextStyles.Add(handle);
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // The connection points sit at the top-right tip, the leftmost point of the outer
            // edge, the bottom-right tip, and the inner edge at (g0w, vc).
            LinkedStyle connection1 = new LinkedStyle();
            connection1.Name = "3cd4";
            connection1.Link = new LinkTarget();
            connection1.Link.Address = "r";
            connection1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(connection1);
            LinkedStyle connection2 = new LinkedStyle();
            connection2.Name = "cd2";
            connection2.Link = new LinkTarget();
            connection2.Link.Address = "l";
            connection2.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection2);
            LinkedStyle connection3 = new LinkedStyle();
            connection3.Name = "cd4";
            connection3.Link = new LinkTarget();
            connection3.Link.Address = "r";
            connection3.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(connection3);
            LinkedStyle connection4 = new LinkedStyle();
            connection4.Name = "0";
            connection4.Link = new LinkTarget();
            connection4.Link.Address = "g0w";
            connection4.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(connection4);
            // The text rectangle runs from g12w to g0w across and from g15h to g16h down, all
            // derived from g0. It therefore narrows as adj shrinks.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "g12w";
            geometry.TitleText.Size = "g15h";
            geometry.TitleText.Color = "g0w";
            geometry.TitleText.Style = "g16h";
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The path starts at the bottom-right corner, which is where the outer arc begins.
            DataSeries2 moveTo = new DataSeries2();
            moveTo.Range = PathSegmentType.PathMove;
            LinkTarget moveToPoint = new LinkTarget();
            moveToPoint.Address = "r";
            moveToPoint.DisplayText = "b";
            moveTo.Values.Add(moveToPoint);
            path.Items.Add(moveTo);
            // Arc items hold the horizontal radius in FontName, the vertical radius in FontSize,
            // the start angle in FontColor and the sweep in FontStyle. Radii w and hd2, starting
            // at cd4 and sweeping cd2, put the centre at (r, vc). The arc traces the left
            // half-ellipse up to (r, t).
            CellTextStyle arc1 = new CellTextStyle();
            arc1.FontName = "w";
            arc1.FontSize = "hd2";
            arc1.FontColor = "cd4";
            arc1.FontStyle = "cd2";
            path.Items.Add(arc1);
            // The inner arc starts from the outer arc's end point and uses radii g18w and dy1. Its
            // negative sweep swAng1 brings it back down to the bottom-right corner, enclosing the
            // crescent.
            CellTextStyle arc2 = new CellTextStyle();
            arc2.FontName = "g18w";
            arc2.FontSize = "dy1";
            arc2.FontColor = "stAng1";
            arc2.FontStyle = "swAng1";
            path.Items.Add(arc2);
            // A final item with no coordinates follows the second arc, as in the cross path.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
