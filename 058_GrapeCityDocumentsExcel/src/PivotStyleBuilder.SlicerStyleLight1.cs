/*
 * Builds the slicer style definition named "SlicerStyleLight1". It does this by creating one
 * differential format per slicer element, handing each to the builder's differentialFormats
 * collection, and adding a TableStyleElement2 that points at that format by index. Every element
 * follows the same steps in the same order: build a CellFormat3, set AppliedFlags to the parts it
 * fills in, pass it to AddDefaultStyle, then read DefaultStyleCount - 1 as the element's DxfIndex.
 * That order is the only link between a format and its element, so the add must come before the
 * count is read. The differentialFormats and workbook fields are shared with the rest of
 * PivotStyleBuilder, and one call makes ten AddDefaultStyle calls on that shared collection.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new TableStyleDefinition with ten elements: whole table, header row, the four
        /// unselected and selected item states with and without data, and the four hovered states.
        /// It does not reuse earlier formats. Calling it twice makes twenty AddDefaultStyle calls,
        /// and each definition's indices depend on the collection's count at that moment. Example:
        /// if DefaultStyleCount is 3 on entry and each add raises it by one, the whole-table
        /// element gets index 3, the header row 4, and the last hovered element 12.
        /// </summary>
        private TableStyleDefinition BuildStyle()
        {
            // The definition shows column stripes, hides row stripes and has IsPivot false, even
            // though PivotStyleBuilder builds it. Name is the only text in this method that
            // identifies the returned definition, so changing it changes what the definition is
            // called.
            TableStyleDefinition item = new TableStyleDefinition()
            {
                ShowColumnStripes = true,
                ShowRowStripes = false,
                IsPivot = false,
                Name = "SlicerStyleLight1",
            };

            // Whole-table format: a thin border on all four edges, each in theme colour index 4.
            // Tint is new double(), which is 0.0, so the theme colour is used with a tint of zero.
            // No font or fill is set in this format.
            CellFormat3 tempVar = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = new double(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = new double(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = new double(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = new double(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Only Border is flagged because only Border was assigned above. Keep this flag set
            // matched to the parts the format actually fills in, as every later block does.
            tempVar.AppliedFlags = StyleParts.Border;
            // tempVar2 only gives the same format a second name, and the same pattern repeats for
            // each later element (tempVar4, tempVar6 and so on). Nothing modifies tempVar after
            // this point, so passing it directly would behave the same.
            CellFormat3 tempVar2 = tempVar;
            // Registers the whole-table format. This call must come before the element below is
            // built, because that element's index is read from the count after this call.
            differentialFormats.AddDefaultStyle(tempVar2);
            // DefaultStyleCount - 1 points at the format just registered only if AddDefaultStyle
            // places it last and raises the count by one. Another AddDefaultStyle call placed
            // between this pair would make the element refer to the wrong format. If the
            // collection was empty before the add, the index comes out as 0.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable,
            });

            // Header-row format: a bold font in theme colour index 1 at zero tint, and a thin
            // theme-4 line on the bottom edge only. Font.Flags names Color and Bold, the two font
            // properties set here. EdgeFlags names only Bottom because BottomBorder is the only
            // edge assigned, unlike the whole-table block, which assigns and flags all four.
            CellFormat3 tempVar3 = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = new double(),
                        Flags = ColorParts.All,
                    },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                Border = new CellBorders()
                {
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.Theme,
                            Value = 4,
                            Tint = new double(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Bottom,
                },
            };
            // Font and Border are both flagged because this format sets both. It is the only one
            // of the ten formats in this method that carries a font.
            tempVar3.AppliedFlags = StyleParts.Font | StyleParts.Border;
            CellFormat3 tempVar4 = tempVar3;
            // Registers the header format right after the whole-table one, so with nothing in
            // between its index is one higher, for example 4 when the whole table got 3.
            differentialFormats.AddDefaultStyle(tempVar4);
            // HeaderRow takes the index of the format just added. Moving this block above the
            // whole-table block would swap the two indices but keep each element paired with its
            // own format, because each pair reads the count right after its own add.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow,
            });

            // Unselected item with data. Fill and Border are assigned after construction instead
            // of inside an object initializer. The result is still one CellFormat3 with both parts
            // set, just like the initializer-style blocks.
            CellFormat3 tempVar5 = new CellFormat3();
            // A solid fill whose Background and Foreground both get the RGB value produced by
            // Color2 from the arguments 255, 255, 255. Giving both the same value means the two
            // can't disagree, whichever one is read for a solid pattern.
            tempVar5.Fill = new PatternFillStyle()
            {
                Background = new ExcelColor()
                {
                    Kind = ColorKind.RGB,
                    Value = Color2
                        .f(255, 255, 255)
                        .j(),
                    Flags = ColorParts.All,
                },
                Foreground = new ExcelColor()
                {
                    Kind = ColorKind.RGB,
                    Value = Color2
                        .f(255, 255, 255)
                        .j(),
                    Flags = ColorParts.All,
                },
                PatternType = FillPattern.Solid,
                Flags = FillParts.All,
            };
            // A thin border on all four edges, coloured from the arguments 204, 204, 204. This
            // border colour is the only thing separating this state from the unselected no-data
            // state below, which has the same fill but uses 224.
            tempVar5.Border = new CellBorders()
            {
                TopBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(204, 204, 204)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                BottomBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(204, 204, 204)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                LeftBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(204, 204, 204)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                RightBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(204, 204, 204)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                EdgeFlags = BorderEdges.Left
                    | BorderEdges.Right
                    | BorderEdges.Top
                    | BorderEdges.Bottom,
            };
            // Fill and Border are both assigned above, so both flags are set. Leaving out
            // StyleParts.Fill would break the match between flags and contents that every other
            // block keeps.
            tempVar5.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 tempVar6 = tempVar5;
            // Must run before the element below reads DefaultStyleCount, as with every pair in
            // this method.
            differentialFormats.AddDefaultStyle(tempVar6);
            // UnselectedItemWithData is the third element and, with no other adds in between, gets
            // the index two above the whole-table format.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.UnselectedItemWithData,
            });

            // Unselected item with no data. It uses the same two-step construction and the same
            // solid 255, 255, 255 fill as the previous block. Only the border colour arguments
            // differ.
            CellFormat3 tempVar7 = new CellFormat3();
            tempVar7.Fill = new PatternFillStyle()
            {
                Background = new ExcelColor()
                {
                    Kind = ColorKind.RGB,
                    Value = Color2
                        .f(255, 255, 255)
                        .j(),
                    Flags = ColorParts.All,
                },
                Foreground = new ExcelColor()
                {
                    Kind = ColorKind.RGB,
                    Value = Color2
                        .f(255, 255, 255)
                        .j(),
                    Flags = ColorParts.All,
                },
                PatternType = FillPattern.Solid,
                Flags = FillParts.All,
            };
            // The border colour comes from 224, 224, 224 instead of the 204 used for the with-data
            // state. All four edges are flagged and assigned.
            tempVar7.Border = new CellBorders()
            {
                TopBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(224, 224, 224)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                BottomBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(224, 224, 224)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                LeftBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(224, 224, 224)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                RightBorder = new BorderEdge()
                {
                    Color = new ExcelColor()
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2
                            .f(224, 224, 224)
                            .j(),
                        Flags = ColorParts.All,
                    },
                    PartFlags = BorderParts.All,
                    LineStyle = BorderLineStyle.Thin,
                },
                EdgeFlags = BorderEdges.Left
                    | BorderEdges.Right
                    | BorderEdges.Top
                    | BorderEdges.Bottom,
            };
            // Same flag pair as the with-data state, since this format also sets both fill and
            // border.
            tempVar7.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 tempVar8 = tempVar7;
            // Adds the no-data format as a separate entry, even though its fill matches the
            // previous one, so the two states stay independently editable.
            differentialFormats.AddDefaultStyle(tempVar8);
            // UnselectedItemWithNoData takes the next index, the fourth in this method's sequence.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.UnselectedItemWithNoData,
            });

            // Selected item with data. The fill uses ColorKind.Theme with index 4 rather than a
            // fixed RGB value, and applies the tint 0.599993896298105 to both background and
            // foreground. The border is thin on all four edges, coloured from the arguments 153,
            // 153, 153.
            CellFormat3 tempVar9 = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All,
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.599993896298105,
                        Flags = ColorParts.All,
                    },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Fill and Border are both flagged, matching the two parts set in the initializer
            // above.
            tempVar9.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 tempVar10 = tempVar9;
            // Registers the selected-with-data format. With nothing added in between, its index is
            // five above the whole-table one.
            differentialFormats.AddDefaultStyle(tempVar10);
            // SelectedItemWithData is the fifth element added to item.Elements.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SelectedItemWithData,
            });

            // Selected item with no data. It uses the same theme index 4 fill, but with tint
            // 0.799981688894314 instead of the value used in the previous block, and a border from
            // 204 instead of 153. The tint and border colour are the only differences between the
            // two selected states.
            CellFormat3 tempVar11 = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    Background = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All,
                    },
                    Foreground = new ExcelColor()
                    {
                        Kind = ColorKind.Theme,
                        Value = 4,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All,
                    },
                    PatternType = FillPattern.Solid,
                    Flags = FillParts.All,
                },
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(204, 204, 204)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(204, 204, 204)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(204, 204, 204)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(204, 204, 204)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Same flag pair as the other filled states, because both fill and border are set.
            tempVar11.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 tempVar12 = tempVar11;
            // Registers this format before its element reads the count, keeping the add-then-read
            // order every pair relies on.
            differentialFormats.AddDefaultStyle(tempVar12);
            // SelectedItemWithNoData is the sixth element.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SelectedItemWithNoData,
            });

            // Hovered unselected item with data. This format sets only a thin four-edge border
            // from the arguments 153, 153, 153. It has no fill and no font.
            CellFormat3 tempVar13 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Only Border is flagged, because no fill was assigned. Adding a fill to this format
            // would also need StyleParts.Fill here to keep flags and contents matched.
            tempVar13.AppliedFlags = StyleParts.Border;
            CellFormat3 tempVar14 = tempVar13;
            // Registers the first hovered format, which is the seventh of the ten adds in this
            // method.
            differentialFormats.AddDefaultStyle(tempVar14);
            // HoveredUnselectedItemWithData refers to the format just added.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredUnselectedItemWithData,
            });

            // Hovered selected item with data. Its contents are the same as the previous hovered
            // format. It is still a separate CellFormat3 with its own AddDefaultStyle call, so it
            // gets its own index and can be changed without affecting the other hovered states.
            CellFormat3 tempVar15 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Border only, as in every hovered format in this method.
            tempVar15.AppliedFlags = StyleParts.Border;
            CellFormat3 tempVar16 = tempVar15;
            // The eighth add. Its format matches the seventh's contents but is registered again
            // rather than shared.
            differentialFormats.AddDefaultStyle(tempVar16);
            // HoveredSelectedItemWithData takes the index of the eighth registered format.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredSelectedItemWithData,
            });

            // Hovered unselected item with no data. It has the same 153, 153, 153 four-edge border
            // as the two hovered formats above and no fill.
            CellFormat3 tempVar17 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Only Border is applied here as well.
            tempVar17.AppliedFlags = StyleParts.Border;
            CellFormat3 tempVar18 = tempVar17;
            // The ninth add. With no adds in between, this index is eight above the whole-table
            // format.
            differentialFormats.AddDefaultStyle(tempVar18);
            // HoveredUnselectedItemWithNoData refers to the ninth format.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData,
            });

            // Hovered selected item with no data, the last of the four identical hovered formats:
            // a thin border on every edge from 153, 153, 153 and nothing else.
            CellFormat3 tempVar19 = new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    BottomBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    LeftBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    RightBorder = new BorderEdge()
                    {
                        Color = new ExcelColor()
                        {
                            Kind = ColorKind.RGB,
                            Value = Color2
                                .f(153, 153, 153)
                                .j(),
                            Flags = ColorParts.All,
                        },
                        PartFlags = BorderParts.All,
                        LineStyle = BorderLineStyle.Thin,
                    },
                    EdgeFlags = BorderEdges.Left
                        | BorderEdges.Right
                        | BorderEdges.Top
                        | BorderEdges.Bottom,
                },
            };
            // Border only, matching the parts assigned above.
            tempVar19.AppliedFlags = StyleParts.Border;
            CellFormat3 tempVar20 = tempVar19;
            // The tenth and last AddDefaultStyle call in this method. After it, the ten formats
            // this call registered span ten consecutive indices, provided nothing else adds to the
            // collection meanwhile.
            differentialFormats.AddDefaultStyle(tempVar20);
            // HoveredSelectedItemWithNoData takes the last of those ten indices. In the example
            // where the count starts at 3, that index is 12.
            item.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HoveredSelectedItemWithNoData,
            });

            // The returned definition lists its ten elements in the order they were added. Their
            // DxfIndex values are positions in differentialFormats, so the definition only makes
            // sense together with that collection as it stands after this call.
            return item;
        }
    }
}
