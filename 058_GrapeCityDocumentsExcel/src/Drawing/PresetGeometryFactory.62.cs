/*
 * Builds two geometry descriptions as ChartModel objects whose fields hold guide strings in the
 * DrawingML shape-guide formula syntax rather than chart data: default adjust values, formulas
 * derived from them, adjust ranges tied to points, named linked points, a four-name box and two
 * point sequences. Each method fills a new ChartModel in the same order (Items, SecondaryItems,
 * PlotDetails, LegendDetails, TitleText, Entries) and returns it, sharing no state between calls.
 * Later sections refer to names from Items and SecondaryItems by string, so renaming a guide means
 * changing every string that uses it within the same method.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds the two-adjust variant: adj2 sets a vertical position as a fraction of the
        /// height, and adj1 is clamped by a bound that depends on both adj2 and the width-to-height
        /// ratio. The guides y1 (from adj1), y3 (from adj2) and y4 (their sum) feed the box, the
        /// linked points and both point sequences.
        /// </summary>
        private OOModels.ChartModel CreateDoubleAdjustDefinition()
        {
            // A new model is created on every call, so a caller that edits the result does not
            // affect later results.
            var t = new OOModels.ChartModel();

            // Default adjust values in "val n" form, on a scale where 100000 is the whole; with
            // adj2 = 50000, y3 below comes out at half the height.
            t.Items = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                    new OOModels.NameValuePair()
                    {
                        Name = "adj1",
                        Value = "val 8333"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "adj2",
                        Value = "val 50000"
                    },
                }
            };
            t.SecondaryItems = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                    new OOModels.NameValuePair()
                    {
                        // Worked case with defaults on a shape 100 wide and 400 high (ss = 100):
                        // a2 = 50000, q1 = 50000, q2 = 50000, q3 = 25000, maxAdj1 = 25000*400/100
                        // = 100000, a1 = 8333, y1 = 8.333, y3 = 200, y4 = 208.333. q2 is the
                        // smaller distance of a2 from 0 and from 100000, so adj2 = 80000 gives q3
                        // = 10000 and a tighter limit on adj1; an adj2 of 120000 is pinned to
                        // 100000.
                        Name = "a2",
                        Value = "pin 0 adj2 100000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "q1",
                        Value = "+- 100000 0 a2"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "q2",
                        Value = "min q1 a2"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "q3",
                        Value = "*/ q2 1 2"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "maxAdj1",
                        Value = "*/ q3 h ss"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "a1",
                        Value = "pin 0 adj1 maxAdj1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "y1",
                        Value = "*/ ss a1 100000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "y3",
                        Value = "*/ h a2 100000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "y4",
                        Value = "+- y3 y1 0"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "dx1",
                        Value = "cos wd2 2700000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "dy1",
                        Value = "sin y1 2700000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "il",
                        Value = "+- r 0 dx1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "it",
                        Value = "+- y1 0 dy1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "ib",
                        Value = "+- b dy1 y1"
                    },
                }
            };
            // Each TextStyle binds an adjust name (FontStyle) to a lower and an upper bound
            // (Alignment, Spacing) and to a point (Link). The list holds one entry per adjust
            // value, and ParagraphStyles is set to an empty, non-null list.
            t.PlotDetails = new OOModels.StyleList()
            {
                TextStyles = new List<OOModels.TextStyle>()
                {
                    new OOModels.TextStyle()
                    {
                        // adj1 is bounded by 0 and maxAdj1, the same bounds the pin for a1 uses,
                        // at the point (hc, y1), which moves as y1 changes. The second entry
                        // bounds adj2 by 0 and 100000, matching the pin for a2, at (l, y3).
                        FontStyle = "adj1",
                        Alignment = "0",
                        Spacing = "maxAdj1",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "hc",
                            DisplayText = "y1"
                        }
                    },
                    new OOModels.TextStyle()
                    {
                        FontStyle = "adj2",
                        Alignment = "0",
                        Spacing = "100000",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "l",
                            DisplayText = "y3"
                        }
                    },
                },
                ParagraphStyles = new List<OOModels.ParagraphStyle>(0)
            };
            // Three named linked points; cd4 and 3cd4 sit at the right-top and right-bottom
            // corners, and cd2 sits at (l, y3), so it follows adj2 rather than staying at
            // mid-height.
            t.LegendDetails = new OOModels.StyleSet()
            {
                LinkedStyles = new List<OOModels.LinkedStyle>()
                {
                    new OOModels.LinkedStyle()
                    {
                        // The names cd4, cd2 and 3cd4 also appear as values inside the point
                        // sequences below.
                        Name = "cd4",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "r",
                            DisplayText = "t"
                        }
                    },
                    new OOModels.LinkedStyle()
                    {
                        Name = "cd2",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "l",
                            DisplayText = "y3"
                        }
                    },
                    new OOModels.LinkedStyle()
                    {
                        Name = "3cd4",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "r",
                            DisplayText = "b"
                        }
                    }
                }
            };

            // Four guide names forming the inner box: il and r give the horizontal extent, it and
            // ib the vertical; il, it and ib are the last three guides in SecondaryItems. For y1 =
            // 8.333, it = 8.333 - dy1 and ib = b + dy1 - 8.333, so the box shrinks from top and
            // bottom as adj1 grows.
            t.TitleText = new OOModels.FontSettings()
            {
                Family = "il",
                Size = "it",
                Color = "r",
                Style = "ib",
            };

            // Two entries with the same item sequence. The first sets IsVisible and IsLocked to
            // false and ends with an OptionalExtension item; the second keeps the default flags,
            // has no trailing item, and gets Kind from Enum.Parse, which throws ArgumentException
            // if ColorModification has no member spelled exactly "none".
            t.Entries = new List<OOModels.SeriesEntry>()
            {
                new OOModels.SeriesEntry()
                {
                    // Both flags are set explicitly to false here, while the second entry leaves
                    // them at their defaults.
                    IsVisible = false,
                    IsLocked = false,
                    Items = new List<OOModels.CloneableBase>()
                    {
                        new OOModels.DataSeries2()
                        {
                            // The sequence starts at (r, b). Each CellTextStyle after a point
                            // carries four values: wd2 and y1, then two values that are either
                            // named (cd4, cd2) or literal (0, -5400000). Items run in list order,
                            // so swapping two items changes the outline.
                            Range = OOModels.PathSegmentType.PathMove,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Start point at the bottom-right; both entries begin here.
                                    Address = "r",
                                    DisplayText = "b"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize ="y1",
                            FontColor ="cd4",
                            FontStyle ="cd4",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Line to (hc, y4). Since y4 = y3 + y1, this point lies y1
                                    // below the adj2 position; with the earlier example that is
                                    // 208.333.
                                    Address = "hc",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize ="y1",
                            FontColor ="0",
                            FontStyle ="-5400000",
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize ="y1",
                            FontColor ="cd4",
                            FontStyle ="-5400000",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Line to (hc, y1), which sits y1 below the top, after the two
                                    // CellTextStyle items that use the literal value -5400000.
                                    Address = "hc",
                                    DisplayText = "y1"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize ="y1",
                            FontColor ="cd2",
                            FontStyle ="cd4",
                        },
                        new OOModels.OptionalExtension(),
                     },
                },
                new OOModels.SeriesEntry()
                {
                    Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none"),
                    Items = new List<OOModels.CloneableBase>()
                    {
                        new OOModels.DataSeries2()
                        {
                            // The second entry repeats the first item for item, apart from the
                            // trailing OptionalExtension, so a change to one sequence needs the
                            // same change here to keep them aligned.
                            Range = OOModels.PathSegmentType.PathMove,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Same start point as the first entry, (r, b).
                                    Address = "r",
                                    DisplayText = "b"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize ="y1",
                            FontColor ="cd4",
                            FontStyle ="cd4",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Same line target as the first entry, (hc, y4).
                                    Address = "hc",
                                    DisplayText = "y4"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize = "y1",
                            FontColor = "0",
                            FontStyle = "-5400000",
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize = "y1",
                            FontColor = "cd4",
                            FontStyle = "-5400000",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Same line target as the first entry, (hc, y1), followed by
                                    // the final CellTextStyle with cd2 and cd4.
                                    Address = "hc",
                                    DisplayText = "y1"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "wd2",
                            FontSize = "y1",
                            FontColor = "cd2",
                            FontStyle = "cd4",
                        },
                    },
                }
            };

            // The returned model holds only new objects and string literals built during this
            // call.
            return t;
        }

        /// <summary>
        /// Builds the single-adjust variant: one adjust value sets y1, and the linked points, the
        /// box and the point sequences follow the same layout as the two-adjust method. It uses w
        /// where that method uses wd2, and fixed l positions where that method uses hc and y3.
        /// </summary>
        private OOModels.ChartModel CreateSingleAdjustDefinition()
        {
            // A new model is created per call, as in the two-adjust method.
            var t = new OOModels.ChartModel();

            // One default adjust, "val 8333", on the same 100000 scale.
            t.Items = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                    new OOModels.NameValuePair()
                    {
                        // Formulas below refer to this value as adj, not adj1, so a rename must
                        // reach the pin for a and the PlotDetails entry.
                        Name = "adj",
                        Value = "val 8333"
                    },
                }
            };
            // The guide order respects dependencies, as in the two-adjust method: maxAdj before a,
            // a before y1, y1 before dy1 and the inset guides.
            t.SecondaryItems = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                    new OOModels.NameValuePair()
                    {
                        // Worked case on a shape 200 wide and 100 high (ss = 100, h = 100): maxAdj
                        // = 50000*100/100 = 50000, a = pin(0, 8333, 50000) = 8333, y1 =
                        // 100*8333/100000 = 8.333. On a shape 100 wide and 400 high, maxAdj =
                        // 200000, so the clamp rarely applies. dx1 uses w here, not wd2, so il = r
                        // - dx1 reaches further left than in the two-adjust variant.
                        Name = "maxAdj",
                        Value = "*/ 50000 h ss"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "a",
                        Value = "pin 0 adj maxAdj"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "y1",
                        Value = "*/ ss a 100000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "y2",
                        Value = "+- b 0 y1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "dx1",
                        Value = "cos w 2700000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "dy1",
                        Value = "sin y1 2700000"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "il",
                        Value = "+- r 0 dx1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "it",
                        Value = "+- y1 0 dy1"
                    },
                    new OOModels.NameValuePair()
                    {
                        Name = "ib",
                        Value = "+- b dy1 y1"
                    },
                }
            };
            // A single TextStyle entry, as there is one adjust value, plus an empty, non-null
            // ParagraphStyles list.
            t.PlotDetails = new OOModels.StyleList()
            {
                TextStyles = new List<OOModels.TextStyle>()
                {
                    new OOModels.TextStyle()
                    {
                        // adj is bounded by 0 and maxAdj, the same bounds its pin uses, at the
                        // point (l, y1) on the left edge, which moves vertically with y1.
                        FontStyle = "adj",
                        Alignment = "0",
                        Spacing = "maxAdj",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "l",
                            DisplayText = "y1"
                        }
                    },
                },
                ParagraphStyles = new List<OOModels.ParagraphStyle>(0)
            };
            // Linked points as in the two-adjust method, except that cd2 uses the built-in vc
            // instead of an adjust-driven guide, so it stays fixed as adj changes.
            t.LegendDetails = new OOModels.StyleSet()
            {
                LinkedStyles = new List<OOModels.LinkedStyle>()
                {
                    new OOModels.LinkedStyle()
                    {
                        // cd4 at right-top and 3cd4 at right-bottom, identical to the two-adjust
                        // variant.
                        Name = "cd4",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "r",
                            DisplayText = "t"
                        }
                    },
                    new OOModels.LinkedStyle()
                    {
                        Name = "cd2",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "l",
                            DisplayText = "vc"
                        }
                    },
                    new OOModels.LinkedStyle()
                    {
                        Name = "3cd4",
                        Link = new OOModels.LinkTarget()
                        {
                            Address = "r",
                            DisplayText = "b"
                        }
                    }
                }
            };

            // Same four-name box as the two-adjust method, here with it and ib computed from the
            // single-adjust y1.
            t.TitleText = new OOModels.FontSettings()
            {
                Family = "il",
                Size = "it",
                Color = "r",
                Style = "ib",
            };

            // Two entries with the same item sequence. The first has its flags set to false and a
            // trailing OptionalExtension; the second gets Kind through Enum.Parse, which throws
            // ArgumentException if no ColorModification member is named exactly "none".
            t.Entries = new List<OOModels.SeriesEntry>()
            {
                new OOModels.SeriesEntry()
                {
                    // These explicit false flags are the only flag difference from the second
                    // entry.
                    IsVisible = false,
                    IsLocked = false,
                    Items = new List<OOModels.CloneableBase>()
                    {
                        new OOModels.DataSeries2()
                        {
                            // The sequence is a start point, a four-value item, a line point and a
                            // second four-value item, each four-value item using w and y1.
                            Range = OOModels.PathSegmentType.PathMove,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Start point at the bottom-right, (r, b).
                                    Address = "r",
                                    DisplayText = "b"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "w",
                            FontSize ="y1",
                            FontColor ="cd4",
                            FontStyle ="cd4",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Line to (l, y1) on the left edge, y1 below the top; with the
                                    // worked numbers that is 8.333.
                                    Address = "l",
                                    DisplayText = "y1"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "w",
                            FontSize ="y1",
                            FontColor ="cd2",
                            FontStyle ="cd4",
                        },
                        new OOModels.OptionalExtension(),
                     },
                },
                new OOModels.SeriesEntry()
                {
                    Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none"),
                    Items = new List<OOModels.CloneableBase>()
                    {
                        new OOModels.DataSeries2()
                        {
                            // The second entry repeats the first item for item apart from the
                            // trailing OptionalExtension; keep both in step when editing.
                            Range = OOModels.PathSegmentType.PathMove,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Same start point as the first entry, (r, b).
                                    Address = "r",
                                    DisplayText = "b"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "w",
                            FontSize ="y1",
                            FontColor ="cd4",
                            FontStyle ="cd4",
                        },
                        new OOModels.DataSeries2()
                        {
                            Range = OOModels.PathSegmentType.PathLine,
                            Values =
                            {
                                new OOModels.LinkTarget()
                                {
                                    // Same line target as the first entry, (l, y1).
                                    Address = "l",
                                    DisplayText = "y1"
                                }
                            }
                        },
                        new OOModels.CellTextStyle()
                        {
                            FontName = "w",
                            FontSize ="y1",
                            FontColor ="cd2",
                            FontStyle ="cd4",
                        },
                    },
                }
            };

            // Returns the single-adjust model; every nested list and object was created during
            // this call.
            return t;
        }

    }
}
