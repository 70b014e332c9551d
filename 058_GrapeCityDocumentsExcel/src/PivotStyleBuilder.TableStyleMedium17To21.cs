/*
 * Builds five named table style definitions, each with seven elements in one fixed order: whole
 * table, header row, total row, first column, last column, first row stripe and first column
 * stripe. For each element a CellFormat3 is built, registered through
 * differentialFormats.AddDefaultStyle, and then referenced by position from a new
 * TableStyleElement2 tied to this.workbook. As a result, every builder call appends seven entries
 * to the differentialFormats collection that all five methods share. The methods differ only in
 * the theme color index of the solid fill on the header row, first column and last column (5
 * through 9 for Medium17 through Medium21). Each register-then-reference pair must stay together
 * and in that order, because the index is read from DefaultStyleCount right after the add.
 */
using System;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds TableStyleMedium17, whose header row, first column and last column use a solid
        /// theme 5 fill. The seven DxfIndex values are consecutive positions in
        /// differentialFormats, starting at the count on entry. Example, if each add raises
        /// DefaultStyleCount by one: with a count of 10 on entry, WholeTable gets 10, HeaderRow 11,
        /// TotalRow 12, FirstColumn 13, LastColumn 14, FirstRowStripe 15 and FirstColumnStripe 16,
        /// leaving the count at 17.
        /// </summary>
        TableStyleDefinition CreateTableStyleMedium17()
        {
            // Only Name is set on the definition itself; every visual setting lives in the
            // elements added below.
            var x = new TableStyleDefinition {Name = "TableStyleMedium17"};

            { var v = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };

                // The whole-table format combines a theme 1 font color with medium top and bottom
                // edges, also in theme 1. EdgeFlags names exactly the edges that are populated, so
                // TopBorder and BottomBorder are assigned and no left, right or inner edge is.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // AppliedFlags lists font and border but not fill, which matches this block: Fill
                // is never assigned to v here. Keep the flags and the assigned parts in step when
                // editing.
                v.AppliedFlags = StyleParts.Font | StyleParts.Border;
                var format = v;

                // The format must be registered before the element is created. DxfIndex below is
                // computed from DefaultStyleCount right after this call, so it points at this
                // format only if the add has already happened.
                differentialFormats.AddDefaultStyle(format);
                // DefaultStyleCount - 1 names the newest entry. Moving this line above the add
                // would point at whatever entry came before, and with an empty collection the
                // arithmetic would give -1.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }
            { var v = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All } };

                // The header-row format sets a bold theme 0 font over a solid fill whose
                // background and foreground are both theme 5, plus a single medium bottom edge in
                // theme 1. Only Bottom is flagged, so TopBorder stays unassigned.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // Of the seven elements, the header row is the only one whose format flags all
                // three parts: font, fill and border.
                v.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                // HeaderRow is the second entry this method registers, one position after the
                // WholeTable entry.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }
            { var v = new CellFormat3();

                // The total-row format starts from an empty CellFormat3 and receives only a double
                // top edge in theme 1, drawn along the top of the total row.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // Border is the only part flagged, matching the single property assigned to v in
                // this block.
                v.AppliedFlags = StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                // TotalRow is the third registration, so its index sits two above this call's
                // WholeTable entry when each add appends one.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // The first-column format copies the header's bold theme 0 font and theme 5 solid
                // fill but has no border, so AppliedFlags leaves Border out. It gets its own entry
                // instead of reusing the header's index.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // The last-column format is identical to the first-column one. It is registered
                // separately, so the two elements point at different positions that hold equal
                // formats.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The first-row-stripe format sets only a solid theme 0 fill. Background and
                // foreground carry the same negative tint, and no font or border is built or
                // flagged.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                differentialFormats.AddDefaultStyle(format);
                // The column stripe reuses the row stripe's exact fill under a separate entry.
                // Only first-stripe elements are created; none of these methods adds a
                // second-stripe element.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }
            // The definition is returned with its seven elements in insertion order. Nothing in
            // this method removes the seven entries it added to differentialFormats, whatever the
            // caller does with the result.
            return x;
        }
        /// <summary>
        /// Builds TableStyleMedium18 exactly like Medium17, except that the header, first-column
        /// and last-column fill uses theme color 6. Each call appends seven more entries even if
        /// this style was built before, since nothing here looks up an existing entry.
        /// </summary>
        TableStyleDefinition CreateTableStyleMedium18()
        {
            // Changing this literal renames the style without touching any element, because
            // nothing else in the method refers to the name.
            var x = new TableStyleDefinition {Name = "TableStyleMedium18"};

            { var v = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };

                // These are the same medium theme 1 top and bottom edges as in the other builders.
                // Only the accent fill changes between the five methods.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // The flags leave Fill unset because this block never assigns a fill.
                v.AppliedFlags = StyleParts.Font | StyleParts.Border;
                var format = v;

                // The same ordering rule applies: register first, then read the count for the
                // element's index.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }
            { var v = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All } };

                // This single medium bottom edge under the header is drawn in theme 1, not in the
                // theme 6 accent used by the header fill.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // Three parts are flagged because this block assigns font and fill in the
                // initializer and the border afterwards.
                v.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                // Header and body formats are separate entries, so editing one cannot alter the
                // other.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }
            { var v = new CellFormat3();

                // The total-row top edge is Double, while every other edge in these styles is
                // Medium.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // If a fill or font were added to this block, AppliedFlags would also need the
                // matching part set.
                v.AppliedFlags = StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                // The element type decides where the format applies; the format itself carries no
                // hint of being a total-row format.
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // The theme 6 fill here must match the header's theme 6 for the column accents to
                // agree; in these builders the three accent fills always use the same index.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // This is a duplicate of the first-column format, stored as its own entry.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The stripe fill is the same in all five builders, theme 0 with one shared tint,
                // independent of the accent.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // Both stripe elements use identical fill values, so row and column stripes look
                // the same while holding separate indexes.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }
            // Returns the Medium18 definition; its seven indexes follow directly after whatever
            // the collection held on entry.
            return x;
        }
        /// <summary>
        /// Builds TableStyleMedium19, whose only difference from its siblings is the theme 7 accent
        /// fill on the header row, first column and last column.
        /// </summary>
        TableStyleDefinition CreateTableStyleMedium19()
        {
            // The elements are added later in the same order as in the other builders, so element
            // position alone identifies each part.
            var x = new TableStyleDefinition {Name = "TableStyleMedium19"};

            { var v = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };

                // Every color in this file uses Kind Theme with ColorParts.All, and every edge
                // uses BorderParts.All, so all the parts of each color and edge are flagged.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // The whole-table font flags only Color, not Bold, so its Bold property is left
                // unassigned here.
                v.AppliedFlags = StyleParts.Font | StyleParts.Border;
                var format = v;

                // The braces around each element scope v and format, which lets the next block
                // declare the same names again.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }
            { var v = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All } };

                // The header's medium bottom edge sits above the body rows. The whole-table format
                // also flags a bottom edge, but that one belongs to the whole-table element.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                // Bold is set to true together with FontParts.Bold. A Bold value set without its
                // flag would not be marked as applied.
                v.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }
            { var v = new CellFormat3();

                // The total row gets no font or fill from this element; only its top edge is
                // styled.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Border;
                var format = v;

                // The count after this add determines the TotalRow index, so any extra add
                // inserted before it would shift every later index in this method.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // First column: theme 7 fill with a bold theme 0 font, the same settings as the
                // header minus the border.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // Last column: the same values as the first column, stored again.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The tint value is repeated literally on background and foreground; changing one
                // without the other would make them differ.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // FirstColumnStripe is always the seventh and last element each builder adds.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }
            // Returns the Medium19 definition after exactly seven registrations.
            return x;
        }
        /// <summary>
        /// Builds TableStyleMedium20 with a theme 8 accent on the header row, first column and last
        /// column; all other elements match the siblings value for value.
        /// </summary>
        TableStyleDefinition CreateTableStyleMedium20()
        {
            var x = new TableStyleDefinition {Name = "TableStyleMedium20"};

            { var v = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };

                // Whole-table borders: medium top and bottom in theme 1, with EdgeFlags listing
                // both edges.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Font | StyleParts.Border;
                var format = v;

                // Registering the whole-table format first makes it the lowest of this method's
                // seven indexes.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }
            { var v = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All } };

                // The header bottom edge uses theme 1, while the header fill uses theme 8.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }
            { var v = new CellFormat3();

                // A double top edge in theme 1 is the only setting for the total row.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // The first-column entry is added fourth, after the whole table, header and total
                // row.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The row stripe is added sixth, after both column accents.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }
            // Returns the Medium20 definition; seven entries have been added to
            // differentialFormats.
            return x;
        }
        /// <summary>
        /// Builds TableStyleMedium21, whose accent fill uses theme color 9, the highest index used
        /// by the five builders. The other six formats equal those in Medium17 to Medium20.
        /// </summary>
        TableStyleDefinition CreateTableStyleMedium21()
        {
            var x = new TableStyleDefinition {Name = "TableStyleMedium21"};

            { var v = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color } };

                // The whole-table font color and both medium edges all use theme 1.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Font | StyleParts.Border;
                var format = v;

                // The first of this method's seven consecutive registrations.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
            }
            { var v = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All } };

                // The header format combines the theme 9 solid fill, a bold theme 0 font and a
                // medium theme 1 bottom edge.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Bottom,
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
            }
            { var v = new CellFormat3();

                // The total row again gets only the double theme 1 top edge.
                v.Border = new CellBorders
                {
                    EdgeFlags = BorderEdges.Top,
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
                        PartFlags = BorderParts.All
                    }
                };

                v.AppliedFlags = StyleParts.Border;
                var format = v;

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                // The first column mirrors the header font and theme 9 fill without a border.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });
            }
            { var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };

                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The row stripe uses a theme 0 fill at the shared negative tint, with only Fill
                // flagged.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });
            }
            { var format = new CellFormat3 { Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Fill };

                // The column stripe uses the same fill values, registered as the final entry.
                differentialFormats.AddDefaultStyle(format);
                x.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
            }
            // Returns the Medium21 definition with its seven elements in the fixed order shared by
            // all five builders.
            return x;
        }
    }
}
