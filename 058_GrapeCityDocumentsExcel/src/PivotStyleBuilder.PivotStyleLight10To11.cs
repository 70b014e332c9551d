/*
 * Builds the two built-in pivot table styles "PivotStyleLight10" and "PivotStyleLight11" as
 * TableStyleDefinition objects, with one differential cell format per table element. Each builder
 * defines small local helpers that create theme colours, border edges, a bold font and a solid
 * fill, then calls AddElement once for each element in a fixed sequence. AddElement first appends
 * the format to the shared differentialFormats collection and then links a new TableStyleElement2
 * to it by index, so every call of either builder adds entries to that collection. Apart from the
 * style name, the two methods differ only in the theme index that Accent passes: 5 in one and 6 in
 * the other.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition on every call, and each call hands twelve formats to
        /// differentialFormats through AddDefaultStyle, one per element type added below.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight10()
        {
            TableStyleDefinition style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight10" };

            // Every colour in this style except the text and background colours comes from Accent,
            // which uses theme index 5 plus a tint. Under the SpreadsheetML tint rule, a positive
            // tint such as 0.7999… lightens toward white, a negative one such as -0.2499… darkens,
            // and 0 keeps the theme colour unchanged.
            ExcelColor Accent(double tint) => new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = tint, Flags = ColorParts.All };
            // ThemeText (theme index 1) and ThemeBackground (theme index 0) are untinted. They
            // serve as the bold font colour and as the separator lines in the header row and the
            // first row subheading.
            ExcelColor ThemeText() => new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All };
            ExcelColor ThemeBackground() => new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            // Each helper builds a fresh object on every call, so no colour, edge, font or fill
            // instance is shared between two elements' formats.
            BorderEdge Edge(BorderLineStyle lineStyle, ExcelColor color) => new BorderEdge() { LineStyle = lineStyle, Color = color, PartFlags = BorderParts.All };
            // The flags record which font properties the format sets. BoldFont sets both Bold and
            // Color, while the WholeTable font below sets only Color, so it changes the colour
            // without fixing any weight.
            FontStyle2 BoldFont() => new FontStyle2() { Bold = true, Color = ThemeText(), Flags = FontParts.Color | FontParts.Bold };
            // Background and foreground carry the same tinted colour, so the solid pattern shows a
            // single flat shade.
            PatternFillStyle SolidFill(double tint) => new PatternFillStyle() { PatternType = FillPattern.Solid, Background = Accent(tint), Foreground = Accent(tint), Flags = FillParts.All };
            // AddElement is the only path by which formats enter the style here. The order of
            // calls fixes both the order of Elements and the order of the new entries in
            // differentialFormats.
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                differentialFormats.AddDefaultStyle(format);
                // The index is read as DefaultStyleCount - 1 right after the add, which relies on
                // the add growing the count by one and placing the new format last. For example,
                // with 40 entries present the new format becomes entry 40 (count 41), and the
                // element stores DxfIndex 40. Any other add between these two lines would point
                // the element at the wrong format.
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = elementType });
            }

            // WholeTable is the base layer for the whole pivot: a darkened accent text colour and
            // thin, lightly tinted inner horizontal lines (the Horizontal edge only), with no
            // outer frame.
            AddElement(new CellFormat3()
            {
                Font = new FontStyle2() { Color = Accent(-0.249977111117893), Flags = FontParts.Color },
                Border = new CellBorders()
                {
                    HorizontalBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.WholeTable);

            // HeaderRow has a medium untinted accent frame on all four sides and bold text. Its
            // inner horizontal lines are drawn in the background colour, so EdgeFlags lists five
            // edges.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    HorizontalBorder = Edge(BorderLineStyle.Thin, ThemeBackground()),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.HeaderRow);

            // TotalRow uses the same medium frame and bold font as the header but has no inner
            // horizontal edge, so EdgeFlags names only the four outer sides.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.TotalRow);

            // FirstColumn sets just one thin, untinted right edge and leaves the font and fill
            // alone.
            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    EdgeFlags = BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstColumn);

            // FirstRowStripe is a thin box in the mid tint 0.5999…, which sits between the light
            // row-line tint and the untinted accent.
            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    LeftBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstRowStripe);

            // FirstColumnStripe draws the same thin four-sided box, but in the untinted accent.
            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstColumnStripe);

            // FirstSubtotalRow sets font, fill and border together, so AppliedFlags carries all
            // three. The fill uses the same light tint as the WholeTable row lines, while the top
            // and bottom edges use the mid tint.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Fill = SolidFill(0.799981688894314),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            }, TableStyleElementType.FirstSubtotalRow);

            // SecondSubtotalRow overrides only the font, making it bold with no fill or border.
            AddElement(new CellFormat3() { Font = BoldFont(), AppliedFlags = StyleParts.Font }, TableStyleElementType.SecondSubtotalRow);

            // The second and third column subheadings get identical formats, each a single thin
            // light-tint top edge. Each call still adds its own differential format entry instead
            // of sharing one index.
            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.SecondColumnSubheading);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.ThirdColumnSubheading);

            // FirstRowSubheading has the same bold font and light fill as FirstSubtotalRow, but
            // its only border is a bottom edge in the background colour.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Fill = SolidFill(0.799981688894314),
                Border = new CellBorders()
                {
                    BottomBorder = Edge(BorderLineStyle.Thin, ThemeBackground()),
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            }, TableStyleElementType.FirstRowSubheading);

            // SecondRowSubheading mirrors SecondSubtotalRow and is bold only.
            AddElement(new CellFormat3() { Font = BoldFont(), AppliedFlags = StyleParts.Font }, TableStyleElementType.SecondRowSubheading);

            // The returned definition holds the elements in call order, and each element refers to
            // its format only through the stored DxfIndex.
            return style;
        }

        /// <summary>
        /// Produces the same twelve elements, tints and edges as BuildPivotStyleLight10 under its
        /// own name. Because each method declares its own helpers and format list, an edit to one
        /// method does not carry over to the other.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight11()
        {
            TableStyleDefinition style = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleLight11" };

            // The only colour difference from the Light10 builder is here: Accent uses theme index
            // 6, so every tinted and untinted accent edge, fill and text colour below follows that
            // theme entry.
            ExcelColor Accent(double tint) => new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = tint, Flags = ColorParts.All };
            ExcelColor ThemeText() => new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All };
            ExcelColor ThemeBackground() => new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All };
            BorderEdge Edge(BorderLineStyle lineStyle, ExcelColor color) => new BorderEdge() { LineStyle = lineStyle, Color = color, PartFlags = BorderParts.All };
            FontStyle2 BoldFont() => new FontStyle2() { Bold = true, Color = ThemeText(), Flags = FontParts.Color | FontParts.Bold };
            PatternFillStyle SolidFill(double tint) => new PatternFillStyle() { PatternType = FillPattern.Solid, Background = Accent(tint), Foreground = Accent(tint), Flags = FillParts.All };
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                // As in the Light10 builder, this add must stay directly before the next line,
                // because the element's DxfIndex is taken from the count right after it.
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = elementType });
            }

            // WholeTable again pairs the darkened accent text colour with thin light-tint inner
            // horizontal lines and no outer frame.
            AddElement(new CellFormat3()
            {
                Font = new FontStyle2() { Color = Accent(-0.249977111117893), Flags = FontParts.Color },
                Border = new CellBorders()
                {
                    HorizontalBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.WholeTable);

            // HeaderRow keeps the medium four-sided accent frame, bold text and
            // background-coloured inner horizontal lines.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    HorizontalBorder = Edge(BorderLineStyle.Thin, ThemeBackground()),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.HeaderRow);

            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, Accent(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            }, TableStyleElementType.TotalRow);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    EdgeFlags = BorderEdges.Right
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstColumn);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    LeftBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstRowStripe);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    LeftBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    RightBorder = Edge(BorderLineStyle.Thin, Accent(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.FirstColumnStripe);

            // FirstSubtotalRow again combines bold text, a light solid fill and mid-tint top and
            // bottom edges, so all three AppliedFlags parts are set.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Fill = SolidFill(0.799981688894314),
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, Accent(0.599993896298105)),
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            }, TableStyleElementType.FirstSubtotalRow);

            AddElement(new CellFormat3() { Font = BoldFont(), AppliedFlags = StyleParts.Font }, TableStyleElementType.SecondSubtotalRow);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.SecondColumnSubheading);

            AddElement(new CellFormat3()
            {
                Border = new CellBorders()
                {
                    TopBorder = Edge(BorderLineStyle.Thin, Accent(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Border
            }, TableStyleElementType.ThirdColumnSubheading);

            // FirstRowSubheading matches its Light10 counterpart: a light fill, bold text and a
            // background-coloured bottom edge.
            AddElement(new CellFormat3()
            {
                Font = BoldFont(),
                Fill = SolidFill(0.799981688894314),
                Border = new CellBorders()
                {
                    BottomBorder = Edge(BorderLineStyle.Thin, ThemeBackground()),
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            }, TableStyleElementType.FirstRowSubheading);

            // The last element added. With twelve calls in all, this definition's entries occupy
            // the final twelve positions added to differentialFormats by this method.
            AddElement(new CellFormat3() { Font = BoldFont(), AppliedFlags = StyleParts.Font }, TableStyleElementType.SecondRowSubheading);

            // The caller receives the finished definition. Its DxfIndex values are only meaningful
            // against the differentialFormats collection these calls appended to.
            return style;
        }
    }
}
