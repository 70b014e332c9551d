/*
 * Builds the slicer table style named SlicerStyleDark2 as a member of the partial
 * PivotStyleBuilder class. Local helpers make theme or RGB colors, thin border edges, four-sided
 * borders and solid fills. AddElement stores each finished CellFormat3 in the shared
 * differentialFormats collection and links it to a new TableStyleElement2 by index. Ten elements
 * are added in a fixed order, from the whole-table border to four hover states, so they point at
 * consecutive differential-format entries.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds SlicerStyleDark2 style.
        /// </summary>
        private TableStyleDefinition BuildSlicerStyle6() {
            // Column stripes are on and row stripes off, and IsPivot is false even though
            // PivotStyleBuilder builds it.
            var style = new TableStyleDefinition {
                ShowColumnStripes = true, ShowRowStripes = false, IsPivot = false, Name = "SlicerStyleDark2"
            };

            // The tint is stored as given, so 0d keeps the plain theme color for that index.
            ExcelColor ThemeColor(int index, double tint) {
                return new ExcelColor { Kind = ColorKind.Theme, Value = index, Tint = tint, Flags = ColorParts.All };
            }

            // Packs the three channels into one integer through Color2.ToArgb and stores it in
            // Value.
            ExcelColor RgbColor(int red, int green, int blue) {
                return new ExcelColor { Kind = ColorKind.RGB, Value = Color2.FromRgb(red, green, blue).ToArgb(), Flags = ColorParts.All };
            }

            BorderEdge ThinEdge(ExcelColor color) {
                return new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = color, PartFlags = BorderParts.All };
            }

            // Sets all four edge flags so that every side counts as present.
            CellBorders AllBorders(ExcelColor color) {
                return new CellBorders {
                    TopBorder = ThinEdge(color),
                    BottomBorder = ThinEdge(color),
                    LeftBorder = ThinEdge(color),
                    RightBorder = ThinEdge(color),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                };
            }

            // Uses the same color for background and foreground, so the solid pattern looks the
            // same whichever one is drawn.
            PatternFillStyle SolidFill(ExcelColor color) {
                return new PatternFillStyle {
                    PatternType = FillPattern.Solid, Background = color, Foreground = color, Flags = FillParts.All
                };
            }

            // Register the format before creating the element, because the element's index comes
            // from the count after the add.
            void AddElement(CellFormat3 format, TableStyleElementType type) {
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true) {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = type
                });
            }

            // Border
            var formattingBorder = new CellFormat3 {
                Border = AllBorders(ThemeColor(5, 0d)), AppliedFlags = StyleParts.Border
            };
            AddElement(formattingBorder, TableStyleElementType.WholeTable);

            // HeaderRow
            var formattingHeaderRow = new CellFormat3 {
                Font = new FontStyle2 {
                    Bold = true, Color = ThemeColor(1, 0d), Flags = FontParts.Color | FontParts.Bold
                }
            };
            // Only the bottom edge is set and flagged, which draws a line under the header.
            formattingHeaderRow.Border = new CellBorders {
                BottomBorder = ThinEdge(ThemeColor(5, 0d)),
                EdgeFlags = BorderEdges.Bottom
            };
            // Fill is not listed, so the header keeps the fill of the surrounding format.
            formattingHeaderRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            AddElement(formattingHeaderRow, TableStyleElementType.HeaderRow);

            // Unselected items with data
            var f = new CellFormat3 {
                Fill = SolidFill(RgbColor(192, 192, 192)),
                Border = AllBorders(RgbColor(192, 192, 192)),
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            AddElement(f, TableStyleElementType.UnselectedItemWithData);

            // Unselected items with no data
            f = new CellFormat3 {
                Fill = SolidFill(RgbColor(223, 223, 223)),
                Border = AllBorders(RgbColor(223, 223, 223)),
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            AddElement(f, TableStyleElementType.UnselectedItemWithNoData);

            // Selected items with data
            f = new CellFormat3 {
                Fill = SolidFill(ThemeColor(5, 0d)),
                Border = AllBorders(ThemeColor(5, 0d)),
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            AddElement(f, TableStyleElementType.SelectedItemWithData);

            // Selected items with no data
            f = new CellFormat3 {
                Fill = SolidFill(ThemeColor(5, 0.599993896298105)),
                Border = AllBorders(ThemeColor(5, 0.599993896298105)),
                AppliedFlags = StyleParts.Fill | StyleParts.Border
            };
            // Same theme index as the selected-with-data fill, but with a nonzero tint.
            AddElement(f, TableStyleElementType.SelectedItemWithNoData);

            // Hovered unselected items with data
            var formattingBorder3 = new CellFormat3 {
                Border = AllBorders(RgbColor(153, 153, 153)), AppliedFlags = StyleParts.Border
            };
            // The four hover formats below are identical border-only formats with no fill. Each is
            // a separate object and gets its own differential-format entry.
            AddElement(formattingBorder3, TableStyleElementType.HoveredUnselectedItemWithData);

            // Hovered selected items with data
            var formattingBorder4 = new CellFormat3 {
                Border = AllBorders(RgbColor(153, 153, 153)), AppliedFlags = StyleParts.Border
            };
            AddElement(formattingBorder4, TableStyleElementType.HoveredSelectedItemWithData);

            // Hovered unselected items with no data
            var formattingBorder5 = new CellFormat3 {
                Border = AllBorders(RgbColor(153, 153, 153)), AppliedFlags = StyleParts.Border
            };
            AddElement(formattingBorder5, TableStyleElementType.HoveredUnselectedItemWithNoData);

            // Hovered selected items with no data
            var formattingBorder6 = new CellFormat3 {
                Border = AllBorders(RgbColor(153, 153, 153)), AppliedFlags = StyleParts.Border
            };
            AddElement(formattingBorder6, TableStyleElementType.HoveredSelectedItemWithNoData);

            // The returned definition has ten elements.
            return style;
        }
    }
}
