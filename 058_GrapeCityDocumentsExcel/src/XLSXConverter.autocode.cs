/*
 * Builds four built-in pivot table styles, PivotStyleMedium25 through PivotStyleMedium28, as
 * TableStyleDefinition objects that have IsPivot set and row stripes turned off. Each method walks
 * ten table regions in the same order. For each region it fills a CellFormat3, passes it to
 * differentialFormats.AddDefaultStyle, and then adds a TableStyleElement2 whose DxfIndex is
 * DefaultStyleCount - 1, which ties the element to the format just added. The methods share the
 * class's differentialFormats collection and workbook, so the add-then-read order inside each pair
 * must stay intact. The four styles differ only in their names and in the accent theme color
 * index, which is 6, 7, 8 and 9 in turn.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO.Compression;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new PivotStyleMedium25 definition built on accent theme color index 6. Nothing
        /// is cached here, so every call builds a fresh definition and makes ten more
        /// AddDefaultStyle calls. Elements are added in this order: whole table, header row, total
        /// row, first column, second row stripe, second column stripe, first and second subtotal
        /// rows, first row subheading and page field labels.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleMedium25()
        {
            // IsPivot marks the definition as a pivot style, and ShowRowStripes is false. The
            // SecondRowStripe element below is still built and added to Elements.
            var style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium25" };

            // Base format for the whole table. The font uses theme color 6 at tint about -0.25,
            // which in SpreadsheetML darkens the color. The solid fill uses the same theme color
            // at tint about 0.8, which lightens it toward white. Background and Foreground hold
            // the same color, so the solid fill carries one color in both slots.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // The whole-table borders define only the vertical edge. Horizontal lines and outer
            // edges are left out of this style.
            var wholeTableBorders = new CellBorders();
            // Starts from default(BorderEdge) and sets line style, color and part flags one at a
            // time, so any part not set here keeps its default value.
            var verticalEdge = default(BorderEdge);
            verticalEdge.LineStyle = BorderLineStyle.Thin;
            // The border line uses theme color 0 with no tint. It stays the same in all four
            // styles, whatever the accent index.
            verticalEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            // BorderParts.All marks every part of this edge as specified, not just the line style.
            verticalEdge.PartFlags = BorderParts.All;
            wholeTableBorders.VerticalBorder = verticalEdge;
            // EdgeFlags names the edges of this CellBorders that carry data. Here that is only
            // Vertical, which matches the single edge assigned above.
            wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            // AppliedFlags is set after the border is attached and lists Font, Fill and Border,
            // the three parts this format fills in.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The format must be added before the element is created, because the next line reads
            // the count to find this format's position.
            differentialFormats.AddDefaultStyle(wholeTable);
            // DxfIndex is DefaultStyleCount - 1, the last position, so it names this format only
            // if AddDefaultStyle appends one entry at the end. For example, if the count is 40
            // before the add and 41 after, the whole-table element gets index 40. Any other add
            // between these two lines would make the element point at the wrong format.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: a bold font in the darker accent tint, with no fill defined.
            // AppliedFlags is set below, after the border is built.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            // The header row defines only a bottom edge, a thin line in theme color 0, the same as
            // the whole-table vertical line.
            var headerRowBorders = new CellBorders();
            var bottomEdge = default(BorderEdge);
            bottomEdge.LineStyle = BorderLineStyle.Thin;
            bottomEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            bottomEdge.PartFlags = BorderParts.All;
            headerRowBorders.BottomBorder = bottomEdge;
            // Only Bottom is flagged, matching the single edge assigned on the line above.
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            // Lists Font and Border only, because this format defines no fill.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            differentialFormats.AddDefaultStyle(headerRow);
            // Added right after the whole-table format, so in the running example the header row
            // element gets index 41.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row: the same bold, darker accent font as the header, with no fill or border.
            // AppliedFlags sits in the initializer because nothing else is attached later.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(totalRow);
            // Index 42 in the running example. Every element's index is read right after its own
            // add, so the running example counts up by one per region.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column: a bold, darker accent font on a solid fill at tint about 0.6. That
            // fill is deeper than the whole-table fill at 0.8, because a smaller positive tint
            // lightens the theme color less.
            var firstColumn = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            // Because both Font and Fill are listed in AppliedFlags, the font and fill defined
            // above both count as set for this format.
            differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Second row stripe: fill only, at the same tint 0.6 accent as the first column. No
            // font or border is defined.
            var secondRowStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondRowStripe);
            // Added even though ShowRowStripes was set to false on the definition. The element and
            // its format exist either way.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

            // Second column stripe has exactly the same settings as the second row stripe. It is
            // still a separate CellFormat3 and add, so it gets its own index.
            var secondColumnStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondColumnStripe);
            // Index 45 in the running example. The two stripe elements point at two distinct
            // entries even though their contents match.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });

            // First subtotal row: a bold font in theme color 1 with tint 0, not the accent index.
            // No fill or border is set, so only Font is applied.
            var firstSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            // Index 46 in the running example. The subtotal and subheading colors use theme 1 in
            // every style here, so changing the accent index does not touch these three formats.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row repeats the first subtotal row's bold theme-1 font as a separate
            // format.
            var secondSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // First row subheading uses the same bold theme-1 font as the two subtotal rows.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Page field labels take the first column's look: a bold, darker accent font on the
            // tint 0.6 solid fill, with Font and Fill applied.
            var pageFieldLabels = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            // The tenth and last format of this style. In the running example it gets index 49, so
            // this call used indexes 40 through 49.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The returned definition holds ten elements. Each one refers to differentialFormats
            // by index only, so the formats themselves stay in that shared collection.
            return style;
        }

        /// <summary>
        /// Returns a new PivotStyleMedium26 definition. It has the same ten regions, flags, tints
        /// and borders as PivotStyleMedium25, with accent theme color index 7 in place of 6. A
        /// change to one region's look has to be repeated in all four methods to keep them in step.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleMedium26()
        {
            // Same flags as the other three styles: IsPivot on and ShowRowStripes off, with only
            // the name changed.
            var style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium26" };

            // Whole-table base: theme 7 font darkened at tint about -0.25, on a solid theme 7 fill
            // lightened at about 0.8.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // A vertical-only border in thin theme-0 lines, built exactly as in
            // PivotStyleMedium25.
            var wholeTableBorders = new CellBorders();
            var verticalEdge = default(BorderEdge);
            verticalEdge.LineStyle = BorderLineStyle.Thin;
            verticalEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            verticalEdge.PartFlags = BorderParts.All;
            wholeTableBorders.VerticalBorder = verticalEdge;
            wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            // AppliedFlags must include Border here, or the vertical edge built above would not be
            // listed among this format's applied parts.
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(wholeTable);
            // The index is read right after the add. If the count is 50 on entry to this method,
            // this element gets 50 and the last element, page field labels, gets 59.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: a bold theme 7 font at the darker tint, with a thin theme-0 bottom edge
            // and no fill.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            var headerRowBorders = new CellBorders();
            var bottomEdge = default(BorderEdge);
            bottomEdge.LineStyle = BorderLineStyle.Thin;
            bottomEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            bottomEdge.PartFlags = BorderParts.All;
            headerRowBorders.BottomBorder = bottomEdge;
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            // Font and Border are applied, matching the two parts built for the header row.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            differentialFormats.AddDefaultStyle(headerRow);
            // Index 51 when the count is 50 on entry to this method.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row: a bold, darker theme 7 font only.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column: a bold, darker theme 7 font on a solid theme 7 fill at tint about 0.6.
            var firstColumn = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Second row stripe: a fill only, at theme 7 tint about 0.6.
            var secondRowStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondRowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

            // Second column stripe: the same fill as the row stripe, added as its own format.
            var secondColumnStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondColumnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });

            // First subtotal row: a bold theme 1 font at tint 0, the same in all four styles.
            var firstSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row: the same bold theme 1 font, added as a separate format.
            var secondSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // First row subheading: the same bold theme 1 font once more.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Page field labels: a bold, darker theme 7 font on the tint 0.6 theme 7 fill.
            var pageFieldLabels = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            // The tenth element of this style. With a count of 50 on entry, it gets index 59.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // Returns ten elements in the same order as the other styles, so code that reads
            // Elements by position sees the same region layout in each.
            return style;
        }

        /// <summary>
        /// Returns a new PivotStyleMedium27 definition. It matches the other three in layout and
        /// uses accent theme color index 8 for the whole-table font and fill, header and total
        /// fonts, first column, stripes and page field labels.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleMedium27()
        {
            // The name is the only definition-level setting that differs from the sibling methods.
            var style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium27" };

            // Whole-table base: theme 8 font at tint about -0.25 on a solid theme 8 fill at about
            // 0.8.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // The vertical edge is again a thin theme-0 line, independent of the accent index.
            var wholeTableBorders = new CellBorders();
            var verticalEdge = default(BorderEdge);
            verticalEdge.LineStyle = BorderLineStyle.Thin;
            verticalEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            verticalEdge.PartFlags = BorderParts.All;
            wholeTableBorders.VerticalBorder = verticalEdge;
            wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(wholeTable);
            // DefaultStyleCount - 1 picks the entry just added. Moving this line above the add on
            // the previous line would make the element point at whatever format came before it.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: a bold, darker theme 8 font with a thin theme-0 bottom edge.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            var headerRowBorders = new CellBorders();
            var bottomEdge = default(BorderEdge);
            bottomEdge.LineStyle = BorderLineStyle.Thin;
            bottomEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            bottomEdge.PartFlags = BorderParts.All;
            headerRowBorders.BottomBorder = bottomEdge;
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            // AppliedFlags is assigned only after Border is set on the format, matching the order
            // used for the whole-table format.
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row: a bold, darker theme 8 font only.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column: a bold, darker theme 8 font on a solid theme 8 fill at tint about 0.6.
            var firstColumn = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Second row stripe: a fill only, at theme 8 tint about 0.6.
            var secondRowStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondRowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

            // Second column stripe: the same fill, added as a distinct format.
            var secondColumnStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondColumnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });

            // First subtotal row: a bold theme 1 font at tint 0, the same in all four styles.
            var firstSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row: the same bold theme 1 font as the first.
            var secondSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // First row subheading: the same bold theme 1 font.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Page field labels: a bold, darker theme 8 font on the tint 0.6 theme 8 fill.
            var pageFieldLabels = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // Returns the finished definition after its tenth element has been added.
            return style;
        }

        /// <summary>
        /// Returns a new PivotStyleMedium28 definition, the fourth in the set. It uses accent theme
        /// color index 9 and otherwise repeats the same ten regions, tints, borders and applied
        /// flags.
        /// </summary>
        private TableStyleDefinition CreatePivotStyleMedium28()
        {
            var style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium28" };

            // Whole-table base: theme 9 font at tint about -0.25 on a solid theme 9 fill at about
            // 0.8.
            var wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All
                }
            };
            // A vertical-only border in thin theme-0 lines.
            var wholeTableBorders = new CellBorders();
            var verticalEdge = default(BorderEdge);
            verticalEdge.LineStyle = BorderLineStyle.Thin;
            verticalEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            verticalEdge.PartFlags = BorderParts.All;
            wholeTableBorders.VerticalBorder = verticalEdge;
            wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
            wholeTable.Border = wholeTableBorders;
            wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(wholeTable);
            // As in the other methods, this element is bound to the format added on the previous
            // line by reading the count right after the add.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: a bold, darker theme 9 font with a thin theme-0 bottom edge.
            var headerRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                }
            };
            var headerRowBorders = new CellBorders();
            var bottomEdge = default(BorderEdge);
            bottomEdge.LineStyle = BorderLineStyle.Thin;
            bottomEdge.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            bottomEdge.PartFlags = BorderParts.All;
            headerRowBorders.BottomBorder = bottomEdge;
            headerRowBorders.EdgeFlags = BorderEdges.Bottom;
            headerRow.Border = headerRowBorders;
            headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
            differentialFormats.AddDefaultStyle(headerRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row: a bold, darker theme 9 font only.
            var totalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(totalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });

            // First column: a bold, darker theme 9 font on a solid theme 9 fill at tint about 0.6.
            var firstColumn = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(firstColumn);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn });

            // Second row stripe: a fill only, at theme 9 tint about 0.6.
            var secondRowStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondRowStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });

            // Second column stripe: the same fill as the row stripe, added separately.
            var secondColumnStripe = new CellFormat3()
            {
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(secondColumnStripe);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });

            // First subtotal row: a bold theme 1 font at tint 0.
            var firstSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row: the same bold theme 1 font.
            var secondSubtotalRow = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRow);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // First row subheading: the same bold theme 1 font.
            var firstRowSubheading = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                AppliedFlags = StyleParts.Font
            };
            differentialFormats.AddDefaultStyle(firstRowSubheading);
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Page field labels: a bold, darker theme 9 font on the tint 0.6 theme 9 fill.
            var pageFieldLabels = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Bold = true,
                    Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold
                },
                Fill = new PatternFillStyle()
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill
            };
            differentialFormats.AddDefaultStyle(pageFieldLabels);
            // The tenth and last AddDefaultStyle call of this method, paired with its element as
            // in every other region.
            style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // Returns the definition. Its ten elements refer to consecutive entries in
            // differentialFormats, provided each add appended one entry.
            return style;
        }
    }

}
