/*
 * Builds three built-in dark pivot table styles, each as a TableStyleDefinition holding eleven
 * elements. Each element's look is a CellFormat3 registered with the shared differentialFormats
 * store through AddDefaultStyle. The element then takes DxfIndex = DefaultStyleCount - 1, which is
 * the format just added. Because each element reads the count right after its own add, the add and
 * the element creation must stay paired and in this order. All three methods use the same element
 * sequence. PivotStyleDark16 and PivotStyleDark17 differ only in the theme index they use (4
 * versus 5). PivotStyleDark15 uses theme indexes 0 and 1, with shading set by tints.
 */
namespace GrapeCity.Documents.Excel
{

    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds the gray-toned dark style. Its colors come from theme indexes 0 and 1, shifted by
        /// tints, except for one border on the row subheading that uses theme 4. Each call adds
        /// eleven more default styles to differentialFormats, so calling it twice registers the
        /// formats twice.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark15()
        {
            // Row stripes are switched off at the definition level, although a FirstRowStripe
            // element is still defined below. IsPivot marks the definition as a pivot style, and
            // Name is the key the style is known by.
            TableStyleDefinition style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark15" };
            // The WholeTable format darkens both the text and the fill from the same theme color.
            // The fill's tint (about -0.45) is deeper than the font's (about -0.15). Under the
            // SpreadsheetML tint rule, a negative tint scales luminance by 1 + tint, so a
            // luminance of 0.8 becomes about 0.68 for the font and 0.44 for the fill.
            CellFormat3 format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill 
            }; 
            // Registering first and then reading DefaultStyleCount - 1 links this element to the
            // format just added. For example, if the add leaves the count at 5, DxfIndex becomes
            // 4. Creating the element before the add would point it at the previously registered
            // format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // The header row format sets bold and a color, and Flags lists both Bold and Color so
            // that both font parts count as set. The solid fill gives the same theme color to
            // Background and Foreground.
            format = new CellFormat3() 
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The element type decides which part of the pivot this registered format styles. Here
            // it is the header row.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // The total row uses a format identical to the header row. It is still a separate
            // CellFormat3 with its own registration, so each element owns its own differential
            // format index.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The TotalRow element is the third registration in this method. Its index is the
            // third of the eleven that this method adds to differentialFormats.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // The row stripe format marks only Border as applied, so this element contributes
            // lines and no font or fill.
            CellFormat3 rowStripeFormat = new CellFormat3(); rowStripeFormat.AppliedFlags = StyleParts.Border; CellBorders rowStripeBorders = new CellBorders();
            // Each edge starts from default(BorderEdge). It then gets a thin line style before its
            // color and part flags are set.
            BorderEdge rowStripeTop = default(BorderEdge); rowStripeTop.LineStyle = BorderLineStyle.Thin; BorderEdge rowStripeBottom = default(BorderEdge); rowStripeBottom.LineStyle = BorderLineStyle.Thin;
            // The top and bottom edges share the same darkened theme 0 color, at a tint of about
            // -0.35. PartFlags is set to All so every part of each edge is used.
            rowStripeTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All }; rowStripeTop.PartFlags = BorderParts.All; rowStripeBorders.TopBorder = rowStripeTop; rowStripeBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All }; rowStripeBottom.PartFlags = BorderParts.All;
            // EdgeFlags names only Top and Bottom, matching the two edges that were filled in.
            // Left and right edges stay unset for row stripes. format is pointed at this object
            // only when it is complete, and then it is registered.
            rowStripeBorders.BottomBorder = rowStripeBottom; rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; rowStripeFormat.Border = rowStripeBorders; format = rowStripeFormat; differentialFormats.AddDefaultStyle(format);
            // After the row stripe element is linked, the column stripe format starts. Like the
            // row stripe, it marks only Border as applied.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe }); CellFormat3 columnStripeFormat = new CellFormat3(); columnStripeFormat.AppliedFlags = StyleParts.Border;
            // The column stripe edges use a lighter darkening of theme 0 (tint about -0.25) than
            // the row stripes (about -0.35).
            CellBorders columnStripeBorders = new CellBorders(); BorderEdge columnStripeLeft = default(BorderEdge); columnStripeLeft.LineStyle = BorderLineStyle.Thin; BorderEdge columnStripeRight = default(BorderEdge); columnStripeRight.LineStyle = BorderLineStyle.Thin; columnStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893d, Flags = ColorParts.All };
            // Only the Left and Right edges are set and flagged, so column stripes draw vertical
            // lines only.
            columnStripeLeft.PartFlags = BorderParts.All; columnStripeBorders.LeftBorder = columnStripeLeft; columnStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893d, Flags = ColorParts.All }; columnStripeRight.PartFlags = BorderParts.All; columnStripeBorders.RightBorder = columnStripeRight; columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right; columnStripeFormat.Border = columnStripeBorders;
            // The subtotal column format starts with a solid fill of theme 1 lightened by a tint
            // of about 0.5. Its AppliedFlags are left unset here and assigned further down, once
            // the borders are attached.
            format = columnStripeFormat; differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe }); CellFormat3 subtotalColumnFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All }, Flags = FillParts.All } };
            // The subtotal column is boxed on all four sides. The four edges are declared here,
            // each with a thin line.
            CellBorders subtotalColumnBorders = new CellBorders(); BorderEdge subtotalTop = default(BorderEdge); subtotalTop.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalBottom = default(BorderEdge); subtotalBottom.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalLeft = default(BorderEdge); subtotalLeft.LineStyle = BorderLineStyle.Thin;
            // All four subtotal edges use the same theme 0 color at a tint of about -0.35, the
            // same color as the row stripe lines.
            BorderEdge subtotalRight = default(BorderEdge); subtotalRight.LineStyle = BorderLineStyle.Thin; subtotalTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All }; subtotalTop.PartFlags = BorderParts.All; subtotalColumnBorders.TopBorder = subtotalTop; subtotalBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
            // Each edge is given its color and PartFlags before it is stored on
            // subtotalColumnBorders.
            subtotalBottom.PartFlags = BorderParts.All; subtotalColumnBorders.BottomBorder = subtotalBottom; subtotalLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All }; subtotalLeft.PartFlags = BorderParts.All; subtotalColumnBorders.LeftBorder = subtotalLeft; subtotalRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All };
            // EdgeFlags lists all four sides. AppliedFlags is set last to Fill | Border, so both
            // the fill set in the initializer and these borders are marked for use before the
            // format is registered.
            subtotalRight.PartFlags = BorderParts.All; subtotalColumnBorders.RightBorder = subtotalRight; subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom; subtotalColumnFormat.Border = subtotalColumnBorders; subtotalColumnFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border; format = subtotalColumnFormat; differentialFormats.AddDefaultStyle(format);
            // The subtotal column element is linked to the fill-and-border format that was just
            // registered.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            // The subtotal row format carries only a bold font colored with theme 0. AppliedFlags
            // lists only Font, so the row keeps whatever fill and borders come from other
            // elements.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // The FirstSubtotalRow element is linked here. On the same line, the column subheading
            // format begins, marked with Border only.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow }); CellFormat3 columnSubheadingFormat = new CellFormat3(); columnSubheadingFormat.AppliedFlags = StyleParts.Border;
            // The column subheading gets a single thin bottom line in the same tinted theme 0
            // color as the subtotal borders.
            CellBorders columnSubheadingBorders = new CellBorders(); BorderEdge columnSubheadingBottom = default(BorderEdge); columnSubheadingBottom.LineStyle = BorderLineStyle.Thin; columnSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736d, Flags = ColorParts.All }; columnSubheadingBottom.PartFlags = BorderParts.All;
            // EdgeFlags names only Bottom, matching the single edge that was set. The format is
            // then registered.
            columnSubheadingBorders.BottomBorder = columnSubheadingBottom; columnSubheadingBorders.EdgeFlags = BorderEdges.Bottom; columnSubheadingFormat.Border = columnSubheadingBorders; format = columnSubheadingFormat; differentialFormats.AddDefaultStyle(format);
            // The column subheading element points at the bottom-line format.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading });
            // The row subheading format combines a bold theme 0 font with a solid fill of theme 1
            // lightened by a tint of about 0.5, the same fill as the subtotal column. Its
            // AppliedFlags are not set in the initializer; they are assigned after the border is
            // attached.
            CellFormat3 rowSubheadingFormat = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                } 
            };
            // This bottom edge uses theme 4 at a positive tint of about 0.8. That differs from the
            // theme 0 shades used for every other border in this method.
            CellBorders rowSubheadingBorders = new CellBorders(); BorderEdge rowSubheadingBottom = default(BorderEdge); rowSubheadingBottom.LineStyle = BorderLineStyle.Thin; rowSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All }; rowSubheadingBottom.PartFlags = BorderParts.All;
            // AppliedFlags is set here to Font | Fill | Border, covering everything the
            // initializer and the border added. In PivotStyleDark15, only the row subheading marks
            // three parts as applied.
            rowSubheadingBorders.BottomBorder = rowSubheadingBottom; rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom; rowSubheadingFormat.Border = rowSubheadingBorders; rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border; format = rowSubheadingFormat; differentialFormats.AddDefaultStyle(format);
            // The FirstRowSubheading element is linked to the three-part format.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // The second-level row subheading shares the bold theme 0 font used for subtotal rows.
            // It has no fill or border, so it differs visually from the first level only through
            // whatever else applies.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // The SecondRowSubheading element gets its own registration, even though its content
            // matches the subtotal row format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels use the same bold font-only format as the second row subheading,
            // built as a new object.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // PageFieldLabels is the eleventh and last element. After this add,
            // differentialFormats holds eleven more default styles than when the method started.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // The definition is returned to the caller. The formats it refers to are already in
            // differentialFormats, so the indexes in its elements stay valid only while that store
            // keeps its default styles in the same order.
            return style;
        }

        /// <summary>
        /// Builds the dark style based on theme index 4. Lighter tints (about 0.4 and 0.8) are used
        /// for lines and text, and a darker tint (about -0.25) for the subtotal and row subheading
        /// fills. Its element sequence and the registration pattern match CreatePivotStyleDark15.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark16()
        {
            // As in the gray style, row stripes are turned off in the definition while a row
            // stripe element is still added.
            TableStyleDefinition style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark16" };
            // The whole table gets a solid fill of theme 4 with no tint. Its font uses the same
            // theme color lightened by a tint of about 0.8, so the text is a pale version of the
            // fill.
            CellFormat3 format = new CellFormat3() 
            { 
                Font = new FontStyle2() 
                { 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill 
            }; 
            // The WholeTable element is registered first. Its format is the earliest of this
            // method's eleven additions.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // The header row format is the same bold theme 0 font on a theme 1 fill used by
            // PivotStyleDark15, so the header does not depend on theme index 4.
            format = new CellFormat3() 
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The header row element is linked to the index just returned by DefaultStyleCount -
            // 1.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // The total row repeats the header row's content as a separately registered format.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The TotalRow element is linked. All following elements add borders or fonts in theme
            // 4 shades.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // The row stripe format is limited to borders through AppliedFlags.
            CellFormat3 rowStripeFormat = new CellFormat3(); rowStripeFormat.AppliedFlags = StyleParts.Border; CellBorders rowStripeBorders = new CellBorders();
            BorderEdge rowStripeTop = default(BorderEdge); rowStripeTop.LineStyle = BorderLineStyle.Thin; BorderEdge rowStripeBottom = default(BorderEdge); rowStripeBottom.LineStyle = BorderLineStyle.Thin;
            // Both stripe edges use theme 4 lightened by a tint of about 0.4. By contrast,
            // PivotStyleDark15 darkens theme 0 here.
            rowStripeTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; rowStripeTop.PartFlags = BorderParts.All; rowStripeBorders.TopBorder = rowStripeTop; rowStripeBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; rowStripeBottom.PartFlags = BorderParts.All;
            // Only Top and Bottom are flagged, then the format is registered.
            rowStripeBorders.BottomBorder = rowStripeBottom; rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; rowStripeFormat.Border = rowStripeBorders; format = rowStripeFormat; differentialFormats.AddDefaultStyle(format);
            // The row stripe element is linked, and the column stripe format starts as a
            // border-only format.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe }); CellFormat3 columnStripeFormat = new CellFormat3(); columnStripeFormat.AppliedFlags = StyleParts.Border;
            // The left edge takes the same lightened theme 4 color as the row stripes. In this
            // style, row and column stripes share one tint, unlike the two tints used in
            // PivotStyleDark15.
            CellBorders columnStripeBorders = new CellBorders(); BorderEdge columnStripeLeft = default(BorderEdge); columnStripeLeft.LineStyle = BorderLineStyle.Thin; BorderEdge columnStripeRight = default(BorderEdge); columnStripeRight.LineStyle = BorderLineStyle.Thin; columnStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All };
            columnStripeLeft.PartFlags = BorderParts.All; columnStripeBorders.LeftBorder = columnStripeLeft; columnStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; columnStripeRight.PartFlags = BorderParts.All; columnStripeBorders.RightBorder = columnStripeRight; columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right; columnStripeFormat.Border = columnStripeBorders;
            // The column stripe element is linked. The subtotal column fill then uses theme 4
            // darkened by a tint of about -0.25. With the SpreadsheetML rule, a luminance of 0.5
            // becomes about 0.375.
            format = columnStripeFormat; differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe }); CellFormat3 subtotalColumnFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellBorders subtotalColumnBorders = new CellBorders(); BorderEdge subtotalTop = default(BorderEdge); subtotalTop.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalBottom = default(BorderEdge); subtotalBottom.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalLeft = default(BorderEdge); subtotalLeft.LineStyle = BorderLineStyle.Thin;
            // The subtotal box edges use the lighter theme 4 tint (about 0.4), so the lines are
            // lighter than the darker fill they surround.
            BorderEdge subtotalRight = default(BorderEdge); subtotalRight.LineStyle = BorderLineStyle.Thin; subtotalTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; subtotalTop.PartFlags = BorderParts.All; subtotalColumnBorders.TopBorder = subtotalTop; subtotalBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All };
            subtotalBottom.PartFlags = BorderParts.All; subtotalColumnBorders.BottomBorder = subtotalBottom; subtotalLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; subtotalLeft.PartFlags = BorderParts.All; subtotalColumnBorders.LeftBorder = subtotalLeft; subtotalRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All };
            // All four edges are flagged, and AppliedFlags becomes Fill | Border before the add.
            // Registering before this assignment would record a format with no parts marked as
            // applied.
            subtotalRight.PartFlags = BorderParts.All; subtotalColumnBorders.RightBorder = subtotalRight; subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom; subtotalColumnFormat.Border = subtotalColumnBorders; subtotalColumnFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border; format = subtotalColumnFormat; differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            // The subtotal row, like the one in PivotStyleDark15, uses only a bold theme 0 font.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // After the subtotal row element is linked, the column subheading format begins as
            // border-only.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow }); CellFormat3 columnSubheadingFormat = new CellFormat3(); columnSubheadingFormat.AppliedFlags = StyleParts.Border;
            // The column subheading bottom line uses the lighter theme 4 tint shared by the
            // stripes and the subtotal box.
            CellBorders columnSubheadingBorders = new CellBorders(); BorderEdge columnSubheadingBottom = default(BorderEdge); columnSubheadingBottom.LineStyle = BorderLineStyle.Thin; columnSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419d, Flags = ColorParts.All }; columnSubheadingBottom.PartFlags = BorderParts.All;
            columnSubheadingBorders.BottomBorder = columnSubheadingBottom; columnSubheadingBorders.EdgeFlags = BorderEdges.Bottom; columnSubheadingFormat.Border = columnSubheadingBorders; format = columnSubheadingFormat; differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading });
            // The row subheading here is bold text on the darker theme 4 fill. Its AppliedFlags
            // are Font | Fill with no border, unlike the three-part row subheading in
            // PivotStyleDark15.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                }, 
                AppliedFlags = StyleParts.Font | StyleParts.Fill 
            }; 
            // The FirstRowSubheading element is linked to the font-and-fill format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // The second row subheading falls back to a plain bold theme 0 font, with no fill.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            };
            // The SecondRowSubheading element receives its own index, even though its format
            // repeats the subtotal row format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels reuse the bold font-only pattern as a new object.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // This is the eleventh registration of the method, matching the count in the other two
            // builders.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // The completed definition is returned. Its elements point into differentialFormats by
            // position.
            return style;
        }

        /// <summary>
        /// Builds the dark style based on theme index 5. It follows CreatePivotStyleDark16 value
        /// for value, with theme index 5 wherever that method uses 4. A change to one of these two
        /// styles usually needs the same change in the other, apart from that index.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleDark17()
        {
            // The name string is the only definition-level difference from the other two builders;
            // the flags are the same.
            TableStyleDefinition style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark17" };
            // The whole table uses a solid theme 5 fill with no tint and a pale font from the same
            // theme index at a tint of about 0.8.
            CellFormat3 format = new CellFormat3() 
            { 
                Font = new FontStyle2() 
                { 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill 
            }; 
            // The first add of this method. The WholeTable element takes the index of that format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            // The header row again uses the shared bold theme 0 font on a theme 1 fill,
            // independent of theme index 5.
            format = new CellFormat3() 
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The header row element is linked right after its format is added, which keeps the
            // index aligned.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            // The total row format duplicates the header row's settings as its own registered
            // object.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            }; 
            // The TotalRow element is linked. From here on, lines and fills use theme 5 shades.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // The row stripe format contributes borders only.
            CellFormat3 rowStripeFormat = new CellFormat3(); rowStripeFormat.AppliedFlags = StyleParts.Border; CellBorders rowStripeBorders = new CellBorders();
            BorderEdge rowStripeTop = default(BorderEdge); rowStripeTop.LineStyle = BorderLineStyle.Thin; BorderEdge rowStripeBottom = default(BorderEdge); rowStripeBottom.LineStyle = BorderLineStyle.Thin;
            // The top and bottom stripe edges use theme 5 lightened by a tint of about 0.4.
            rowStripeTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; rowStripeTop.PartFlags = BorderParts.All; rowStripeBorders.TopBorder = rowStripeTop; rowStripeBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; rowStripeBottom.PartFlags = BorderParts.All;
            rowStripeBorders.BottomBorder = rowStripeBottom; rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom; rowStripeFormat.Border = rowStripeBorders; format = rowStripeFormat; differentialFormats.AddDefaultStyle(format);
            // The row stripe element is linked, and the column stripe format is started as
            // border-only.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe }); CellFormat3 columnStripeFormat = new CellFormat3(); columnStripeFormat.AppliedFlags = StyleParts.Border;
            // The column stripe left edge shares the row stripe tint. The right edge follows on
            // the next line.
            CellBorders columnStripeBorders = new CellBorders(); BorderEdge columnStripeLeft = default(BorderEdge); columnStripeLeft.LineStyle = BorderLineStyle.Thin; BorderEdge columnStripeRight = default(BorderEdge); columnStripeRight.LineStyle = BorderLineStyle.Thin; columnStripeLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All };
            columnStripeLeft.PartFlags = BorderParts.All; columnStripeBorders.LeftBorder = columnStripeLeft; columnStripeRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; columnStripeRight.PartFlags = BorderParts.All; columnStripeBorders.RightBorder = columnStripeRight; columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right; columnStripeFormat.Border = columnStripeBorders;
            // The column stripe element is linked. The subtotal column fill uses theme 5 darkened
            // by a tint of about -0.25.
            format = columnStripeFormat; differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe }); CellFormat3 subtotalColumnFormat = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellBorders subtotalColumnBorders = new CellBorders(); BorderEdge subtotalTop = default(BorderEdge); subtotalTop.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalBottom = default(BorderEdge); subtotalBottom.LineStyle = BorderLineStyle.Thin; BorderEdge subtotalLeft = default(BorderEdge); subtotalLeft.LineStyle = BorderLineStyle.Thin;
            // The subtotal box edges use the lighter theme 5 tint around the darker fill.
            BorderEdge subtotalRight = default(BorderEdge); subtotalRight.LineStyle = BorderLineStyle.Thin; subtotalTop.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; subtotalTop.PartFlags = BorderParts.All; subtotalColumnBorders.TopBorder = subtotalTop; subtotalBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All };
            subtotalBottom.PartFlags = BorderParts.All; subtotalColumnBorders.BottomBorder = subtotalBottom; subtotalLeft.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; subtotalLeft.PartFlags = BorderParts.All; subtotalColumnBorders.LeftBorder = subtotalLeft; subtotalRight.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All };
            // All four edges are flagged, and AppliedFlags is set to Fill | Border just before the
            // add, so the registered format already has its final flags.
            subtotalRight.PartFlags = BorderParts.All; subtotalColumnBorders.RightBorder = subtotalRight; subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom; subtotalColumnFormat.Border = subtotalColumnBorders; subtotalColumnFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border; format = subtotalColumnFormat; differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });
            // The subtotal row keeps only the bold theme 0 font.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // After the subtotal row element is linked, the column subheading starts as
            // border-only.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow }); CellFormat3 columnSubheadingFormat = new CellFormat3(); columnSubheadingFormat.AppliedFlags = StyleParts.Border;
            // The single bottom line uses the lighter theme 5 tint.
            CellBorders columnSubheadingBorders = new CellBorders(); BorderEdge columnSubheadingBottom = default(BorderEdge); columnSubheadingBottom.LineStyle = BorderLineStyle.Thin; columnSubheadingBottom.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419d, Flags = ColorParts.All }; columnSubheadingBottom.PartFlags = BorderParts.All;
            columnSubheadingBorders.BottomBorder = columnSubheadingBottom; columnSubheadingBorders.EdgeFlags = BorderEdges.Bottom; columnSubheadingFormat.Border = columnSubheadingBorders; format = columnSubheadingFormat; differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading });
            // The row subheading is bold theme 0 text on the darker theme 5 fill, with Font | Fill
            // applied and no border.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                Fill = new PatternFillStyle() 
                { 
                    PatternType = FillPattern.Solid, 
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All }, 
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893d, Flags = ColorParts.All }, 
                    Flags = FillParts.All 
                }, 
                AppliedFlags = StyleParts.Font | StyleParts.Fill 
            }; 
            // The FirstRowSubheading element is linked to this font-and-fill format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            // The second row subheading uses the plain bold font-only format.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // The SecondRowSubheading element receives the index of its own copy of that format.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            // Page field labels take the same bold font-only look as a fresh format object.
            format = new CellFormat3()
            { 
                Font = new FontStyle2() 
                { 
                    Bold = true, 
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All }, 
                    Flags = FontParts.Color | FontParts.Bold 
                }, 
                AppliedFlags = StyleParts.Font 
            }; 
            // This is the eleventh and final registration and element for this style.
            differentialFormats.AddDefaultStyle(format); style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            // The definition is returned with all eleven elements pointing at the formats
            // registered during this call.
            return style;
        }
    }
}
