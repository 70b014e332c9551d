/*
 * Builds four built-in style definitions: three dark table styles and one light pivot style. Each
 * method creates a named TableStyleDefinition. For each table region it then builds a CellFormat3,
 * appends it to the shared differentialFormats collection through AddDefaultStyle, and adds a
 * TableStyleElement2 whose DxfIndex is DefaultStyleCount minus one, read right after that append.
 * The element is therefore tied to the last default style, the one just added, so the add must
 * always come before the index is read. Every call appends fresh formats and elements built
 * against the shared workbook field, and nothing here checks for entries already present.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns the TableStyleDark9 definition with seven elements: whole table, header row,
        /// total row, first column, last column, row stripe and column stripe. Body and stripe
        /// fills use theme slot 4, and the header fill uses slot 5. If DefaultStyleCount was 12
        /// before the call and each add grows it by one, the elements get DxfIndex 12 through 18 in
        /// that order and the count ends at 19.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark9()
        {
            // Only the name is set here. ShowRowStripes and IsPivot keep whatever values
            // TableStyleDefinition gives them by default, unlike the pivot style below, which sets
            // both explicitly.
            TableStyleDefinition style = new TableStyleDefinition
            {
                Name = "TableStyleDark9"
            };

            #region 1

            {
                // The solid fill sets Background and Foreground to the same theme slot and tint,
                // so both color slots agree whichever one is read later. AppliedFlags names only
                // Fill, so this format defines no font or border of its own.
                CellFormat3 wholeTableFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                // This append makes the format the last default style, and the DxfIndex computed
                // on the next statement depends on exactly that.
                differentialFormats.AddDefaultStyle(wholeTableFormat);

                // DxfIndex is the zero-based position of the last default style, count minus one.
                // With a count of 13 after the add, the index is 12. Swapping these two statements
                // would point the element at the format added before it, or at -1 if the
                // collection had been empty.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }

            #endregion
            #region 2

            {
                // The header sets two parts: a font color of theme slot 0 with no tint, and a
                // solid fill of theme slot 5. AppliedFlags therefore combines Font and Fill.
                // FontParts.Color alone means bold and other font attributes are left undefined by
                // this format.
                CellFormat3 headerRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(headerRowFormat);

                // The header takes the next position after the whole-table format because the
                // count grew in the add just above. Element order in style.Elements follows the
                // order of these regions.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }

            #endregion
            #region 3

            {
                // The total row uses bold theme slot 1 text and a double top border in the same
                // theme color. EdgeFlags lists only Top, so TopBorder is the only edge carrying
                // data. AppliedFlags pairs Font with Border and leaves Fill out.
                var totalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },

                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(totalRowFormat);

                // The total row element gets its own index even though its font matches the first
                // and last column formats; no sharing of identical formats happens here.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }

            #endregion
            #region 4

            {
                // The first column and last column carry identical bold theme slot 1 fonts but are
                // separate CellFormat3 objects. Each is appended on its own, so they take two
                // distinct DxfIndex values instead of sharing one.
                var firstColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(firstColumnFormat);

                // Changing the first-column look alone means editing only this format, since the
                // last column has its own copy.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }

            #endregion
            #region 5

            {
                var lastColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(lastColumnFormat);

                // The last column's index is one higher than the first column's, so reordering
                // these regions changes which positions each element receives.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }

            #endregion
            #region 6

            {
                // The row stripe uses the same theme slot 4 as the whole table but with tint
                // 0.599993896298105 instead of 0.799981688894314. Under the spreadsheet tint rule,
                // a positive tint moves luminance toward white as L*(1-tint)+tint. For a base
                // luminance of 0.4, the body becomes about 0.4*0.2+0.8 = 0.88 and the stripe about
                // 0.4*0.4+0.6 = 0.76, so the stripe is the darker band.
                var firstRowStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstRowStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }

            #endregion
            #region 7

            {
                // The column stripe repeats the row stripe fill exactly, and only the ElementType
                // set below differs. Changing one stripe color means editing both formats.
                var firstColumnStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstColumnStripeFormat);

                // This is the seventh and last append in this method, so it holds the highest
                // index of the seven.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }

            #endregion

            // The returned definition holds seven elements with consecutive DxfIndex values, in
            // the order the formats were appended.
            return style;
        }

        /// <summary>
        /// Returns TableStyleDark10 with the same seven-element layout and order as Dark9. Only the
        /// fill theme slots differ: 6 for the body and stripes, 7 for the header. Every font,
        /// border and tint value matches Dark9 element for element, and a call appends seven more
        /// formats to differentialFormats.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark10()
        {
            // Apart from this name, the fill theme slots are the only thing that sets this
            // definition apart from the other two dark styles.
            TableStyleDefinition style = new TableStyleDefinition
            {
                Name = "TableStyleDark10"
            };

            #region 1

            {
                // The whole-table fill keeps the lighter tint 0.799981688894314, now applied to
                // theme slot 6.
                CellFormat3 wholeTableFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                // As in every region, this add and the index read below work as a pair. A new
                // region needs both statements, in this order, for its index to stay in step.
                differentialFormats.AddDefaultStyle(wholeTableFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }

            #endregion
            #region 2

            {
                // The header font stays at theme slot 0 while the fill moves to slot 7. In all
                // three dark styles the font color does not follow the header fill slot.
                CellFormat3 headerRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(headerRowFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }

            #endregion
            #region 3

            {
                // The total-row border is a single top edge. PartFlags = BorderParts.All marks
                // both its double line style and its color as set.
                var totalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(totalRowFormat);

                // The total row again takes the third position among this method's appends,
                // matching Dark9's element order.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }

            #endregion
            #region 4

            {
                // The first column is bold theme slot 1 with no fill, the same as in Dark9, so
                // only Font appears in AppliedFlags.
                var firstColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(firstColumnFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }

            #endregion
            #region 5

            {
                var lastColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(lastColumnFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }

            #endregion
            #region 6

            {
                // The stripe tint is the lower of the two positive tints, as in Dark9, with the
                // theme slot changed to 6. This keeps the stripe darker than the whole-table fill
                // in the same proportion.
                var firstRowStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstRowStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }

            #endregion
            #region 7

            {
                // The column stripe is an exact copy of the row stripe format, held as a separate
                // object with its own index.
                var firstColumnStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstColumnStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }

            #endregion

            // This returns seven elements. Each call appends seven more default styles, so calling
            // the method twice would leave two sets in differentialFormats.
            return style;
        }

        /// <summary>
        /// Returns TableStyleDark11 with the same seven elements, fonts, borders and tints as the
        /// other dark styles. The fill theme slots become 8 for the body and stripes and 9 for the
        /// header. Each call appends seven formats to differentialFormats.
        /// </summary>
        private TableStyleDefinition CreateTableStyleDark11()
        {
            // Across the three dark styles the body slot steps 4, 6, 8 and the header slot steps
            // 5, 7, 9. In each style the header slot is the body slot plus one.
            TableStyleDefinition style = new TableStyleDefinition
            {
                Name = "TableStyleDark11"
            };

            #region 1

            {
                // The whole table is a solid theme slot 8 fill at tint 0.799981688894314. As in
                // the other dark styles, it defines no font or border.
                CellFormat3 wholeTableFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(wholeTableFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }

            #endregion
            #region 2

            {
                // The header pairs a theme slot 0 font with a slot 9 fill, following the
                // body-plus-one pattern of the other dark styles.
                CellFormat3 headerRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(headerRowFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }

            #endregion
            #region 3

            {
                // The total row is unchanged from the other dark styles: bold theme slot 1 text
                // and a double top border in the same color.
                var totalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Double, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(totalRowFormat);

                // The index is read immediately after the add, so it names the total-row format
                // and not the header format appended before it.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }

            #endregion
            #region 4

            {
                var firstColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(firstColumnFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }

            #endregion
            #region 5

            {
                var lastColumnFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(lastColumnFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }

            #endregion
            #region 6

            {
                // The row stripe uses theme slot 8 at tint 0.599993896298105. This is darker than
                // the whole-table fill for the same reason worked through for Dark9.
                var firstRowStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstRowStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }

            #endregion
            #region 7

            {
                // The column stripe duplicates the row stripe fill on slot 8. It is added last, so
                // it takes the highest of this method's seven indexes.
                var firstColumnStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    AppliedFlags = StyleParts.Fill
                };
                differentialFormats.AddDefaultStyle(firstColumnStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }

            #endregion

            // This returns the completed dark definition. Its elements reference formats by
            // position, so their meaning depends on differentialFormats not being reordered
            // afterwards.
            return style;
        }

        /// <summary>
        /// Returns the PivotStyleLight1 definition. It differs from the dark table styles in three
        /// ways: it is marked as a pivot style, it turns row stripes off, and it carries eleven
        /// elements, adding subtotal rows, row subheadings, page field labels and page field
        /// values. It relies mostly on fonts and borders, with fills only on the total row and the
        /// two stripes. Each call appends eleven formats to differentialFormats.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleLight1()
        {
            // ShowRowStripes is set to false even though a row stripe element is still defined
            // below. The stripe format exists in the definition while this flag records row
            // stripes as off.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight1"
            };

            #region 1

            {
                // The whole-table format sets a theme slot 1 font color and only a thin horizontal
                // inner border. That border is theme slot 0 darkened by tint -0.149998474074526.
                // EdgeFlags = Horizontal means HorizontalBorder is the only edge with data, and no
                // outer edges are defined at this level.
                CellFormat3 wholeTableFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Horizontal,
                        HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(wholeTableFormat);

                // The whole table takes the first of this method's eleven positions. With a count
                // of 20 after the add, its index is 19.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }

            #endregion
            #region 2

            {
                // The header row is bold and has thin top and bottom lines in theme slot 1
                // lightened by tint 0.499984740745262. Both edges are listed in EdgeFlags, and
                // each BorderEdge is a separate object even though the two hold the same values.
                var headerRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(headerRowFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }

            #endregion
            #region 3

            {
                // The total row is the only format in this style that sets Font, Fill and Border
                // together, and AppliedFlags lists all three. Its fill is theme slot 0 with no
                // tint. Its top and bottom lines repeat the header's thin lightened slot 1 border.
                var totalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(totalRowFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }

            #endregion
            #region 4

            {
                // The row stripe uses theme slot 0 darkened by tint -0.149998474074526 for its
                // fill and by -0.349986266670736 for its top and bottom lines. A negative tint
                // scales luminance as L*(1+tint). From a luminance of 1.0, the fill lands near
                // 0.85 and the lines near 0.65, so the lines are darker than the band.
                var firstRowStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Fill | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(firstRowStripeFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }

            #endregion
            #region 5

            {
                // The column stripe has the same fill as the row stripe but sets all six edges:
                // outer Left, Right, Top and Bottom plus inner Horizontal and Vertical. All six
                // are thin lines at the darker tint. EdgeFlags lists each of the six, matching the
                // six BorderEdge objects assigned.
                var firstColumnStripeFormat = new CellFormat3
                {
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                        Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                        Flags = FillParts.All
                    },
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        HorizontalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        VerticalBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Fill | StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(firstColumnStripeFormat);

                // This takes the fifth position here, coming after the row stripe and before the
                // subtotal formats.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }

            #endregion
            #region 6

            {
                // The first subtotal row and the first row subheading use bold theme slot 1 text
                // at tint 0. Their second-level counterparts use the same slot lightened by tint
                // 0.499984740745262. The second level is therefore drawn lighter than the first,
                // while every level stays bold.
                var firstSubtotalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(firstSubtotalRowFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
            }

            #endregion
            #region 7

            {
                // With tint 0.499984740745262 on a base luminance of 0.0, L*(1-tint)+tint gives
                // about 0.5. A base of that luminance would be drawn at a mid tone.
                var secondSubtotalRowFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(secondSubtotalRowFormat);

                // The second subtotal row gets its own index right after the first subtotal row,
                // so the two levels can be changed independently.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });
            }

            #endregion
            #region 8

            {
                // The first row subheading repeats the first subtotal font exactly but is a
                // separate format with its own index.
                var firstRowSubheadingFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(firstRowSubheadingFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
            }

            #endregion
            #region 9

            {
                // The second row subheading mirrors the second subtotal row: the same bold slot 1
                // text at the lighter tint.
                var secondRowSubheadingFormat = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                        Flags = FontParts.Color | FontParts.Bold
                    },
                    AppliedFlags = StyleParts.Font
                };
                differentialFormats.AddDefaultStyle(secondRowSubheadingFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
            }

            #endregion
            #region 10

            {
                // Page field labels and page field values share identical thin top and bottom
                // lines, the same slot 1 line at tint 0.499984740745262 used on the header. They
                // set no font or fill, so AppliedFlags names Border alone.
                var pageFieldLabelsFormat = new CellFormat3
                {
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(pageFieldLabelsFormat);

                // The page field labels take the tenth of this method's eleven positions.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
            }

            #endregion
            #region 11

            {
                // Page field values copy the labels' border into a separate object. Editing one of
                // the two formats leaves the other unchanged.
                var pageFieldValuesFormat = new CellFormat3
                {
                    Border = new CellBorders
                    {
                        EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                        TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All },
                        BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }
                    },
                    AppliedFlags = StyleParts.Border
                };
                differentialFormats.AddDefaultStyle(pageFieldValuesFormat);

                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
            }

            #endregion
            // This returns eleven elements whose DxfIndex values run consecutively in the order
            // they were added, from the whole table first to the page field values last.
            return style;
        }
    }
}
