namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        #region rounded rectangle
        /// <summary>
        /// Builds a rectangle whose two top corners share the radius set by adj1 and whose two
        /// bottom corners share the radius set by adj2; with the default adj2 of 0 the bottom
        /// corners come out square.
        /// </summary>
        private ChartModel CreateRoundRectGeometry6()
        {
            // Each guide refers only to adjust values, built-ins and names listed above it, so
            // keep this order. Trace with ss = 600 and the defaults: a1 = pin(0, 16667, 50000) =
            // 16667 and tx1 = 600*16667/100000 = 100. Because a2 = 0, bx1 = 0, bx2 = r and by1 =
            // b. d = 100 - 0 is positive, so il takes tdx = 100*29289/100000 = 29 rather than bdx
            // = 0, which gives ir = r - 29 and ib = b.
            var geom = new ChartModel()
            {
                Items = new NameValueList()
                {
                    Items = new List<NameValuePair>()
                    {
                        new NameValuePair(){Name="adj1",Value="val 16667"},
                        new NameValuePair(){Name="adj2",Value="val 0"},
                    }
                },
                SecondaryItems = new NameValueList()
                {
                    Items = new List<NameValuePair>()
                    {
                        new NameValuePair(){Name="a1",Value="pin 0 adj1 50000"},
                        new NameValuePair(){Name="a2",Value="pin 0 adj2 50000"},
                        new NameValuePair(){Name="tx1",Value="*/ ss a1 100000"},
                        new NameValuePair(){Name="tx2",Value="+- r 0 tx1"},
                        new NameValuePair(){Name="bx1",Value="*/ ss a2 100000"},
                        new NameValuePair(){Name="bx2",Value="+- r 0 bx1"},
                        new NameValuePair(){Name="by1",Value="+- b 0 bx1"},
                        new NameValuePair(){Name="d",Value="+- tx1 0 bx1"},
                        new NameValuePair(){Name="tdx",Value="*/ tx1 29289 100000"},
                        new NameValuePair(){Name="bdx",Value="*/ bx1 29289 100000"},
                        new NameValuePair(){Name="il",Value="?: d tdx bdx"},
                        new NameValuePair(){Name="ir",Value="+- r 0 il"},
                        new NameValuePair(){Name="ib",Value="+- b 0 bdx"},
                    }
                },
                PlotDetails = new StyleList()
                {
                    TextStyles = new List<TextStyle>()
                    {
                        new TextStyle()
                        {
                            // The first handle drags adj1 between 0 and 50000 from (tx2, t), where
                            // the top-right curve starts. The second drags adj2 over the same
                            // range from (bx1, b) on the bottom edge. The pin guides clamp
                            // out-of-range values as well, so a radius never exceeds half of ss.
                            FontFamily="adj1",FontSize="0",FontColor="50000",
                            Link = new LinkTarget(){Address="tx2",DisplayText="t"}
                        },
                        new TextStyle()
                        {
                            FontFamily="adj2",FontSize="0",FontColor="50000",
                            Link = new LinkTarget(){Address="bx1",DisplayText="b"}
                        },
                    },
                    ParagraphStyles = new List<ParagraphStyle>()
                },
                LegendDetails = new StyleSet()
                {
                    LinkedStyles = new List<LinkedStyle>()
                    {
                        new LinkedStyle()
                        {
                            // Each connection point pairs an angle guide with a position: right
                            // middle at 0, bottom centre at cd4, left middle at cd2 and top centre
                            // at 3cd4.
                            Name = "0",
                            Link = new LinkTarget(){Address="r",DisplayText="vc"}
                        },
                        new LinkedStyle()
                        {
                            Name = "cd4",
                            Link = new LinkTarget(){Address="hc",DisplayText="b"}
                        },
                        new LinkedStyle()
                        {
                            Name = "cd2",
                            Link = new LinkTarget(){Address="l",DisplayText="vc"}
                        },
                        new LinkedStyle()
                        {
                            Name = "3cd4",
                            Link = new LinkTarget(){Address="hc",DisplayText="t"}
                        },
                    }
                },
                TitleText = new FontSettings()
                {
                    Family = "il",
                    Size = "tdx",
                    Color = "ir",
                    Style = "ib"
                },
                Entries = new List<SeriesEntry>()
                {
                    new SeriesEntry()
                    {
                        // Each DataSeries2 is a move or line to an (x, y) pair held in Address and
                        // DisplayText. Each CellTextStyle is an arc with width and height radii, a
                        // start angle and a sweep. A cd4 sweep bends one corner, for example from
                        // (tx2, t) with radius tx1, starting at 3cd4, down to (r, tx1). When bx1
                        // is 0, the two bottom arcs have zero radius and the lines meet at square
                        // corners.
                        Items = new List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // Starting at (tx1, t) means the last arc, which runs from (l,
                                // tx1) at angle cd2, ends back on this point before the trailing
                                // OptionalExtension entry.
                                Range=PathSegmentType.PathMove,
                                Values = { new LinkTarget(){Address="tx1",DisplayText="t"} }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="tx2",DisplayText="t"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="tx1",FontSize="tx1",FontColor="3cd4",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="r",DisplayText="by1"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="bx1",FontSize="bx1",FontColor="0",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="bx1",DisplayText="b"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="bx1",FontSize="bx1",FontColor="cd4",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="l",DisplayText="tx1"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="tx1",FontSize="tx1",FontColor="cd2",FontStyle="cd4"
                            },
                            new OptionalExtension()
                        }
                    }
                }
            };
            return geom;
        }
        #endregion

        #region rounded rectangle
        /// <summary>
        /// Builds a rectangle with all four corners rounded by one shared radius that is taken from
        /// adj, which defaults to 16667.
        /// </summary>
        private ChartModel CreateSingleAdjustGeometry2()
        {
            // With ss = 600, a = 16667 and x1 = 100, so x2 = r - 100 and y2 = b - 100 mark where
            // the straight edges stop. il = 100*29289/100000 = 29 insets the text area by the same
            // amount on every side, as (il, il, ir, ib). An adj of 0 gives x1 = 0 and a plain
            // rectangle. Values above 50000 are clamped, so x1 stays at most half of ss.
            var geom = new ChartModel()
            {
                Items = new NameValueList()
                {
                    Items = new List<NameValuePair>()
                    {
                        new NameValuePair(){Name="adj",Value="val 16667"}
                    }
                },
                SecondaryItems = new NameValueList()
                {
                    Items = new List<NameValuePair>()
                    {
                        new NameValuePair(){Name="a",Value="pin 0 adj 50000"},
                        new NameValuePair(){Name="x1",Value="*/ ss a 100000"},
                        new NameValuePair(){Name="x2",Value="+- r 0 x1"},
                        new NameValuePair(){Name="y2",Value="+- b 0 x1"},
                        new NameValuePair(){Name="il",Value="*/ x1 29289 100000"},
                        new NameValuePair(){Name="ir",Value="+- r 0 il"},
                        new NameValuePair(){Name="ib",Value="+- b 0 il"},
                    }
                },
                PlotDetails = new StyleList()
                {
                    TextStyles = new List<TextStyle>()
                    {
                        new TextStyle()
                        {
                            // The single handle moves adj from 0 to 50000 and sits at (x1, t),
                            // where the top-left curve ends.
                            FontFamily="adj",FontSize="0",FontColor="50000",
                            Link = new LinkTarget(){Address="x1",DisplayText="t"}
                        },
                    },
                    ParagraphStyles = new List<ParagraphStyle>()
                },
                LegendDetails = new StyleSet()
                {
                    LinkedStyles = new List<LinkedStyle>()
                    {
                        new LinkedStyle()
                        {
                            // These are the same four connection points as in the two-radius
                            // shape, listed in the order top, left, bottom, right.
                            Name="3cd4",
                            Link = new LinkTarget(){Address="hc",DisplayText="t"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd2",
                            Link = new LinkTarget(){Address="l",DisplayText="vc"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd4",
                            Link = new LinkTarget(){Address="hc",DisplayText="b"}
                        },
                        new LinkedStyle()
                        {
                            Name="0",
                            Link = new LinkTarget(){Address="r",DisplayText="vc"}
                        },
                    }
                },
                TitleText = new FontSettings()
                {
                    Family = "il",
                    Size = "il",
                    Color = "ir",
                    Style = "ib"
                },
                Entries = new List<SeriesEntry>()
                {
                    new SeriesEntry()
                    {
                        // The outline starts on the left edge at (l, x1) and bends the top-left
                        // corner first, with an arc starting at cd2. Each line after that is
                        // followed by the next corner's arc, starting at 3cd4, 0 and cd4 in turn.
                        // Every arc uses x1 for both radii.
                        Items = new List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // The last arc ends at (l, y2), so the left edge back up to this
                                // starting point is the only side with no line entry of its own.
                                Range=PathSegmentType.PathMove,
                                Values = { new LinkTarget(){Address="l",DisplayText="x1"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="x1",FontSize="x1",FontColor="cd2",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="x2",DisplayText="t"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="x1",FontSize="x1",FontColor="3cd4",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="r",DisplayText="y2"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="x1",FontSize="x1",FontColor="0",FontStyle="cd4"
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="x1",DisplayText="b"} }
                            },
                            new CellTextStyle()
                            {
                                FontName="x1",FontSize="x1",FontColor="cd4",FontStyle="cd4"
                            },
                            new OptionalExtension()
                        }
                    }
                }
            };
            return geom;
        }
        #endregion

        #region right triangle
        /// <summary>
        /// Builds a right triangle with its right angle at the bottom-left corner. It has no adjust
        /// values or handles, so its guides depend only on the shape's size.
        /// </summary>
        private ChartModel CreateHalfSizeGeometry()
        {
            // With w = 1200 and h = 600, it = 600*7/12 = 350, ir = 1200*7/12 = 700 and ib =
            // 600*11/12 = 550. The text area takes wd12 as its left side alongside these three
            // guides.
            var geom = new ChartModel()
            {
                SecondaryItems = new NameValueList()
                {
                    Items = new List<NameValuePair>()
                    {
                        new NameValuePair(){Name="it",Value="*/ h 7 12"},
                        new NameValuePair(){Name="ir",Value="*/ w 7 12"},
                        new NameValuePair(){Name="ib",Value="*/ h 11 12"},
                    }
                },
                LegendDetails = new StyleSet()
                {
                    LinkedStyles = new List<LinkedStyle>()
                    {
                        new LinkedStyle()
                        {
                            // There are six connection points: (l, t) at 3cd4, (l, vc) at cd2, and
                            // (l, b), (hc, b) and (r, b) all at cd4, plus (hc, vc) at 0. The
                            // centre point lies on the hypotenuse, since the line from (l, t) to
                            // (r, b) passes through it.
                            Name="3cd4",
                            Link = new LinkTarget(){Address="l",DisplayText="t"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd2",
                            Link = new LinkTarget(){Address="l",DisplayText="vc"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd4",
                            Link = new LinkTarget(){Address="l",DisplayText="b"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd4",
                            Link = new LinkTarget(){Address="hc",DisplayText="b"}
                        },
                        new LinkedStyle()
                        {
                            Name="cd4",
                            Link = new LinkTarget(){Address="r",DisplayText="b"}
                        },
                        new LinkedStyle()
                        {
                            Name="0",
                            Link = new LinkTarget(){Address="hc",DisplayText="vc"}
                        },
                    }
                },
                TitleText = new FontSettings()
                {
                    Family="wd12",
                    Size="it",
                    Color="ir",
                    Style="ib",
                },
                Entries = new List<SeriesEntry>()
                {
                    new SeriesEntry()
                    {
                        Items = new List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // Starting at the bottom-left corner, the path climbs the left
                                // edge and then runs down the hypotenuse to (r, b). The bottom
                                // edge back to this start has no line entry of its own.
                                Range=PathSegmentType.PathMove,
                                Values = { new LinkTarget(){Address="l",DisplayText="b"} }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="l",DisplayText="t"} }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values = { new LinkTarget(){Address="r",DisplayText="b"} }
                            },
                            new OptionalExtension()
                        }
                    }
                }
            };
            return geom;
        }
        #endregion
    }
}
