/*
 * Builds the definitions of three built-in pivot table styles, each returned as a
 * TableStyleDefinition with pivot behaviour on and row stripes off. The three builders follow the
 * same recipe and differ only in the name and in the theme color index used for fills and borders:
 * 4, 5 and 6. Each builder creates twelve cell formats, one per table element. It registers each
 * format with the shared differentialFormats collection and then adds an element whose DxfIndex is
 * read from DefaultStyleCount right after that registration. Each call therefore grows the shared
 * collection by twelve entries, so the register-then-index order must be kept for every element.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Table styles for PivotStyleMedium 9 - 11 Excel Builtin PivotTableStyles
    /// </summary>
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds the style on theme color 4. All twelve formats are registered with
        /// differentialFormats as a side effect, so calling this twice registers twenty-four
        /// formats and returns two independent definitions. If DefaultStyleCount is n on entry, the
        /// elements point at n through n+11 in the order they are added.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium9()
        {
            // Row stripes are switched off in the definition. The FirstRowStripe element added
            // below still carries its own borders, but whether that element is applied is left to
            // the code that reads ShowRowStripes.
            var grv = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium9"
            };

            // The WholeTable format sets only the font color to theme index 1. Its font flags
            // include Color but not Bold, so boldness is inherited and not forced to false. Tint 0
            // uses the theme color unchanged.
            var row1 = new CellFormat3()
            {                
                Font = new FontStyle2()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font,
            };
            // The format must be registered before the element is built, because the element's
            // index is taken from the collection's count right after this call.
            this.differentialFormats.AddDefaultStyle(row1);
            // DxfIndex is DefaultStyleCount minus one, read immediately after the add, which
            // selects the format just appended. For example, a count of 7 after the add gives
            // index 6. Moving this before the add would make the element point at the previous
            // format.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // The header format combines a bold font in theme color 0 with a solid fill in theme
            // color 4 at tint 0. Background and foreground are both set to the same color, so the
            // fill looks the same whichever of the two is taken as the solid color.
            var row2b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // The header's top border is attached through row2, which is initialised from row2b.
            // Flags and registration then go through row2b.
            var row2 = row2b;
            // The medium top edge uses theme color 4 with a negative tint, which darkens the
            // color. Lightness L becomes about L times 0.75, so 0.5 becomes about 0.375. EdgeFlags
            // names only Top, so no other edge of the header is defined.
            row2.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top,
            };
            // AppliedFlags is set only after the border exists and lists Font, Fill and Border. A
            // part left out of this mask would not count as applied even if its object is filled
            // in.
            row2b.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The completed header format is registered here. Its slot is the one the following
            // element reads back as count minus one.
            this.differentialFormats.AddDefaultStyle(row2b);
            // The header row element is the second one added, so its index is one above the
            // WholeTable index.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // The total row uses a bold theme-1 font with two edges in the darkened theme color: a
            // thin top line and a medium bottom line. The medium bottom line makes the lower edge
            // of the table heavier than the rule above the totals.
            var row3 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All,
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },               
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total row format is registered before its element, keeping the index read
            // consistent.
            this.differentialFormats.AddDefaultStyle(row3);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // The row stripe format sets only borders, all thin and in theme color 4 lightened by
            // tint 0.4. Lightness L becomes L times 0.6 plus 0.4, so 0.5 becomes 0.7. The
            // Horizontal edge covers the lines between rows inside the stripe band, in addition to
            // its top and bottom.
            var row4 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
                },               
                AppliedFlags = StyleParts.Border
            };
            // Only StyleParts.Border is marked as applied for the row stripe, so font and fill
            // come from the other elements.
            this.differentialFormats.AddDefaultStyle(row4);
            // This element is added even though ShowRowStripes is false. It keeps its own dxf slot
            // in the shared collection.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // The column stripe has only left and right thin edges, in the same 0.4-lightened
            // theme color as the row stripe. With no Vertical edge, the lines between columns
            // inside a stripe are not set.
            var row5 = new CellFormat3()
            {               
                Border = new CellBorders()
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                },
                AppliedFlags = StyleParts.Border
            };
            // The column stripe format is registered before its element reads the count.
            this.differentialFormats.AddDefaultStyle(row5);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // The first subtotal column starts as a bold theme-1 font with no fill. Its
            // AppliedFlags are deliberately left out of the initializer and assigned after the
            // border is attached.
            var row6b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // row6 is the name through which the border is set, while row6b is registered.
            var row6 = row6b;
            // All four outer edges are medium lines in theme color 4 lightened by tint 0.6. With
            // the tint, lightness 0.5 becomes 0.8. EdgeFlags lists the four edges, so inner
            // horizontal and vertical lines stay undefined.
            row6.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
            };
            // The mask lists Font and Border only. No fill is defined for this element.
            row6b.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // This is the sixth registration in the method, so with n formats before the call this
            // slot is n+5.
            this.differentialFormats.AddDefaultStyle(row6b);
            // The FirstSubtotalColumn element points at the format just registered.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });
            // The first subtotal row uses a bold theme-1 font on a solid fill. The fill uses the
            // same 0.6 tint as the subtotal column border, which visually ties the two subtotal
            // elements together.
            var row7 = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first subtotal row format is registered before its element reads the count.
            this.differentialFormats.AddDefaultStyle(row7);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The second subtotal row keeps only the bold theme-1 font, without fill or border.
            // This makes it lighter than the first subtotal level.
            var row8 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second subtotal row format gets its own slot even though it matches the second
            // subheading format below. Each element therefore owns a separate dxf entry.
            this.differentialFormats.AddDefaultStyle(row8);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            // The first row subheading pairs the bold font with a solid fill at tint 0.8, the
            // lightest shade used in this style. Lightness 0.5 becomes 0.9 with this tint.
            var row9 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first row subheading format is registered before its element, keeping the
            // count-minus-one lookup correct.
            this.differentialFormats.AddDefaultStyle(row9);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second row subheading is font-only, matching the second subtotal row format in
            // content.
            var row10 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second row subheading format takes the next slot. With n formats before the
            // call, this is n+9.
            this.differentialFormats.AddDefaultStyle(row10);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels format is a fill-only solid fill at tint 0.8 with no font
            // settings, so label text keeps the whole table font.
            var row11 = new CellFormat3()
            {               
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // Registering the page field labels format here puts it in the eleventh slot of the
            // method.
            this.differentialFormats.AddDefaultStyle(row11);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values format duplicates the label fill but is a separate object with
            // its own registration. Changing one of the two therefore does not affect the other.
            var row12 = new CellFormat3()
            {                
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // This is the last of the twelve registrations. With n formats before the call, it
            // fills slot n+11.
            this.differentialFormats.AddDefaultStyle(row12);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            // The definition is returned with its twelve elements in the order they were added.
            // The formats they reference stay in differentialFormats.
            return grv;
        }
        /// <summary>
        /// Builds the style on theme color 5. Its structure matches the theme-4 builder element for
        /// element, and each call appends twelve more formats to the shared collection. Run after
        /// the theme-4 builder with n formats initially, its elements point at n+12 through n+23.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium10()
        {
            // Only the name separates this definition from its siblings. The pivot flag and the
            // disabled row stripes are identical to theirs.
            var grv = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium10"
            };

            // The whole-table font color stays at theme index 1 here too. Only fills and borders
            // switch to theme 5, so body text color is shared across the three styles.
            var row1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font,
            };
            // The WholeTable format is registered first, so this element takes the first of the
            // method's twelve slots.
            this.differentialFormats.AddDefaultStyle(row1);
            // Count minus one after the add gives this element the slot that was just filled. For
            // example, a count of 13 gives index 12.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // The header uses a bold theme-0 font on a solid theme-5 fill with tint 0, so the
            // header carries the full, untinted color.
            var row2b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // The border is set through row2, which starts out as row2b. Registration and flags
            // are then done via row2b.
            var row2 = row2b;
            // The medium top edge uses theme 5 at tint about -0.25, a darker shade than the header
            // fill beneath it.
            row2.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top,
            };
            // Font, Fill and Border are marked applied only after the border assignment, and
            // before the format is handed to the collection.
            row2b.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The header format is registered here, and the next statement reads it back through
            // the count.
            this.differentialFormats.AddDefaultStyle(row2b);
            // The HeaderRow element comes second and so sits one slot above WholeTable.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // The total row uses a thin top and a medium bottom edge, both in darkened theme 5,
            // under a bold theme-1 font. No fill is applied.
            var row3 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All,
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },               
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total row format takes the third slot of this method, so it is n+2 if the count
            // was n on entry.
            this.differentialFormats.AddDefaultStyle(row3);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // The row stripe borders use theme 5 lightened by 0.4 on top, bottom and the
            // horizontal lines inside the band. StyleParts.Border is the only applied part.
            var row4 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
                },               
                AppliedFlags = StyleParts.Border
            };
            // The row stripe format is registered even though stripes are off in the definition.
            this.differentialFormats.AddDefaultStyle(row4);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // The column stripe defines only the left and right edges in lightened theme 5. Inner
            // vertical lines are not part of EdgeFlags.
            var row5 = new CellFormat3()
            {               
                Border = new CellBorders()
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 5,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                },
                AppliedFlags = StyleParts.Border
            };
            // The column stripe format is registered before its element is created.
            this.differentialFormats.AddDefaultStyle(row5);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // The subtotal column format begins as a bold theme-1 font. The border and the applied
            // mask are added in later statements before registration.
            var row6b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // row6 is initialised from row6b, and the border is assigned through it.
            var row6 = row6b;
            // All four edges are medium lines in theme 5 with tint 0.6, giving a lighter outline
            // than the darkened total row edges.
            row6.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
            };
            // Only Font and Border are applied. Setting the mask earlier than the border
            // assignment would be harmless here only because the mask is a plain value set
            // explicitly.
            row6b.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The subtotal column format is the sixth registration of the method.
            this.differentialFormats.AddDefaultStyle(row6b);
            // FirstSubtotalColumn points at the format just added via count minus one.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });
            // The first subtotal row puts a bold font on a solid theme-5 fill at tint 0.6, the
            // same shade as the subtotal column outline.
            var row7 = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first subtotal row format is registered before its element.
            this.differentialFormats.AddDefaultStyle(row7);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The second subtotal row applies only the bold theme-1 font, so rows at this level
            // get no fill or borders from the style.
            var row8 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second subtotal row format takes its own slot, although its content matches the
            // second subheading format.
            this.differentialFormats.AddDefaultStyle(row8);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            // The first row subheading uses the lightest fill in this style, theme 5 at tint 0.8,
            // under the bold font.
            var row9 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first row subheading format is registered as the ninth of twelve.
            this.differentialFormats.AddDefaultStyle(row9);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second row subheading is bold font only, with no fill or border parts applied.
            var row10 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second row subheading format is registered as the tenth slot of the method.
            this.differentialFormats.AddDefaultStyle(row10);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels format carries only a solid theme-5 fill at tint 0.8.
            // StyleParts.Fill is the only applied part.
            var row11 = new CellFormat3()
            {               
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The page field labels format is registered before its element reads the count.
            this.differentialFormats.AddDefaultStyle(row11);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values fill equals the label fill but is built and registered
            // separately, giving the two elements independent entries.
            var row12 = new CellFormat3()
            {                
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 5,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // This is the last registration of the method. With n formats on entry, it is slot
            // n+11.
            this.differentialFormats.AddDefaultStyle(row12);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            // The theme-5 definition is returned. Its twelve DxfIndex values form one contiguous
            // run in the shared collection.
            return grv;
        }
        /// <summary>
        /// Builds the style on theme color 6 with the same twelve-element layout as the other two
        /// builders. Like them, it appends twelve formats to differentialFormats on every call.
        /// After the other two builders run from a count of n, these elements use n+24 through
        /// n+35.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium11()
        {
            // The definition differs from the other two only by its name. The pivot flag is on and
            // row stripes are off, as in the siblings.
            var grv = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium11"
            };

            // The whole-table font color is theme index 1 with no bold flag, the same as in the
            // other two styles.
            var row1 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font,
            };
            // The WholeTable format is registered before its element, so count minus one finds it.
            this.differentialFormats.AddDefaultStyle(row1);
            // This element receives the first slot taken by this method.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // The header format is a bold theme-0 font on a solid, untinted theme-6 fill, with
            // both fill colors identical.
            var row2b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                }
            };
            // The top border is added through row2, initialised from row2b. The remaining steps
            // use row2b.
            var row2 = row2b;
            // The medium top edge is theme 6 darkened by tint about -0.25. Lightness 0.6 would
            // become about 0.45.
            row2.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top,
            };
            // The header's applied mask covers Font, Fill and Border and is set after the border
            // exists.
            row2b.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The header format is registered here, directly before the element that reads its
            // slot.
            this.differentialFormats.AddDefaultStyle(row2b);
            // HeaderRow sits one slot above the WholeTable element of this style.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // The total row has a bold theme-1 font over a thin top and a medium bottom edge in
            // darkened theme 6. No fill is applied.
            var row3 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All,
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },               
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            // The total row format is the third registration of the method.
            this.differentialFormats.AddDefaultStyle(row3);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // The row stripe uses thin theme-6 lines lightened by 0.4 on the top, bottom and inner
            // horizontal edges. With this tint, lightness 0.6 becomes 0.76.
            var row4 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
                },               
                AppliedFlags = StyleParts.Border
            };
            // The row stripe format is registered even though this definition also turns row
            // stripes off.
            this.differentialFormats.AddDefaultStyle(row4);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // The column stripe uses only left and right thin edges in theme 6 lightened by 0.4.
            // Only the border part is applied.
            var row5 = new CellFormat3()
            {               
                Border = new CellBorders()
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All,
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 6,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right,
                },
                AppliedFlags = StyleParts.Border
            };
            // The column stripe format is registered before the element reads the count.
            this.differentialFormats.AddDefaultStyle(row5);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // The subtotal column format starts with only the bold theme-1 font. The border and
            // applied flags follow.
            var row6b = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // The border is attached through row6, which is initialised from row6b.
            var row6 = row6b;
            // Medium edges on all four sides use theme 6 with tint 0.6. Inner lines are not named
            // in EdgeFlags.
            row6.Border = new CellBorders()
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Medium,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    PartFlags = BorderParts.All
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
            };
            // Font and Border form the applied mask, which is set after the border and before
            // registration.
            row6b.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The subtotal column format fills the sixth slot of this method.
            this.differentialFormats.AddDefaultStyle(row6b);
            // FirstSubtotalColumn takes the index of the format just registered.
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });
            // The first subtotal row combines a bold font with a solid theme-6 fill at tint 0.6.
            var row7 = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first subtotal row format is registered before its element.
            this.differentialFormats.AddDefaultStyle(row7);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The second subtotal row keeps only the bold theme-1 font.
            var row8 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second subtotal row format is registered separately from the identical second
            // subheading format that follows later.
            this.differentialFormats.AddDefaultStyle(row8);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            // The first row subheading uses a bold font on the 0.8-tinted theme-6 fill. With this
            // tint, lightness 0.6 becomes 0.92.
            var row9 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // The first row subheading format is registered as the ninth slot.
            this.differentialFormats.AddDefaultStyle(row9);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second row subheading applies only the bold theme-1 font.
            var row10 = new CellFormat3()
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            // The second row subheading format takes the tenth slot of the method.
            this.differentialFormats.AddDefaultStyle(row10);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels format is fill-only, using the 0.8-tinted theme-6 solid fill.
            var row11 = new CellFormat3()
            {               
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // The page field labels format is registered before its element reads the count.
            this.differentialFormats.AddDefaultStyle(row11);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values fill repeats the label fill in a separate object, so the two
            // elements do not share a format instance.
            var row12 = new CellFormat3()
            {                
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 6,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            // This final registration fills the method's twelfth slot.
            this.differentialFormats.AddDefaultStyle(row12);
            grv.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            // The theme-6 definition is returned, referencing twelve consecutive entries in
            // differentialFormats.
            return grv;
        }
    }
}
