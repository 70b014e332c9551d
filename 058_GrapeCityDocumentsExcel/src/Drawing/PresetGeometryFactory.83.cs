namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model on each call and shares no state, so callers may change the result
        /// freely.
        /// </summary>
        private ChartModel BuildShapeGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // Default adjust values; the guides below read them through a1 and a2 rather than
            // directly.
            geometry.Items.Items.Add(CreateGuide("adj1", "val 16667"));
            geometry.Items.Items.Add(CreateGuide("adj2", "val 50000"));

            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // Each guide uses only built-in names or guides listed above it, so moving a line up
            // can leave a name undefined. With the default adj1 of 16667, pin 0..33333 keeps it as
            // 16667; an adj1 of 50000 would be clamped to 33333.
            geometry.SecondaryItems.Items.Add(CreateGuide("a1", "pin 0 adj1 33333"));
            geometry.SecondaryItems.Items.Add(CreateGuide("a2", "pin 25000 adj2 75000"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x10", "+- r 0 wd8"));
            // With a2 = 50000, dx2 = w*50000/200000 = w/4, so x2 and x9 sit a quarter width either
            // side of the centre hc and the middle band spans half the width.
            geometry.SecondaryItems.Items.Add(CreateGuide("dx2", "*/ w a2 200000"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x2", "+- hc 0 dx2"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x9", "+- hc dx2 0"));
            // x3..x8 step inward from x2 and outward from x9 by wd32 and wd8; x5 and x6 are the
            // inner edges later used for the curl paths.
            geometry.SecondaryItems.Items.Add(CreateGuide("x3", "+- x2 wd32 0"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x8", "+- x9 0 wd32"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x5", "+- x2 wd8 0"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x6", "+- x9 0 wd8"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x4", "+- x5 0 wd32"));
            geometry.SecondaryItems.Items.Add(CreateGuide("x7", "+- x6 wd32 0"));
            // On a height of 100000 with a1 = 16667: y2 = 16667, y1 = 8333 (half of y2), and hR =
            // 4166 (a quarter of y2), which is the vertical radius of every arc.
            geometry.SecondaryItems.Items.Add(CreateGuide("y1", "*/ h a1 200000"));
            geometry.SecondaryItems.Items.Add(CreateGuide("y2", "*/ h a1 100000"));
            // y4 and y3 are measured from the bottom, so y3 is half of b - y2; the side notches at
            // wd8 and x10 meet at this height.
            geometry.SecondaryItems.Items.Add(CreateGuide("y4", "+- b 0 y2"));
            geometry.SecondaryItems.Items.Add(CreateGuide("y3", "*/ y4 1 2"));
            geometry.SecondaryItems.Items.Add(CreateGuide("hR", "*/ h a1 400000"));
            geometry.SecondaryItems.Items.Add(CreateGuide("y5", "+- b 0 hR"));
            geometry.SecondaryItems.Items.Add(CreateGuide("y6", "+- y2 0 hR"));

            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // The name and limits stored here (adj1, 0, 33333) repeat the pin range of a1, so
            // changing one without the other makes them disagree; its point hc,y2 follows the
            // value it controls.
            TextStyle verticalHandle = new TextStyle();
            verticalHandle.FontStyle = "adj1";
            verticalHandle.Alignment = "0";
            verticalHandle.Spacing = "33333";
            verticalHandle.Link = CreatePoint("hc", "y2");
            geometry.PlotDetails.TextStyles.Add(verticalHandle);
            // Same pattern for adj2 with the limits 25000 and 75000 of a2, placed at x2 on the top
            // edge.
            TextStyle horizontalHandle = new TextStyle();
            horizontalHandle.FontFamily = "adj2";
            horizontalHandle.FontSize = "25000";
            horizontalHandle.FontColor = "75000";
            horizontalHandle.Link = CreatePoint("x2", "t");
            geometry.PlotDetails.TextStyles.Add(horizontalHandle);

            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Each connection pairs a rotation name with a point: top centre of the band, left
            // notch, bottom centre and right notch.
            geometry.LegendDetails.LinkedStyles.Add(CreateConnection("3cd4", "hc", "y2"));
            geometry.LegendDetails.LinkedStyles.Add(CreateConnection("cd2", "wd8", "y3"));
            geometry.LegendDetails.LinkedStyles.Add(CreateConnection("cd4", "hc", "b"));
            geometry.LegendDetails.LinkedStyles.Add(CreateConnection("0", "x10", "y3"));

            // The four guide names x2, y2, x9 and b bound the middle band below the curls.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x2";
            geometry.TitleText.Size = "y2";
            geometry.TitleText.Color = "x9";
            geometry.TitleText.Style = "b";

            geometry.Entries = new List<SeriesEntry>();

            // Walks the whole border from the top-left corner: across to the left curl, down
            // around it with paired arcs, across the band, back up around the right curl, out to
            // the right notch, and back along the bottom to the left notch.
            SeriesEntry outline = new SeriesEntry();
            outline.IsVisible = false;
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            outline.Items.Add(CreateStep(PathSegmentType.PathMove, "l", "t"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x4", "t"));
            // Arguments are both radii, start angle and swing. Angles are in 60000ths of a degree,
            // so -10800000 swings half a turn the opposite way from cd2.
            outline.Items.Add(CreateArc("wd32", "hR", "3cd4", "cd2"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x3", "y1"));
            outline.Items.Add(CreateArc("wd32", "hR", "3cd4", "-10800000"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x8", "y2"));
            outline.Items.Add(CreateArc("wd32", "hR", "cd4", "-10800000"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x7", "y1"));
            outline.Items.Add(CreateArc("wd32", "hR", "cd4", "cd2"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "r", "t"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x10", "y3"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "r", "y4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x9", "y4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x9", "y5"));
            outline.Items.Add(CreateArc("wd32", "hR", "0", "cd4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x3", "b"));
            outline.Items.Add(CreateArc("wd32", "hR", "cd4", "cd4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "x2", "y4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "l", "y4"));
            outline.Items.Add(CreateStep(PathSegmentType.PathLine, "wd8", "y3"));
            // Appended after the last step of a run of steps.
            outline.Items.Add(new OptionalExtension());
            geometry.Entries.Add(outline);

            // Fills only the two curled ends, each as its own run starting at hR, with darkenLess
            // shading.
            SeriesEntry curls = new SeriesEntry();
            curls.IsVisible = false;
            curls.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            curls.IsLocked = false;
            curls.Items = new List<CloneableBase>();
            curls.Items.Add(CreateStep(PathSegmentType.PathMove, "x5", "hR"));
            curls.Items.Add(CreateArc("wd32", "hR", "0", "cd4"));
            curls.Items.Add(CreateStep(PathSegmentType.PathLine, "x3", "y1"));
            curls.Items.Add(CreateArc("wd32", "hR", "3cd4", "-10800000"));
            curls.Items.Add(CreateStep(PathSegmentType.PathLine, "x5", "y2"));
            curls.Items.Add(new OptionalExtension());
            curls.Items.Add(CreateStep(PathSegmentType.PathMove, "x6", "hR"));
            // The right curl is traced in mirror image of the left, which is why its start angles
            // and swings differ from those of the left curl.
            curls.Items.Add(CreateArc("wd32", "hR", "cd2", "-5400000"));
            curls.Items.Add(CreateStep(PathSegmentType.PathLine, "x8", "y1"));
            curls.Items.Add(CreateArc("wd32", "hR", "3cd4", "cd2"));
            curls.Items.Add(CreateStep(PathSegmentType.PathLine, "x6", "y2"));
            curls.Items.Add(new OptionalExtension());
            geometry.Entries.Add(curls);

            // Repeats every step of the outline path, then appends four separate move/line pairs.
            // These are not followed by an OptionalExtension, so the vertical strokes at x5, x6,
            // x2 and x9 are left open.
            SeriesEntry details = new SeriesEntry();
            details.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            details.IsLocked = false;
            details.Items = new List<CloneableBase>();
            details.Items.Add(CreateStep(PathSegmentType.PathMove, "l", "t"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x4", "t"));
            details.Items.Add(CreateArc("wd32", "hR", "3cd4", "cd2"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x3", "y1"));
            details.Items.Add(CreateArc("wd32", "hR", "3cd4", "-10800000"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x8", "y2"));
            details.Items.Add(CreateArc("wd32", "hR", "cd4", "-10800000"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x7", "y1"));
            details.Items.Add(CreateArc("wd32", "hR", "cd4", "cd2"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "r", "t"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x10", "y3"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "r", "y4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x9", "y4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x9", "y5"));
            details.Items.Add(CreateArc("wd32", "hR", "0", "cd4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x3", "b"));
            details.Items.Add(CreateArc("wd32", "hR", "cd4", "cd4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x2", "y4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "l", "y4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "wd8", "y3"));
            details.Items.Add(new OptionalExtension());
            details.Items.Add(CreateStep(PathSegmentType.PathMove, "x5", "hR"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x5", "y2"));
            details.Items.Add(CreateStep(PathSegmentType.PathMove, "x6", "y2"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x6", "hR"));
            // These two strokes join the bottom band edge y4 with y6, which is y2 raised by hR.
            details.Items.Add(CreateStep(PathSegmentType.PathMove, "x2", "y4"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x2", "y6"));
            details.Items.Add(CreateStep(PathSegmentType.PathMove, "x9", "y6"));
            details.Items.Add(CreateStep(PathSegmentType.PathLine, "x9", "y4"));
            geometry.Entries.Add(details);
            return geometry;
        }

        /// <summary>
        /// Pairs a guide or adjust name with its formula string; the formula is not parsed or
        /// checked.
        /// </summary>
        private static NameValuePair CreateGuide(string name, string formula)
        {
            NameValuePair guide = new NameValuePair();
            guide.Name = name;
            guide.Value = formula;
            return guide;
        }

        /// <summary>
        /// The x name goes into Address and the y name into DisplayText. Every point built in this
        /// file uses that mapping, so readers of the model must keep it.
        /// </summary>
        private static LinkTarget CreatePoint(string x, string y)
        {
            LinkTarget point = new LinkTarget();
            point.Address = x;
            point.DisplayText = y;
            return point;
        }

        /// <summary>
        /// The angle is stored as the style name, beside a point made by CreatePoint.
        /// </summary>
        private static LinkedStyle CreateConnection(string angle, string x, string y)
        {
            LinkedStyle connection = new LinkedStyle();
            connection.Name = angle;
            connection.Link = CreatePoint(x, y);
            return connection;
        }

        /// <summary>
        /// Records the segment kind in Range and adds exactly one point to the step's Values.
        /// </summary>
        private static DataSeries2 CreateStep(PathSegmentType type, string x, string y)
        {
            DataSeries2 step = new DataSeries2();
            step.Range = type;
            step.Values.Add(CreatePoint(x, y));
            return step;
        }

        /// <summary>
        /// Stores the four arc strings in the font fields in argument order: width radius, height
        /// radius, start angle and swing angle.
        /// </summary>
        private static CellTextStyle CreateArc(string widthRadius, string heightRadius, string startAngle, string swingAngle)
        {
            CellTextStyle arc = new CellTextStyle();
            arc.FontName = widthRadius;
            arc.FontSize = heightRadius;
            arc.FontColor = startAngle;
            arc.FontStyle = swingAngle;
            return arc;
        }
    }
}
