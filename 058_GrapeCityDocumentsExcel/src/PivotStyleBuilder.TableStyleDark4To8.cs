/*
 * Builds five named dark table style definitions and registers the formatting each one needs in
 * the shared differentialFormats list. Every element is made the same way: a CellFormat3 is passed
 * to AddDefaultStyle, and the TableStyleElement2 created right after it takes DefaultStyleCount
 * minus one as its DxfIndex, so each element points at the format added just before it. The
 * builders for styles 4 to 7 share one layout and differ only in the theme colour slot used for
 * their fills (6, 7, 8 and 9). Style 8 uses a different layout built mostly from fills and fonts.
 * Each call appends seven formats to differentialFormats and returns a new definition, so calling
 * a builder twice appends its formats twice.
 */
namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		/// <summary>
		/// Builds TableStyleDark4 with seven elements: whole table, header row, total row, first
		/// column, last column, first row stripe and first column stripe, in that order. Each
		/// element's format is added to differentialFormats before the element is created, and the
		/// element's DxfIndex is read from DefaultStyleCount at that moment. For example, if
		/// DefaultStyleCount is 20 on entry and each add raises it by one, the seven elements get
		/// indexes 20 through 26 in the order above, and the count ends at 27. Every font and
		/// border colour here uses theme slot 0, and every fill except the header row's uses slot
		/// 6.
		/// </summary>
		private TableStyleDefinition BuildTableStyleDark4()
		{
			// The definition starts with only its name. Elements are appended as each format is
			// registered, so the order of Elements follows the order of the code below.
			TableStyleDefinition style = new TableStyleDefinition
			{
				Name = "TableStyleDark4"
			};
			// Whole-table format: theme slot 0 text on an untinted solid fill of slot 6.
			// Background and Foreground carry the same colour, and AppliedFlags names only Font
			// and Fill because no border is set.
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
						Value = 6,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = (StyleParts.Font | StyleParts.Fill)
			});
			// DxfIndex must be read after the AddDefaultStyle call above. If the element were
			// created first, count minus one would name the previously added format, either the
			// last one from an earlier builder or the wrong entry from this one.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// Header-row format: bold theme slot 0 text on an untinted fill of theme slot 1.
			// AppliedFlags is left unset in the initializer and assigned only after the border is
			// attached below, so that it can list all three parts.
			CellFormat3 item = new CellFormat3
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
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			// A new CellBorders per format, so no two formats share one border object.
			CellBorders borders = new CellBorders();
			// default(BorderEdge) followed by member writes only works for a value type, so edge
			// is a copy-by-value struct. It is filled in completely before it is stored in
			// BottomBorder, because the stored value is a copy and later writes to edge would not
			// reach borders.
			BorderEdge edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			// Only the bottom edge is set, a medium theme slot 0 line under the header row.
			// EdgeFlags names Bottom alone, matching the one edge that was filled in.
			borders.BottomBorder = edge;
			borders.EdgeFlags = BorderEdges.Bottom;
			item.Border = borders;
			// AppliedFlags lists Font, Fill and Border, matching the three parts this format now
			// carries.
			item.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item);
			// This element takes the index of the header format added on the line above.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// Total-row format: the same bold slot 0 font as the header. The fill is slot 6 at a
			// Tint near -0.5, twice the magnitude of the roughly -0.25 Tint used by the column and
			// stripe formats below, so the total row is shaded further from the base colour than
			// they are.
			CellFormat3 item2 = new CellFormat3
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
						Value = 6,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			// The total row gets its own fresh border set and edge rather than reusing the
			// header's. Only its top edge, a medium slot 0 line, is set.
			CellBorders borders2 = new CellBorders();
			BorderEdge edge2 = default(BorderEdge);
			edge2.LineStyle = BorderLineStyle.Medium;
			edge2.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge2.PartFlags = BorderParts.All;
			borders2.TopBorder = edge2;
			// EdgeFlags must name the same edge that was assigned; here that is Top.
			borders2.EdgeFlags = BorderEdges.Top;
			item2.Border = borders2;
			item2.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item2);
			// This element takes the index of the total-row format added just above.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// First-column format: bold slot 0 text on slot 6 with a Tint near -0.25 and a medium
			// slot 0 line on its right edge only.
			CellFormat3 item3 = new CellFormat3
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
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders3 = new CellBorders();
			BorderEdge edge3 = default(BorderEdge);
			edge3.LineStyle = BorderLineStyle.Medium;
			edge3.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge3.PartFlags = BorderParts.All;
			// The right edge is used here, while the last column below mirrors it with a left
			// edge.
			borders3.RightBorder = edge3;
			borders3.EdgeFlags = BorderEdges.Right;
			item3.Border = borders3;
			item3.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item3);
			// This element takes the index of the first-column format added on the line above.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// Last-column format: the same font and fill as the first column, but the medium slot
			// 0 line sits on its left edge.
			CellFormat3 item4 = new CellFormat3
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
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders4 = new CellBorders();
			BorderEdge edge4 = default(BorderEdge);
			edge4.LineStyle = BorderLineStyle.Medium;
			edge4.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge4.PartFlags = BorderParts.All;
			borders4.LeftBorder = edge4;
			borders4.EdgeFlags = BorderEdges.Left;
			item4.Border = borders4;
			item4.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			// The add comes before the element so that DefaultStyleCount minus one names this
			// last-column format.
			this.differentialFormats.AddDefaultStyle(item4);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.LastColumn
			});
			// Row-stripe format: fill only, slot 6 at a Tint near -0.25, with no font or border,
			// so AppliedFlags is just Fill.
			CellFormat3 item5 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			// After this add, the stripe element below reads the new count. With the example entry
			// count of 20, this is index 25.
			this.differentialFormats.AddDefaultStyle(item5);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// Column-stripe format: a separate object with the same values as the row stripe. It
			// is added on its own and gets its own index, 26 in the running example, so the two
			// stripes can be changed independently.
			CellFormat3 item6 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 6,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item6);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// At this point seven formats have been appended to differentialFormats, and the
			// definition holds seven elements that point at them.
			return style;
		}

		/// <summary>
		/// Builds TableStyleDark5 with the same seven elements, borders and fonts as
		/// TableStyleDark4. Theme slot 7 takes the place of slot 6 in every fill, while the header
		/// fill stays on slot 1 and every font and border stays on slot 0. Any change to this
		/// shared layout must be repeated in all four builders for styles 4 to 7, because each one
		/// spells out its formats in full.
		/// </summary>
		private TableStyleDefinition BuildTableStyleDark5()
		{
			TableStyleDefinition style = new TableStyleDefinition
			{
				Name = "TableStyleDark5"
			};
			// Whole-table format: slot 0 text on an untinted solid slot 7 fill, with Font and Fill
			// applied.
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
						Value = 7,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = (StyleParts.Font | StyleParts.Fill)
			});
			// DxfIndex is taken right after the add, so it names the whole-table format above.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// The header format matches the other dark builders: bold slot 0 text on slot 1, and a
			// medium bottom border that is added below before AppliedFlags is set.
			CellFormat3 item = new CellFormat3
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
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders = new CellBorders();
			BorderEdge edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			// The edge struct is fully set before being copied into BottomBorder.
			edge.PartFlags = BorderParts.All;
			borders.BottomBorder = edge;
			borders.EdgeFlags = BorderEdges.Bottom;
			item.Border = borders;
			item.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// Total-row fill: slot 7 at a Tint near -0.5, with a medium top border added below.
			CellFormat3 item2 = new CellFormat3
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
						Value = 7,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders2 = new CellBorders();
			BorderEdge edge2 = default(BorderEdge);
			edge2.LineStyle = BorderLineStyle.Medium;
			edge2.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge2.PartFlags = BorderParts.All;
			borders2.TopBorder = edge2;
			borders2.EdgeFlags = BorderEdges.Top;
			item2.Border = borders2;
			item2.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			// The add precedes the element so that the total row's index points here.
			this.differentialFormats.AddDefaultStyle(item2);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// First column: slot 7 at a Tint near -0.25, with a medium slot 0 line on the right
			// edge.
			CellFormat3 item3 = new CellFormat3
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
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders3 = new CellBorders();
			BorderEdge edge3 = default(BorderEdge);
			edge3.LineStyle = BorderLineStyle.Medium;
			edge3.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge3.PartFlags = BorderParts.All;
			borders3.RightBorder = edge3;
			borders3.EdgeFlags = BorderEdges.Right;
			item3.Border = borders3;
			item3.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item3);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// Last column: the same font and fill as the first column, with the line on the left
			// edge.
			CellFormat3 item4 = new CellFormat3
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
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders4 = new CellBorders();
			BorderEdge edge4 = default(BorderEdge);
			edge4.LineStyle = BorderLineStyle.Medium;
			edge4.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge4.PartFlags = BorderParts.All;
			borders4.LeftBorder = edge4;
			borders4.EdgeFlags = BorderEdges.Left;
			item4.Border = borders4;
			item4.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item4);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.LastColumn
			});
			// Row stripe: a fill-only format, slot 7 at a Tint near -0.25.
			CellFormat3 item5 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item5);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// Column stripe: an identical but separate fill format with its own index.
			CellFormat3 item6 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 7,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item6);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// Returns after seven formats have been added and linked.
			return style;
		}

		/// <summary>
		/// Builds TableStyleDark6 with the TableStyleDark4 layout, using theme slot 8 for the
		/// whole-table, total-row, column and stripe fills. The header fill stays on slot 1 and
		/// every font and border stays on slot 0.
		/// </summary>
		private TableStyleDefinition BuildTableStyleDark6()
		{
			TableStyleDefinition style = new TableStyleDefinition
			{
				Name = "TableStyleDark6"
			};
			// Whole-table format: untinted slot 8 fill with slot 0 text.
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
						Value = 8,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = (StyleParts.Font | StyleParts.Fill)
			});
			// The element reads DefaultStyleCount only after the add, so its index is the
			// whole-table format's.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			CellFormat3 item = new CellFormat3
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
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			// The header's single medium bottom edge is built as a struct value, then stored, then
			// flagged in EdgeFlags.
			CellBorders borders = new CellBorders();
			BorderEdge edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			borders.BottomBorder = edge;
			borders.EdgeFlags = BorderEdges.Bottom;
			item.Border = borders;
			item.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// Total row: bold slot 0 text on slot 8 at a Tint near -0.5, with a medium top edge.
			CellFormat3 item2 = new CellFormat3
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
						Value = 8,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders2 = new CellBorders();
			BorderEdge edge2 = default(BorderEdge);
			edge2.LineStyle = BorderLineStyle.Medium;
			edge2.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge2.PartFlags = BorderParts.All;
			borders2.TopBorder = edge2;
			borders2.EdgeFlags = BorderEdges.Top;
			item2.Border = borders2;
			item2.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item2);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// First column: slot 8 at a Tint near -0.25, with its medium line on the right edge.
			CellFormat3 item3 = new CellFormat3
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
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders3 = new CellBorders();
			BorderEdge edge3 = default(BorderEdge);
			edge3.LineStyle = BorderLineStyle.Medium;
			edge3.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge3.PartFlags = BorderParts.All;
			borders3.RightBorder = edge3;
			borders3.EdgeFlags = BorderEdges.Right;
			item3.Border = borders3;
			item3.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item3);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// Last column: the same values as the first column, except the line is on the left
			// edge.
			CellFormat3 item4 = new CellFormat3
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
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders4 = new CellBorders();
			BorderEdge edge4 = default(BorderEdge);
			edge4.LineStyle = BorderLineStyle.Medium;
			edge4.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge4.PartFlags = BorderParts.All;
			borders4.LeftBorder = edge4;
			borders4.EdgeFlags = BorderEdges.Left;
			item4.Border = borders4;
			item4.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item4);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.LastColumn
			});
			// Row stripe: fill only, slot 8 at a Tint near -0.25.
			CellFormat3 item5 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item5);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// Column stripe: a separate copy of the row-stripe values.
			CellFormat3 item6 = new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 8,
						Tint = -0.249977111117893,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item6);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// Seven formats added, seven elements returned.
			return style;
		}

		/// <summary>
		/// Builds TableStyleDark7, the fourth builder with the shared dark layout, using theme slot
		/// 9 for every fill except the header's slot 1 fill.
		/// </summary>
		private TableStyleDefinition BuildTableStyleDark7()
		{
			TableStyleDefinition style = new TableStyleDefinition
			{
				Name = "TableStyleDark7"
			};
			// Whole-table format: untinted slot 9 fill with slot 0 text.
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
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = (StyleParts.Font | StyleParts.Fill)
			});
			// The index is read after the add; reversing these two steps would shift every element
			// in this style by one.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			CellFormat3 item = new CellFormat3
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
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			// The header's bottom border is a medium slot 0 line, and EdgeFlags names Bottom only.
			CellBorders borders = new CellBorders();
			BorderEdge edge = default(BorderEdge);
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			borders.BottomBorder = edge;
			borders.EdgeFlags = BorderEdges.Bottom;
			item.Border = borders;
			item.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// Total row: slot 9 at a Tint near -0.5, with a medium top border.
			CellFormat3 item2 = new CellFormat3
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
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = -0.499984740745262,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			CellBorders borders2 = new CellBorders();
			BorderEdge edge2 = default(BorderEdge);
			edge2.LineStyle = BorderLineStyle.Medium;
			edge2.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge2.PartFlags = BorderParts.All;
			borders2.TopBorder = edge2;
			borders2.EdgeFlags = BorderEdges.Top;
			item2.Border = borders2;
			item2.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item2);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// First column: slot 9 at a Tint near -0.25, with a right-edge line.
			CellFormat3 item3 = new CellFormat3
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
				}
			};
			CellBorders borders3 = new CellBorders();
			BorderEdge edge3 = default(BorderEdge);
			edge3.LineStyle = BorderLineStyle.Medium;
			edge3.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge3.PartFlags = BorderParts.All;
			borders3.RightBorder = edge3;
			borders3.EdgeFlags = BorderEdges.Right;
			item3.Border = borders3;
			item3.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item3);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// Last column: slot 9 at a Tint near -0.25, with a left-edge line.
			CellFormat3 item4 = new CellFormat3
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
				}
			};
			CellBorders borders4 = new CellBorders();
			BorderEdge edge4 = default(BorderEdge);
			edge4.LineStyle = BorderLineStyle.Medium;
			edge4.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 0,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge4.PartFlags = BorderParts.All;
			borders4.LeftBorder = edge4;
			borders4.EdgeFlags = BorderEdges.Left;
			item4.Border = borders4;
			item4.AppliedFlags = (StyleParts.Font | StyleParts.Fill | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item4);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.LastColumn
			});
			// Row stripe: fill only, slot 9 at a Tint near -0.25.
			CellFormat3 item5 = new CellFormat3
			{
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
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item5);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// Column stripe: an identical fill in its own format object.
			CellFormat3 item6 = new CellFormat3
			{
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
				AppliedFlags = StyleParts.Fill
			};
			this.differentialFormats.AddDefaultStyle(item6);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// Returns the completed definition; differentialFormats has grown by seven entries.
			return style;
		}

		/// <summary>
		/// Builds TableStyleDark8, which does not follow the layout of styles 4 to 7. The whole
		/// table and stripes are fill-only shades of theme slot 0. The header uses slot 0 text on a
		/// slot 1 fill with no bold and no border. The total row is bold slot 1 text with a double
		/// top border and no fill, and the first and last columns are bold slot 1 text only. It
		/// still adds seven formats in the same element order, so the index arithmetic matches the
		/// other builders.
		/// </summary>
		private TableStyleDefinition BuildTableStyleDark8()
		{
			TableStyleDefinition style = new TableStyleDefinition
			{
				Name = "TableStyleDark8"
			};
			// Whole-table format: only a solid slot 0 fill at a Tint near -0.15, with no font, so
			// AppliedFlags is just Fill.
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
			// This element takes the index of the fill-only whole-table format.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// Header-row format: slot 0 text on an untinted slot 1 fill. Unlike the other dark
			// builders, it is not bold and has no border, so it is built inline with Font and Fill
			// applied.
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
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = (StyleParts.Font | StyleParts.Fill)
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// Total-row format: bold slot 1 text with no fill. AppliedFlags is set after the
			// border is attached.
			CellFormat3 item = new CellFormat3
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
				}
			};
			CellBorders borders = new CellBorders();
			BorderEdge edge = default(BorderEdge);
			// This is the only double line in these builders, drawn in slot 1 on the top edge.
			edge.LineStyle = BorderLineStyle.Double;
			edge.Color = new ExcelColor
			{
				Kind = ColorKind.Theme,
				Value = 1,
				Tint = 0.0,
				Flags = ColorParts.All
			};
			edge.PartFlags = BorderParts.All;
			borders.TopBorder = edge;
			borders.EdgeFlags = BorderEdges.Top;
			item.Border = borders;
			// AppliedFlags is Font and Border only, since this format sets no fill.
			item.AppliedFlags = (StyleParts.Font | StyleParts.Border);
			this.differentialFormats.AddDefaultStyle(item);
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// First-column format: bold slot 1 text only, with no fill or border.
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
			// This element takes the index of the font-only first-column format.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// Last-column format: the same values as the first column, held in its own format with
			// its own index.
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
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.LastColumn
			});
			// Row stripe: a slot 0 fill at a Tint near -0.35, more than twice the magnitude of the
			// whole table's -0.15 Tint on the same slot, so striped rows stand apart from the base
			// fill.
			this.differentialFormats.AddDefaultStyle(new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.349986266670736,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.349986266670736,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// Column stripe: the same shade as the row stripe, added as a separate format.
			this.differentialFormats.AddDefaultStyle(new CellFormat3
			{
				Fill = new PatternFillStyle
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.349986266670736,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.349986266670736,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// As with the other builders, seven formats have been appended, and each element's
			// DxfIndex names the format added just before it.
			return style;
		}
	}
}
