/*
 * Builds five built-in table style definitions, TableStyleLight14 through TableStyleLight18, as
 * partial methods of PivotStyleBuilder. Each method creates a named TableStyleDefinition and then
 * handles one table region at a time. For each region it builds a CellFormat3, registers it with
 * differentialFormats.AddDefaultStyle, and appends a TableStyleElement2 tied to workbook whose
 * DxfIndex points back at that newly registered format. differentialFormats is shared by all five
 * methods and grows with every region, so the order of the calls decides every index stored in the
 * elements. Light15 to Light18 share one layout and differ only in the theme color index and tint
 * used for borders and stripe fills. Light14 uses its own layout: an outline only, a filled
 * header, and stripes drawn as lines.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Builds TableStyleLight14 from nine formats and nine elements: whole table, header row,
        /// total row, first and last column, and first and second row and column stripes. Unlike
        /// Light15 to Light18, it gives the second stripes their own formats and marks all stripes
        /// with border lines instead of fills. If DefaultStyleCount is 40 on entry and each add
        /// raises it by one, the elements get DxfIndex 40 through 48 in the order written.
        /// </summary>
        private TableStyleDefinition CreateLight14Style()
        {
            // The Name literal is the only value that tells this definition apart from the other
            // four. Its look comes entirely from the elements appended below.
            TableStyleDefinition tableStyle = new TableStyleDefinition {Name = "TableStyleLight14"};
                    // Whole-table format. The font color is theme index 1 with Tint 0, so the
                    // theme color is used unchanged. FontParts.Color marks color as the only font
                    // attribute this format sets, which leaves bold and size to whatever lies
                    // underneath.
                    CellFormat3 format = new CellFormat3
                              {
                                  Font = new FontStyle2
                                            {
                                                Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1,
                                                                  Tint = 0, Flags = ColorParts.All },
                                                Flags = FontParts.Color
                                            }
                              };
                        // format2 is assigned from format and receives the finished border set at
                        // the end of this block. AppliedFlags, however, is set on format.
                        CellFormat3 format2 = format;
                        CellBorders styles = new CellBorders();
                        // Each edge starts from default(BorderEdge), so any part not set here
                        // keeps its default value.
                        BorderEdge xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders2 = styles;
                        // The outline color is theme index 9. The header fill, total-row line and
                        // stripe lines of this style all reuse that same index.
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        // BorderParts.All marks both line style and color of this edge as set.
                        // Without it, the edge values could be treated as not given.
                        xf.PartFlags = BorderParts.All;
                        borders2.TopBorder = xf;
                        // xf is reset before the next edge so that nothing set for the top edge
                        // carries over to the bottom one. The same reset precedes every later edge
                        // in this file.
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders3 = styles;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders3.BottomBorder = xf;
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders4 = styles;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders4.LeftBorder = xf;
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders5 = styles;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders5.RightBorder = xf;
                        // Only the four outer edges are listed, so the whole table gets an outline
                        // and no inner grid lines. Edges assigned above but missing from EdgeFlags
                        // would not be marked as present.
                        styles.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
                        format2.Border = styles;
                        // Font and Border are the parts this format applies. The fill and other
                        // parts stay unset, so the whole table has no background of its own.
                        format.AppliedFlags = StyleParts.Font | StyleParts.Border;
                        var dxf1 = format;
                        // The format must be registered before the element is created, because
                        // DxfIndex is read from DefaultStyleCount right after this call.
                        differentialFormats.AddDefaultStyle(dxf1);
                        // DxfIndex = DefaultStyleCount - 1 points at the format just added,
                        // provided AddDefaultStyle raises the count by one. With a count of 41
                        // after the add, the index is 40. Swapping this line with the add would
                        // make the element point at the previous region's format.
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});
                        // Header format: a bold font in theme index 0 on a solid fill of theme
                        // index 9, the outline's color. Background and Foreground carry the same
                        // color, so the result does not depend on which of the two a solid pattern
                        // draws from. AppliedFlags lists Font and Fill but not Border, so the
                        // header adds no line of its own.
                        var dxf2 = new CellFormat3()
                        {
                            Font = new FontStyle2()
                            {
                                Bold = true,
                                Color = new ExcelColor()
                                {Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All},
                                Flags = FontParts.Color | FontParts.Bold
                            },
                            Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All }, Flags = FillParts.All },
                            AppliedFlags = StyleParts.Font | StyleParts.Fill
                        };
                        differentialFormats.AddDefaultStyle(dxf2);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});
                        // Total-row format: a bold font in theme index 1. Its AppliedFlags already
                        // names Border, although the border object is only attached a few steps
                        // below.
                        var dxf3 = new CellFormat3()
                                   {
                                       Font = new FontStyle2()
                                                 {
                                                     Bold = true, Color = new ExcelColor()
                                                                         {
                                                                             Kind = ColorKind.Theme, Value = 1,
                                                                             Tint = 0, Flags = ColorParts.All
                                                                         }, Flags = FontParts.Color | FontParts.Bold
                                                 },
                                       AppliedFlags = StyleParts.Font | StyleParts.Border
                                   };
                        CellFormat3 format3 = dxf3;
                        CellBorders borders6 = new CellBorders();
                        xf = default(BorderEdge);
                        // A double line on the top edge sets the total row apart from the body.
                        // This is the only Double line in Light14; all its other edges are Thin.
                        xf.LineStyle = BorderLineStyle.Double;
                        CellBorders borders7 = borders6;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders7.TopBorder = xf;
                        // Only Top is listed, so the total row gets just this one line besides the
                        // whole-table outline.
                        borders6.EdgeFlags = BorderEdges.Top;
                        format3.Border = borders6;
                        dxf3.AppliedFlags = StyleParts.Font | StyleParts.Border;
                        var dxf4 = dxf3;
                        differentialFormats.AddDefaultStyle(dxf4);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow});
                        // First-column format: a bold theme-1 font with no border or fill.
                        // AppliedFlags = Font keeps it from touching the outline or stripe lines.
                        var dxf5 = new CellFormat3()
                        {
                            Font = new FontStyle2()
                            {
                                Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                            },
                            AppliedFlags = StyleParts.Font
                        };
                        differentialFormats.AddDefaultStyle(dxf5);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn});
                        // Last-column format, identical in content to the first-column one. It is
                        // still a separate object with its own registration, so it gets its own
                        // DxfIndex, one higher than the first column's.
                        var dxf6 = new CellFormat3()
                        {
                            Font = new FontStyle2()
                            {
                                Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                            },
                            AppliedFlags = StyleParts.Font
                        };
                        differentialFormats.AddDefaultStyle(dxf6);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn});
                        // First row stripe: this format starts empty and gets only a thin top line
                        // in theme index 9, so row bands are shown as lines between rows rather
                        // than shading.
                        var dxf7 = new CellFormat3();
                        CellFormat3 format4 = dxf7;
                        CellBorders borders8 = new CellBorders();
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders9 = borders8;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders9.TopBorder = xf;
                        borders8.EdgeFlags = BorderEdges.Top;
                        format4.Border = borders8;
                        // AppliedFlags = Border alone means the stripe changes nothing but the
                        // line. Font and fill come from the whole-table and row/column formats.
                        dxf7.AppliedFlags = StyleParts.Border;
                        var dxf8 = dxf7;
                        differentialFormats.AddDefaultStyle(dxf8);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe});
                        // Second row stripe, the same thin top line as the first. Because both
                        // stripes draw the same line, every banded row starts with a separator
                        // whichever stripe it falls in.
                        var dxf9 = new CellFormat3();
                        CellFormat3 format5 = dxf9;
                        CellBorders borders10 = new CellBorders();
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders11 = borders10;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders11.TopBorder = xf;
                        borders10.EdgeFlags = BorderEdges.Top;
                        format5.Border = borders10;
                        dxf9.AppliedFlags = StyleParts.Border;
                        var dxf10 = dxf9;
                        differentialFormats.AddDefaultStyle(dxf10);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe});
                        // First column stripe: a thin left line in theme index 9, the column
                        // counterpart of the row stripe lines.
                        var dxf11 = new CellFormat3();
                        CellFormat3 format6 = dxf11;
                        CellBorders borders12 = new CellBorders();
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders13 = borders12;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders13.LeftBorder = xf;
                        // Only Left is listed. With a left line on every banded column and the
                        // outline on the right, columns are separated without a Right edge here.
                        borders12.EdgeFlags = BorderEdges.Left;
                        format6.Border = borders12;
                        dxf11.AppliedFlags = StyleParts.Border;
                        var dxf12 = dxf11;
                        differentialFormats.AddDefaultStyle(dxf12);
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe});
                        // Second column stripe, with the same left line as the first column
                        // stripe, so alternate columns look alike.
                        var dxf13 = new CellFormat3();
                        CellFormat3 format7 = dxf13;
                        CellBorders borders14 = new CellBorders();
                        xf = default(BorderEdge);
                        xf.LineStyle = BorderLineStyle.Thin;
                        CellBorders borders15 = borders14;
                        xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9,
                                 Tint = 0, Flags = ColorParts.All };
                        xf.PartFlags = BorderParts.All;
                        borders15.LeftBorder = xf;
                        borders14.EdgeFlags = BorderEdges.Left;
                        format7.Border = borders14;
                        dxf13.AppliedFlags = StyleParts.Border;
                        var dxf14 = dxf13;
                        differentialFormats.AddDefaultStyle(dxf14);
                        // This is the ninth and last add for Light14. After it, DefaultStyleCount
                        // is nine higher than on entry, assuming one per add.
                        tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
                                     {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe});
                        // The definition is returned with its nine elements in the order written.
                        // The formats themselves stay in differentialFormats, where the DxfIndex
                        // values look them up.
                        return tableStyle;
        }

        /// <summary>
        /// Builds TableStyleLight15 from seven formats and seven elements: whole table, header row,
        /// total row, first and last column, and first row and column stripes. No second stripe
        /// formats are added. Every border uses theme index 1, and both stripes use a solid fill of
        /// theme index 0 with a negative tint.
        /// </summary>
        private TableStyleDefinition CreateLight15Style()
        {
            // As in every method here, only the name distinguishes this definition; the seven
            // elements below give it its look.
            TableStyleDefinition tableStyle = new TableStyleDefinition { Name = "TableStyleLight15" };
                {
                    // Whole-table format with a theme-1 font color and no other font attribute
                    // set. This is the same font start as in Light14.
                    CellFormat3 format = new CellFormat3
                                 {
                                     Font = new FontStyle2
                                               {
                                                   Color = new ExcelColor()
                                                         {
                                                             Kind = ColorKind.Theme, Value = 1,
                                                             Tint = 0, Flags = ColorParts.All
                                                         }, Flags = FontParts.Color
                                               }
                                 };
                    CellFormat3 format2 = format;
                    CellBorders borders = new CellBorders();
                    BorderEdge xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders2 = borders;
                    // Borders in this style use theme index 1, the same index as the font color.
                    // That is the main visual difference from Light16 to Light18, which only
                    // change this index.
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders2.TopBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders3 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders3.BottomBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders4 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders4.LeftBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders5 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders5.RightBorder = xf;
                    // Besides the four outer edges, this style adds inner lines. HorizontalBorder
                    // is drawn between rows and VerticalBorder between columns, both thin and in
                    // theme index 1.
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders6 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders6.HorizontalBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders7 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders7.VerticalBorder = xf;
                    // All six edges are listed, so the whole table gets a full grid: outline plus
                    // every inner row and column line. Dropping Horizontal or Vertical here would
                    // remove that set of inner lines even though the edge values are still
                    // assigned.
                    borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
                    format2.Border = borders;
                    // Font and Border are applied. As in Light14, the body has no fill; shading
                    // comes only from the stripe formats further down.
                    format.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf1 = format;
                    differentialFormats.AddDefaultStyle(dxf1);
                    // Same index rule as in Light14: the element points at the format registered
                    // just before it.
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});
                    // Header format: a bold theme-1 font and no fill. Its AppliedFlags is set only
                    // after the border below is attached, so until then this format marks no part
                    // as applied.
                    var dxf2 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        }
                    };
                    CellFormat3 format3 = dxf2;
                    CellBorders borders8 = new CellBorders();
                    xf = default(BorderEdge);
                    // A medium line under the header, heavier than the thin grid, separates the
                    // header from the body.
                    xf.LineStyle = BorderLineStyle.Medium;
                    CellBorders borders9 = borders8;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders9.BottomBorder = xf;
                    // Only Bottom is listed, so the header adds just that one line on top of the
                    // whole-table grid.
                    borders8.EdgeFlags = BorderEdges.Bottom;
                    format3.Border = borders8;
                    // Font and Border together: the bold font and the medium bottom line both take
                    // effect, while the fill stays unset.
                    dxf2.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf3 = dxf2;
                    differentialFormats.AddDefaultStyle(dxf3);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});
                    // Total-row format: a bold theme-1 font. Its AppliedFlags is also set after
                    // the border is built.
                    var dxf4 = new CellFormat3()
                               {
                                   Font = new FontStyle2()
                                             {
                                                 Bold = true, Color = new ExcelColor()
                                                                     {
                                                                         Kind = ColorKind.Theme, Value = 1,
                                                                         Tint = 0, Flags = ColorParts.All
                                                                     }, Flags = FontParts.Color | FontParts.Bold
                                             }
                               };
                    CellFormat3 format4 = dxf4;
                    CellBorders borders10 = new CellBorders();
                    xf = default(BorderEdge);
                    // A double top line in theme index 1 marks the start of the totals, as in
                    // Light14 but in this style's border color.
                    xf.LineStyle = BorderLineStyle.Double;
                    CellBorders borders11 = borders10;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders11.TopBorder = xf;
                    borders10.EdgeFlags = BorderEdges.Top;
                    format4.Border = borders10;
                    dxf4.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf5 = dxf4;
                    differentialFormats.AddDefaultStyle(dxf5);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow});
                    // First-column format: bold theme-1 font only. With AppliedFlags = Font, it
                    // leaves the grid lines and stripe fills alone.
                    var dxf6 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf6);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn});
                    // Last-column format, the same content as the first column but registered
                    // separately so it gets its own index.
                    var dxf7 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf7);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn});
                    // First row stripe: a solid fill of theme index 0 with Tint
                    // -0.149998474074526. A negative tint darkens the theme color. Background and
                    // Foreground match, so the solid fill shows the same shade either way. With
                    // only a first row stripe defined, alternate rows are left unshaded.
                    var dxf8 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf8);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe});
                    // First column stripe, the same tinted theme-0 fill as the row stripe, so
                    // banded rows and banded columns shade alike.
                    var dxf9 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf9);
                    // This is the seventh and last add for Light15. DefaultStyleCount ends seven
                    // higher than on entry, assuming one per add, two fewer than Light14 because
                    // no second stripes are defined.
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
                                 {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe});
                    // The definition is returned with its seven elements. The registered formats
                    // stay in differentialFormats.
                    return tableStyle;
            }
        }

        /// <summary>
        /// Builds TableStyleLight16 with the same seven regions and structure as Light15. Borders
        /// use theme index 4 instead of 1, and the stripes use a solid fill of theme index 4 with
        /// Tint 0.799981688894314 instead of the darkened theme 0. Fonts stay in theme index 1.
        /// </summary>
        private TableStyleDefinition CreateLight16Style()
        {
            // This name literal is the only difference in identity from the Light15, Light17 and
            // Light18 definitions built the same way.
            TableStyleDefinition tableStyle = new TableStyleDefinition { Name = "TableStyleLight16" };
                {
                    // The whole-table font keeps theme index 1 even though the borders change
                    // color. So text color is the same in all four of Light15 to Light18.
                    CellFormat3 format = new CellFormat3
                                 {
                                     Font = new FontStyle2
                                               {
                                                   Color = new ExcelColor()
                                                         {
                                                             Kind = ColorKind.Theme, Value = 1,
                                                             Tint = 0, Flags = ColorParts.All
                                                         }, Flags = FontParts.Color
                                               }
                                 };
                    CellFormat3 format2 = format;
                    CellBorders borders = new CellBorders();
                    BorderEdge xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders2 = borders;
                    // All grid lines of this style use theme index 4 with Tint 0, so the color is
                    // the theme color unchanged.
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders2.TopBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders3 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders3.BottomBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders4 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders4.LeftBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders5 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders5.RightBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders6 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    // The inner horizontal line, together with the vertical one below, gives a
                    // full grid in theme index 4.
                    borders6.HorizontalBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders7 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders7.VerticalBorder = xf;
                    // Six edges listed: outline plus inner grid, as in Light15.
                    borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
                    format2.Border = borders;
                    // Font and Border applied, with no fill, so the body stays unshaded apart from
                    // the stripes.
                    format.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf1 = format;
                    differentialFormats.AddDefaultStyle(dxf1);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});
                    // Header format: a bold theme-1 font. The medium bottom line built next is the
                    // only header part in theme index 4.
                    var dxf2 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        }
                    };
                    CellFormat3 format3 = dxf2;
                    CellBorders borders8 = new CellBorders();
                    xf = default(BorderEdge);
                    // A medium bottom line under the header, in this style's border color.
                    xf.LineStyle = BorderLineStyle.Medium;
                    CellBorders borders9 = borders8;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders9.BottomBorder = xf;
                    borders8.EdgeFlags = BorderEdges.Bottom;
                    format3.Border = borders8;
                    // Font and Border together. As in Light15, the header takes no fill.
                    dxf2.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf3 = dxf2;
                    differentialFormats.AddDefaultStyle(dxf3);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});
                    // Total-row format: a bold theme-1 font with a double top line in theme index
                    // 4 added below.
                    var dxf4 = new CellFormat3()
                               {
                                   Font = new FontStyle2()
                                             {
                                                 Bold = true, Color = new ExcelColor()
                                                                     {
                                                                         Kind = ColorKind.Theme, Value = 1,
                                                                         Tint = 0, Flags = ColorParts.All
                                                                     }, Flags = FontParts.Color | FontParts.Bold
                                             }
                               };
                    CellFormat3 format4 = dxf4;
                    CellBorders borders10 = new CellBorders();
                    xf = default(BorderEdge);
                    // Double top line for the total row.
                    xf.LineStyle = BorderLineStyle.Double;
                    CellBorders borders11 = borders10;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders11.TopBorder = xf;
                    borders10.EdgeFlags = BorderEdges.Top;
                    format4.Border = borders10;
                    dxf4.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf5 = dxf4;
                    differentialFormats.AddDefaultStyle(dxf5);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow});
                    // First-column format: bold font only, with AppliedFlags limited to Font.
                    var dxf6 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf6);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn});
                    // Last-column format, identical in content to the first column but registered
                    // as its own format and index.
                    var dxf7 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf7);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn});
                    // First row stripe: a solid fill of theme index 4 with a positive Tint of
                    // 0.799981688894314, which lightens the border color into a pale band. Both
                    // fill colors are equal.
                    var dxf8 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf8);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe});
                    // First column stripe with the same pale theme-4 fill. No second stripe
                    // formats follow, so alternate bands keep the body's lack of fill.
                    var dxf9 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf9);
                    // Seventh and last add for Light16. The count ends seven above its value on
                    // entry, assuming one per add.
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
                                 {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe});
                    // Returns the seven-element definition. The order of Elements matches the
                    // order of registration.
                    return tableStyle;
            }
        }

        /// <summary>
        /// Builds TableStyleLight17, identical in structure to Light15 and Light16. Borders and
        /// stripe fill use theme index 5; the stripe tint is 0.799981688894314, as in Light16. The
        /// fonts remain theme index 1.
        /// </summary>
        private TableStyleDefinition CreateLight17Style()
        {
            // This name literal distinguishes this definition from the otherwise identically built
            // Light15, Light16 and Light18.
            TableStyleDefinition tableStyle = new TableStyleDefinition { Name = "TableStyleLight17" };
                {
                    // Whole-table font in theme index 1, shared with the neighboring styles.
                    CellFormat3 format = new CellFormat3
                                 {
                                     Font = new FontStyle2
                                               {
                                                   Color = new ExcelColor()
                                                         {
                                                             Kind = ColorKind.Theme, Value = 1,
                                                             Tint = 0, Flags = ColorParts.All
                                                         }, Flags = FontParts.Color
                                               }
                                 };
                    CellFormat3 format2 = format;
                    CellBorders borders = new CellBorders();
                    BorderEdge xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders2 = borders;
                    // Grid lines here use theme index 5 with Tint 0.
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders2.TopBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders3 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders3.BottomBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders4 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders4.LeftBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders5 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders5.RightBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders6 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    // The inner horizontal line; the vertical one follows to complete the grid.
                    borders6.HorizontalBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders7 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders7.VerticalBorder = xf;
                    // Outline plus inner grid, six edges in all.
                    borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
                    format2.Border = borders;
                    format.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf1 = format;
                    differentialFormats.AddDefaultStyle(dxf1);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});
                    // Header format: a bold theme-1 font. The theme-5 medium bottom line is added
                    // below, and AppliedFlags is set after it.
                    var dxf2 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        }
                    };
                    CellFormat3 format3 = dxf2;
                    CellBorders borders8 = new CellBorders();
                    xf = default(BorderEdge);
                    // A medium bottom line separates the header from the body.
                    xf.LineStyle = BorderLineStyle.Medium;
                    CellBorders borders9 = borders8;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders9.BottomBorder = xf;
                    borders8.EdgeFlags = BorderEdges.Bottom;
                    format3.Border = borders8;
                    dxf2.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf3 = dxf2;
                    differentialFormats.AddDefaultStyle(dxf3);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});
                    // Total-row format: a bold font plus a theme-5 double top line.
                    var dxf4 = new CellFormat3()
                               {
                                   Font = new FontStyle2()
                                             {
                                                 Bold = true, Color = new ExcelColor()
                                                                     {
                                                                         Kind = ColorKind.Theme, Value = 1,
                                                                         Tint = 0, Flags = ColorParts.All
                                                                     }, Flags = FontParts.Color | FontParts.Bold
                                             }
                               };
                    CellFormat3 format4 = dxf4;
                    CellBorders borders10 = new CellBorders();
                    xf = default(BorderEdge);
                    // Double top line for the total row, in theme index 5.
                    xf.LineStyle = BorderLineStyle.Double;
                    CellBorders borders11 = borders10;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders11.TopBorder = xf;
                    borders10.EdgeFlags = BorderEdges.Top;
                    format4.Border = borders10;
                    dxf4.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf5 = dxf4;
                    differentialFormats.AddDefaultStyle(dxf5);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow});
                    // First-column format: bold only, applied as Font.
                    var dxf6 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf6);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn});
                    // Last-column format with the same content as the first column and its own
                    // index.
                    var dxf7 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf7);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn});
                    // First row stripe: a solid fill of theme index 5, lightened by the positive
                    // tint. Background and Foreground are equal.
                    var dxf8 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf8);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe});
                    // First column stripe with the same fill as the row stripe.
                    var dxf9 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf9);
                    // Seventh and last add for Light17. The DxfIndex values of its elements run in
                    // the order written, following whatever the previous call left in
                    // differentialFormats.
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
                                 {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe});
                    // Returns the seven-element definition.
                    return tableStyle;
            }
        }

        /// <summary>
        /// Builds TableStyleLight18, the last of the four same-layout styles. Borders and stripe
        /// fill use theme index 6, with the same 0.799981688894314 stripe tint as Light16 and
        /// Light17, and theme-1 fonts.
        /// </summary>
        private TableStyleDefinition CreateLight18Style()
        {
            // This name literal is the only identity difference from the other same-layout
            // methods.
            TableStyleDefinition tableStyle = new TableStyleDefinition { Name = "TableStyleLight18" };
                {
                    // Whole-table font in theme index 1.
                    CellFormat3 format = new CellFormat3
                                 {
                                     Font = new FontStyle2
                                               {
                                                   Color = new ExcelColor()
                                                         {
                                                             Kind = ColorKind.Theme, Value = 1,
                                                             Tint = 0, Flags = ColorParts.All
                                                         }, Flags = FontParts.Color
                                               }
                                 };
                    CellFormat3 format2 = format;
                    CellBorders borders = new CellBorders();
                    BorderEdge xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders2 = borders;
                    // Grid lines here use theme index 6 with Tint 0.
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders2.TopBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders3 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders3.BottomBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders4 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders4.LeftBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders5 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders5.RightBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders6 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    // The inner horizontal line; together with the vertical one, it forms the
                    // grid.
                    borders6.HorizontalBorder = xf;
                    xf = default(BorderEdge);
                    xf.LineStyle = BorderLineStyle.Thin;
                    CellBorders borders7 = borders;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders7.VerticalBorder = xf;
                    // Six edges: outline plus inner grid.
                    borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical;
                    format2.Border = borders;
                    format.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf1 = format;
                    differentialFormats.AddDefaultStyle(dxf1);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable});
                    // Header format: a bold theme-1 font. The theme-6 medium bottom line comes
                    // next, and AppliedFlags is set after it is attached.
                    var dxf2 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        }
                    };
                    CellFormat3 format3 = dxf2;
                    CellBorders borders8 = new CellBorders();
                    xf = default(BorderEdge);
                    // Medium bottom line under the header.
                    xf.LineStyle = BorderLineStyle.Medium;
                    CellBorders borders9 = borders8;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders9.BottomBorder = xf;
                    borders8.EdgeFlags = BorderEdges.Bottom;
                    format3.Border = borders8;
                    dxf2.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf3 = dxf2;
                    differentialFormats.AddDefaultStyle(dxf3);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow});
                    // Total-row format: a bold font and a theme-6 double top line.
                    var dxf4 = new CellFormat3()
                               {
                                   Font = new FontStyle2()
                                             {
                                                 Bold = true, Color = new ExcelColor()
                                                                     {
                                                                         Kind = ColorKind.Theme, Value = 1,
                                                                         Tint = 0, Flags = ColorParts.All
                                                                     }, Flags = FontParts.Color | FontParts.Bold
                                             }
                               };
                    CellFormat3 format4 = dxf4;
                    CellBorders borders10 = new CellBorders();
                    xf = default(BorderEdge);
                    // Double top line for the total row.
                    xf.LineStyle = BorderLineStyle.Double;
                    CellBorders borders11 = borders10;
                    xf.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All };
                    xf.PartFlags = BorderParts.All;
                    borders11.TopBorder = xf;
                    borders10.EdgeFlags = BorderEdges.Top;
                    format4.Border = borders10;
                    dxf4.AppliedFlags = StyleParts.Font | StyleParts.Border;
                    var dxf5 = dxf4;
                    differentialFormats.AddDefaultStyle(dxf5);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow});
                    // First-column format: bold only.
                    var dxf6 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf6);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn});
                    // Last-column format with the same content as the first and its own index.
                    var dxf7 = new CellFormat3()
                    {
                        Font = new FontStyle2()
                        {
                            Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold
                        },
                        AppliedFlags = StyleParts.Font
                    };
                    differentialFormats.AddDefaultStyle(dxf7);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.LastColumn});
                    // First row stripe: a solid theme-6 fill lightened by the positive tint, with
                    // both fill colors equal.
                    var dxf8 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf8);
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true) {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe});
                    // First column stripe with the same fill.
                    var dxf9 = new CellFormat3()
                    {
                        Fill = new PatternFillStyle()
                        {
                            PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All },
                            Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All
                        },
                        AppliedFlags = StyleParts.Fill
                    };
                    differentialFormats.AddDefaultStyle(dxf9);
                    // Seventh and last add for Light18. As in the other methods, its DxfIndex
                    // relies on the add just before it.
                    tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
                                 {DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe});
                    // Returns the seven-element definition; its formats remain registered in
                    // differentialFormats.
                    return tableStyle;
            }
        }
    }
}
