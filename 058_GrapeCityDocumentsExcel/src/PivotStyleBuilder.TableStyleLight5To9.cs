/*
 * Builds five built-in light table style definitions. Each one is a named list of elements that
 * point by index into the builder's shared differentialFormats list. For each element, a
 * CellFormat3 gets font, fill and/or border parts, and AppliedFlags marks which of those parts
 * count. The format is then appended with AddDefaultStyle, and the element's DxfIndex is read
 * straight afterwards as DefaultStyleCount - 1, so every add must be followed by its own element
 * before any other format is added. Light5, Light6 and Light7 share one layout and differ only in
 * theme index (7, 8, 9). Light8 and Light9 share a boxed layout with a filled header and paired
 * stripes, and every call appends a fresh set of formats.
 */
namespace GrapeCity.Documents.Excel
{
  internal partial class PivotStyleBuilder
  {
    /// <summary>
    /// Returns a definition with seven elements: whole table, header row, total row, first column,
    /// last column, first row stripe and first column stripe. Each element adds one entry to
    /// differentialFormats, so DefaultStyleCount grows by seven. For example, if the count is 10 on
    /// entry, the elements get DxfIndex 10 through 16 in that order and the count ends at 17.
    /// </summary>
    private TableStyleDefinition CreateTableStyleLight5()
    {
      // Only the name is set here. The element list starts empty and is filled below in a fixed
      // order, and each element is paired with the format added just before it.
      var style = new TableStyleDefinition() { Name = "TableStyleLight5" };
      // Only FontParts.Color is flagged, so this font carries color alone and leaves Bold unset.
      // The header, total and column formats below flag Bold as well. The font uses theme index 7
      // with a negative tint, while the borders below use the same index with tint 0.
      var wholeTable = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color
        }
      };
      var wholeTableTarget = wholeTable;
      // Only the top and bottom edges are created. Left and right stay unset and are left out of
      // EdgeFlags, so the whole-table format draws horizontal lines only.
      var wholeTableBorders = new CellBorders();
      wholeTableBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // EdgeFlags lists exactly the edges assigned above. An edge that is set but not flagged, or
      // flagged but not set, would disagree with the border object.
      wholeTableBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
      wholeTableTarget.Border = wholeTableBorders;
      // AppliedFlags is set after the border is attached. It names Font and Border but not Fill,
      // so this element carries no background in Light5.
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var wholeTableFormat = wholeTable;
      // The format must be added before the element is built, because the element's index is read
      // from the count that this call raises.
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      // DxfIndex is DefaultStyleCount - 1 taken after the add, so it names the newly added format
      // only while AddDefaultStyle grows the count by one. With a count of 4 before the add and 5
      // after, DxfIndex is 4.
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header repeats the whole-table font color and adds Bold, so both flags are set in
      // FontParts.
      var headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var headerRowTarget = headerRow;
      var headerRowBorders = new CellBorders();
      // The header gets a single bottom edge in the same untinted theme color as the whole-table
      // borders.
      headerRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      headerRowBorders.EdgeFlags = BorderEdges.Bottom;
      headerRowTarget.Border = headerRowBorders;
      // Font and Border are applied with no Fill, so the Light5 header has no background from this
      // format, unlike the filled headers in Light8 and Light9.
      headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var headerRowFormat = headerRow;
      this.differentialFormats.AddDefaultStyle(headerRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // The total row mirrors the header's bold, tinted font. Its border is on the top edge
      // instead of the bottom.
      var totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var totalRowTarget = totalRow;
      var totalRowBorders = new CellBorders();
      totalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // Only Top is flagged, matching the single TopBorder assigned above.
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRowTarget.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var totalRowFormat = totalRow;
      // This is the third add in the method. With an entry count of 10, it lands at DxfIndex 12.
      this.differentialFormats.AddDefaultStyle(totalRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.TotalRow
      });
      // AppliedFlags is set inside the initializer because no border object is attached. Font is
      // the only applied part, so the first column changes text style but not lines or fill.
      var firstColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumn
      });
      // The last column has the same content as the first column but is a separate CellFormat3. It
      // gets its own index, so the two can be changed independently.
      var lastColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(lastColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.LastColumn
      });
      // The stripe fill is solid, with background and foreground both set to theme index 7 at a
      // positive tint. FillParts.All marks the pattern and both colors as present.
      var firstRowStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      // This is the sixth add. With an entry count of 10, the first row stripe gets DxfIndex 15.
      this.differentialFormats.AddDefaultStyle(firstRowStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstRowStripe
      });
      // The column stripe repeats the row stripe fill. No SecondRowStripe or SecondColumnStripe
      // element is added here, so only the first band of each kind carries a format.
      var firstColumnStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(firstColumnStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumnStripe
      });
      // The seven formats are already in differentialFormats when this returns, and they stay
      // there even if the returned definition is not used.
      return style;
    }

    /// <summary>
    /// Has the same seven-element layout and flags as Light5, with theme index 8 in place of 7.
    /// Changing the color means editing all 13 ExcelColor values in the method. If Light5 ran first
    /// from a count of 0 and used indices 0 to 6, this method takes 7 to 13.
    /// </summary>
    private TableStyleDefinition CreateTableStyleLight6()
    {
      var style = new TableStyleDefinition() { Name = "TableStyleLight6" };
      // The whole-table font is color only, using index 8 at the same negative tint that Light5
      // uses for its index.
      var wholeTable = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color
        }
      };
      var wholeTableTarget = wholeTable;
      var wholeTableBorders = new CellBorders();
      // Both border edges use index 8 at tint 0, so lines are drawn in the untinted color while
      // the text uses the tinted one.
      wholeTableBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
      wholeTableTarget.Border = wholeTableBorders;
      // Font and Border are applied here. Fill is left out, so the table body is only banded by
      // the stripe elements further down.
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var wholeTableFormat = wholeTable;
      // The add and the following element must stay adjacent. Another AddDefaultStyle call between
      // them would shift DxfIndex onto the wrong format.
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header font is bold plus color. Its bottom edge below separates it from the body.
      var headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var headerRowTarget = headerRow;
      var headerRowBorders = new CellBorders();
      headerRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      headerRowBorders.EdgeFlags = BorderEdges.Bottom;
      headerRowTarget.Border = headerRowBorders;
      // With no Fill flag, the header has a border and bold text but no background.
      headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var headerRowFormat = headerRow;
      this.differentialFormats.AddDefaultStyle(headerRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // The total row is bold like the header, with a top edge where the header has a bottom edge.
      var totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var totalRowTarget = totalRow;
      var totalRowBorders = new CellBorders();
      totalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRowTarget.Border = totalRowBorders;
      // Font and Border are applied, and the border carries only the top edge flagged just above.
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var totalRowFormat = totalRow;
      this.differentialFormats.AddDefaultStyle(totalRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.TotalRow
      });
      // The first column uses a font-only format, marked in the initializer because no border is
      // attached.
      var firstColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumn
      });
      // The last column is a copy of the first column's format, kept as its own entry with its own
      // DxfIndex.
      var lastColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(lastColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.LastColumn
      });
      // The row stripe is a solid fill in index 8 at a positive tint. Both background and
      // foreground are set so either color read gives the same shade.
      var firstRowStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(firstRowStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstRowStripe
      });
      // The column stripe is identical to the row stripe. As in Light5, no second stripes are
      // defined.
      var firstColumnStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(firstColumnStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumnStripe
      });
      // The definition is returned with seven elements in the same order as Light5.
      return style;
    }

    /// <summary>
    /// Has the Light5 layout again, with theme index 9 throughout. The seven elements take seven
    /// consecutive indices starting at the count on entry.
    /// </summary>
    private TableStyleDefinition CreateTableStyleLight7()
    {
      var style = new TableStyleDefinition() { Name = "TableStyleLight7" };
      // The whole-table text color is index 9 with the shared negative tint, and only Color is
      // flagged.
      var wholeTable = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color
        }
      };
      var wholeTableTarget = wholeTable;
      var wholeTableBorders = new CellBorders();
      // The top and bottom edges are thin lines in untinted index 9. Left and right are not set.
      wholeTableBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
      wholeTableTarget.Border = wholeTableBorders;
      // The applied parts are Font and Border. If Fill were flagged without a Fill object, the
      // format would claim a part it does not hold.
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var wholeTableFormat = wholeTable;
      // This is the first of seven adds in this method. With an entry count of 20, it gets
      // DxfIndex 20.
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header has a bold, tinted font and, below, a thin bottom edge.
      var headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var headerRowTarget = headerRow;
      var headerRowBorders = new CellBorders();
      headerRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      headerRowBorders.EdgeFlags = BorderEdges.Bottom;
      headerRowTarget.Border = headerRowBorders;
      // Font and Border are applied and Fill is left out, as in Light5 and Light6.
      headerRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var headerRowFormat = headerRow;
      this.differentialFormats.AddDefaultStyle(headerRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // The total row has bold text and a top edge that closes the body from below.
      var totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var totalRowTarget = totalRow;
      var totalRowBorders = new CellBorders();
      totalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRowTarget.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var totalRowFormat = totalRow;
      // This is the third add. With an entry count of 20, the total row gets DxfIndex 22.
      this.differentialFormats.AddDefaultStyle(totalRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.TotalRow
      });
      // The first column has bold text only, with no border or fill flagged.
      var firstColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumn
      });
      // The last column has the same bold text as the first column, stored as a separate entry.
      var lastColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(lastColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.LastColumn
      });
      // The row stripe uses a solid index 9 fill at a positive tint in both color slots.
      var firstRowStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(firstRowStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstRowStripe
      });
      // The column stripe has the same fill as the row stripe. It is the last of the seven
      // elements, so with an entry count of 20 it gets DxfIndex 26.
      var firstColumnStripe = new CellFormat3()
      {
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(firstColumnStripe);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumnStripe
      });
      // Returns seven elements, and the count has grown by seven since entry.
      return style;
    }

    /// <summary>
    /// Returns nine elements, adding SecondRowStripe and SecondColumnStripe to the Light5 set.
    /// Every color uses theme index 1 at tint 0 except the header font, which uses index 0. The
    /// count grows by nine: an entry count of 14 gives indices 14 to 22 and a final count of 23.
    /// </summary>
    private TableStyleDefinition CreateTableStyleLight8()
    {
      var style = new TableStyleDefinition() { Name = "TableStyleLight8" };
      // The whole-table font is index 1 at tint 0. Unlike Light5 to Light7, no tint is applied to
      // the text.
      var wholeTable = new CellFormat3()
      {
        Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color }
      };
      var wholeTableTarget = wholeTable;
      var wholeTableBorders = new CellBorders();
      wholeTableBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // Left and right edges are added here as well, so the whole-table border has all four sides.
      wholeTableBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // All four edges are flagged to match the four BorderEdge objects assigned above.
      wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
      wholeTableTarget.Border = wholeTableBorders;
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var wholeTableFormat = wholeTable;
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header uses a solid fill in index 1 with a bold font in index 0, the only color in
      // this method that is not index 1. It has no border, so AppliedFlags is Font and Fill, set
      // in the initializer.
      var headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Font | StyleParts.Fill
      };
      // The header format is added directly, without separate target and format variables, because
      // no border needs to be attached after construction.
      this.differentialFormats.AddDefaultStyle(headerRow);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // The total row has bold text in index 1. Its top edge below uses a different line style
      // from every other edge here.
      var totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var totalRowTarget = totalRow;
      var totalRowBorders = new CellBorders();
      // BorderLineStyle.Double is used for the total row's top edge, where every other edge in
      // Light8 is Thin.
      totalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRowTarget.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var totalRowFormat = totalRow;
      this.differentialFormats.AddDefaultStyle(totalRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.TotalRow
      });
      // The first column has bold text in index 1, with only Font applied.
      var firstColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumn
      });
      // The last column matches the first column and gets its own entry.
      var lastColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(lastColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.LastColumn
      });
      // The stripe format starts empty and only gets a border. AppliedFlags is Border alone, so
      // row stripes add a line but no fill or font.
      var firstRowStripe = new CellFormat3();
      var firstRowStripeTarget = firstRowStripe;
      var firstRowStripeBorders = new CellBorders();
      // The row stripe's line is a thin top edge in index 1.
      firstRowStripeBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      firstRowStripeBorders.EdgeFlags = BorderEdges.Top;
      firstRowStripeTarget.Border = firstRowStripeBorders;
      firstRowStripe.AppliedFlags = StyleParts.Border;
      var firstRowStripeFormat = firstRowStripe;
      this.differentialFormats.AddDefaultStyle(firstRowStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstRowStripe
      });
      // The second row stripe is identical to the first, so both row bands carry the same top line
      // and the banding shows no visible alternation.
      var secondRowStripe = new CellFormat3();
      var secondRowStripeTarget = secondRowStripe;
      var secondRowStripeBorders = new CellBorders();
      secondRowStripeBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      secondRowStripeBorders.EdgeFlags = BorderEdges.Top;
      secondRowStripeTarget.Border = secondRowStripeBorders;
      secondRowStripe.AppliedFlags = StyleParts.Border;
      var secondRowStripeFormat = secondRowStripe;
      // This is the seventh add. With an entry count of 14, SecondRowStripe gets DxfIndex 20.
      this.differentialFormats.AddDefaultStyle(secondRowStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SecondRowStripe
      });
      // The column stripe uses LeftBorder with EdgeFlags Left. The edge and its flag must name the
      // same side.
      var firstColumnStripe = new CellFormat3();
      var firstColumnStripeTarget = firstColumnStripe;
      var firstColumnStripeBorders = new CellBorders();
      firstColumnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      firstColumnStripeBorders.EdgeFlags = BorderEdges.Left;
      firstColumnStripeTarget.Border = firstColumnStripeBorders;
      firstColumnStripe.AppliedFlags = StyleParts.Border;
      var firstColumnStripeFormat = firstColumnStripe;
      this.differentialFormats.AddDefaultStyle(firstColumnStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumnStripe
      });
      // The second column stripe is identical to the first, so both column bands carry the same
      // left line.
      var secondColumnStripe = new CellFormat3();
      var secondColumnStripeTarget = secondColumnStripe;
      var secondColumnStripeBorders = new CellBorders();
      secondColumnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      secondColumnStripeBorders.EdgeFlags = BorderEdges.Left;
      secondColumnStripeTarget.Border = secondColumnStripeBorders;
      secondColumnStripe.AppliedFlags = StyleParts.Border;
      var secondColumnStripeFormat = secondColumnStripe;
      // This is the ninth and last add. With an entry count of 14, SecondColumnStripe gets
      // DxfIndex 22.
      this.differentialFormats.AddDefaultStyle(secondColumnStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SecondColumnStripe
      });
      // Returns nine elements: the seven from the Light5 layout plus the two second stripes, added
      // after their first counterparts.
      return style;
    }

    /// <summary>
    /// Has the same nine-element layout as Light8. Borders and the header fill use theme index 4,
    /// while body, total and column text stay index 1 and the header text stays index 0. The count
    /// grows by nine per call.
    /// </summary>
    private TableStyleDefinition CreateTableStyleLight9()
    {
      var style = new TableStyleDefinition() { Name = "TableStyleLight9" };
      // The whole-table font stays index 1 at tint 0. Only the border color below moves to index
      // 4.
      var wholeTable = new CellFormat3()
      {
        Font = new FontStyle2() { Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All }, Flags = FontParts.Color }
      };
      var wholeTableTarget = wholeTable;
      var wholeTableBorders = new CellBorders();
      // All four whole-table edges are thin lines in index 4, so the text color and line color
      // differ here, unlike Light8.
      wholeTableBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      wholeTableBorders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      // EdgeFlags covers all four sides, matching the four assigned edges.
      wholeTableBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
      wholeTableTarget.Border = wholeTableBorders;
      wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var wholeTableFormat = wholeTable;
      this.differentialFormats.AddDefaultStyle(wholeTableFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.WholeTable
      });
      // The header fill uses index 4 in both slots and the header font uses index 0. Font and Fill
      // are applied, and there is no border.
      var headerRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        Fill = new PatternFillStyle()
        {
          PatternType = FillPattern.Solid,
          Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All },
          Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All },
          Flags = FillParts.All
        },
        AppliedFlags = StyleParts.Font | StyleParts.Fill
      };
      this.differentialFormats.AddDefaultStyle(headerRow);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.HeaderRow
      });
      // The total row text is bold in index 1. The border added below is the only part of it that
      // uses index 4.
      var totalRow = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        }
      };
      var totalRowTarget = totalRow;
      var totalRowBorders = new CellBorders();
      // The total row's top edge is a double line in index 4. It is the one Double edge in this
      // method.
      totalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Double, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      totalRowBorders.EdgeFlags = BorderEdges.Top;
      totalRowTarget.Border = totalRowBorders;
      totalRow.AppliedFlags = StyleParts.Font | StyleParts.Border;
      var totalRowFormat = totalRow;
      this.differentialFormats.AddDefaultStyle(totalRowFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.TotalRow
      });
      // The first column has bold text in index 1 with a font-only flag.
      var firstColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(firstColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumn
      });
      // The last column is the same as the first column, with its own entry and DxfIndex.
      var lastColumn = new CellFormat3()
      {
        Font = new FontStyle2()
        {
          Bold = true,
          Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.0, Flags = ColorParts.All },
          Flags = FontParts.Color | FontParts.Bold
        },
        AppliedFlags = StyleParts.Font
      };
      this.differentialFormats.AddDefaultStyle(lastColumn);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.LastColumn
      });
      // The row stripe format gets only a thin top edge in index 4, with Border as its only
      // applied part.
      var firstRowStripe = new CellFormat3();
      var firstRowStripeTarget = firstRowStripe;
      var firstRowStripeBorders = new CellBorders();
      firstRowStripeBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      firstRowStripeBorders.EdgeFlags = BorderEdges.Top;
      firstRowStripeTarget.Border = firstRowStripeBorders;
      firstRowStripe.AppliedFlags = StyleParts.Border;
      var firstRowStripeFormat = firstRowStripe;
      this.differentialFormats.AddDefaultStyle(firstRowStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstRowStripe
      });
      // The second row stripe repeats the first row stripe's top edge, so the two bands look the
      // same.
      var secondRowStripe = new CellFormat3();
      var secondRowStripeTarget = secondRowStripe;
      var secondRowStripeBorders = new CellBorders();
      secondRowStripeBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      secondRowStripeBorders.EdgeFlags = BorderEdges.Top;
      secondRowStripeTarget.Border = secondRowStripeBorders;
      secondRowStripe.AppliedFlags = StyleParts.Border;
      var secondRowStripeFormat = secondRowStripe;
      this.differentialFormats.AddDefaultStyle(secondRowStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SecondRowStripe
      });
      // The column stripe gets a thin left edge in index 4, flagged as Left only.
      var firstColumnStripe = new CellFormat3();
      var firstColumnStripeTarget = firstColumnStripe;
      var firstColumnStripeBorders = new CellBorders();
      firstColumnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      firstColumnStripeBorders.EdgeFlags = BorderEdges.Left;
      firstColumnStripeTarget.Border = firstColumnStripeBorders;
      firstColumnStripe.AppliedFlags = StyleParts.Border;
      var firstColumnStripeFormat = firstColumnStripe;
      this.differentialFormats.AddDefaultStyle(firstColumnStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.FirstColumnStripe
      });
      // The second column stripe matches the first. It is the last format added in this file's
      // methods for this definition.
      var secondColumnStripe = new CellFormat3();
      var secondColumnStripeTarget = secondColumnStripe;
      var secondColumnStripeBorders = new CellBorders();
      secondColumnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
      secondColumnStripeBorders.EdgeFlags = BorderEdges.Left;
      secondColumnStripeTarget.Border = secondColumnStripeBorders;
      secondColumnStripe.AppliedFlags = StyleParts.Border;
      var secondColumnStripeFormat = secondColumnStripe;
      this.differentialFormats.AddDefaultStyle(secondColumnStripeFormat);
      style.Elements.Add(new TableStyleElement2(this.workbook, true)
      {
        DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
        ElementType = TableStyleElementType.SecondColumnStripe
      });
      // Returns nine elements. With an entry count of 30, they take indices 30 to 38 and leave the
      // count at 39.
      return style;
    }
  }
}
