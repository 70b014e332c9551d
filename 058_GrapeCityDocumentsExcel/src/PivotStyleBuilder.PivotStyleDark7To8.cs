/*
 * Builds the two built-in pivot table styles PivotStyleDark7 and PivotStyleDark8 as
 * TableStyleDefinition objects. Each method makes one cell format per table element from theme
 * colors, fills and borders, and registers it with the builder's differentialFormats collection
 * through AddDefaultStyle. It then adds a TableStyleElement2 to the style whose DxfIndex is read
 * back as DefaultStyleCount - 1. For that reason each add must come straight before the element
 * that points at it. The methods only read the shared differentialFormats and workbook fields, and
 * they hand the finished style back to the caller rather than storing it.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        #region Builtin PivotTable Dark styles 7 and 8

        /// <summary>
        /// Produces the Dark7 pivot style with ten elements, in this order: whole table, header
        /// row, total row, second row stripe, second column stripe, first subtotal row, first row
        /// subheading, second row subheading, page field labels and page field values. Every call
        /// appends ten more default styles to differentialFormats, so calling it twice leaves two
        /// separate sets of formats behind. If DefaultStyleCount is N on entry and each add raises
        /// it by one, the elements get DxfIndex N through N+9.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark7()
        {
            // IsPivot marks this definition as a pivot style rather than a plain table style.
            // ShowRowStripes is false here, even though a SecondRowStripe element is still defined
            // further down.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false, 
                IsPivot = true, 
                Name = "PivotStyleDark7"
            };
            // Base look for every cell in the table: font in theme color 1, and a solid fill in
            // theme color 9 at tint about 0.6. Under the spreadsheet tint convention a positive
            // tint lightens the theme color and a negative one darkens it. For every solid fill in
            // this file, Background and Foreground are set to the same color.
            CellFormat3 wholeTable = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                    Flags = FontParts.Color
                }, 
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All}, 
                    Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All}, 
                    Flags = FillParts.All
                }
            };
            CellFormat3 wholeTableRef = wholeTable;
            // Starts empty and gets only the edges assigned below; EdgeFlags then lists which of
            // those edge slots carry data.
            CellBorders wholeTableBorders = new CellBorders();

            // Whole table
            CellFormat3 format;
            {
                // Thin lines between rows inside the table, at tint about 0.8. That is lighter
                // than the 0.6 fill, so the row separators show up as pale lines on the body
                // color.
                wholeTableBorders.HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Horizontal is the only edge flagged, which matches the single edge assigned
                // above; the outer frame and the vertical lines are left undefined.
                wholeTableBorders.EdgeFlags = BorderEdges.Horizontal;
                wholeTableRef.Border = wholeTableBorders;
                // AppliedFlags lists the parts this format carries. In every format in this file
                // it names exactly the parts that were assigned, so if you add or remove a Font,
                // Fill or Border, change this mask with it.
                wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                
                format = wholeTable;
                // The format is registered before the element is built, because the next statement
                // reads DefaultStyleCount to find its position.
                differentialFormats.AddDefaultStyle(format);
                
                // DefaultStyleCount - 1 is meant to be the index of the format just added. Any
                // other AddDefaultStyle call placed between these two statements would shift it
                // onto the wrong format.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.WholeTable
                });
            }

            // Header row
            CellFormat3 headerRow;
            {
                // Header row: bold text in theme color 0 on theme color 9 darkened by about 0.5,
                // the reverse of the light body.
                headerRow = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }
                };
                CellFormat3 headerRowRef = headerRow;
                CellBorders headerRowBorders = new CellBorders();
                // The bottom edge uses the untinted theme color 9, so the header is set apart from
                // the body by a line in the base color.
                headerRowBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // The inner horizontal lines are the same color as the header fill, so they blend
                // into it when the header spans more than one row. Only the bottom edge stands
                // out.
                headerRowBorders.HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Both edges assigned above are flagged; left, right and top are left undefined.
                headerRowBorders.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
                headerRowRef.Border = headerRowBorders;
                headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

                format = headerRow;
                differentialFormats.AddDefaultStyle(format);
                
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.HeaderRow
                });
            }

            // Total row
            {
                // Total row: the same bold font and dark fill as the header, but with no Border
                // part, so AppliedFlags leaves out StyleParts.Border.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.TotalRow
                });
            }

            // Second row stripe
            {
                // Alternate row band: fill only, theme 9 at tint about 0.4. That lightens less
                // than the 0.6 base, so the banded rows come out slightly darker than the other
                // rows.
                format = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.SecondRowStripe
                });
            }

            // Second column stripe
            {
                // Column band: no font or fill, only thin left and right edges at tint about 0.8,
                // matching the inner horizontal lines of the whole table.
                CellFormat3 columnStripe = new CellFormat3();
                CellFormat3 columnStripeRef = columnStripe;
                CellBorders columnStripeBorders = new CellBorders();
                columnStripeBorders.LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                columnStripeBorders.RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Left and Right are the only edges flagged, so the band adds vertical lines and
                // keeps whatever fill lies underneath.
                columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                columnStripeRef.Border = columnStripeBorders;
                columnStripe.AppliedFlags = StyleParts.Border;

                format = columnStripe;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.SecondColumnStripe
                });
            }

            // First subtotal row
            {
                // First-level subtotal rows: bold theme 1 text with a thin light bottom line.
                // There is no Fill part, so AppliedFlags is Font | Border.
                CellFormat3 subtotalRow = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }
                };
                CellFormat3 subtotalRowRef = subtotalRow;
                CellBorders subtotalRowBorders = new CellBorders();
                subtotalRowBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Only the bottom edge is flagged, matching the single BottomBorder assigned
                // above.
                subtotalRowBorders.EdgeFlags = BorderEdges.Bottom;
                subtotalRowRef.Border = subtotalRowBorders;
                subtotalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;

                format = subtotalRow;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.FirstSubtotalRow
                });
            }

            // First row subheading
            CellFormat3 rowSubheading;
            {
                // First-level row headings: bold theme 1 text on the palest fill in this style,
                // theme 9 at tint about 0.8.
                rowSubheading = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }
                };
                CellFormat3 rowSubheadingRef = rowSubheading;
                CellBorders rowSubheadingBorders = new CellBorders();
                // The top and bottom edges use tint about 0.4, the same color as the row stripe
                // fill, which frames the pale heading band with a slightly darker line.
                rowSubheadingBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                rowSubheadingBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Top | Bottom matches the two edges assigned; there are no vertical edges on this
                // element.
                rowSubheadingBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                rowSubheadingRef.Border = rowSubheadingBorders;
                rowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

                format = rowSubheading;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.FirstRowSubheading
                });
            }

            // Second row subheading
            {
                // Second-level row headings keep only the bold theme 1 font, with no fill or
                // border, so they are marked less strongly than the first level.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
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
            }

            // Page field labels
            {
                // Page field labels copy the header look: bold theme 0 text on the dark theme 9
                // fill, with horizontal lines in the fill color.
                CellFormat3 pageFieldLabels = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }
                };
                CellFormat3 pageFieldLabelsRef = pageFieldLabels;
                CellBorders pageFieldLabelsBorders = new CellBorders();
                pageFieldLabelsBorders.HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Horizontal is the only edge flagged, as in the whole-table format.
                pageFieldLabelsBorders.EdgeFlags = BorderEdges.Horizontal;
                pageFieldLabelsRef.Border = pageFieldLabelsBorders;
                pageFieldLabels.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

                format = pageFieldLabels;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.PageFieldLabels
                });
            }

            // Page field values
            {
                // Page field values use the same dark fill and horizontal lines as the labels, but
                // the font sets only Color, without Bold. Its Flags is therefore FontParts.Color
                // alone.
                CellFormat3 pageFieldValues = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }
                };
                CellFormat3 pageFieldValuesRef = pageFieldValues;
                CellBorders pageFieldValuesBorders = new CellBorders();
                pageFieldValuesBorders.HorizontalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 9, Tint = -0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // The EdgeFlags and AppliedFlags here match the labels element, so labels and
                // values differ only in font weight.
                pageFieldValuesBorders.EdgeFlags = BorderEdges.Horizontal;
                pageFieldValuesRef.Border = pageFieldValuesBorders;
                pageFieldValues.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

                format = pageFieldValues;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.PageFieldValues
                });
            }

            // The style is returned with its elements filled in; the differential formats it
            // points to have already been added to differentialFormats as a side effect.
            return style;
        }

        /// <summary>
        /// Produces the Dark8 pivot style with thirteen elements. Compared with Dark7 it adds a
        /// first column stripe, a second column subheading and a third column subheading, and it
        /// draws a medium outer frame. Like Dark7, each call appends one default style per element
        /// to differentialFormats. If DefaultStyleCount is N on entry and each add raises it by
        /// one, the elements get DxfIndex N through N+12, in the order they are added below.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark8()
        {
            // As in Dark7, row stripes are switched off on the definition while a SecondRowStripe
            // element is still included.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false, 
                IsPivot = true, 
                Name = "PivotStyleDark8"
            };
            // Body look: theme 1 font on theme color 0 darkened by about 0.15. The negative tint
            // gives a light grey-toned body rather than the plain theme color.
            CellFormat3 wholeTable = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                    Flags = FontParts.Color
                }, 
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All}, 
                    Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All}, 
                    Flags = FillParts.All
                }
            };
            CellFormat3 wholeTableRef = wholeTable;
            CellBorders wholeTableBorders = new CellBorders();
            
            // Whole table
            CellFormat3 format;
            {
                // The whole table gets a medium frame on all four sides in theme 1 lightened by
                // about 0.5. The same color and line style come back on the page field elements at
                // the end.
                wholeTableBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                wholeTableBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                wholeTableBorders.LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                wholeTableBorders.RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // All four outer edges are flagged and no inner horizontal or vertical edge is
                // set, so the body has no grid lines of its own.
                wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
                wholeTableRef.Border = wholeTableBorders;
                wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                
                format = wholeTable;
                differentialFormats.AddDefaultStyle(format);
                
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.WholeTable
                });
            }

            // Header row
            {
                // Header row: bold theme 0 text on theme 1 lightened by about 0.25. There is no
                // Border part, so the header borders come only from the whole-table frame, if at
                // all.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.HeaderRow
                });
            }

            // Total row
            {
                // The total row is identical to the header row here, but it is still added as a
                // separate format, so it gets its own DxfIndex.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.TotalRow
                });
            }

            // Second row stripe
            CellFormat3 firstColumnStripe;
            {
                // The alternate row band has no fill, only thin top and bottom lines in theme 0
                // darkened by about 0.25. Banding is shown by lines rather than by shading.
                CellFormat3 rowStripe = new CellFormat3();
                CellFormat3 rowStripeRef = rowStripe;
                CellBorders rowStripeBorders = new CellBorders();
                rowStripeBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                rowStripeBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Top | Bottom are the only edges flagged, matching the two edges assigned.
                rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                rowStripeRef.Border = rowStripeBorders;
                rowStripe.AppliedFlags = StyleParts.Border;

                format = rowStripe;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.SecondRowStripe
                });
            }

            // First column stripe
            {
                // Both column bands use thin left and right lines in theme 0 darkened by about
                // 0.45, which is darker than the row band lines at about 0.25.
                firstColumnStripe = new CellFormat3();
                CellFormat3 firstColumnStripeRef = firstColumnStripe;
                CellBorders firstColumnStripeBorders = new CellBorders();
                firstColumnStripeBorders.LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                firstColumnStripeBorders.RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                firstColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                firstColumnStripeRef.Border = firstColumnStripeBorders;
                // Border is the only part applied, so the band changes no font or fill.
                firstColumnStripe.AppliedFlags = StyleParts.Border;

                format = firstColumnStripe;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.FirstColumnStripe
                });
            }

            // Second column stripe
            {
                // The second column stripe repeats the first one exactly. It is registered again
                // so that each element type has its own format index.
                CellFormat3 secondColumnStripe = new CellFormat3();
                CellFormat3 secondColumnStripeRef = secondColumnStripe;
                CellBorders secondColumnStripeBorders = new CellBorders();
                secondColumnStripeBorders.LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                secondColumnStripeBorders.RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                secondColumnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                secondColumnStripeRef.Border = secondColumnStripeBorders;
                secondColumnStripe.AppliedFlags = StyleParts.Border;

                format = secondColumnStripe;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.SecondColumnStripe
                });
            }

            // First subtotal row
            {
                // First-level subtotal rows: bold theme 1 text on theme 0 darkened by about 0.25,
                // the same shade as the row band lines.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.FirstSubtotalRow
                });
            }

            // Second column subheading
            CellFormat3 secondColumnSubheading;
            {
                // Second-level column headings get only a medium top edge in theme 0 darkened by
                // about 0.25, with no font or fill changes.
                secondColumnSubheading = new CellFormat3();
                CellFormat3 secondColumnSubheadingRef = secondColumnSubheading;
                CellBorders secondColumnSubheadingBorders = new CellBorders();
                secondColumnSubheadingBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Top is the only edge flagged; the element adds one separating line above the
                // heading.
                secondColumnSubheadingBorders.EdgeFlags = BorderEdges.Top;
                secondColumnSubheadingRef.Border = secondColumnSubheadingBorders;
                secondColumnSubheading.AppliedFlags = StyleParts.Border;

                format = secondColumnSubheading;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.SecondColumnSubheading
                });
            }

            // Third column subheading
            {
                // The third-level column heading format matches the second-level one and is
                // registered separately, which gives it its own DxfIndex.
                CellFormat3 thirdColumnSubheading = new CellFormat3();
                CellFormat3 thirdColumnSubheadingRef = thirdColumnSubheading;
                CellBorders thirdColumnSubheadingBorders = new CellBorders();
                thirdColumnSubheadingBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                thirdColumnSubheadingBorders.EdgeFlags = BorderEdges.Top;
                thirdColumnSubheadingRef.Border = thirdColumnSubheadingBorders;
                thirdColumnSubheading.AppliedFlags = StyleParts.Border;

                format = thirdColumnSubheading;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.ThirdColumnSubheading
                });
            }

            // First row subheading
            CellFormat3 firstRowSubheading;
            {
                // First-level row headings: bold theme 1 text on the same darker fill as the
                // subtotal rows, theme 0 at tint about -0.25.
                firstRowSubheading = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
                        Flags = FontParts.Color | FontParts.Bold
                    }, 
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                        Foreground = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All}, 
                        Flags = FillParts.All
                    }
                };
                CellFormat3 firstRowSubheadingRef = firstRowSubheading;
                CellBorders firstRowSubheadingBorders = new CellBorders();
                // The medium bottom edge uses tint about -0.15, the body fill color. It separates
                // the heading from the rows below in the same shade as the body.
                firstRowSubheadingBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Bottom is the only edge flagged; the top, left and right edges are left
                // undefined.
                firstRowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
                firstRowSubheadingRef.Border = firstRowSubheadingBorders;
                firstRowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

                format = firstRowSubheading;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.FirstRowSubheading
                });
            }

            // Second row subheading
            {
                // Second-level row headings carry only the bold theme 1 font, the same as in
                // Dark7.
                format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true, 
                        Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All}, 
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
            }

            // Page field labels
            CellFormat3 pageFieldLabels;
            {
                // Page field labels carry no font or fill, only medium left, top and bottom edges
                // in the whole-table frame color.
                pageFieldLabels = new CellFormat3();
                CellFormat3 pageFieldLabelsRef = pageFieldLabels;
                CellBorders pageFieldLabelsBorders = new CellBorders();
                pageFieldLabelsBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                pageFieldLabelsBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                pageFieldLabelsBorders.LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Right is deliberately absent from these edges. The values element below supplies
                // the right edge, so a label cell to the left of its value cell is closed into one
                // outlined pair.
                pageFieldLabelsBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom;
                pageFieldLabelsRef.Border = pageFieldLabelsBorders;
                pageFieldLabels.AppliedFlags = StyleParts.Border;

                format = pageFieldLabels;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.PageFieldLabels
                });
            }

            // Page field values
            {
                // Page field values mirror the labels, with right, top and bottom edges in the
                // same medium frame color and nothing else.
                CellFormat3 pageFieldValues = new CellFormat3();
                CellFormat3 pageFieldValuesRef = pageFieldValues;
                CellBorders pageFieldValuesBorders = new CellBorders();
                pageFieldValuesBorders.TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                pageFieldValuesBorders.BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                pageFieldValuesBorders.RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium, 
                    Color = new ExcelColor {Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All}, 
                    PartFlags = BorderParts.All
                };
                // Left is left out here, so no line is drawn between a label and its value. Only
                // the outer sides of the pair are outlined.
                pageFieldValuesBorders.EdgeFlags = BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
                pageFieldValuesRef.Border = pageFieldValuesBorders;
                pageFieldValues.AppliedFlags = StyleParts.Border;

                format = pageFieldValues;
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1, 
                    ElementType = TableStyleElementType.PageFieldValues
                });
            }

            // As with Dark7, the thirteen formats are already in differentialFormats when the
            // style is returned. The caller only has to keep the returned definition.
            return style;
        }
        
        #endregion
    }
}
