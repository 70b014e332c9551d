/*
 * Builds four built-in pivot table style definitions, PivotStyleMedium21 through
 * PivotStyleMedium24, as private methods of the PivotStyleBuilder partial class. Each method
 * creates a TableStyleDefinition and then, for every pivot area it styles, builds a CellFormat3 of
 * font, fill and border settings. It registers that format through
 * differentialFormats.AddDefaultStyle and adds a TableStyleElement2 whose DxfIndex points back at
 * the registration. The index is read as DefaultStyleCount - 1 right after each add, so the
 * add-then-element order must hold for every area. Every color is a theme color with a tint; the
 * formats stay in differentialFormats while the definition is returned to the caller.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel
{
	internal partial class PivotStyleBuilder
	{
		/// <summary>
		/// Builds PivotStyleMedium21 from thirteen elements, each backed by its own AddDefaultStyle
		/// call, so one call makes thirteen registrations. Nothing here checks whether the style or
		/// an equal format already exists, so calling the method twice registers every format
		/// twice. Fills and lines come from theme slot 9 at several tints; text comes from slots 0
		/// and 1.
		/// </summary>
		private TableStyleDefinition CreateMedium21Style()
		{
			// All four methods set ShowRowStripes false and IsPivot true and differ only in Name
			// and in the elements that follow.
			var style = new TableStyleDefinition()
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleMedium21"
			};
			// Base format for the whole pivot: font color from theme slot 1 at tint 0, over a
			// solid fill from slot 9 at tint 0.7999816888943144. Background and Foreground get the
			// same color, so a solid fill gives the same shade whichever of the two is read.
			// FontParts.Color marks the color as the only font setting given, so this element sets
			// no size, name or bold.
			var wholeTableFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var wholeTableTarget = wholeTableFormat;
			// The whole table gets thin left, right and vertical (inner column) lines, all from
			// slot 9 at tint 0.5999938962981048. That tint differs from the fill's
			// 0.7999816888943144, so the lines and the fill come from one theme slot but at
			// separate tints.
			var wholeTableBorders = new CellBorders();
			var edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.LeftBorder = edge;
			// A new BorderEdge is constructed for each side even though the settings match the
			// left edge exactly, so no single edge object is assigned to two sides.
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.RightBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.VerticalBorder = edge;
			// EdgeFlags names exactly the three edges assigned above. Top, bottom and horizontal
			// edges are neither assigned nor flagged, so the whole-table element leaves them
			// unspecified.
			wholeTableBorders.EdgeFlags = BorderEdges.Left
				| BorderEdges.Right
				| BorderEdges.Vertical;
			wholeTableTarget.Border = wholeTableBorders;
			// AppliedFlags is set only after Border is attached, and it lists all three parts this
			// format specifies: font, fill and border.
			wholeTableFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Fill
				| StyleParts.Border;
			// format is the one variable handed to AddDefaultStyle for every element; each later
			// step reassigns it, either to a fresh CellFormat3 or to a named format built with
			// borders.
			CellFormat3 format = wholeTableFormat;
			// Register the format, then read DefaultStyleCount - 1 as its index. For example, a
			// count of 7 right after this add gives the WholeTable element DxfIndex 6. Another
			// AddDefaultStyle call placed between these two statements would leave the element
			// pointing at a different format.
			differentialFormats.AddDefaultStyle(format);
			// Each element is built with the builder's workbook and true; ElementType chooses
			// which pivot area the format at DxfIndex styles.
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// The header row swaps the whole-table slots: font from slot 0 over a solid fill from
			// slot 1, both at tint 0. No border is attached, so AppliedFlags can be given in the
			// initializer and names only Font and Fill.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// The total row gets settings identical to the header row, but as a separate
			// CellFormat3 and a separate AddDefaultStyle call. The two elements therefore hold
			// different DxfIndex values.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// The first row stripe repeats the whole-table fill (slot 9, tint 0.7999816888943144)
			// and adds thin top and bottom lines from slot 9 at tint 0.5999938962981048. No Font
			// is created, and AppliedFlags leaves Font out.
			var rowStripeFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var rowStripeTarget = rowStripeFormat;
			var rowStripeBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			rowStripeBorders.TopBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			rowStripeBorders.BottomBorder = edge;
			// EdgeFlags matches the two edges assigned for the stripe, top and bottom; no side
			// lines are set.
			rowStripeBorders.EdgeFlags = BorderEdges.Top
				| BorderEdges.Bottom;
			rowStripeTarget.Border = rowStripeBorders;
			rowStripeFormat.AppliedFlags = StyleParts.Fill
				| StyleParts.Border;
			format = rowStripeFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowStripe
			});
			// The first column stripe mirrors the row stripe on the other axis. It uses the same
			// fill, with left and right lines in place of top and bottom.
			var columnStripeFormat = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var columnStripeTarget = columnStripeFormat;
			var columnStripeBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			columnStripeBorders.LeftBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			columnStripeBorders.RightBorder = edge;
			// Only left and right are flagged, matching the two assignments above.
			columnStripeBorders.EdgeFlags = BorderEdges.Left
				| BorderEdges.Right;
			columnStripeTarget.Border = columnStripeBorders;
			columnStripeFormat.AppliedFlags = StyleParts.Fill
				| StyleParts.Border;
			format = columnStripeFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumnStripe
			});
			// The first subtotal column uses font slot 1 over a slot 9 fill at tint
			// 0.5999938962981048, the tint the whole table uses for its lines. Its own lines step
			// further to 0.3999755851924192. Across the style the slot 9 tints run 0.79998 for the
			// table fill, 0.59999 for table lines and this fill, and 0.39998 for these lines.
			var subtotalColumnFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 9,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var subtotalColumnTarget = subtotalColumnFormat;
			var subtotalColumnBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.3999755851924192,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			subtotalColumnBorders.TopBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.3999755851924192,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			subtotalColumnBorders.LeftBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.3999755851924192,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			subtotalColumnBorders.RightBorder = edge;
			// Top, left and right edges are set and flagged; the bottom edge is left out of both
			// the assignments and EdgeFlags.
			subtotalColumnBorders.EdgeFlags = BorderEdges.Left
				| BorderEdges.Right
				| BorderEdges.Top;
			subtotalColumnTarget.Border = subtotalColumnBorders;
			// All three parts apply here, since this format carries a font, a fill and borders.
			subtotalColumnFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Fill
				| StyleParts.Border;
			format = subtotalColumnFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalColumn
			});
			// The first subtotal row has a bold slot 1 font and a single thin bottom line from
			// slot 9 at tint 0.5999938962981048. FontParts must name Bold as well as Color for the
			// Bold setting to be part of the format. No Fill is created.
			var subtotalRowFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				}
			};
			var subtotalRowTarget = subtotalRowFormat;
			var subtotalRowBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 9,
					Tint = 0.5999938962981048,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			subtotalRowBorders.BottomBorder = edge;
			// Only the bottom edge is flagged, matching the single assignment.
			subtotalRowBorders.EdgeFlags = BorderEdges.Bottom;
			subtotalRowTarget.Border = subtotalRowBorders;
			// AppliedFlags names Font and Border only, because no fill was given.
			subtotalRowFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Border;
			format = subtotalRowFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});
			// The second subtotal row keeps the bold slot 1 font but at tint 0.4999847407452621
			// instead of 0, and it has no bottom line, unlike the first subtotal row.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			// Row subheadings alternate by level. The first uses a bold slot 1 font at tint 0, the
			// second the same at tint 0.4999847407452621, and the third goes back to tint 0. Each
			// is font-only.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});
			// The second subheading level uses the 0.4999847407452621 tint, matching the second
			// subtotal row.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowSubheading
			});
			// The third subheading level repeats the first level's settings, again under its own
			// index.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.ThirdRowSubheading
			});
			// Page field labels get a CellFormat3 with no font or fill, only thin top and bottom
			// lines from slot 1 at tint 0. AppliedFlags is therefore Border alone.
			var pageLabelsFormat = new CellFormat3();
			var pageLabelsTarget = pageLabelsFormat;
			var pageLabelsBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 1,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			pageLabelsBorders.TopBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 1,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			pageLabelsBorders.BottomBorder = edge;
			pageLabelsBorders.EdgeFlags = BorderEdges.Top
				| BorderEdges.Bottom;
			pageLabelsTarget.Border = pageLabelsBorders;
			// AppliedFlags is Border alone, because this format has no font or fill.
			pageLabelsFormat.AppliedFlags = StyleParts.Border;
			format = pageLabelsFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});
			// Page field values repeat the label format setting for setting, again as a separate
			// format with its own index.
			var pageValuesFormat = new CellFormat3();
			var pageValuesTarget = pageValuesFormat;
			var pageValuesBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 1,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			pageValuesBorders.TopBorder = edge;
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 1,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			pageValuesBorders.BottomBorder = edge;
			pageValuesBorders.EdgeFlags = BorderEdges.Top
				| BorderEdges.Bottom;
			pageValuesTarget.Border = pageValuesBorders;
			pageValuesFormat.AppliedFlags = StyleParts.Border;
			format = pageValuesFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldValues
			});
			// The returned definition refers to its thirteen formats only by index into
			// differentialFormats, so those indexes mean something only against that collection.
			return style;
		}
		/// <summary>
		/// Builds PivotStyleMedium22 from ten elements. It draws fills from theme slot 0 at
		/// negative tints and text from slot 1. Unlike Medium21 it styles FirstColumn and the
		/// second row and column stripes. It has no first stripes, no subtotal column, only one
		/// subheading level and no page field values element.
		/// </summary>
		private TableStyleDefinition CreateMedium22Style()
		{
			var style = new TableStyleDefinition()
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleMedium22"
			};
			// For the whole table, text comes from slot 1 at tint 0.4999847407452621, over a solid
			// slot 0 fill at tint -0.1499984740745262.
			var wholeTableFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.1499984740745262,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.1499984740745262,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var wholeTableTarget = wholeTableFormat;
			var wholeTableBorders = new CellBorders();
			// The whole table gets only a vertical inner line, from slot 0 at tint 0, and
			// EdgeFlags names Vertical alone. No outer edges are set here, unlike Medium21.
			var edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.VerticalBorder = edge;
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
			wholeTableTarget.Border = wholeTableBorders;
			wholeTableFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Fill
				| StyleParts.Border;
			CellFormat3 format = wholeTableFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// The header row has a bold slot 1 font at tint 0.4999847407452621 and a thin bottom
			// line from slot 0. It has no fill, so AppliedFlags is Font and Border.
			var headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				}
			};
			var headerTarget = headerFormat;
			var headerBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			headerTarget.Border = headerBorders;
			headerFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Border;
			format = headerFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// The total row takes the header's bold font but not its bottom line, so only Font
			// applies.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// The first column adds a slot 0 fill at tint -0.2499771111178924 to the bold header
			// font. That tint differs from the whole table's -0.1499984740745262, so the two fills
			// differ.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// The second row stripe is fill-only and uses the same slot 0 tint -0.2499771111178924
			// fill as the first column. No FirstRowStripe element is added, so only the second
			// stripe carries a format of its own.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowStripe
			});
			// The second column stripe repeats the second row stripe's fill, as its own format
			// entry.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondColumnStripe
			});
			// The first and second subtotal rows and the first row subheading all get the same
			// bold slot 1 font at tint 0. Each is registered separately, so the three hold three
			// indexes.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});
			// Page field labels reuse the first column's look: a bold slot 1 font at tint
			// 0.4999847407452621 over the slot 0 fill at -0.2499771111178924.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0.4999847407452621,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 0,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});
			// Ten AddDefaultStyle calls were made, one for each element in the returned
			// definition.
			return style;
		}
		/// <summary>
		/// Builds PivotStyleMedium23 from the same ten element types, in the same order and layout
		/// as Medium22. Text and fills come from theme slot 4: text at tint -0.2499771111178924 and
		/// fills at 0.7999816888943144 for the whole table and 0.5999938962981048 for highlighted
		/// areas. The slot 0 lines and the slot 1 subtotal fonts are the same as in Medium22.
		/// </summary>
		private TableStyleDefinition CreateMedium23Style()
		{
			var style = new TableStyleDefinition()
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleMedium23"
			};
			// The whole table uses slot 4 for both text and fill. The text tint is
			// -0.2499771111178924 and the fill tint is 0.7999816888943144.
			var wholeTableFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var wholeTableTarget = wholeTableFormat;
			var wholeTableBorders = new CellBorders();
			// As in Medium22, the only whole-table line is a vertical inner one from slot 0 at
			// tint 0.
			var edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.VerticalBorder = edge;
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
			wholeTableTarget.Border = wholeTableBorders;
			wholeTableFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Fill
				| StyleParts.Border;
			CellFormat3 format = wholeTableFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// The header's bold text uses the same slot 4 color as the whole-table text, and it
			// sits over a thin slot 0 bottom line.
			var headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				}
			};
			var headerTarget = headerFormat;
			var headerBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			headerTarget.Border = headerBorders;
			headerFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Border;
			format = headerFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// The total row is font-only and repeats the header's bold slot 4 text without the
			// line.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// The first column sets a slot 4 fill at tint 0.5999938962981048 under its bold text.
			// This fill is one tint step away from the whole table's 0.7999816888943144.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// The second row stripe uses the first column's slot 4 tint 0.5999938962981048 fill,
			// and only the fill applies.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowStripe
			});
			// The second column stripe repeats that fill under its own index.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondColumnStripe
			});
			// The subtotal rows and the first row subheading use a bold slot 1 font at tint 0.
			// They do not use the slot 4 text color, exactly as in Medium22.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});
			// Page field labels match the first column: bold slot 4 text over the slot 4 tint
			// 0.5999938962981048 fill.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 4,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});
			// Ten formats were registered, and DxfIndex values point at them in the order they
			// were added.
			return style;
		}
		/// <summary>
		/// Builds PivotStyleMedium24 with the same structure as Medium23, with every theme slot 4
		/// color moved to slot 5. The tints, borders, flags and element order are unchanged, and
		/// the slot 0 lines and slot 1 subtotal fonts stay as they are, so keeping the two styles
		/// in step means editing both methods.
		/// </summary>
		private TableStyleDefinition CreateMedium24Style()
		{
			var style = new TableStyleDefinition()
			{
				ShowRowStripes = false,
				IsPivot = true,
				Name = "PivotStyleMedium24"
			};
			// The whole table uses slot 5 text at tint -0.2499771111178924 over a slot 5 fill at
			// tint 0.7999816888943144.
			var wholeTableFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.7999816888943144,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				}
			};
			var wholeTableTarget = wholeTableFormat;
			var wholeTableBorders = new CellBorders();
			// The only whole-table line is a vertical inner one from slot 0 at tint 0, flagged
			// alone in EdgeFlags.
			var edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			wholeTableBorders.VerticalBorder = edge;
			wholeTableBorders.EdgeFlags = BorderEdges.Vertical;
			wholeTableTarget.Border = wholeTableBorders;
			wholeTableFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Fill
				| StyleParts.Border;
			CellFormat3 format = wholeTableFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.WholeTable
			});
			// The header row has bold slot 5 text and a thin slot 0 bottom line, with AppliedFlags
			// of Font and Border because no fill is set.
			var headerFormat = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				}
			};
			var headerTarget = headerFormat;
			var headerBorders = new CellBorders();
			edge = new BorderEdge()
			{
				LineStyle = BorderLineStyle.Thin,
				Color = new ExcelColor()
				{
					Kind = ColorKind.Theme,
					Value = 0,
					Tint = 0,
					Flags = ColorParts.All
				},
				PartFlags = BorderParts.All
			};
			headerBorders.BottomBorder = edge;
			headerBorders.EdgeFlags = BorderEdges.Bottom;
			headerTarget.Border = headerBorders;
			headerFormat.AppliedFlags = StyleParts.Font
				| StyleParts.Border;
			format = headerFormat;
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.HeaderRow
			});
			// The total row repeats the header's bold text without the bottom line.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.TotalRow
			});
			// The first column adds a slot 5 fill at tint 0.5999938962981048 under bold slot 5
			// text, so both Font and Fill apply.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstColumn
			});
			// The second row stripe is fill-only, using the first column's fill.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondRowStripe
			});
			// The second column stripe repeats the row stripe's fill under its own index.
			format = new CellFormat3()
			{
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondColumnStripe
			});
			// The first and second subtotal rows and the first row subheading keep the bold slot 1
			// font at tint 0 used by all three Medium22 to Medium24 styles.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.SecondSubtotalRow
			});
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 1,
						Tint = 0,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				AppliedFlags = StyleParts.Font
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.FirstRowSubheading
			});
			// Page field labels copy the first column: bold slot 5 text over the slot 5 tint
			// 0.5999938962981048 fill.
			format = new CellFormat3()
			{
				Font = new FontStyle2()
				{
					Bold = true,
					Color = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = -0.2499771111178924,
						Flags = ColorParts.All
					},
					Flags = FontParts.Color
						| FontParts.Bold
				},
				Fill = new PatternFillStyle()
				{
					PatternType = FillPattern.Solid,
					Background = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Foreground = new ExcelColor()
					{
						Kind = ColorKind.Theme,
						Value = 5,
						Tint = 0.5999938962981048,
						Flags = ColorParts.All
					},
					Flags = FillParts.All
				},
				AppliedFlags = StyleParts.Font
					| StyleParts.Fill
			};
			differentialFormats.AddDefaultStyle(format);
			style.Elements.Add(new TableStyleElement2(workbook , true)
			{
				DxfIndex = differentialFormats.DefaultStyleCount - 1,
				ElementType = TableStyleElementType.PageFieldLabels
			});
			// The definition returns with ten elements, each pointing at its own format in
			// differentialFormats.
			return style;
		}
	}
}
