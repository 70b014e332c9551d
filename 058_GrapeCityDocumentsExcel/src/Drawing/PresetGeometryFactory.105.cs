/*
 * Builds two preset outline models for a vertical arrow as ChartModel objects: one with a head at
 * the top and at the bottom, and one with a head only at the top. Each method fills the same slots
 * in the same sequence: adjust values, guide formulas in DrawingML notation, two entries tied to
 * the adjust values, named outline points, a text rectangle and one point path. The formulas use
 * the built-in shape names w, h, hc, vc, b, l, r, t, ss and wd2, so no coordinate is fixed until a
 * concrete size is applied. The two methods share their guide list verbatim and differ in the
 * path.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Outline is a double-headed vertical arrow: a triangular head pointing to the top edge, a
        /// shaft between x1 and x2, and a matching head pointing to the bottom edge.
        /// </summary>
        private OOModels.ChartModel BuildPresetGeometry4()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            // Both adjust values default to 50000 and are read against 100000 by the pin formulas
            // below, so each default sits at the middle of a1's full range.
            geometry.Items.Items = new List<OOModels.NameValuePair>
            {
                new OOModels.NameValuePair { Name = "adj1", Value = "val 50000" },
                new OOModels.NameValuePair { Name = "adj2", Value = "val 50000" }
            };
            geometry.SecondaryItems = new OOModels.NameValueList();
            // Worked for w=200, h=400 (ss=200, hc=100, wd2=100, b=400): maxAdj2=100000, a1=50000,
            // a2=50000, y2=100, y3=300, dx1=50, x1=50, x2=150, dy1=50, y1=50, y4=350.
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>
            {
                new OOModels.NameValuePair { Name = "maxAdj2", Value = "*/ 50000 h ss" },
                new OOModels.NameValuePair { Name = "a1", Value = "pin 0 adj1 100000" },
                new OOModels.NameValuePair { Name = "a2", Value = "pin 0 adj2 maxAdj2" },
                new OOModels.NameValuePair { Name = "y2", Value = "*/ ss a2 100000" },
                new OOModels.NameValuePair { Name = "y3", Value = "+- b 0 y2" },
                new OOModels.NameValuePair { Name = "dx1", Value = "*/ w a1 200000" },
                new OOModels.NameValuePair { Name = "x1", Value = "+- hc 0 dx1" },
                new OOModels.NameValuePair { Name = "x2", Value = "+- hc dx1 0" },
                new OOModels.NameValuePair { Name = "dy1", Value = "*/ x1 y2 wd2" },
                new OOModels.NameValuePair { Name = "y1", Value = "+- y2 0 dy1" },
                new OOModels.NameValuePair { Name = "y4", Value = "+- y3 dy1 0" }
            };
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            // ParagraphStyles stays empty; only TextStyles receives entries here.
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // Pairs adj1 with the bounds 0 and 100000, the same range a1 is pinned to, and places
            // it at (x1, y3), the lower left corner of the shaft.
            geometry.PlotDetails.TextStyles.Add(new OOModels.TextStyle { FontFamily = "adj1", FontSize = "0", FontColor = "100000", Link = new OOModels.LinkTarget { Address = "x1", DisplayText = "y3" } });
            // Pairs adj2 with the bounds 0 and maxAdj2, the same range a2 is pinned to, and places
            // it at (l, y2), the left corner of the upper head.
            geometry.PlotDetails.TextStyles.Add(new OOModels.TextStyle { FontStyle = "adj2", Alignment = "0", Spacing = "maxAdj2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } });
            geometry.LegendDetails = new OOModels.StyleSet();
            // Each entry pairs an angle name such as cd4 or 3cd4 with a point on the outline: the
            // two tips at (hc, t) and (hc, b), the outer head corners at l and r, and the shaft
            // midpoints (x1, vc) and (x2, vc).
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>
            {
                new OOModels.LinkedStyle { Name = "3cd4", Link = new OOModels.LinkTarget { Address = "hc", DisplayText = "t" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "x1", DisplayText = "vc" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y3" } },
                new OOModels.LinkedStyle { Name = "cd4", Link = new OOModels.LinkTarget { Address = "hc", DisplayText = "b" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "r", DisplayText = "y3" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "x2", DisplayText = "vc" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "r", DisplayText = "y2" } }
            };
            // Text rectangle spans x1..x2 across and y1..y4 down. y1 and y4 are where the head
            // slants cross the shaft sides, because dy1 = x1*y2/wd2 is how far a slant rises over
            // the distance x1. In the example that gives 50..150 by 50..350.
            geometry.TitleText = new OOModels.FontSettings { Family = "x1", Size = "y1", Color = "x2", Style = "y4" };
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry path = new OOModels.SeriesEntry();
            // Path walks from the left corner of the top head up to the tip, down to the right
            // corner, and in to the shaft at x2. It continues down the shaft to y3, out to the
            // right corner of the lower head, to the bottom tip, back to the left corner, in to x1
            // and up to y2. An OptionalExtension follows the last point.
            path.Items = new List<OOModels.CloneableBase>
            {
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathMove, Values = { new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "hc", DisplayText = "t" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "r", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x2", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x2", DisplayText = "y3" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "r", DisplayText = "y3" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "hc", DisplayText = "b" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "l", DisplayText = "y3" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x1", DisplayText = "y3" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x1", DisplayText = "y2" } } },
                new OOModels.OptionalExtension()
            };
            // The model holds a single path, so the whole arrow is drawn as one outline.
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Same adjust values, guides, handle entries, named points and text rectangle as
        /// BuildPresetGeometry4, but the path draws only the top head and runs the shaft straight
        /// down to the bottom edge b.
        /// </summary>
        private OOModels.ChartModel BuildPresetGeometryVariant()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.Items = new OOModels.NameValueList();
            geometry.Items.Items = new List<OOModels.NameValuePair>
            {
                new OOModels.NameValuePair { Name = "adj1", Value = "val 50000" },
                new OOModels.NameValuePair { Name = "adj2", Value = "val 50000" }
            };
            geometry.SecondaryItems = new OOModels.NameValueList();
            // The maxAdj2 cap keeps y2 at or below h/2: a2 is pinned to at most 50000*h/ss, so y2
            // = ss*a2/100000 cannot exceed h/2. For w=200, h=100 (ss=100), maxAdj2 is 50000 and y2
            // is at most 50, half the height.
            geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>
            {
                new OOModels.NameValuePair { Name = "maxAdj2", Value = "*/ 50000 h ss" },
                new OOModels.NameValuePair { Name = "a1", Value = "pin 0 adj1 100000" },
                new OOModels.NameValuePair { Name = "a2", Value = "pin 0 adj2 maxAdj2" },
                new OOModels.NameValuePair { Name = "y2", Value = "*/ ss a2 100000" },
                new OOModels.NameValuePair { Name = "y3", Value = "+- b 0 y2" },
                new OOModels.NameValuePair { Name = "dx1", Value = "*/ w a1 200000" },
                new OOModels.NameValuePair { Name = "x1", Value = "+- hc 0 dx1" },
                new OOModels.NameValuePair { Name = "x2", Value = "+- hc dx1 0" },
                new OOModels.NameValuePair { Name = "dy1", Value = "*/ x1 y2 wd2" },
                new OOModels.NameValuePair { Name = "y1", Value = "+- y2 0 dy1" },
                new OOModels.NameValuePair { Name = "y4", Value = "+- y3 dy1 0" }
            };
            geometry.PlotDetails = new OOModels.StyleList();
            geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            geometry.PlotDetails.TextStyles.Add(new OOModels.TextStyle { FontFamily = "adj1", FontSize = "0", FontColor = "100000", Link = new OOModels.LinkTarget { Address = "x1", DisplayText = "y3" } });
            geometry.PlotDetails.TextStyles.Add(new OOModels.TextStyle { FontStyle = "adj2", Alignment = "0", Spacing = "maxAdj2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } });
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>
            {
                new OOModels.LinkedStyle { Name = "3cd4", Link = new OOModels.LinkTarget { Address = "hc", DisplayText = "t" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "x1", DisplayText = "vc" } },
                new OOModels.LinkedStyle { Name = "cd2", Link = new OOModels.LinkTarget { Address = "l", DisplayText = "y3" } },
                new OOModels.LinkedStyle { Name = "cd4", Link = new OOModels.LinkTarget { Address = "hc", DisplayText = "b" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "r", DisplayText = "y3" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "x2", DisplayText = "vc" } },
                new OOModels.LinkedStyle { Name = "0", Link = new OOModels.LinkTarget { Address = "r", DisplayText = "y2" } }
            };
            geometry.TitleText = new OOModels.FontSettings { Family = "x1", Size = "y1", Color = "x2", Style = "y4" };
            geometry.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry path = new OOModels.SeriesEntry();
            // Seven points: from the left head corner up to the tip, down to the right corner, and
            // in to x2. Then down to the bottom edge, across to x1 and back up to y2, so the shaft
            // fills the full height below the head.
            path.Items = new List<OOModels.CloneableBase>
            {
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathMove, Values = { new OOModels.LinkTarget { Address = "l", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "hc", DisplayText = "t" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "r", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x2", DisplayText = "y2" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x2", DisplayText = "b" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x1", DisplayText = "b" } } },
                new OOModels.DataSeries2 { Range = OOModels.PathSegmentType.PathLine, Values = { new OOModels.LinkTarget { Address = "x1", DisplayText = "y2" } } },
                new OOModels.OptionalExtension()
            };
            // As in the double-headed variant, the model holds this one path.
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
