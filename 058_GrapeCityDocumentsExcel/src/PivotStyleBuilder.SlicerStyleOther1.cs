/*
 * Builds the slicer style named SlicerStyleOther1 and registers the differential formats its
 * elements point to. Local helpers build theme or RGB colors, thin border edges, four-sided thin
 * boxes and solid theme fills. For each of the ten elements, the method creates a CellFormat3 and
 * appends it to the shared differentialFormats. It then adds a TableStyleElement2 whose DxfIndex
 * is the last default-style slot, so each append must come right before its element.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		#region SlicerStyleOther1
		/// <summary>
		/// Builds the SlicerStyleOther1 slicer style.
		/// </summary>
		private TableStyleDefinition BuildSlicerStyle4()
		{
			// The definition is not a pivot style; column stripes are on and row stripes are off.
			var sl = new TableStyleDefinition
			{
				ShowColumnStripes = true,
				ShowRowStripes = false,
				IsPivot = false,
				Name = "SlicerStyleOther1",
			};

			// Theme color with a tint; a negative tint shades the theme color darker under the
			// OOXML color model.
			ExcelColor ThemeColor(int index, double tint) => new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = index,
				Tint = tint,
				Flags = ColorParts.All,
			};

			// Packs the RGB components into an ARGB integer through Color2, so Value holds a
			// packed color rather than a theme index.
			ExcelColor RgbColor(int red, int green, int blue) => new ExcelColor
			{
				Kind = ColorKind.RGB,
				Value = Color2.FromRgb(red, green, blue).ToArgb(),
				Flags = ColorParts.All,
			};

			// Every edge this style uses is thin; PartFlags marks both line style and color as
			// set.
			BorderEdge ThinEdge(ExcelColor color)
			{
				var edge = default(BorderEdge);
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = color;
				edge.PartFlags = BorderParts.All;
				return edge;
			}

			// Takes a factory instead of a color and calls it once per side, so each of the four
			// edges gets its own freshly built color.
			CellBorders ThinBox(Func<ExcelColor> color)
			{
				var border = new CellBorders();
				border.TopBorder = ThinEdge(color());
				border.BottomBorder = ThinEdge(color());
				border.LeftBorder = ThinEdge(color());
				border.RightBorder = ThinEdge(color());
				border.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
				return border;
			}

			// Background and foreground both use theme color 0 with the same tint, so the solid
			// fill shows a single shade.
			PatternFillStyle SolidFill(double tint) => new PatternFillStyle
			{
				PatternType = FillPattern.Solid,
				Background = ThemeColor(0, tint),
				Foreground = ThemeColor(0, tint),
				Flags = FillParts.All,
			};

			// Whole-table format sets only the border: a thin box in a darkened theme color 0.
			var dxfBD = new CellFormat3
			{
				Border = ThinBox(() => ThemeColor(0, -0.499984740745262)),
				AppliedFlags = StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfBD);
			// DefaultStyleCount - 1 points at the format just appended, which holds only while
			// nothing else is added between these two calls.
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable });

			// The header gets only a bottom edge; EdgeFlags names just Bottom, so the other sides
			// stay unset.
			var headerBorder = new CellBorders();
			headerBorder.BottomBorder = ThinEdge(ThemeColor(0, -0.349986266670736));
			headerBorder.EdgeFlags = BorderEdges.Bottom;
			// Bold text in theme color 1 at zero tint, which means no lightening or darkening.
			var dxfHRFont = new CellFormat3
			{
				Font = new FontStyle2
				{
					Bold = true,
					Color = ThemeColor(1, 0d),
					Flags = FontParts.Color | FontParts.Bold,
				},
				Border = headerBorder,
				AppliedFlags = StyleParts.Font | StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfHRFont);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow });

			// Unselected items with data get an untinted solid fill of theme color 0 and a box in
			// RGB 204,204,204.
			var dxfUISF = new CellFormat3
			{
				Fill = SolidFill(0d),
				Border = ThinBox(() => RgbColor(204, 204, 204)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfUISF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithData });

			// Same fill as the previous format, but the box uses the lighter RGB 224,224,224.
			var dxfUINDF = new CellFormat3
			{
				Fill = SolidFill(0d),
				Border = ThinBox(() => RgbColor(224, 224, 224)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfUINDF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.UnselectedItemWithNoData });

			// Selected items are filled with a darker tint of theme color 0 than the no-data case
			// below.
			var dxfSISF = new CellFormat3
			{
				Fill = SolidFill(-0.249977111117893),
				Border = ThinBox(() => RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfSISF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithData });

			var dxfSINDF = new CellFormat3
			{
				Fill = SolidFill(-0.149998474074526),
				Border = ThinBox(() => RgbColor(204, 204, 204)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfSINDF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SelectedItemWithNoData });

			// The four hovered formats set only the border, all RGB 153,153,153, and leave the
			// fill unchanged.
			var dxfHUISF = new CellFormat3
			{
				Border = ThinBox(() => RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfHUISF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithData });

			var dxfHSISF = new CellFormat3
			{
				Border = ThinBox(() => RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfHSISF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithData });

			var dxfHUINDF = new CellFormat3
			{
				Border = ThinBox(() => RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfHUINDF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredUnselectedItemWithNoData });

			var dxfHSINDF = new CellFormat3
			{
				Border = ThinBox(() => RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border,
			};
			differentialFormats.AddDefaultStyle(dxfHSINDF);
			sl.Elements.Add(new TableStyleElement2(workbook, true) { DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HoveredSelectedItemWithNoData });

			// The returned definition holds indexes into differentialFormats, so it only makes
			// sense with the formats appended above.
			return sl;
		}
		#endregion
	}
}
