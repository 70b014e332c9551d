/*
 * Builds the pivot table styles TableStyleMedium22 through TableStyleMedium26 from one banded
 * template, varying only the theme color indices and tints. Each Build method passes its numbers
 * to CreateBandedMediumStyle, which makes seven element formats. AddMediumStyleElement registers
 * each format with the shared differentialFormats collection and links it to the style by index.
 * The static helpers build the theme colors, bold fonts, solid fills and border edges the formats
 * use.
 */
using System;
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Unlike Medium23–26, the fill and stripes use theme 0 with two different negative tints,
        /// while the borders use theme 1 untinted.
        /// </summary>
        private TableStyleDefinition BuildMedium22() =>
            CreateBandedMediumStyle("TableStyleMedium22", 0, -0.149998474074526, 1, 0d, -0.349986266670736);

        /// <summary>
        /// Medium23–26 share identical tints and use the same theme index for fill, borders and
        /// stripes, so only that index (4 to 7) differs between them.
        /// </summary>
        private TableStyleDefinition BuildMedium23() =>
            CreateBandedMediumStyle("TableStyleMedium23", 4, 0.799981688894314, 4, 0.399975585192419, 0.599993896298105);

        private TableStyleDefinition BuildMedium24() =>
            CreateBandedMediumStyle("TableStyleMedium24", 5, 0.799981688894314, 5, 0.399975585192419, 0.599993896298105);

        private TableStyleDefinition BuildMedium25() =>
            CreateBandedMediumStyle("TableStyleMedium25", 6, 0.799981688894314, 6, 0.399975585192419, 0.599993896298105);

        private TableStyleDefinition BuildMedium26() =>
            CreateBandedMediumStyle("TableStyleMedium26", 7, 0.799981688894314, 7, 0.399975585192419, 0.599993896298105);

        /// <summary>
        /// fillTheme serves both the whole-table fill and the stripes, so only stripeTint tells
        /// them apart. Each call adds seven elements in a fixed order, and so appends seven formats
        /// to differentialFormats.
        /// </summary>
        private TableStyleDefinition CreateBandedMediumStyle(string name, int fillTheme, double fillTint, int borderTheme, double borderTint, double stripeTint)
        {
            TableStyleDefinition style = new TableStyleDefinition()
            {
                Name = name
            };

            // All six edges use the same thin line and tinted border color, and EdgeFlags marks
            // each of them as set. AppliedFlags lists the parts (font, fill, border) this format
            // applies.
            CellFormat3 wholeTable = new CellFormat3()
            {
                Font = new FontStyle2()
                {
                    Color = CreateMediumThemeColor(1, 0d),
                    Flags = FontParts.Color
                },
                Fill = CreateMediumSolidFill(fillTheme, fillTint),
                Border = new CellBorders()
                {
                    TopBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    BottomBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    LeftBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    RightBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    HorizontalBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    VerticalBorder = CreateMediumBorderEdge(BorderLineStyle.Thin, borderTheme, borderTint),
                    EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical
                },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border
            };
            AddMediumStyleElement(style, TableStyleElementType.WholeTable, wholeTable);

            AddMediumStyleElement(style, TableStyleElementType.HeaderRow, new CellFormat3()
            {
                Font = CreateMediumBoldFont(),
                AppliedFlags = StyleParts.Font
            });

            // The total row's medium top line uses borderTheme with tint 0 whatever borderTint is.
            // For Medium23, the grid lines use theme 4 at 0.399975585192419, while the total line
            // uses plain theme 4.
            CellFormat3 totalRow = new CellFormat3()
            {
                Font = CreateMediumBoldFont(),
                Border = new CellBorders()
                {
                    TopBorder = CreateMediumBorderEdge(BorderLineStyle.Medium, borderTheme, 0d),
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = StyleParts.Font | StyleParts.Border
            };
            AddMediumStyleElement(style, TableStyleElementType.TotalRow, totalRow);

            AddMediumStyleElement(style, TableStyleElementType.FirstColumn, new CellFormat3()
            {
                Font = CreateMediumBoldFont(),
                AppliedFlags = StyleParts.Font
            });

            AddMediumStyleElement(style, TableStyleElementType.LastColumn, new CellFormat3()
            {
                Font = CreateMediumBoldFont(),
                AppliedFlags = StyleParts.Font
            });

            // Only the first row and column stripes get a fill. No second-stripe element is added,
            // so those bands show the whole-table fill.
            AddMediumStyleElement(style, TableStyleElementType.FirstRowStripe, new CellFormat3()
            {
                Fill = CreateMediumSolidFill(fillTheme, stripeTint),
                AppliedFlags = StyleParts.Fill
            });

            AddMediumStyleElement(style, TableStyleElementType.FirstColumnStripe, new CellFormat3()
            {
                Fill = CreateMediumSolidFill(fillTheme, stripeTint),
                AppliedFlags = StyleParts.Fill
            });

            return style;
        }

        /// <summary>
        /// The new element's DxfIndex is DefaultStyleCount - 1 read after the add, which is the
        /// index of the format just added. For example, if the count was 10 before the call, it
        /// becomes 11 and the index is 10. Reading the count before calling AddDefaultStyle would
        /// point at the previous format.
        /// </summary>
        private void AddMediumStyleElement(TableStyleDefinition style, TableStyleElementType elementType, CellFormat3 format)
        {
            differentialFormats.AddDefaultStyle(format);
            style.Elements.Add(new TableStyleElement2(workbook, true)
            {
                DxfIndex = differentialFormats.DefaultStyleCount - 1,
                ElementType = elementType
            });
        }

        /// <summary>
        /// Flags is set to ColorParts.All, marking every color part as set.
        /// </summary>
        private static ExcelColor CreateMediumThemeColor(int theme, double tint) => new ExcelColor()
        {
            Kind = ColorKind.Theme,
            Value = theme,
            Tint = tint,
            Flags = ColorParts.All
        };

        private static FontStyle2 CreateMediumBoldFont() => new FontStyle2()
        {
            Bold = true,
            Color = CreateMediumThemeColor(1, 0d),
            Flags = FontParts.Color | FontParts.Bold
        };

        /// <summary>
        /// Background and foreground get the same theme color, so the solid fill shows that one
        /// color.
        /// </summary>
        private static PatternFillStyle CreateMediumSolidFill(int theme, double tint) => new PatternFillStyle()
        {
            PatternType = FillPattern.Solid,
            Background = CreateMediumThemeColor(theme, tint),
            Foreground = CreateMediumThemeColor(theme, tint),
            Flags = FillParts.All
        };

        private static BorderEdge CreateMediumBorderEdge(BorderLineStyle lineStyle, int theme, double tint)
        {
            // The edge starts from its default value. Style, color and PartFlags are then set, and
            // it is returned by value.
            BorderEdge edge = default(BorderEdge);
            edge.LineStyle = lineStyle;
            edge.Color = CreateMediumThemeColor(theme, tint);
            edge.PartFlags = BorderParts.All;
            return edge;
        }
    }
}
