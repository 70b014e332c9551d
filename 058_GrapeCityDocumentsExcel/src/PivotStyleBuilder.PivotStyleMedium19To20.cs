/*
 * Builds the two pivot table styles named PivotStyleMedium19 and PivotStyleMedium20 as
 * TableStyleDefinition objects marked as pivot styles. Each builder makes one CellFormat3 per
 * table element and registers it with the shared differentialFormats collection through
 * AddDefaultStyle. It then adds a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1, so
 * each element points at the format registered just before it. Both methods take the same thirteen
 * steps in the same order and differ only in the theme color used for accent fills and borders: 7
 * in the first and 8 in the second. Every call appends to differentialFormats, so that collection
 * grows by thirteen formats for each style built, including repeat calls.
 */
using System;
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns the PivotStyleMedium19 definition with thirteen elements, WholeTable through
        /// PageFieldValues, built from tints of theme color 7 plus untinted theme colors 0 and 1.
        /// As a side effect it appends thirteen formats to differentialFormats. If
        /// DefaultStyleCount is 40 on entry, the elements get DxfIndex 40 through 52 in the order
        /// they are added, and the count ends at 53.
        /// </summary>
        private TableStyleDefinition BuildMedium19Style()
        {
            // IsPivot marks the definition as a pivot style. ShowRowStripes is false even though a
            // FirstRowStripe element is still built and added below, so the stripe format is part
            // of the definition while this flag stays off.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium19"
            };

            // Whole-table format: theme 1 text on a solid fill of theme 7 at tint about 0.8.
            // Foreground and Background carry the same color, and FillParts.All marks every fill
            // part as set.
            var format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // wholeTableFormat names the whole-table format while its borders are built. The value
            // handed to AddDefaultStyle is the one read back from it just before registration.
            var wholeTableFormat = format;
            // The whole table gets only left, right and inner vertical edges. The horizontal lines
            // in this style come from the FirstRowStripe element, which sets top and bottom edges
            // in the same tint-0.6 color.
            var wholeTableBorders = new CellBorders();

            // wholeTable
            wholeTableBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // The right edge is built the same way as the left: a thin line in theme 7 at tint
            // about 0.6, with every border part marked as set.
            wholeTableBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // The inner vertical edge uses the same color as the outer edges, so the column lines
            // and the outer frame match.
            wholeTableBorders.VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // EdgeFlags is kept in step with the three edges assigned above. An edge added or
            // removed here needs its flag added or removed as well.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical;
            // The border is attached to wholeTableFormat, the variable that is read back into
            // format before registration.
            wholeTableFormat.Border = wholeTableBorders;
            // This is set here rather than in the initializer because the border is attached only
            // after construction. It names font, fill and border, the three parts this format
            // defines.
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            // Reading wholeTableFormat back into format makes the value registered next the
            // whole-table format with its border attached.
            format = wholeTableFormat;
            // AddDefaultStyle has to run before DefaultStyleCount is read in the next statement,
            // because the element's DxfIndex is the count minus one, the slot of the format just
            // added. Swapping the two calls, or registering another format in between, would point
            // the element at the wrong format.
            this.differentialFormats.AddDefaultStyle(format);
            // The element is bound to this.workbook. ElementType selects which part of the pivot
            // table the format at DxfIndex styles.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            //headerRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Header row: theme 0 text on a solid theme 1 fill, with no borders. AppliedFlags is
            // given in the initializer because nothing is attached later. This is the second
            // registration, so its DxfIndex is one above the whole table's.
            this.differentialFormats.AddDefaultStyle(format);
            // With DefaultStyleCount at N on entry to the method, this element gets DxfIndex N +
            // 1.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // totalRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The total row uses the same font and fill values as the header row but is registered
            // as a separate format, so it gets its own index, one above the header's.
            this.differentialFormats.AddDefaultStyle(format);
            // Third registration: DxfIndex N + 2 when the count was N on entry.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // firstRowStripe
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // First row stripe: the same fill as the whole table (theme 7, tint about 0.8) with no
            // font part. It adds thin top and bottom edges in the tint-0.6 color that the
            // whole-table verticals use.
            var firstRowStripeFormat = format;
            // Only top and bottom are assigned on this CellBorders, so stripe rows gain horizontal
            // lines and leave the vertical lines to the whole-table element.
            var firstRowStripeBorders = new CellBorders();
            firstRowStripeBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstRowStripeBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // EdgeFlags names exactly the two edges set above.
            firstRowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = firstRowStripeBorders;
            // Font is left out of AppliedFlags to match the format, which has no Font set, so only
            // fill and border are named.
            format.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            // Reading firstRowStripeFormat back into format makes the value registered next carry
            // the border attached above.
            format = firstRowStripeFormat;
            // This is the fourth registration, so with DefaultStyleCount at N on entry the element
            // gets DxfIndex N + 3.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });

            //firstColumnStripe
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // The first column stripe mirrors the row stripe with the edges turned: left and right
            // instead of top and bottom, with the same fill and border colors.
            var firstColumnStripeFormat = format;
            var firstColumnStripeBorders = new CellBorders();
            firstColumnStripeBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstColumnStripeBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // EdgeFlags lists left and right only, matching the two edges assigned just above.
            firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            format.Border = firstColumnStripeBorders;
            format.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            format = firstColumnStripeFormat;
            // Fifth registration: DxfIndex N + 4.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            //firstsubtotalcolumn
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // First subtotal column: theme 1 text on theme 7 at tint about 0.6, the tint the
            // stripes use for their borders. Its own borders step to tint about 0.4.
            var firstSubtotalColumnFormat = format;
            var firstSubtotalColumnBorders = new CellBorders();
            // The top edge and the two side edges below share the tint-0.4 color.
            firstSubtotalColumnBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

            firstSubtotalColumnBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstSubtotalColumnBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // Top, left and right are set and the bottom is not. EdgeFlags lists the same three,
            // so the column is framed on three sides.
            firstSubtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top;
            format.Border = firstSubtotalColumnBorders;
            // Font, fill and border are all named, because this format sets all three.
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = firstSubtotalColumnFormat;
            // Sixth registration: DxfIndex N + 5.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });

            // firstSubtotalRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // First subtotal row: bold theme 1 text and a bottom edge only. No fill is set, so
            // AppliedFlags names Font and Border but not Fill.
            var firstSubtotalRowFormat = format;
            var firstSubtotalRowBorders = new CellBorders();
            // The bottom edge reuses the tint-0.6 color of the stripe borders.
            firstSubtotalRowBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstSubtotalRowBorders.EdgeFlags = BorderEdges.Bottom;
            format.Border = firstSubtotalRowBorders;
            // FontParts.Bold is included in the font flags above, so the Bold value counts
            // alongside the color.
            format.AppliedFlags = StyleParts.Font | StyleParts.Border;

            format = firstSubtotalRowFormat;
            // Seventh registration: DxfIndex N + 6.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // Second subtotal row: bold text in theme 1 at tint about 0.5, with font only. Unlike
            // the first subtotal row it has no border.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = .499984740745262, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            var secondSubtotalRowFormat = format;
            // Assigning format to secondSubtotalRowFormat and back leaves format holding the value
            // just built, so the registration that follows uses it.
            format = secondSubtotalRowFormat;
            // Eighth registration: DxfIndex N + 7.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // firstRowSubheading
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The first row subheading uses untinted bold theme 1 text. These are the same font
            // values as the first subtotal row, without its border.
            var firstRowSubheadingFormat = format;
            format = firstRowSubheadingFormat;
            // Ninth registration: DxfIndex N + 8.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            //secondrow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = .499984740745262, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second row subheading repeats the second subtotal row's font: bold, theme 1 at
            // tint about 0.5.
            var secondRowSubheadingFormat = format;
            format = secondRowSubheadingFormat;
            // Tenth registration: DxfIndex N + 9.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The third row subheading goes back to untinted bold theme 1, so the three subheading
            // levels run untinted, tinted, untinted.
            var thirdRowSubheadingFormat = format;
            format = thirdRowSubheadingFormat;
            // Eleventh registration: DxfIndex N + 10.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdRowSubheading
            });

            //Pagefieldlabels

            format = new CellFormat3();
            // Page field labels start from an empty CellFormat3. No font or fill is set, only thin
            // top and bottom edges in untinted theme 1, and AppliedFlags names Border alone.
            var pageFieldLabelsFormat = format;
            var pageFieldLabelsBorders = new CellBorders();
            pageFieldLabelsBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldLabelsBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldLabelsBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = pageFieldLabelsBorders;
            // Border is the only part this format defines, so it is the only part named.
            format.AppliedFlags = StyleParts.Border;
            format = pageFieldLabelsFormat;
            // Twelfth registration: DxfIndex N + 11.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // pagefieldvalues

            format = new CellFormat3();
            // Page field values get the same border-only values as the labels but are registered
            // separately. Labels and values therefore have distinct indices, one apart.
            var pageFieldValuesFormat = format;
            var pageFieldValuesBorders = new CellBorders();
            pageFieldValuesBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldValuesBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldValuesBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = pageFieldValuesBorders;
            format.AppliedFlags = StyleParts.Border;
            format = pageFieldValuesFormat;
            // Thirteenth and last registration: DxfIndex N + 12, leaving DefaultStyleCount at N +
            // 13.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // The returned definition holds the thirteen elements in insertion order. Their
            // formats live in differentialFormats, and the definition's DxfIndex values refer into
            // that collection.
            return style;
        }

        /// <summary>
        /// Builds PivotStyleMedium20 the same way, step for step, with theme color 8 wherever
        /// Medium19 uses 7. The header, total, subheading and page field formats keep theme 0 and 1
        /// and equal Medium19's values. Called after BuildMedium19Style, it appends thirteen more
        /// formats: if Medium19 took indices 40 to 52, this style's elements get 53 to 65.
        /// </summary>
        private TableStyleDefinition BuildMedium20Style()
        {
            // Same flags as Medium19: a pivot style with ShowRowStripes false, differing only in
            // Name.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium20"
            };

            // The whole-table fill here is theme 8 at tint about 0.8, and the text stays theme 1.
            var format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            var wholeTableFormat = format;
            var wholeTableBorders = new CellBorders();
            // Left, right and inner vertical edges use theme 8 at tint about 0.6, with no top,
            // bottom or horizontal edge.
            wholeTableBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            wholeTableBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            wholeTableBorders.VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // EdgeFlags names the three edges assigned above and no others.
            wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical;
            wholeTableFormat.Border = wholeTableBorders;
            // Font, fill and border are all named, as in the Medium19 whole-table format.
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            // Reading wholeTableFormat back into format makes the registered value the one with
            // the border attached.
            format = wholeTableFormat;
            // First registration in this method: with DefaultStyleCount at M before it, the count
            // becomes M + 1 and this element's DxfIndex is M.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            //headerRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The header row uses no theme 8 at all: theme 0 text on solid theme 1, identical to
            // Medium19's header.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // totalRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The total row again has the header row's values and is registered separately at the
            // next index, M + 2.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // firstRowStripe
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // The row stripe fill equals the whole-table fill, so in the formats striped and plain
            // rows differ only by the top and bottom lines in theme 8 at tint about 0.6.
            var firstRowStripeFormat = format;
            var firstRowStripeBorders = new CellBorders();
            firstRowStripeBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstRowStripeBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstRowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = firstRowStripeBorders;
            format.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            format = firstRowStripeFormat;
            // Fourth registration here, so DxfIndex is M + 3 if the count was M on entry.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });

            //firstColumnStripe
            format = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // Column stripe: the same fill as the row stripe, with left and right edges only.
            var firstColumnStripeFormat = format;
            var firstColumnStripeBorders = new CellBorders();
            firstColumnStripeBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstColumnStripeBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            format.Border = firstColumnStripeBorders;
            format.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            format = firstColumnStripeFormat;
            // Fifth registration: DxfIndex M + 4.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            //firstsubtotalcolumn
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All },
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // The subtotal column fill is theme 8 at tint about 0.6, and its top, left and right
            // borders use tint about 0.4.
            var firstSubtotalColumnFormat = format;
            var firstSubtotalColumnBorders = new CellBorders();
            firstSubtotalColumnBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

            firstSubtotalColumnBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstSubtotalColumnBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            // No bottom edge is set or flagged, as in Medium19.
            firstSubtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top;
            format.Border = firstSubtotalColumnBorders;
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            format = firstSubtotalColumnFormat;
            // Sixth registration: DxfIndex M + 5.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });

            // firstSubtotalRow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // Bold theme 1 font with a bottom edge in theme 8 at tint about 0.6. Fill is absent
            // from both the format and AppliedFlags.
            var firstSubtotalRowFormat = format;
            var firstSubtotalRowBorders = new CellBorders();
            firstSubtotalRowBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = .599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            firstSubtotalRowBorders.EdgeFlags = BorderEdges.Bottom;
            format.Border = firstSubtotalRowBorders;
            format.AppliedFlags = StyleParts.Font | StyleParts.Border;

            format = firstSubtotalRowFormat;
            // Seventh registration: DxfIndex M + 6.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // Second subtotal row: bold theme 1 at tint about 0.5, with no border and font only.
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = .499984740745262, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            var secondSubtotalRowFormat = format;
            format = secondSubtotalRowFormat;
            // Eighth registration: DxfIndex M + 7.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // firstRowSubheading
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // First row subheading: bold untinted theme 1, font only.
            var firstRowSubheadingFormat = format;
            format = firstRowSubheadingFormat;
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            //secondrow
            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = .499984740745262, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second row subheading matches the second subtotal row's tinted bold font.
            var secondRowSubheadingFormat = format;
            format = secondRowSubheadingFormat;
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            format = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All },

                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // Third row subheading: untinted bold theme 1, the same as the first.
            var thirdRowSubheadingFormat = format;
            format = thirdRowSubheadingFormat;
            // Eleventh registration: DxfIndex M + 10.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdRowSubheading
            });

            //Pagefieldlabels

            format = new CellFormat3();
            // Page field labels: a border-only format with thin top and bottom edges in untinted
            // theme 1, the same as Medium19.
            var pageFieldLabelsFormat = format;
            var pageFieldLabelsBorders = new CellBorders();
            pageFieldLabelsBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldLabelsBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldLabelsBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = pageFieldLabelsBorders;
            format.AppliedFlags = StyleParts.Border;
            format = pageFieldLabelsFormat;
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // pagefieldvalues

            format = new CellFormat3();
            // Page field values: the same border-only values registered on their own, so this
            // element takes the last index, M + 12.
            var pageFieldValuesFormat = format;
            var pageFieldValuesBorders = new CellBorders();
            pageFieldValuesBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldValuesBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            pageFieldValuesBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            format.Border = pageFieldValuesBorders;
            format.AppliedFlags = StyleParts.Border;
            format = pageFieldValuesFormat;
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // Returns the definition. differentialFormats now holds M + 13 formats, and each of
            // the thirteen elements points at one of the last thirteen.
            return style;
        }
    }
}
