/*
 * Builds one named slicer style definition from ten differential cell formats, one per element
 * type: the whole table, the header row, and the selected, unselected and hovered item states,
 * each with and without data. Each format is created as a CellFormat3 and passed to the builder's
 * shared differentialFormats collection through AddDefaultStyle. A new TableStyleElement2 is then
 * linked to it through a DxfIndex read back as DefaultStyleCount minus one. Because each index
 * comes from the collection's count right after the matching add, every add must directly precede
 * its element, and nothing else may add default styles between the pairs. The method returns the
 * finished definition to its caller and does not register it anywhere itself.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal partial class PivotStyleBuilder
  {
    /// <summary>
    /// Each call builds a new definition and calls AddDefaultStyle ten more times on
    /// differentialFormats, so calling it again does not reuse the entries from an earlier call. It
    /// reads the workbook and differentialFormats fields, which must be set before it runs.
    /// </summary>
    private TableStyleDefinition BuildSlicerStyle2()
    {
      // Column stripes are on and row stripes are off. IsPivot is false even though this is built
      // by the pivot style builder. Name is the only text in the definition that identifies it, so
      // any lookup by name must use exactly this string.
      TableStyleDefinition style = new TableStyleDefinition()
      {
        ShowColumnStripes = true,
        ShowRowStripes = false,
        IsPivot = false,
        Name = "SlicerStyleLight3"
      };
      // Whole-table format: a thin border on all four edges, each colored by theme slot 6 at zero
      // tint. EdgeFlags lists all four edges and AppliedFlags names only Border, so this format
      // supplies borders and no font or fill.
      CellFormat3 wholeTableFormat = new CellFormat3()
      {
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 6,
              Tint = 0.0,
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          BottomBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 6,
              Tint = 0.0,
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          LeftBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 6,
              Tint = 0.0,
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          RightBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 6,
              Tint = 0.0,
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Border
      };
      // The format has to be registered before the element is built, because the element's
      // DxfIndex comes from DefaultStyleCount after this call. Building the element first would
      // give it the index of whatever default style came before.
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      // Worked example: if DefaultStyleCount reads 4 after the add above, the whole-table element
      // gets DxfIndex 3, which is the last default-style position. The element's type and index
      // are its whole link to the border format built above.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // Header-row format: a bold font colored by theme slot 1, and one thin bottom border in
      // theme slot 6, the same color as the whole-table border. FontParts marks only Color and
      // Bold as set, so font name and size are not part of this format. EdgeFlags marks only
      // Bottom, so the top, left and right edges are left unset here.
      CellFormat3 headerRowFormat = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor()
          {
            Kind = ColorKind.Theme,
            Value = 1,
            Tint = 0.0,
            Flags = ColorParts.All
          },
          Flags = FontParts.Color | FontParts.Bold
        },
        Border = new CellBorders()
        {
          BottomBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.Theme,
              Value = 6,
              Tint = 0.0,
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Font | StyleParts.Border
      };
      // This uses the same add-then-read pairing as the whole-table element. The count has now
      // grown past the header format, so the header element's index is one higher than the
      // whole-table element's.
      this.differentialFormats.AddDefaultStyle(headerRowFormat);
      // Continuing the example, a whole-table element at index 3 puts this HeaderRow element at
      // index 4, assuming nothing else added default styles in between.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // Unselected item with data: a solid fill whose background and foreground are both RGB
      // 255,255,255, and thin RGB 204,204,204 borders on all four edges. Both fill colors are set
      // to the same value, so the solid fill looks the same whichever of the two is read. These
      // colors are RGB kind and set no Tint, unlike the theme colors above.
      CellFormat3 unselectedWithDataFormat = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = Color2.FromRgb(255, 255, 255).ToArgb(),
            Flags = ColorParts.All
          },
          Foreground = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = Color2.FromRgb(255, 255, 255).ToArgb(),
            Flags = ColorParts.All
          },
          Flags = FillParts.All
        },
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Fill | StyleParts.Border
      };
      // The format is registered before its element for the same reason as above. Reordering these
      // two statements would shift this element's index onto the header format.
      this.differentialFormats.AddDefaultStyle(unselectedWithDataFormat);
      // The UnselectedItemWithData element takes the next index in sequence, which is 5 in the
      // running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithData
      });
      // Unselected item without data: it keeps the white solid fill of the with-data format, but
      // every border uses RGB 224 per channel instead of 204, a lighter gray. The border color is
      // the only value that differs from the previous format, and AppliedFlags is again Fill and
      // Border.
      CellFormat3 unselectedWithNoDataFormat = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = Color2.FromRgb(255, 255, 255).ToArgb(),
            Flags = ColorParts.All
          },
          Foreground = new ExcelColor()
          {
            Kind = ColorKind.RGB,
            Value = Color2.FromRgb(255, 255, 255).ToArgb(),
            Flags = ColorParts.All
          },
          Flags = FillParts.All
        },
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(224, 224, 224).ToArgb(),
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
              Value = Color2.FromRgb(224, 224, 224).ToArgb(),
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
              Value = Color2.FromRgb(224, 224, 224).ToArgb(),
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
              Value = Color2.FromRgb(224, 224, 224).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Fill | StyleParts.Border
      };
      // This add must come right before its element, like every other pair in the method.
      this.differentialFormats.AddDefaultStyle(unselectedWithNoDataFormat);
      // In the running example the UnselectedItemWithNoData element gets index 6. Indexes rise by
      // one per pair because each pair makes exactly one AddDefaultStyle call.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.UnselectedItemWithNoData
      });
      // Selected item with data: a solid fill in theme slot 6 with tint 0.599993896298105 on both
      // the background and the foreground, and borders in RGB 153 per channel, the darkest gray in
      // this style. The fill uses the same theme slot as the whole-table border, so it is resolved
      // through the workbook theme. The borders are fixed RGB values.
      CellFormat3 selectedWithDataFormat = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor()
          {
            Kind = ColorKind.Theme,
            Value = 6,
            Tint = 0.599993896298105,
            Flags = ColorParts.All
          },
          Foreground = new ExcelColor()
          {
            Kind = ColorKind.Theme,
            Value = 6,
            Tint = 0.599993896298105,
            Flags = ColorParts.All
          },
          Flags = FillParts.All
        },
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Fill | StyleParts.Border
      };
      // The selected-with-data format is added here. Its position in the collection is what the
      // element's DxfIndex refers to.
      this.differentialFormats.AddDefaultStyle(selectedWithDataFormat);
      // The SelectedItemWithData element is index 7 in the running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithData
      });
      // Selected item without data: the same layout and theme slot as the selected-with-data
      // format, but with tint 0.799981688894314, a larger value than the with-data tint. The
      // borders go back to the 204 gray used for unselected items with data.
      CellFormat3 selectedWithNoDataFormat = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor()
          {
            Kind = ColorKind.Theme,
            Value = 6,
            Tint = 0.799981688894314,
            Flags = ColorParts.All
          },
          Foreground = new ExcelColor()
          {
            Kind = ColorKind.Theme,
            Value = 6,
            Tint = 0.799981688894314,
            Flags = ColorParts.All
          },
          Flags = FillParts.All
        },
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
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
              Value = Color2.FromRgb(204, 204, 204).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Fill | StyleParts.Border
      };
      // This add has to come before the element, because the element reads the count after it.
      this.differentialFormats.AddDefaultStyle(selectedWithNoDataFormat);
      // The SelectedItemWithNoData element is index 8 in the running example. It is the last of
      // the four plain item states.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SelectedItemWithNoData
      });
      // Hovered unselected item with data: thin RGB 153 borders on all four edges, with no Fill
      // set and AppliedFlags naming only Border. The three hovered formats that follow match this
      // one field for field. Changing the hover border therefore means editing all four formats.
      CellFormat3 hoveredUnselectedWithDataFormat = new CellFormat3()
      {
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Border
      };
      // The hovered format is registered on its own, even though it matches the next three.
      this.differentialFormats.AddDefaultStyle(hoveredUnselectedWithDataFormat);
      // The HoveredUnselectedItemWithData element is index 9 in the running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithData
      });
      // Hovered selected item with data: identical to the previous hovered format, but built as a
      // separate object and a separate default-style entry. Because each hover element has its own
      // DxfIndex, restyling one hover state does not change the others.
      CellFormat3 hoveredSelectedWithDataFormat = new CellFormat3()
      {
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Border
      };
      // This is the second hover add. In the running example the count now reads 11.
      this.differentialFormats.AddDefaultStyle(hoveredSelectedWithDataFormat);
      // The HoveredSelectedItemWithData element is index 10 in the running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithData
      });
      // Hovered unselected item without data: the same borders-only format in RGB 153 as the other
      // hovered states. Unlike the plain states, the hovered states use no different border gray
      // for items without data.
      CellFormat3 hoveredUnselectedWithNoDataFormat = new CellFormat3()
      {
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Border
      };
      // This add and the element after it are the ninth pair. They need the same ordering as every
      // earlier pair.
      this.differentialFormats.AddDefaultStyle(hoveredUnselectedWithNoDataFormat);
      // The HoveredUnselectedItemWithNoData element is index 11 in the running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData
      });
      // Hovered selected item without data: the last of the four identical borders-only formats,
      // with RGB 153 thin borders on all edges and AppliedFlags set to Border only.
      CellFormat3 hoveredSelectedWithNoDataFormat = new CellFormat3()
      {
        Border = new CellBorders()
        {
          TopBorder = new BorderEdge()
          {
            LineStyle = BorderLineStyle.Thin,
            Color = new ExcelColor()
            {
              Kind = ColorKind.RGB,
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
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
              Value = Color2.FromRgb(153, 153, 153).ToArgb(),
              Flags = ColorParts.All
            },
            PartFlags = BorderParts.All
          },
          EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
        },
        AppliedFlags = StyleParts.Border
      };
      // This is the tenth and final add. After it, the count in the example has grown from 3
      // before the first add to 13.
      this.differentialFormats.AddDefaultStyle(hoveredSelectedWithNoDataFormat);
      // The HoveredSelectedItemWithNoData element is index 12 in the running example.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HoveredSelectedItemWithNoData
      });
      // The returned definition holds ten elements in the order they were added: WholeTable,
      // HeaderRow, the four unselected and selected states, then the four hovered states. Each
      // DxfIndex refers to positions in this builder's differentialFormats collection, so it only
      // has meaning alongside that same collection.
      return style;
    }
  }
}
