/*
 * Builds a shape description as DrawingML-style adjust values, guide formulas, drag handles,
 * connection points, a four-guide rectangle and three paths, all stored in ChartModel fields whose
 * names do not match their contents. BuildGeometry3 fills the model in dependency order. The
 * adjust names adj1 to adj3 come first, the guides reference those names and earlier guides, and
 * the handles, connection points, rectangle and path points refer to guides only by name, so
 * nothing is computed here. Three local helpers keep the repeated construction short, and every
 * call returns a new model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// The model holds only strings and segment objects; the formulas and points it names are
        /// resolved wherever the model is later read.
        /// </summary>
        private ChartModel BuildGeometry3()
        {
            // Appends one name/formula pair and serves both the adjust list and the guide list, so
            // the order of calls is the order of the entries.
            void AddFormula(List<NameValuePair> list, string name, string formula)
            {
                NameValuePair pair = new NameValuePair();
                pair.Name = name;
                pair.Value = formula;
                list.Add(pair);
            }

            // Packs a coordinate pair of guide names or literals, with x in Address and y in
            // DisplayText; every point in the model, handle and connection positions included, is
            // built here.
            LinkTarget Point(string x, string y)
            {
                LinkTarget point = new LinkTarget();
                point.Address = x;
                point.DisplayText = y;
                return point;
            }

            // Stores the segment kind in Range and its points in Values; Move and Line calls pass
            // one point, and QuadBez passes the control point, then the end point.
            void AddSegment(SeriesEntry path, PathSegmentType type, params LinkTarget[] points)
            {
                DataSeries2 segment = new DataSeries2();
                segment.Range = type;
                foreach (LinkTarget point in points)
                {
                    segment.Values.Add(point);
                }
                path.Items.Add(segment);
            }

            // The adjust list lives in Items and the guide list in SecondaryItems; each inner list
            // must be created before AddFormula can append to it.
            ChartModel model = new ChartModel();
            model.Items = new NameValueList();
            model.Items.Items = new List<NameValuePair>();
            List<NameValuePair> adjustments = model.Items.Items;
            // Defaults are adj1 25000, adj2 50000 and adj3 12500; the handles below give their
            // drag ranges.
            AddFormula(adjustments, "adj1", "val 25000");
            AddFormula(adjustments, "adj2", "val 50000");
            AddFormula(adjustments, "adj3", "val 12500");

            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            List<NameValuePair> guides = model.SecondaryItems.Items;
            AddFormula(guides, "a1", "pin 0 adj1 100000");
            AddFormula(guides, "a2", "pin 25000 adj2 75000");
            AddFormula(guides, "q10", "+- 100000 0 a1");
            AddFormula(guides, "q11", "*/ q10 1 2");
            AddFormula(guides, "q12", "+- a1 0 q11");
            // With the defaults, a1 is 25000, q10 is 75000, q11 is 37500 and q12 is -12500, so
            // minAdj3 is 0 and a3 = pin 0 12500 25000 stays 12500; a larger a1 raises the floor
            // for a3, while a1 also caps it.
            AddFormula(guides, "minAdj3", "max 0 q12");
            AddFormula(guides, "a3", "pin minAdj3 adj3 a1");
            // Example for a shape 800 wide and 400 tall at the origin with the default
            // adjustments: dx2 = 800*50000/200000 = 200, x2 = 400-200 = 200, x3 = 300, x4 = 500,
            // x5 = 600 and x6 = 700.
            AddFormula(guides, "dx2", "*/ w a2 200000");
            AddFormula(guides, "x2", "+- hc 0 dx2");
            AddFormula(guides, "x3", "+- x2 wd8 0");
            AddFormula(guides, "x4", "+- r 0 x3");
            AddFormula(guides, "x5", "+- r 0 x2");
            AddFormula(guides, "x6", "+- r 0 wd8");
            // In the same example dy1 = 400*12500/100000 = 50 and f1 = 4*50/800 = 0.25; f1
            // multiplies horizontal quantities in u1, cu1, q5 and q9, and each result is
            // subtracted from b to give a y value.
            AddFormula(guides, "dy1", "*/ h a3 100000");
            AddFormula(guides, "f1", "*/ 4 dy1 w");
            AddFormula(guides, "q1", "*/ x3 x3 w");
            AddFormula(guides, "q2", "+- x3 0 q1");
            AddFormula(guides, "u1", "*/ f1 q2 1");
            AddFormula(guides, "y1", "+- b 0 u1");
            AddFormula(guides, "cx1", "*/ x3 1 2");
            AddFormula(guides, "cu1", "*/ f1 cx1 1");
            AddFormula(guides, "cy1", "+- b 0 cu1");
            AddFormula(guides, "cx2", "+- r 0 cx1");
            // The name q1 is added a second time here with a different formula, h*a1/100000, which
            // gives 100 in the example; q2 appears before this entry, while dy3, rh, cu7 and the
            // (l, q1) and (r, q1) points come after it.
            AddFormula(guides, "q1", "*/ h a1 100000");
            AddFormula(guides, "dy3", "+- q1 0 dy1");
            AddFormula(guides, "q3", "*/ x2 x2 w");
            AddFormula(guides, "q4", "+- x2 0 q3");
            AddFormula(guides, "q5", "*/ f1 q4 1");
            AddFormula(guides, "u3", "+- q5 dy3 0");
            AddFormula(guides, "y3", "+- b 0 u3");
            AddFormula(guides, "q6", "+- dy1 dy3 u3");
            AddFormula(guides, "q7", "+- q6 dy1 0");
            AddFormula(guides, "cu3", "+- q7 dy3 0");
            AddFormula(guides, "cy3", "+- b 0 cu3");
            // rh = b - q1, which is 300 in the example; it is added into u5, u6, cu4 and cu6,
            // averaged with q8 in u2, and used as the y of the first handle and of the connection
            // named cd4.
            AddFormula(guides, "rh", "+- b 0 q1");
            AddFormula(guides, "q8", "*/ dy1 14 16");
            AddFormula(guides, "u2", "+/ q8 rh 2");
            AddFormula(guides, "y2", "+- b 0 u2");
            AddFormula(guides, "u5", "+- q5 rh 0");
            AddFormula(guides, "y5", "+- b 0 u5");
            AddFormula(guides, "u6", "+- u3 rh 0");
            AddFormula(guides, "y6", "+- b 0 u6");
            AddFormula(guides, "cx4", "*/ x2 1 2");
            AddFormula(guides, "q9", "*/ f1 cx4 1");
            AddFormula(guides, "cu4", "+- q9 rh 0");
            AddFormula(guides, "cy4", "+- b 0 cu4");
            AddFormula(guides, "cx5", "+- r 0 cx4");
            AddFormula(guides, "cu6", "+- cu3 rh 0");
            AddFormula(guides, "cy6", "+- b 0 cu6");
            AddFormula(guides, "u7", "+- u1 dy3 0");
            AddFormula(guides, "y7", "+- b 0 u7");
            // cu7 = q1 + q1 - u7, which reflects u7 about q1; it sets the control height of the
            // fold path's last curve.
            AddFormula(guides, "cu7", "+- q1 q1 u7");
            AddFormula(guides, "cy7", "+- b 0 cu7");

            model.PlotDetails = new StyleList();
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Each handle names the adjust value it moves, a lower bound, an upper bound and a
            // position; the bounds match the pin ranges in a1, a2 and a3.
            TextStyle firstHandle = new TextStyle();
            firstHandle.FontStyle = "adj1";
            firstHandle.Alignment = "0";
            firstHandle.Spacing = "100000";
            firstHandle.Link = Point("hc", "rh");
            model.PlotDetails.TextStyles.Add(firstHandle);
            // adj2 is stored in FontFamily, FontSize and FontColor rather than in the FontStyle,
            // Alignment and Spacing trio used by the other two handles, and its position (x2, t)
            // sits on the top guide at the x that adj2 sets.
            TextStyle secondHandle = new TextStyle();
            secondHandle.FontFamily = "adj2";
            secondHandle.FontSize = "25000";
            secondHandle.FontColor = "100000";
            secondHandle.Link = Point("x2", "t");
            model.PlotDetails.TextStyles.Add(secondHandle);
            TextStyle thirdHandle = new TextStyle();
            thirdHandle.FontStyle = "adj3";
            thirdHandle.Alignment = "minAdj3";
            thirdHandle.Spacing = "a1";
            thirdHandle.Link = Point("l", "dy1");
            model.PlotDetails.TextStyles.Add(thirdHandle);

            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Four connection entries follow, each pairing a name string with a guide point; the
            // two side entries share y2 and mirror each other, since x6 = r - wd8.
            LinkedStyle topConnection = new LinkedStyle();
            topConnection.Name = "3cd4";
            topConnection.Link = Point("hc", "t");
            model.LegendDetails.LinkedStyles.Add(topConnection);
            LinkedStyle leftConnection = new LinkedStyle();
            leftConnection.Name = "cd2";
            leftConnection.Link = Point("wd8", "y2");
            model.LegendDetails.LinkedStyles.Add(leftConnection);
            LinkedStyle bottomConnection = new LinkedStyle();
            bottomConnection.Name = "cd4";
            bottomConnection.Link = Point("hc", "rh");
            model.LegendDetails.LinkedStyles.Add(bottomConnection);
            LinkedStyle rightConnection = new LinkedStyle();
            rightConnection.Name = "0";
            rightConnection.Link = Point("x6", "y2");
            model.LegendDetails.LinkedStyles.Add(rightConnection);

            // TitleText holds two x guides (x2, x5) and two y guides (y6, rh), which are names
            // resolved later like the path points.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "x2";
            model.TitleText.Size = "y6";
            model.TitleText.Color = "x5";
            model.TitleText.Style = "rh";

            model.Entries = new List<SeriesEntry>();

            // The body path has IsVisible false and no Kind set. It starts at (l, b), reaches (r,
            // b) through three curves, and ends at (wd8, y2). The curves at cx1/cy1 and cx2/cy1
            // mirror each other, since cx2 = r - cx1.
            SeriesEntry bodyPath = new SeriesEntry();
            bodyPath.IsVisible = false;
            bodyPath.IsLocked = false;
            bodyPath.Items = new List<CloneableBase>();
            AddSegment(bodyPath, PathSegmentType.PathMove, Point("l", "b"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("cx1", "cy1"), Point("x3", "y1"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("x2", "y3"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x5", "y3"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("x4", "y1"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("cx2", "cy1"), Point("r", "b"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("x6", "y2"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("r", "q1"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("cx5", "cy4"), Point("x5", "y5"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("x5", "y6"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("hc", "cy6"), Point("x2", "y6"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("x2", "y5"));
            AddSegment(bodyPath, PathSegmentType.PathQuadBez, Point("cx4", "cy4"), Point("l", "q1"));
            AddSegment(bodyPath, PathSegmentType.PathLine, Point("wd8", "y2"));
            // An OptionalExtension item follows the last segment of each of the first two paths;
            // in the third path it sits after the loop that returns to (l, b), before the separate
            // line pairs.
            bodyPath.Items.Add(new OptionalExtension());
            model.Entries.Add(bodyPath);

            // The fold path covers the part between x3 and x4, from y7 to y1, over the same hc/cy3
            // curve the body path uses, and back through hc/cy7. Enum.Parse is case-sensitive and
            // throws ArgumentException if the name is not a ColorModification member.
            SeriesEntry foldPath = new SeriesEntry();
            foldPath.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "darkenLess");
            foldPath.IsVisible = false;
            foldPath.IsLocked = false;
            foldPath.Items = new List<CloneableBase>();
            AddSegment(foldPath, PathSegmentType.PathMove, Point("x3", "y7"));
            AddSegment(foldPath, PathSegmentType.PathLine, Point("x3", "y1"));
            AddSegment(foldPath, PathSegmentType.PathLine, Point("x2", "y3"));
            AddSegment(foldPath, PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x5", "y3"));
            AddSegment(foldPath, PathSegmentType.PathLine, Point("x4", "y1"));
            AddSegment(foldPath, PathSegmentType.PathLine, Point("x4", "y7"));
            AddSegment(foldPath, PathSegmentType.PathQuadBez, Point("hc", "cy7"), Point("x3", "y7"));
            foldPath.Items.Add(new OptionalExtension());
            model.Entries.Add(foldPath);

            SeriesEntry outlinePath = new SeriesEntry();
            // The outline path has Kind none and leaves IsVisible unset; its first loop runs
            // through the body path's points in reverse order, from (l, b) back to (l, b).
            outlinePath.Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none");
            outlinePath.IsLocked = false;
            outlinePath.Items = new List<CloneableBase>();
            AddSegment(outlinePath, PathSegmentType.PathMove, Point("l", "b"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("wd8", "y2"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("l", "q1"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("cx4", "cy4"), Point("x2", "y5"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x2", "y6"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("hc", "cy6"), Point("x5", "y6"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x5", "y5"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("cx5", "cy4"), Point("r", "q1"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x6", "y2"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("r", "b"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("cx2", "cy1"), Point("x4", "y1"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x5", "y3"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("hc", "cy3"), Point("x2", "y3"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x3", "y1"));
            AddSegment(outlinePath, PathSegmentType.PathQuadBez, Point("cx1", "cy1"), Point("l", "b"));
            outlinePath.Items.Add(new OptionalExtension());
            // Four separate move/line pairs draw vertical strokes: x2 and x5 run between y3 and
            // y5, and x3 and x4 run between y1 and y7, matching the sides of the fold path.
            AddSegment(outlinePath, PathSegmentType.PathMove, Point("x2", "y3"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x2", "y5"));
            AddSegment(outlinePath, PathSegmentType.PathMove, Point("x5", "y5"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x5", "y3"));
            AddSegment(outlinePath, PathSegmentType.PathMove, Point("x3", "y7"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x3", "y1"));
            AddSegment(outlinePath, PathSegmentType.PathMove, Point("x4", "y1"));
            AddSegment(outlinePath, PathSegmentType.PathLine, Point("x4", "y7"));
            model.Entries.Add(outlinePath);
            // The model's Entries hold three paths in the order body, fold, outline.
            return model;
        }
    }
}
