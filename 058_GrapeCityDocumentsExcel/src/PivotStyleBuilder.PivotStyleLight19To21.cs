/*
 * Builds three built-in pivot table styles that differ only in one theme colour index. Each style
 * is made by registering eleven differential cell formats with the builder's shared
 * differentialFormats collection and adding one TableStyleElement2 per format to a new
 * TableStyleDefinition. Every element finds its format through DefaultStyleCount - 1, read right
 * after the matching AddDefaultStyle call. The add-then-reference order inside each block must
 * therefore be kept, and no other format may be added in between. All colours are theme colours: a
 * per-style index (7, 8 or 9) for header, total, subtotal, subheading and page-field colours, and
 * index 0 with a negative tint for stripes and subtotal columns.
 */
using System;
using System.Linq;

using System.Drawing;

using static System.FormattableString;

namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		/// <summary>
		/// Returns the Light19 definition. If DefaultStyleCount is N on entry, the header element
		/// points at format N and the page-field values element at N + 10, because the eleven
		/// formats are appended in the same order as the elements. This relies on AddDefaultStyle
		/// raising DefaultStyleCount by one per call, as every DxfIndex read here assumes.
		/// </summary>
		private TableStyleDefinition BuildPivotStyleLight19()
		{
			// ShowRowStripes is false here even though a FirstRowStripe element is registered
			// further down. IsPivot marks the definition as a pivot style, and Name carries the
			// built-in style name as text.
			TableStyleDefinition style = new TableStyleDefinition
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleLight19"
			};

			// Header row: bold text in theme colour 1 with zero tint, over a solid fill of theme
			// colour 7 with a tint near 0.8. A positive tint lightens toward white, so this fill
			// is paler than the 0.4-tinted rule added below. Background and Foreground are given
			// the same colour, so the solid fill looks the same whichever of the two a consumer
			// reads.
			CellFormat3 headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			// Only the bottom edge is flagged, so the header gets a single thin rule beneath it.
			// The rule uses theme 7 at a tint near 0.4, which is darker than the 0.8-tinted fill
			// above it, so the line stays distinct from the fill.
			CellBorders headerBorders = new CellBorders();
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			headerBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			headerFormat.Border = headerBorders;
			// AppliedFlags names which of the assigned parts this format applies. Font, Fill and
			// Border are all set above, and each has its flag here. The border is attached on the
			// previous line, before the format is registered, so the registered format already
			// carries it.
			headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			// Appends the header format to the builder-wide collection. The DxfIndex read in the
			// next statement depends on this call having just run.
			this.differentialFormats.AddDefaultStyle(headerFormat);

			// DefaultStyleCount - 1 selects the format added by the previous statement. For
			// example, if the count was 4 before the add, it is 5 after, and the header element
			// gets index 4. Reading the count before the add, or adding another format in between,
			// would point the element at the wrong format.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});

			// The total row matches the header exactly in font and fill. Only its border edge
			// differs.
			CellFormat3 totalFormat;
			totalFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};
			CellBorders totalBorders = new CellBorders();
			// The total row's thin rule sits on the top edge rather than the bottom, so it divides
			// the totals from the rows above. Its colour and tint are the same as the header rule.
			totalBorders.EdgeFlags = BorderEdges.Top;
			totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			totalFormat.Border = totalBorders;
			totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(totalFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});

			// First row stripe is a fill-only format built inline: theme colour 0 with a negative
			// tint of about -0.15, which darkens it. Only StyleParts.Fill is applied, so this
			// element sets no font or border.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			// This is the element for the row stripe just registered. Its index is one above the
			// total row's index.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// The column stripe uses the same darkened theme 0 fill as the row stripe, and also
			// gets vertical rules on both sides.
			CellFormat3 columnStripeFormat;
			columnStripeFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders columnStripeBorders = new CellBorders();
			// Left and Right are OR-ed together in EdgeFlags, and each edge gets its own
			// BorderEdge below. The rule tint of about -0.25 is darker than the -0.15 fill, so the
			// rules stand apart from the stripe.
			columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
			columnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			columnStripeBorders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			columnStripeFormat.Border = columnStripeBorders;
			// Font is left out of both the format and its flags. This element changes only fill
			// and borders.
			columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(columnStripeFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});

			// The first subtotal column is the same fill-only format as the row stripe. It is
			// registered as its own entry rather than reusing the stripe's index, so each element
			// owns a separate format slot.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalColumn
			});
			// The first subtotal row has no fill. It is bold theme colour 1 text framed by rules
			// above and below.
			CellFormat3 subtotalRowFormat;
			subtotalRowFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders subtotalRowBorders = new CellBorders();
			// The top and bottom rules use theme 7 at tint 0, the untinted theme colour. That
			// makes them darker than the 0.4-tinted rules of the header, total row and
			// subheadings.
			subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
			subtotalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			subtotalRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			subtotalRowFormat.Border = subtotalRowBorders;
			// No Fill was assigned and Fill is not in AppliedFlags, so this element changes only
			// font and borders.
			subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(subtotalRowFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});

			// Second subtotal row: bold text only, with no border and no fill, registered inline
			// with StyleParts.Font as its only flag.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			// The first row subheading keeps the bold font and takes a single bottom rule in the
			// 0.4-tinted theme 7. This is the same rule as the header row, but without its fill.
			CellFormat3 rowSubheadingFormat;
			rowSubheadingFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders rowSubheadingBorders = new CellBorders();
			rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
			rowSubheadingBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			rowSubheadingFormat.Border = rowSubheadingBorders;
			rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(rowSubheadingFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});

			// The second row subheading repeats the bold-only format of the second subtotal row as
			// a separate entry with its own index.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});
			// Page-field labels use the same fill and bottom rule as the header, but have no font
			// part. This element sets no font for label text.
			CellFormat3 pageLabelFormat;
			pageLabelFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageLabelBorders = new CellBorders();
			pageLabelBorders.EdgeFlags = BorderEdges.Bottom;
			pageLabelBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageLabelFormat.Border = pageLabelBorders;
			pageLabelFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageLabelFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});

			// Page-field values get a format identical to the labels, registered separately so the
			// two elements have distinct indices. With the count at N on entry, labels get N + 9
			// and values get N + 10.
			CellFormat3 pageValueFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageValueBorders = new CellBorders();
			pageValueBorders.EdgeFlags = BorderEdges.Bottom;
			pageValueBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 7, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageValueFormat.Border = pageValueBorders;
			pageValueFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageValueFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});

			// The returned definition holds eleven elements. Each element refers to its format by
			// DxfIndex into differentialFormats, so the definition is only meaningful together
			// with that collection.
			return style;
		}

		/// <summary>
		/// Light20 repeats Light19 step for step. The only change is theme colour 8 in place of 7
		/// in every header, total, subtotal, subheading and page-field colour. The theme 0 stripe
		/// and subtotal-column colours stay the same. Its eleven formats are appended after
		/// whatever the collection already holds.
		/// </summary>
		private TableStyleDefinition BuildPivotStyleLight20()
		{
			// Same flags as Light19; only Name differs.
			TableStyleDefinition style = new TableStyleDefinition
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleLight20"
			};

			// The header fill uses theme 8 at a tint near 0.8. The font is the same bold theme 1
			// text as in Light19.
			CellFormat3 headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};

			CellBorders headerBorders = new CellBorders();
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			// The bottom rule uses theme 8 at a tint near 0.4, darker than the header fill.
			headerBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			headerFormat.Border = headerBorders;
			headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(headerFormat);

			// If Light19 was built first on a collection that started empty, its formats occupy
			// indices 0 to 10. This header element then gets DxfIndex 11.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});

			CellFormat3 totalFormat;
			totalFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};
			CellBorders totalBorders = new CellBorders();
			totalBorders.EdgeFlags = BorderEdges.Top;
			// The total row's top rule uses theme 8 at a tint near 0.4, matching the header rule.
			totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			totalFormat.Border = totalBorders;
			totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(totalFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});

			// The row-stripe fill stays on theme 0 with a tint of about -0.15, identical to
			// Light19.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			CellFormat3 columnStripeFormat;
			columnStripeFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders columnStripeBorders = new CellBorders();
			// The column stripe's left and right rules use theme 0 at a tint of about -0.25,
			// unchanged from Light19.
			columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
			columnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			columnStripeBorders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			columnStripeFormat.Border = columnStripeBorders;
			columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(columnStripeFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});

			// The subtotal column again gets its own copy of the stripe fill. In the running
			// example this becomes index 15.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalColumn
			});
			CellFormat3 subtotalRowFormat;
			subtotalRowFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders subtotalRowBorders = new CellBorders();
			subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
			// The subtotal row rules use untinted theme 8 above and below.
			subtotalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			subtotalRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			subtotalRowFormat.Border = subtotalRowBorders;
			subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(subtotalRowFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});

			// Second subtotal row: a bold-only format, with no fill or border flags.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			CellFormat3 rowSubheadingFormat;
			rowSubheadingFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders rowSubheadingBorders = new CellBorders();
			rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
			// The row subheading's bottom rule uses theme 8 at a tint near 0.4, the same as this
			// style's header rule.
			rowSubheadingBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			rowSubheadingFormat.Border = rowSubheadingBorders;
			rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(rowSubheadingFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});

			// Second row subheading: a bold-only format, registered separately from the second
			// subtotal row.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});
			CellFormat3 pageLabelFormat;
			// The page-field labels fill uses theme 8 at a tint near 0.8, with a bottom rule at a
			// tint near 0.4.
			pageLabelFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageLabelBorders = new CellBorders();
			pageLabelBorders.EdgeFlags = BorderEdges.Bottom;
			pageLabelBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageLabelFormat.Border = pageLabelBorders;
			pageLabelFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageLabelFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});

			// Page-field values are identical to the labels, but take the next index.
			CellFormat3 pageValueFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageValueBorders = new CellBorders();
			pageValueBorders.EdgeFlags = BorderEdges.Bottom;
			pageValueBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 8, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageValueFormat.Border = pageValueBorders;
			pageValueFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageValueFormat);

			// Continuing the example, the page-field values element gets DxfIndex 21, the last of
			// Light20's eleven formats.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});

			// The definition's indices only line up with formats already added to
			// differentialFormats during this call.
			return style;
		}

		/// <summary>
		/// Light21 uses the same layout with theme colour 9 in place of 7. If Light19 and Light20
		/// were built first on a collection that started empty, Light21's formats run from index 22
		/// to 32.
		/// </summary>
		private TableStyleDefinition BuildPivotStyleLight21()
		{
			// Same flags as the other two styles; only Name differs.
			TableStyleDefinition style = new TableStyleDefinition
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleLight21"
			};

			// The header uses bold theme 1 text over a solid theme 9 fill at a tint near 0.8.
			CellFormat3 headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};
			CellBorders headerBorders = new CellBorders();
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			// The header's bottom rule uses theme 9 at a tint near 0.4.
			headerBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			headerFormat.Border = headerBorders;
			headerFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(headerFormat);

			// In the running example this header element gets DxfIndex 22.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});

			CellFormat3 totalFormat;
			totalFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			};
			CellBorders totalBorders = new CellBorders();
			totalBorders.EdgeFlags = BorderEdges.Top;
			// The total row's top rule uses theme 9 at a tint near 0.4.
			totalBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			totalFormat.Border = totalBorders;
			totalFormat.AppliedFlags = StyleParts.Font | StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(totalFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});

			// The row stripe is again the darkened theme 0 fill, unchanged across all three
			// styles.
			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			CellFormat3 columnStripeFormat;
			columnStripeFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders columnStripeBorders = new CellBorders();
			// The column stripe's vertical rules use theme 0 at a tint of about -0.25.
			columnStripeBorders.EdgeFlags = BorderEdges.Left | BorderEdges.Right;
			columnStripeBorders.LeftBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			columnStripeBorders.RightBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.249977111117893, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			columnStripeFormat.Border = columnStripeBorders;
			columnStripeFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(columnStripeFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});

			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 0, Tint = -0.149998474074526, Flags = ColorParts.All },
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			});
			// The subtotal column element points at its own fill-only copy, index 26 in the
			// running example.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalColumn
			});
			CellFormat3 subtotalRowFormat;
			subtotalRowFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders subtotalRowBorders = new CellBorders();
			subtotalRowBorders.EdgeFlags = BorderEdges.Top | BorderEdges.Bottom;
			// The subtotal row rules use untinted theme 9 above and below.
			subtotalRowBorders.TopBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };
			subtotalRowBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			subtotalRowFormat.Border = subtotalRowBorders;
			subtotalRowFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(subtotalRowFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});

			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			// The second subtotal row element refers to the bold-only format registered just
			// before it.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			CellFormat3 rowSubheadingFormat;
			rowSubheadingFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				}
			}; CellBorders rowSubheadingBorders = new CellBorders();
			rowSubheadingBorders.EdgeFlags = BorderEdges.Bottom;
			// The row subheading's bottom rule uses theme 9 at a tint near 0.4.
			rowSubheadingBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			rowSubheadingFormat.Border = rowSubheadingBorders;
			rowSubheadingFormat.AppliedFlags = StyleParts.Font | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(rowSubheadingFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});

			this.differentialFormats.AddDefaultStyle(new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All,
					},
					Flags = FontParts.Color | FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			});
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});
			CellFormat3 pageLabelFormat;
			// The page-field labels use a theme 9 fill at a tint near 0.8 with a 0.4-tinted bottom
			// rule.
			pageLabelFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageLabelBorders = new CellBorders();
			pageLabelBorders.EdgeFlags = BorderEdges.Bottom;
			pageLabelBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageLabelFormat.Border = pageLabelBorders;
			pageLabelFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageLabelFormat);

			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});

			// Page-field values are identical to the labels and registered last.
			CellFormat3 pageValueFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Foreground = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.799981688894314, Flags = ColorParts.All },
					Flags = FillParts.All
				}
			}; CellBorders pageValueBorders = new CellBorders();
			pageValueBorders.EdgeFlags = BorderEdges.Bottom;
			pageValueBorders.BottomBorder = new BorderEdge() { LineStyle = BorderLineStyle.Thin, Color = new ExcelColor() { Kind = ColorKind.Theme, Value = 9, Tint = 0.399975585192419, Flags = ColorParts.All }, PartFlags = BorderParts.All };

			pageValueFormat.Border = pageValueBorders;
			pageValueFormat.AppliedFlags = StyleParts.Fill | StyleParts.Border;
			this.differentialFormats.AddDefaultStyle(pageValueFormat);

			// This is the last element added. In the running example its DxfIndex is 32.
			style.Elements.Add(new TableStyleElement2(this.workbook, true)
			{
				DxfIndex = this.differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});

			// Like the other builders, this returns a definition whose indices are valid only
			// against the formats added during this call.
			return style;
		}
	}
}
