/*
 * Builds the built-in pivot table styles PivotStyleLight8 and PivotStyleLight9 for the partial
 * PivotStyleBuilder. Each method creates a TableStyleDefinition. For each styled pivot region it
 * then builds a differential cell format, appends it to the shared differentialFormats collection,
 * and adds a TableStyleElement2 that points back at that format by index. Colors are theme
 * references plus a tint, made through local helper functions, so each element only states its
 * font, fill and border choices. Each element's index is read from the collection's count straight
 * after its own add, so the add and the index read have to stay paired.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new pivot style definition with eleven elements, one for each AddElement call
        /// below. As a side effect it appends eleven formats to differentialFormats.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight8()
        {
            // IsPivot marks this definition as a pivot style rather than a plain table style.
            // ShowRowStripes is switched off on the definition itself, even though a
            // FirstRowStripe element is still added further down.
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight8",
            };

            // BackgroundColor and TextColor differ only in the theme slot they point at, 0 versus
            // 1. Flags = ColorParts.All marks kind, value and tint as all set, so none of them
            // falls back to an inherited value.
            ExcelColor BackgroundColor(double tint) => new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = tint, Flags = ColorParts.All };
            ExcelColor TextColor(double tint) => new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = tint, Flags = ColorParts.All };
            // Every edge gets BorderParts.All, which marks both its line style and its color as
            // set.
            BorderEdge Edge(BorderLineStyle lineStyle, ExcelColor color) => new BorderEdge { LineStyle = lineStyle, Color = color, PartFlags = BorderParts.All };
            // Each call returns a fresh bold font in TextColor(0d), so no element shares a font
            // object with another. Only Color and Bold are flagged; any other font property is
            // left out of the differential format.
            FontStyle2 BoldText() => new FontStyle2 { Bold = true, Color = TextColor(0d), Flags = FontParts.Color | FontParts.Bold };
            // Background and Foreground are set separately, but every caller passes the same color
            // twice, so a solid fill paints one flat color.
            PatternFillStyle SolidFill(ExcelColor color, ExcelColor sameColor) => new PatternFillStyle { PatternType = FillPattern.Solid, Background = color, Foreground = sameColor, Flags = FillParts.All };

            // Captures style from the enclosing method. DxfIndex is taken as DefaultStyleCount -
            // 1, which treats the format just added as the last one in the collection. For
            // example, with 5 formats already present, the add makes the count 6 and the element
            // gets DxfIndex 5. Moving the Elements.Add before the AddDefaultStyle call, or adding
            // another format between the two, would point the element at the wrong format.
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                differentialFormats.AddDefaultStyle(format);
                // The workbook reference and the true flag are handed to every element the same
                // way. Only DxfIndex and ElementType change from call to call.
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = elementType,
                });
            }

            // Whole-table format: sets the text color and draws thin horizontal lines between rows
            // in a tinted background color. AppliedFlags lists exactly the parts that are set
            // (Font and Border), and EdgeFlags lists exactly the edges that are set. Every element
            // below keeps both of these rules.
            AddElement(new CellFormat3
            {
                Font = new FontStyle2 { Color = TextColor(0d), Flags = FontParts.Color },
                Border = new CellBorders
                {
                    HorizontalBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.149998474074526)),
                    EdgeFlags = BorderEdges.Horizontal,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.WholeTable);

            // Header row: bold text inside a medium outer frame on all four sides. Inner
            // horizontal lines are thin and use the untinted background color.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    BottomBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    LeftBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    RightBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    HorizontalBorder = Edge(BorderLineStyle.Thin, BackgroundColor(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.HeaderRow);

            // Grand total row: the same bold text and medium four-sided frame as the header row,
            // but with no inner horizontal line.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    BottomBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    LeftBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    RightBorder = Edge(BorderLineStyle.Medium, TextColor(0.499984740745262)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.TotalRow);

            // First column: only a thin right edge, which separates the row labels from the data.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    RightBorder = Edge(BorderLineStyle.Thin, TextColor(0.499984740745262)),
                    EdgeFlags = BorderEdges.Right,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstColumn);

            // Row stripe: a thin four-sided box in the -0.3499… background tint. The same tint is
            // reused for the first subtotal row borders and the second column subheading line, so
            // those lines all match.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    BottomBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    LeftBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    RightBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstRowStripe);

            // Column stripe: the same thin four-sided box as the row stripe, but in a different
            // tint (-0.4499…), so column stripes are drawn differently from row stripes.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.449995422223579)),
                    BottomBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.449995422223579)),
                    LeftBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.449995422223579)),
                    RightBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.449995422223579)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstColumnStripe);

            // First subtotal row: bold text on a solid fill with thin top and bottom lines. The
            // fill uses the same -0.1499… tint as the whole-table row lines.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Fill = SolidFill(BackgroundColor(-0.149998474074526), BackgroundColor(-0.149998474074526)),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    BottomBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
            }, TableStyleElementType.FirstSubtotalRow);

            // Second subtotal row: only bold text, with no fill or border.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                AppliedFlags = StyleParts.Font,
            }, TableStyleElementType.SecondSubtotalRow);

            // Second-level column subheading: only a thin top line, in the same tint as the row
            // stripe borders.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, BackgroundColor(-0.349986266670736)),
                    EdgeFlags = BorderEdges.Top,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.SecondColumnSubheading);

            // First row subheading: bold text on the same fill as the first subtotal row. Its thin
            // bottom edge uses the untinted background color, the same as the header row's inner
            // lines.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Fill = SolidFill(BackgroundColor(-0.149998474074526), BackgroundColor(-0.149998474074526)),
                Border = new CellBorders
                {
                    BottomBorder = Edge(BorderLineStyle.Thin, BackgroundColor(0d)),
                    EdgeFlags = BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
            }, TableStyleElementType.FirstRowSubheading);

            // Second row subheading: bold text only.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                AppliedFlags = StyleParts.Font,
            }, TableStyleElementType.SecondRowSubheading);

            // The returned definition holds elements in the order they were added. Each element's
            // DxfIndex refers to a format that is now in differentialFormats.
            return style;
        }

        /// <summary>
        /// Returns the Light9 definition with twelve elements. Like Light8 it appends one format
        /// per element (twelve in all), but it draws most lines and fills from theme slot 4 through
        /// AccentColor, and it adds a ThirdColumnSubheading element.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleLight9()
        {
            TableStyleDefinition style = new TableStyleDefinition
            {
                ShowRowStripes = false,
                IsPivot = true,
                Name = "PivotStyleLight9",
            };

            // These are the same local helpers as in the Light8 builder, redefined here because
            // local functions are scoped to their method. AccentColor is the only new helper; it
            // points at theme slot 4.
            ExcelColor BackgroundColor(double tint) => new ExcelColor { Kind = ColorKind.Theme, Value = 0, Tint = tint, Flags = ColorParts.All };
            ExcelColor TextColor(double tint) => new ExcelColor { Kind = ColorKind.Theme, Value = 1, Tint = tint, Flags = ColorParts.All };
            ExcelColor AccentColor(double tint) => new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = tint, Flags = ColorParts.All };
            BorderEdge Edge(BorderLineStyle lineStyle, ExcelColor color) => new BorderEdge { LineStyle = lineStyle, Color = color, PartFlags = BorderParts.All };
            // The bold font still uses TextColor(0d), not the accent color, so header, total and
            // subtotal text has the same color as in Light8.
            FontStyle2 BoldText() => new FontStyle2 { Bold = true, Color = TextColor(0d), Flags = FontParts.Color | FontParts.Bold };
            PatternFillStyle SolidFill(ExcelColor color, ExcelColor sameColor) => new PatternFillStyle { PatternType = FillPattern.Solid, Background = color, Foreground = sameColor, Flags = FillParts.All };

            // Same pairing rule as the Light8 helper: the element's DxfIndex is the last slot in
            // differentialFormats right after this add. Moving or splitting these two steps would
            // misindex every later element.
            void AddElement(CellFormat3 format, TableStyleElementType elementType)
            {
                differentialFormats.AddDefaultStyle(format);
                style.Elements.Add(new TableStyleElement2(workbook, true)
                {
                    DxfIndex = differentialFormats.DefaultStyleCount - 1,
                    ElementType = elementType,
                });
            }

            // Whole-table text uses the accent color with a negative tint. The row lines use the
            // same accent slot with a positive tint (0.7999…), and that value is reused below for
            // the subtotal fill and the subheading lines.
            AddElement(new CellFormat3
            {
                Font = new FontStyle2 { Color = AccentColor(-0.249977111117893), Flags = FontParts.Color },
                Border = new CellBorders
                {
                    HorizontalBorder = Edge(BorderLineStyle.Thin, AccentColor(0.799981688894314)),
                    EdgeFlags = BorderEdges.Horizontal,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.WholeTable);

            // Header row: a medium frame in the untinted accent color. The inner horizontal line
            // stays in the untinted background color, as in Light8.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    HorizontalBorder = Edge(BorderLineStyle.Thin, BackgroundColor(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.HeaderRow);

            // Total row: the same bold text and medium accent frame as the header, without the
            // inner horizontal line.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    BottomBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    LeftBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    RightBorder = Edge(BorderLineStyle.Medium, AccentColor(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border,
            }, TableStyleElementType.TotalRow);

            // First column: a single thin right edge in the untinted accent color.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    RightBorder = Edge(BorderLineStyle.Thin, AccentColor(0d)),
                    EdgeFlags = BorderEdges.Right,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstColumn);

            // Row stripe: a thin four-sided accent box at tint 0.5999…. The first subtotal row's
            // top and bottom lines reuse this tint.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    LeftBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    RightBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstRowStripe);

            // Column stripe: the same box shape as the row stripe but with tint 0, so column
            // stripes show the full accent color.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, AccentColor(0d)),
                    BottomBorder = Edge(BorderLineStyle.Thin, AccentColor(0d)),
                    LeftBorder = Edge(BorderLineStyle.Thin, AccentColor(0d)),
                    RightBorder = Edge(BorderLineStyle.Thin, AccentColor(0d)),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.FirstColumnStripe);

            // First subtotal row: the fill and its borders come from two different accent tints,
            // 0.7999… for the fill and 0.5999… for the lines.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Fill = SolidFill(AccentColor(0.799981688894314), AccentColor(0.799981688894314)),
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    BottomBorder = Edge(BorderLineStyle.Thin, AccentColor(0.599993896298105)),
                    EdgeFlags = BorderEdges.Top | BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
            }, TableStyleElementType.FirstSubtotalRow);

            // Second subtotal row: bold text only.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                AppliedFlags = StyleParts.Font,
            }, TableStyleElementType.SecondSubtotalRow);

            // The second- and third-level column subheadings get identical formats, each a thin
            // top line at accent tint 0.7999…. They are still registered as two separate formats
            // with two separate indexes.
            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, AccentColor(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.SecondColumnSubheading);

            AddElement(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = Edge(BorderLineStyle.Thin, AccentColor(0.799981688894314)),
                    EdgeFlags = BorderEdges.Top,
                },
                AppliedFlags = StyleParts.Border,
            }, TableStyleElementType.ThirdColumnSubheading);

            // First row subheading: bold text on the 0.7999… accent fill. Its bottom edge uses the
            // untinted background color.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                Fill = SolidFill(AccentColor(0.799981688894314), AccentColor(0.799981688894314)),
                Border = new CellBorders
                {
                    BottomBorder = Edge(BorderLineStyle.Thin, BackgroundColor(0d)),
                    EdgeFlags = BorderEdges.Bottom,
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
            }, TableStyleElementType.FirstRowSubheading);

            // Second row subheading: bold text only, the last of the twelve elements.
            AddElement(new CellFormat3
            {
                Font = BoldText(),
                AppliedFlags = StyleParts.Font,
            }, TableStyleElementType.SecondRowSubheading);

            // Returns the finished definition. All twelve of its formats have already been
            // appended to differentialFormats.
            return style;
        }
    }
}
