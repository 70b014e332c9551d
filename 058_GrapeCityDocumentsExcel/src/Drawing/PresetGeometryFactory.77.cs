namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a four-sided outline driven by one input, adj, where a larger adj pushes the
        /// slanted sides further in from the frame's corners.
        /// </summary>
        private ChartModel CreateRoundRectGeometry5()
        {
            ChartModel definition = new ChartModel();
            // adj starts at 25000, and SecondaryItems clamps it into a, between 0 and maxAdj.
            definition.Items = new NameValueList()
            {
                Items = new List<NameValuePair>()
                {
                    new NameValuePair() {Name = "adj",       Value = "val 25000"}
                }
            };

            // maxAdj is scaled so that a = maxAdj puts x2 exactly at w, since x2 =
            // ss*(100000*w/ss)/100000. Example with w = 200, h = 100, ss = 100 and hc = vc = 100
            // and 50: maxAdj = 200000, a = 25000, x1 = 12.5, x2 = 25, x6 = 187.5, x5 = 175, x3 =
            // 87.5 and x4 = 112.5. Then q3 = 100*100/25 = 400, y1 = pin 0 400 100 = 100, and y2 =
            // 0.
            definition.SecondaryItems = new NameValueList()
            {
                Items = new List<NameValuePair>()
                {
                    new NameValuePair() {Name = "maxAdj",    Value = "*/ 100000 w ss"},
                    new NameValuePair() {Name = "a",         Value = "pin 0 adj maxAdj"},
                    new NameValuePair() {Name = "x1",        Value = "*/ ss a 200000"},
                    new NameValuePair() {Name = "x2",        Value = "*/ ss a 100000"},
                    new NameValuePair() {Name = "x6",        Value = "+- r 0 x1"},
                    new NameValuePair() {Name = "x5",        Value = "+- r 0 x2"},
                    new NameValuePair() {Name = "x3",        Value = "*/ x5 1 2"},
                    new NameValuePair() {Name = "x4",        Value = "+- r 0 x3"},
                    new NameValuePair() {Name = "il",        Value = "*/ wd2 a maxAdj"},
                    new NameValuePair() {Name = "q1",        Value = "*/ 5 a maxAdj"},
                    new NameValuePair() {Name = "q2",        Value = "+/ 1 q1 12"},
                    new NameValuePair() {Name = "il",        Value = "*/ q2 w 1"},
                    new NameValuePair() {Name = "it",        Value = "*/ q2 h 1"},
                    new NameValuePair() {Name = "ir",        Value = "+- r 0 il"},
                    new NameValuePair() {Name = "ib",        Value = "+- b 0 it"},
                    new NameValuePair() {Name = "q3",        Value = "*/ h hc x2"},
                    new NameValuePair() {Name = "y1",        Value = "pin 0 q3 h"},
                    new NameValuePair() {Name = "y2",        Value = "+- b 0 y1"}
                }
            };

            // Ties the input adj to the bounds 0 and maxAdj, which are the same bounds pin applies
            // to a, and anchors it at (x2, t), where the left slanted side meets the top edge.
            // ParagraphStyles is left empty.
            definition.PlotDetails = new StyleList()
            {
                TextStyles = new List<TextStyle>()
                {
                    new TextStyle()
                    {
                        FontFamily = "adj",
                        FontSize = "0",
                        FontColor = "maxAdj",
                        Link = new LinkTarget() { Address = "x2", DisplayText = "t" }
                    }
                },
                ParagraphStyles = new List<ParagraphStyle>()
            };

            // Each entry pairs a direction name from the guide vocabulary (0, cd4, cd2, 3cd4) with
            // a point. In the example these points are (100, 0), (112.5, 0), (187.5, 50), (87.5,
            // 100), (100, 100) and (12.5, 50): the midpoints of the four sides, plus the top and
            // bottom centre.
            definition.LegendDetails = new StyleSet()
            {
                LinkedStyles = new List<LinkedStyle>()
                {
                    new LinkedStyle() { Name = "3cd4", Link = new LinkTarget() { Address = "hc", DisplayText = "y2" } },
                    new LinkedStyle() { Name = "3cd4", Link = new LinkTarget() { Address = "x4", DisplayText = "t" } },
                    new LinkedStyle() { Name = "0",    Link = new LinkTarget() { Address = "x6", DisplayText = "vc" } },
                    new LinkedStyle() { Name = "cd4",  Link = new LinkTarget() { Address = "x3", DisplayText = "b" } },
                    new LinkedStyle() { Name = "cd4",  Link = new LinkTarget() { Address = "hc", DisplayText = "y1" } },
                    new LinkedStyle() { Name = "cd2",  Link = new LinkTarget() { Address = "x1", DisplayText = "vc" } }
                }
            };

            // These four names line up as left, top, right and bottom, with ir and ib measured
            // back from r and b by il and it.
            definition.TitleText = new FontSettings() { Family = "il", Size = "it", Color = "ir", Style = "ib" };

            // A single path of four points. In the example it runs through (0, 100), (25, 0),
            // (200, 0) and (175, 100), so the top and bottom edges are each w - x2 = 175 long, and
            // each slanted side spans x2 horizontally.
            definition.Entries = new List<SeriesEntry>()
            {
                new SeriesEntry()
                {
                    // PathMove sets the start at (l, b), each PathLine continues from the previous
                    // point, and an OptionalExtension follows the last segment.
                    Items = new List<CloneableBase>()
                    {
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathMove,
                            Values =
                            {
                                new LinkTarget() {Address = "l", DisplayText = "b"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "x2", DisplayText = "t"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "r", DisplayText = "t"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "x5", DisplayText = "b"}
                            }
                        },
                        new OptionalExtension()
                    }
                }
            };

            return definition;
        }

        /// <summary>
        /// Returns a five-point outline built from two fixed scale inputs and trigonometric offsets
        /// around the centre, mirrored about the vertical line hc.
        /// </summary>
        private ChartModel CreateEllipseGeometry2()
        {
            ChartModel definition = new ChartModel();
            // hf and vf are constants that SecondaryItems divides by 100000 to scale the
            // half-width, the half-height and vc.
            definition.Items = new NameValueList()
            {
                Items = new List<NameValuePair>()
                {
                    new NameValuePair() {Name = "hf",        Value = "val 105146"},
                    new NameValuePair() {Name = "vf",        Value = "val 110557"}
                }
            };

            // "cos x y" gives x times the cosine of angle y, and "sin x y" gives x times its sine,
            // so (dx1, dy1) and (dx2, dy2) are offsets at two angles on an ellipse with semi-axes
            // swd2 and shd2. For example, w = 200 gives wd2 = 100 and swd2 = 100*105146/100000 =
            // 105.146. x1 and x4 sit dx1 either side of hc, and x2 and x3 sit dx2 either side.
            // Heights are taken from svc, not vc.
            definition.SecondaryItems = new NameValueList()
            {
                Items = new List<NameValuePair>()
                {
                    new NameValuePair() {Name = "swd2",      Value = "*/ wd2 hf 100000"},
                    new NameValuePair() {Name = "shd2",      Value = "*/ hd2 vf 100000"},
                    new NameValuePair() {Name = "svc",       Value = "*/ vc vf 100000"},
                    new NameValuePair() {Name = "dx1",       Value = "cos swd2 1080000"},
                    new NameValuePair() {Name = "dx2",       Value = "cos swd2 18360000"},
                    new NameValuePair() {Name = "dy1",       Value = "sin shd2 1080000"},
                    new NameValuePair() {Name = "dy2",       Value = "sin shd2 18360000"},
                    new NameValuePair() {Name = "x1",        Value = "+- hc 0 dx1"},
                    new NameValuePair() {Name = "x2",        Value = "+- hc 0 dx2"},
                    new NameValuePair() {Name = "x3",        Value = "+- hc dx2 0"},
                    new NameValuePair() {Name = "x4",        Value = "+- hc dx1 0"},
                    new NameValuePair() {Name = "y1",        Value = "+- svc 0 dy1"},
                    new NameValuePair() {Name = "y2",        Value = "+- svc 0 dy2"},
                    new NameValuePair() {Name = "it",        Value = "*/ y1 dx2 dx1"}
                }
            };

            // The points are the top centre (hc, t), the bottom centre (hc, b), and two mirrored
            // pairs across hc: (x1, y1) with (x4, y1), and (x2, y2) with (x3, y2).
            definition.LegendDetails = new StyleSet()
            {
                LinkedStyles = new List<LinkedStyle>()
                {
                    new LinkedStyle() { Name = "3cd4", Link = new LinkTarget() { Address = "hc", DisplayText = "t" } },
                    new LinkedStyle() { Name = "cd2",  Link = new LinkTarget() { Address = "x1", DisplayText = "y1" } },
                    new LinkedStyle() { Name = "cd4",  Link = new LinkTarget() { Address = "x2", DisplayText = "y2" } },
                    new LinkedStyle() { Name = "cd4",  Link = new LinkTarget() { Address = "hc", DisplayText = "b" } },
                    new LinkedStyle() { Name = "cd4",  Link = new LinkTarget() { Address = "x3", DisplayText = "y2" } },
                    new LinkedStyle() { Name = "0",    Link = new LinkTarget() { Address = "x4", DisplayText = "y1" } }
                }
            };

            // Horizontally this rectangle spans from x2 to x3, the two points at height y2, and it
            // reaches down to y2.
            definition.TitleText = new FontSettings() { Family = "x2", Size = "it", Color = "x3", Style = "y2" };

            // The path goes from (x1, y1) up to (hc, t), down to (x4, y1), on to (x3, y2) and
            // across to (x2, y2). Because every x is taken from hc plus or minus the same offsets,
            // the outline stays symmetric for any width.
            definition.Entries = new List<SeriesEntry>()
            {
                new SeriesEntry()
                {
                    Items = new List<CloneableBase>()
                    {
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathMove,
                            Values =
                            {
                                new LinkTarget() {Address = "x1", DisplayText = "y1"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "hc", DisplayText = "t"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "x4", DisplayText = "y1"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "x3", DisplayText = "y2"}
                            }
                        },
                        new DataSeries2()
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget() {Address = "x2", DisplayText = "y2"}
                            }
                        },
                        new OptionalExtension()
                    }
                }
            };

            return definition;
        }
    }
}
