/*
 * Builds two pivot table styles, named "PivotStyleMedium17" and "PivotStyleMedium18", as
 * TableStyleDefinition objects whose per-region formats are stored in the class's shared
 * differentialFormats collection. For each pivot region, a builder creates a CellFormat3,
 * registers it with differentialFormats.AddDefaultStyle, and then adds a TableStyleElement2 that
 * points at it through DxfIndex, read back as DefaultStyleCount - 1. That index comes from the
 * collection's current count, so each registration must be followed by its own element before the
 * next format is added. The two builders differ only in the theme index used for fills and for the
 * borders of the banded and subtotal regions: 5 in the first and 6 in the second. Both use theme
 * indices 0 and 1 for neutral colors, and both pass the workbook field to every element they
 * create.
 */
#nullable enable

using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        /// <summary>
        /// Returns a new definition holding 13 elements, one per pivot region, and appends 13
        /// formats to differentialFormats as a side effect. If each AddDefaultStyle call adds one
        /// entry and DefaultStyleCount is 40 on entry, the elements get DxfIndex values 40 through
        /// 52 and the count ends at 53. A second call repeats the whole sequence and registers
        /// another 13 formats.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium17()
        {
            // The definition starts with no elements, so the 13 added below are its whole content.
            // ShowRowStripes is false even though a FirstRowStripe element is added further down.
            // That stripe format is stored in the definition either way.
            TableStyleDefinition bscObject = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium17" };
            // Whole-table format: the font color is theme 1, and the fill is solid theme 5 at tint
            // 0.799981688894314. Background and Foreground are given the same color, so the fill
            // looks the same whichever of the two is read. FontParts.Color marks the color as the
            // only font property set. FillParts.All marks every fill part as set. AppliedFlags is
            // not set here because the border is attached in the block below.
            CellFormat3 Business2 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 Business = Business2;
            {
                // Each edge is built in a freshly defaulted BorderEdge, so no setting from the
                // previous edge carries into the next. Every edge is a thin line in theme 5 at
                // tint 0.599993896298105, which is a smaller tint than the 0.8 used by the fill.
                // PartFlags = BorderParts.All marks both line style and color as given.
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.VerticalBorder = bsuObject;
                // EdgeFlags names exactly the edges assigned above: left, right and the inner
                // vertical lines. Top, bottom and horizontal lines are not included, so the whole
                // table gets column separators but no row separators. If an edge is added or
                // removed here, this mask must name the same edges.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical;
                Business.Border = borders;
            }
            // The mask is set only after the border is attached and lists all three parts this
            // format carries. Later formats each list only the parts they actually fill in. For
            // example, the first subtotal row has a font and a border but no fill, so its mask
            // leaves out Fill.
            Business.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            CellFormat3 style1 = Business;
            // The element created on the next line reads its index from the count right after this
            // call. No other registration may be placed between the two lines, or the element
            // would point at the wrong format.
            differentialFormats.AddDefaultStyle(style1);
            // DxfIndex is the position of the format just registered. If DefaultStyleCount was 0
            // before the add, it is 1 afterwards and this WholeTable element gets index 0.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // Header row: the font is theme 0 on a solid theme 1 fill, which reverses the
            // whole-table font color. There is no border, so AppliedFlags can be given in the
            // initializer as Font | Fill.
            CellFormat3 Business6 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            CellFormat3 style2 = Business6;
            differentialFormats.AddDefaultStyle(style2);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // Total row: the values match the header row exactly, but this is a separate
            // CellFormat3 with its own registration. Continuing the example, the header gets index
            // 1 and the total row gets index 2, so editing one of these formats leaves the other
            // unchanged.
            CellFormat3 Business4 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } , Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            CellFormat3 style3 = Business4;
            differentialFormats.AddDefaultStyle(style3);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // First row stripe: the fill is the same as the whole table's, and there is no font.
            // Because no font object is set, the mask set after the border block leaves out Font.
            CellFormat3 Business3 = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style4 = Business3;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                // Top and bottom edges only, so each row band is outlined above and below. This
                // complements the column stripe below, which uses left and right edges.
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style4.Border = borders;
            }
            style4.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 style5 = style4;
            differentialFormats.AddDefaultStyle(style5);
            // This is the fourth registration in the method, so with a starting count of 0 the
            // element gets index 3.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // First column stripe: a new instance with the same fill values as the row stripe. The
            // two are kept separate so the row and column bands each own their format.
            CellFormat3 Business8 = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style6 = Business8;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                // Left and right edges only, so each column band is outlined on its sides. The
                // bands have no top or bottom lines.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                style6.Border = borders;
            }
            style6.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 style7 = style6;
            differentialFormats.AddDefaultStyle(style7);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // First subtotal column: the fill uses tint 0.599993896298105, the value other regions
            // use for their borders. Its borders use the smaller tint 0.399975585192419, so each
            // tint steps down one level from the stripe regions. The font color is theme 1.
            CellFormat3 Business5 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style8 = Business5;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                // Top, left and right are flagged, but bottom is not. The subtotal column is
                // closed on three sides only.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top;
                style8.Border = borders;
            }
            Business5.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            CellFormat3 style9 = Business5;
            differentialFormats.AddDefaultStyle(style9);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });

            // First subtotal row: a bold theme 1 font. Both FontParts.Color and FontParts.Bold are
            // flagged, because the flags mark which font properties are set. There is no fill, so
            // the mask set after the border block is Font | Border.
            CellFormat3 Business11 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellFormat3 style10 = Business11;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                // The bottom edge is the only one flagged, so a single line in the accent border
                // color is drawn under the row.
                borders.BottomBorder = bsuObject;
                borders.EdgeFlags = BorderEdges.Bottom;
                style10.Border = borders;
            }
            style10.AppliedFlags = StyleParts.Font | StyleParts.Border;
            CellFormat3 style11 = style10;
            differentialFormats.AddDefaultStyle(style11);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // Second subtotal row: bold, with font theme 1 at tint 0.499984740745262 instead of 0.
            // The format carries only a font, so the mask is Font alone. Across the subtotal rows
            // and row subheadings, the first and third levels use tint 0 and the second level uses
            // this tint.
            CellFormat3 Business7 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style12 = Business7;
            differentialFormats.AddDefaultStyle(style12);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // First row subheading: a bold theme 1 font at tint 0, with font only and no border.
            // It differs from the first subtotal row, which also draws a bottom border.
            CellFormat3 Business10 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style13 = Business10;
            differentialFormats.AddDefaultStyle(style13);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // Second row subheading: the same values as the second subtotal row, stored as its own
            // format so it gets a separate DxfIndex.
            CellFormat3 Business12 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style14 = Business12;
            differentialFormats.AddDefaultStyle(style14);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });

            // Third row subheading returns to tint 0, matching the first level.
            CellFormat3 Business9 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style15 = Business9;
            differentialFormats.AddDefaultStyle(style15);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdRowSubheading });

            // Page field labels start from an empty CellFormat3. Only a border is set, so the mask
            // later becomes StyleParts.Border alone. Font and fill stay unset.
            CellFormat3 Business13 = new CellFormat3();
            CellFormat3 style16 = Business13;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                // These edges use theme 1 at tint 0 instead of the accent theme index, so this
                // format is identical in both builders.
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                // Top and bottom lines frame each label cell. No side edges are set.
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style16.Border = borders;
            }
            style16.AppliedFlags = StyleParts.Border;
            CellFormat3 style17 = style16;
            differentialFormats.AddDefaultStyle(style17);
            // PageFieldLabels is the twelfth element, so with a starting count of 0 it gets index
            // 11.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // Page field values repeat the label format in a separate instance with its own
            // registration, so labels and values can be given different formats independently.
            CellFormat3 Business15 = new CellFormat3();
            CellFormat3 style18 = Business15;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style18.Border = borders;
            }
            style18.AppliedFlags = StyleParts.Border;
            CellFormat3 style19 = style18;
            differentialFormats.AddDefaultStyle(style19);
            // This is the last of the 13 registrations, so with a starting count of 0 the final
            // DxfIndex is 12 and DefaultStyleCount ends at 13.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });

            // The formats are already in differentialFormats when the definition is returned. They
            // stay registered even if the caller does not keep the returned object.
            return bscObject;
        }

        /// <summary>
        /// The layout is the same as BuildPivotStyleMedium17: the same 13 region types in the same
        /// order, the same tints and the same edge sets. Theme index 6 replaces 5 in the
        /// whole-table fill and borders, both stripes, the first subtotal column and the first
        /// subtotal row's bottom edge. Each builder spells out its formats inline, so a change to
        /// one region in one builder is not carried over to the other.
        /// </summary>
        private TableStyleDefinition BuildPivotStyleMedium18()
        {
            // Only Name differs from the first builder's definition header. IsPivot and
            // ShowRowStripes have the same values.
            TableStyleDefinition bscObject = new TableStyleDefinition() { ShowRowStripes = false, IsPivot = true, Name = "PivotStyleMedium18" };
            // The whole-table fill is solid theme 6 at tint 0.799981688894314, and the font stays
            // theme 1. AppliedFlags is set later, once the border exists.
            CellFormat3 Business2 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 Business = Business2;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                // The border color is theme 6 at tint 0.599993896298105, matching the color used
                // for the stripe edges below.
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.VerticalBorder = bsuObject;
                // Left, right and inner vertical edges, with no horizontal lines, as in the first
                // builder.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Vertical;
                Business.Border = borders;
            }
            // Font, fill and border are all present in this format, so all three appear in the
            // mask.
            Business.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            CellFormat3 style1 = Business;
            differentialFormats.AddDefaultStyle(style1);
            // As in the first builder, the index is read immediately after the registration, so
            // the two lines must stay adjacent.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

            // The header row uses only themes 0 and 1, so it is the same as the first builder's
            // header. It is still registered again here as a new format.
            CellFormat3 Business6 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FillParts.All }, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            CellFormat3 style2 = Business6;
            differentialFormats.AddDefaultStyle(style2);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

            // The total row repeats the header values in a separate instance, giving it a distinct
            // DxfIndex one above the header's.
            CellFormat3 Business4 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } , Flags = FillParts.All}, AppliedFlags = StyleParts.Font | StyleParts.Fill };
            CellFormat3 style3 = Business4;
            differentialFormats.AddDefaultStyle(style3);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow });
            // The row stripe fill matches the whole-table fill. No font is set, so Font is left
            // out of the mask.
            CellFormat3 Business3 = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style4 = Business3;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                // The top and bottom edges outline each row band in theme 6.
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style4.Border = borders;
            }
            style4.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 style5 = style4;
            differentialFormats.AddDefaultStyle(style5);
            // FirstRowStripe is the fourth element here as well. The positions match across the
            // two builders, but the actual indices depend on the count on entry.
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe });

            // The column stripe has the same fill as the row stripe but its own instance and
            // registration.
            CellFormat3 Business8 = new CellFormat3() { Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.799981688894314, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style6 = Business8;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                // Left and right only. No top or bottom line is set for the column bands.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
                style6.Border = borders;
            }
            style6.AppliedFlags = StyleParts.Fill | StyleParts.Border;
            CellFormat3 style7 = style6;
            differentialFormats.AddDefaultStyle(style7);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe });

            // The first subtotal column fill steps down to tint 0.599993896298105, and its borders
            // step down again to 0.399975585192419. Both use theme 6.
            CellFormat3 Business5 = new CellFormat3() { Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color }, Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All }, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All }, Flags = FillParts.All } };
            CellFormat3 style8 = Business5;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.LeftBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.399975585192419, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.RightBorder = bsuObject;
                // Three sides are flagged and the bottom is left open, as in the first builder.
                borders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top;
                style8.Border = borders;
            }
            Business5.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
            CellFormat3 style9 = Business5;
            differentialFormats.AddDefaultStyle(style9);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn });

            // The first subtotal row has a bold font and no fill. FontParts.Bold must be flagged
            // together with Color, or the Bold value would not be marked as set.
            CellFormat3 Business11 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold } };
            CellFormat3 style10 = Business11;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.599993896298105, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                // A single bottom edge in theme 6 at tint 0.599993896298105.
                borders.EdgeFlags = BorderEdges.Bottom;
                style10.Border = borders;
            }
            style10.AppliedFlags = StyleParts.Font | StyleParts.Border;
            CellFormat3 style11 = style10;
            differentialFormats.AddDefaultStyle(style11);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow });

            // The second subtotal row font is theme 1 at tint 0.499984740745262, with font only.
            // This matches the first builder exactly.
            CellFormat3 Business7 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style12 = Business7;
            differentialFormats.AddDefaultStyle(style12);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow });

            // The first row subheading is bold theme 1 at tint 0. No border is set, so the mask is
            // Font alone.
            CellFormat3 Business10 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style13 = Business10;
            differentialFormats.AddDefaultStyle(style13);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading });

            // The second row subheading repeats the second-level tint of the second subtotal row.
            CellFormat3 Business12 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style14 = Business12;
            differentialFormats.AddDefaultStyle(style14);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading });

            // The third row subheading goes back to tint 0, the same as the first level.
            CellFormat3 Business9 = new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font };
            CellFormat3 style15 = Business9;
            differentialFormats.AddDefaultStyle(style15);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.ThirdRowSubheading });

            // The page field label border uses theme 1 at tint 0, not theme 6, so this format does
            // not change between the two builders.
            CellFormat3 Business13 = new CellFormat3();
            CellFormat3 style16 = Business13;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style16.Border = borders;
            }
            // Border is the only part set on this format, so it is the only part in the mask.
            style16.AppliedFlags = StyleParts.Border;
            CellFormat3 style17 = style16;
            differentialFormats.AddDefaultStyle(style17);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels });

            // The page field values get their own copy of the label framing, registered
            // separately.
            CellFormat3 Business15 = new CellFormat3();
            CellFormat3 style18 = Business15;
            {
                BorderEdge bsuObject;
                CellBorders borders = new CellBorders();
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.TopBorder = bsuObject;
                bsuObject = default(BorderEdge);
                bsuObject.LineStyle = BorderLineStyle.Thin;
                bsuObject.Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All };
                bsuObject.PartFlags = BorderParts.All;
                borders.BottomBorder = bsuObject;
                borders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
                style18.Border = borders;
            }
            // Border only, with top and bottom edges.
            style18.AppliedFlags = StyleParts.Border;
            CellFormat3 style19 = style18;
            differentialFormats.AddDefaultStyle(style19);
            bscObject.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldValues });

            // This is the thirteenth registration of the call. The method returns the new
            // definition, and the formats it references stay in differentialFormats.
            return bscObject;
        }
    }
}
