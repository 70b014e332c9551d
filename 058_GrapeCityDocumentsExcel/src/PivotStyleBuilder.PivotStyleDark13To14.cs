/*
 * Builds two pivot table style definitions, PivotStyleDark13 and PivotStyleDark14, which differ
 * only in their names and in the theme slot (8 or 9) used for their tinted fills and their stripe,
 * subtotal and subheading borders. Each method creates a TableStyleDefinition and then repeats one
 * pattern per element: pass a CellFormat3 to AddDefaultStyle on the shared differentialFormats
 * field, then add a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1. Each method makes
 * thirteen such calls. The indices it records therefore depend on everything registered in that
 * store before it runs, and each format must be registered just before its own element.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition with thirteen elements, each linked by index to a format
        /// registered during this call. The method reads the workbook field and changes
        /// differentialFormats as it runs. Calling it twice registers thirteen more formats and
        /// gives a second definition whose indices point at those newer entries.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark13()
        {
            // Only these three properties are set here; everything else about the style comes from
            // the elements added below. ShowRowStripes is false even though a SecondRowStripe
            // element is added later. This method does not remove that element because of the
            // flag.
            TableStyleDefinition tableStyle = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark13"
            };

            // The whole-table format is built in two stages: font and fill here, and the border
            // block below, which is attached afterwards. The font sets only FontParts.Color, so
            // bold and other font properties stay unspecified. The fill puts the same theme slot
            // and tint on both Background and Foreground of a solid pattern.
            var tableStyleFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };

            // All four edges get the same medium line and the same theme-1 colour at one tint.
            // EdgeFlags lists all four, so every edge counts as specified, while each edge's
            // PartFlags marks its own style and colour as given.
            var tableStyleFormat2 = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
            };

            // Attaching the border alone is not enough. AppliedFlags has to name Border too, or
            // the border block would sit in the format unmarked. The flags are set here, after the
            // object initializer, because the border is assigned after construction.
            tableStyleFormat.Border = tableStyleFormat2;
            tableStyleFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            // The format must be registered before the element below reads DefaultStyleCount. If
            // this call were moved after the element, the element would take the index of whatever
            // format was registered last before it.
            differentialFormats.AddDefaultStyle(tableStyleFormat);

            // DefaultStyleCount - 1 is the position of the format just added. For example, if the
            // store held 40 default styles before this method, the whole table gets index 40, the
            // header 41, and so on up to 52 for PageFieldValues.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // Header format: a bold font in theme slot 0 over a solid fill in theme slot 1 at one
            // tint. AppliedFlags names Font and Fill only, so no border is specified for header
            // cells.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            // This element picks up the header format registered just above. The same
            // count-minus-one rule links every element to the format created immediately before
            // it.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total-row format has the same content as the header format, but it is a separate
            // object registered separately. The total row therefore gets its own DxfIndex, one
            // higher than the header's, and the two entries can be changed independently.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The row-stripe format has only top and bottom thin borders, in slot 8 at a tint
            // different from the whole-table fill. There is no fill or font, so the whole-table
            // fill shows through. EdgeFlags limits it to the two horizontal edges.
            var tableStyleFormat3 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            // Registered under its own index, even though only the stripe element below refers to
            // it.
            differentialFormats.AddDefaultStyle(tableStyleFormat3);

            // Only the second row stripe is styled. No FirstRowStripe element is added, so odd
            // stripes have no format entry in this definition.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // The column-stripe border uses the opposite edges from the row stripe: left and right
            // only, thin, in slot 8 at another tint. AppliedFlags is Border only.
            var tableStyleFormat4 = new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat4);

            // The first column stripe takes the format registered just above. The second column
            // stripe gets a format with the same content but a separate object and index.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            // This duplicates the first column-stripe format as a new object, so the two stripes
            // get consecutive indices. Editing one of the two format blocks changes only the
            // stripe element that follows it.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            });

            // Links the second column stripe to the copy just registered, one index above the
            // first column stripe's.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // Subtotal format: a bold font in theme slot 1 with no tint, on a solid slot-8 fill.
            // This fill uses the same tint as the row-stripe borders, not the whole-table fill
            // tint. No border is set.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            // Only FirstSubtotalRow is defined. No second or third subtotal-row element is added,
            // so those have no format entry here.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // A single medium top edge in slot 8, at the same tint as the whole-table fill.
            // EdgeFlags names only Top, so the other three edges stay unspecified for this
            // element.
            var tableStyleFormat5 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat5);

            // SecondColumnSubheading gets the top-border format. FirstColumnSubheading has no
            // element in this definition.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnSubheading
            });

            // Same content as the previous format, again as a new object, so the third column
            // subheading has its own index one above the second's.
            var tableStyleFormat6 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat6);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdColumnSubheading
            });

            // The first row subheading is the only element besides the whole table that sets all
            // three parts. It has a bold slot-1 font, a solid slot-8 fill at the subtotal tint,
            // and a medium bottom edge at the whole-table fill tint. AppliedFlags lists Font, Fill
            // and Border to match.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            });

            // FirstRowSubheading points at the three-part format above. Its DxfIndex is the tenth
            // index this method assigns, counting from the whole table.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // The second row subheading changes only the font: bold, theme slot 1, no tint. There
            // is no fill or border, so AppliedFlags is just Font.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            });

            // The eleventh element. Only two formats remain to register, both for page fields.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // Page field labels get medium theme-1 borders on the left, top and bottom, in the
            // same colour as the whole-table outline. The right edge is left out of both the
            // border block and EdgeFlags.
            var tableStyleFormat7 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat7);

            // Links the labels to the three-edge format just registered.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // Page field values mirror the labels: right, top and bottom edges, with the left edge
            // left out. Apart from that edge, the line style and colour are the same.
            var tableStyleFormat8 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat8);

            // The last element. If DefaultStyleCount was 40 on entry, this gets 52 and the count
            // is now 53.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // The returned definition holds indices only, not the formats themselves, so it stays
            // tied to the differentialFormats store that was filled during this call.
            return tableStyle;
        }

        /// <summary>
        /// Builds the slot-9 counterpart of the Dark13 definition: the same thirteen elements in
        /// the same order, with the same line styles, tints and flags. Only the name changes, and
        /// theme slot 8 becomes 9 wherever it appeared. Header, total, font and page-field colours
        /// keep their theme-0 and theme-1 values.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark14()
        {
            // Same settings as the Dark13 definition apart from the name. ShowRowStripes is again
            // false while a SecondRowStripe element is still added.
            TableStyleDefinition tableStyle = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleDark14"
            };

            // The whole-table fill uses slot 9 at the same tint Dark13 uses with slot 8. The font
            // again sets only its colour, so boldness is left unspecified.
            var tableStyleFormat = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };

            // The outer border is unchanged from Dark13: four medium edges in theme slot 1 at one
            // tint. It does not take the slot-9 change.
            var tableStyleFormat2 = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    PartFlags = BorderParts.All
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
            };

            // As in Dark13, the border is attached after construction, and AppliedFlags must
            // include Border or the border would be present but not marked as applied.
            tableStyleFormat.Border = tableStyleFormat2;
            tableStyleFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            // This registration must come before the whole-table element so that DefaultStyleCount
            // - 1 resolves to this format.
            differentialFormats.AddDefaultStyle(tableStyleFormat);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header format is identical to Dark13's, since it uses theme slots 0 and 1 only.
            // It is still a new object registered under a new index.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total-row format has the same content as the header format above but its own
            // object and index. The two entries stay separate in the store.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            // TotalRow takes the third index of this method's run.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // Row stripes: thin top and bottom edges in slot 9, at the tint Dark13 uses in slot 8
            // for the same element.
            var tableStyleFormat3 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat3);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowStripe
            });

            // Column stripes: thin left and right edges in slot 9. The tint matches Dark13's
            // column stripes.
            var tableStyleFormat4 = new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat4);

            // The first column stripe takes this format. The second column stripe gets an equal
            // copy registered next.
            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            // This copy of the column-stripe format gives SecondColumnStripe its own index, one
            // above FirstColumnStripe's.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnStripe
            });

            // The subtotal row keeps a bold theme-1 font, with the fill moved to slot 9. Its tint
            // is the same one the row-stripe borders use.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // Medium top edge in slot 9 at the whole-table fill tint, used for the second column
            // subheading.
            var tableStyleFormat5 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat5);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondColumnSubheading
            });

            // Same content as the preceding format, as a separate entry for the third column
            // subheading.
            var tableStyleFormat6 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat6);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdColumnSubheading
            });

            // First row subheading: bold font, a solid slot-9 fill and a medium slot-9 bottom
            // edge, each at the same tint as its Dark13 counterpart. AppliedFlags names all three
            // parts.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // Font-only format for the second row subheading. It has no fill or border, so only
            // the font flags are marked.
            differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            });

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field label border does not change between the two styles: theme slot 1,
            // medium, with left, top and bottom edges and no right edge.
            var tableStyleFormat7 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat7);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The page field value border is the mirror of the labels: right, top and bottom
            // edges, with the left edge left out.
            var tableStyleFormat8 = new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            };

            differentialFormats.AddDefaultStyle(tableStyleFormat8);

            tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // Like Dark13, this returns a definition whose thirteen DxfIndex values are
            // consecutive and end at DefaultStyleCount - 1 as it stands after this call.
            return tableStyle;
        }
    }
}
