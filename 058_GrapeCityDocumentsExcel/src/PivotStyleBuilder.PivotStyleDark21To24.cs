/*
 * Builds four pivot table style definitions, PivotStyleDark21 through PivotStyleDark24, as part of
 * the partial PivotStyleBuilder class. Each method creates a TableStyleDefinition marked as a
 * pivot style with row stripes switched off. For each styled pivot area it builds a CellFormat3
 * from theme colors, fonts, solid fills and thin or medium borders, and registers it with the
 * class's differentialFormats through AddDefaultStyle. It then adds a TableStyleElement2, built
 * with the class's workbook, whose DxfIndex is read from DefaultStyleCount right after that add.
 * Each format's add and its element creation must therefore stay paired and in that order.
 */
namespace GrapeCity.Documents.Excel;

internal partial class PivotStyleBuilder
{
	/// <summary>
	/// Builds PivotStyleDark21 with eleven elements. Theme color 9 colors the whole table's font
	/// and fill, and the header and total rows use bold theme-0 text on a theme-1 fill. The stripe,
	/// subtotal-column and column-subheading areas are drawn with thin borders in theme 9 at tint
	/// about 0.4. Under the SpreadsheetML theme-tint convention, a positive tint such as
	/// 0.799981688894314 (about 0.8) lightens the theme color toward white, and a negative tint
	/// darkens it.
	/// </summary>
	private TableStyleDefinition CreatePivotStyleDark21()
	{
		/* PivotStyleDark21 */
		TableStyleDefinition config = new TableStyleDefinition() {
			ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark21",
		};

		/* Whole table */
		CellFormat3 format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Font | StyleParts.Fill,
		};
		// Registers the whole-table format. The element below takes DefaultStyleCount - 1 as its
		// DxfIndex, which is the position of this entry if AddDefaultStyle appends one entry. For
		// example, with 40 default styles already present the count becomes 41 and DxfIndex is 40.
		// Any other AddDefaultStyle call placed between this add and the element would make the
		// element point at the wrong format.
		differentialFormats.AddDefaultStyle(format);
		// The element links the WholeTable area to the format only by index; it does not hold the
		// CellFormat3 itself, so that index is the only link between them.
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable,
		});

		/* Header row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Font | StyleParts.Fill,
		};
		// The header row uses bold theme-0 text on a solid theme-1 fill. The format's AppliedFlags
		// name only Font and Fill, so this format sets no borders.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow,
		});

		/* Total row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Font | StyleParts.Fill,
		};
		// The total row settings match the header row exactly. It still gets its own registered
		// entry, so HeaderRow and TotalRow end up with distinct, consecutive DxfIndex values.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow,
		});

		/* First row stripe */
		CellFormat3 rowStripeFormat;
		{
			// The first row stripe is border-only. AppliedFlags names just Border, so this format
			// marks no font or fill as applied.
			rowStripeFormat = new CellFormat3();
			rowStripeFormat.AppliedFlags = StyleParts.Border;
			CellFormat3 rowStripeTarget = rowStripeFormat;
			CellBorders rowStripeBorders = new CellBorders();
			{
				// A single edge variable is used for both sides, but a new BorderEdge is created
				// before each side is filled in.
				BorderEdge edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				// The edge color is theme 9 at tint about 0.4, the same lightened shade used by
				// every thin border in this style.
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				// PartFlags = All marks every part of the edge, including the line style and color
				// just assigned, as set.
				edge.PartFlags = BorderParts.All;
				rowStripeBorders.TopBorder = edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				rowStripeBorders.BottomBorder = edge;
				// EdgeFlags records which sides hold an edge. Only Top and Bottom are listed here,
				// matching the two sides assigned above; left and right stay unset for row
				// stripes.
				rowStripeBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
			}
			rowStripeTarget.Border = rowStripeBorders;
		}
		// format now refers to the stripe format, which is what the following AddDefaultStyle
		// registers.
		format = rowStripeFormat;
		differentialFormats.AddDefaultStyle(format);
		// With the three earlier adds in this method, this element's index is three above the
		// whole-table element's index.
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowStripe,
		});

		/* First column stripe */
		CellFormat3 columnStripeFormat;
		{
			// The first column stripe mirrors the row stripe, using left and right edges in place
			// of top and bottom. Its AppliedFlags again name only Border.
			columnStripeFormat = new CellFormat3();
			columnStripeFormat.AppliedFlags = StyleParts.Border;
			CellFormat3 columnStripeTarget = columnStripeFormat;
			CellBorders columnStripeBorders = new CellBorders();
			{
				BorderEdge edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				// The left and right edges use identical settings but are built as separate
				// BorderEdge instances.
				columnStripeBorders.LeftBorder = edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				columnStripeBorders.RightBorder = edge;
				// Only Left and Right are flagged, so a column stripe draws vertical lines on each
				// side of the column and nothing above or below.
				columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
			}
			columnStripeTarget.Border = columnStripeBorders;
		}
		format = columnStripeFormat;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnStripe,
		});

		/* First subtotal column */
		CellFormat3 subtotalColumnFormat;
		{
			// The first subtotal column combines a solid fill in theme 9 darkened to tint about
			// -0.25 with a full thin box border. Unlike the formats before it, AppliedFlags is not
			// set in the initializer.
			subtotalColumnFormat = new CellFormat3() {
				Fill = new PatternFillStyle() {
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() {
						Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All,
					},
					Foreground = new ExcelColor() {
						Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All,
					},
					Flags = FillParts.All,
				},
			};
			CellFormat3 subtotalColumnTarget = subtotalColumnFormat;
			CellBorders subtotalColumnBorders = new CellBorders();
			{
				BorderEdge edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				// All four sides get the same thin lightened theme-9 line. Each side is built as
				// its own BorderEdge.
				subtotalColumnBorders.TopBorder = edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				subtotalColumnBorders.BottomBorder = edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				subtotalColumnBorders.LeftBorder = edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				subtotalColumnBorders.RightBorder = edge;
				// All four edge flags are set, matching the four sides assigned above.
				subtotalColumnBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right | BorderEdges.Top | BorderEdges.Bottom;
			}
			subtotalColumnTarget.Border = subtotalColumnBorders;
			// AppliedFlags is set only after the fill and border are attached. It names Fill and
			// Border but not Font, because this format carries no font.
			subtotalColumnFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
		}
		// The subtotal column format is registered next, becoming the sixth entry added by this
		// method.
		format = subtotalColumnFormat;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalColumn,
		});

		/* First subtotal row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first subtotal row format carries only a bold theme-0 font. Its AppliedFlags name
		// Font alone, so it sets no fill or border.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow,
		});

		/* First column subheading */
		CellFormat3 subheadingFormat;
		{
			// The first column subheading is border-only, with just a bottom edge.
			subheadingFormat = new CellFormat3();
			subheadingFormat.AppliedFlags = StyleParts.Border;
			CellFormat3 subheadingTarget = subheadingFormat;
			CellBorders subheadingBorders = new CellBorders();
			{
				BorderEdge edge;
				edge = new BorderEdge();
				edge.LineStyle = BorderLineStyle.Thin;
				edge.Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All,
				};
				edge.PartFlags = BorderParts.All;
				// Only BottomBorder is assigned, and EdgeFlags below lists Bottom alone to match.
				subheadingBorders.BottomBorder = edge;
				subheadingBorders.EdgeFlags = BorderEdges.Bottom;
			}
			subheadingTarget.Border = subheadingBorders;
		}
		format = subheadingFormat;
		// This registers the subheading border format; the element then refers to it as
		// FirstColumnSubheading.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumnSubheading,
		});

		/* First row subheading */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 9, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Font | StyleParts.Fill,
		};
		// The first row subheading puts bold theme-0 text on the same darkened theme-9 fill used
		// by the subtotal column. It has no border.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading,
		});

		/* Second row subheading */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second row subheading repeats the first subtotal row's font-only format but is
		// registered as its own entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading,
		});

		/* Page field labels */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The page field labels also use the bold theme-0 font alone, with no fill or border.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels,
		});

		// Returns the definition holding eleven elements. Their DxfIndex values are consecutive,
		// provided each AddDefaultStyle call raises DefaultStyleCount by exactly one.
		return config;
	}

	/// <summary>
	/// Builds PivotStyleDark22 with twelve elements. Theme 0 at negative tints colors the body font
	/// and fill, with thin theme-0 vertical lines inside the table. The header, first column and
	/// page field labels share a theme-1 fill at tint about 0.5. Medium theme-0 edges sit under the
	/// header and above the total row. Dark23 and Dark24 follow the same element layout with
	/// different theme indexes.
	/// </summary>
	private TableStyleDefinition CreatePivotStyleDark22()
	{
		/* PivotStyleDark22 */
		TableStyleDefinition config = new TableStyleDefinition() {
			ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark22",
		};

		/* Whole table */
		CellFormat3 format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.499984740745262, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.499984740745262, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The whole-table format here includes a border, so its AppliedFlags are left out of the
		// initializer and set once all three parts exist.
		CellFormat3 wholeTableTarget = format;
		CellBorders wholeTableBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			// Only the vertical edge is assigned, so the whole table gets thin lines between its
			// cells in the vertical direction and no outer frame.
			wholeTableBorders.VerticalBorder = edge;
			// EdgeFlags lists Vertical alone, matching the single edge assigned.
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
		}
		wholeTableTarget.Border = wholeTableBorders;
		// AppliedFlags now lists Font, Fill and Border, matching the three parts set on this
		// format. Leaving out Border would mark the vertical lines as not applied.
		format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
		// The whole-table format is registered first. Every later element in this method therefore
		// gets a higher index.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable,
		});

		/* Header row */
		CellFormat3 headerFormat = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The header row fill is theme 1 at tint about 0.5. The format has no font part, so header
		// text keeps whatever font the whole-table format gives.
		CellFormat3 headerTarget = headerFormat;
		CellBorders headerBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			// The header's bottom edge is Medium, heavier than the whole table's Thin vertical
			// lines, so it separates the header from the body.
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
		}
		headerTarget.Border = headerBorders;
		// The header's AppliedFlags name Fill and Border only, since no font was set.
		headerFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
		// format is repointed to headerFormat so that the following add registers the header
		// format.
		format = headerFormat;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow,
		});

		/* Total row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
		};
		// The total row has a bold theme-0 font and a medium top edge but no fill. Its flags are
		// set after the border is attached.
		CellFormat3 totalTarget = format;
		CellBorders totalBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			totalBorders.TopBorder = edge;
			// Only Top is flagged, so the total row draws a single medium line above itself.
			totalBorders.EdgeFlags = BorderEdges.Top;
		}
		totalTarget.Border = totalBorders;
		// AppliedFlags is Font plus Border, matching the two parts this format carries.
		format.AppliedFlags = StyleParts.Font | StyleParts.Border;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow,
		});

		/* First column */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The first column reuses the header's theme-1 fill at tint about 0.5, with no font or
		// border.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn,
		});

		/* Second row stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// Only the second row stripe gets a format in this style, with no first-stripe element.
		// Its fill is theme 0 at tint about -0.45.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe,
		});

		/* Second column stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.449995422223579, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The second column stripe uses the same fill as the second row stripe, as a separate
		// registered entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe,
		});

		/* First header cell */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first header cell gets only a bold theme-0 font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstHeaderCell,
		});

		/* Subtotal1 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first subtotal row font uses the same theme-0 color at tint about -0.15 as the
		// whole-table font, with bold added.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow,
		});

		/* Subtotal2 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second subtotal row switches to theme 1 at tint 0, in bold, with no fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow,
		});

		/* Row SubHeading */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first row subheading gets a bold theme-0 font only, and this format is registered as
		// its own entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading,
		});

		/* Row SubHeading 2 */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second row subheading repeats the first row subheading's format as a separate entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading,
		});

		/* Page Field Labels */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 1, Tint = 0.499984740745262, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The page field labels use the header's theme-1 fill at tint about 0.5 and no font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels,
		});

		// Returns the definition holding twelve elements, one per registered format, in the order
		// the adds were made.
		return config;
	}

	/// <summary>
	/// Builds PivotStyleDark23 with the same twelve-element layout as Dark22, but theme 4 drives
	/// the body, header, first column, stripes and page field labels. One difference beyond color:
	/// its first subtotal row font is not bold.
	/// </summary>
	private TableStyleDefinition CreatePivotStyleDark23()
	{
		/* PivotStyleDark23 */
		TableStyleDefinition config = new TableStyleDefinition() {
			ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark23",
		};

		/* Whole table */
		CellFormat3 format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The whole-table format has theme 4 at tint 0 as its solid fill and theme 4 at tint about
		// 0.8 for text. It gets a thin theme-0 vertical border attached below.
		CellFormat3 wholeTableTarget = format;
		CellBorders wholeTableBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			wholeTableBorders.VerticalBorder = edge;
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
		}
		wholeTableTarget.Border = wholeTableBorders;
		// All three parts are flagged only after the border is attached, as in Dark22.
		format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable,
		});

		/* Header row */
		CellFormat3 headerFormat = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The header fill is theme 4 darkened to tint about -0.25. The medium theme-0 bottom edge
		// is built next.
		CellFormat3 headerTarget = headerFormat;
		CellBorders headerBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
		}
		headerTarget.Border = headerBorders;
		// The header's AppliedFlags name Fill and Border; no header font is set in this style.
		headerFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
		format = headerFormat;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow,
		});

		/* Total row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
		};
		// The total row is bold theme-0 text with a medium theme-0 top edge. It has no fill.
		CellFormat3 totalTarget = format;
		CellBorders totalBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			totalBorders.TopBorder = edge;
			totalBorders.EdgeFlags = BorderEdges.Top;
		}
		totalTarget.Border = totalBorders;
		// AppliedFlags names Font and Border, leaving out Fill, which this format does not set.
		format.AppliedFlags = StyleParts.Font | StyleParts.Border;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow,
		});

		/* First column */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The first column shares the header's darkened theme-4 fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn,
		});

		/* Second row stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The second row stripe uses theme 4 lightened to tint about 0.4.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe,
		});

		/* Second column stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The second column stripe uses the same fill as the row stripe, as a separate entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe,
		});

		/* First header cell */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first header cell gets only a bold theme-0 font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstHeaderCell,
		});

		/* Subtotal1 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = 0.799981688894314, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first subtotal row is not bold here. Font Flags are Color alone, so Bold is neither
		// assigned nor marked as set, and only the theme-4 color at tint about 0.8 applies.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow,
		});

		/* Subtotal2 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second subtotal row uses a bold theme-0 font and carries no fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow,
		});

		/* Row SubHeading */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first row subheading format is a bold theme-0 font only.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading,
		});

		/* Row SubHeading 2 */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second row subheading gets the same bold theme-0 font as a separate entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading,
		});

		/* Page Field Labels */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 4, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The page field labels take the header's darkened theme-4 fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels,
		});

		// Returns the twelve-element definition.
		return config;
	}

	/// <summary>
	/// Builds PivotStyleDark24, which repeats Dark23's structure, flags and tints with theme 5 in
	/// place of theme 4. The theme-0 borders and bold theme-0 fonts are unchanged.
	/// </summary>
	private TableStyleDefinition CreatePivotStyleDark24()
	{
		/* PivotStyleDark24 */
		TableStyleDefinition config = new TableStyleDefinition() {
			ShowRowStripes = false, IsPivot = true, Name = "PivotStyleDark24",
		};

		/* Whole table */
		CellFormat3 format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The body fill is theme 5 at tint 0 and the text is theme 5 at tint about 0.8, with thin
		// theme-0 vertical lines added below.
		CellFormat3 wholeTableTarget = format;
		CellBorders wholeTableBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Thin;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			wholeTableBorders.VerticalBorder = edge;
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
		}
		wholeTableTarget.Border = wholeTableBorders;
		// Font, Fill and Border are flagged together once the vertical border is in place.
		format.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.WholeTable,
		});

		/* Header row */
		CellFormat3 headerFormat = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
		};
		// The header fill is theme 5 at tint about -0.25 and gets a medium theme-0 bottom edge.
		CellFormat3 headerTarget = headerFormat;
		CellBorders headerBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
		}
		headerTarget.Border = headerBorders;
		// The header's AppliedFlags are Fill and Border.
		headerFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
		format = headerFormat;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.HeaderRow,
		});

		/* Total row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
		};
		// The total row pairs bold theme-0 text with a medium theme-0 top edge.
		CellFormat3 totalTarget = format;
		CellBorders totalBorders = new CellBorders();
		{
			BorderEdge edge;
			edge = new BorderEdge();
			edge.LineStyle = BorderLineStyle.Medium;
			edge.Color = new ExcelColor() {
				Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
			};
			edge.PartFlags = BorderParts.All;
			totalBorders.TopBorder = edge;
			totalBorders.EdgeFlags = BorderEdges.Top;
		}
		totalTarget.Border = totalBorders;
		// The total row's AppliedFlags are Font and Border; no fill is set.
		format.AppliedFlags = StyleParts.Font | StyleParts.Border;
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.TotalRow,
		});

		/* First column */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The first column uses the header's darkened theme-5 fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstColumn,
		});

		/* Second row stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The second row stripe uses theme 5 at tint about 0.4.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowStripe,
		});

		/* Second column stripe */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.399975585192419, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The second column stripe uses the same fill as the second row stripe.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondColumnStripe,
		});

		/* First header cell */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first header cell gets only a bold theme-0 font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstHeaderCell,
		});

		/* Subtotal1 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = 0.799981688894314, Flags = ColorParts.All,
				},
				Flags = FontParts.Color,
			},
			AppliedFlags = StyleParts.Font,
		};
		// As in Dark23, the first subtotal row is non-bold theme-5 text at tint about 0.8, and
		// only the color is flagged.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstSubtotalRow,
		});

		/* Subtotal2 Row */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second subtotal row uses a bold theme-0 font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondSubtotalRow,
		});

		/* Row SubHeading */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The first row subheading uses a bold theme-0 font.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.FirstRowSubheading,
		});

		/* Row SubHeading 2 */
		format = new CellFormat3() {
			Font = new FontStyle2() {
				Bold = true,
				Color = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 0, Tint = 0, Flags = ColorParts.All,
				},
				Flags = FontParts.Color | FontParts.Bold,
			},
			AppliedFlags = StyleParts.Font,
		};
		// The second row subheading repeats the same bold font as its own entry.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.SecondRowSubheading,
		});

		/* Page Field Labels */
		format = new CellFormat3() {
			Fill = new PatternFillStyle() {
				PatternType = FillPattern.Solid,
				Background = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Foreground = new ExcelColor() {
					Kind = ColorKind.Theme, Value = 5, Tint = -0.249977111117893, Flags = ColorParts.All,
				},
				Flags = FillParts.All,
			},
			AppliedFlags = StyleParts.Fill,
		};
		// The page field labels reuse the darkened theme-5 header fill.
		differentialFormats.AddDefaultStyle(format);
		config.Elements.Add(new TableStyleElement2(workbook, true) {
			DxfIndex = differentialFormats.DefaultStyleCount - 1, ElementType = TableStyleElementType.PageFieldLabels,
		});

		// Returns the twelve-element definition, its DxfIndex values following the order of the
		// adds above.
		return config;
	}
}
