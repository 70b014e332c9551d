/*
 * Builds four pivot table styles, named PivotStyleDark25 to PivotStyleDark28, as
 * TableStyleDefinition objects. Each builder method creates twelve CellFormat3 differential
 * formats, one per pivot area, and registers each with the shared differentialFormats collection
 * through AddDefaultStyle. Right after each registration it adds a TableStyleElement2 whose
 * DxfIndex is DefaultStyleCount - 1, so every element points at the format that was just added.
 * The four methods share one layout and differ only in the theme colour index used for fills and
 * pale fonts: 6, 7, 8 and 9. Borders and bold text use theme index 0 in all four.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new pivot definition and, as a side effect, appends twelve formats to
        /// differentialFormats. Nothing here checks whether this style was built before, so a
        /// second call registers twelve more formats and yields a second definition that points at
        /// the newer ones. Every colour that varies uses theme index 6, so changing that number in
        /// all its places re-themes the whole style.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark25()
        {
            // PivotStyleDark25
            var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark25" };
            // The whole-table format sets both font and fill from theme index 6. The fill is
            // solid, and its background and foreground both use tint 0, which is the base theme
            // colour. The font uses tint about 0.8. A positive tint lightens a theme colour, so
            // body text is a pale shade of the fill colour. Font Flags holds only Color, so this
            // format sets no other font property, such as bold.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0d,
                        Flags = ColorParts.All
                    }
                }
            };
            // Only the Vertical edge flag is set, so this format defines a thin divider between
            // columns and leaves the top, bottom and outer edges unset. The line colour is theme
            // index 0 with no tint, and it stays index 0 in all four styles.
            wholeTableFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Vertical,
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // AppliedFlags lists the parts this format carries. All three parts built above are
            // flagged here. The header format flags only Fill and Border, the total format only
            // Font and Border, and every later format flags just one part.
            wholeTableFormat.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            // format is reused as the single hand-off variable for the remaining eleven elements.
            // From FirstColumn on, each format is built straight into it instead of into a named
            // local.
            var format = wholeTableFormat;
            // Registration must happen before the element below reads DefaultStyleCount. Example:
            // if AddDefaultStyle appends one entry and the count was 40 before this call, it
            // becomes 41 here and DxfIndex becomes 40, the new entry. If the two statements were
            // swapped, DxfIndex would be 39 and the element would point at whatever format was
            // registered before it.
            differentialFormats.AddDefaultStyle(format);
            // The element links the WholeTable area to the format just registered. The remaining
            // elements repeat this same pairing in this same order, so the twelve indexes are
            // consecutive.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header fill is solid, with theme index 6 at tint about -0.25 for both background
            // and foreground. A negative tint darkens a theme colour, so the header is darker than
            // the whole-table fill. No font is set on this format.
            var headerFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The header gets a Medium line on its bottom edge only, in theme colour 0. This is
            // heavier than the Thin vertical dividers of the whole-table format.
            headerFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Bottom,
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // Font is left out of AppliedFlags to match the fact that no Font object was assigned.
            // The mask only lists the parts that actually exist on headerFormat.
            headerFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            format = headerFormat;
            // This is the second format registered by this method. With the example starting count
            // of 40, the header element gets index 41.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total-row font is bold in theme colour 0 with no tint. Its Flags name both Color
            // and Bold, so both values are part of the format. This format has no fill.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // A Medium top border in theme colour 0 separates the total row from the body. It
            // mirrors the header's Medium bottom border.
            totalFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Top,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // Font and Border are flagged and Fill is not, matching the two parts assigned to
            // totalFormat above.
            totalFormat.AppliedFlags = (StyleParts.Font | StyleParts.Border);
            format = totalFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The first-column fill repeats the header's darker shade, theme 6 at tint about
            // -0.25. A new CellFormat3 is still built rather than reusing headerFormat, so the two
            // registered entries are separate objects with their own flags.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // FirstColumn is the fourth element. With the example starting count of 40, its
            // DxfIndex is 43.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn
            });

            // The stripe fill uses tint about 0.4. That makes it lighter than the base fill at
            // tint 0, but not as light as the text at tint about 0.8. Both colour slots of the
            // solid fill carry the same value.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // A SecondRowStripe element is added even though ShowRowStripes was set to false on
            // the definition. This method only records both facts and does not decide which one
            // wins.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // The column stripe's fill is identical in value to the row stripe's. It is still a
            // separate instance and a separate registered entry, so changing one of them does not
            // change the other.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // The first header cell has bold text in theme colour 0 and no fill or border. Only
            // Font is flagged.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            // FirstHeaderCell is the seventh element. With the example starting count of 40, its
            // DxfIndex is 46.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });

            // The first subtotal row reuses the whole-table font colour, theme 6 at tint about
            // 0.8. It is not bold: Flags names Color only.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second subtotal row uses the same bold theme-0 font as the total row, but
            // without the total row's top border.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // The first row subheading is the same bold theme-0 font again. Three adjacent
            // elements in a row now carry identical settings in separate registered entries.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // The second row subheading has the same bold theme-0 font as the first. This is the
            // last font-only element before the final fill element.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels use the same darker header fill, theme 6 at tint about -0.25.
            // This is the third place that shade appears, after HeaderRow and FirstColumn.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // PageFieldLabels is the twelfth and last element. With the example starting count of
            // 40, it gets DxfIndex 51, and DefaultStyleCount ends at 52.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The returned definition only holds indexes into differentialFormats. Those entries
            // stay registered whether or not the caller keeps the definition.
            return style;
        }

        /// <summary>
        /// This is the same twelve-element build as the Dark25 method, with every varying colour
        /// taken from theme index 7 instead of 6. Called right after the Dark25 method with a count
        /// that started at 0, its indexes would run from 12 to 23.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark26()
        {
            // PivotStyleDark26
            var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark26" };
            // The whole-table font and fill use theme index 7. The fill is at tint 0 and the font
            // at tint about 0.8, so the text is the pale shade of the fill colour.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The vertical divider stays Thin and stays on theme index 0. Border colours do not
            // follow the accent index that changes between these four methods.
            wholeTableFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Vertical,
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // All three parts assigned above are flagged. This is the only format in the method
            // that carries font, fill and border together.
            wholeTableFormat.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            var format = wholeTableFormat;
            // The whole-table format is registered before its element reads DefaultStyleCount.
            // That order ties the element to this entry and not to the last entry from a previous
            // build.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header fill uses theme 7 at tint about -0.25 for both colour slots. No Font
            // object is assigned, so no font part is registered for the header.
            var headerFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The Medium bottom edge in theme 0 is the only border on the header format.
            headerFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Bottom,
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // Fill and Border are the two parts flagged, which matches what headerFormat actually
            // holds.
            headerFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            format = headerFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total row is bold and in theme colour 0. Its font colour does not depend on the
            // theme 7 accent used by the body.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // The total row has a Medium top edge only. Its vertical, bottom and side edges are
            // not set here.
            totalFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Top,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            // Font and Border are flagged for the total row. No fill part is flagged or assigned.
            totalFormat.AppliedFlags = (StyleParts.Font | StyleParts.Border);
            format = totalFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The first column uses the darker theme-7 fill at tint about -0.25, the same value as
            // this method's header.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn
            });

            // The row stripe uses theme 7 at tint about 0.4 in both slots. Its AppliedFlags is
            // Fill alone.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            // The stripe entry is registered and its element is added just as in Dark25,
            // regardless of ShowRowStripes being false.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // The column stripe repeats the row stripe's theme-7 fill in a fresh CellFormat3.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // The first header cell is bold with theme colour 0, which is the same font as this
            // method's total row, but without a border.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });

            // The first subtotal row uses the theme-7 pale text colour, not bold. It is the only
            // element here besides WholeTable whose font depends on the theme 7 accent.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second subtotal row, like the two subheading formats that follow, uses the bold
            // theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // First row subheading: font only, bold, theme 0. It is registered as its own entry.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // Second row subheading: same values as the first, again in its own entry.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels use the darker theme-7 fill at tint about -0.25, matching this
            // method's header and first column.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 7,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The returned definition references twelve consecutive indexes registered during this
            // call.
            return style;
        }

        /// <summary>
        /// This is the same build again with theme index 8 as the varying colour. Every tint,
        /// border style and flag mask is the same as in the Dark25 and Dark26 methods.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark27()
        {
            // PivotStyleDark27
            var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark27" };
            // The whole-table format uses theme 8 at tint 0 for the solid fill and at tint about
            // 0.8 for the text colour.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The Thin vertical border stays on theme 0, unchanged from the other three styles.
            wholeTableFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Vertical,
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            wholeTableFormat.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            var format = wholeTableFormat;
            // This call must still come before the element that reads DefaultStyleCount. The same
            // off-by-one risk as in Dark25 applies here.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header uses theme 8 darkened with tint about -0.25 in both fill slots.
            var headerFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The header's bottom edge is Medium in theme 0.
            headerFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Bottom,
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            headerFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            format = headerFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total row is bold with theme colour 0, and it is paired with the Medium top
            // border below.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            totalFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Top,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            totalFormat.AppliedFlags = (StyleParts.Font | StyleParts.Border);
            format = totalFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The first column shares the header's darker theme-8 fill.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn
            });

            // The row stripe uses the lighter theme-8 fill at tint about 0.4.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // The column stripe has the same theme-8 fill as the row stripe, in a separate entry.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // The first header cell has a bold theme-0 font and no fill.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });

            // The first subtotal row's text uses theme 8 at tint about 0.8 and is not bold.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second subtotal row has a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // First row subheading with a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // Second row subheading with the same bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels reuse the darker theme-8 fill value.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // Hands back the Dark27 definition. Its twelve elements are in the same order as in
            // the other three builders.
            return style;
        }

        /// <summary>
        /// This is the last builder in the set. It uses theme index 9 as the varying colour and
        /// otherwise matches the three methods above, field for field.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark28()
        {
            // PivotStyleDark28
            var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark28" };
            // The whole-table format uses theme 9 at tint 0 for the fill and at tint about 0.8 for
            // the text.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The vertical divider is Thin in theme colour 0, the same as the other builders.
            wholeTableFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Vertical,
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            wholeTableFormat.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
            var format = wholeTableFormat;
            // Registering this format moves DefaultStyleCount up before the element reads it.
            // Example: with a count of 36 beforehand, WholeTable gets index 36 and PageFieldLabels
            // later gets 47.
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header uses theme 9 at tint about -0.25 in both fill slots.
            var headerFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                }
            };
            // The header has a Medium bottom edge in theme colour 0.
            headerFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Bottom,
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            headerFormat.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
            format = headerFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total row has a bold theme-0 font.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // The total row has a Medium top edge in theme colour 0.
            totalFormat.Border = new CellBorders
            {
                EdgeFlags = BorderEdges.Top,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                }
            };
            totalFormat.AppliedFlags = (StyleParts.Font | StyleParts.Border);
            format = totalFormat;
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The first column uses the darker theme-9 header fill.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumn
            });

            // The row stripe uses theme 9 at tint about 0.4.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // The column stripe has the same theme-9 fill as the row stripe.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // The first header cell has a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });

            // The first subtotal row has pale theme-9 text and is not bold.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.799981688894314d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second subtotal row has a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // First row subheading with a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // Second row subheading with a bold theme-0 font.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0d,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels use the darker theme-9 fill.
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893d,
                        Flags = ColorParts.All
                    }
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // Returns the Dark28 definition. By this point the call has added twelve entries to
            // differentialFormats.
            return style;
        }
    }
}
