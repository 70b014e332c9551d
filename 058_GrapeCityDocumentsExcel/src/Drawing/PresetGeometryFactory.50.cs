/*
 * Builds shape descriptions as ChartModel object graphs: one for a circle crossed by a horizontal
 * and a vertical line, and one for a box with two inner vertical bars. Each method fills
 * SecondaryItems with named formula strings, LegendDetails with angle-tagged points, TitleText
 * with four coordinate names, and Entries with ordered segment items. Points and formulas refer to
 * each other by name, so a name used in a coordinate (such as il or x2) must match a Name in
 * SecondaryItems or a built-in value such as hc, vc, l, r, t or b. Both methods are stateless and
 * build a new graph on every call.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Circle crossed by a horizontal and a vertical line
        /// </summary>
        /// <returns></returns>
        private ChartModel BuildEllipseGeometry2()
        {
            // The whole model is one nested object initializer, so no object is shared between
            // calls and changing a returned graph cannot affect a later call.
            var def = new ChartModel()
            {
                SecondaryItems = new NameValueList()
                {
                    Items = new System.Collections.Generic.List<NameValuePair>()
                    {
                        new NameValuePair()
                        {
                            // Formulas are prefix expressions: an operator token, then operands
                            // that are numbers, built-in names or earlier Names. idx and idy scale
                            // wd2 and hd2 by the cosine and sine of the angle operand, and il, ir,
                            // it and ib offset the centre by them. With "+- a b c" meaning a + b -
                            // c, hc = 400 and idx = 283 give il = 400 + 0 - 283 = 117 and ir = 400
                            // + 283 - 0 = 683. The four derived names need idx and idy, which is
                            // why those come first. TitleText uses il, it, ir and ib, so the text
                            // box is the rectangle inside the circle bounded by these offsets.
                            Name="idx",
                            Value="cos wd2 2700000"
                        },
                        new NameValuePair()
                        {
                            Name="idy",
                            Value="sin hd2 2700000"
                        },
                        new NameValuePair()
                        {
                            Name="il",
                            Value="+- hc 0 idx"
                        },
                        new NameValuePair()
                        {
                            Name="ir",
                            Value="+- hc idx 0"
                        },
                        new NameValuePair()
                        {
                            Name="it",
                            Value="+- vc 0 idy"
                        },
                        new NameValuePair()
                        {
                            Name="ib",
                            Value="+- vc idy 0"
                        }
                    }
                },
                LegendDetails = new StyleSet()
                {
                    LinkedStyles = new System.Collections.Generic.List<LinkedStyle>()
                    {
                        new LinkedStyle()
                        {
                            // Each LinkedStyle pairs an angle name with a point, where Address is
                            // the x name and DisplayText the y name. The eight points run top,
                            // upper-left, left, lower-left, bottom, lower-right, right and
                            // upper-right. The diagonal points use the il/ir/it/ib values computed
                            // above, and the angle names follow direction: 3cd4 for the upper
                            // ones, cd4 for the lower, cd2 for the left and 0 for the right.
                            Name = "3cd4",
                            Link = new LinkTarget()
                            {
                                Address = "hc",
                                DisplayText = "t"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "3cd4",
                            Link = new LinkTarget()
                            {
                                Address = "il",
                                DisplayText = "it"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd2",
                            Link = new LinkTarget()
                            {
                                Address = "l",
                                DisplayText = "vc"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd4",
                            Link = new LinkTarget()
                            {
                                Address = "il",
                                DisplayText = "ib"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd4",
                            Link = new LinkTarget()
                            {
                                Address = "hc",
                                DisplayText = "b"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd4",
                            Link = new LinkTarget()
                            {
                                Address = "ir",
                                DisplayText = "ib"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "0",
                            Link = new LinkTarget()
                            {
                                Address = "r",
                                DisplayText = "vc"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "3cd4",
                            Link = new LinkTarget()
                            {
                                Address = "ir",
                                DisplayText = "it"
                            }
                        }
                    }
                },
                TitleText = new FontSettings()
                {
                    Family = "il",
                    Size = "it",
                    Color = "ir",
                    Style = "ib",
                },
                Entries = new System.Collections.Generic.List<SeriesEntry>()
                {
                    new SeriesEntry()
                    {
                        // This first entry sets IsVisible and IsLocked to false and holds the
                        // circle outline. It is a PathMove, then four CellTextStyle items that
                        // each carry wd2 and hd2 with a start value and the same cd4 value, then
                        // an OptionalExtension. The start values run cd2, 3cd4, 0, cd4: cd2 plus
                        // cd4 gives 3cd4, and 3cd4 plus cd4 wraps round to 0, so each quarter
                        // begins where the previous one ends. The third entry repeats this
                        // sequence, so changing the outline means editing both.
                        IsVisible=false,IsLocked=false,Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // The outline starts at (l, vc), the left end of the horizontal
                                // diameter, which is where a quarter starting at cd2 begins.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="l", DisplayText="vc" } }
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="cd2",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="3cd4",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="0",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="cd4",
                                FontStyle="cd4",
                            },
                            new OptionalExtension()
                        }
                    },
                    new SeriesEntry()
                    {
                        Kind=(ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),IsLocked=false,Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // Kind is parsed from the text "none" by Enum.Parse, which is
                                // case-sensitive here and throws ArgumentException on every call
                                // if ColorModification has no member spelled exactly "none". The
                                // four items draw the crossing lines as two separate runs. A
                                // PathMove to (hc, t) and a PathLine to (hc, b) give the vertical
                                // line. A fresh PathMove to (l, vc) starts the horizontal line to
                                // (r, vc), so it is not joined to the vertical one. Unlike the
                                // other two entries, this one has no trailing OptionalExtension.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="hc", DisplayText="t" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="hc", DisplayText="b" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="l", DisplayText="vc" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="r", DisplayText="vc" } }
                            }
                        }
                    },
                    new SeriesEntry()
                    {
                        Kind=(ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // This third entry repeats the first entry's outline item for
                                // item. It differs only in leaving IsVisible and IsLocked unset
                                // and setting Kind to the parsed "none". It comes after the
                                // crossing lines in the Entries list.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="l", DisplayText="vc" } }
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="cd2",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="3cd4",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="0",
                                FontStyle="cd4",
                            },
                            new CellTextStyle()
                            {
                                FontName="wd2",
                                FontSize="hd2",
                                FontColor="cd4",
                                FontStyle="cd4",
                            },
                            new OptionalExtension()
                        }
                    }
                }
            };
            // The caller receives the only reference to the new graph.
            return def;
        }

        /// <summary>
        /// Box with two inner vertical bars
        /// </summary>
        /// <returns></returns>
        private ChartModel BuildCornerGeometry()
        {
            var def = new ChartModel()
            {
                SecondaryItems = new NameValueList()
                {
                    Items = new System.Collections.Generic.List<NameValuePair>()
                    {
                        new NameValuePair()
                        {
                            Name="x2",
                            Value="*/ w 7 8"
                        },
                    }
                },
                LegendDetails = new StyleSet()
                {
                    LinkedStyles = new System.Collections.Generic.List<LinkedStyle>()
                    {
                        new LinkedStyle()
                        {
                            // There are four points: top centre, left middle, bottom centre and
                            // right middle. They are tagged 3cd4, cd2, cd4 and 0 like the matching
                            // points of the circle, and unlike the circle there are no diagonal
                            // points.
                            Name = "3cd4",
                            Link = new LinkTarget()
                            {
                                Address = "hc",
                                DisplayText = "t"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd2",
                            Link = new LinkTarget()
                            {
                                Address = "l",
                                DisplayText = "vc"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "cd4",
                            Link = new LinkTarget()
                            {
                                Address = "hc",
                                DisplayText = "b"
                            }
                        },
                        new LinkedStyle()
                        {
                            Name = "0",
                            Link = new LinkTarget()
                            {
                                Address = "r",
                                DisplayText = "vc"
                            }
                        }
                    }
                },
                TitleText = new FontSettings()
                {
                    Family = "wd8",
                    Size = "t",
                    Color = "x2",
                    Style = "b",
                },
                Entries = new System.Collections.Generic.List<SeriesEntry>()
                {
                    new SeriesEntry()
                    {
                        // The first entry has IsVisible and IsLocked set to false, Offset and
                        // Length set to 1, and points within 0 and 1. A PathMove to (0, 0) and
                        // PathLines to (1, 0), (1, 1) and (0, 1) trace the outer box, followed by
                        // an OptionalExtension. Address still holds x and DisplayText holds y, but
                        // here they are literal numbers rather than names.
                        IsVisible=false,IsLocked=false,Offset=1L,Length=1L,Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // The corners are listed in order round the box; swapping two
                                // PathLine items would make the traced edges cross.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="0", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="1", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="1", DisplayText="1" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="0", DisplayText="1" } }
                            },
                            new OptionalExtension()
                        }
                    },
                    new SeriesEntry()
                    {
                        Kind=(ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),IsLocked=false,Offset=8L,Length=8L,Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // Here Offset and Length are 8 and the coordinates run from 0 to
                                // 8. Two separate PathMove and PathLine pairs draw vertical lines
                                // at x = 1 and x = 7 from y = 0 to y = 8. These sit at one eighth
                                // and seven eighths, the same fractions as wd8 and x2. Kind is
                                // parsed from "none" with the same Enum.Parse behaviour as in the
                                // circle.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="1", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="1", DisplayText="8" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="7", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="7", DisplayText="8" } }
                            }
                        }
                    },
                    new SeriesEntry()
                    {
                        Kind=(ColorModification)System.Enum.Parse(typeof(ColorModification), "none"),Offset=1L,Length=1L,Items=
                        new System.Collections.Generic.List<CloneableBase>()
                        {
                            new DataSeries2()
                            {
                                // This third entry repeats the first entry's box with Offset and
                                // Length set to 1. It leaves IsVisible and IsLocked unset and sets
                                // Kind to the parsed "none", so changing the box means editing
                                // both entries.
                                Range=PathSegmentType.PathMove,
                                Values={ new LinkTarget() { Address="0", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="1", DisplayText="0" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="1", DisplayText="1" } }
                            },
                            new DataSeries2()
                            {
                                Range=PathSegmentType.PathLine,
                                Values={ new LinkTarget() { Address="0", DisplayText="1" } }
                            },
                            new OptionalExtension()
                        }
                    }
                }
            };
            // As in the circle builder, a new graph is created on every call, so callers may
            // change it freely.
            return def;
        }
    }
}
