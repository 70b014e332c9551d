/*
 * Builds the predefined slicer style SlicerStyleDark4 as a table style definition and registers
 * the cell formats it uses. The single method repeats two steps ten times: it appends a
 * differential cell format to the shared differentialFormats collection, then adds a style element
 * whose DxfIndex points back at the format just appended. Each index is read from the collection's
 * current count, so a format must be added immediately before its element. Moving a pair, or
 * putting another AddDefaultStyle between a format and its element, would shift later indices onto
 * the wrong formats. Each call appends ten more default styles to differentialFormats, so that
 * shared collection grows every time the method runs.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  #region Predefined table and Slicer styles
  internal partial class PivotStyleBuilder
  {
    /// <summary>
    /// Returns a new definition on every call, but it also changes the instance field
    /// differentialFormats and hands the instance field workbook to every element, so its effect
    /// reaches beyond the returned object.
    /// </summary>
    private TableStyleDefinition CreateTableStyle()
    {
      // Column stripes are turned on, row stripes are off and IsPivot is false. The elements added
      // below cover the whole table, the header row and eight item states (selected or unselected,
      // with or without data, hovered or not), and none of them is a stripe element.
      TableStyleDefinition tableStyle = new TableStyleDefinition() { ShowColumnStripes = true, ShowRowStripes = false, IsPivot = false, Name = "SlicerStyleDark4" };
      // The whole-table format applies only the Border part, with no fill or font. It draws a thin
      // line on all four edges, and each edge uses theme color index 7 with zero tint.
      differentialFormats.AddDefaultStyle(new CellFormat3() { AppliedFlags = StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // DefaultStyleCount - 1 is read right after the add above, so it is the index of that
      // format. For example, if the count reads 5 after the add, this element points at index 4.
      // Every element in this method is built with workbook and true.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header format applies Font and Border together: bold text in theme color 1, plus a
      // single thin bottom edge in theme color 7. That is the same color that outlines the whole
      // table, and no other edge is set here.
      differentialFormats.AddDefaultStyle(new CellFormat3() { Font = new FontStyle2() { Bold = true, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All }, Flags = FontParts.Color | FontParts.Bold }, AppliedFlags = StyleParts.Font | StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Bottom, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // The HeaderRow element is paired with the bold, bottom-bordered format added on the line
      // above.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // For unselected items with data, the fill is solid, with foreground and background both set
      // to the RGB value from Color2.f(192, 192, 192).j(). All four thin edges use that same
      // value, so the fill and outline share one color. Unlike the first two formats, these colors
      // are of RGB kind rather than theme indices.
      differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Flags = FillParts.All, PatternType = FillPattern.Solid, Foreground = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All } }, AppliedFlags = StyleParts.Fill | StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(192, 192, 192).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // This element is paired with the grey-filled, grey-outlined format above.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithData
      });
      // Unselected items without data use the same layout as the previous format, built from
      // Color2.f(223, 223, 223).j() instead. Only those three arguments separate the no-data state
      // from the with-data state.
      differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Flags = FillParts.All, PatternType = FillPattern.Solid, Foreground = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All } }, AppliedFlags = StyleParts.Fill | StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(223, 223, 223).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // This element takes the index of the format added just before it.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithNoData
      });
      // Selected items with data switch back to theme colors: a solid fill and four thin edges,
      // all in theme color 7 with zero tint. That matches the whole-table outline color.
      differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Flags = FillParts.All, PatternType = FillPattern.Solid, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Fill | StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // The SelectedItemWithData element takes the index of the theme-7 filled format above.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithData
      });
      // Selected items without data keep theme color 7 but set Tint to 0.599993896298105 on the
      // fill and on all four edges. The two selected states therefore differ only in this tint
      // value.
      differentialFormats.AddDefaultStyle(new CellFormat3() { Fill = new PatternFillStyle() { Flags = FillParts.All, PatternType = FillPattern.Solid, Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All } }, AppliedFlags = StyleParts.Fill | StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.599993896298105, Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // This element takes the index of the tinted format just added.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithNoData
      });
      // This format and the next three are identical: Border only, no fill, with thin edges on all
      // four sides using the value from Color2.f(153, 153, 153).j(). Each hover state still gets
      // its own entry in differentialFormats instead of sharing one index. Editing one of these
      // formats therefore changes only the hover state it is paired with.
      differentialFormats.AddDefaultStyle(new CellFormat3() { AppliedFlags = StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // This element covers hovering over an unselected item that has data.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithData
      });
      // This repeats the border-only format above so that HoveredSelectedItemWithData gets a
      // separate index of its own.
      differentialFormats.AddDefaultStyle(new CellFormat3() { AppliedFlags = StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithData
      });
      differentialFormats.AddDefaultStyle(new CellFormat3() { AppliedFlags = StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData
      });
      // The fourth copy of the hover border format goes to HoveredSelectedItemWithNoData, the last
      // element added.
      differentialFormats.AddDefaultStyle(new CellFormat3() { AppliedFlags = StyleParts.Border, Border = new CellBorders() { EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom, TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All }, RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.f(153, 153, 153).j(), Flags = ColorParts.All }, PartFlags = BorderParts.All } } });
      // This is the final pair. After it the definition holds ten elements, and
      // differentialFormats holds ten more default styles than before the call, in the same order
      // as the elements.
      tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
      {
        DxfIndex = differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithNoData
      });
      // The returned elements hold plain integer DxfIndex values rather than references to the
      // formats. They match the intended formats only while the default styles appended above keep
      // their positions in differentialFormats.
      return tableStyle;
    }
  }
  #endregion
}
