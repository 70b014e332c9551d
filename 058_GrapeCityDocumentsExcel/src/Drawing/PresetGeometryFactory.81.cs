/*
 * Builds a ChartModel that describes one shape outline entirely as strings, and computes no
 * numbers itself. It holds four default adjust values and a chain of guide formulas in the
 * DrawingML formula syntax that turn those values and the box size into coordinates. It also holds
 * four entries that tie each adjust value to its bounds and a point, four named points at the
 * outline's tips, a rectangle given as four guide names, and one path made of a move followed by
 * line segments. Later guides, the path points and the other entries all refer to guide names by
 * string, so every part must keep using the same names. Each call builds and returns a new
 * ChartModel.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Trace for every comment below: the default adjust values on a 1000 by 1000 box, so w, h
        /// and ss are 1000, hc and vc are 500, and r and b are 1000. The guides give a central
        /// square from 259.385 to 740.615 on each axis. Narrow bands run 92.575 to each side of the
        /// centre lines, wider points reach 185.15 to each side, and each tip touches a box edge
        /// with its base 185.15 in from that edge. The bands and points use dx2, dx3 and ah, which
        /// are all scaled by ss, so they keep one size on both axes. The square uses dx1 from w and
        /// dy1 from h, so it stretches with the box.
        /// </summary>
        private ChartModel BuildGeometry8() => new ChartModel
        {
            Items = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair
                    {
                        // Each "val" entry is a literal default in units where 100000 is the full
                        // scale. adj1, adj2 and adj3 start at 18515 and adj4 starts at 48123. The
                        // guides below clamp each value before using it, so an out-of-range adjust
                        // value is pinned rather than used as it stands.
                        Name = "adj1",
                        Value = "val 18515"
                    },
                    new NameValuePair
                    {
                        Name = "adj2",
                        Value = "val 18515"
                    },
                    new NameValuePair
                    {
                        Name = "adj3",
                        Value = "val 18515"
                    },
                    new NameValuePair
                    {
                        Name = "adj4",
                        Value = "val 48123"
                    }
                }
            },
            SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair
                    {
                        Name = "a2",
                        Value = "pin 0 adj2 50000"
                    },
                    new NameValuePair
                    {
                        Name = "maxAdj1",
                        Value = "*/ a2 2 1"
                    },
                    new NameValuePair
                    {
                        Name = "a1",
                        Value = "pin 0 adj1 maxAdj1"
                    },
                    new NameValuePair
                    {
                        Name = "maxAdj3",
                        Value = "+- 50000 0 a2"
                    },
                    new NameValuePair
                    {
                        Name = "a3",
                        Value = "pin 0 adj3 maxAdj3"
                    },
                    new NameValuePair
                    {
                        Name = "q2",
                        Value = "*/ a3 2 1"
                    },
                    new NameValuePair
                    {
                        Name = "maxAdj4",
                        Value = "+- 100000 0 q2"
                    },
                    new NameValuePair
                    {
                        Name = "a4",
                        Value = "pin a1 adj4 maxAdj4"
                    },
                    new NameValuePair
                    {
                        Name = "dx2",
                        Value = "*/ ss a2 100000"
                    },
                    new NameValuePair
                    {
                        Name = "dx3",
                        Value = "*/ ss a1 200000"
                    },
                    new NameValuePair
                    {
                        Name = "ah",
                        Value = "*/ ss a3 100000"
                    },
                    new NameValuePair
                    {
                        Name = "dx1",
                        Value = "*/ w a4 200000"
                    },
                    new NameValuePair
                    {
                        Name = "dy1",
                        Value = "*/ h a4 200000"
                    },
                    new NameValuePair
                    {
                        Name = "x8",
                        Value = "+- r 0 ah"
                    },
                    new NameValuePair
                    {
                        Name = "x2",
                        Value = "+- hc 0 dx1"
                    },
                    new NameValuePair
                    {
                        Name = "x7",
                        Value = "+- hc dx1 0"
                    },
                    new NameValuePair
                    {
                        Name = "x3",
                        Value = "+- hc 0 dx2"
                    },
                    new NameValuePair
                    {
                        Name = "x6",
                        Value = "+- hc dx2 0"
                    },
                    new NameValuePair
                    {
                        Name = "x4",
                        Value = "+- hc 0 dx3"
                    },
                    new NameValuePair
                    {
                        Name = "x5",
                        Value = "+- hc dx3 0"
                    },
                    new NameValuePair
                    {
                        Name = "y8",
                        Value = "+- b 0 ah"
                    },
                    new NameValuePair
                    {
                        Name = "y2",
                        Value = "+- vc 0 dy1"
                    },
                    new NameValuePair
                    {
                        Name = "y7",
                        Value = "+- vc dy1 0"
                    },
                    new NameValuePair
                    {
                        Name = "y3",
                        Value = "+- vc 0 dx2"
                    },
                    new NameValuePair
                    {
                        Name = "y6",
                        Value = "+- vc dx2 0"
                    },
                    new NameValuePair
                    {
                        Name = "y4",
                        Value = "+- vc 0 dx3"
                    },
                    new NameValuePair
                    {
                        Name = "y5",
                        Value = "+- vc dx3 0"
                    }
                }
            },
            PlotDetails = new StyleList
            {
                TextStyles = new List<TextStyle>
                {
                    new TextStyle
                    {
                        // There are four entries, one per adjust value, and each holds the adjust
                        // name, a lower bound, an upper bound and a point in Link. The first two
                        // fill FontFamily, FontSize and FontColor; the last two fill FontStyle,
                        // Alignment and Spacing. The bounds repeat the clamps above: adj1 runs
                        // 0..maxAdj1 as in a1, adj2 runs 0..50000 as in a2, adj3 runs 0..maxAdj3
                        // as in a3, and adj4 runs a1..maxAdj4 as in a4. Changing a bound here
                        // without changing its pin guide would let the two disagree. The first
                        // point, (x4, ah), is also a vertex of the path.
                        FontFamily = "adj1",
                        FontSize = "0",
                        FontColor = "maxAdj1",
                        Link = new LinkTarget
                        {
                            Address = "x4",
                            DisplayText = "ah"
                        }
                    },
                    new TextStyle
                    {
                        FontFamily = "adj2",
                        FontSize = "0",
                        FontColor = "50000",
                        Link = new LinkTarget
                        {
                            Address = "x3",
                            DisplayText = "t"
                        }
                    },
                    new TextStyle
                    {
                        FontStyle = "adj3",
                        Alignment = "0",
                        Spacing = "maxAdj3",
                        Link = new LinkTarget
                        {
                            Address = "r",
                            DisplayText = "ah"
                        }
                    },
                    new TextStyle
                    {
                        FontStyle = "adj4",
                        Alignment = "a1",
                        Spacing = "maxAdj4",
                        Link = new LinkTarget
                        {
                            Address = "l",
                            DisplayText = "y2"
                        }
                    }
                },
                ParagraphStyles = new List<ParagraphStyle>()
            },
            LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle>
                {
                    new LinkedStyle
                    {
                        // Four named points sit on the four tips the path reaches: top (hc, t),
                        // left (l, vc), bottom (hc, b) and right (r, vc). Their names are the
                        // standard's angle names for three quarters, half, a quarter and none of a
                        // turn. The TitleText that follows names x2, y2, x7 and y7, which are the
                        // corners of the path's central square, 259.385 to 740.615 in the trace.
                        Name = "3cd4",
                        Link = new LinkTarget
                        {
                            Address = "hc",
                            DisplayText = "t"
                        }
                    },
                    new LinkedStyle
                    {
                        Name = "cd2",
                        Link = new LinkTarget
                        {
                            Address = "l",
                            DisplayText = "vc"
                        }
                    },
                    new LinkedStyle
                    {
                        Name = "cd4",
                        Link = new LinkTarget
                        {
                            Address = "hc",
                            DisplayText = "b"
                        }
                    },
                    new LinkedStyle
                    {
                        Name = "0",
                        Link = new LinkTarget
                        {
                            Address = "r",
                            DisplayText = "vc"
                        }
                    }
                }
            },
            TitleText = new FontSettings
            {
                Family = "x2",
                Size = "y2",
                Color = "x7",
                Style = "y7"
            },
            Entries = new List<SeriesEntry>
            {
                new SeriesEntry
                {
                    // This is one path: a PathMove, then 31 PathLine items, then an
                    // OptionalExtension as the final list item. It runs from the left tip to the
                    // top, right and bottom tips in turn, and passes the central square and a band
                    // on the way to each tip.
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2
                        {
                            // Range carries the segment kind: PathMove only for this first item,
                            // and PathLine for every later DataSeries2.
                            Range = PathSegmentType.PathMove,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // The left tip, on the box's left edge at the vertical centre,
                                    // which is (0, 500) in the trace.
                                    Address = "l",
                                    DisplayText = "vc"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Upper wide corner of the left point, at (185.15, 314.85), so
                                    // the point is ah = 185.15 deep and 2*dx2 = 370.3 across its
                                    // base.
                                    Address = "ah",
                                    DisplayText = "y3"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // In to the left band's upper edge at (185.15, 407.425), a
                                    // step of dx2 - dx3 = 92.575.
                                    Address = "ah",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Along the band to the square's left side at (259.385,
                                    // 407.425). Holding a4 at least a1 keeps dx1 at least dx3 on a
                                    // square box, so the square is never narrower than the band.
                                    Address = "x2",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Up to the square's top-left corner, (259.385, 259.385).
                                    // Holding a4 at most 100000-2*a3 keeps x2 at or right of ah on
                                    // a square box, so the square never passes the point bases.
                                    Address = "x2",
                                    DisplayText = "y2"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Right along the square's top to the upper band's left edge,
                                    // x4 = 407.425.
                                    Address = "x4",
                                    DisplayText = "y2"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Up the band to the top point's base at y = ah = 185.15.
                                    Address = "x4",
                                    DisplayText = "ah"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Out to the top point's left wide corner, x3 = 314.85.
                                    Address = "x3",
                                    DisplayText = "ah"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // The top tip at (500, 0).
                                    Address = "hc",
                                    DisplayText = "t"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Down to the mirrored wide corner, x6 = hc + dx2 = 685.15.
                                    Address = "x6",
                                    DisplayText = "ah"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // In to the upper band's right edge, x5 = 592.575.
                                    Address = "x5",
                                    DisplayText = "ah"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Down the band to the square's top, y2 = 259.385.
                                    Address = "x5",
                                    DisplayText = "y2"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Along to the square's top-right corner, (740.615, 259.385).
                                    Address = "x7",
                                    DisplayText = "y2"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Down the square's right side to the right band's upper edge,
                                    // y4 = 407.425.
                                    Address = "x7",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Along the band to the right point's base, x8 = r - ah =
                                    // 814.85.
                                    Address = "x8",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Out to the right point's upper wide corner, y3 = 314.85.
                                    Address = "x8",
                                    DisplayText = "y3"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // The right tip at (1000, 500).
                                    Address = "r",
                                    DisplayText = "vc"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Back to the lower wide corner, y6 = vc + dx2 = 685.15.
                                    Address = "x8",
                                    DisplayText = "y6"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // In to the right band's lower edge, y5 = 592.575.
                                    Address = "x8",
                                    DisplayText = "y5"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Back along the band to the square's right side, x7 =
                                    // 740.615.
                                    Address = "x7",
                                    DisplayText = "y5"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Down to the square's bottom-right corner, (740.615,
                                    // 740.615).
                                    Address = "x7",
                                    DisplayText = "y7"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Left along the square's bottom to the lower band's right
                                    // edge, x5.
                                    Address = "x5",
                                    DisplayText = "y7"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Down the band to the bottom point's base, y8 = b - ah =
                                    // 814.85.
                                    Address = "x5",
                                    DisplayText = "y8"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Out to the bottom point's right wide corner, x6 = 685.15.
                                    Address = "x6",
                                    DisplayText = "y8"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // The bottom tip at (500, 1000).
                                    Address = "hc",
                                    DisplayText = "b"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Up to the bottom point's left wide corner, x3 = 314.85.
                                    Address = "x3",
                                    DisplayText = "y8"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // In to the lower band's left edge, x4 = 407.425.
                                    Address = "x4",
                                    DisplayText = "y8"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Up the band to the square's bottom, y7 = 740.615.
                                    Address = "x4",
                                    DisplayText = "y7"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Left to the square's bottom-left corner, (259.385, 740.615).
                                    Address = "x2",
                                    DisplayText = "y7"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Up the square's left side to the left band's lower edge, y5
                                    // = 592.575.
                                    Address = "x2",
                                    DisplayText = "y5"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Along the band to the left point's base at x = ah = 185.15.
                                    Address = "ah",
                                    DisplayText = "y5"
                                }
                            }
                        },
                        new DataSeries2
                        {
                            Range = PathSegmentType.PathLine,
                            Values =
                            {
                                new LinkTarget()
                                {
                                    // Last line segment, out to the left point's lower wide corner
                                    // at (185.15, 685.15), mirroring the (ah, y3) corner across
                                    // vc.
                                    Address = "ah",
                                    DisplayText = "y6"
                                }
                            }
                        },
                        new OptionalExtension()
                    }
                }
            }
        };
    }
}
