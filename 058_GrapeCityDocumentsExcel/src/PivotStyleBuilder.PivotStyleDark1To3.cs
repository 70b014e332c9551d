/*
 * Builds three pivot table style definitions. Each one is a named TableStyleDefinition with
 * IsPivot set and ShowRowStripes cleared. For every table element, a method builds a CellFormat3
 * holding font, fill and border settings and registers it with
 * differentialFormats.AddDefaultStyle. It then appends a TableStyleElement2 whose DxfIndex is
 * DefaultStyleCount - 1, which is the slot of the format just registered. Because of that
 * arithmetic, each register call must be followed directly by its element, with no other addition
 * to differentialFormats in between. All colors are theme references with a tint, and the second
 * and third methods differ only in the theme index they use.
 */
namespace GrapeCity.Documents.Excel
{
    internal partial class PivotStyleBuilder
    {
		/// <summary>
		/// Returns a definition with ten elements in this order: WholeTable, HeaderRow, TotalRow,
		/// SecondRowStripe, SecondColumnStripe, FirstSubtotalRow, FirstRowSubheading,
		/// SecondRowSubheading, PageFieldLabels and PageFieldValues. As a side effect it makes ten
		/// AddDefaultStyle calls on the shared differentialFormats collection. Its colors draw only
		/// on theme indices 0 and 1, while the other two methods also use a third index for fills
		/// and borders.
		/// </summary>
		private TableStyleDefinition CreatePivotStyleDark1()
		{
			// ShowRowStripes is set false here even though a SecondRowStripe element is registered
			// further down. The stripe format therefore exists in the definition, but the
			// definition's own flag starts off.
			var tableStyle = new TableStyleDefinition()
			{
				Name = "PivotStyleDark1",
				IsPivot = true,
				ShowRowStripes = false
			};

			// Base format for every cell: a font color, a solid fill and a thin line between rows.
			// Each sub-object states which of its parts are set through its own flags. The font
			// sets FontParts.Color only, and the fill sets FillParts.All. For the border,
			// PartFlags marks the parts of the edge and EdgeFlags marks which edges exist, here
			// only Horizontal. Background and Foreground get the same color, so the solid pattern
			// has one color whichever side is read.
			var wholeTable = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				}
			};

			// AppliedFlags is set after the initializer here, while the other elements set it
			// inside theirs; the result is the same. It names Font, Fill and Border, matching the
			// three sub-objects built above.
			wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

			// Registers the whole-table format. The next statement reads DefaultStyleCount to find
			// where this format landed, so nothing else may add to differentialFormats between the
			// two statements.
			differentialFormats.AddDefaultStyle(wholeTable);

			// DxfIndex = DefaultStyleCount - 1 points at the last registered default style. For
			// example, if the count reads 12 after the call above, this element refers to index
			// 11. The ElementType tells which part of the pivot table the referenced format
			// styles.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.WholeTable,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Header row: bold font, solid fill and two thin edges. The Bottom edge and the
			// Horizontal edge have different colors, and EdgeFlags ORs both so each edge is marked
			// present. The fill uses the same theme index and tint as the Horizontal edge, so
			// lines inside the header match its fill.
			var headerRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Same register-then-index pairing as the whole table. If nothing else registered in
			// between, the header element's index is one higher than the whole-table element's,
			// for example 12 after 11.
			differentialFormats.AddDefaultStyle(headerRow);

			// The HeaderRow element type links the format just registered to the header area.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.HeaderRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Total row: bold font and the same fill color as the header row, but no Border
			// object. AppliedFlags therefore leaves out StyleParts.Border, so only font and fill
			// are contributed.
			var totalRow = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill
			};

			// Registers the total-row format; its index is read right after.
			differentialFormats.AddDefaultStyle(totalRow);

			// The TotalRow element gets the slot of the format registered just above.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.TotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Second row stripe: only a fill. It uses the same theme index 0 as the whole-table
			// fill but a tint further from zero, -0.349986266670736 against -0.249977111117893, so
			// alternate rows differ from the base fill.
			var secondRowStripe = new CellFormat3()
			{
				AppliedFlags = StyleParts.Fill,
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the stripe fill before its element reads the count.
			differentialFormats.AddDefaultStyle(secondRowStripe);

			// The stripe is still added as an element although ShowRowStripes was set false on the
			// definition.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Second column stripe: only Left and Right edges, both thin and in the same color as
			// the whole-table Horizontal edge. There is no font or fill, so AppliedFlags is Border
			// alone.
			var secondColumnStripe = new CellFormat3()
			{
				Border = new CellBorders()
				{
					LeftBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					RightBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Left | BorderEdges.Right
				},
				AppliedFlags = StyleParts.Border
			};

			// Registers the column-stripe borders.
			differentialFormats.AddDefaultStyle(secondColumnStripe);

			// SecondColumnStripe element pointing at the format registered just above.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondColumnStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First subtotal row: a bold font and one Bottom edge. AppliedFlags is Font | Border
			// because no Fill object is built. The edge reuses the stripe's tint on theme index 0.
			var firstSubtotalRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the subtotal format.
			differentialFormats.AddDefaultStyle(firstSubtotalRow);

			// FirstSubtotalRow element, indexed from the count after that registration.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstSubtotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First row subheading: Top and Bottom edges, a bold font and a fill. The edges reuse
			// the stripe tint, and the fill reuses the whole-table border tint, both on theme
			// index 0. EdgeFlags must list Top and Bottom to match the two edge objects set here.
			var firstRowSubheading = new CellFormat3()
			{
				Border = new CellBorders()
				{
					TopBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.349986266670736, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the first-subheading format.
			differentialFormats.AddDefaultStyle(firstRowSubheading);

			// FirstRowSubheading element for the format just registered.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Second row subheading sets only a bold font, in the same color as the first
			// subheading's font. Nothing else is applied, so AppliedFlags is Font alone.
			var secondRowSubheading = new CellFormat3()
			{
				AppliedFlags = StyleParts.Font,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the font-only format.
			differentialFormats.AddDefaultStyle(secondRowSubheading);

			// SecondRowSubheading element, indexed the same way as every other element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field labels: the same fill and bold font as the header row, plus a Horizontal
			// edge in the fill's color. Unlike the header row, there is no Bottom edge, so
			// EdgeFlags holds Horizontal alone.
			var pageFieldLabels = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the page-field-label format.
			differentialFormats.AddDefaultStyle(pageFieldLabels);

			// PageFieldLabels element for that format.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldLabels,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field values copy the labels' fill and border. The only difference is the font:
			// FontParts.Color alone is flagged and Bold is not set, so the values are not bold.
			var pageFieldValues = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the last of the ten formats this method adds.
			differentialFormats.AddDefaultStyle(pageFieldValues);

			// PageFieldValues element, the tenth and last entry in Elements.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldValues,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});
			// Returns the finished definition. Its DxfIndex values are positions in
			// differentialFormats, so they only have meaning against that same collection.
			return tableStyle;
		}

		/// <summary>
		/// Builds the same ten elements, in the same order and with the same flags, as
		/// CreatePivotStyleDark1, again with ten AddDefaultStyle calls. The difference is that
		/// every fill and border color uses theme index 4. The body, stripe, subtotal and
		/// subheading colors get positive tints, and the header, total and page field fills get a
		/// negative tint. Font colors still come from theme indices 0 and 1.
		/// </summary>
		private TableStyleDefinition CreatePivotStyleDark2()
		{
			// The name differs from the other methods' names. IsPivot and ShowRowStripes are set
			// exactly as in Dark1.
			var tableStyle = new TableStyleDefinition()
			{
				Name = "PivotStyleDark2",
				IsPivot = true,
				ShowRowStripes = false
			};

			// The whole-table fill uses theme 4 with tint 0.599993896298105. The row line uses the
			// same index with tint 0.799981688894314, and that line color recurs below in the
			// column stripe edges, the subtotal edge and the first subheading fill.
			var wholeTable = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.599993896298105, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				}
			};

			// Names the three style parts built above, as in the first method.
			wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

			// Registers the base format. The element below depends on this being the latest
			// AddDefaultStyle call.
			differentialFormats.AddDefaultStyle(wholeTable);

			// Worked example: if DefaultStyleCount reads 22 at this point, the whole-table element
			// stores DxfIndex 21.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.WholeTable,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Header row. Unlike Dark1, both edges and the fill use the same theme index, 4. The
			// Bottom edge has tint 0, while the Horizontal edge and the fill share tint
			// -0.499984740745262.
			var headerRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0d, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the header format for the following element.
			differentialFormats.AddDefaultStyle(headerRow);

			// HeaderRow element at the slot just filled.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.HeaderRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Total row: the same bold font and fill as the header row, without borders, so
			// AppliedFlags omits Border.
			var totalRow = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill
			};

			// Registers the total-row format.
			differentialFormats.AddDefaultStyle(totalRow);

			// TotalRow element indexed from the updated count.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.TotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Stripe fill with tint 0.399975585192419 on theme 4. The same color is used for the
			// first row subheading's Top and Bottom edges below.
			var secondRowStripe = new CellFormat3()
			{
				AppliedFlags = StyleParts.Fill,
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the stripe fill.
			differentialFormats.AddDefaultStyle(secondRowStripe);

			// SecondRowStripe element, registered even though ShowRowStripes is false on this
			// definition.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Column stripe: Left and Right edges in the whole-table line color. Only
			// StyleParts.Border is applied.
			var secondColumnStripe = new CellFormat3()
			{
				Border = new CellBorders()
				{
					LeftBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					RightBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Left | BorderEdges.Right
				},
				AppliedFlags = StyleParts.Border
			};

			// Registers the column-stripe borders.
			differentialFormats.AddDefaultStyle(secondColumnStripe);

			// SecondColumnStripe element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondColumnStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First subtotal row: a bold font and a Bottom edge. This edge uses the whole-table
			// line color, whereas Dark1's subtotal edge reuses the stripe tint instead.
			var firstSubtotalRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the subtotal format.
			differentialFormats.AddDefaultStyle(firstSubtotalRow);

			// FirstSubtotalRow element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstSubtotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First row subheading: Top and Bottom edges in the stripe color, a fill in the
			// whole-table line color and a bold font. All three parts appear in AppliedFlags.
			var firstRowSubheading = new CellFormat3()
			{
				Border = new CellBorders()
				{
					TopBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the first-subheading format.
			differentialFormats.AddDefaultStyle(firstRowSubheading);

			// FirstRowSubheading element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Second row subheading: a bold font only, with no fill or edges.
			var secondRowSubheading = new CellFormat3()
			{
				AppliedFlags = StyleParts.Font,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the second-subheading format.
			differentialFormats.AddDefaultStyle(secondRowSubheading);

			// SecondRowSubheading element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field labels: the header's fill color and bold font, with a Horizontal edge of
			// the same color.
			var pageFieldLabels = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the label format.
			differentialFormats.AddDefaultStyle(pageFieldLabels);

			// PageFieldLabels element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldLabels,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field values: identical to the labels except that the font flags only Color, so
			// the text is not bold.
			var pageFieldValues = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 4, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the tenth format for this definition.
			differentialFormats.AddDefaultStyle(pageFieldValues);

			// PageFieldValues element, the last one appended.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldValues,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});
			// Returns the definition, whose ten DxfIndex values refer to differentialFormats.
			return tableStyle;
		}

		/// <summary>
		/// Structurally identical to CreatePivotStyleDark2: the same tints, element order, flags
		/// and font colors. The only change is that each fill and border color uses theme index 5
		/// where that method uses 4. No code is shared between the two, so a structural edit has to
		/// be made in both to keep them alike.
		/// </summary>
		private TableStyleDefinition CreatePivotStyleDark3()
		{
			// Only the name distinguishes this definition's header from the other two.
			var tableStyle = new TableStyleDefinition()
			{
				Name = "PivotStyleDark3",
				IsPivot = true,
				ShowRowStripes = false
			};

			// Whole-table format: a theme 1 font, a theme 5 fill with tint 0.599993896298105, and
			// a Horizontal line with tint 0.799981688894314.
			var wholeTable = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.599993896298105, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				}
			};

			// Font, Fill and Border are applied, matching the three sub-objects.
			wholeTable.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;

			// Registers the base format before its element reads the count.
			differentialFormats.AddDefaultStyle(wholeTable);

			// WholeTable element: DxfIndex is the count minus one, the slot just filled.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.WholeTable,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Header row: a Bottom edge in theme 5 at tint 0, and a Horizontal edge and fill at
			// tint -0.499984740745262, with a bold font.
			var headerRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0d, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom | BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the header format.
			differentialFormats.AddDefaultStyle(headerRow);

			// HeaderRow element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.HeaderRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Total row: the header's fill and bold font, without borders.
			var totalRow = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill
			};

			// Registers the total-row format.
			differentialFormats.AddDefaultStyle(totalRow);

			// TotalRow element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.TotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Stripe fill at tint 0.399975585192419, reused below for the first subheading's
			// edges.
			var secondRowStripe = new CellFormat3()
			{
				AppliedFlags = StyleParts.Fill,
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the stripe fill.
			differentialFormats.AddDefaultStyle(secondRowStripe);

			// SecondRowStripe element, added although ShowRowStripes is false.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Column stripe: Left and Right edges in the whole-table line color, with Border alone
			// applied.
			var secondColumnStripe = new CellFormat3()
			{
				Border = new CellBorders()
				{
					LeftBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					RightBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Left | BorderEdges.Right
				},
				AppliedFlags = StyleParts.Border
			};

			// Registers the column-stripe format.
			differentialFormats.AddDefaultStyle(secondColumnStripe);

			// SecondColumnStripe element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondColumnStripe,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First subtotal row: a bold font and a Bottom edge in the whole-table line color.
			var firstSubtotalRow = new CellFormat3()
			{
				Border = new CellBorders()
				{
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the subtotal format.
			differentialFormats.AddDefaultStyle(firstSubtotalRow);

			// FirstSubtotalRow element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstSubtotalRow,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// First row subheading: edges in the stripe color, a fill in the line color and a bold
			// font.
			var firstRowSubheading = new CellFormat3()
			{
				Border = new CellBorders()
				{
					TopBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					BottomBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Top | BorderEdges.Bottom
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the first-subheading format.
			differentialFormats.AddDefaultStyle(firstRowSubheading);

			// FirstRowSubheading element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.FirstRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Second row subheading: a bold font only.
			var secondRowSubheading = new CellFormat3()
			{
				AppliedFlags = StyleParts.Font,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 1, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				}
			};

			// Registers the second-subheading format.
			differentialFormats.AddDefaultStyle(secondRowSubheading);

			// SecondRowSubheading element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.SecondRowSubheading,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field labels: the header's fill and bold font, plus a Horizontal edge.
			var pageFieldLabels = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the label format.
			differentialFormats.AddDefaultStyle(pageFieldLabels);

			// PageFieldLabels element.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldLabels,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});

			// Page field values: the same as the labels but not bold, since only FontParts.Color
			// is flagged.
			var pageFieldValues = new CellFormat3()
			{
				Border = new CellBorders()
				{
					HorizontalBorder = new BorderEdge()
					{
						LineStyle = BorderLineStyle.Thin,
						Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
						PartFlags = BorderParts.All
					},
					EdgeFlags = BorderEdges.Horizontal
				},
				AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border,
				Font = new FontStyle2()
				{
					Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = 0d, Flags = ColorParts.All },
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 5, Tint = -0.499984740745262, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Registers the last format; this method has now made ten AddDefaultStyle calls.
			differentialFormats.AddDefaultStyle(pageFieldValues);

			// PageFieldValues element, the tenth entry.
			tableStyle.Elements.Add(new TableStyleElement2(workbook, true)
			{
				ElementType = TableStyleElementType.PageFieldValues,
				DxfIndex = differentialFormats.DefaultStyleCount - 1
			});
			// Returns the definition. Its indices stay valid only while differentialFormats keeps
			// these formats at the same positions.
			return tableStyle;
		}
    }
}
