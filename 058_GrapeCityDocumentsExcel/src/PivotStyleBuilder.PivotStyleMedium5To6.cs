/*
 * Builds two pivot table style definitions, PivotStyleMedium5 and PivotStyleMedium6, out of
 * differential formats. Each method fills one CellFormat3 per pivot area with theme-based font,
 * fill and border settings, passes it to the shared differentialFormats collection through
 * AddDefaultStyle, and then adds a TableStyleElement2 that points back at it through DxfIndex.
 * Each DefaultStyleCount - 1 read comes directly after the AddDefaultStyle call for the same area,
 * so one area's steps must not be reordered or interleaved with another area's. The two methods
 * differ only in the theme slot used for the tinted colors: 7 for Medium5 and 8 for Medium6.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        #region table styles
        /// <summary>
        /// Returns a new definition with thirteen elements, WholeTable through PageFieldValues, and
        /// makes thirteen AddDefaultStyle calls along the way, so every call of this method hands a
        /// fresh set of formats to differentialFormats. All colors are theme references with tints,
        /// so the final shades depend on the workbook theme. Under the SpreadsheetML tint rule a
        /// negative tint scales luminance down, so −0.25 leaves about 75% of it. A positive tint
        /// moves the color toward white, so 0.8 keeps 20% of the base luminance and adds 80% of
        /// full.
        /// </summary>
        private TableStyleDefinition BuildMedium5Style2()
        {
            // IsPivot marks this as a pivot style. ShowRowStripes is false even though a
            // FirstRowStripe element is still defined further down, so the stripe format exists
            // while the flag is off.
            TableStyleDefinition style = new TableStyleDefinition
            {
                Name = "PivotStyleMedium5",
                IsPivot = true,
                ShowRowStripes = false
            };

            // Base format for the whole pivot area. Only the font color is given, as theme slot 1
            // with no tint. FontParts.Color in Flags records that color is the only font property
            // set here; size, name and bold are not set.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
            };
            // Thin horizontal lines between rows, in slot 7 with tint 0.8, which is 80% of the way
            // toward white and so a pale shade. EdgeFlags names only Horizontal, matching the
            // single edge that is filled in.
            wholeTable.Border = new CellBorders
            {
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Horizontal,
            };
            // AppliedFlags lists exactly the parts assigned above, Font and Border. Every format
            // in this file keeps these flags in step with the parts it sets, so a part added to a
            // format should get its StyleParts flag too.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            #region WholeTable
            // The format is registered before the element is built, because the next statement
            // reads DefaultStyleCount - 1 to find its index. That value names this format only
            // when the read follows the add with no other add in between. For example, if the add
            // raises the count from 40 to 41, the whole-table element gets index 40.
            differentialFormats.AddDefaultStyle(wholeTable);
            // Each element ties one area type to one differential format by index, and elements
            // are added in the same order as their formats, one per area type.
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            #endregion

            // Header row: slot 0 text over a solid fill of slot 7 darkened by tint −0.25, which
            // gives about 75% of its luminance. Background and Foreground carry the same color, so
            // the solid fill shows that shade whichever of the two is read.
            var headerRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The inner horizontal lines of the header use the same darkened shade as its fill.
            // This makes them match the band instead of showing as the pale lines used for the
            // whole table.
            headerRow.Border = new CellBorders
            {
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Horizontal,
            };
            // Font, Fill and Border are all flagged because all three were set. Only this format
            // and FirstRowSubheading carry all three parts in this method.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            #region HeaderRow
            // Same add-then-read pairing as the whole-table area, so the header element indexes
            // the format registered on this line.
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            #endregion

            // Grand total row: bold text in slot 1, with both Color and Bold named in the font
            // Flags. No fill is set, and Fill is accordingly left out of AppliedFlags below.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            // A double line on the top edge only sets the total row apart. It uses the darker
            // −0.25 shade of slot 7, the same shade as the header fill.
            totalRow.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            #region TotalRow
            // The total row format is registered right before its element, keeping the index
            // pairing intact.
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            #endregion

            // The row stripe format starts empty and gets only borders: thin top, bottom and inner
            // horizontal lines, all in the darkened slot 7 shade. The definition's ShowRowStripes
            // is false, so these lines are defined while the stripe flag is off.
            var firstRowStripe = new CellFormat3();
            firstRowStripe.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
            };
            // Only Border is flagged because no font or fill was assigned to the stripe.
            firstRowStripe.AppliedFlags = StyleParts.Border;
            #region FirstRowStripe
            differentialFormats.AddDefaultStyle(firstRowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            #endregion

            // The column stripe puts thin left and right lines in the same darkened shade. Unlike
            // the row stripe it has no inner edge, so EdgeFlags names just Left and Right.
            var firstColumnStripe = new CellFormat3();
            firstColumnStripe.Border = new CellBorders
            {
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right,
            };
            firstColumnStripe.AppliedFlags = StyleParts.Border;
            #region FirstColumnStripe
            differentialFormats.AddDefaultStyle(firstColumnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            #endregion

            #region FirstHeaderCell
            // The first header cell gets bold slot 0 text and nothing else. Here AppliedFlags is
            // set inside the initializer instead of afterwards, which gives the same result
            // because no part is assigned later.
            var firstHeaderCell = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            // Registered and then linked by index like every other area; its element must stay
            // directly after this call.
            differentialFormats.AddDefaultStyle(firstHeaderCell);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });
            #endregion

            #region FirstSubtotalRow
            // First subtotal level: bold slot 0 text on a solid fill of slot 7 lightened by tint
            // 0.4, or 40% toward white. No border is set, so only Font and Fill are flagged.
            var firstSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            // The subtotal format must be registered before the next line reads the count, as with
            // every area in this method.
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            #endregion

            #region SecondSubtotalRow
            // The second subtotal level does not use slot 7. It has bold slot 1 text over slot 0
            // darkened by tint −0.15, which keeps about 85% of the luminance. This format is
            // identical in both methods and does not follow the slot 7/8 switch.
            var secondSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            // Adds the second subtotal format; its element indexes it through the count read next.
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            #endregion

            // The first column subheading gets only a bottom line, in slot 7 at tint 0.6. That
            // lies between the 0.4 subtotal fill and the 0.8 grid lines in lightness.
            var firstColumnSubheading = new CellFormat3();
            firstColumnSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };
            firstColumnSubheading.AppliedFlags = StyleParts.Border;
            #region FirstColumnSubheading
            differentialFormats.AddDefaultStyle(firstColumnSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnSubheading
            });
            #endregion

            // The first row subheading reuses the first subtotal's colors without bold: slot 0
            // text on the tint 0.4 fill of slot 7. Its font Flags names only Color, so boldness is
            // not set by this format.
            var firstRowSubheading = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The two edges use different shades. The bottom line has the pale 0.8 tint, while the
            // inner horizontal lines use the same 0.4 tint as the fill, so lines inside the band
            // match it and only its lower edge is lighter.
            firstRowSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal,
            };
            // All three parts are flagged, matching the font, fill and border set above.
            firstRowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            #region FirstRowSubheading
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            #endregion

            // Second row subheading: only a solid fill of slot 7 at tint 0.8 is set. No font is
            // given, and Font is left out of its AppliedFlags.
            var secondRowSubheading = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The bottom line uses slot 7 with tint 0, the plain theme color. Every other slot 7
            // color in this method has a tint.
            secondRowSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };
            // Fill and Border only, matching the two parts assigned.
            secondRowSubheading.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            #region SecondRowSubheading
            differentialFormats.AddDefaultStyle(secondRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            #endregion

            // The report filter labels and values get identical formats: thin top and bottom lines
            // in the pale 0.8 tint, with no font or fill. They are built as two separate
            // CellFormat3 objects and registered with two calls, and each element reads its own
            // index.
            var pageFieldLabels = new CellFormat3();
            pageFieldLabels.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldLabels.AppliedFlags = StyleParts.Border;
            #region PageFieldLabels
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            #endregion
            // The values format mirrors the labels format line for line. Editing one without the
            // other makes the filter labels and values look different.
            var pageFieldValues = new CellFormat3();
            pageFieldValues.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldValues.AppliedFlags = StyleParts.Border;
            #region PageFieldValues
            differentialFormats.AddDefaultStyle(pageFieldValues);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            #endregion
            // The elements of the returned definition refer to formats by their index in
            // differentialFormats, so the definition is only meaningful together with that
            // collection.
            return style;
        }

        /// <summary>
        /// Builds the same thirteen elements as BuildMedium5Style2, with the same flags, line
        /// styles and tints, but uses theme slot 8 instead of slot 7 for every tinted color. Slots
        /// 0 and 1 stay as they are. A layout change in one method needs the matching change in the
        /// other to keep the pair consistent.
        /// </summary>
        private TableStyleDefinition BuildMedium6Style2()
        {
            // Only the name differs from the Medium5 definition; ShowRowStripes is false here as
            // well.
            TableStyleDefinition style = new TableStyleDefinition
            {
                Name = "PivotStyleMedium6",
                IsPivot = true,
                ShowRowStripes = false
            };

            // The whole-table font keeps the slot 1 color used in Medium5; only the border below
            // switches to slot 8.
            var wholeTable = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
            };

            // Pale horizontal row lines in slot 8 at tint 0.8, the counterpart of the slot 7 lines
            // in Medium5.
            wholeTable.Border = new CellBorders
            {
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Horizontal,
            };
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
            #region WholeTable
            // Registration first, then the element reads DefaultStyleCount - 1 to name this
            // format.
            differentialFormats.AddDefaultStyle(wholeTable);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            #endregion

            // Header row: slot 0 text over slot 8 darkened by tint −0.25, with Background and
            // Foreground kept equal.
            var headerRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The inner header lines use the fill's own darkened shade, as in Medium5.
            headerRow.Border = new CellBorders
            {
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Horizontal,
            };
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            #region HeaderRow
            // Same add-then-read pairing, so the header element indexes the format added here.
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            #endregion

            // Bold slot 1 total text, unchanged from Medium5 because it does not use the slot 7/8
            // color.
            var totalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            // A double top line in darkened slot 8 sets the total row apart.
            totalRow.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top,
            };
            totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            #region TotalRow
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            #endregion

            // The row stripe borders use darkened slot 8 on the top, bottom and inner horizontal
            // edges. They are defined even though ShowRowStripes is false.
            var firstRowStripe = new CellFormat3();
            firstRowStripe.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
            };
            firstRowStripe.AppliedFlags = StyleParts.Border;
            #region FirstRowStripe
            differentialFormats.AddDefaultStyle(firstRowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            #endregion

            // Column stripe lines on the left and right edges only, in the same darkened slot 8
            // shade.
            var firstColumnStripe = new CellFormat3();
            firstColumnStripe.Border = new CellBorders
            {
                LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right,
            };
            firstColumnStripe.AppliedFlags = StyleParts.Border;
            #region FirstColumnStripe
            differentialFormats.AddDefaultStyle(firstColumnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            #endregion

            #region FirstHeaderCell
            // The first header cell is identical to Medium5: bold slot 0 text and no theme slot 8
            // color.
            var firstHeaderCell = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(firstHeaderCell);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });
            #endregion

            #region FirstSubtotalRow
            // The first subtotal fill uses slot 8 at tint 0.4 behind bold slot 0 text.
            var firstSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            #endregion

            #region SecondSubtotalRow
            // Identical to the Medium5 second subtotal: bold slot 1 text over slot 0 at tint
            // −0.15.
            var secondSubtotalRow = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            #endregion

            // A bottom line only, in slot 8 at tint 0.6.
            var firstColumnSubheading = new CellFormat3();
            firstColumnSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };
            firstColumnSubheading.AppliedFlags = StyleParts.Border;
            #region FirstColumnSubheading
            differentialFormats.AddDefaultStyle(firstColumnSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnSubheading
            });
            #endregion

            // Slot 0 text on the tint 0.4 fill of slot 8, without bold.
            var firstRowSubheading = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The bottom line has the pale 0.8 tint, and the inner lines match the 0.4 fill.
            firstRowSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal,
            };
            firstRowSubheading.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

            #region FirstRowSubheading
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            #endregion

            // A pale slot 8 fill at tint 0.8 with no font part.
            var secondRowSubheading = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The bottom line uses the plain slot 8 color with tint 0.
            secondRowSubheading.Border = new CellBorders
            {
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0d, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Bottom,
            };
            secondRowSubheading.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            #region SecondRowSubheading
            differentialFormats.AddDefaultStyle(secondRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            #endregion

            // The filter label lines are thin top and bottom edges in pale slot 8.
            var pageFieldLabels = new CellFormat3();
            pageFieldLabels.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldLabels.AppliedFlags = StyleParts.Border;
            #region PageFieldLabels
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            #endregion

            // Mirrors the label format exactly, as in Medium5; keep the two in step.
            var pageFieldValues = new CellFormat3();
            pageFieldValues.Border = new CellBorders
            {
                TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldValues.AppliedFlags = StyleParts.Border;
            #region PageFieldValues
            differentialFormats.AddDefaultStyle(pageFieldValues);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            #endregion
            // As with Medium5, the elements only make sense together with the formats registered
            // in differentialFormats above.
            return style;
        }
        #endregion table styles
    }
}
