/*
 * Builds two pivot table style definitions. Each is a named TableStyleDefinition with thirteen
 * elements, one per pivot region from the whole body through subtotals and subheadings to the
 * page-field labels and values. For every element a differential cell format is built first, from
 * font, fill and border parts plus flags that mark which parts are set. That format is appended to
 * the shared differentialFormats store, and the element then takes the store's last position as
 * its DxfIndex. Both methods run the same sequence and differ only in name and in the colors of
 * the body, stripe and subtotal regions: Medium15 darkens theme color 0 with negative tints, and
 * Medium16 lightens theme color 4 with positive tints.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns the definition for PivotStyleMedium15. Its body, stripe and subtotal colors all
        /// come from theme color 0 with negative tints, stepping from -0.05 for the body fill
        /// through -0.15 and -0.25 to -0.35 for the subtotal column borders. The header, total,
        /// subheading and page-field elements use theme colors 0 and 1 at tint 0. The method reads
        /// the workbook field and appends thirteen formats to differentialFormats.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium15()
        {
            // The definition is created first with its name and flags. The thirteen elements are
            // then appended to its Elements list in a fixed order, each one right after its own
            // format.
            var table = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium15",
            };
            // Whole-table format: font theme 1 at tint 0 over a solid fill of theme 0 darkened by
            // about 5 percent (-0.0499893185216834). Under the SpreadsheetML tint rule a negative
            // tint scales luminance by 1 + tint, so a luminance of 1.0 becomes about 0.95.
            // Background and Foreground carry the same color, so a solid fill looks the same
            // whichever of the two a reader takes.
            var wholeTableFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.0499893185216834, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.0499893185216834, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The border is assigned after construction. Only the left, right and inner vertical
            // edges are given, all thin in theme 0 at -0.15, so columns are separated but rows are
            // not. EdgeFlags lists exactly those three edges and leaves Top, Bottom and Horizontal
            // out.
            wholeTableFX.Border = new CellBorders
            {
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical,
            };
            // AppliedFlags is set last, once Border exists, and names all three parts this format
            // now carries. Its parts and their StyleParts flags are kept in step throughout both
            // methods.
            wholeTableFX.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The format goes into the shared store before the element is built, because the
            // element below reads its index from the store's count.
            differentialFormats.AddDefaultStyle(wholeTableFX);
            // DxfIndex = DefaultStyleCount - 1 points at the entry just appended by the preceding
            // AddDefaultStyle. If the add takes the count from 40 to 41, the whole-table element
            // gets index 40. Adding anything to differentialFormats between these two statements
            // would shift the index onto the wrong format.
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable,
            });

            // Header row format: font theme 0 on a solid theme 1 fill, both at tint 0, which
            // reverses the whole-table pairing of font and fill. It sets no border, so
            // AppliedFlags, given inside the initializer here, lists only Font and Fill.
            var headerRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(headerRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow,
            });

            // The total row format is built field for field like the header row format, but as a
            // separate object. The two elements therefore get separate store entries and separate
            // DxfIndex values.
            var totalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(totalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow,
            });

            // First row stripe: a solid fill of theme 0 at -0.15, darker than the -0.05
            // whole-table fill, so striped rows differ from the body.
            var firstRowStripeFX = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // Only the top and bottom edges are set, at the deeper -0.25 tint, which outlines each
            // stripe above and below.
            firstRowStripeFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            // This format sets no font, so StyleParts.Font is left out and only Fill and Border
            // are declared.
            firstRowStripeFX.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstRowStripeFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe,
            });

            // The column stripe uses the same -0.15 fill as the row stripe. Its borders run left
            // and right instead of top and bottom, turning the row stripe's outline on its side.
            var firstColumnStripeFX = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            firstColumnStripeFX.Border = new CellBorders
            {
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right,
            };
            firstColumnStripeFX.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstColumnStripeFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe,
            });

            // First subtotal column: font theme 1 at tint 0 on a fill darkened to -0.25, the
            // darkest fill in this style.
            var firstSubtotalColumnFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The top, left and right edges use -0.35, the darkest tint in this method. Bottom is
            // not set, so EdgeFlags lists Left, Right and Top only.
            firstSubtotalColumnFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top,
            };
            // Font, fill and border are all assigned, so all three StyleParts flags are listed.
            firstSubtotalColumnFX.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstSubtotalColumnFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn,
            });

            // First subtotal row: a bold font in theme 1 at tint 0, with no fill. The font's Flags
            // name both Color and Bold, matching the two font properties assigned here, and the
            // later bold fonts follow the same pattern.
            var firstSubtotalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            // A single bottom edge at -0.25 underlines the subtotal row, so EdgeFlags is Bottom
            // alone.
            firstSubtotalRowFX.Border = new CellBorders
            {
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Bottom,
            };
            // No fill is assigned, so Fill is absent and only Font and Border are declared.
            firstSubtotalRowFX.AppliedFlags = StyleParts.Font | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstSubtotalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow,
            });

            // Second subtotal row: a bold theme 1 font lightened by about one half
            // (0.499984740745262). A positive tint maps luminance L to L * (1 - t) + t, so 0.0
            // becomes about 0.5 and 0.2 becomes about 0.6, which makes the second level read
            // lighter than the first.
            var secondSubtotalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            // Font-only formats like this one set AppliedFlags inside the initializer, because
            // nothing is assigned to them afterwards.
            differentialFormats.AddDefaultStyle(secondSubtotalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow,
            });

            // The three row subheading levels alternate between tint 0, about 0.5, and tint 0
            // again, all bold in theme 1. The first and third have the same content but are added
            // as separate formats with their own indices.
            var firstRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(firstRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading,
            });

            // The second subheading level uses the same lightened bold font as the second subtotal
            // row.
            var secondRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(secondRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading,
            });

            // The third subheading level repeats the first level's font at tint 0.
            var thirdRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(thirdRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdRowSubheading,
            });

            // Page field labels: an empty CellFormat3 gets only a border, thin top and bottom
            // edges in theme 1 at tint 0, with no font or fill.
            var pageFieldLabelsFX = new CellFormat3();
            pageFieldLabelsFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            // Border is the only part assigned, so it is the only applied flag.
            pageFieldLabelsFX.AppliedFlags = StyleParts.Border;
            differentialFormats.AddDefaultStyle(pageFieldLabelsFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels,
            });

            // Page field values use the same border as the labels, again built as a separate
            // format object with its own store entry.
            var pageFieldValuesFX = new CellFormat3();
            pageFieldValuesFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldValuesFX.AppliedFlags = StyleParts.Border;
            differentialFormats.AddDefaultStyle(pageFieldValuesFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues,
            });

            // Each element's DxfIndex was captured right after its own add, so the element order
            // matches the order in which the thirteen formats were appended to the store.
            return table;
        }

        /// <summary>
        /// Returns the definition for PivotStyleMedium16, built in the same thirteen steps and
        /// order as BuildPivotStyleMedium15. Only the body, stripe and subtotal colors change: they
        /// come from theme color 4 with positive tints, giving 0.8 fills and 0.6 borders, and 0.6
        /// fill with 0.4 borders on the subtotal column. The header, total, subheading and
        /// page-field formats are the same as in Medium15.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium16()
        {
            // The header fields match Medium15 apart from the name string.
            var table = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleMedium16",
            };
            // The whole-table fill is theme 4 lightened by about 0.8, so by the positive-tint rule
            // a luminance of 0.5 becomes 0.5 * 0.2 + 0.8 = 0.9. The font stays theme 1 at tint 0,
            // as in Medium15.
            var wholeTableFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            // The borders use tint 0.6, which is less light than the 0.8 fill, so the lines show
            // as a deeper shade of the same theme color. The edges are again left, right and inner
            // vertical only.
            wholeTableFX.Border = new CellBorders
            {
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                VerticalBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical,
            };
            wholeTableFX.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // The same pairing holds: the DxfIndex below is read from the count right after this
            // add.
            differentialFormats.AddDefaultStyle(wholeTableFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable,
            });

            // The header and total row formats repeat the Medium15 ones, theme 0 text on a theme 1
            // fill, and take none of the theme 4 coloring.
            var headerRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(headerRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow,
            });

            var totalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
            };
            differentialFormats.AddDefaultStyle(totalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow,
            });

            // The row stripe fill equals the whole-table fill here, both at 0.8, whereas in
            // Medium15 the stripe was darker than the body. In this style the stripe stands apart
            // only through its 0.6 top and bottom borders.
            var firstRowStripeFX = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            firstRowStripeFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            firstRowStripeFX.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstRowStripeFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe,
            });

            // The column stripe has the same 0.8 fill, with 0.6 borders on the left and right.
            var firstColumnStripeFX = new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            firstColumnStripeFX.Border = new CellBorders
            {
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right,
            };
            firstColumnStripeFX.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstColumnStripeFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe,
            });

            // The subtotal column fill drops to tint 0.6 and its borders to 0.4, the two deepest
            // shades of theme 4 in this method. They play the role that -0.25 and -0.35 play in
            // Medium15.
            var firstSubtotalColumnFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color,
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    Flags = FillParts.All,
                },
            };
            firstSubtotalColumnFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                LeftBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                RightBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top,
            };
            firstSubtotalColumnFX.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            differentialFormats.AddDefaultStyle(firstSubtotalColumnFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn,
            });

            // The subtotal row font is the same bold theme 1 font as in Medium15, while its bottom
            // edge below switches to theme 4 at 0.6.
            var firstSubtotalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
            };
            firstSubtotalRowFX.Border = new CellBorders
            {
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Bottom,
            };
            firstSubtotalRowFX.AppliedFlags = StyleParts.Font | StyleParts.Border;
            // The format has a font and a border but no fill, as in Medium15, so only those two
            // parts are appended here.
            differentialFormats.AddDefaultStyle(firstSubtotalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow,
            });

            // The second subtotal row and the subheading fonts that follow repeat Medium15
            // exactly, with the second level lightened to about 0.5.
            var secondSubtotalRowFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(secondSubtotalRowFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow,
            });

            var firstRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(firstRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading,
            });

            var secondRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(secondRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading,
            });

            var thirdRowSubheadingFX = new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    Flags = FontParts.Color | FontParts.Bold,
                },
                AppliedFlags = StyleParts.Font,
            };
            differentialFormats.AddDefaultStyle(thirdRowSubheadingFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.ThirdRowSubheading,
            });

            // The page field borders stay theme 1 at tint 0 in both styles, so these two elements
            // do not follow the theme 4 scheme.
            var pageFieldLabelsFX = new CellFormat3();
            pageFieldLabelsFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldLabelsFX.AppliedFlags = StyleParts.Border;
            differentialFormats.AddDefaultStyle(pageFieldLabelsFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels,
            });

            var pageFieldValuesFX = new CellFormat3();
            pageFieldValuesFX.Border = new CellBorders
            {
                TopBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                BottomBorder = new BorderEdge
                {
                    LineStyle = BorderLineStyle.Thin,
                    Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
                    PartFlags = BorderParts.All,
                },
                EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
            };
            pageFieldValuesFX.AppliedFlags = StyleParts.Border;
            differentialFormats.AddDefaultStyle(pageFieldValuesFX);
            table.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues,
            });

            // The formats this definition points to are already in differentialFormats, added by
            // this call in element order.
            return table;
        }
    }
}
