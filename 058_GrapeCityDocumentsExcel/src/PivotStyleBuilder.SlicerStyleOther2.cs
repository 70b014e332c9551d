/*
 * Builds the definition of the built-in slicer style "SlicerStyleOther2" and registers one
 * differential format for each of its ten elements. The format is added with the builder's shared
 * differentialFormats collection, and the element records the position it landed at as
 * DefaultStyleCount - 1. The whole-table, header and eight item-state formats are made in
 * sequence: new CellFormat3, fill its parts, set AppliedFlags, AddDefaultStyle, then append the
 * element. Every element depends on the format added just before it, so the add and the element
 * that reads the count must stay next to each other. The blue RGB value appears only on the
 * whole-table and header borders. The grey values are used only on the item-state borders.
 */
using System;
namespace GrapeCity.Documents.Excel
{
  internal partial class PivotStyleBuilder
  {
    /// <summary>
    /// Returns a new definition on each call and appends ten formats to differentialFormats each
    /// time, so calling it again adds ten more default styles rather than reusing earlier ones. The
    /// workbook field is handed to every element it creates.
    /// </summary>
    private TableStyleDefinition BuildSlicerStyleOther2()
    {
      TableStyleDefinition instance = new TableStyleDefinition();
      // Column stripes are on and row stripes are off. No stripe elements are added below, so
      // these flags carry no format of their own here.
      instance.ShowColumnStripes = true;
      instance.ShowRowStripes = false;
      // The definition is flagged as non-pivot even though a pivot style builder produces it.
      instance.IsPivot = false;
      // Callers can find this definition by this name, so changing the text changes how it is
      // looked up.
      instance.Name = "SlicerStyleOther2";
      // Whole-table format: a thin border on all four sides, every side in the same blue RGB value
      // from Color2.f(79, 129, 189).j().
      CellFormat3 styleModel1 = new CellFormat3();
      // EdgeFlags at the end of this initializer lists all four edges. An edge left out of it
      // would not count as set, even though its BorderEdge object is still built.
      styleModel1.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(79, 129, 189).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(79, 129, 189).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(79, 129, 189).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(79, 129, 189).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Only the border part is marked as applied, so this format supplies no font, fill or number
      // format to the whole table.
      styleModel1.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel2 = styleModel1;
      // Registering the format has to come before the element is built, because the element's
      // index is read from the count this call changes.
      this.differentialFormats.AddDefaultStyle(styleModel2);
      // DefaultStyleCount - 1 is the last default-style slot right after the add. For example, if
      // 4 default styles were already present, the count becomes 5 and this element gets index 4.
      // Putting another AddDefaultStyle between the add and this read would point the element at
      // the wrong format.
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // Header format: bold text in a theme color plus a single blue line under the header.
      CellFormat3 styleModel3 = new CellFormat3();
      // The theme color is index 1 with a tint of 0.0. The font Flags name only Color and Bold, so
      // size, name and other font parts stay unspecified.
      styleModel3.Font = new FontStyle2()
      {
        Bold = true,
        Color = new ExcelColor()
        {
          Kind = ColorKind.Theme,
          Value = 1,
          Tint = 0.0,
          Flags = ColorParts.All
        },
        Flags = (FontParts.Color | FontParts.Bold)
      };
      // Only the bottom edge is listed in EdgeFlags and only BottomBorder is filled in, so the
      // header gets no top or side lines from this format.
      styleModel3.Border = new CellBorders()
      {
        EdgeFlags = BorderEdges.Bottom,
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(79, 129, 189).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        }
      };
      // Font and border are both marked as applied here, unlike the border-only formats used for
      // every other element.
      styleModel3.AppliedFlags = (StyleParts.Font | StyleParts.Border);
      CellFormat3 styleModel4 = styleModel3;
      // Same add-then-index order as the whole-table element. The header's index is one greater
      // than the whole-table's, because it comes from the count after this format's add.
      this.differentialFormats.AddDefaultStyle(styleModel4);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // Unselected item that has data: a thin border on all four sides in light grey,
      // Color2.f(204, 204, 204).j().
      CellFormat3 styleModel5 = new CellFormat3();
      // All four BorderEdge objects share one value, so a change of shade must be made in all four
      // places and in the matching Color2.f call of each side.
      styleModel5.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Border-only again. The item-state formats here carry no fill or font, so items differ only
      // by border shade.
      styleModel5.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel6 = styleModel5;
      // Adding and then reading DefaultStyleCount - 1 ties this element to the grey-204 format
      // just registered.
      this.differentialFormats.AddDefaultStyle(styleModel6);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithData
      });
      // Unselected item with no data: the lightest grey border of this style, Color2.f(224, 224,
      // 224).j(), on all four sides.
      CellFormat3 styleModel7 = new CellFormat3();
      // This is the only format in the method that uses the 224 shade. Every other item state uses
      // 204 or 153.
      styleModel7.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(224, 224, 224).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(224, 224, 224).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(224, 224, 224).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(224, 224, 224).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Only the border part is applied, as for the other item states.
      styleModel7.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel8 = styleModel7;
      // The element type is UnselectedItemWithNoData. Swapping element types between these blocks
      // would pair a state with another state's shade, because each index follows the add order.
      this.differentialFormats.AddDefaultStyle(styleModel8);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithNoData
      });
      // Selected item with data: a darker grey border, Color2.f(153, 153, 153).j(), on all four
      // sides. The same shade is reused for all four hovered states below.
      CellFormat3 styleModel9 = new CellFormat3();
      // As in the other blocks, EdgeFlags at the end must list all four edges for the four
      // BorderEdge objects to take effect.
      styleModel9.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Border-only format. Selection here shows only as a darker outline.
      styleModel9.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel10 = styleModel9;
      // Registering before the element keeps the count-minus-one rule valid for the
      // SelectedItemWithData element.
      this.differentialFormats.AddDefaultStyle(styleModel10);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithData
      });
      // Selected item with no data: a grey-204 border on all sides. It matches the
      // unselected-with-data format but is registered as its own separate format.
      CellFormat3 styleModel11 = new CellFormat3();
      // The four edges repeat the 204 value one by one. They are written out in full, not copied
      // from styleModel5's border, so each format owns its own CellBorders object.
      styleModel11.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(204, 204, 204).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Border is the only applied part of this format.
      styleModel11.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel12 = styleModel11;
      // This format gets the next index after the selected-with-data one. The fact that it looks
      // the same as an earlier format does not change its slot.
      this.differentialFormats.AddDefaultStyle(styleModel12);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithNoData
      });
      // Hovered unselected item with data: a grey-153 border on all sides, the same look as the
      // selected-with-data format.
      CellFormat3 styleModel13 = new CellFormat3();
      // All four sides use Color2.f(153, 153, 153).j(), with EdgeFlags covering every edge.
      styleModel13.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Border-only, as for all eight item-state formats.
      styleModel13.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel14 = styleModel13;
      // The index for HoveredUnselectedItemWithData is read right after this add, following the
      // same pattern as the earlier elements.
      this.differentialFormats.AddDefaultStyle(styleModel14);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithData
      });
      // Hovered selected item with data: again a grey-153 border on all four sides.
      CellFormat3 styleModel15 = new CellFormat3();
      // Each BorderEdge has LineStyle Thin and PartFlags All, so both style and color count as set
      // for every side.
      styleModel15.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Only the border part is applied.
      styleModel15.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel16 = styleModel15;
      // Element eight of ten. Its DxfIndex is seven greater than the whole-table element's, since
      // the adds run one after another.
      this.differentialFormats.AddDefaultStyle(styleModel16);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithData
      });
      // Hovered unselected item with no data: a grey-153 border, darker than the 224 border used
      // for the same item when it is not hovered.
      CellFormat3 styleModel17 = new CellFormat3();
      // The four BorderEdge blocks are the same 153 pattern used in the hovered-with-data formats.
      styleModel17.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // As before, only the border part is applied.
      styleModel17.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel18 = styleModel17;
      // Registering first and then reading DefaultStyleCount - 1 gives this element the ninth of
      // the ten indices added by this method.
      this.differentialFormats.AddDefaultStyle(styleModel18);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData
      });
      // Hovered selected item with no data: the last of the four grey-153 hovered formats, again
      // bordered on all sides.
      CellFormat3 styleModel19 = new CellFormat3();
      // Same four-edge structure as the blocks above, with EdgeFlags listing every edge.
      styleModel19.Border = new CellBorders()
      {
        TopBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        BottomBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        LeftBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        RightBorder = new BorderEdge()
        {
          LineStyle = BorderLineStyle.Thin,
          Color = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = (Color2.f(153, 153, 153).j()),
            Flags = ColorParts.All
          },
          PartFlags = BorderParts.All
        },
        EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom)
      };
      // Border-only format, like every item state.
      styleModel19.AppliedFlags = StyleParts.Border;
      CellFormat3 styleModel20 = styleModel19;
      // This is the last add. Its element gets the highest index of the ten, one below
      // DefaultStyleCount once the method finishes.
      this.differentialFormats.AddDefaultStyle(styleModel20);
      instance.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithNoData
      });
      // The returned definition holds exactly ten elements in the order added: whole table, header
      // row, then the eight item states. Their formats are already registered in
      // differentialFormats.
      return instance;
    }
  }
}
