/*
 * Builds one preset shape description as an in-memory model: three adjust values, a chain of guide
 * formulas in DrawingML guide syntax, handle and connection entries that point at guide names, a
 * text box given by four guide names, and three paths. The path coordinates are guide or built-in
 * names such as "hc" or "r", not numbers, and nothing is computed here. Every formula and
 * coordinate stays a string for whatever evaluates the model later. Local helpers create the
 * pairs, points and segments, and each path is filled by appending segments in drawing order.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds and returns a new ChartModel on each call, so one caller's changes never reach
        /// another caller's copy.
        /// </summary>
        private ChartModel BuildPresetGeometry2()
        {
            // Appends without checking for duplicate names. It needs list.Items assigned first,
            // which is why each list's Items is set before the first call on that list.
            void AddPair(NameValueList list, string name, string value)
            {
                list.Items.Add(new NameValuePair { Name = name, Value = value });
            }

            // The x name goes into Address and the y name into DisplayText.
            LinkTarget Point(string x, string y)
            {
                return new LinkTarget { Address = x, DisplayText = y };
            }

            // Keeps points in argument order: a move or line gets one point, and a quadratic
            // Bezier gets its control point and then its end point.
            DataSeries2 Segment(PathSegmentType type, params LinkTarget[] points)
            {
                DataSeries2 segment = new DataSeries2();
                segment.Range = type;
                foreach (LinkTarget point in points)
                {
                    segment.Values.Add(point);
                }
                return segment;
            }

            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            AddPair(geometry.Items, "adj1", "val 25000");
            AddPair(geometry.Items, "adj2", "val 50000");
            AddPair(geometry.Items, "adj3", "val 12500");

            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValueList guides = geometry.SecondaryItems;
            AddPair(guides, "a1", "pin 0 adj1 100000");
            AddPair(guides, "a2", "pin 25000 adj2 75000");
            // Traced with the defaults: q10 = 75000, q11 = 37500, q12 = -12500, and minAdj3 =
            // max(0, -12500) = 0. That gives a3 = pin 0 12500 25000 = 12500, so the upper bound of
            // a3 follows a1.
            AddPair(guides, "q10", "+- 100000 0 a1");
            AddPair(guides, "q11", "*/ q10 1 2");
            AddPair(guides, "q12", "+- a1 0 q11");
            AddPair(guides, "minAdj3", "max 0 q12");
            AddPair(guides, "a3", "pin minAdj3 adj3 a1");
            // For w = 800 (hc = 400, wd8 = 100, r = 800) and the default a2: dx2 = 200, x2 = 200,
            // x3 = 300, x4 = 500, x5 = 600, x6 = 700. The x values mirror each other about hc.
            AddPair(guides, "dx2", "*/ w a2 200000");
            AddPair(guides, "x2", "+- hc 0 dx2");
            AddPair(guides, "x3", "+- x2 wd8 0");
            AddPair(guides, "x4", "+- r 0 x3");
            AddPair(guides, "x5", "+- r 0 x2");
            AddPair(guides, "x6", "+- r 0 wd8");
            // With the default a3, dy1 = h/8. f1 = 4*dy1/w scales the quadratic terms, for example
            // y1 = f1*(x3 - x3*x3/w), so the curve points rise from zero at the edges toward dy1.
            AddPair(guides, "dy1", "*/ h a3 100000");
            AddPair(guides, "f1", "*/ 4 dy1 w");
            AddPair(guides, "q1", "*/ x3 x3 w");
            AddPair(guides, "q2", "+- x3 0 q1");
            AddPair(guides, "y1", "*/ f1 q2 1");
            AddPair(guides, "cx1", "*/ x3 1 2");
            AddPair(guides, "cy1", "*/ f1 cx1 1");
            AddPair(guides, "cx2", "+- r 0 cx1");
            // The name q1 is defined a second time here as h*a1/100000. In list order, q2 comes
            // before this entry, while dy3, rh and cy7 come after it.
            AddPair(guides, "q1", "*/ h a1 100000");
            AddPair(guides, "dy3", "+- q1 0 dy1");
            AddPair(guides, "q3", "*/ x2 x2 w");
            AddPair(guides, "q4", "+- x2 0 q3");
            AddPair(guides, "q5", "*/ f1 q4 1");
            AddPair(guides, "y3", "+- q5 dy3 0");
            AddPair(guides, "q6", "+- dy1 dy3 y3");
            AddPair(guides, "q7", "+- q6 dy1 0");
            AddPair(guides, "cy3", "+- q7 dy3 0");
            // rh = b - q1 shifts the upper curve values down: y5, y6, cy4 and cy6 are each the
            // matching upper value plus rh.
            AddPair(guides, "rh", "+- b 0 q1");
            AddPair(guides, "q8", "*/ dy1 14 16");
            // y2 = (q8 + rh)/2, halfway between 14/16 of dy1 and rh. It is the height of the two
            // side points at wd8 and x6.
            AddPair(guides, "y2", "+/ q8 rh 2");
            AddPair(guides, "y5", "+- q5 rh 0");
            AddPair(guides, "y6", "+- y3 rh 0");
            AddPair(guides, "cx4", "*/ x2 1 2");
            AddPair(guides, "q9", "*/ f1 cx4 1");
            AddPair(guides, "cy4", "+- q9 rh 0");
            AddPair(guides, "cx5", "+- r 0 cx4");
            AddPair(guides, "cy6", "+- cy3 rh 0");
            AddPair(guides, "y7", "+- y1 dy3 0");
            AddPair(guides, "cy7", "+- q1 q1 y7");
            AddPair(guides, "y8", "+- b 0 dy1");

            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Each handle entry names an adjust value, two bounds and the point where it sits. The
            // bounds repeat those of the pins above (adj1 0..100000, adj2 25000..75000, adj3
            // minAdj3..a1), so a change to a pin has to be mirrored here.
            geometry.PlotDetails.TextStyles.Add(new TextStyle { FontStyle = "adj1", Alignment = "0", Spacing = "100000", Link = Point("hc", "q1") });
            geometry.PlotDetails.TextStyles.Add(new TextStyle { FontFamily = "adj2", FontSize = "25000", FontColor = "75000", Link = Point("x2", "b") });
            geometry.PlotDetails.TextStyles.Add(new TextStyle { FontStyle = "adj3", Alignment = "minAdj3", Spacing = "a1", Link = Point("l", "y8") });

            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // "3cd4", "cd2" and "cd4" are DrawingML angle constants (270, 180 and 90 degrees).
            // They are paired with the top centre, the left side point, the bottom centre, and,
            // for "0", the right side point.
            geometry.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = Point("hc", "q1") });
            geometry.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = Point("wd8", "y2") });
            geometry.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = Point("hc", "b") });
            geometry.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = Point("x6", "y2") });

            geometry.TitleText = new FontSettings();
            // The four guide names x2, q1, x5 and y6 sit in the Family, Size, Color and Style
            // slots. They bound a box between the inner vertical lines.
            geometry.TitleText.Family = "x2";
            geometry.TitleText.Size = "q1";
            geometry.TitleText.Color = "x5";
            geometry.TitleText.Style = "y6";

            geometry.Entries = new List<SeriesEntry>();

            // Traces the whole outer outline, starting at the top-left corner and ending at the
            // left side point (wd8, y2).
            SeriesEntry fillPath = new SeriesEntry();
            fillPath.IsVisible = false;
            fillPath.IsLocked = false;
            fillPath.Items = new List<CloneableBase>();
            fillPath.Items.Add(Segment(PathSegmentType.PathMove, Point("l", "t")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx1", "cy1"), Point("x3", "y1")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y3")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x5", "y3")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x4", "y1")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx2", "cy1"), Point("r", "t")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x6", "y2")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("r", "rh")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx5", "cy4"), Point("x5", "y5")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x5", "y6")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy6"), Point("x2", "y6")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y5")));
            fillPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx4", "cy4"), Point("l", "rh")));
            fillPath.Items.Add(Segment(PathSegmentType.PathLine, Point("wd8", "y2")));
            fillPath.Items.Add(new OptionalExtension());
            geometry.Entries.Add(fillPath);

            SeriesEntry shadedPath = new SeriesEntry();
            // Enum.Parse here is case-sensitive and throws ArgumentException if the text is not a
            // ColorModification member name.
            shadedPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            shadedPath.IsVisible = false;
            shadedPath.IsLocked = false;
            shadedPath.Items = new List<CloneableBase>();
            // Covers the centre band between x3 and x4. It runs up along x3, across the curve
            // through cy3, down along x4, and back through the curve at cy7.
            shadedPath.Items.Add(Segment(PathSegmentType.PathMove, Point("x3", "y7")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x3", "y1")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y3")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x5", "y3")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x4", "y1")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathLine, Point("x4", "y7")));
            shadedPath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy7"), Point("x3", "y7")));
            shadedPath.Items.Add(new OptionalExtension());
            geometry.Entries.Add(shadedPath);

            // The first fourteen segments repeat the fill path exactly, so an edit to one outline
            // must be matched in the other.
            SeriesEntry outlinePath = new SeriesEntry();
            outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            outlinePath.IsLocked = false;
            outlinePath.Items = new List<CloneableBase>();
            outlinePath.Items.Add(Segment(PathSegmentType.PathMove, Point("l", "t")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx1", "cy1"), Point("x3", "y1")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y3")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x5", "y3")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x4", "y1")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx2", "cy1"), Point("r", "t")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x6", "y2")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("r", "rh")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx5", "cy4"), Point("x5", "y5")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x5", "y6")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("hc", "cy6"), Point("x2", "y6")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y5")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathQuadBez, Point("cx4", "cy4"), Point("l", "rh")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("wd8", "y2")));
            outlinePath.Items.Add(new OptionalExtension());
            // After the OptionalExtension item, four move-and-line pairs draw separate vertical
            // strokes at x2, x5, x3 and x4 over the centre part.
            outlinePath.Items.Add(Segment(PathSegmentType.PathMove, Point("x2", "y5")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x2", "y3")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathMove, Point("x5", "y3")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x5", "y5")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathMove, Point("x3", "y1")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x3", "y7")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathMove, Point("x4", "y7")));
            outlinePath.Items.Add(Segment(PathSegmentType.PathLine, Point("x4", "y1")));
            geometry.Entries.Add(outlinePath);
            return geometry;
        }
    }
}
