/*
 * Builds three built-in dark pivot table styles that share one layout and differ only in the theme
 * color index used for fills and borders: 6 for Dark4, 7 for Dark5 and 8 for Dark6. Each builder
 * creates a TableStyleDefinition. Then, for ten table regions in a fixed order, it builds a
 * differential cell format, registers it with the shared differentialFormats collection through
 * AddDefaultStyle, and adds a TableStyleElement2 that points at that format by index. The index is
 * read from DefaultStyleCount right after each registration, so each add and its element must stay
 * paired and in that order. Every call appends ten formats to the shared collection and returns a
 * new definition; none of these methods looks for an existing style of the same name.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds PivotStyleDark4. Every fill and border uses theme color 6 at various tints, and
        /// text uses theme colors 0 and 1. The ten formats are registered one after another, so the
        /// last ten default styles added to differentialFormats are the ones this definition's
        /// elements point at, in the same order as its Elements list.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark4()
        {
            // ShowRowStripes is false even though a SecondRowStripe element is added further down;
            // that stripe format is still built and registered. IsPivot marks the definition as a
            // pivot style, and the pivot-specific element types below (subtotal rows, subheadings,
            // page fields) are added to it.
            var pivotTableStyle = new TableStyleDefinition()
            {
                ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark4"
            };
            // The whole-table format shows theme 1 text on a solid theme 6 fill lightened by a
            // tint near 0.6. Background and Foreground hold the same color, so a solid fill shows
            // that color whichever of the two a reader uses. Under the spreadsheet tint rule, a
            // positive tint raises luminance toward white: a base luminance of 0.5 at tint 0.6
            // ends near 0.5 × 0.4 + 0.6 = 0.8.
            var wholeTableDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color
                }, Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All
                }
            };
            // Only the inner horizontal border is set for the whole table, at a tint near 0.8.
            // That is lighter than the 0.6 fill, so the lines between rows show as pale rules on
            // the tinted body. No outer edges are drawn at this level.
            var wholeTableRegion = new CellBorders();
                wholeTableRegion.HorizontalBorder = new BorderEdge()
                {
                    LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
                };
            // EdgeFlags is kept in step with the edges assigned above: only HorizontalBorder was
            // set, so only Horizontal is flagged. Adding or removing an edge means changing this
            // mask as well.
            wholeTableRegion.EdgeFlags = BorderEdges.Horizontal;

                wholeTableDxf.Border = wholeTableRegion;

            // AppliedFlags records which parts of the format are in force, and here all three
            // parts built above are flagged. Every later format in this file flags exactly the
            // parts it builds and no others.
            wholeTableDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            var dxf = wholeTableDxf;
            // AddDefaultStyle registers the format in the shared collection, and the next line
            // takes DefaultStyleCount - 1 as the element's index, so the two steps must stay
            // adjacent and in this order. Worked example, with each add raising the count by one:
            // if the collection held 20 default styles before this method, WholeTable gets 20,
            // HeaderRow 21, and so on up to PageFieldValues at 29.
            this.differentialFormats.AddDefaultStyle(dxf);
            // TableStyleElement2 ties the element type to its format through DxfIndex. The
            // workbook and the true argument are passed the same way to every element built in
            // this file.
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable
            });
            // The header row has bold theme 0 text on a solid theme 6 fill darkened by a tint near
            // -0.5. The total row and both page-field formats reuse this fill. A negative tint
            // scales luminance down: a base of 0.5 at tint -0.5 ends near 0.5 × 0.5 = 0.25.
            var headerRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            // The header gets two borders. The bottom edge uses theme 6 at tint 0, the untinted
            // color, which is lighter than the darkened fill and marks where the header ends. The
            // inner horizontal edge assigned next uses the fill's own color, so lines between
            // stacked header rows do not stand out against it.
            var headerRowRegion = new CellBorders();
            headerRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            headerRowRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            // Both edges assigned above are flagged together. If Bottom were left out of this
            // mask, the BottomBorder assignment would no longer be reflected in EdgeFlags.
            headerRowRegion.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            headerRowDxf.Border = headerRowRegion;

            headerRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = headerRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow
            });
            // The total row copies the header's font and fill but builds no border. Its
            // AppliedFlags, set inside the initializer rather than afterward, list only Font and
            // Fill to match.
            var totalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            dxf = totalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow
            });
            // Whatever its variable name says, this fill-only format is attached to the
            // SecondRowStripe element below. Its theme 6 tint near 0.4 is darker than the
            // whole-table fill at 0.6, so alternate rows get a deeper band when stripes are shown.
            var firstRowStripeDxf = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Fill
            };
            dxf = firstRowStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            // The element type is SecondRowStripe. No FirstRowStripe element is added in any of
            // the three builders.
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe
            });
            // This border-only format goes to the SecondColumnStripe element. It sets no font or
            // fill, only thin left and right edges at the same pale tint near 0.8 used by the
            // whole-table rules. The empty CellFormat3 is filled in step by step rather than
            // through an initializer.
            var firstColumnStripeDxf = new CellFormat3();
            var firstColumnStripeRegion = new CellBorders();
            firstColumnStripeRegion.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstColumnStripeRegion.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            // Left and Right are flagged to match the two edges assigned; column stripes get no
            // top, bottom or inner edges.
            firstColumnStripeRegion.EdgeFlags = BorderEdges.Left | BorderEdges.Right;

            firstColumnStripeDxf.Border = firstColumnStripeRegion;

            // Border is the only part built, so it is the only part flagged.
            firstColumnStripeDxf.AppliedFlags = StyleParts.Border;
            dxf = firstColumnStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe
            });
            // The first subtotal row has bold theme 1 text, the same color as the whole-table
            // text, and builds no fill of its own. Only the bold weight and a pale bottom rule at
            // a tint near 0.8 set it apart.
            var firstSubtotalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }
            };
            var firstSubtotalRowRegion = new CellBorders();
            firstSubtotalRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstSubtotalRowRegion.EdgeFlags = BorderEdges.Bottom;

            firstSubtotalRowDxf.Border = firstSubtotalRowRegion;

            // Only Font and Border are flagged, matching the two parts built; this format has no
            // Fill.
            firstSubtotalRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Border;
            dxf = firstSubtotalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The first row subheading has bold theme 1 text on the palest fill in the style, a
            // tint near 0.8, framed by top and bottom edges at a tint near 0.4. This reverses the
            // pairing used by the stripes, where tint 0.4 fills rows and tint 0.8 draws the column
            // rules.
            var firstRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var firstRowSubheadingRegion = new CellBorders();
            firstRowSubheadingRegion.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstRowSubheadingRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            // Top and Bottom are flagged to match the two edges set; the subheading gets no inner
            // horizontal or side edges.
            firstRowSubheadingRegion.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;

            firstRowSubheadingDxf.Border = firstRowSubheadingRegion;

            // Font, Fill and Border are all built for this element, so all three are applied.
            firstRowSubheadingDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = firstRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second row subheading carries only bold theme 1 text, with no fill and no
            // border, and its AppliedFlags in the initializer name Font alone. It is the plainest
            // of the ten formats.
            var secondRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, AppliedFlags = StyleParts.Font
            };
            dxf = secondRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels reuse the header's bold theme 0 text and darkened fill. They
            // take only the inner horizontal edge in the fill color, without the header's untinted
            // bottom rule.
            var pageFieldLabelsDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldLabelsRegion = new CellBorders();
            pageFieldLabelsRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldLabelsRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldLabelsDxf.Border = pageFieldLabelsRegion;

            pageFieldLabelsDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldLabelsDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values match the labels in fill and border. The only difference is
            // the font, whose Flags name Color alone, so the values are not bold.
            var pageFieldValuesDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldValuesRegion = new CellBorders();
            pageFieldValuesRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldValuesRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldValuesDxf.Border = pageFieldValuesRegion;

            pageFieldValuesDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldValuesDxf;
            // This is the last of the ten registrations. With the example start of 20 above, this
            // format sits at index 29 and DefaultStyleCount ends at 30.
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues
            });

            // The returned definition holds ten elements, WholeTable first and PageFieldValues
            // last, each pointing at one of the formats just registered.
            return pivotTableStyle;
        }

        /// <summary>
        /// Builds PivotStyleDark5 with the same ten elements, order, tints, fonts and flags as
        /// Dark4; only the theme color for fills and borders changes, from 6 to 7. The three
        /// builders keep separate literals, so a layout change made to one style has to be repeated
        /// in the other two to keep them alike.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark5()
        {
            // Only the Name differs from Dark4's definition settings; ShowRowStripes is false here
            // as well.
            var pivotTableStyle = new TableStyleDefinition()
            {
                ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark5"
            };
            // The whole-table format shows theme 1 text on theme 7 at a tint near 0.6. Text colors
            // stay the same across the three builders; only the theme index of fills and borders
            // moves.
            var wholeTableDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color
                }, Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All
                }
            };
            // Pale inner horizontal rules use theme 7 at a tint near 0.8, and Horizontal is the
            // only edge flagged for them.
            var wholeTableRegion = new CellBorders();
            wholeTableRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            wholeTableRegion.EdgeFlags = BorderEdges.Horizontal;

            wholeTableDxf.Border = wholeTableRegion;
            // All three parts built for the whole table are applied, as in Dark4.
            wholeTableDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            var dxf = wholeTableDxf;
            // Registration continues from wherever the collection stands. If Dark4 was built just
            // before on the same builder and took indices 20 to 29, this WholeTable format lands
            // at 30 and every Dark5 index sits ten above its Dark4 counterpart.
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable
            });
            // The header has bold theme 0 text on a solid theme 7 fill darkened at a tint near
            // -0.5.
            var headerRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var headerRowRegion = new CellBorders();
            // The bottom edge uses untinted theme 7. The inner horizontal edge assigned next
            // matches the darkened fill color.
            headerRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            headerRowRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            headerRowRegion.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            headerRowDxf.Border = headerRowRegion;
            headerRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = headerRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow
            });
            // The total row keeps the header's font and fill, builds no border, and flags Font and
            // Fill in its initializer.
            var totalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            dxf = totalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow
            });
            // This fill-only format at a theme 7 tint near 0.4 is registered for SecondRowStripe,
            // not for a first-stripe element.
            var firstRowStripeDxf = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Fill
            };
            dxf = firstRowStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe
            });
            // This border-only format for SecondColumnStripe has left and right edges at a theme 7
            // tint near 0.8.
            var firstColumnStripeDxf = new CellFormat3();
            var firstColumnStripeRegion = new CellBorders();
            firstColumnStripeRegion.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstColumnStripeRegion.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstColumnStripeRegion.EdgeFlags = BorderEdges.Left | BorderEdges.Right;

            firstColumnStripeDxf.Border = firstColumnStripeRegion;
            firstColumnStripeDxf.AppliedFlags = StyleParts.Border;
            dxf = firstColumnStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe
            });
            // The subtotal row has bold theme 1 text and no fill. Its AppliedFlags, set after the
            // border is attached, list Font and Border.
            var firstSubtotalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }
            };
            var firstSubtotalRowRegion = new CellBorders();
            firstSubtotalRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstSubtotalRowRegion.EdgeFlags = BorderEdges.Bottom;

            firstSubtotalRowDxf.Border = firstSubtotalRowRegion;
            firstSubtotalRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Border;
            dxf = firstSubtotalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The row subheading has a fill at a tint near 0.8 with top and bottom edges at a tint
            // near 0.4, all drawn from theme 7.
            var firstRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var firstRowSubheadingRegion = new CellBorders();
            firstRowSubheadingRegion.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstRowSubheadingRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstRowSubheadingRegion.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;

            firstRowSubheadingDxf.Border = firstRowSubheadingRegion;
            firstRowSubheadingDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = firstRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second subheading level is plain bold theme 1 text, with Font as the only
            // applied part.
            var secondRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, AppliedFlags = StyleParts.Font
            };
            dxf = secondRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels have bold theme 0 text on the darkened theme 7 fill, with a
            // matching inner horizontal edge.
            var pageFieldLabelsDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldLabelsRegion = new CellBorders();
            pageFieldLabelsRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldLabelsRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldLabelsDxf.Border = pageFieldLabelsRegion;
            pageFieldLabelsDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldLabelsDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values match the labels except that the font flags name Color only,
            // so they are not bold.
            var pageFieldValuesDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldValuesRegion = new CellBorders();
            pageFieldValuesRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldValuesRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldValuesDxf.Border = pageFieldValuesRegion;
            pageFieldValuesDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldValuesDxf;
            // This is the tenth and last registration for Dark5; in the running example it takes
            // index 39.
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues
            });

            // Returns the ten Dark5 elements in the same order used by Dark4.
            return pivotTableStyle;
        }

        /// <summary>
        /// Builds PivotStyleDark6, the third copy of the layout, with theme color 8 for every fill
        /// and border and theme 0 and 1 for text as before. Its ten formats are registered after
        /// whatever the collection already holds, so calling Dark4, Dark5 and Dark6 in turn on one
        /// builder uses thirty consecutive default-style indices.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleDark6()
        {
            // The header settings match Dark4 and Dark5 apart from the name.
            var pivotTableStyle = new TableStyleDefinition()
            {
                ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark6"
            };
            // The whole-table format shows theme 1 text on a solid theme 8 fill at a tint near
            // 0.6, with Background and Foreground equal.
            var wholeTableDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color
                }, Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All
                }
            };
            // The whole table gets inner horizontal edges only, at a theme 8 tint near 0.8.
            var wholeTableRegion = new CellBorders();
            wholeTableRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            wholeTableRegion.EdgeFlags = BorderEdges.Horizontal;

            wholeTableDxf.Border = wholeTableRegion;
            wholeTableDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            var dxf = wholeTableDxf;
            // Continuing the running example, with Dark4 on 20 to 29 and Dark5 on 30 to 39, this
            // add raises DefaultStyleCount to 41, so the element below gets DxfIndex 40.
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable
            });
            // The header has bold theme 0 text on theme 8 darkened at a tint near -0.5. The total
            // row and both page-field formats below share this fill.
            var headerRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var headerRowRegion = new CellBorders();
            // The bottom edge uses untinted theme 8, and the inner horizontal edge uses the
            // darkened fill color. Both are flagged together on the EdgeFlags line.
            headerRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            headerRowRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            headerRowRegion.EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal;
            headerRowDxf.Border = headerRowRegion;
            headerRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = headerRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow
            });
            // The total row keeps the header's font and fill and builds no border.
            var totalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            dxf = totalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow
            });
            // This fill-only stripe format at a theme 8 tint near 0.4 is attached to
            // SecondRowStripe.
            var firstRowStripeDxf = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }, AppliedFlags = StyleParts.Fill
            };
            dxf = firstRowStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe
            });
            // This format has left and right edges only, at a tint near 0.8, for
            // SecondColumnStripe. It builds no font or fill, so Border is its one applied part.
            var firstColumnStripeDxf = new CellFormat3();
            var firstColumnStripeRegion = new CellBorders();
            firstColumnStripeRegion.LeftBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstColumnStripeRegion.RightBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstColumnStripeRegion.EdgeFlags = BorderEdges.Left | BorderEdges.Right;

            firstColumnStripeDxf.Border = firstColumnStripeRegion;
            firstColumnStripeDxf.AppliedFlags = StyleParts.Border;
            dxf = firstColumnStripeDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe
            });
            // The subtotal row has bold theme 1 text with a pale theme 8 bottom rule and no fill.
            var firstSubtotalRowDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }
            };
            var firstSubtotalRowRegion = new CellBorders();
            firstSubtotalRowRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstSubtotalRowRegion.EdgeFlags = BorderEdges.Bottom;

            firstSubtotalRowDxf.Border = firstSubtotalRowRegion;
            firstSubtotalRowDxf.AppliedFlags = StyleParts.Font | StyleParts.Border;
            dxf = firstSubtotalRowDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // The first subheading has the palest theme 8 fill, at a tint near 0.8, edged above
            // and below at a tint near 0.4.
            var firstRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var firstRowSubheadingRegion = new CellBorders();
            firstRowSubheadingRegion.TopBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstRowSubheadingRegion.BottomBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All
            };
            firstRowSubheadingRegion.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;

            firstRowSubheadingDxf.Border = firstRowSubheadingRegion;
            firstRowSubheadingDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = firstRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading
            });
            // The second subheading is a bold theme 1 font alone, with no fill or border.
            var secondRowSubheadingDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, AppliedFlags = StyleParts.Font
            };
            dxf = secondRowSubheadingDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading
            });
            // The page field labels copy the header's font and fill and take only the inner
            // horizontal edge.
            var pageFieldLabelsDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldLabelsRegion = new CellBorders();
            pageFieldLabelsRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldLabelsRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldLabelsDxf.Border = pageFieldLabelsRegion;
            pageFieldLabelsDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldLabelsDxf;
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels
            });
            // The page field values are the non-bold form of the labels, with the same darkened
            // fill and edge.
            var pageFieldValuesDxf = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color,
                }, Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All
                }
            };
            var pageFieldValuesRegion = new CellBorders();
            pageFieldValuesRegion.HorizontalBorder = new BorderEdge()
            {
                LineStyle = BorderLineStyle.Thin,
                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.499984740745262, Flags = ColorParts.All },
                PartFlags = BorderParts.All
            };
            pageFieldValuesRegion.EdgeFlags = BorderEdges.Horizontal;

            pageFieldValuesDxf.Border = pageFieldValuesRegion;
            pageFieldValuesDxf.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            dxf = pageFieldValuesDxf;
            // This is the last registration; in the running example it takes index 49 and leaves
            // DefaultStyleCount at 50.
            this.differentialFormats.AddDefaultStyle(dxf);
            pivotTableStyle.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues
            });

            // Returns the Dark6 definition with its ten elements in the shared order.
            return pivotTableStyle;
        }
    }
}
