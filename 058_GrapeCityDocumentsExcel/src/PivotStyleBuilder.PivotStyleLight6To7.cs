/*
 * Builds two built-in pivot table style definitions, PivotStyleLight6 and PivotStyleLight7, inside
 * a partial builder class. Each method creates a definition marked as a pivot style with row
 * stripes off. For each table area it builds a differential cell format from font, border and fill
 * pieces plus an AppliedFlags mask, registers that format in the shared differentialFormats
 * collection, and adds an element of the matching area type that points at the format by index.
 * The index is read from DefaultStyleCount right after each registration, so every registration
 * must be followed directly by its element, and each method call appends eleven formats. The two
 * methods differ only in the style name and in using theme index 8 versus 9 for borders, stripe
 * fills and second-level font colors.
 */
using System;


namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 組み込みのピボットテーブルスタイルを作成します。
    /// </summary>
    internal partial class PivotStyleBuilder
    {
        #region methods

        /// <summary>
        /// PivotStyleLight6 スタイルを作成します。
        /// </summary>
        /// <returns>作成したテーブルスタイル定義</returns>
        private TableStyleDefinition CreatePivotStyleLight6()
        {
            // Starts the Light6 definition. IsPivot marks it as a pivot style. ShowRowStripes is
            // false even though a FirstRowStripe element is added further down; that element and
            // its format are still stored in the definition either way. Apart from the theme
            // indices, the Name string is the only value that separates this definition from the
            // one Light7 builds.
            var definition = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight6"
            };

            // Base text format for the whole table: the font color comes from theme slot 1 with
            // zero tint. Flags carries only FontParts.Color, so bold and the other font parts stay
            // unset at this layer, and the header, total, subtotal and subheading formats below
            // each set Bold themselves.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color =
                        new ExcelColor
                            {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All},
                    Flags = FontParts.Color
                }
            };

            // The whole-table layer sets only the inner horizontal edge (BorderEdges.Horizontal).
            // It draws lines between rows inside the table and contributes no outer frame and no
            // vertical lines. Its tint, .7999…, is the same one the stripe fills use below, so
            // these inner lines match the stripe shading.
            var wholeTableBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Horizontal,
                HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = .799981688894314,
                                Flags = ColorParts.All
                            },
                    PartFlags = BorderParts.All,
                }
            };

            // The border is attached after the initializer because it was built as its own object.
            // AppliedFlags then names Font and Border, the two parts this format sets. Fill is
            // left out of the mask because no fill was assigned.
            wholeTableFormat.Border = wholeTableBorders;
            wholeTableFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Registers the format in the builder's shared differentialFormats collection. The
            // element created next computes its index as DefaultStyleCount - 1, so this call must
            // come immediately before it; any other AddDefaultStyle in between would point the
            // element at the wrong format. Example: with 20 default styles already present, this
            // format takes slot 20, the count becomes 21, and the element stores 21 - 1 = 20.
            this.differentialFormats.AddDefaultStyle(wholeTableFormat);
            // The element links the WholeTable area to its format by index, not by object
            // reference. Like every element in both methods, it receives the builder's workbook
            // and true as constructor arguments.
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.WholeTable,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            // The header font adds Bold on top of the same theme-1 text color. Because Bold
            // appears in Flags next to Color, the header turns bold even though the whole-table
            // layer leaves bold unset.
            var headerFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                }
            };

            // The header has only top and bottom edges, thin, in theme 8 with tint 0. Tint 0
            // leaves the theme color unmodified, so the header rules are the plain theme color,
            // unlike the tinted inner lines of the whole-table layer.
            var headerBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                }
            };
            // Same order as for the whole table: attach the border, then set the mask to the two
            // parts that were filled in.
            headerFormat.Border = headerBorders;
            headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // Second registration. Continuing the example, this format lands at slot 21, and the
            // HeaderRow element stores 22 - 1 = 21.
            this.differentialFormats.AddDefaultStyle(headerFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.HeaderRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The total row is the only format in this method that sets both Font and Fill. Its
            // solid fill uses theme 0 with zero tint for both foreground and background, so a
            // solid pattern shows the same color whichever of the two is used.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All },
                },
            };
            // The total row borders have the same values as the header borders: top and bottom,
            // thin, untinted theme 8. They are built as separate objects, so each format owns its
            // own border instances.
            var totalBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                }
            };
            totalFormat.Border = totalBorders;
            // Fill joins the mask here because this is the first format in the method that assigns
            // a fill. Font and Border are listed because both were set above.
            totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Border | StyleParts.Fill;
            // Third registration, at slot 22 in the running example, followed directly by the
            // TotalRow element.
            this.differentialFormats.AddDefaultStyle(totalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.TotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            // The row stripe shading is a solid fill with both colors set to theme 8 at tint
            // .7999…. No font is assigned, so this format leaves text appearance to the other
            // layers.
            var rowStripeFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                },
            };
            // The stripe edges use theme 8 at tint .5999… rather than the fill's .7999…. This
            // gives the stripe's top and bottom lines a different shade of the same theme color
            // from the stripe's shading.
            var rowStripeBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                }
            };
            rowStripeFormat.Border = rowStripeBorders;
            // The mask holds Border and Fill only, matching the two parts assigned; Font is absent
            // because no font was set.
            rowStripeFormat.AppliedFlags = StyleParts.Border | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(rowStripeFormat);
            // Only a FirstRowStripe element is defined; this style adds no SecondRowStripe
            // element.
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowStripe,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            // The column stripe fill uses the same values as the row stripe fill, theme 8 at tint
            // .7999…, but is built as a separate object.
            var columnStripeFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 8,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                },
            };
            // The column stripe sets all six edges: the outer left, right, top and bottom and the
            // inner vertical and horizontal. Each edge is the same thin line in theme 8 at tint
            // .5999…, so a column stripe is ruled on every side, while the row stripe has only top
            // and bottom. Every bit set in EdgeFlags has a matching edge object assigned below.
            var columnStripeBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Left | BorderEdges.Right |
                    BorderEdges.Top | BorderEdges.Bottom |
                    BorderEdges.Vertical | BorderEdges.Horizontal,
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 8,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                }
            };
            columnStripeFormat.Border = columnStripeBorders;
            // The mask again names Border and Fill, the same two parts as the row stripe.
            columnStripeFormat.AppliedFlags = StyleParts.Border | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(columnStripeFormat);
            // Fifth registration and element. In the running example this is slot 24, one after
            // the FirstRowStripe format.
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnStripe,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The four subtotal and subheading formats that follow set only a bold font. For
            // these, AppliedFlags sits inside the initializer because nothing is attached
            // afterwards. The first-level format uses theme 1, the same color as body text.
            var firstSubtotalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            // The format and element stay paired here as elsewhere; FirstSubtotalRow takes slot 25
            // in the running example.
            this.differentialFormats.AddDefaultStyle(firstSubtotalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The second-level subtotal stays bold but switches its text color to theme 8. This
            // sets it apart from first-level subtotal rows, which keep the theme-1 body color.
            var secondSubtotalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(secondSubtotalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.SecondSubtotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The first row subheading repeats the first subtotal's values, a bold theme-1 font,
            // but has its own format object and its own element slot.
            var firstSubheadingFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(firstSubheadingFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowSubheading,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The second row subheading matches the second subtotal: a bold font in theme 8. This
            // keeps second-level headings and totals in the same color.
            var secondSubheadingFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(secondSubheadingFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.SecondRowSubheading,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The page field labels format sets only borders: top and bottom, thin, untinted theme
            // 8. This time the border is built inside the initializer, and AppliedFlags is set on
            // the next line.
            var pageFieldLabelsFormat = new CellFormat3
            {
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    }
                }
            };
            // The mask names Border only, because no font or fill is set on this format.
            pageFieldLabelsFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldLabelsFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldLabels,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The page field values use the same top and bottom borders as the labels, built as
            // separate instances so the two formats share no objects.
            var pageFieldValuesFormat = new CellFormat3
            {
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 8,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    }
                }
            };
            pageFieldValuesFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldValuesFormat);
            // The eleventh and last element. After it, Light6 has added eleven formats, so
            // DefaultStyleCount is eleven higher than on entry; in the running example it went
            // from 20 to 31.
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldValues,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // Returns the finished definition. The eleven formats it points to stay registered in
            // differentialFormats, and the definition's DxfIndex values refer to their slots
            // there.
            return definition;
        }

        /// <summary>
        /// PivotStyleLight7 スタイルを作成します。
        /// </summary>
        /// <returns>作成したテーブルスタイル定義</returns>
        private TableStyleDefinition CreatePivotStyleLight7()
        {
            // Same structure as Light6, with every theme index 8 replaced by 9 and the name
            // changed. Elements are added in the same order, so each area's offset from the first
            // slot matches Light6.
            var definition = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight7"
            };

            // The whole-table text color is still theme 1 with zero tint, unchanged from Light6.
            // Only the color is flagged, so bold stays unset at this layer.
            var wholeTableFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color =
                        new ExcelColor
                            {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All},
                    Flags = FontParts.Color
                }
            };

            // The inner horizontal lines now use theme 9 at tint .7999…. As in Light6, no outer or
            // vertical edges come from the whole-table layer.
            var wholeTableBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Horizontal,
                HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 9,
                                Tint = .799981688894314,
                                Flags = ColorParts.All
                            },
                    PartFlags = BorderParts.All,
                }
            };

            wholeTableFormat.Border = wholeTableBorders;
            wholeTableFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The same pairing rule applies: register first, then read DefaultStyleCount - 1. If
            // Light6 had just run from 20 styles, this format would land at slot 31.
            this.differentialFormats.AddDefaultStyle(wholeTableFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.WholeTable,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            var headerFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                }
            };

            // The header rules are top and bottom, thin, in untinted theme 9.
            var headerBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                }
            };
            headerFormat.Border = headerBorders;
            headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(headerFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.HeaderRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The total row fill is still theme 0 with zero tint for both colors, as in Light6;
            // only its borders move to theme 9.
            var totalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All },
                },
            };
            var totalBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                            { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                }
            };
            totalFormat.Border = totalBorders;
            // The mask lists Fill before Border, unlike Light6, but OR-ing flags does not depend
            // on order, so the value is the same.
            totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(totalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.TotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            // The row stripe shading is a solid fill in theme 9 at tint .7999… for both colors,
            // with no font set.
            var rowStripeFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                },
            };
            // The stripe top and bottom lines use theme 9 at tint .5999…, a different tint from
            // the fill so that edges and shading differ.
            var rowStripeBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                }
            };
            rowStripeFormat.Border = rowStripeBorders;
            rowStripeFormat.AppliedFlags = StyleParts.Border | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(rowStripeFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowStripe,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });


            // The column stripe fill has the same values as this method's row stripe fill, built
            // as a separate object.
            var columnStripeFormat = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    Flags = FillParts.All,
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = .799981688894314,
                        Flags = ColorParts.All
                    },
                },
            };
            // All six edges are set for the column stripe, each a thin theme-9 line at tint
            // .5999…. As in Light6, each EdgeFlags bit has its matching edge object.
            var columnStripeBorders = new CellBorders
            {
                EdgeFlags = BorderEdges.Left | BorderEdges.Right |
                    BorderEdges.Top | BorderEdges.Bottom |
                    BorderEdges.Vertical | BorderEdges.Horizontal,
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color =
                        new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = .599993896298105,
                            Flags = ColorParts.All
                        },
                    PartFlags = BorderParts.All,
                }
            };
            columnStripeFormat.Border = columnStripeBorders;
            columnStripeFormat.AppliedFlags = StyleParts.Border | StyleParts.Fill;
            this.differentialFormats.AddDefaultStyle(columnStripeFormat);
            // Fifth element, FirstColumnStripe, at one slot past the row stripe format.
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstColumnStripe,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The first-level subtotal keeps the theme-1 bold font, identical to Light6, since
            // only second-level colors follow the style's theme index.
            var firstSubtotalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(firstSubtotalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstSubtotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The second-level subtotal is bold in theme 9, the index that distinguishes this
            // style from Light6.
            var secondSubtotalFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(secondSubtotalFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.SecondSubtotalRow,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The first row subheading is again bold in theme 1, with its own format object and
            // element.
            var firstSubheadingFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(firstSubheadingFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.FirstRowSubheading,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The second row subheading is bold in theme 9, matching the second subtotal.
            var secondSubheadingFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font
            };
            this.differentialFormats.AddDefaultStyle(secondSubheadingFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.SecondRowSubheading,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The page field labels format sets only top and bottom borders, thin, in untinted
            // theme 9.
            var pageFieldLabelsFormat = new CellFormat3
            {
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 9,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 9,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    }
                }
            };
            pageFieldLabelsFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldLabelsFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldLabels,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // The page field values repeat the labels' borders as separate instances.
            var pageFieldValuesFormat = new CellFormat3
            {
                Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 9,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color =
                            new ExcelColor
                            {
                                Kind = ColorKind.Theme,
                                Value = 9,
                                Tint = 0,
                                Flags = ColorParts.All
                            },
                        PartFlags = BorderParts.All,
                    }
                }
            };
            pageFieldValuesFormat.AppliedFlags = StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(pageFieldValuesFormat);
            definition.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                ElementType = TableStyleElementType.PageFieldValues,
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1 //terminal index
            });

            // Returns the definition. With this call's eleven formats also registered,
            // DefaultStyleCount is eleven higher than when Light7 started.
            return definition;
        }

        #endregion methods
    }
}
