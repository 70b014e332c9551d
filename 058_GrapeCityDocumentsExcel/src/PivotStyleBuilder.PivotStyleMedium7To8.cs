/*
 * Builds two built-in pivot table styles, PivotStyleMedium7 and PivotStyleMedium8, as
 * TableStyleDefinition objects whose elements point into the builder's shared differentialFormats
 * collection. Each method repeats one pattern: it registers a CellFormat3 through AddDefaultStyle,
 * then adds a TableStyleElement2 whose DxfIndex is DefaultStyleCount - 1, which ties that element
 * to the format just registered. The index comes from the shared count, so every format/element
 * pair must stay adjacent and in this order. Calling the two methods one after the other places
 * Medium8's formats directly after Medium7's. Colors are given as theme slots plus tint, not as
 * fixed color values.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Assembles PivotStyleMedium7 with thirteen elements and, as a side effect, appends
        /// thirteen formats to differentialFormats, one per element. If DefaultStyleCount is N on
        /// entry, the elements get DxfIndex N through N+12 in the order they are added here, from
        /// WholeTable at N to PageFieldValues at N+12. A second call appends another thirteen
        /// formats and returns a new definition that points at those, leaving the earlier ones in
        /// place. The method takes no input, so its result depends only on the count it finds in
        /// differentialFormats.
        /// </summary>
        private TableStyleDefinition CreateMedium7Style()
        {
            // A new definition is created on each call; nothing here caches or reuses an earlier
            // one.
            TableStyleDefinition style = new TableStyleDefinition();
            // This flag is stored apart from the elements: a FirstRowStripe element is still added
            // below whatever its value.
            style.ShowRowStripes = false;
            // Marks the definition as a pivot style; the element types added below include pivot
            // kinds such as subtotal rows, subheadings and page fields.
            style.IsPivot = true;
            // Stored verbatim on the definition; Medium8 below sets its own distinct name in the
            // same way.
            style.Name = "PivotStyleMedium7";
            // WholeTable format: font color from theme slot 1 plus a thin horizontal inner border
            // from slot 9 at tint 0.799981688894314. Each ExcelColor sets Flags to ColorParts.All,
            // each section sets its own part flags, and AppliedFlags lists Font and Border only,
            // marking which sections of the format are in use. Fill is left unset here and is not
            // listed.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Border = new CellBorders
                {
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Border)
            });
            // DefaultStyleCount - 1 is the index of the format registered just above, so this Add
            // must come directly after that AddDefaultStyle. Example: with 40 default styles
            // before the method, the format above lands at 40, the count becomes 41, and DxfIndex
            // is 41 - 1 = 40. Another AddDefaultStyle placed between the two would leave this
            // element pointing at that later format instead.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // HeaderRow format: font in theme slot 0, and a solid fill and thin horizontal border
            // both from theme slot 9 at the same tint -0.249977111117893, so the fill and its
            // inner lines share one color. Background and Foreground are both set to that color,
            // so a reader that takes either of them for a solid fill gets the same result.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Horizontal
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border)
            });
            // Bound to the header-row format just registered; with N styles on entry this is N+1.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // TotalRow format: bold font in theme slot 1 and a double top border in theme slot 9
            // at tint -0.249977111117893, unlike the thin lines used elsewhere in this style.
            // EdgeFlags names only Top, matching the single edge that is filled in, and no fill is
            // set.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Double,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Border)
            });
            // Takes the index of the total-row format, N+2 with N styles on entry.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // FirstRowStripe format: border only, with top, bottom and horizontal inner lines all
            // thin and in one theme color and tint. EdgeFlags is the union of exactly those three
            // edges, so left and right stay unset, and AppliedFlags is Border alone because no
            // font or fill is given.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal)
                },
                AppliedFlags = StyleParts.Border
            });
            // Row-stripe index, N+3. The element is added even though ShowRowStripes was set to
            // false above.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // FirstColumnStripe format: thin left and right borders only, in the same theme slot
            // and tint as the row-stripe lines, with EdgeFlags naming just those two edges.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Left | BorderEdges.Right)
                },
                AppliedFlags = StyleParts.Border
            });
            // Column-stripe index, N+4.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // FirstHeaderCell format: only a bold font in theme slot 0, with no fill or border.
            // FontParts lists Color and Bold because both are set, and AppliedFlags is Font alone
            // to match.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                AppliedFlags = StyleParts.Font
            });
            // First-header-cell index, N+5.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstHeaderCell
            });
            // FirstSubtotalRow format: bold font in theme slot 0 on a solid fill from theme slot 9
            // at tint 0.399975585192419. The first row subheading below uses this same fill and
            // tint.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill)
            });
            // First-subtotal-row index, N+6.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // SecondSubtotalRow format: bold font in theme slot 1 over a solid fill from theme
            // slot 0 at tint -0.149998474074526. The first subtotal level above takes its fill
            // from slot 9 instead.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill)
            });
            // Second-subtotal-row index, N+7.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            // FirstColumnSubheading format: a thin bottom border alone, in theme slot 9 at tint
            // 0.599993896298105, the only place this tint appears in Medium7. No other edge or
            // section is set.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.599993896298105,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = StyleParts.Border
            });
            // First-column-subheading index, N+8.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnSubheading
            });
            // FirstRowSubheading format sets font, fill and border together. It reuses the
            // first-subtotal fill and adds a bottom edge at tint 0.799981688894314 and a
            // horizontal inner edge at tint 0.399975585192419. The inner lines therefore match the
            // fill, and the bottom edge does not.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.399975585192419,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.399975585192419,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Bottom | BorderEdges.Horizontal)
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border)
            });
            // First-row-subheading index, N+9.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            // SecondRowSubheading format: solid fill from theme slot 9 at tint 0.799981688894314
            // with a thin bottom border in the same slot at tint 0.0, so the border uses the theme
            // color with no tint applied.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 9,
                        Tint = 0.799981688894314,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                Border = new CellBorders
                {
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.0,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Bottom
                },
                AppliedFlags = (StyleParts.Fill | StyleParts.Border)
            });
            // Second-row-subheading index, N+10.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            // PageFieldLabels format: thin top and bottom borders in theme slot 9 at tint
            // 0.799981688894314, the same tint as the WholeTable inner lines, with no font or
            // fill.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom)
                },
                AppliedFlags = StyleParts.Border
            });
            // Page-field-labels index, N+11.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            // PageFieldValues format has the same content as the labels format above but is built
            // as a new object in its own AddDefaultStyle call. The two elements therefore get
            // separate indexes, and editing this initializer leaves the labels format unchanged.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 9,
                            Tint = 0.799981688894314,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom)
                },
                AppliedFlags = StyleParts.Border
            });
            // Last element, N+12; after the call above DefaultStyleCount is N+13, which is where
            // the next builder call starts.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            // Returns the definition. The thirteen formats it uses stay registered in
            // differentialFormats and are reached only through the DxfIndex values stored on its
            // elements.
            return style;
        }

        /// <summary>
        /// Assembles PivotStyleMedium8 with the same register-then-bind pattern, adding twelve
        /// format/element pairs. It has no FirstHeaderCell or FirstColumnSubheading element but has
        /// a FirstSubtotalColumn one, and it uses Medium-weight lines in its header, column stripes
        /// and subtotal column. With M default styles on entry, WholeTable gets DxfIndex M and
        /// PageFieldValues M+11. Run right after Medium7 with N styles on entry to that method, M
        /// is N+13.
        /// </summary>
        private TableStyleDefinition CreateMedium8Style()
        {
            // Set up exactly as in Medium7: new definition, row stripes off, pivot flag on, and
            // this style's own name.
            TableStyleDefinition style = new TableStyleDefinition();
            style.ShowRowStripes = false;
            style.IsPivot = true;
            style.Name = "PivotStyleMedium8";
            // WholeTable format: only the font color, theme slot 1. There is no inner border as in
            // Medium7, so AppliedFlags is Font alone.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = FontParts.Color
                },
                AppliedFlags = StyleParts.Font
            });
            // Index M, the format just above; the adjacency rule explained in Medium7 applies to
            // every pair in this method too.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.WholeTable
            });
            // HeaderRow format: bold font in theme slot 0 on a solid fill in theme slot 1 at tint
            // 0.499984740745262, with a medium top border in that same color. AppliedFlags comes
            // before Border in the initializer but still lists Border, so Font, Fill and Border
            // are all marked as applied.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.499984740745262,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.499984740745262,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border),
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 1,
                            Tint = 0.499984740745262,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = BorderEdges.Top
                }
            });
            // Header-row index, M+1.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.HeaderRow
            });
            // TotalRow format: bold font in theme slot 1, a thin top line in theme slot 1 with no
            // tint, and a medium bottom line in the header's tinted color. The two edges therefore
            // differ in both weight and tint, and EdgeFlags names just Top and Bottom.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 1,
                            Tint = 0.0,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 1,
                            Tint = 0.499984740745262,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom)
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Border)
            });
            // Total-row index, M+2.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.TotalRow
            });
            // FirstRowStripe format: thin top, bottom and horizontal lines like Medium7's, but in
            // theme slot 0 at tint -0.249977111117893 instead of slot 9.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    HorizontalBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Thin,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal)
                },
                AppliedFlags = StyleParts.Border
            });
            // Row-stripe index, M+3, added even though ShowRowStripes is false.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowStripe
            });
            // FirstColumnStripe format: medium left and right lines in theme slot 0 at tint
            // -0.149998474074526, heavier than the thin column-stripe lines Medium7 uses.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Border = new CellBorders
                {
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.149998474074526,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.149998474074526,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Left | BorderEdges.Right)
                },
                AppliedFlags = StyleParts.Border
            });
            // Column-stripe index, M+4.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstColumnStripe
            });
            // FirstSubtotalColumn format, an element type Medium7 does not define: bold font in
            // theme slot 1 and medium lines on all four outer edges, all in theme slot 0 at tint
            // -0.249977111117893. EdgeFlags lists Left, Right, Top and Bottom to match the four
            // edges set, and no horizontal inner edge is given.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Border = new CellBorders
                {
                    TopBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    BottomBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    LeftBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    RightBorder = new BorderEdge
                    {
                        LineStyle = BorderLineStyle.Medium,
                        Color = new ExcelColor
                        {
                            Kind = ColorKind.Theme,
                            Value = 0,
                            Tint = -0.249977111117893,
                            Flags = ColorParts.All
                        },
                        PartFlags = BorderParts.All
                    },
                    EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Border)
            });
            // First-subtotal-column index, M+5.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalColumn
            });
            // FirstSubtotalRow format: bold font in theme slot 1 over a solid fill in theme slot 0
            // at tint -0.249977111117893, the same color as the subtotal column's borders.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.249977111117893,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill)
            });
            // First-subtotal-row index, M+6.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstSubtotalRow
            });
            // SecondSubtotalRow format: bold font in theme slot 1 and nothing else, so
            // AppliedFlags is Font alone.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                AppliedFlags = StyleParts.Font
            });
            // Second-subtotal-row index, M+7.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondSubtotalRow
            });
            // FirstRowSubheading format: bold font in theme slot 1 over a solid fill in theme slot
            // 0 at tint -0.149998474074526. This differs from the first subtotal row's fill only
            // in its tint.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = (StyleParts.Font | StyleParts.Fill)
            });
            // First-row-subheading index, M+8.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.FirstRowSubheading
            });
            // SecondRowSubheading format has the same content as the second-subtotal format, bold
            // font in theme slot 1 only, but is registered as its own entry.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Font = new FontStyle2
                {
                    Bold = true,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 1,
                        Tint = 0.0,
                        Flags = ColorParts.All
                    },
                    Flags = (FontParts.Color | FontParts.Bold)
                },
                AppliedFlags = StyleParts.Font
            });
            // Second-row-subheading index, M+9.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.SecondRowSubheading
            });
            // PageFieldLabels format: only a solid fill in theme slot 0 at tint
            // -0.149998474074526, the same fill as the first row subheading.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            });
            // Page-field-labels index, M+10.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldLabels
            });
            // PageFieldValues format: the same fill as the labels, built and registered separately
            // so each page-field element keeps its own index.
            this.differentialFormats.AddDefaultStyle(new CellFormat3
            {
                Fill = new PatternFillStyle
                {
                    PatternType = FillPattern.Solid,
                    Background = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Foreground = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = 0,
                        Tint = -0.149998474074526,
                        Flags = ColorParts.All
                    },
                    Flags = FillParts.All
                },
                AppliedFlags = StyleParts.Fill
            });
            // Last element, M+11; once the format above is added, DefaultStyleCount stands at
            // M+12.
            style.Elements.Add(new TableStyleElement2(this.workbook, true)
            {
                DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
                ElementType = TableStyleElementType.PageFieldValues
            });
            // Returns the definition; like Medium7, it reaches its formats only through the
            // DxfIndex values set above.
            return style;
        }
    }
}
