/*
 * Builds two preset shape descriptions as ChartModel objects whose string fields hold
 * DrawingML-style guide formulas, guide names and angles rather than chart data. Both methods fill
 * the same parts in the same order: adjust values with defaults, guides derived from them, handle
 * bounds and positions, connection points, a text rectangle and two path entries. A guide may only
 * use guides defined above it, so the order of each list is part of the data. The builders share
 * no state, and each call creates new objects.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds the two-adjust variant, in which adj2 places a middle point along the height and
        /// adj1 is clamped so that y1 never exceeds half the distance from that point to the nearer
        /// top or bottom edge.
        /// </summary>
        private ChartModel CreateDoubleAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            // The defaults are used until a caller's own adjust values replace them, and both are
            // then clamped by the pin guides below.
            geometry.Items = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair { Name = "adj1", Value = "val 8333" },
                    new NameValuePair { Name = "adj2", Value = "val 50000" }
                }
            };
            geometry.SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair { Name = "a2", Value = "pin 0 adj2 100000" },
                    new NameValuePair { Name = "q1", Value = "+- 100000 0 a2" },
                    new NameValuePair { Name = "q2", Value = "min q1 a2" },
                    new NameValuePair { Name = "q3", Value = "*/ q2 1 2" },
                    new NameValuePair { Name = "maxAdj1", Value = "*/ q3 h ss" },
                    new NameValuePair { Name = "a1", Value = "pin 0 adj1 maxAdj1" },
                    new NameValuePair { Name = "y1", Value = "*/ ss a1 100000" },
                    new NameValuePair { Name = "y3", Value = "*/ h a2 100000" },
                    new NameValuePair { Name = "y2", Value = "+- y3 0 y1" },
                    new NameValuePair { Name = "y4", Value = "+- b 0 y1" },
                    new NameValuePair { Name = "dx1", Value = "cos wd2 2700000" },
                    new NameValuePair { Name = "dy1", Value = "sin y1 2700000" },
                    new NameValuePair { Name = "ir", Value = "+- l dx1 0" },
                    new NameValuePair { Name = "it", Value = "+- y1 0 dy1" },
                    new NameValuePair { Name = "ib", Value = "+- b dy1 y1" }
                }
            };
            // Each entry pairs an adjust name with the same bounds its pin formula uses (0 to
            // maxAdj1, and 0 to 100000) and a point built from guides. The adj1 point is at (hc,
            // y1) and the adj2 point is at (r, y3).
            geometry.PlotDetails = new StyleList
            {
                TextStyles = new List<TextStyle>
                {
                    new TextStyle
                    {
                        FontStyle = "adj1",
                        Alignment = "0",
                        Spacing = "maxAdj1",
                        Link = new LinkTarget { Address = "hc", DisplayText = "y1" }
                    },
                    new TextStyle
                    {
                        FontStyle = "adj2",
                        Alignment = "0",
                        Spacing = "100000",
                        Link = new LinkTarget { Address = "r", DisplayText = "y3" }
                    }
                },
                ParagraphStyles = new List<ParagraphStyle>()
            };
            // Three angle guides are paired with points, and the cd2 point reuses y3, so that
            // connection point moves with adj2.
            geometry.LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle>
                {
                    new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "l", DisplayText = "t" } },
                    new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "r", DisplayText = "y3" } },
                    new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "l", DisplayText = "b" } }
                }
            };
            // The rectangle edges are l, it, ir and ib from the guides above. Because it is y1
            // minus y1*sin45, which is about 0.29*y1, a larger adj1 pushes the top and bottom
            // edges inward.
            geometry.TitleText = new FontSettings { Family = "l", Size = "it", Color = "ir", Style = "ib" };
            // Both entries trace the same sequence: a move to (l,t), an item with wd2 and y1, a
            // line to (hc,y2), two items with -5400000, a line to (hc,y4), and a final item. Since
            // y2 = y3 - y1 and y4 = b - y1, both lines stop y1 short of the middle point and the
            // bottom.
            geometry.Entries = new List<SeriesEntry>
            {
                new SeriesEntry
                {
                    // Only this first entry has IsVisible and IsLocked set to false and ends with
                    // an OptionalExtension. The second entry instead sets Kind by parsing "none",
                    // and Enum.Parse is case-sensitive, so it throws if ColorModification has no
                    // member of exactly that name.
                    IsVisible = false,
                    IsLocked = false,
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "3cd4", FontStyle = "cd4" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "y2" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "cd2", FontStyle = "-5400000" },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "3cd4", FontStyle = "-5400000" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "y4" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "0", FontStyle = "cd4" },
                        new OptionalExtension()
                    }
                },
                new SeriesEntry
                {
                    Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "3cd4", FontStyle = "cd4" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "y2" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "cd2", FontStyle = "-5400000" },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "3cd4", FontStyle = "-5400000" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "y4" } } },
                        new CellTextStyle { FontName = "wd2", FontSize = "y1", FontColor = "0", FontStyle = "cd4" }
                    }
                }
            };
            return geometry;
        }

        /// <summary>
        /// Builds the single-adjust variant, in which maxAdj = 50000*h/ss bounds adj so that y1 =
        /// ss*a/100000 never exceeds h/2.
        /// </summary>
        private ChartModel CreateSingleAdjustGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair { Name = "adj", Value = "val 8333" }
                }
            };
            // Tracing the default on a square shape (h = ss): maxAdj = 50000, a = 8333, y1 is
            // about 0.083 ss and y2 = b - y1. Unlike the two-adjust variant, dx1 scales the full
            // width w rather than wd2.
            geometry.SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair { Name = "maxAdj", Value = "*/ 50000 h ss" },
                    new NameValuePair { Name = "a", Value = "pin 0 adj maxAdj" },
                    new NameValuePair { Name = "y1", Value = "*/ ss a 100000" },
                    new NameValuePair { Name = "y2", Value = "+- b 0 y1" },
                    new NameValuePair { Name = "dx1", Value = "cos w 2700000" },
                    new NameValuePair { Name = "dy1", Value = "sin y1 2700000" },
                    new NameValuePair { Name = "ir", Value = "+- l dx1 0" },
                    new NameValuePair { Name = "it", Value = "+- y1 0 dy1" },
                    new NameValuePair { Name = "ib", Value = "+- b dy1 y1" }
                }
            };
            geometry.PlotDetails = new StyleList
            {
                TextStyles = new List<TextStyle>
                {
                    new TextStyle
                    {
                        // The only handle sits at (r, y1), with the same 0 to maxAdj range as the
                        // pin on adj.
                        FontStyle = "adj",
                        Alignment = "0",
                        Spacing = "maxAdj",
                        Link = new LinkTarget { Address = "r", DisplayText = "y1" }
                    }
                },
                ParagraphStyles = new List<ParagraphStyle>()
            };
            // Here the cd2 point uses vc, the vertical center, because no middle-point guide
            // exists in this variant.
            geometry.LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle>
                {
                    new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "l", DisplayText = "t" } },
                    new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "l", DisplayText = "b" } },
                    new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "r", DisplayText = "vc" } }
                }
            };
            // The rectangle uses the same edge formulas, so ir is now l plus about 0.707*w, wider
            // than in the two-adjust variant.
            geometry.TitleText = new FontSettings { Family = "l", Size = "it", Color = "ir", Style = "ib" };
            // The path is a move to (l,t), an item with w and y1, a line to (r,y2), and a closing
            // item. The second entry repeats these four items without the OptionalExtension.
            geometry.Entries = new List<SeriesEntry>
            {
                new SeriesEntry
                {
                    IsVisible = false,
                    IsLocked = false,
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new CellTextStyle { FontName = "w", FontSize = "y1", FontColor = "3cd4", FontStyle = "cd4" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "y2" } } },
                        new CellTextStyle { FontName = "w", FontSize = "y1", FontColor = "0", FontStyle = "cd4" },
                        new OptionalExtension()
                    }
                },
                new SeriesEntry
                {
                    Kind = (ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new CellTextStyle { FontName = "w", FontSize = "y1", FontColor = "3cd4", FontStyle = "cd4" },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "y2" } } },
                        new CellTextStyle { FontName = "w", FontSize = "y1", FontColor = "0", FontStyle = "cd4" }
                    }
                }
            };
            return geometry;
        }
    }
}
