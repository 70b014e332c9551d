namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds the two-adjust geometry, a path from the top-left corner to the bottom-right
        /// corner made of three cubic curves. adj1 sets the horizontal split and adj2 the vertical
        /// one, both on a 100000 scale. With w = h = 1000 and both defaults, the path runs through
        /// (250,0), (500,125) and (500,250), then (500,375), (625,500) and (750,500), and ends
        /// through (875,500) and (1000,750) at (1000,1000).
        /// </summary>
        ChartModel CreateTwoAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            // Adjust list: each entry pairs an adjust name with a constant "val" formula, and
            // 50000 is half of the 100000 scale that the guides divide by.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 50000";
            geometry.Items.Items.Add(adjust1);
            NameValuePair adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val 50000";
            geometry.Items.Items.Add(adjust2);
            // Each guide reads only adjusts, built-in names or guides listed before it, so the
            // list can be resolved top to bottom; keep that order when adding or moving guides.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
            // x2 = w*adj1/100000; with w = 1000 and adj1 = 50000 this gives 500.
            NameValuePair x2Guide = new NameValuePair();
            x2Guide.Name = "x2";
            x2Guide.Value = "*/ w adj1 100000";
            geometry.SecondaryItems.Items.Add(x2Guide);
            // x1 is the midpoint of the left edge and x2: (0+500)/2 = 250 in the example.
            NameValuePair x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "+/ l x2 2";
            geometry.SecondaryItems.Items.Add(x1Guide);
            // x3 is the midpoint of x2 and the right edge: (500+1000)/2 = 750.
            NameValuePair x3Guide = new NameValuePair();
            x3Guide.Name = "x3";
            x3Guide.Value = "+/ r x2 2";
            geometry.SecondaryItems.Items.Add(x3Guide);
            // x4 and x5 halve again on either side of x3, giving 625 and 875 in the example.
            NameValuePair x4Guide = new NameValuePair();
            x4Guide.Name = "x4";
            x4Guide.Value = "+/ x2 x3 2";
            geometry.SecondaryItems.Items.Add(x4Guide);
            NameValuePair x5Guide = new NameValuePair();
            x5Guide.Name = "x5";
            x5Guide.Value = "+/ x3 r 2";
            geometry.SecondaryItems.Items.Add(x5Guide);
            // y4 = h*adj2/100000, the vertical counterpart of x2; 500 when h = 1000.
            NameValuePair y4Guide = new NameValuePair();
            y4Guide.Name = "y4";
            y4Guide.Value = "*/ h adj2 100000";
            geometry.SecondaryItems.Items.Add(y4Guide);
            // y1 = (t+y4)/2 = 250, and y2 halves that again to 125.
            NameValuePair y1Guide = new NameValuePair();
            y1Guide.Name = "y1";
            y1Guide.Value = "+/ t y4 2";
            geometry.SecondaryItems.Items.Add(y1Guide);
            NameValuePair y2Guide = new NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+/ t y1 2";
            geometry.SecondaryItems.Items.Add(y2Guide);
            // y3 = (y1+y4)/2 = 375 and y5 = (b+y4)/2 = 750 in the example.
            NameValuePair y3Guide = new NameValuePair();
            y3Guide.Name = "y3";
            y3Guide.Value = "+/ y1 y4 2";
            geometry.SecondaryItems.Items.Add(y3Guide);
            NameValuePair y5Guide = new NameValuePair();
            y5Guide.Name = "y5";
            y5Guide.Value = "+/ b y4 2";
            geometry.SecondaryItems.Items.Add(y5Guide);
            // Handle list: each entry names an adjust and places its point with Link, where
            // Address carries the x guide and DisplayText the y guide.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
            // handle1 ties adj1 to (x2, y1), which is also the end point of curve1, so the handle
            // moves with that curve's end.
            TextStyle handle1 = new TextStyle();
            handle1.FontFamily = "adj1";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x2";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // handle2 keeps its adjust name and its two numeric strings in FontStyle, Alignment
            // and Spacing rather than in the FontFamily, FontSize and FontColor used by handle1;
            // its point (x3, y4) is the end of curve2.
            TextStyle handle2 = new TextStyle();
            handle2.FontStyle = "adj2";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x3";
            handle2.Link.DisplayText = "y4";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // Stores the four edge names l, t, r and b, one per property.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            // The geometry has a single path entry.
            geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            // Enum.Parse resolves "none" by name at run time and throws ArgumentException if
            // ColorModification has no member with that exact name.
            path.Kind = (Drawing.OOModels.ColorModification)(System.Enum.Parse(typeof(Drawing.OOModels.ColorModification), "none"));
            path.Items = new System.Collections.Generic.List<CloneableBase>();
            // Every point is a LinkTarget whose Address is the x guide and DisplayText the y
            // guide; the path starts with a move to (l, t).
            DataSeries2 moveSegment = new DataSeries2();
            moveSegment.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "t";
            moveSegment.Values.Add(movePoint);
            path.Items.Add(moveSegment);
            // Each cubic segment adds three points in order: first control point, second control
            // point, end point. The curve starts from the previous segment's end.
            DataSeries2 curve1 = new DataSeries2();
            curve1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve1Point1 = new LinkTarget();
            curve1Point1.Address = "x1";
            curve1Point1.DisplayText = "t";
            curve1.Values.Add(curve1Point1);
            LinkTarget curve1Point2 = new LinkTarget();
            curve1Point2.Address = "x2";
            curve1Point2.DisplayText = "y2";
            curve1.Values.Add(curve1Point2);
            LinkTarget curve1Point3 = new LinkTarget();
            curve1Point3.Address = "x2";
            curve1Point3.DisplayText = "y1";
            curve1.Values.Add(curve1Point3);
            path.Items.Add(curve1);
            // curve2 starts from (x2, y1) and ends at (x3, y4), the point handle2 sits on.
            DataSeries2 curve2 = new DataSeries2();
            curve2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve2Point1 = new LinkTarget();
            curve2Point1.Address = "x2";
            curve2Point1.DisplayText = "y3";
            curve2.Values.Add(curve2Point1);
            LinkTarget curve2Point2 = new LinkTarget();
            curve2Point2.Address = "x4";
            curve2Point2.DisplayText = "y4";
            curve2.Values.Add(curve2Point2);
            LinkTarget curve2Point3 = new LinkTarget();
            curve2Point3.Address = "x3";
            curve2Point3.DisplayText = "y4";
            curve2.Values.Add(curve2Point3);
            path.Items.Add(curve2);
            // curve3 ends at (r, b); no close segment follows, so the path stays open between its
            // two corners.
            DataSeries2 curve3 = new DataSeries2();
            curve3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve3Point1 = new LinkTarget();
            curve3Point1.Address = "x5";
            curve3Point1.DisplayText = "y4";
            curve3.Values.Add(curve3Point1);
            LinkTarget curve3Point2 = new LinkTarget();
            curve3Point2.Address = "r";
            curve3Point2.DisplayText = "y5";
            curve3.Values.Add(curve3Point2);
            LinkTarget curve3Point3 = new LinkTarget();
            curve3Point3.Address = "r";
            curve3Point3.DisplayText = "b";
            curve3.Values.Add(curve3Point3);
            path.Items.Add(curve3);
            // The path is added only after all its segments, and the finished model goes back to
            // the caller.
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Builds the three-adjust geometry, with four cubic curves from the top-left to the
        /// bottom-right corner. adj1 and adj3 set two horizontal positions, x3 and x6, and adj2
        /// sets the vertical middle, y4. With w = h = 1000, adj1 = 25000, adj3 = 75000 and adj2 =
        /// 50000, the curve end points are (250,250), (500,500), (750,750) and (1000,1000).
        /// </summary>
        ChartModel CreateThreeAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new System.Collections.Generic.List<NameValuePair>();
            NameValuePair adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 50000";
            geometry.Items.Items.Add(adjust1);
            NameValuePair adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val 50000";
            geometry.Items.Items.Add(adjust2);
            // adj3 has the same 50000 default. With all three defaults x3 and x6 coincide, so x1,
            // x4 and x5 all equal 500 when w = 1000.
            NameValuePair adjust3 = new NameValuePair();
            adjust3.Name = "adj3";
            adjust3.Value = "val 50000";
            geometry.Items.Items.Add(adjust3);
            // As in the two-adjust case, the guides are listed so that each name is defined before
            // any guide reads it.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new System.Collections.Generic.List<NameValuePair>();
            // x3 = w*adj1/100000 and x6 = w*adj3/100000; these are the two independent horizontal
            // positions, 250 and 750 in the example.
            NameValuePair x3Guide = new NameValuePair();
            x3Guide.Name = "x3";
            x3Guide.Value = "*/ w adj1 100000";
            geometry.SecondaryItems.Items.Add(x3Guide);
            NameValuePair x6Guide = new NameValuePair();
            x6Guide.Name = "x6";
            x6Guide.Value = "*/ w adj3 100000";
            geometry.SecondaryItems.Items.Add(x6Guide);
            // x1 is the midpoint of x3 and x6, which is 500. x2, x4, x5 and x7 are further
            // midpoints: (l+x3)/2 = 125, (x3+x1)/2 = 375, (x6+x1)/2 = 625 and (x6+r)/2 = 875.
            NameValuePair x1Guide = new NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "+/ x3 x6 2";
            geometry.SecondaryItems.Items.Add(x1Guide);
            NameValuePair x2Guide = new NameValuePair();
            x2Guide.Name = "x2";
            x2Guide.Value = "+/ l x3 2";
            geometry.SecondaryItems.Items.Add(x2Guide);
            NameValuePair x4Guide = new NameValuePair();
            x4Guide.Name = "x4";
            x4Guide.Value = "+/ x3 x1 2";
            geometry.SecondaryItems.Items.Add(x4Guide);
            NameValuePair x5Guide = new NameValuePair();
            x5Guide.Name = "x5";
            x5Guide.Value = "+/ x6 x1 2";
            geometry.SecondaryItems.Items.Add(x5Guide);
            NameValuePair x7Guide = new NameValuePair();
            x7Guide.Name = "x7";
            x7Guide.Value = "+/ x6 r 2";
            geometry.SecondaryItems.Items.Add(x7Guide);
            // y4 = h*adj2/100000 = 500, and y1, y2 and y3 follow as in the two-adjust shape: 250,
            // 125 and 375.
            NameValuePair y4Guide = new NameValuePair();
            y4Guide.Name = "y4";
            y4Guide.Value = "*/ h adj2 100000";
            geometry.SecondaryItems.Items.Add(y4Guide);
            NameValuePair y1Guide = new NameValuePair();
            y1Guide.Name = "y1";
            y1Guide.Value = "+/ t y4 2";
            geometry.SecondaryItems.Items.Add(y1Guide);
            NameValuePair y2Guide = new NameValuePair();
            y2Guide.Name = "y2";
            y2Guide.Value = "+/ t y1 2";
            geometry.SecondaryItems.Items.Add(y2Guide);
            NameValuePair y3Guide = new NameValuePair();
            y3Guide.Name = "y3";
            y3Guide.Value = "+/ y1 y4 2";
            geometry.SecondaryItems.Items.Add(y3Guide);
            NameValuePair y5Guide = new NameValuePair();
            y5Guide.Name = "y5";
            y5Guide.Value = "+/ b y4 2";
            geometry.SecondaryItems.Items.Add(y5Guide);
            // y6 and y7 split the lower half further: y5 = 750, so y6 = (750+500)/2 = 625 and y7 =
            // (750+1000)/2 = 875.
            NameValuePair y6Guide = new NameValuePair();
            y6Guide.Name = "y6";
            y6Guide.Value = "+/ y5 y4 2";
            geometry.SecondaryItems.Items.Add(y6Guide);
            NameValuePair y7Guide = new NameValuePair();
            y7Guide.Name = "y7";
            y7Guide.Value = "+/ y5 b 2";
            geometry.SecondaryItems.Items.Add(y7Guide);
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<ParagraphStyle>();
            // handle1 sits on (x3, y1), the end of curve1.
            TextStyle handle1 = new TextStyle();
            handle1.FontFamily = "adj1";
            handle1.FontSize = "-2147483647";
            handle1.FontColor = "2147483647";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "x3";
            handle1.Link.DisplayText = "y1";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // handle2 uses the FontStyle, Alignment and Spacing properties, like handle2 in the
            // two-adjust geometry, and sits on (x1, y4), the end of curve2.
            TextStyle handle2 = new TextStyle();
            handle2.FontStyle = "adj2";
            handle2.Alignment = "-2147483647";
            handle2.Spacing = "2147483647";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x1";
            handle2.Link.DisplayText = "y4";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // handle3 uses the same properties as handle1 and sits on (x6, y5), the end of curve3.
            TextStyle handle3 = new TextStyle();
            handle3.FontFamily = "adj3";
            handle3.FontSize = "-2147483647";
            handle3.FontColor = "2147483647";
            handle3.Link = new LinkTarget();
            handle3.Link.Address = "x6";
            handle3.Link.DisplayText = "y5";
            geometry.PlotDetails.TextStyles.Add(handle3);
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";
            geometry.Entries = new System.Collections.Generic.List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Kind = (Drawing.OOModels.ColorModification)(System.Enum.Parse(typeof(Drawing.OOModels.ColorModification), "none"));
            path.Items = new System.Collections.Generic.List<CloneableBase>();
            DataSeries2 moveSegment = new DataSeries2();
            moveSegment.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "t";
            moveSegment.Values.Add(movePoint);
            path.Items.Add(moveSegment);
            // curve1 runs from (l, t) through controls (x2, t) and (x3, y2) to (x3, y1).
            DataSeries2 curve1 = new DataSeries2();
            curve1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve1Point1 = new LinkTarget();
            curve1Point1.Address = "x2";
            curve1Point1.DisplayText = "t";
            curve1.Values.Add(curve1Point1);
            LinkTarget curve1Point2 = new LinkTarget();
            curve1Point2.Address = "x3";
            curve1Point2.DisplayText = "y2";
            curve1.Values.Add(curve1Point2);
            LinkTarget curve1Point3 = new LinkTarget();
            curve1Point3.Address = "x3";
            curve1Point3.DisplayText = "y1";
            curve1.Values.Add(curve1Point3);
            path.Items.Add(curve1);
            // curve2 bends through (x3, y3) and (x4, y4) into the middle point (x1, y4).
            DataSeries2 curve2 = new DataSeries2();
            curve2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve2Point1 = new LinkTarget();
            curve2Point1.Address = "x3";
            curve2Point1.DisplayText = "y3";
            curve2.Values.Add(curve2Point1);
            LinkTarget curve2Point2 = new LinkTarget();
            curve2Point2.Address = "x4";
            curve2Point2.DisplayText = "y4";
            curve2.Values.Add(curve2Point2);
            LinkTarget curve2Point3 = new LinkTarget();
            curve2Point3.Address = "x1";
            curve2Point3.DisplayText = "y4";
            curve2.Values.Add(curve2Point3);
            path.Items.Add(curve2);
            // curve3 leaves the middle through (x5, y4) and (x6, y6) to (x6, y5).
            DataSeries2 curve3 = new DataSeries2();
            curve3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve3Point1 = new LinkTarget();
            curve3Point1.Address = "x5";
            curve3Point1.DisplayText = "y4";
            curve3.Values.Add(curve3Point1);
            LinkTarget curve3Point2 = new LinkTarget();
            curve3Point2.Address = "x6";
            curve3Point2.DisplayText = "y6";
            curve3.Values.Add(curve3Point2);
            LinkTarget curve3Point3 = new LinkTarget();
            curve3Point3.Address = "x6";
            curve3Point3.DisplayText = "y5";
            curve3.Values.Add(curve3Point3);
            path.Items.Add(curve3);
            // curve4 ends at (r, b) with no closing segment, so the path stays open between its
            // two corners.
            DataSeries2 curve4 = new DataSeries2();
            curve4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez;
            LinkTarget curve4Point1 = new LinkTarget();
            curve4Point1.Address = "x6";
            curve4Point1.DisplayText = "y7";
            curve4.Values.Add(curve4Point1);
            LinkTarget curve4Point2 = new LinkTarget();
            curve4Point2.Address = "x7";
            curve4Point2.DisplayText = "b";
            curve4.Values.Add(curve4Point2);
            LinkTarget curve4Point3 = new LinkTarget();
            curve4Point3.Address = "r";
            curve4Point3.DisplayText = "b";
            curve4.Values.Add(curve4Point3);
            path.Items.Add(curve4);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
