/*
 * Builds the built-in slicer style "SlicerStyleDark6" from ten cell formats, one per slicer
 * element type. Local helpers assemble theme or RGB colors, thin borders and solid fills into
 * formats, and AddElement stores each format in differentialFormats before creating the element
 * that points to it. The definition sets ShowColumnStripes, the flag CopyStyleTo checks to give a
 * copied style a slicer name.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		private TableStyleDefinition CreateSlicerStyleDark6()
		{
			//SlicerStyleDark6
			var style = new TableStyleDefinition()
			{
				ShowColumnStripes = true,
				ShowRowStripes = false,
				IsPivot = false,
				Name = "SlicerStyleDark6"
			};

			// Flags = ColorParts.All marks every part of the color as set, for theme and RGB
			// colors alike.
			ExcelColor ThemeColor(int index, double tint)
			{
				return new ExcelColor() { Kind = ColorKind.Theme, Value = index, Tint = tint, Flags = ColorParts.All };
			}

			ExcelColor RgbColor(int red, int green, int blue)
			{
				return new ExcelColor() { Kind = ColorKind.RGB, Value = Color2.FromRgb(red, green, blue).ToArgb(), Flags = ColorParts.All };
			}

			BorderEdge ThinEdge(ExcelColor color)
			{
				return new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = color, PartFlags = BorderParts.All };
			}

			CellBorders AllEdges(ExcelColor color)
			{
				// EdgeFlags lists all four sides, so the whole border applies; the header row
				// builds its own CellBorders with only the bottom flag.
				return new CellBorders()
				{
					TopBorder = ThinEdge(color),
					BottomBorder = ThinEdge(color),
					LeftBorder = ThinEdge(color),
					RightBorder = ThinEdge(color),
					EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom
				};
			}

			PatternFillStyle SolidFill(ExcelColor color)
			{
				// A solid pattern with the same color as foreground and background gives one flat
				// fill.
				return new PatternFillStyle() { PatternType = FillPattern.Solid, Background = color, Foreground = color, Flags = FillParts.All };
			}

			void AddElement(CellFormat3 format, TableStyleElementType elementType)
			{
				// The format must be added first, because DxfIndex is read from the count
				// afterwards: if 4 default styles exist, the new one is at index 4 once the count
				// reaches 5.
				differentialFormats.AddDefaultStyle(format);
				style.Elements.Add(new TableStyleElement2(workbook, true)
				{
					DxfIndex = differentialFormats.DefaultStyleCount - 1,
					ElementType = elementType,
				});
			}

			AddElement(new CellFormat3()
			{
				Border = AllEdges(ThemeColor(9, 0d)),
				AppliedFlags = StyleParts.Border
			}, TableStyleElementType.WholeTable);

			AddElement(new CellFormat3()
			{
				Font = new FontStyle2() { Bold = true, Color = ThemeColor(1, 0d), Flags = FontParts.Color | FontParts.Bold },
				Border = new CellBorders() { BottomBorder = ThinEdge(ThemeColor(9, 0d)), EdgeFlags = BorderEdges.Bottom },
				AppliedFlags = StyleParts.Font | StyleParts.Border
			}, TableStyleElementType.HeaderRow);

			// Unselected items get gray fills with borders of the same color; items without data
			// use a lighter gray.
			AddElement(new CellFormat3()
			{
				Fill = SolidFill(RgbColor(192, 192, 192)),
				Border = AllEdges(RgbColor(192, 192, 192)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border
			}, TableStyleElementType.UnselectedItemWithData);

			AddElement(new CellFormat3()
			{
				Fill = SolidFill(RgbColor(223, 223, 223)),
				Border = AllEdges(RgbColor(223, 223, 223)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border
			}, TableStyleElementType.UnselectedItemWithNoData);

			AddElement(new CellFormat3()
			{
				Fill = SolidFill(ThemeColor(9, 0d)),
				Border = AllEdges(ThemeColor(9, 0d)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border
			}, TableStyleElementType.SelectedItemWithData);

			// Selected items without data use the same theme color as those with data, but with a
			// tint.
			AddElement(new CellFormat3()
			{
				Fill = SolidFill(ThemeColor(9, 0.599993896298105)),
				Border = AllEdges(ThemeColor(9, 0.599993896298105)),
				AppliedFlags = StyleParts.Fill | StyleParts.Border
			}, TableStyleElementType.SelectedItemWithNoData);

			// The four hovered states set only a gray border and no fill.
			AddElement(new CellFormat3()
			{
				Border = AllEdges(RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border
			}, TableStyleElementType.HoveredUnselectedItemWithData);

			AddElement(new CellFormat3()
			{
				Border = AllEdges(RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border
			}, TableStyleElementType.HoveredSelectedItemWithData);

			AddElement(new CellFormat3()
			{
				Border = AllEdges(RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border
			}, TableStyleElementType.HoveredUnselectedItemWithNoData);

			AddElement(new CellFormat3()
			{
				Border = AllEdges(RgbColor(153, 153, 153)),
				AppliedFlags = StyleParts.Border
			}, TableStyleElementType.HoveredSelectedItemWithNoData);

			return style;
		}
	}
}
