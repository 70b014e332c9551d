/*
 * Builds four table style definitions, named TableStyleMedium8 through TableStyleMedium11, each
 * from seven differential cell formats covering the whole table, header row, total row, first and
 * last columns, and row and column stripes. Each method follows one pattern: create a CellFormat3,
 * register it with the shared differentialFormats collection through AddDefaultStyle, then add a
 * TableStyleElement2 whose DxfIndex is read back from DefaultStyleCount. The registration must
 * come before the element so that the index points at the new format. Medium8 shades with theme
 * color 0 and negative tints, while Medium9, 10 and 11 repeat one layout with theme colors 4, 5
 * and 6.
 */
using System;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
        //tableStyleElements for Medium8
        private TableStyleDefinition CreateTableStyleMedium8()
        {
            //tableStyle Medium8
            var item204 = new TableStyleDefinition() { Name = "TableStyleMedium8" };
            //tableStyleElements for Medium8
            //WholeTable
            var dxf1219 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical, HorizontalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin }, VerticalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.1499984740745262d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.1499984740745262d, Flags = ColorParts.All } },
            };
            // The whole-table format sets thin inner horizontal and vertical borders in theme
            // color 0, a theme-1 font color, and a solid theme-0 fill with a tint near -0.15;
            // AppliedFlags lists font, fill and border, matching the three parts that are set.
            differentialFormats.AddDefaultStyle(dxf1219);
            // DxfIndex is DefaultStyleCount minus one, read right after the add, so it names the
            // format just registered: if the count goes from 40 to 41, the element stores 40.
            // Reading the count before the add would point the element at the previous format.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.WholeTable, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //HeaderRow
            var dxf1220 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } },
            };
            // The header format differs from the whole-table one in three ways: a single thick
            // bottom border in theme 0, a bold theme-0 font, and a solid theme-1 fill with no
            // tint.
            differentialFormats.AddDefaultStyle(dxf1220);
            // The header element points at the format registered on the line above. The two lines
            // must stay adjacent, because any other AddDefaultStyle call between them would change
            // DefaultStyleCount and so change the stored index.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.HeaderRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //TotalRow
            var dxf1221 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } },
            };
            // The total-row format mirrors the header but puts its thick edge on top, with
            // EdgeFlags Top and a TopBorder, instead of on the bottom. It keeps the same bold
            // theme-0 font and theme-1 fill.
            differentialFormats.AddDefaultStyle(dxf1221);
            // The index follows the same pattern: as long as each add grows the count by one, this
            // element's index is one past the header's.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.TotalRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumn
            var dxf1222 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } },
            };
            // The first-column format sets only font and fill. It has no Border object, and
            // AppliedFlags leaves out StyleParts.Border to match. The font is bold theme 0 on a
            // solid theme-1 fill.
            differentialFormats.AddDefaultStyle(dxf1222);
            // The element is typed FirstColumn. Its format object is separate from the last-column
            // one even though their contents are the same, so each of the two elements gets its
            // own index.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //LastColumn
            var dxf1223 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All } },
            };
            // The last-column format repeats the first-column settings field for field: a bold
            // theme-0 font, a solid theme-1 fill, and no border part.
            differentialFormats.AddDefaultStyle(dxf1223);
            // The LastColumn element is indexed the same way. Its ElementType, not its format, is
            // what sets it apart from the first-column element.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.LastColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstRowStripe
            var dxf1224 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.3499862666707358d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.3499862666707358d, Flags = ColorParts.All } },
            };
            // The row-stripe format applies only a fill: theme 0 at a tint near -0.35, against the
            // whole-table tint near -0.15, so striped rows are shaded differently from the base.
            // Foreground and background carry the same color, as in every solid fill in this file.
            differentialFormats.AddDefaultStyle(dxf1224);
            // Only FirstRowStripe is added; this style defines no SecondRowStripe element.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstRowStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumnStripe
            var dxf1225 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.3499862666707358d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.3499862666707358d, Flags = ColorParts.All } },
            };
            // The column-stripe format is the same as the row-stripe format, a fill-only theme-0
            // color with a tint near -0.35, and it is registered as its own entry.
            differentialFormats.AddDefaultStyle(dxf1225);
            // FirstColumnStripe is the seventh and last element. The definition is returned with
            // its elements in the order WholeTable, HeaderRow, TotalRow, FirstColumn, LastColumn,
            // FirstRowStripe, FirstColumnStripe.
            item204.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumnStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //return
            return item204;
        }

        //tableStyleElements for Medium9
        private TableStyleDefinition CreateTableStyleMedium9()
        {
            //tableStyle Medium9
            var item205 = new TableStyleDefinition() { Name = "TableStyleMedium9" };
            //tableStyleElements for Medium9
            //WholeTable
            var dxf1226 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical, HorizontalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin }, VerticalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.7999816888943144d, Flags = ColorParts.All } },
            };
            // Medium9 keeps Medium8's border, font and flag layout but shades with theme color 4.
            // Its whole-table fill uses a positive tint near 0.80 in place of Medium8's negative
            // tint. The font stays theme 1, and the thin inner borders stay theme 0.
            differentialFormats.AddDefaultStyle(dxf1226);
            // The element records DefaultStyleCount minus one, the slot of the whole-table format
            // just added. When Medium8 runs before Medium9 on the same builder, Medium9's seven
            // formats sit after Medium8's in the collection.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.WholeTable, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //HeaderRow
            var dxf1227 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All } },
            };
            // The header has a thick theme-0 bottom border, a bold theme-0 font, and a theme-4
            // solid fill with tint 0, which is the untinted form of the color that the body tints
            // to 0.80.
            differentialFormats.AddDefaultStyle(dxf1227);
            // The HeaderRow element is bound to the header format above; it keeps the same
            // add-then-read order as every pair in this file.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.HeaderRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //TotalRow
            var dxf1228 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All } },
            };
            // The total row uses the same bold font and untinted theme-4 fill as the header, with
            // the thick border moved to the top edge.
            differentialFormats.AddDefaultStyle(dxf1228);
            // The TotalRow element reads its index after its own add, so it never shares the
            // header's index even though the two formats differ only in which edge carries the
            // border.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.TotalRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumn
            var dxf1229 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All } },
            };
            // The first column has a bold theme-0 font on an untinted theme-4 fill, with no
            // border; AppliedFlags is limited to font and fill.
            differentialFormats.AddDefaultStyle(dxf1229);
            // The FirstColumn element is indexed to the format registered just above it.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //LastColumn
            var dxf1230 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All } },
            };
            // The last column carries the same settings as the first column but uses a separate
            // CellFormat3 instance.
            differentialFormats.AddDefaultStyle(dxf1230);
            // The LastColumn element comes sixth in Medium9's sequence of index reads.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.LastColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstRowStripe
            var dxf1231 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The row stripe is fill-only, theme 4 at a tint near 0.60. That value lies between
            // the body's 0.80 and the header's 0, so striped rows sit between the two shades.
            differentialFormats.AddDefaultStyle(dxf1231);
            // FirstRowStripe is the only row-stripe element in Medium9.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstRowStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumnStripe
            var dxf1232 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The column stripe repeats the row-stripe fill, theme 4 at a tint near 0.60, as its
            // own format entry.
            differentialFormats.AddDefaultStyle(dxf1232);
            // The last element is added before the return, so the caller receives Medium9 with all
            // seven elements in place.
            item205.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumnStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //return
            return item205;
        }

        //tableStyleElements for Medium10
        private TableStyleDefinition CreateTableStyleMedium10()
        {
            //tableStyle Medium10
            var item206 = new TableStyleDefinition() { Name = "TableStyleMedium10" };
            //tableStyleElements for Medium10
            //WholeTable
            var dxf1233 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical, HorizontalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin }, VerticalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.7999816888943144d, Flags = ColorParts.All } },
            };
            // Medium10 is Medium9 with theme color 5 in place of 4 in every fill. The whole-table
            // tint near 0.80, the theme-1 font and the thin theme-0 inner borders are unchanged.
            differentialFormats.AddDefaultStyle(dxf1233);
            // Each TableStyleElement2 in this file is built with this.workbook and true. A change
            // to either argument must be repeated across all 28 elements created by the four
            // methods.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.WholeTable, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //HeaderRow
            var dxf1234 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All } },
            };
            // The header font lists FontParts.Bold alongside FontParts.Color to match Bold = true.
            // The whole-table font lists Color alone and sets no Bold. The fill is untinted theme
            // 5.
            differentialFormats.AddDefaultStyle(dxf1234);
            // This HeaderRow element for Medium10 is indexed to the header format just added.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.HeaderRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //TotalRow
            var dxf1235 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All } },
            };
            // The total-row format uses EdgeFlags Top with a thick theme-0 TopBorder. No
            // BottomBorder is set, which matches the single edge flag.
            differentialFormats.AddDefaultStyle(dxf1235);
            // The count is read after the add, so this is the third of Medium10's seven
            // consecutive indexes.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.TotalRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumn
            var dxf1236 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All } },
            };
            // The first column has no border part, a bold theme-0 font, and an untinted theme-5
            // fill with both foreground and background set.
            differentialFormats.AddDefaultStyle(dxf1236);
            // The FirstColumn element is bound to the format registered on the line above.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //LastColumn
            var dxf1237 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All } },
            };
            // The last column matches the first column field for field but is a distinct object
            // passed to AddDefaultStyle.
            differentialFormats.AddDefaultStyle(dxf1237);
            // Only the LastColumn ElementType separates this element from the first-column one.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.LastColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstRowStripe
            var dxf1238 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The row stripe is fill-only, theme 5 at a tint near 0.60, the same tint step used by
            // Medium9 and Medium11.
            differentialFormats.AddDefaultStyle(dxf1238);
            // The FirstRowStripe element takes the index of the stripe format just registered.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstRowStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumnStripe
            var dxf1239 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The column stripe repeats the row-stripe fill exactly and is still registered as a
            // separate entry.
            differentialFormats.AddDefaultStyle(dxf1239);
            // The seventh element completes Medium10 before the return.
            item206.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumnStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //return
            return item206;
        }

        //tableStyleElements for Medium11
        private TableStyleDefinition CreateTableStyleMedium11()
        {
            //tableStyle Medium11
            var item207 = new TableStyleDefinition() { Name = "TableStyleMedium11" };
            //tableStyleElements for Medium11
            //WholeTable
            var dxf1240 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Horizontal | BorderEdges.Vertical, HorizontalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin }, VerticalBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thin } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0d, Flags = ColorParts.All }, Flags = FontParts.Color },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.7999816888943144d, Flags = ColorParts.All } },
            };
            // Medium11 repeats the Medium9 layout with theme color 6. The body fill uses a tint
            // near 0.80, with a theme-1 font and thin theme-0 horizontal and vertical inner
            // borders, each with BorderParts.All.
            differentialFormats.AddDefaultStyle(dxf1240);
            // The WholeTable element takes DefaultStyleCount minus one right after the add; with a
            // count of 50 before and 51 after, it stores 50.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.WholeTable, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //HeaderRow
            var dxf1241 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All } },
            };
            // The header has a thick bottom edge, a bold theme-0 font, and a solid theme-6 fill at
            // tint 0. Every color in this file uses ColorKind.Theme with ColorParts.All.
            differentialFormats.AddDefaultStyle(dxf1241);
            // The HeaderRow element is indexed to the header format above; the add must stay
            // before this line.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.HeaderRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //TotalRow
            var dxf1242 = new CellFormat3()
            {
                Border = new CellBorders() { EdgeFlags = BorderEdges.Top, TopBorder = new BorderEdge() { PartFlags = BorderParts.All, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, LineStyle = BorderLineStyle.Thick } },
                AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All } },
            };
            // The total row carries the header's font and fill, with a thick theme-0 border on top
            // instead of on the bottom.
            differentialFormats.AddDefaultStyle(dxf1242);
            // The TotalRow element reads its index after the third add in this method.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.TotalRow, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumn
            var dxf1243 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All } },
            };
            // The first column uses a bold theme-0 font on a solid theme-6 fill at tint 0, with no
            // border part flagged.
            differentialFormats.AddDefaultStyle(dxf1243);
            // The FirstColumn element is bound to the first-column format.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //LastColumn
            var dxf1244 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Font | StyleParts.Fill,
                Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold },
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0, Flags = ColorParts.All } },
            };
            // The last column is the same as the first column in every field, built as a new
            // object.
            differentialFormats.AddDefaultStyle(dxf1244);
            // The LastColumn element is indexed to its own format, not to the first column's, even
            // though the contents match.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.LastColumn, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstRowStripe
            var dxf1245 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The row stripe is fill-only, theme 6 at a tint near 0.60, one step below the body's
            // 0.80.
            differentialFormats.AddDefaultStyle(dxf1245);
            // The FirstRowStripe element takes the index of the row-stripe format.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstRowStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //FirstColumnStripe
            var dxf1246 = new CellFormat3()
            {
                AppliedFlags = StyleParts.Fill,
                Fill = new PatternFillStyle() { PatternType = FillPattern.Solid, Flags = FillParts.All, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.5999938962981048d, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 6, Tint = 0.5999938962981048d, Flags = ColorParts.All } },
            };
            // The column stripe uses the same theme-6 fill at a tint near 0.60 as the row stripe,
            // in a separate format.
            differentialFormats.AddDefaultStyle(dxf1246);
            // FirstColumnStripe closes Medium11 with seven elements, in the same order as the
            // other three styles.
            item207.Elements.Add(new TableStyleElement2(this.workbook, true) { ElementType = TableStyleElementType.FirstColumnStripe, DxfIndex = this.differentialFormats.DefaultStyleCount - 1 });
            //return
            return item207;
        }
    }
}
