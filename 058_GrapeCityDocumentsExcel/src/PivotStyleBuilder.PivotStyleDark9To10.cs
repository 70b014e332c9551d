/*
 * Builds two pivot table style definitions, PivotStyleDark9 and PivotStyleDark10, for the
 * PivotStyleBuilder class. Each method fills a new TableStyleDefinition through a run of scoped
 * blocks. Every block builds one CellFormat3 and passes it to the shared differentialFormats
 * collection through AddDefaultStyle. It then adds a TableStyleElement2, built with the shared
 * workbook field, whose DxfIndex is computed from DefaultStyleCount after that call. Because the
 * index is taken from the collection's count rather than from the add call, each add must come
 * before its element is created, and nothing else may add to differentialFormats between the two
 * steps. Both methods use the same thirteen element types in the same order and differ only in the
 * theme color index on the accent fills and borders: 4 in Dark9 and 5 in Dark10.
 */
using System;
using System.IO.Compression;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
internal partial class PivotStyleBuilder
{
    /// <summary>
    /// Each call makes thirteen AddDefaultStyle calls with newly built CellFormat3 objects and
    /// returns a definition whose elements refer to them by index. Nothing here looks up or reuses
    /// formats from an earlier call, so calling the method again passes a fresh set of thirteen
    /// formats to the collection.
    /// </summary>
    private TableStyleDefinition BuildPivotStyleDark9()
    {//PivotStyleDark9
        // IsPivot marks the definition as a pivot style. ShowRowStripes is set to false even
        // though a SecondRowStripe element is added below; the flag and the element list are set
        // independently of each other.
        var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark9" };
        {
            // WholeTable format: the font uses theme color 1, over a solid fill in theme color 4
            // at tint 0.7999.... Background and Foreground get the same color, so the solid fill
            // comes out the same whichever of the two a consumer reads. AppliedFlags is left out
            // of this initializer and assigned only after the border is attached.
            var format = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color },  Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            // All four edges get the same medium line in theme color 1 at tint 0.4999....
            // EdgeFlags lists all four edges to match the four BorderEdge objects assigned; an
            // edge assigned here but left out of EdgeFlags would not be marked as present.
            format.Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom), RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } };
            // Assigned last, once Font, Fill and Border all exist. Leaving out StyleParts.Border
            // would mark the border just built as not applied, even though it is still attached to
            // the format.
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            // Must run before the next line, because the element created there finds this format
            // by reading DefaultStyleCount after this call.
            this.differentialFormats.AddDefaultStyle(format);
            // DxfIndex is the count minus one, which is the zero-based position of the last entry.
            // For example, if DefaultStyleCount is 13 after the add, DxfIndex becomes 12. Swapping
            // this line with the add would point the element at a different entry.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
        }
        {
            // HeaderRow: bold font in theme color 0 over a solid theme color 1 fill at tint
            // 0.2499.... No Border is built, so AppliedFlags names only Font and Fill.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            // Same add-then-index order as the WholeTable block. The braces around each block give
            // every block its own format variable, so the name can be declared again in the next
            // block.
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
        }
        {
            // TotalRow gets the same values as HeaderRow. A separate CellFormat3 is still built
            // and added, and the count is read again, so each element refers to the entry added
            // just before it.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
        }
        {
            // SecondRowStripe sets no font or fill, only thin top and bottom lines in theme color
            // 4 at tint 0.5999.... AppliedFlags is Border alone, so the other parts stay unset in
            // this format.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom), TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            // The stripe element is added to Elements like the others, even though the
            // definition's ShowRowStripes flag is false.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });
        }
        {
            // FirstColumnStripe: thin left and right lines in theme color 4 at tint 0.3999....
            // EdgeFlags names only Left and Right, to match the two edges assigned.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right), LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
        }
        {
            // SecondColumnStripe repeats the FirstColumnStripe values exactly, so alternating
            // columns get identical borders from these two formats.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right), LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
        }
        {
            // FirstSubtotalRow: bold theme color 1 font on a solid theme color 4 fill at tint
            // 0.5999.... This tint is smaller than the whole-table fill's 0.7999..., which under
            // the SpreadsheetML tint rule means the color is lightened less.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
        }
        {
            // SecondColumnSubheading: a single medium top line in theme color 4 at tint 0.7999...,
            // the same color value as the WholeTable fill. EdgeFlags is Top alone.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });
        }
        {
            // ThirdColumnSubheading repeats the SecondColumnSubheading values in its own format
            // object and its own collection entry.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });
        }
        {
            // FirstRowSubheading combines the FirstSubtotalRow font and fill with a medium bottom
            // line in theme color 4 at tint 0.7999.... Because a Border is attached, AppliedFlags
            // adds StyleParts.Border, and EdgeFlags names Bottom alone to match the one edge
            // assigned.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
        }
        {
            // SecondRowSubheading sets only a bold theme color 1 font. With no Fill or Border,
            // AppliedFlags is Font alone.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
        }
        {
            // PageFieldLabels: medium theme color 1 lines at tint 0.4999... on the left, top and
            // bottom, with the right edge left out of both the assignments and EdgeFlags.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom), TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
        }
        {
            // PageFieldValues mirrors the labels format, with the right edge in place of the left.
            // When a label cell sits just left of its value cell, the two together show a closed
            // box with no line between them.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom), RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
        }
        // By this point thirteen elements have been added, in this order: WholeTable, HeaderRow,
        // TotalRow, SecondRowStripe, FirstColumnStripe, SecondColumnStripe, FirstSubtotalRow,
        // SecondColumnSubheading, ThirdColumnSubheading, FirstRowSubheading, SecondRowSubheading,
        // PageFieldLabels, PageFieldValues.
        return style;
    }
    //PivotStyleDark10
    private TableStyleDefinition BuildPivotStyleDark10()
    {//PivotStyleDark10
        // Same ShowRowStripes and IsPivot settings as Dark9, under its own Name. The thirteen
        // blocks below follow the Dark9 order element by element.
        var style = new TableStyleDefinition { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark10" };
        {
            // Same layout as the Dark9 WholeTable format, but the solid fill uses theme color 5
            // where Dark9 uses 4, at the same tint 0.7999.... The font stays theme color 1.
            var format = new CellFormat3 { Font = new FontStyle2 { Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color },  Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            // The four medium border lines match Dark9 exactly, in theme color 1 at tint
            // 0.4999..., so in this block only the fill color tells the two styles apart.
            format.Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom), RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } };
            // As in Dark9, set only after the border is attached, so that Border is marked as
            // applied together with Font and Fill.
            format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            this.differentialFormats.AddDefaultStyle(format);
            // Same index rule as Dark9: DxfIndex is DefaultStyleCount minus one, read after this
            // method's first AddDefaultStyle call.
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });
        }
        {
            // HeaderRow is unchanged from Dark9: bold theme color 0 font on a theme color 1 fill
            // at tint 0.2499.... Only the accent-colored parts move to theme color 5.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });
        }
        {
            // TotalRow again has the same values as HeaderRow, in a separate format object with
            // its own entry.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.249977111117893, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
        }
        {
            // The row stripe lines switch to theme color 5 and keep the Dark9 thickness and tint
            // of 0.5999....
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom), TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe });
        }
        {
            // The column stripe lines move to theme color 5 at the Dark9 tint of 0.3999..., still
            // on the left and right edges only.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right), LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });
        }
        {
            // SecondColumnStripe again repeats FirstColumnStripe, as it does in Dark9.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Right), LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe });
        }
        {
            // FirstSubtotalRow keeps the bold theme color 1 font; its fill moves to theme color 5
            // at tint 0.5999....
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });
        }
        {
            // The column subheading top line moves to theme color 5 at tint 0.7999..., matching
            // this method's WholeTable fill.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnSubheading });
        }
        {
            // ThirdColumnSubheading again repeats SecondColumnSubheading.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdColumnSubheading });
        }
        {
            // Both the fill and the bottom line move to theme color 5, keeping the Dark9 tints of
            // 0.5999... and 0.7999.... AppliedFlags still includes Border because of that bottom
            // line.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, Fill = new PatternFillStyle { PatternType = FillPattern.Solid, Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border, Border = new CellBorders { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });
        }
        {
            // SecondRowSubheading is identical to Dark9: a bold theme color 1 font only.
            var format = new CellFormat3 { Font = new FontStyle2 { Bold = true, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });
        }
        {
            // Page field label borders are identical to Dark9, since they use theme color 1 rather
            // than the accent color.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Left | BorderEdges.Top | BorderEdges.Bottom), TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });
        }
        {
            // Page field value borders are also unchanged and pair with the label borders above,
            // as in Dark9.
            var format = new CellFormat3 { AppliedFlags = StyleParts.Border, Border = new CellBorders { EdgeFlags = (BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom), RightBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All }, TopBorder = new BorderEdge { LineStyle = BorderLineStyle.Medium, Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, PartFlags = BorderParts.All } } };
            this.differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(this.workbook, true) { DxfIndex = this.differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });
        }
        // Returns after thirteen elements that match Dark9 type for type and in the same order.
        return style;
    }
}
}
