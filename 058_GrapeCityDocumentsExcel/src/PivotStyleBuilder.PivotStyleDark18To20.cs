/*
 * Builds three pivot table style definitions that differ only in the theme color slot their own
 * colors come from: 6, 7 and 8. Each method creates a named TableStyleDefinition, then, for each
 * of eleven pivot areas, builds a differential cell format, registers it with the builder's
 * differentialFormats collection through AddDefaultStyle, and adds an element that points back at
 * it by index. Each element reads that index as DefaultStyleCount - 1 right after the
 * registration, so every add-then-link pair must stay adjacent and in that order. All three
 * methods append to the same shared collection, and each call adds eleven more formats to it.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition named PivotStyleDark18 whose own colors all use theme slot 6,
        /// while its header and total rows use slots 0 and 1. As a side effect it appends eleven
        /// formats to differentialFormats, one per element. Nothing here checks whether an earlier
        /// call already added them, so calling it twice leaves two sets of formats and two
        /// definitions that point at different indexes.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark18()
        {
            // Row stripes are flagged off, yet a FirstRowStripe element is still added further
            // down, so the definition carries that border format either way. IsPivot marks this as
            // a pivot style, and the element types that follow include pivot areas such as
            // subtotal rows, subheadings and page field labels alongside the ordinary header and
            // total rows.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark18"
            };

            // Whole Table
            var xf = new CellFormat3
            {
                Font = new FontStyle2()
                {
                    Flags = FontParts.Color,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle()
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },

                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Whole-table format: AppliedFlags applies only the font and the fill. The font's
            // Flags name Color alone, so Bold is left unspecified here, and the bold elements
            // below set it themselves. Text uses slot 6 with a positive tint, and the fill uses
            // slot 6 untinted. The solid fill's foreground and background hold the same color, so
            // either one, when read, gives the same shade.
            differentialFormats.AddDefaultStyle(xf);
            // DefaultStyleCount - 1 is taken as the index of the format registered on the line
            // above. For example, if the count reads 40 after the add, this element gets DxfIndex
            // 39. Another AddDefaultStyle call placed between the add and this line would move the
            // count, and this element would then link to the wrong format.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.WholeTable,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // HeaderRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Header row: bold text in theme slot 0 on a solid fill of slot 1, both untinted.
            // Unlike the whole-table font, Flags here include Bold, so the bold setting is part of
            // what this format specifies rather than being left open.
            differentialFormats.AddDefaultStyle(xf);
            // The header element links to the second format this call registered. Continuing the
            // example above, a whole-table index of 39 makes this one 40, as the Count - 1 lookup
            // expects each add to raise the count by one.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.HeaderRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // TotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Total row: the same settings as the header row, bold slot 0 text on a slot 1 fill.
            // It is built as a separate object and registered separately, so the header and total
            // elements end up with distinct format indexes even though their contents match.
            differentialFormats.AddDefaultStyle(xf);
            // Total row element, index 41 in the running example. Elements are added in a fixed
            // order, one per area, so within a call the Nth element added carries the index of the
            // Nth format registered.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.TotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 6,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // First row stripe: AppliedFlags covers borders only, so this format says nothing
            // about font or fill. EdgeFlags lists Top and Bottom, matching the two edges that are
            // filled in. Both edges are thin lines in slot 6 with a positive tint that differs
            // from the tint on the whole-table font.
            differentialFormats.AddDefaultStyle(xf);
            // Row stripe element, index 42 in the running example, registered even though
            // ShowRowStripes is false on this definition.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 6,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Column stripe mirrors the row stripe on the other axis. It uses the Left and Right
            // edges instead of Top and Bottom, with the same thin line and the same tinted slot 6
            // color. Its EdgeFlags names exactly the two edges assigned, as the row stripe's does.
            differentialFormats.AddDefaultStyle(xf);
            // Column stripe element, index 43 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalColumn
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                },
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 6,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    },
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 6,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // First subtotal column: the only area whose format applies both a fill and a border.
            // The fill uses slot 6 with a negative tint, the same color the first row subheading
            // uses further down. All four edges carry the stripe border color, and EdgeFlags lists
            // all four to match.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal column element, index 44 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalColumn,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // First subtotal row: bold slot 0 text only, with neither fill nor border in
            // AppliedFlags. The same font-only settings are repeated for SecondRowSubheading and
            // PageFieldLabels, each as its own object with its own index.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal row element, index 45 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 6,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        }
                }
            };
            // First column subheading: a single thin bottom edge in the stripe color. It is the
            // only format here with just one edge, and its EdgeFlags holds Bottom alone, matching
            // the one BorderEdge that is set.
            differentialFormats.AddDefaultStyle(xf);
            // Column subheading element, index 46 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                }
            };
            // First row subheading: bold slot 0 text on a solid fill of slot 6, using the same
            // negative tint as the subtotal column. The two areas therefore share a fill color,
            // but only this one sets the font and only the subtotal column draws borders.
            differentialFormats.AddDefaultStyle(xf);
            // Row subheading element, index 47 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // SecondRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Second row subheading: bold slot 0 text with no fill or border, the same settings as
            // the first subtotal row. Leaving out the fill is where it differs from the first row
            // subheading above.
            differentialFormats.AddDefaultStyle(xf);
            // Second subheading element, index 48 in the running example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.SecondRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // PageFieldLabels
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Page field labels: the eleventh and last format in this method, again bold slot 0
            // text with no fill or border.
            differentialFormats.AddDefaultStyle(xf);
            // Page label element. In the example that started at 39, this element gets 49, and the
            // count would then read 50.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldLabels,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });
            // The returned definition holds eleven elements whose DxfIndex values run
            // consecutively from the whole-table index up to the page label index. The formats
            // themselves sit in differentialFormats, not in the definition, so the indexes only
            // mean something when read against that collection.
            return style;
        }

        /// <summary>
        /// Follows CreatePivotStyleDark18 element for element, with theme slot 7 in place of 6
        /// wherever the style's own color appears: the whole-table font and fill, the stripe and
        /// subheading borders, and the subtotal column and first row subheading fills. The header,
        /// total, subtotal row, second subheading and page label formats keep slots 0 and 1 and
        /// match those of the other two methods.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark19()
        {
            // Apart from the name, these header settings match the other two definitions.
            // ShowRowStripes is again false, while a FirstRowStripe element is still added below.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark19"
            };

            // Whole Table
            var xf = new CellFormat3
            {
                Font = new FontStyle2()
                {
                    Flags = FontParts.Color,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle()
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },

                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Whole table in slot 7: the text carries the positive tint, the solid fill is
            // untinted, and both fill colors match. The tint values are the same as in the slot 6
            // version; only the Value field changes.
            differentialFormats.AddDefaultStyle(xf);
            // If this method runs directly after CreatePivotStyleDark18 in the earlier example,
            // the count reads 51 here and this element gets index 50, because formats from both
            // calls accumulate in the one collection.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.WholeTable,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // HeaderRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Header row: bold slot 0 text on a slot 1 fill, the same as the header formats in the
            // other two methods. It is still registered anew, so this style gets its own copy and
            // its own index.
            differentialFormats.AddDefaultStyle(xf);
            // Header element, index 51 when chained after the earlier example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.HeaderRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // TotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Total row: the same contents as the header format just above, registered as a
            // separate object so the two elements keep separate indexes.
            differentialFormats.AddDefaultStyle(xf);
            // Total row element, index 52 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.TotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 7,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 7,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Row stripe: thin top and bottom edges in tinted slot 7, with only the border part
            // applied and EdgeFlags naming just those two edges.
            differentialFormats.AddDefaultStyle(xf);
            // Row stripe element, index 53 in the chained example. It is added even though
            // ShowRowStripes is false.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 7,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 7,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Column stripe: thin left and right edges in the same tinted slot 7 color as the row
            // stripe, borders only.
            differentialFormats.AddDefaultStyle(xf);
            // Column stripe element, index 54 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalColumn
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                },
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 7,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 7,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    },
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 7,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 7,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Subtotal column: a solid fill of slot 7 with the negative tint, plus four thin edges
            // in the positive-tint stripe color. AppliedFlags includes both Fill and Border, so
            // both parts of this format take part.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal column element, index 55 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalColumn,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Subtotal row: a font-only bold slot 0 format. It carries no slot 7 color, so it
            // matches the same element in the other two methods.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal row element, index 56 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 7,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        }
                }
            };
            // Column subheading: one thin bottom edge in tinted slot 7, with EdgeFlags holding
            // Bottom alone.
            differentialFormats.AddDefaultStyle(xf);
            // Column subheading element, index 57 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                }
            };
            // Row subheading: bold slot 0 text on the same negative-tint slot 7 fill that the
            // subtotal column uses.
            differentialFormats.AddDefaultStyle(xf);
            // Row subheading element, index 58 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // SecondRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Second row subheading: bold slot 0 text only, with no fill, unlike the first row
            // subheading.
            differentialFormats.AddDefaultStyle(xf);
            // Second subheading element, index 59 in the chained example.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.SecondRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // PageFieldLabels
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Page field labels: the last of the eleven formats, bold slot 0 text with no fill or
            // border.
            differentialFormats.AddDefaultStyle(xf);
            // Page label element, index 60 in the chained example, which leaves the count at 61
            // for whatever registers next.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldLabels,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });
            // Returns eleven elements whose indexes are consecutive within this call; they are
            // valid only against the shared differentialFormats collection.
            return style;
        }

        /// <summary>
        /// Follows the same eleven-element layout again, with theme slot 8 as the style color, so
        /// it registers another eleven formats. Every tint value and every flag matches the slot 6
        /// and slot 7 versions, and only the theme Value of the colored parts changes.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark20()
        {
            // Only the name differs from the other two definitions' settings. Row stripes stay
            // flagged off, as in both siblings.
            var style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark20"
            };

            // Whole Table
            var xf = new CellFormat3
            {
                Font = new FontStyle2()
                {
                    Flags = FontParts.Color,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle()
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },

                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Whole table in slot 8: positive-tint text on an untinted solid fill, with matching
            // foreground and background and with font and fill applied.
            differentialFormats.AddDefaultStyle(xf);
            // Chaining all three methods on one collection from the earlier example, the count
            // reads 62 here and this whole-table element gets index 61.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.WholeTable,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // HeaderRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Header row: bold slot 0 on slot 1, the same as the other headers, registered again
            // so this style has its own index for it.
            differentialFormats.AddDefaultStyle(xf);
            // Header element, index 62 in the three-call chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.HeaderRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // TotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Total row: the same contents as the header just above, as its own object.
            differentialFormats.AddDefaultStyle(xf);
            // Total row element, index 63 in the three-call chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.TotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Row stripe: thin top and bottom edges in tinted slot 8, borders only.
            differentialFormats.AddDefaultStyle(xf);
            // Row stripe element, index 64 in the chain, added even though ShowRowStripes is
            // false.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnStripe
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Column stripe: thin left and right edges in tinted slot 8, borders only.
            differentialFormats.AddDefaultStyle(xf);
            // Column stripe element, index 65 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnStripe,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalColumn
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Fill | StyleParts.Border,
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                },
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    BottomBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    },
                    LeftBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        },
                    RightBorder = new BorderEdge
                    {
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        LineStyle = BorderLineStyle.Thin,
                        PartFlags = BorderParts.All
                    }
                }
            };
            // Subtotal column: a negative-tint slot 8 fill with four thin positive-tint slot 8
            // edges, the one area that applies both fill and border.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal column element, index 66 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalColumn,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstSubtotalRow
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Subtotal row: font-only bold slot 0 text, unchanged across all three styles.
            differentialFormats.AddDefaultStyle(xf);
            // Subtotal row element, index 67 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalRow,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstColumnSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Border,
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder =
                        new BorderEdge
                        {
                            Color = new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0.399975585192419,
                                Flags = ColorParts.All
                            },
                            LineStyle = BorderLineStyle.Thin,
                            PartFlags = BorderParts.All
                        }
                }
            };
            // Column subheading: a single thin bottom edge in tinted slot 8, with EdgeFlags naming
            // only Bottom.
            differentialFormats.AddDefaultStyle(xf);
            // Column subheading element, index 68 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // FirstRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    }
                }
            };
            // Row subheading: bold slot 0 text on the negative-tint slot 8 fill shared with the
            // subtotal column.
            differentialFormats.AddDefaultStyle(xf);
            // Row subheading element, index 69 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // SecondRowSubheading
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Second row subheading: bold slot 0 text only, with no fill.
            differentialFormats.AddDefaultStyle(xf);
            // Second subheading element, index 70 in the chain.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.SecondRowSubheading,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });

            // PageFieldLabels
            xf = new CellFormat3
            {
                AppliedFlags = StyleParts.Font,
                Font = new FontStyle2
                {
                    Bold = true,
                    Flags = FontParts.Color | FontParts.Bold,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    }
                }
            };
            // Page field labels: bold slot 0 text, the final format this method registers.
            differentialFormats.AddDefaultStyle(xf);
            // Page label element. In the three-call chain it gets index 71, so the three
            // definitions together point at thirty-three consecutive formats, 39 through 71.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldLabels,
                DxfIndex = differentialFormats.DefaultStyleCount - 1
            });
            // Returns the slot 8 definition. Like the other two, it holds only indexes into
            // differentialFormats, so reordering or removing formats in that collection would
            // leave these elements pointing at other formats.
            return style;
        }
    }
}
