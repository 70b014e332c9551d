/*
 * Builds three pivot table styles, PivotStyleLight16, PivotStyleLight17 and PivotStyleLight18, as
 * TableStyleDefinition objects marked IsPivot with row stripes switched off. For each pivot area
 * (header row, total row, stripes, subtotals, subheadings and page fields) a builder creates a
 * CellFormat3 and appends it to the shared differentialFormats list with AddDefaultStyle. It then
 * adds a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1, which is the slot of the
 * format just appended. Because of that index arithmetic, each append must be followed by its own
 * element before anything else adds to differentialFormats. The three methods have the same layout
 * and differ only in the style name and in the theme color index used for the tinted fills and
 * borders: 4, 5 and 6.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition holding eleven elements and calls AddDefaultStyle eleven times,
        /// once per element, on the differentialFormats field shared with the rest of the class.
        /// Every element block runs the same steps in the same order: build the format, set
        /// AppliedFlags, append it, then create the element pointing at the last slot. Worked
        /// example: if DefaultStyleCount is 20 on entry, the header row gets index 20, the total
        /// row 21, and so on up to the page field values at 30, provided each append raises the
        /// count by one as the index arithmetic assumes.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight16()
        {
            // Row stripes are turned off on the definition, yet a FirstRowStripe element is still
            // registered further down, so the format exists in the style whether or not stripes
            // are shown. The Name string is the only thing that tells this definition apart from
            // its two siblings at this level.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight16"
            };
            {
                // The header row combines three parts. The font is bold and uses theme color 1 at
                // tint 0, which means the theme color without any lightening. The fill is solid,
                // using theme color 4 at a tint of about 0.8. Background and Foreground are given
                // the same color, so a solid fill looks the same whichever of the two a reader
                // takes. The font Flags mark only Color and Bold as set, and every other font
                // property stays unmarked.
                CellFormat3 headerFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    // The header border set is limited to one bottom edge. The nested braces scope
                    // each local, so later blocks can reuse the name edge without clashing.
                    CellBorders headerBorders = new CellBorders();
                    {
                        {
                            // The thin bottom line uses the same theme color 4 at a tint of about
                            // 0.4. In SpreadsheetML a positive tint lightens toward white, so 0.4
                            // gives a stronger shade than the 0.8 fill above it, and the line
                            // stays visible against the fill.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // The edge object is stored only as the bottom border. The top, left
                            // and right borders keep whatever CellBorders starts with.
                            headerBorders.BottomBorder = edge;
                        }
                        // EdgeFlags records which edges were actually assigned. It has to list
                        // Bottom here to match the single edge set above. If a later change adds
                        // another edge, that edge's flag must be OR-ed in as well.
                        headerBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    // The border set is attached only after all its edges and EdgeFlags are in
                    // place, so the format is complete before it is appended.
                    headerFormat.Border = headerBorders;
                }
                // AppliedFlags lists the parts this format really carries: font, fill and border.
                // Formats further down leave out Fill or Font when they do not set them, so this
                // mask must change whenever a part is added or removed.
                headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                // Appends the header format. This is the first of the eleven appends, and the
                // element created next takes its slot.
                differentialFormats.AddDefaultStyle(headerFormat);
                // DefaultStyleCount - 1 is read right after the append, so it names the header
                // format. If another format were appended between these two statements, the header
                // row would point at the wrong entry.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HeaderRow
                });
            }
            {
                // The total row uses the same font and fill values as the header, but as a fresh
                // object, so each element gets its own differential format entry. The only
                // difference is its border, which sits on the top edge instead of the bottom.
                CellFormat3 totalFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    // This border set for the total row also holds a single edge, on the top this
                    // time.
                    CellBorders totalBorders = new CellBorders();
                    {
                        {
                            // Same thin line, theme 4 at about 0.4 tint, as the header's bottom
                            // edge. Placed on top, it separates the total row from the rows above
                            // it.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the top border only, so the bottom edge of the total row
                            // stays unset.
                            totalBorders.TopBorder = edge;
                        }
                        // Top is the only flag because TopBorder is the only edge assigned in this
                        // block.
                        totalBorders.EdgeFlags = BorderEdges.Top;
                    }
                    // Attach the finished one-edge border set to the total format.
                    totalFormat.Border = totalBorders;
                }
                // Same mask as the header, because the total format also sets font, fill and
                // border.
                totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                // Second append. With the starting count of 20 from the earlier example, this
                // format lands in slot 21.
                differentialFormats.AddDefaultStyle(totalFormat);
                // Links the total row to the entry appended just before it.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.TotalRow
                });
            }
            {
                // The first row stripe is fill only and is written inline, with AppliedFlags set
                // inside the initializer, because there is no border to attach afterwards. It uses
                // theme color 0 at a tint of about -0.15. A negative tint darkens the color, which
                // gives a light shade for alternating rows.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                // Third element, pointing at the stripe fill just appended.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowStripe
                });
            }
            {
                // The first column stripe reuses the row stripe fill values and adds thin vertical
                // lines on both sides, so columns are marked by lines as well as shading.
                CellFormat3 columnStripeFormat = new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }
                };
                {
                    // Column stripe borders hold a left edge and a right edge and nothing else.
                    CellBorders columnStripeBorders = new CellBorders();
                    {
                        {
                            // The left line uses theme 0 at a tint of about -0.25. That is darker
                            // than the -0.15 stripe fill, so the line shows against the shading.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored only as the left border.
                            columnStripeBorders.LeftBorder = edge;
                        }
                        {
                            // The right edge is built as a separate BorderEdge with identical
                            // values rather than sharing the left edge object. The two sides are
                            // therefore separate instances, so setting a property on one edge does
                            // not alter the other.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored only as the right border.
                            columnStripeBorders.RightBorder = edge;
                        }
                        // Both Left and Right are flagged because both edges were assigned. Top
                        // and bottom stay unflagged and unset.
                        columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                    }
                    // Attach the two-edge border set to the column stripe format.
                    columnStripeFormat.Border = columnStripeBorders;
                }
                // The column stripe has no font, so the mask has Fill and Border only.
                columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                // Fourth append. With the running example it lands in slot 23.
                differentialFormats.AddDefaultStyle(columnStripeFormat);
                // The column stripe element points at the slot just filled.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstColumnStripe
                });
            }
            {
                // The first subtotal column takes the same darkened theme 0 fill as the row
                // stripe, with no border and no font. It is appended as its own entry rather than
                // pointing at the stripe's slot.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                // Fifth element, which is slot 24 in the running example.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalColumn
                });
            }
            {
                // The first subtotal row has the bold theme 1 font and a border, but no fill. Its
                // shading therefore comes only from whatever other elements apply to those cells.
                CellFormat3 subtotalRowFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    // The subtotal row's border set brackets the row with lines on the top and
                    // bottom.
                    CellBorders subtotalRowBorders = new CellBorders();
                    {
                        {
                            // This top edge uses theme 4 at tint 0, the full untinted color. It is
                            // the strongest line in this style, compared with the 0.4 tint used on
                            // the header and total rows.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the top border.
                            subtotalRowBorders.TopBorder = edge;
                        }
                        {
                            // A second, separate edge object with the same full-strength theme 4
                            // color closes the row at the bottom.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the bottom border.
                            subtotalRowBorders.BottomBorder = edge;
                        }
                        // Top and Bottom are flagged to match the two edges set above.
                        subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                    }
                    // Attach the border set to the subtotal row format.
                    subtotalRowFormat.Border = subtotalRowBorders;
                }
                // Font and Border only. Fill is left out because this format never sets one.
                subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                // Sixth append, which is slot 25 in the running example.
                differentialFormats.AddDefaultStyle(subtotalRowFormat);
                // The first subtotal row element points at its new slot.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalRow
                });
            }
            {
                // The second subtotal row is font only: the same bold theme 1 text, with no lines
                // and no fill. It is written inline because there is nothing to attach later.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                // Seventh element, which is slot 26 in the running example.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondSubtotalRow
                });
            }
            {
                // The first row subheading has the bold theme 1 font and, below, the same bottom
                // line as the header row, but no fill.
                CellFormat3 subheadingFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    // The subheading border set has only a bottom edge.
                    CellBorders subheadingBorders = new CellBorders();
                    {
                        {
                            // A thin line in theme 4 at about 0.4 tint, matching the header's
                            // bottom edge.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the bottom border only.
                            subheadingBorders.BottomBorder = edge;
                        }
                        // Bottom is the single flag, matching the single edge.
                        subheadingBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    // Attach the border set to the subheading format.
                    subheadingFormat.Border = subheadingBorders;
                }
                // Font and Border. Fill is left out to match the format built above.
                subheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                // Eighth append, which is slot 27 in the running example.
                differentialFormats.AddDefaultStyle(subheadingFormat);
                // The first row subheading element points at its new slot.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowSubheading
                });
            }
            {
                // The second row subheading has the same values as the second subtotal row format,
                // bold theme 1 text only. It still gets its own appended entry and its own slot.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                // Ninth element, which is slot 28 in the running example.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondRowSubheading
                });
            }
            {
                // The page field labels use the theme 4 fill at about 0.8 tint, like the header,
                // with a bottom line but no font part.
                CellFormat3 pageLabelsFormat = new CellFormat3() 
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
                    }
                };
                {
                    // The page field label border set has only a bottom edge.
                    CellBorders pageLabelsBorders = new CellBorders();
                    {
                        {
                            // Same thin line, theme 4 at about 0.4 tint, as under the header.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the bottom border only.
                            pageLabelsBorders.BottomBorder = edge;
                        }
                        // Bottom is the single edge flag.
                        pageLabelsBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    // Attach the border set to the labels format.
                    pageLabelsFormat.Border = pageLabelsBorders;
                }
                // Fill and Border. There is no font here, unlike the header, which shares this
                // fill.
                pageLabelsFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                // Tenth append, which is slot 29 in the running example.
                differentialFormats.AddDefaultStyle(pageLabelsFormat);
                // The page field labels element points at its new slot.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldLabels
                });
            }
            {
                // The page field values use the same values as the labels: tinted theme 4 fill and
                // a bottom line. They are appended again so that labels and values have separate
                // entries.
                CellFormat3 pageValuesFormat = new CellFormat3() 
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
                    }
                };
                {
                    // The values border set has only a bottom edge, as for the labels.
                    CellBorders pageValuesBorders = new CellBorders();
                    {
                        {
                            // A thin line in theme 4 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            // Stored as the bottom border only.
                            pageValuesBorders.BottomBorder = edge;
                        }
                        // Bottom is the single edge flag.
                        pageValuesBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    // Attach the border set to the values format.
                    pageValuesFormat.Border = pageValuesBorders;
                }
                // Fill and Border, the same mask as the labels.
                pageValuesFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                // Eleventh and last append, which is slot 30 in the running example.
                differentialFormats.AddDefaultStyle(pageValuesFormat);
                // The last element points at the final slot. The definition now holds all eleven
                // elements in the order they were added.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldValues
                });
            }
            // Hands back the filled definition. The formats it refers to stay in
            // differentialFormats, where the DxfIndex values point.
            return style;
        }

        /// <summary>
        /// Same eleven steps as the Light16 builder, with theme color 5 in place of 4 for the
        /// tinted header, total and page field fills and for their borders. The neutral stripe and
        /// subtotal column formats keep theme 0, and fonts keep theme 1. It also appends eleven
        /// formats, so the slots it hands out continue from wherever DefaultStyleCount stands when
        /// it is called.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight17()
        {
            // Only the name changes here. Row stripes stay off and IsPivot is set, as in the
            // sibling builders.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight17"
            };
            {
                // Header: bold theme 1 text over a solid fill of theme 5 at about 0.8 tint, with
                // the same color on Background and Foreground.
                CellFormat3 headerFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    // Header border set with only a bottom edge.
                    CellBorders headerBorders = new CellBorders();
                    {
                        {
                            // Thin line in theme 5 at about 0.4 tint, stronger than the 0.8 fill
                            // so it stays visible.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            headerBorders.BottomBorder = edge;
                        }
                        // Bottom is the only flagged edge, matching the one assigned.
                        headerBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    headerFormat.Border = headerBorders;
                }
                // Font, fill and border are all present, so all three are in the mask.
                headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                // First append of this method. If DefaultStyleCount is 31 on entry, this lands in
                // slot 31.
                differentialFormats.AddDefaultStyle(headerFormat);
                // Read the count right after the append so the header row points at its own entry.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HeaderRow
                });
            }
            {
                // Total row: the header's font and fill values rebuilt as a new object, with a top
                // line instead of a bottom one.
                CellFormat3 totalFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    CellBorders totalBorders = new CellBorders();
                    {
                        {
                            // Thin top line in theme 5 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            totalBorders.TopBorder = edge;
                        }
                        // Top is the single edge flag.
                        totalBorders.EdgeFlags = BorderEdges.Top;
                    }
                    totalFormat.Border = totalBorders;
                }
                // Same three-part mask as the header.
                totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                // Second append, which is slot 32 in the example where the count was 31 on entry.
                differentialFormats.AddDefaultStyle(totalFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.TotalRow
                });
            }
            {
                // Row stripe fill: theme 0 darkened by a tint of about -0.15, with no border. This
                // is the same as in the Light16 builder.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                // Third element, pointing at the stripe slot.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowStripe
                });
            }
            {
                // Column stripe: the same darkened theme 0 fill plus left and right lines.
                CellFormat3 columnStripeFormat = new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }
                };
                {
                    CellBorders columnStripeBorders = new CellBorders();
                    {
                        {
                            // Left line in theme 0 at about -0.25 tint, darker than the stripe
                            // fill.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            columnStripeBorders.LeftBorder = edge;
                        }
                        {
                            // The right line is a separate edge object with the same values.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            columnStripeBorders.RightBorder = edge;
                        }
                        // Both vertical edges are flagged because both were assigned.
                        columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                    }
                    columnStripeFormat.Border = columnStripeBorders;
                }
                // Fill and Border only, since there is no font.
                columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                differentialFormats.AddDefaultStyle(columnStripeFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstColumnStripe
                });
            }
            {
                // First subtotal column: the stripe fill again, appended as its own entry.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalColumn
                });
            }
            {
                // First subtotal row: bold theme 1 text with top and bottom lines and no fill.
                CellFormat3 subtotalRowFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    CellBorders subtotalRowBorders = new CellBorders();
                    {
                        {
                            // Top line in theme 5 at tint 0, the full-strength color.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subtotalRowBorders.TopBorder = edge;
                        }
                        {
                            // Bottom line, a separate object with the same full-strength theme 5
                            // color.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subtotalRowBorders.BottomBorder = edge;
                        }
                        // Top and Bottom are flagged to match the two edges.
                        subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                    }
                    subtotalRowFormat.Border = subtotalRowBorders;
                }
                // Font and Border. Fill is absent because this format never sets one.
                subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                differentialFormats.AddDefaultStyle(subtotalRowFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalRow
                });
            }
            {
                // Second subtotal row: bold theme 1 font only.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondSubtotalRow
                });
            }
            {
                // First row subheading: bold theme 1 text over a bottom line, no fill.
                CellFormat3 subheadingFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    CellBorders subheadingBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 5 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subheadingBorders.BottomBorder = edge;
                        }
                        subheadingBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    subheadingFormat.Border = subheadingBorders;
                }
                // Font and Border only.
                subheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                differentialFormats.AddDefaultStyle(subheadingFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowSubheading
                });
            }
            {
                // Second row subheading: font only, same values as the second subtotal row, but
                // its own entry.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondRowSubheading
                });
            }
            {
                // Page field labels: tinted theme 5 fill and a bottom line, no font.
                CellFormat3 pageLabelsFormat = new CellFormat3() 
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
                    }
                };
                {
                    CellBorders pageLabelsBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 5 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            pageLabelsBorders.BottomBorder = edge;
                        }
                        pageLabelsBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    pageLabelsFormat.Border = pageLabelsBorders;
                }
                // Fill and Border only.
                pageLabelsFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                differentialFormats.AddDefaultStyle(pageLabelsFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldLabels
                });
            }
            {
                // Page field values: same values as the labels, appended separately.
                CellFormat3 pageValuesFormat = new CellFormat3() 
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
                    }
                };
                {
                    CellBorders pageValuesBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 5 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            pageValuesBorders.BottomBorder = edge;
                        }
                        pageValuesBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    pageValuesFormat.Border = pageValuesBorders;
                }
                // Fill and Border only, matching the labels.
                pageValuesFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                // Last append of this method, which is slot 41 in the example where the count was
                // 31 on entry.
                differentialFormats.AddDefaultStyle(pageValuesFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldValues
                });
            }
            // Returns the Light17 definition with its eleven elements.
            return style;
        }

        /// <summary>
        /// Same eleven steps again, now with theme color 6 for the tinted fills and their borders.
        /// Theme 0 stays on the stripes and theme 1 on the fonts. Each element's slot depends on
        /// the count left by any earlier appends, so calling these builders in a different order
        /// changes the indexes but not which format each element refers to.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight18()
        {
            // Only the name differs from the sibling definitions.
            TableStyleDefinition style = new TableStyleDefinition()
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight18"
            };
            {
                // Header: bold theme 1 text over a solid theme 6 fill at about 0.8 tint, with both
                // fill colors set the same.
                CellFormat3 headerFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    CellBorders headerBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 6 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            headerBorders.BottomBorder = edge;
                        }
                        // Bottom is the only flagged edge.
                        headerBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    headerFormat.Border = headerBorders;
                }
                // Font, fill and border mask for the header.
                headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                // First append of this method. The element below takes the slot it fills.
                differentialFormats.AddDefaultStyle(headerFormat);
                // The header row element, read straight after the append.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.HeaderRow
                });
            }
            {
                // Total row: the header values rebuilt as a new object, with a top line instead of
                // a bottom one.
                CellFormat3 totalFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    },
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
                    }
                };
                {
                    CellBorders totalBorders = new CellBorders();
                    {
                        {
                            // Thin top line in theme 6 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            totalBorders.TopBorder = edge;
                        }
                        // Top is the single edge flag.
                        totalBorders.EdgeFlags = BorderEdges.Top;
                    }
                    totalFormat.Border = totalBorders;
                }
                // Three-part mask, as for the header.
                totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                differentialFormats.AddDefaultStyle(totalFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.TotalRow
                });
            }
            {
                // Row stripe: darkened theme 0 fill only, unchanged from the other builders.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                // The first row stripe element points at that slot.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowStripe
                });
            }
            {
                // Column stripe: the darkened theme 0 fill plus left and right lines.
                CellFormat3 columnStripeFormat = new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }
                };
                {
                    CellBorders columnStripeBorders = new CellBorders();
                    {
                        {
                            // Left line in theme 0 at about -0.25 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            columnStripeBorders.LeftBorder = edge;
                        }
                        {
                            // The right line is a separate object with the same values.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            columnStripeBorders.RightBorder = edge;
                        }
                        // Both vertical edges are flagged.
                        columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                    }
                    columnStripeFormat.Border = columnStripeBorders;
                }
                // Fill and Border only.
                columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                differentialFormats.AddDefaultStyle(columnStripeFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstColumnStripe
                });
            }
            {
                // First subtotal column: the stripe fill in its own entry.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Fill = new PatternFillStyle() 
                    { 
                        PatternType = FillPattern.Solid, 
                        Background = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Foreground = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 0, 
                            Tint = -0.149998474074526, 
                            Flags = ColorParts.All 
                        },
                        Flags = FillParts.All
                    }, 
                    AppliedFlags = StyleParts.Fill 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalColumn
                });
            }
            {
                // First subtotal row: bold theme 1 text with top and bottom lines and no fill.
                CellFormat3 subtotalRowFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    CellBorders subtotalRowBorders = new CellBorders();
                    {
                        {
                            // Top line in theme 6 at tint 0, the full-strength color.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subtotalRowBorders.TopBorder = edge;
                        }
                        {
                            // Bottom line, a separate object with the same full-strength theme 6
                            // color.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0d, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subtotalRowBorders.BottomBorder = edge;
                        }
                        // Top and Bottom are flagged to match.
                        subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                    }
                    subtotalRowFormat.Border = subtotalRowBorders;
                }
                // Font and Border. There is no fill to mark.
                subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                differentialFormats.AddDefaultStyle(subtotalRowFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstSubtotalRow
                });
            }
            {
                // Second subtotal row: font only.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondSubtotalRow
                });
            }
            {
                // First row subheading: bold theme 1 text over a bottom line.
                CellFormat3 subheadingFormat = new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }
                };
                {
                    CellBorders subheadingBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 6 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            subheadingBorders.BottomBorder = edge;
                        }
                        subheadingBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    subheadingFormat.Border = subheadingBorders;
                }
                // Font and Border only.
                subheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
                differentialFormats.AddDefaultStyle(subheadingFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.FirstRowSubheading
                });
            }
            {
                // Second row subheading: font only, in its own entry.
                differentialFormats.AddDefaultStyle(new CellFormat3() 
                { 
                    Font = new FontStyle2() 
                    { 
                        Bold = true, 
                        Color = new ExcelColor() 
                        { 
                            Kind = ColorKind.Theme, 
                            Value = 1, 
                            Tint = 0d, 
                            Flags = ColorParts.All 
                        }, 
                        Flags = FontParts.Color | FontParts.Bold 
                    }, 
                    AppliedFlags = StyleParts.Font 
                });
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.SecondRowSubheading
                });
            }
            {
                // Page field labels: tinted theme 6 fill and a bottom line, no font.
                CellFormat3 pageLabelsFormat = new CellFormat3() 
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
                    }
                };
                {
                    CellBorders pageLabelsBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 6 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            pageLabelsBorders.BottomBorder = edge;
                        }
                        pageLabelsBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    pageLabelsFormat.Border = pageLabelsBorders;
                }
                // Fill and Border only.
                pageLabelsFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                differentialFormats.AddDefaultStyle(pageLabelsFormat);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldLabels
                });
            }
            {
                // Page field values: same values as the labels, in a separate entry.
                CellFormat3 pageValuesFormat = new CellFormat3() 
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
                    }
                };
                {
                    CellBorders pageValuesBorders = new CellBorders();
                    {
                        {
                            // Thin bottom line in theme 6 at about 0.4 tint.
                            BorderEdge edge = new BorderEdge()
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                                PartFlags = BorderParts.All
                            };
                            pageValuesBorders.BottomBorder = edge;
                        }
                        pageValuesBorders.EdgeFlags = BorderEdges.Bottom;
                    }
                    pageValuesFormat.Border = pageValuesBorders;
                }
                // Fill and Border, matching the labels.
                pageValuesFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
                // Last of the eleven appends in this method.
                differentialFormats.AddDefaultStyle(pageValuesFormat);
                // The final element points at the slot just filled, completing the set.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = TableStyleElementType.PageFieldValues
                });
            }
            // Returns the Light18 definition. Its elements point at the formats it appended to
            // differentialFormats.
            return style;
        }
    }
}
