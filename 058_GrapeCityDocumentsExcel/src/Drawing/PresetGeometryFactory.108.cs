/*
 * Builds two preset shape geometries as ChartModel objects whose string fields hold formulas over
 * earlier guides and frame values such as w, h, l, r, hc and vc. Both builders fill the same
 * parts: adjust defaults in Items, computed guides in SecondaryItems, bounded adjust points in
 * PlotDetails, named points in LegendDetails, four inner bounds in TitleText, and a drawing path
 * in Entries. Nothing is evaluated here. Each guide in SecondaryItems refers only to guides listed
 * above it or in Items.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Creates a shape bounded by a top cubic Bezier near y1 and a bottom one near y4, joined
        /// by a straight edge; adj1 sets the curve depth and adj2 a sideways shift.
        /// </summary>
        private ChartModel BuildAdjustableShapeGeometry()
        {
            var model = new ChartModel();
            model.Items = new NameValueList { Items = new List<NameValuePair> {
                    new NameValuePair { Name = "adj1", Value = "val 12500" },
                    new NameValuePair { Name = "adj2", Value = "val 0" },
                } };

            // Example with w = 600, h = 800 and l = t = 0: a1 = 12500 gives y1 = 100, dy2 ≈ 333
            // and y4 = 700. With adj2 = 10000, dx1 = 60 and of2 = 120 > 0, so dx2 = 0 and dx5 =
            // 120. That gives x2 = 0, x5 = 480, x6 = 120, x10 = 600, il = 120 and ir = 480. A
            // negative adj2 puts the offset in dx2 instead, swapping which ends are inset.
            model.SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair> {
                new NameValuePair { Name = "a1", Value = "pin 0 adj1 20000" },
                new NameValuePair { Name = "a2", Value = "pin -10000 adj2 10000" },
                new NameValuePair { Name = "y1", Value = "*/ h a1 100000" },
                new NameValuePair { Name = "dy2", Value = "*/ y1 10 3" },
                new NameValuePair { Name = "y2", Value = "+- y1 0 dy2" },
                new NameValuePair { Name = "y3", Value = "+- y1 dy2 0" },
                new NameValuePair { Name = "y4", Value = "+- b 0 y1" },
                new NameValuePair { Name = "y5", Value = "+- y4 0 dy2" },
                new NameValuePair { Name = "y6", Value = "+- y4 dy2 0" },
                new NameValuePair { Name = "dx1", Value = "*/ w a2 100000" },
                new NameValuePair { Name = "of2", Value = "*/ w a2 50000" },
                new NameValuePair { Name = "x1", Value = "abs dx1" },
                new NameValuePair { Name = "dx2", Value = "?: of2 0 of2" },
                new NameValuePair { Name = "x2", Value = "+- l 0 dx2" },
                new NameValuePair { Name = "dx5", Value = "?: of2 of2 0" },
                new NameValuePair { Name = "x5", Value = "+- r 0 dx5" },
                new NameValuePair { Name = "dx3", Value = "+/ dx2 x5 3" },
                new NameValuePair { Name = "x3", Value = "+- x2 dx3 0" },
                new NameValuePair { Name = "x4", Value = "+/ x3 x5 2" },
                new NameValuePair { Name = "x6", Value = "+- l dx5 0" },
                new NameValuePair { Name = "x10", Value = "+- r dx2 0" },
                new NameValuePair { Name = "x7", Value = "+- x6 dx3 0" },
                new NameValuePair { Name = "x8", Value = "+/ x7 x10 2" },
                new NameValuePair { Name = "x9", Value = "+- r 0 x1" },
                new NameValuePair { Name = "xAdj", Value = "+- hc dx1 0" },
                new NameValuePair { Name = "xAdj2", Value = "+- hc 0 dx1" },
                new NameValuePair { Name = "il", Value = "max x2 x6" },
                new NameValuePair { Name = "ir", Value = "min x5 x10" },
                new NameValuePair { Name = "it", Value = "*/ h a1 50000" },
                new NameValuePair { Name = "ib", Value = "+- b 0 it" },
                }
            };
            // Each TextStyle pairs an adjust value with the bounds its pin uses: adj1 with
            // 0..20000 and adj2 with -10000..10000. Each also carries a point, on the left edge at
            // y1 or at xAdj on the bottom edge.
            model.PlotDetails = new StyleList
            {
                TextStyles = new List<TextStyle>
                {
                    new TextStyle
                    {
                        FontStyle = "adj1",
                        Alignment = "0",
                        Spacing = "20000",
                        Link = new LinkTarget { Address = "l", DisplayText = "y1" },
                    },

                    new TextStyle
                    {
                        FontFamily = "adj2",
                        FontSize = "-10000",
                        FontColor = "10000",
                        Link = new LinkTarget { Address = "xAdj", DisplayText = "b" },
                    },
                },
                ParagraphStyles = new List<ParagraphStyle>(),
            };
            // The cd4 and 3cd4 points sit at hc ∓ dx1, so they follow the adj2 shift. The cd2 and
            // 0 points sit at x1 and x9 on the vertical centre vc.
            model.LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle> {
              new LinkedStyle { Name = "cd4", Link = new LinkTarget {Address = "xAdj2",DisplayText="y1"} },
              new LinkedStyle { Name = "cd2", Link = new LinkTarget {Address = "x1",DisplayText="vc"} },
              new LinkedStyle { Name = "3cd4", Link = new LinkTarget {Address = "xAdj",DisplayText="y4"} },
              new LinkedStyle { Name = "0", Link = new LinkTarget {Address = "x9",DisplayText="vc"} },
                },
            };
            // il and ir take the tighter of the two curves' ends; it is twice y1 (h*a1/50000), and
            // ib mirrors it up from b.
            model.TitleText = new FontSettings { Family = "il", Size = "it", Color = "ir", Style = "ib" };
            model.Entries = new List<SeriesEntry>()
            {
                new SeriesEntry
                {
                    // Path: move to (x2, y1), then a Bezier through (x3, y2) and (x4, y3) to (x5,
                    // y1). Next comes a line to (x10, y4), then a Bezier back through (x8, y6) and
                    // (x7, y5) to (x6, y4), ending with an OptionalExtension. Range holds the
                    // segment kind, and each LinkTarget gives an x guide in Address and a y guide
                    // in DisplayText.
                    Items = new List<CloneableBase> {
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "x2", DisplayText = "y1" } },
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathCubicBez, Values =
                            {
                                new LinkTarget { Address = "x3", DisplayText = "y2" },
                                new LinkTarget { Address = "x4", DisplayText = "y3" },
                                new LinkTarget { Address = "x5", DisplayText = "y1" },
                            },
                        },
                        new DataSeries2 {Range=PathSegmentType.PathLine, Values = {new LinkTarget{Address = "x10", DisplayText ="y4"}}},
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathCubicBez, Values = {
                                new LinkTarget { Address = "x8", DisplayText = "y6" },
                                new LinkTarget { Address = "x7", DisplayText = "y5" },
                                new LinkTarget { Address = "x6", DisplayText = "y4" },
                            },
                        },
                        new OptionalExtension()
                    },
                },
            };
            return model;
        }

        /// <summary>
        /// Creates an ellipse outline whose arc leaves a gap facing a tail point at (xPos, yPos),
        /// placed by adj1 and adj2 as fractions of w and h from the centre.
        /// </summary>
        private ChartModel BuildArcShapeGeometry()
        {
            var model = new ChartModel();
            // By default the tail sits 20833/100000 of w left of hc and 62500/100000 of h from vc
            // toward b.
            model.Items = new NameValueList
            {
                Items = new List<NameValuePair> {
                    new NameValuePair { Name = "adj1", Value = "val -20833" },
                    new NameValuePair { Name = "adj2", Value = "val 62500" },
                }
            };

            // sdx and sdy cross-multiply by h and w, so at2 measures the tail's direction as if
            // the frame were square. stAng and enAng sit 660000 (11 degrees in 60000ths) on each
            // side of pang. The cos and sin guides scale wd2 and hd2 by those angles, giving the
            // gap ends (x1, y1) and (x2, y2) on the ellipse.
            model.SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair> {
                    new NameValuePair { Name = "dxPos", Value = "*/ w adj1 100000" },
                    new NameValuePair { Name = "dyPos", Value = "*/ h adj2 100000" },
                    new NameValuePair { Name = "xPos", Value = "+- hc dxPos 0" },
                    new NameValuePair { Name = "yPos", Value = "+- vc dyPos 0" },
                    new NameValuePair { Name = "sdx", Value = "*/ dxPos h 1" },
                    new NameValuePair { Name = "sdy", Value = "*/ dyPos w 1" },
                    new NameValuePair { Name = "pang", Value = "at2 sdx sdy" },
                    new NameValuePair { Name = "stAng", Value = "+- pang 660000 0" },
                    new NameValuePair { Name = "enAng", Value = "+- pang 0 660000" },
                    new NameValuePair { Name = "dx1", Value = "cos wd2 stAng" },
                    new NameValuePair { Name = "dy1", Value = "sin hd2 stAng" },
                    new NameValuePair { Name = "x1", Value = "+- hc dx1 0" },
                    new NameValuePair { Name = "y1", Value = "+- vc dy1 0" },
                    new NameValuePair { Name = "dx2", Value = "cos wd2 enAng" },
                    new NameValuePair { Name = "dy2", Value = "sin hd2 enAng" },
                    new NameValuePair { Name = "x2", Value = "+- hc dx2 0" },
                    new NameValuePair { Name = "y2", Value = "+- vc dy2 0" },
                    new NameValuePair { Name = "stAng1", Value = "at2 dx1 dy1" },
                    new NameValuePair { Name = "enAng1", Value = "at2 dx2 dy2" },
                    new NameValuePair { Name = "swAng1", Value = "+- enAng1 0 stAng1" },
                    new NameValuePair { Name = "swAng2", Value = "+- swAng1 21600000 0" },
                    new NameValuePair { Name = "swAng", Value = "?: swAng1 swAng1 swAng2" },
                    new NameValuePair { Name = "idx", Value = "cos wd2 2700000" },
                    new NameValuePair { Name = "idy", Value = "sin hd2 2700000" },
                    new NameValuePair { Name = "il", Value = "+- hc 0 idx" },
                    new NameValuePair { Name = "ir", Value = "+- hc idx 0" },
                    new NameValuePair { Name = "it", Value = "+- vc 0 idy" },
                    new NameValuePair { Name = "ib", Value = "+- vc idy 0" },
                },
            };
            // The adj1 bounds (FontSize, FontColor) and the adj2 bounds (Alignment, Spacing) are
            // ±2147483647, the int.MaxValue range, so neither value is pinned. The handle point is
            // the tail.
            model.PlotDetails = new StyleList
            {
                TextStyles = new List<TextStyle>
                {
                    new TextStyle
                    {
                        FontFamily = "adj1",
                        FontSize = "-2147483647",
                        FontColor = "2147483647",
                        FontStyle = "adj2",
                        Alignment = "-2147483647",
                        Spacing = "2147483647",
                        Link = new LinkTarget { Address = "xPos", DisplayText = "yPos" },
                    },
                },
                ParagraphStyles = new List<ParagraphStyle>(),
            };

            // Holds points at hc on t and b, r on vc, the four inner-rectangle corners, and the
            // tail under the name of its angle guide pang.
            model.LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle> {
                    new LinkedStyle { Name = "3cd4", Link = new LinkTarget {Address = "hc",DisplayText="t"} },
                      new LinkedStyle { Name = "3cd4", Link = new LinkTarget {Address = "il",DisplayText="it"} },
                      new LinkedStyle { Name = "cd4", Link = new LinkTarget {Address = "il",DisplayText="ib"} },
                      new LinkedStyle { Name = "cd4", Link = new LinkTarget {Address = "hc",DisplayText="b"} },
                      new LinkedStyle { Name = "cd4", Link = new LinkTarget {Address = "ir",DisplayText="ib"} },
                      new LinkedStyle { Name = "0", Link = new LinkTarget {Address = "r",DisplayText="vc"} },
                      new LinkedStyle { Name = "3cd4", Link = new LinkTarget {Address = "ir",DisplayText="it"} },
                      new LinkedStyle { Name = "pang", Link = new LinkTarget {Address = "xPos",DisplayText="yPos"} },
                },
            };

            // idx and idy come from 2700000 (45 degrees), so il, it, ir and ib form a rectangle
            // whose corners lie on the ellipse.
            model.TitleText = new FontSettings
            {
                Family = "il",
                Size = "it",
                Color = "ir",
                Style = "ib",
            };

            model.Entries = new List<SeriesEntry>()
            {
                new SeriesEntry
                {
                    // Path: move to the tail, then a line to (x1, y1). A CellTextStyle follows,
                    // carrying the radii wd2 and hd2 with stAng1 and swAng, then an
                    // OptionalExtension. swAng stays positive: with stAng1 = 5400000 and enAng1 =
                    // 4080000, swAng1 = -1320000 is not > 0. swAng2 = 20280000 is used instead,
                    // going the long way round past the gap.
                    Items = new List<CloneableBase> {
                        new DataSeries2
                        {
                            Range= PathSegmentType.PathMove, Values = { new LinkTarget { Address = "xPos", DisplayText ="yPos" } }
                        },
                        new DataSeries2
                        {
                            Range= PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText ="y1" } }
                        },
                        new CellTextStyle
                        {
                            FontName = "wd2", FontSize = "hd2", FontColor = "stAng1", FontStyle = "swAng"
                        },
                        new OptionalExtension()
                    },
                },
            };

            return model;
        }
    }
}
