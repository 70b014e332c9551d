/*
 * Builds the definitions of two built-in pivot table styles, PivotStyleLight4 and
 * PivotStyleLight5, as private members of PivotStyleBuilder. Each method follows the same recipe
 * once per table element: it fills a CellFormat3 with font, fill and border settings, registers it
 * with the shared differentialFormats collection, and then adds a TableStyleElement2 that points
 * back to that format by index. The index is read from DefaultStyleCount right after registration,
 * so registering and reading must stay paired and in that order. The two methods are identical
 * except that the accent theme color index is 6 in the first and 7 in the second.
 */
namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		/// <summary>
		/// Returns a new TableStyleDefinition named PivotStyleLight4 with eleven elements, from
		/// WholeTable through PageFieldValues. Each element adds one format to
		/// this.differentialFormats, so every call grows that collection by eleven entries. All
		/// accent colors here use theme index 6.
		/// </summary>
		private TableStyleDefinition BuildPivotStyleLight4()
		{
			// The style is marked as a pivot style and turns off row stripes by default, even
			// though FirstRowStripe and FirstColumnStripe formats are still defined below.
			TableStyleDefinition style = new TableStyleDefinition
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleLight4"
			};
			// BorderEdge is a value type, since default(BorderEdge) is used and its fields are
			// then set directly. The same local is reused for every edge, and each assignment to a
			// border slot stores a copy of it.
			BorderEdge edge;

			// WholeTable sets a base font color and one inner horizontal border that applies
			// across the whole pivot table.
			CellFormat3 wholeTable = new CellFormat3();
			wholeTable.Font = new FontStyle2();
			wholeTable.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			// Font.Flags records which font properties are set. Only Color is flagged here, so the
			// unflagged Bold default is not part of this format.
			wholeTable.Font.Flags = FontParts.Color;
			CellBorders wholeTableBorder = new CellBorders();
			// The edge is reset to default before each use so that no line style, color or flags
			// carry over from the edge built before it.
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			// This inner border uses the accent theme color at tint 0.799981688894314. The header,
			// total and page-field borders use the same index at tint 0.0, and the stripe borders
			// use tint 0.599993896298105.
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			// PartFlags marks every part of the edge as set, so both its line style and its color
			// take effect.
			edge.PartFlags = BorderParts.All;
			wholeTableBorder.HorizontalBorder = edge;
			// EdgeFlags must list each edge slot that was filled. Here only Horizontal is flagged,
			// which matches the single HorizontalBorder assigned above.
			wholeTableBorder.EdgeFlags = BorderEdges.Horizontal;
			wholeTable.Border = wholeTableBorder;
			// AppliedFlags states which parts of the format are in effect. It must cover every
			// part set above, here Font and Border, and no others.
			wholeTable.AppliedFlags = (StyleParts.Font | StyleParts.Border);
			// The format is registered before the element is created because the element's
			// DxfIndex is read from the count right after this call.
			this.differentialFormats.AddDefaultStyle(wholeTable);
			// DefaultStyleCount - 1 is the position of the format just added, which assumes
			// AddDefaultStyle appends to the end. For example, if the count is 4 after adding, the
			// index is 3. Any code placed between the two calls that adds another default style
			// would shift this index onto the wrong format.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});

			// The header row is bold, uses the same base font color as WholeTable, and has
			// untinted accent borders on its top and bottom.
			CellFormat3 headerRow = new CellFormat3();
			headerRow.Font = new FontStyle2();
			headerRow.Font.Bold = true;
			headerRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			// Both Color and Bold are flagged, which is unlike WholeTable, because Bold is set on
			// this font.
			headerRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			CellBorders headerRowBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			headerRowBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			headerRowBorder.BottomBorder = edge;
			// Top and Bottom are flagged together to match the two edges assigned just above. The
			// Left, Right and inner slots are left unset.
			headerRowBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			headerRow.Border = headerRowBorder;
			headerRow.AppliedFlags = (StyleParts.Font | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(headerRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});

			// The total row combines a bold font, a solid fill and top and bottom accent borders.
			// It is the only element in this method that sets all three parts.
			CellFormat3 totalRow = new CellFormat3();
			totalRow.Font = new FontStyle2();
			totalRow.Font.Bold = true;
			totalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			totalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			// Fill is assigned a new PatternFillStyle, so each cast below succeeds. The fill is
			// solid, and its background and foreground both use theme index 0 at tint 0.0.
			totalRow.Fill = new PatternFillStyle();
			((PatternFillStyle)totalRow.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)totalRow.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			((PatternFillStyle)totalRow.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			((PatternFillStyle)totalRow.Fill).Flags = FillParts.All;
			// The total row borders repeat the header row's untinted top and bottom accent edges.
			CellBorders totalRowBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			totalRowBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			totalRowBorder.BottomBorder = edge;
			totalRowBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			totalRow.Border = totalRowBorder;
			// Fill is added to AppliedFlags because this format sets a fill. Without it, the solid
			// fill built above would not be applied.
			totalRow.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(totalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});

			// The first row stripe has no font. It uses a solid fill at tint 0.799981688894314 of
			// the accent color, with the same color for background and foreground, and top and
			// bottom borders at tint 0.599993896298105.
			CellFormat3 rowStripe = new CellFormat3();
			rowStripe.Fill = new PatternFillStyle();
			((PatternFillStyle)rowStripe.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)rowStripe.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)rowStripe.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)rowStripe.Fill).Flags = FillParts.All;
			// The stripe borders use the lower tint, 0.599993896298105, which sets them apart from
			// the stripe fill at tint 0.799981688894314.
			CellBorders rowStripeBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			rowStripeBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			rowStripeBorder.BottomBorder = edge;
			rowStripeBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			rowStripe.Border = rowStripeBorder;
			// Only Fill and Border are applied, so text in striped rows keeps whatever font the
			// other elements give it.
			rowStripe.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(rowStripe);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});

			// The first column stripe uses the same fill as the row stripe, but it adds borders on
			// all six edges, not just the top and bottom.
			CellFormat3 columnStripe = new CellFormat3();
			columnStripe.Fill = new PatternFillStyle();
			((PatternFillStyle)columnStripe.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)columnStripe.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)columnStripe.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)columnStripe.Fill).Flags = FillParts.All;
			// The six edges below are identical copies, each built fresh from default, in the
			// order Top, Bottom, Left, Right, Horizontal and Vertical.
			CellBorders columnStripeBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.BottomBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.LeftBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.RightBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.HorizontalBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.VerticalBorder = edge;
			// All six edge flags are set, matching the six border slots filled above. This is the
			// only element with Left, Right or Vertical edges.
			columnStripeBorder.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical);
			columnStripe.Border = columnStripeBorder;
			columnStripe.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(columnStripe);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});

			// The first subtotal row is font-only. It is bold and uses theme index 1, the same
			// font color as the header and total rows.
			CellFormat3 firstSubtotalRow = new CellFormat3();
			firstSubtotalRow.Font = new FontStyle2();
			firstSubtotalRow.Font.Bold = true;
			firstSubtotalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			firstSubtotalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			// Only Font is applied, so the fill and borders of the underlying elements still show
			// in subtotal rows.
			firstSubtotalRow.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(firstSubtotalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});

			// The second subtotal row differs from the first only in using the accent index 6 as
			// its font color in place of index 1.
			CellFormat3 secondSubtotalRow = new CellFormat3();
			secondSubtotalRow.Font = new FontStyle2();
			secondSubtotalRow.Font.Bold = true;
			secondSubtotalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			secondSubtotalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			secondSubtotalRow.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(secondSubtotalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});

			// Row subheadings repeat the subtotal pattern. The first one is bold in theme index 1,
			// and the second is bold in the accent color.
			CellFormat3 firstRowSubheading = new CellFormat3();
			firstRowSubheading.Font = new FontStyle2();
			firstRowSubheading.Font.Bold = true;
			firstRowSubheading.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			firstRowSubheading.Font.Flags = (FontParts.Color | FontParts.Bold);
			firstRowSubheading.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(firstRowSubheading);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});

			// The second row subheading is bold and colored with accent index 6. It is font-only,
			// like the second subtotal row.
			CellFormat3 secondRowSubheading = new CellFormat3();
			secondRowSubheading.Font = new FontStyle2();
			secondRowSubheading.Font.Bold = true;
			secondRowSubheading.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			secondRowSubheading.Font.Flags = (FontParts.Color | FontParts.Bold);
			secondRowSubheading.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(secondRowSubheading);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});

			// Page field labels are border-only, with no Font or Fill assigned. They get untinted
			// accent borders on the top and bottom.
			CellFormat3 pageFieldLabels = new CellFormat3();
			CellBorders pageFieldLabelsBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldLabelsBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldLabelsBorder.BottomBorder = edge;
			pageFieldLabelsBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			pageFieldLabels.Border = pageFieldLabelsBorder;
			// Border is the only applied part, which matches this format having neither a font nor
			// a fill.
			pageFieldLabels.AppliedFlags = StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageFieldLabels);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});

			// Page field values use borders identical to the page field labels, and they are
			// registered as a separate format with its own DxfIndex.
			CellFormat3 pageFieldValues = new CellFormat3();
			CellBorders pageFieldValuesBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldValuesBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 6,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldValuesBorder.BottomBorder = edge;
			pageFieldValuesBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			pageFieldValues.Border = pageFieldValuesBorder;
			pageFieldValues.AppliedFlags = StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageFieldValues);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});
			// The returned definition holds the elements in the order they were added, and each
			// DxfIndex refers to a format already stored in differentialFormats.
			return style;
		}
		/// <summary>
		/// Builds PivotStyleLight5 using the same eleven steps as PivotStyleLight4, in the same
		/// order and with the same tints, flags and edges. Every accent color here is theme index 7
		/// in place of 6. Each call also adds eleven formats to this.differentialFormats.
		/// </summary>
		private TableStyleDefinition BuildPivotStyleLight5()
		{
			// Apart from the name, these settings match PivotStyleLight4: the style is a pivot
			// style and row stripes are off by default.
			TableStyleDefinition style = new TableStyleDefinition
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleLight5"
			};
			BorderEdge edge;

			// WholeTable again pairs the theme index 1 font color with a single inner horizontal
			// border.
			CellFormat3 wholeTable = new CellFormat3();
			wholeTable.Font = new FontStyle2();
			wholeTable.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			wholeTable.Font.Flags = FontParts.Color;
			CellBorders wholeTableBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			// This is where the two styles first differ: the inner border uses theme index 7 at
			// tint 0.799981688894314.
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			wholeTableBorder.HorizontalBorder = edge;
			wholeTableBorder.EdgeFlags = BorderEdges.Horizontal;
			wholeTable.Border = wholeTableBorder;
			wholeTable.AppliedFlags = (StyleParts.Font | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(wholeTable);
			// The same register-then-read pairing applies here, so DxfIndex is the position of the
			// WholeTable format just added.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});

			CellFormat3 headerRow = new CellFormat3();
			headerRow.Font = new FontStyle2();
			headerRow.Font.Bold = true;
			headerRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			headerRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			CellBorders headerRowBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			headerRowBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			headerRowBorder.BottomBorder = edge;
			headerRowBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			headerRow.Border = headerRowBorder;
			headerRow.AppliedFlags = (StyleParts.Font | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(headerRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});

			// The total row again sets font, solid fill and borders. Its fill still uses theme
			// index 0 in both colors, since only the accent borders switch to index 7.
			CellFormat3 totalRow = new CellFormat3();
			totalRow.Font = new FontStyle2();
			totalRow.Font.Bold = true;
			totalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			totalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			totalRow.Fill = new PatternFillStyle();
			((PatternFillStyle)totalRow.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)totalRow.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			((PatternFillStyle)totalRow.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			((PatternFillStyle)totalRow.Fill).Flags = FillParts.All;
			CellBorders totalRowBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			totalRowBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			totalRowBorder.BottomBorder = edge;
			totalRowBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			totalRow.Border = totalRowBorder;
			// Leaving out Fill here would drop the total row's solid fill, even though the fill
			// object is set above.
			totalRow.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(totalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});

			// The row stripe fill and border use theme index 7, at the same two tints as in
			// PivotStyleLight4.
			CellFormat3 rowStripe = new CellFormat3();
			rowStripe.Fill = new PatternFillStyle();
			((PatternFillStyle)rowStripe.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)rowStripe.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)rowStripe.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)rowStripe.Fill).Flags = FillParts.All;
			CellBorders rowStripeBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			rowStripeBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			rowStripeBorder.BottomBorder = edge;
			rowStripeBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			rowStripe.Border = rowStripeBorder;
			rowStripe.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(rowStripe);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});

			// The column stripe has the same solid fill as the row stripe and six bordered edges,
			// each built from a fresh default edge.
			CellFormat3 columnStripe = new CellFormat3();
			columnStripe.Fill = new PatternFillStyle();
			((PatternFillStyle)columnStripe.Fill).PatternType = FillPattern.Solid;
			((PatternFillStyle)columnStripe.Fill).Background = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)columnStripe.Fill).Foreground = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.799981688894314,
				Flags = ColorParts.All
			};
			((PatternFillStyle)columnStripe.Fill).Flags = FillParts.All;
			CellBorders columnStripeBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.BottomBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.LeftBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.RightBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.HorizontalBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.599993896298105,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			columnStripeBorder.VerticalBorder = edge;
			// The flags list all six edges, in step with the six slots filled above. If an edge is
			// added or removed, this mask must change too.
			columnStripeBorder.EdgeFlags = (BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom | BorderEdges.Horizontal | BorderEdges.Vertical);
			columnStripe.Border = columnStripeBorder;
			columnStripe.AppliedFlags = (StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(columnStripe);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});

			// The first subtotal row keeps theme index 1 for its bold font. It does not switch to
			// the accent color.
			CellFormat3 firstSubtotalRow = new CellFormat3();
			firstSubtotalRow.Font = new FontStyle2();
			firstSubtotalRow.Font.Bold = true;
			firstSubtotalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			firstSubtotalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			firstSubtotalRow.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(firstSubtotalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});

			// The second subtotal row is bold in accent index 7, the only difference from its
			// counterpart in PivotStyleLight4.
			CellFormat3 secondSubtotalRow = new CellFormat3();
			secondSubtotalRow.Font = new FontStyle2();
			secondSubtotalRow.Font.Bold = true;
			secondSubtotalRow.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			secondSubtotalRow.Font.Flags = (FontParts.Color | FontParts.Bold);
			secondSubtotalRow.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(secondSubtotalRow);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});

			// The first row subheading is font-only, bold, and uses theme index 1, matching the
			// first subtotal row.
			CellFormat3 firstRowSubheading = new CellFormat3();
			firstRowSubheading.Font = new FontStyle2();
			firstRowSubheading.Font.Bold = true;
			firstRowSubheading.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			firstRowSubheading.Font.Flags = (FontParts.Color | FontParts.Bold);
			firstRowSubheading.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(firstRowSubheading);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});

			// The second row subheading is bold and colored with accent index 7. Only Font is
			// applied.
			CellFormat3 secondRowSubheading = new CellFormat3();
			secondRowSubheading.Font = new FontStyle2();
			secondRowSubheading.Font.Bold = true;
			secondRowSubheading.Font.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			secondRowSubheading.Font.Flags = (FontParts.Color | FontParts.Bold);
			secondRowSubheading.AppliedFlags = StyleParts.Font;
			this.differentialFormats.AddDefaultStyle(secondRowSubheading);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});

			// The page field labels have border-only formats with untinted top and bottom edges in
			// accent index 7.
			CellFormat3 pageFieldLabels = new CellFormat3();
			CellBorders pageFieldLabelsBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldLabelsBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldLabelsBorder.BottomBorder = edge;
			pageFieldLabelsBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			pageFieldLabels.Border = pageFieldLabelsBorder;
			pageFieldLabels.AppliedFlags = StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageFieldLabels);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});

			// The page field values repeat the label borders and are registered as their own
			// format, so they receive a separate DxfIndex.
			CellFormat3 pageFieldValues = new CellFormat3();
			CellBorders pageFieldValuesBorder = new CellBorders();
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldValuesBorder.TopBorder = edge;
			edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 7,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			pageFieldValuesBorder.BottomBorder = edge;
			pageFieldValuesBorder.EdgeFlags = (BorderEdges.Top | BorderEdges.Bottom);
			pageFieldValues.Border = pageFieldValuesBorder;
			pageFieldValues.AppliedFlags = StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageFieldValues);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});
			// The returned style holds eleven elements, whose DxfIndex values are consecutive
			// positions in differentialFormats, assuming AddDefaultStyle appends each format at
			// the end.
			return style;
		}
	}
}
