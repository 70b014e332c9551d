namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Produces a rectangle centred on the shape whose full width is a fixed share of w and
        /// whose height follows adj1.
        /// </summary>
        private ChartModel CreateRoundRectGeometry4()
        {
            ChartModel result = new ChartModel();

            result.Items = new NameValueList();
            result.Items.Items = new List<NameValuePair>();
            // Default for the single adjustable value; the guides below read it only through the
            // clamped a1.
            result.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 23520" });

            result.SecondaryItems = new NameValueList();
            result.SecondaryItems.Items = new List<NameValuePair>();
            // Clamps adj1 to 0..100000, so 150000 gives a1 = 100000 and a negative value gives 0.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "a1", Value = "pin 0 adj1 100000" });
            // Half the rectangle height, e.g. h = 1000 with a1 = 23520 gives dy1 =
            // 1000*23520/200000 = 117.6.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "dy1", Value = "*/ h a1 200000" });
            // Half the rectangle width, independent of adj1; with w = 1000 this is 367.45.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "dx1", Value = "*/ w 73490 200000" });
            // The four guides below step dx1 and dy1 out from the centre lines, so the rectangle
            // stays centred for any size.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "y1", Value = "+- vc 0 dy1" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "y2", Value = "+- vc dy1 0" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "x1", Value = "+- hc 0 dx1" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "x2", Value = "+- hc dx1 0" });

            result.PlotDetails = new StyleList();
            result.PlotDetails.TextStyles = new List<TextStyle>();
            result.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Ties adj1, with the same 0..100000 range the pin uses, to the point (l, y1) on the
            // top edge of the rectangle.
            result.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontStyle = "adj1",
                Alignment = "0",
                Spacing = "100000",
                Link = new LinkTarget { Address = "l", DisplayText = "y1" }
            });

            // Pairs the named angle guides with the midpoints of the rectangle's right, bottom,
            // left and top sides.
            result.LegendDetails = new StyleSet();
            result.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "x2", DisplayText = "vc" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "y2" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "x1", DisplayText = "vc" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "y1" } });

            // Refers to the same x1, y1, x2, y2 bounds that the path below traces.
            result.TitleText = new FontSettings { Family = "x1", Size = "y1", Color = "x2", Style = "y2" };

            result.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // The path starts at the top-left corner (x1, y1) and runs clockwise through the other
            // three corners.
            DataSeries2 move = new DataSeries2 { Range = PathSegmentType.PathMove };
            move.Values.Add(new LinkTarget { Address = "x1", DisplayText = "y1" });
            path.Items.Add(move);

            DataSeries2 line1 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line1.Values.Add(new LinkTarget { Address = "x2", DisplayText = "y1" });
            path.Items.Add(line1);

            DataSeries2 line2 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line2.Values.Add(new LinkTarget { Address = "x2", DisplayText = "y2" });
            path.Items.Add(line2);

            DataSeries2 line3 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line3.Values.Add(new LinkTarget { Address = "x1", DisplayText = "y2" });
            path.Items.Add(line3);

            // Appended after the segments, as in the other method, so it comes last in the path's
            // item list.
            path.Items.Add(new OptionalExtension());
            result.Entries.Add(path);
            return result;
        }

        /// <summary>
        /// Builds a twelve-point outline of two bars that cross at the centre along the diagonal
        /// directions; their thickness follows adj1.
        /// </summary>
        private ChartModel CreateChordGeometry()
        {
            ChartModel result = new ChartModel();

            result.Items = new NameValueList();
            result.Items.Items = new List<NameValuePair>();
            result.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 23520" });

            result.SecondaryItems = new NameValueList();
            result.SecondaryItems.Items = new List<NameValuePair>();
            // Caps adj1 at 51965 instead of 100000, so the bars cannot grow past that share of the
            // short side.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "a1", Value = "pin 0 adj1 51965" });
            // Bar thickness, e.g. ss = 100000 with a1 = 23520 gives th = 23520.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "th", Value = "*/ ss a1 100000" });
            // Angle of the diagonal from the top-left corner; sa, ca and ta give its direction and
            // slope for the offsets below.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "a", Value = "at2 w h" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "sa", Value = "sin 1 a" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "ca", Value = "cos 1 a" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "ta", Value = "tan 1 a" });
            // Length of the diagonal, sqrt(w² + h²); e.g. w = h = 100000 gives about 141421.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "dl", Value = "mod w h 0" });
            // The diagonal is shortened by rw, and lM/2 then places M on the diagonal; in the
            // square example M is about (24017, 24017).
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "rw", Value = "*/ dl 51965 100000" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "lM", Value = "+- dl 0 rw" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xM", Value = "*/ ca lM 2" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yM", Value = "*/ sa lM 2" });
            // Components of half the thickness taken perpendicular to the diagonal, so A and B sit
            // th/2 on either side of M.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "dxAM", Value = "*/ sa th 2" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "dyAM", Value = "*/ ca th 2" });
            // In the square example with th = 23520, A is about (15701, 32333) and B about (32333,
            // 15701).
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xA", Value = "+- xM 0 dxAM" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yA", Value = "+- yM dyAM 0" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xB", Value = "+- xM dxAM 0" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yB", Value = "+- yM 0 dyAM" });
            // Runs from B parallel to the diagonal until it meets the vertical centre line; yC is
            // where that edge reaches hc (about 33368 in the square example).
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xBC", Value = "+- hc 0 xB" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yBC", Value = "*/ xBC ta 1" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yC", Value = "+- yBC yB 0" });
            // D and E mirror B and A across the vertical centre line, so the outline keeps
            // left-right symmetry.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xD", Value = "+- r 0 xB" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xE", Value = "+- r 0 xA" });
            // Runs from A parallel to the diagonal down to the horizontal centre line; F is the
            // matching point on the right side and L the one on the left side.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yFE", Value = "+- vc 0 yA" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xFE", Value = "*/ yFE 1 ta" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xF", Value = "+- xE 0 xFE" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xL", Value = "+- xA xFE 0" });
            // These guides mirror A, B and C across the horizontal centre line for the lower half
            // of the outline.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yG", Value = "+- b 0 yA" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yH", Value = "+- b 0 yB" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yI", Value = "+- b 0 yC" });
            // xC2 and yC3 mirror M across both centre lines, giving the other three bar ends.
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "xC2", Value = "+- r 0 xM" });
            result.SecondaryItems.Items.Add(new NameValuePair { Name = "yC3", Value = "+- b 0 yM" });

            result.PlotDetails = new StyleList();
            result.PlotDetails.TextStyles = new List<TextStyle>();
            result.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Ties adj1, with the same 0..51965 range the pin uses, to the point (l, th) on the
            // left edge.
            result.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontStyle = "adj1",
                Alignment = "0",
                Spacing = "51965",
                Link = new LinkTarget { Address = "l", DisplayText = "th" }
            });

            // Pairs the named angle guides with M and its three mirror images, one near each
            // corner.
            result.LegendDetails = new StyleSet();
            result.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "xM", DisplayText = "yM" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "xC2", DisplayText = "yM" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "xC2", DisplayText = "yC3" } });
            result.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "xM", DisplayText = "yC3" } });

            // Refers to the xA, yB, xE, yH bounds, the box between A, B and their mirror points.
            result.TitleText = new FontSettings { Family = "xA", Size = "yB", Color = "xE", Style = "yH" };

            result.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();

            // Traces the twelve points clockwise from A: across the top bar end, down to C, and on
            // to the right-hand bar end.
            DataSeries2 move = new DataSeries2 { Range = PathSegmentType.PathMove };
            move.Values.Add(new LinkTarget { Address = "xA", DisplayText = "yA" });
            path.Items.Add(move);

            DataSeries2 line1 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line1.Values.Add(new LinkTarget { Address = "xB", DisplayText = "yB" });
            path.Items.Add(line1);

            DataSeries2 line2 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line2.Values.Add(new LinkTarget { Address = "hc", DisplayText = "yC" });
            path.Items.Add(line2);

            DataSeries2 line3 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line3.Values.Add(new LinkTarget { Address = "xD", DisplayText = "yB" });
            path.Items.Add(line3);

            DataSeries2 line4 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line4.Values.Add(new LinkTarget { Address = "xE", DisplayText = "yA" });
            path.Items.Add(line4);

            DataSeries2 line5 = new DataSeries2 { Range = PathSegmentType.PathLine };
            // F and L lie on the horizontal centre line, where the edges from the upper and lower
            // bars meet.
            line5.Values.Add(new LinkTarget { Address = "xF", DisplayText = "vc" });
            path.Items.Add(line5);

            DataSeries2 line6 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line6.Values.Add(new LinkTarget { Address = "xE", DisplayText = "yG" });
            path.Items.Add(line6);

            DataSeries2 line7 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line7.Values.Add(new LinkTarget { Address = "xD", DisplayText = "yH" });
            path.Items.Add(line7);

            DataSeries2 line8 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line8.Values.Add(new LinkTarget { Address = "hc", DisplayText = "yI" });
            path.Items.Add(line8);

            DataSeries2 line9 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line9.Values.Add(new LinkTarget { Address = "xB", DisplayText = "yH" });
            path.Items.Add(line9);

            DataSeries2 line10 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line10.Values.Add(new LinkTarget { Address = "xA", DisplayText = "yG" });
            path.Items.Add(line10);

            DataSeries2 line11 = new DataSeries2 { Range = PathSegmentType.PathLine };
            line11.Values.Add(new LinkTarget { Address = "xL", DisplayText = "vc" });
            path.Items.Add(line11);

            // After line11 reaches L the item list ends, and the path has no segment back to A.
            path.Items.Add(new OptionalExtension());
            result.Entries.Add(path);
            return result;
        }
    }
}
