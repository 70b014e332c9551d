/*
 * Builds three pivot table style definitions that share one layout and differ only in their name
 * and in the theme color index used for fills and borders, which is 7, 8 or 9. Each builder method
 * creates a TableStyleDefinition, then handles twelve pivot areas in turn. For each area it builds
 * a CellFormat3, appends it to the builder's shared differentialFormats list with AddDefaultStyle,
 * and adds a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1. That index is the slot
 * just filled, so each count read must directly follow its own AddDefaultStyle call, with no other
 * addition in between.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a pivot style keyed to theme color 7 and appends twelve formats to
        /// differentialFormats as a side effect. Calling it twice therefore adds twenty-four
        /// formats rather than reusing the first twelve, because nothing here looks up an existing
        /// entry. Its twelve elements are added in a fixed order: whole table, header, total,
        /// stripes, subtotal column, subtotal rows, subheadings, then page fields.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium12()
        {
            // Row stripes are switched off at the definition level, even though a FirstRowStripe
            // element with borders is still added further down. IsPivot marks the definition as a
            // pivot style rather than a plain table style.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium12"
            };

            // The base format for the whole pivot sets only the font color, theme index 1.
            // AppliedFlags lists only Font, so no fill or border from this layer is applied. Every
            // area that needs a fill or border therefore brings its own.
            CellFormat3 wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color },
                AppliedFlags = StyleParts.Font
            };
            // Adding first and indexing second is the pattern every area in these methods follows.
            // If DefaultStyleCount is 10 before this call, the format lands at index 10 and the
            // count becomes 11.
            differentialFormats.AddDefaultStyle(wholeTable);
            // DxfIndex is computed after the add, so with the numbers above it is 11 - 1 = 10, the
            // whole-table format just appended. Moving this element above the add would point it
            // at whatever format was last before.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header text is bold in theme color 0, drawn over a solid fill in theme color 7.
            // Background and Foreground carry the same color, so the solid fill shows that one
            // color whichever of the two is read. AppliedFlags includes Border because a top
            // border is attached below; without that flag the border would not take effect.
            CellFormat3 headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            // The border set for the header holds a single edge. EdgeFlags names which edges are
            // present, so only the top edge counts.
            CellBorders headerBorders = new CellBorders();
            headerBorders.EdgeFlags = BorderEdges.Top;
            // A medium top line in theme color 7 with a negative tint, which darkens the color, so
            // the rule is darker than the header fill beneath it. BorderParts.All marks the edge's
            // style and color both as set.
            headerBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            headerRow.Border = headerBorders;
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total row is bold with the same theme 1 text color as the whole table, adds
            // borders, and has no fill. AppliedFlags lists Font and Border only.
            CellFormat3 totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders totalBorders = new CellBorders();
            // Both the top and bottom edges are flagged. The thin top separates totals from the
            // body; the medium bottom closes the pivot, and both use the darkened tint.
            totalBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            totalBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalRow.Border = totalBorders;
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // The row stripe format carries borders only. With no font or fill flagged, text and
            // background in the band keep whatever the whole-table layer gives them.
            CellFormat3 rowStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders rowStripeBorders = new CellBorders();
            // Horizontal is flagged in addition to top and bottom, so lines are also drawn between
            // rows inside the band, not only at its outer edges.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            // Thin lines in theme color 7 with tint 0.4, which lightens it. All three horizontal
            // edges of the row stripe use this same color and weight.
            rowStripeBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripe.Border = rowStripeBorders;
            differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });

            // Column stripes likewise carry borders only. Together with the row stripe they yield
            // a light grid over the body. Only the first stripe bands get elements; no
            // second-stripe element is added.
            CellFormat3 columnStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders columnStripeBorders = new CellBorders();
            // Only the left and right edges are flagged, giving vertical lines at the stripe's
            // sides. No inner Vertical edge is set here, unlike the Horizontal one on the row
            // stripe.
            columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            columnStripeBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripeBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripe.Border = columnStripeBorders;
            differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            // The first subtotal column gets bold theme 1 text and a border on all four sides, but
            // no fill, since AppliedFlags lists Font and Border.
            CellFormat3 subtotalColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders subtotalColumnBorders = new CellBorders();
            // All four outer edges are medium lines in theme 7 at tint 0.6. That is lighter than
            // the 0.4 stripe lines, because a larger positive tint lightens more.
            subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            subtotalColumnBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumn.Border = subtotalColumnBorders;
            differentialFormats.AddDefaultStyle(subtotalColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });

            // The first-level subtotal rows use a solid fill in place of borders. Its fill is
            // theme 7 at tint 0.6, the same shade as the subtotal column border, under bold theme
            // 1 text.
            CellFormat3 firstSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // With the count at 16 before this add, this format lands at 16 and the element below
            // gets DxfIndex 16. That holds if this method started at 10, since it is the seventh
            // format added.
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second-level subtotal rows differ from the first level only in dropping the
            // fill. They keep the bold theme 1 text, so AppliedFlags is Font alone.
            CellFormat3 secondSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // The first-level row subheadings use the lightest fill in this style, theme 7 at tint
            // 0.8, with bold theme 1 text. The fill's two colors match, as in the header.
            CellFormat3 firstSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // The second-level row subheadings get bold text only and no fill, mirroring the split
            // between the first and second subtotal rows.
            CellFormat3 secondSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels take a fill only, the same tint 0.8 shade as the first
            // subheadings. No font is flagged, so label text keeps the whole-table color.
            var pageFieldLabels = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The page field values use a fill identical to the labels. Because it is a separate
            // CellFormat3, a second format is still appended rather than reusing the labels'
            // index.
            var pageFieldValues = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            // This twelfth add for the style leaves DefaultStyleCount twelve higher than when the
            // method began, for example 22 if it began at 10.
            differentialFormats.AddDefaultStyle(pageFieldValues);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // The definition returned holds twelve elements, each pointing into
            // differentialFormats. Those indices stay valid only while the entries at those
            // positions stay in place.
            return style;
        }


        /// <summary>
        /// Returns a pivot style laid out exactly like BuildPivotStyleMedium12, with the same
        /// areas, order, line weights, tints and flags. Theme index 8 replaces 7 in every fill and
        /// border color. Text colors stay on theme indices 0 and 1. Twelve more formats are
        /// appended to the shared differentialFormats list.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium13()
        {
            // Only the name and the theme index separate this definition from the other two. Row
            // stripes are again off and the definition is marked as a pivot style.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium13"
            };

            // The whole-table layer again sets only the theme 1 font color. If DefaultStyleCount
            // is 22 on entry, this format goes to index 22.
            CellFormat3 wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(wholeTable);
            // With the numbers above, DxfIndex evaluates to 23 - 1 = 22. Each following area adds
            // one more, so the page field values end up at 33.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header fill and its top border use theme 8. The header text stays theme 0 and
            // bold, and the Border flag is present so the top edge below applies.
            CellFormat3 headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            // As before, only the top edge is flagged on the header, so no other header edges are
            // drawn.
            CellBorders headerBorders = new CellBorders();
            headerBorders.EdgeFlags = BorderEdges.Top;
            // This top line uses theme 8 darkened by the same negative tint as in the other two
            // styles.
            headerBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            headerRow.Border = headerBorders;
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // Totals are bold theme 1 text bounded above and below, with no fill.
            CellFormat3 totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders totalBorders = new CellBorders();
            // The thin top and medium bottom weights match the other styles; only the color index
            // moves to 8.
            totalBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            totalBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalRow.Border = totalBorders;
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // Stripes again apply borders alone, leaving text and fill to lower layers.
            CellFormat3 rowStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders rowStripeBorders = new CellBorders();
            // Top, bottom and inner horizontal lines are all flagged. Dropping Horizontal would
            // leave lines only at the band's outer edges.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            // The stripe lines use theme 8 lightened by tint 0.4.
            rowStripeBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripe.Border = rowStripeBorders;
            differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });

            // The column stripe has borders only, with left and right edges in theme 8 at tint
            // 0.4.
            CellFormat3 columnStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders columnStripeBorders = new CellBorders();
            columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            columnStripeBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripeBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripe.Border = columnStripeBorders;
            differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            // The subtotal column has bold text inside a four-sided box and no fill.
            CellFormat3 subtotalColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders subtotalColumnBorders = new CellBorders();
            // All four edges are set as medium theme 8 lines at tint 0.6.
            subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            subtotalColumnBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumn.Border = subtotalColumnBorders;
            differentialFormats.AddDefaultStyle(subtotalColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });

            // The first subtotal rows are filled with theme 8 at tint 0.6, matching the subtotal
            // column's border shade.
            CellFormat3 firstSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second subtotal rows carry a bold font only, with no fill or border.
            CellFormat3 secondSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // The first subheadings use the lighter 0.8 tint of theme 8 as a solid fill.
            CellFormat3 firstSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // The second subheadings get bold text only.
            CellFormat3 secondSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels are filled with theme 8 at tint 0.8. No font is applied, so
            // their text comes from the whole-table layer.
            var pageFieldLabels = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The page field values use a fill identical to the labels, but in a separate format
            // entry with its own index.
            var pageFieldValues = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            // This last add brings the count to entry + 12, so with entry 22 it becomes 34.
            differentialFormats.AddDefaultStyle(pageFieldValues);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // Returns a definition whose twelve DxfIndex values run consecutively, in the same
            // order the formats were appended.
            return style;
        }


        /// <summary>
        /// Returns the third variant of the shared layout, with theme index 9 in every fill and
        /// border color. Text stays on theme indices 0 and 1. Tints, line weights and element order
        /// match the other two methods. Twelve more formats are appended to differentialFormats.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium14()
        {
            // The name is the only definition-level value that differs from the other two styles.
            // Row stripes are off, and the definition is marked as a pivot style.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium14"
            };

            // The whole-table layer sets a font color only. If DefaultStyleCount is 34 on entry,
            // this format takes index 34.
            CellFormat3 wholeTable = new CellFormat3
            {
                Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(wholeTable);
            // With the numbers above, DxfIndex evaluates to 35 - 1 = 34, and the remaining eleven
            // areas take indices 35 through 45.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });

            // The header is bold theme 0 text on a solid theme 9 fill. The Border flag lets the
            // top edge below apply.
            CellFormat3 headerRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            CellBorders headerBorders = new CellBorders();
            headerBorders.EdgeFlags = BorderEdges.Top;
            // A medium top line in theme 9, darkened by the negative tint.
            headerBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            headerRow.Border = headerBorders;
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });

            // The total row has bold theme 1 text and top and bottom borders, with no fill.
            CellFormat3 totalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders totalBorders = new CellBorders();
            // Thin above and medium below, both in darkened theme 9.
            totalBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
            totalBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            totalRow.Border = totalBorders;
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });

            // This row stripe format holds borders only.
            CellFormat3 rowStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders rowStripeBorders = new CellBorders();
            // Inner horizontal lines are flagged as well as the outer top and bottom edges.
            rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal;
            // Stripe lines are thin, in theme 9 lightened by tint 0.4.
            rowStripeBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripeBorders.HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            rowStripe.Border = rowStripeBorders;
            differentialFormats.AddDefaultStyle(rowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });

            // The column stripe sets left and right edges only, in the same lightened theme 9.
            CellFormat3 columnStripe = new CellFormat3
            {
                AppliedFlags = StyleParts.Border
            };
            CellBorders columnStripeBorders = new CellBorders();
            columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
            columnStripeBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripeBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            columnStripe.Border = columnStripeBorders;
            differentialFormats.AddDefaultStyle(columnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });

            // The subtotal column is bold and boxed on all four sides, with no fill.
            CellFormat3 subtotalColumn = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            CellBorders subtotalColumnBorders = new CellBorders();
            // Each of the four edges is a medium theme 9 line at tint 0.6.
            subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
            subtotalColumnBorders.TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumnBorders.RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All };
            subtotalColumn.Border = subtotalColumnBorders;
            differentialFormats.AddDefaultStyle(subtotalColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });

            // The first-level subtotal rows are filled with theme 9 at tint 0.6 and use bold text.
            CellFormat3 firstSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });

            // The second-level subtotal rows use bold text alone.
            CellFormat3 secondSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });

            // The first-level subheadings take the lightest fill, theme 9 at tint 0.8.
            CellFormat3 firstSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });

            // The second-level subheadings carry a bold font only.
            CellFormat3 secondSubheading = new CellFormat3
            {
                Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });

            // The page field labels have a fill only, theme 9 at tint 0.8.
            var pageFieldLabels = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });

            // The page field values repeat the label fill in their own format entry.
            var pageFieldValues = new CellFormat3
            {
                Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All },
                AppliedFlags = StyleParts.Fill
            };
            // After this add, with an entry count of 34, DefaultStyleCount is 46, and this
            // element's DxfIndex is 45.
            differentialFormats.AddDefaultStyle(pageFieldValues);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });

            // Returns the finished definition with its twelve consecutive format indices.
            return style;
        }

    }
}
