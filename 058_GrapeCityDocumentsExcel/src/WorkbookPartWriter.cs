/*
 * Serializes a workbook and its related parts through an XmlWriterBase. Most writers are XmlPart
 * subclasses that build their child tree in the constructor, then write attributes or content when
 * WriteXml runs. WorkbookPartWriter assembles the workbook element from child writers, lists
 * package relationships with sequential rId values, and emits a lossless extras block in which
 * most settings are written only when they differ from a default. TablePartWriter writes one table
 * and its columns, translating style offsets through the context's FillMap. The theme writers form
 * a nested tree from theme through themeElements down to single colors and typefaces, and
 * StyleRecordCollection is a separate append-only list whose Add methods return the new record's
 * index or -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Append-only list of ReferencePair records. Every Add method returns the position the new
    /// record took, so callers can keep that index as a reference into Items().
    /// </summary>
    internal class StyleRecordCollection
    {
    	/// <summary>
    	/// Records are only appended here, never removed or reordered, so an index returned earlier
    	/// stays valid.
    	/// </summary>
    	private readonly List<GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair> records = new List<GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair>();
    	/// <summary>
    	/// Returns the live list behind a read-only interface, so records added later are visible
    	/// through a view obtained before them.
    	/// </summary>
    	public IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair> Items()
    	{
    		return this.records;
    	}
    	/// <summary>
    	/// Builds one record whose Scale.Entries holds a CombinedStyle for each non-null input,
    	/// copying the font, fill, pattern, number format, indent, rotation, wrap, border weight
    	/// and opacity values. Null input adds nothing and returns -1. An empty or all-null list
    	/// still adds a record, with an empty Entries list.
    	/// </summary>
    	public int AddSourceStyles(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.IStyleData> styles)
    	{
    		if (styles == null)
    		{
    			return -1;
    		}
    		// The index is the count before adding: with three records already stored, the new one
    		// gets 3.
    		int index = this.records.Count;
    		this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    		{
    			Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    			{
    				Entries = (from item in styles
    				where item != null
    				select new GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle
    				{
    					FontName = item.FontName, 
    					FontColor = item.FontColor, 
    					FontSize = item.FontSize, 
    					FontFamily = item.FontFamily, 
    					IsBold = item.IsBold, 
    					IsItalic = item.IsItalic, 
    					Pattern = item.Pattern, 
    					Fill = item.Fill, 
    					NumberFormat = item.NumberFormat, 
    					IndentLevel = item.IndentLevel, 
    					Rotation = item.Rotation, 
    					WrapText = item.WrapText, 
    					BorderWeight = item.BorderWeight, 
    					Opacity = item.Opacity
    				}).ToList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>()
    			}
    		});
    		return index;
    	}
    	/// <summary>
    	/// Stores the spec as the record's Source and leaves Scale unset. A null spec returns -1
    	/// and adds nothing.
    	/// </summary>
    	public int AddReference(GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec spec)
    	{
    		if (spec == null)
    		{
    			return -1;
    		}
    		int index = this.records.Count;
    		this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    		{
    			Source = spec
    		});
    		return index;
    	}
    	/// <summary>
    	/// A single rule is wrapped as the Core of an ExtendedStyle. Any other count, including
    	/// zero, becomes one CombinedStyle per non-null rule carrying only that rule's Border.
    	/// </summary>
    	public int AddColorStyles(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule> rules)
    	{
    		if (rules == null)
    		{
    			return -1;
    		}
    		int index = this.records.Count;
    		// With exactly one rule, a null at index 0 returns -1 without adding a record, whereas
    		// the multi-rule branch just filters nulls out.
    		if (rules.Count == 1)
    		{
    			if (rules[0] == null)
    			{
    				return -1;
    			}
    			this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    			{
    				Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    				{
    					Extended = new GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle
    					{
    						Core = rules[0]
    					}
    				}
    			});
    		}
    		else
    		{
    			this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    			{
    				Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    				{
    					Entries = (from item in rules
    					where item != null
    					select new GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle
    					{
    						Border = item.Border
    					}).ToList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>()
    				}
    			});
    		}
    		return index;
    	}
    	/// <summary>
    	/// Same shape as AddColorStyles, but for StyleFlags: one flag goes into
    	/// ExtendedStyle.Flags, and other counts become CombinedStyle entries that each hold one
    	/// flag.
    	/// </summary>
    	public int AddBorderStyles(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags> flags)
    	{
    		if (flags == null)
    		{
    			return -1;
    		}
    		int index = this.records.Count;
    		if (flags.Count == 1)
    		{
    			if (flags[0] == null)
    			{
    				return -1;
    			}
    			this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    			{
    				Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    				{
    					Extended = new GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle
    					{
    						Flags = flags[0]
    					}
    				}
    			});
    		}
    		else
    		{
    			// For the input [a, null] this branch adds one record whose Entries has a single
    			// entry holding a.
    			this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    			{
    				Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    				{
    					Entries = (from item in flags
    					where item != null
    					select new GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle
    					{
    						Flags = item
    					}).ToList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>()
    				}
    			});
    		}
    		return index;
    	}
    	/// <summary>
    	/// Copies Alignment, Text and Indent of each non-null item into CombinedStyle entries. Null
    	/// input returns -1; an all-null list adds a record with no entries.
    	/// </summary>
    	public int AddFontStyles(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.IAlignmentData> alignments)
    	{
    		if (alignments == null)
    		{
    			return -1;
    		}
    		int index = this.records.Count;
    		this.records.Add(new GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair
    		{
    			Scale = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2
    			{
    				Entries = (from item in alignments
    				where item != null
    				select new GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle
    				{
    					Alignment = item.Alignment, 
    					Text = item.Text, 
    					Indent = item.Indent
    				}).ToList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>()
    			}
    		});
    		return index;
    	}
    	public StyleRecordCollection()
    	{
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes one table definition in this order: root attributes, optional autoFilter and sort
    /// state, the tableColumns list, tableStyleInfo, then a lossless element of extra flags.
    /// </summary>
    internal class TablePartWriter : XmlPart
    {
    	private readonly GrapeCity.Documents.Excel.Core.Table.TableModel table;
    	/// <summary>
    	/// The context goes to the base XmlPart; the table model is kept for WriteXml.
    	/// </summary>
    	public TablePartWriter(GrapeCity.Documents.Excel.Core.Table.TableModel table, WriteContext context) : base("table", context)
    	{
    		this.table = table;
    	}
    	public override void WriteXml(XmlWriterBase writer)
    	{
    		// Elements are named through the n_ attribute, and their children go under a c_ part;
    		// every nested element below repeats this pattern.
    		writer.WriteStartElement();
    		writer.WriteAttribute("xmlns", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
    		writer.WriteAttribute("n_", "table");
    		writer.WriteAttribute("id", this.table.UniqueId.ToString());
    		if (this.table.Name != null)
    		{
    			writer.WriteAttribute("name", this.table.Name);
    		}
    		if (this.table.DisplayName != null)
    		{
    			writer.WriteAttribute("displayName", this.table.DisplayName);
    		}
    		// The ref attribute is written only for a non-empty range (as AutoFilterStep does).
    		if (!this.table.Range.IsEmpty)
    		{
    			writer.WriteAttribute("ref", this.table.Range.ToString());
    		}
    		// The counts are written only when they differ from one header row and zero totals
    		// rows, so a table with no header row writes headerRowCount 0.
    		if (this.table.headerRowCount != 1)
    		{
    			writer.WriteProperty("headerRowCount", this.table.headerRowCount);
    		}
    		if (this.table.totalsRowCount != 0)
    		{
    			writer.WriteProperty("totalsRowCount", this.table.totalsRowCount);
    		}
    		// A negative offset means nothing is written. A non-negative offset is looked up in
    		// FillMap, and the mapped value is written as the dxf id instead of the offset itself.
    		if (this.table.HeaderOffset >= 0)
    		{
    			writer.WriteProperty("headerRowDxfId", this.Link.Extras.FillMap[this.table.HeaderOffset]);
    		}
    		if (this.table.TotalRowOffset >= 0)
    		{
    			writer.WriteProperty("totalsRowDxfId", this.Link.Extras.FillMap[this.table.TotalRowOffset]);
    		}
    		if (this.table.RowSize >= 0)
    		{
    			writer.WriteProperty("dataDxfId", this.Link.Extras.FillMap[this.table.RowSize]);
    		}
    		if (this.table.HeaderFormat != null)
    		{
    			writer.WriteAttribute("headerRowCellStyle", this.table.HeaderFormat);
    		}
    		if (this.table.RowFormat != null)
    		{
    			writer.WriteAttribute("totalsRowCellStyle", this.table.RowFormat);
    		}
    		if (this.table.TotalFormat != null)
    		{
    			writer.WriteAttribute("dataCellStyle", this.table.TotalFormat);
    		}
    		writer.WriteStartPart("c_");
    		writer.WriteStartChildren();
    		// The autoFilter is written only when ShowAutoFilter is set, and sort state only when
    		// CellFormats has at least one column. Both come before tableColumns.
    		if (this.table.ShowAutoFilter)
    		{
    			new AutoFilterStep(this.table.AutoFilter.AutoFilter).WriteXml(writer);
    		}
    		if (this.table.CellFormats.Columns.Count > 0)
    		{
    			AutoFilterStep.WriteSortState(writer, this.table.CellFormats);
    		}
    		// Writes the count, then one tableColumn per entry in list order. The id comes from
    		// each column's Position, not from the loop index.
    		if (this.table.Columns != null)
    		{
    			writer.WriteStartElement();
    			writer.WriteAttribute("n_", "tableColumns");
    			writer.WriteProperty("count", this.table.Columns.Count);
    			writer.WriteStartPart("c_");
    			writer.WriteStartChildren();
    			for (int i = 0; i < this.table.Columns.Count; i++)
    			{
    				GrapeCity.Documents.Excel.Core.Table.TableColumn column = this.table.Columns[i];
    				writer.WriteStartElement();
    				writer.WriteAttribute("n_", "tableColumn");
    				writer.WriteProperty("id", column.Position);
    				if (column.Name != null)
    				{
    					// CR and LF are replaced by the _x000d_ and _x000a_ escapes so that line
    					// breaks in a header name survive as an attribute value; "A\nB" is written
    					// as "A_x000a_B".
    					writer.WriteAttribute("name", column.Name.Replace("\r", "_x000d_").Replace("\n", "_x000a_"));
    				}
    				// A totals function other than none is written by its enum name. The totals
    				// label is written only when the function is none, so a label on a column with
    				// a function set is not written.
    				if (column.TotalsRowFunction != GrapeCity.Documents.Excel.Core.Table.TotalsRowFunction.none)
    				{
    					writer.WriteAttribute("totalsRowFunction", column.TotalsRowFunction.ToString());
    				}
    				if (column.TotalsRowFunction == GrapeCity.Documents.Excel.Core.Table.TotalsRowFunction.none && column.TotalsRowLabel != null)
    				{
    					writer.WriteAttribute("totalsRowLabel", column.TotalsRowLabel);
    				}
    				// Per-column style offsets follow the table-level rule: a negative offset is
    				// skipped, otherwise the FillMap value is written.
    				if (column.RowOffset >= 0)
    				{
    					writer.WriteProperty("headerRowDxfId", this.Link.Extras.FillMap[column.RowOffset]);
    				}
    				if (column.ColumnOffset >= 0)
    				{
    					writer.WriteProperty("totalsRowDxfId", this.Link.Extras.FillMap[column.ColumnOffset]);
    				}
    				if (column.SortIndex >= 0)
    				{
    					writer.WriteProperty("dataDxfId", this.Link.Extras.FillMap[column.SortIndex]);
    				}
    				if (column.Caption != null)
    				{
    					writer.WriteAttribute("headerRowCellStyle", column.Caption);
    				}
    				if (column.Description != null)
    				{
    					writer.WriteAttribute("totalsRowCellStyle", column.Description);
    				}
    				if (column.Comment != null)
    				{
    					writer.WriteAttribute("dataCellStyle", column.Comment);
    				}
    				// The lossless element carries dataField only when CalculatedFormula is
    				// non-empty, and it is closed before any formula children start.
    				writer.WriteStartPart("lossless");
    				writer.WriteStartElement();
    				if (!string.IsNullOrEmpty(column.CalculatedFormula))
    				{
    					writer.WriteAttribute("dataField", column.CalculatedFormula);
    				}
    				writer.WriteEndElement();
    				string text = column.GetFormulaText();
    				string text2 = column.TotalsFormulaText;
    				// The c_ children part is opened only when at least one formula element will
    				// follow, so a column without formulas gets no empty children block. A totals
    				// formula counts only when the function is custom.
    				if (text != null || (text2 != null && column.TotalsRowFunction == GrapeCity.Documents.Excel.Core.Table.TotalsRowFunction.custom))
    				{
    					writer.WriteStartPart("c_");
    					writer.WriteStartChildren();
    					if (text != null)
    					{
    						writer.WriteStartElement();
    						writer.WriteAttribute("n_", "calculatedColumnFormula");
    						writer.WriteStartPart("c_");
    						writer.WriteStartChildren();
    						// The formula text is written as the element's value rather than as an
    						// attribute.
    						writer.WriteValue6(text);
    						writer.WriteEndChildren();
    						writer.WriteEndElement();
    					}
    					if (text2 != null && column.TotalsRowFunction == GrapeCity.Documents.Excel.Core.Table.TotalsRowFunction.custom)
    					{
    						writer.WriteStartElement();
    						writer.WriteAttribute("n_", "totalsRowFormula");
    						writer.WriteStartPart("c_");
    						writer.WriteStartChildren();
    						writer.WriteValue6(text2);
    						writer.WriteEndChildren();
    						writer.WriteEndElement();
    					}
    					writer.WriteEndChildren();
    				}
    				writer.WriteEndElement();
    			}
    			writer.WriteEndChildren();
    			writer.WriteEndElement();
    		}
    		// tableStyleInfo is written only when SortState is present. The style name is resolved
    		// through the default style table's Context by the options' Name, and the found
    		// definition's Name is what gets written.
    		if (this.table.SortState != null)
    		{
    			writer.WriteStartElement();
    			GrapeCity.Documents.Excel.Core.Table.TableStyleOptions styleOptions = this.table.SortState;
    			writer.WriteAttribute("n_", "tableStyleInfo");
    			if (styleOptions.Name != null)
    			{
    				TableStyleDefinition styleDefinition = this.table.StyleSheet.DefaultStyleTable.Context[styleOptions.Name];
    				writer.WriteAttribute("name", styleDefinition.Name);
    			}
    			writer.WriteAttribute("showFirstColumn", styleOptions.ShowHeaderRow ? "1" : "0");
    			writer.WriteAttribute("showLastColumn", styleOptions.ShowRowStripes ? "1" : "0");
    			writer.WriteAttribute("showRowStripes", styleOptions.ShowFirstColumn ? "1" : "0");
    			writer.WriteAttribute("showColumnStripes", styleOptions.ShowAutoFilter ? "1" : "0");
    			writer.WriteEndElement();
    		}
    		writer.WriteEndChildren();
    		// The trailing lossless element is opened after IsInline is switched off.
    		// autoGenerateColumns and allowAutoExpand appear only as false and expandBoundRows
    		// only as true, while the first two properties are always written.
    		writer.WriteStartPart("lossless");
    		writer.IsInline = false;
    		writer.WriteStartElement();
    		writer.WriteProperty("showResizeHandle", this.table.allowSort);
    		writer.WriteProperty("useFooterDropDownList", this.table.allowResize);
    		if (!this.table.IsVisible)
    		{
    			writer.WriteProperty("autoGenerateColumns", false);
    		}
    		if (!string.IsNullOrEmpty(this.table.Comment))
    		{
    			writer.WriteAttribute("bindingPath", this.table.Comment);
    		}
    		if (!this.table.needsRefresh)
    		{
    			writer.WriteProperty("allowAutoExpand", false);
    		}
    		if (this.table.Locked)
    		{
    			writer.WriteProperty("expandBoundRows", true);
    		}
    		writer.WriteEndElement();
    		// Closes the root table element opened at the start of this method.
    		writer.WriteEndElement();
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes the theme part. When the theme has no colors or lacks either the major or the minor
    /// font, it writes the plain value "Office" instead of an element tree.
    /// </summary>
    internal class ThemePartWriter : XmlPart
    {
    	private readonly ThemeDefinition theme;
    	private readonly bool useDefault;
    	public ThemePartWriter(ThemeDefinition theme) : base("theme")
    	{
    		this.theme = theme;
    		// The choice is made once, in the constructor. In the default case no children are
    		// added, and the base WriteXml never runs for this part.
    		if (theme.ColorScheme.Count == 0 || theme.FontScheme.MajorFont == null || theme.FontScheme.MinorFont == null)
    		{
    			this.useDefault = true;
    			return;
    		}
    		// Builds the child tree now: themeElements, holding clrScheme and fontScheme.
    		this.Children.Add(new ThemeElementsWriter(theme));
    	}
    	public override void WriteXml(XmlWriterBase writer)
    	{
    		if (this.useDefault)
    		{
    			writer.WriteValue6("Office");
    			return;
    		}
    		base.WriteXml(writer);
    	}
    	/// <summary>
    	/// Only the theme's name is written as an attribute; the content comes from the children.
    	/// </summary>
    	public override void WriteAttributes(XmlWriterBase writer)
    	{
    		writer.WriteAttribute("name", this.theme.Name);
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds the color scheme and then the font scheme, in that fixed order.
    /// </summary>
    internal class ThemeElementsWriter : XmlPart
    {
    	public ThemeElementsWriter(ThemeDefinition theme) : base("themeElements")
    	{
    		this.Children.Add(new ColorSchemeWriter(theme));
    		this.Children.Add(new FontSchemeWriter(theme));
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes clrScheme with the scheme's name. Colors are added only when the scheme has exactly
    /// twelve entries; otherwise the element has no children.
    /// </summary>
    internal class ColorSchemeWriter : XmlPart
    {
    	private readonly ThemeDefinition theme;
    	public ColorSchemeWriter(ThemeDefinition theme) : base("clrScheme")
    	{
    		this.theme = theme;
    		ColorScheme2 scheme = this.theme.ColorScheme;
    		if (scheme.colors.Length != 0 && scheme.colors.Length == 12)
    		{
    			// The order is fixed from dk1 through folHlink, and each slot is looked up by its
    			// ThemeColor key.
    			this.Children.Add(new ThemeColorWriter("dk1", scheme[ThemeColor.Dark1]));
    			this.Children.Add(new ThemeColorWriter("lt1", scheme[ThemeColor.Light1]));
    			this.Children.Add(new ThemeColorWriter("dk2", scheme[ThemeColor.Dark2]));
    			this.Children.Add(new ThemeColorWriter("lt2", scheme[ThemeColor.Light2]));
    			this.Children.Add(new ThemeColorWriter("accent1", scheme[ThemeColor.Accent1]));
    			this.Children.Add(new ThemeColorWriter("accent2", scheme[ThemeColor.Accent2]));
    			this.Children.Add(new ThemeColorWriter("accent3", scheme[ThemeColor.Accent3]));
    			this.Children.Add(new ThemeColorWriter("accent4", scheme[ThemeColor.Accent4]));
    			this.Children.Add(new ThemeColorWriter("accent5", scheme[ThemeColor.Accent5]));
    			this.Children.Add(new ThemeColorWriter("accent6", scheme[ThemeColor.Accent6]));
    			this.Children.Add(new ThemeColorWriter("hlink", scheme[ThemeColor.Hyperlink]));
    			this.Children.Add(new ThemeColorWriter("folHlink", scheme[ThemeColor.FollowedHyperlink]));
    		}
    	}
    	public override void WriteAttributes(XmlWriterBase writer)
    	{
    		writer.WriteAttribute("name", this.theme.ColorScheme.Name);
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Wraps one color in an element named after its slot, such as dk1 or accent3.
    /// </summary>
    internal class ThemeColorWriter : XmlPart
    {
    	public ThemeColorWriter(string name, Color2 color) : base(name)
    	{
    		this.Children.Add(new SystemColorWriter(color));
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The element starts as sysClr and is renamed to srgbClr in the constructor when fj is false,
    /// so its name is fixed before any writing.
    /// </summary>
    internal class SystemColorWriter : XmlPart
    {
    	private readonly Color2 color;
    	public SystemColorWriter(Color2 color) : base("sysClr")
    	{
    		this.color = color;
    		if (!this.color.fj)
    		{
    			this.Name = "srgbClr";
    		}
    	}
    	public override void WriteAttributes(XmlWriterBase writer)
    	{
    		// A case-insensitive match writes that name with a fixed lastClr: "WINDOW" becomes val
    		// window with lastClr FFFFFF, and "windowText" gets lastClr 000000.
    		if (this.color.fk.Equals("windowText", StringComparison.OrdinalIgnoreCase))
    		{
    			writer.WriteAttribute("val", "windowText");
    			writer.WriteAttribute("lastClr", "000000");
    			return;
    		}
    		if (this.color.fk.Equals("window", StringComparison.OrdinalIgnoreCase))
    		{
    			writer.WriteAttribute("val", "window");
    			writer.WriteAttribute("lastClr", "FFFFFF");
    			return;
    		}
    		// Otherwise the first two characters of the ToHexString result are dropped and the
    		// rest lowercased, so a result of "FF4472C4" would be written as "4472c4".
    		writer.WriteAttribute("val", ExcelColor.ToHexString(this.color.fl).Substring(2).ToLowerInvariant());
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes majorFont and then minorFont. ThemePartWriter only builds this part when both fonts
    /// are non-null.
    /// </summary>
    internal class FontSchemeWriter : XmlPart
    {
    	public FontSchemeWriter(ThemeDefinition theme) : base("fontScheme")
    	{
    		this.Children.Add(new ThemeFontWriter("majorFont", theme.FontScheme.MajorFont));
    		this.Children.Add(new ThemeFontWriter("minorFont", theme.FontScheme.MinorFont));
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Only the latin typeface of the font set is written; no other script entries are emitted
    /// here.
    /// </summary>
    internal class ThemeFontWriter : XmlPart
    {
    	public ThemeFontWriter(string name, FontSet fonts) : base(name)
    	{
    		this.Children.Add(new TypefaceWriter("latin", fonts.Latin.Typeface));
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An element with no children whose single attribute is the given typeface.
    /// </summary>
    internal class TypefaceWriter : XmlPart
    {
    	private readonly string typeface;
    	public TypefaceWriter(string name, string typeface) : base(name)
    	{
    		this.typeface = typeface;
    	}
    	public override void WriteAttributes(XmlWriterBase writer)
    	{
    		writer.WriteAttribute("typeface", this.typeface);
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes the workbook part. The constructor fixes the child elements, WriteRelationshipEntries
    /// lists the parts the workbook points to, and WriteExtras writes the lossless settings block.
    /// </summary>
    internal class WorkbookPartWriter : XmlPart, IPartWriter
    {
    	private WorkbookDocument workbook;
    	private readonly WriteContext context;
    	/// <summary>
    	/// Set to 1 by the constructor and exposed through NextRelId. WriteRelationshipEntries
    	/// numbers from its own local counter and does not read this field.
    	/// </summary>
    	private int nextRelId;
    	/// <summary>
    	/// Always true, so a relationships list is produced for the workbook part.
    	/// </summary>
    	public override bool HasRelationships
    	{
    		get
    		{
    			return true;
    		}
    	}
    	public int NextRelId
    	{
    		get
    		{
    			return this.nextRelId;
    		}
    		set
    		{
    			this.nextRelId = value;
    		}
    	}
    	public WorkbookPartWriter(WorkbookDocument workbook, WriteContext context) : base("workbook")
    	{
    		this.workbook = workbook;
    		this.context = context;
    		this.NextRelId = 1;
    		// The order of the children fixes the order of the output elements: bookViews, sheets,
    		// calcPr, external references, defined names, pivot caches, then the slicer cache
    		// extension.
    		this.Children.Add(new BookViewsWriter2(workbook));
    		this.Children.Add(new SheetsWriter(workbook));
    		this.Children.Add(new CalcPrWriter(workbook));
    		this.Children.Add(new ExternalReferencesWriter(workbook));
    		this.Children.Add(new DefinedNamesWriter(workbook, context));
    		// Pivot caches are added only when ObjectHelper is a TableRangeTracker with at least
    		// one tracked range.
    		TableRangeTracker tracker = workbook.ObjectHelper as TableRangeTracker;
    		if (tracker != null && tracker.TrackedRanges.Count > 0)
    		{
    			this.Children.Add(new PivotCachesWriter(tracker));
    		}
    		this.Children.Add(new SlicerCacheExtensionWriter(workbook, context));
    		// VersionWriter goes into Extras, not Children, so it is written inside the lossless
    		// block by WriteExtras.
    		this.Extras.Add(new VersionWriter());
    	}
    	/// <summary>
    	/// Writes relationships with one running rId counter in a fixed order: sheets, external
    	/// links, pivot cache definitions, slicer caches, theme, styles, and sharedStrings when
    	/// present. The ids therefore depend on how many items come earlier in that order.
    	/// </summary>
    	public override void WriteRelationshipEntries(XmlWriterBase writer)
    	{
    		int relId = 1;
    		int sheetNumber = 1;
    		// The sheet number advances only for sheets the check selects, so worksheet file
    		// numbers stay contiguous from sheet1.
    		foreach (Worksheet3 sheet in this.workbook.EnumerateSheets(false))
    		{
    			if (!sheet.IsVisible)
    			{
    				RelationshipWriter.WriteRelationship(writer, "rId" + relId, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet", "worksheets/sheet" + sheetNumber.ToString(InvariantFormats.e) + XmlNames.XmlExtension, null);
    				sheetNumber++;
    				relId++;
    			}
    		}
    		for (int j = 0; j < this.workbook.ExternalLinks.Count; j++)
    		{
    			// Each external link's target is named after its own rId: after two sheet
    			// relationships, the first link is rId3 pointing at externalLinks/rId3.xml.
    			string text = "rId" + relId++;
    			RelationshipWriter.WriteRelationship(writer, text, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink", string.Concat(new string[]
    			{
    				"externalLinks/",
    				text,
    				".xml"
    			}), null);
    		}
    		// One pivot cache definition per tracked range, with file numbers starting at 1 and
    		// rIds continuing the shared sequence.
    		for (int k = 0; k < this.workbook.ObjectHelper.TrackedRanges.Count; k++)
    		{
    			RelationshipWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition", "pivotCache/pivotCacheDefinition" + (k + 1).ToString() + ".xml", null);
    		}
    		// One slicer cache relationship per shape in DrawingObjects.Shapes, numbered from
    		// slicerCache1.
    		for (int l = 0; l < this.workbook.DrawingObjects.Shapes.Count; l++)
    		{
    			RelationshipWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2007/relationships/slicerCache", "slicerCaches/slicerCache" + (l + 1).ToString() + ".xml", null);
    		}
    		// Theme and styles are always listed, and sharedStrings only when FormulaTable is
    		// non-empty. With two sheets, one link and no pivots or slicers: theme rId4, styles
    		// rId5, sharedStrings rId6.
    		RelationshipWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "theme/theme1.xml", null);
    		RelationshipWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles", "styles.xml", null);
    		if (this.workbook.FormulaTable.Count > 0)
    		{
    			RelationshipWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings", "sharedStrings.xml", null);
    		}
    	}
    	/// <summary>
    	/// Writes one lossless element of workbook settings. Most properties are written only when
    	/// they differ from the default the code compares against, and the element ends with the
    	/// entries of the workbook's Extras dictionary.
    	/// </summary>
    	public override void WriteExtras(XmlWriterBase writer)
    	{
    		Dictionary<string, object> extras = this.workbook.Comments2.Extras;
    		// Returns without output only when both this part's Extras and the workbook's extras
    		// dictionary are empty. Because the constructor adds a VersionWriter, a writer built
    		// by it gets past this check.
    		if (this.Extras.Count == 0 && this.workbook.Comments2.Extras.Count == 0)
    		{
    			return;
    		}
    		// Opens the single element that every following property is added to; the
    		// WriteEndElement at the end of the method closes it.
    		writer.WriteStartPart(XmlNames.LosslessMode);
    		writer.WriteStartElement();
    		using (List<IChildPart>.Enumerator enumerator = this.Extras.GetEnumerator())
    		{
    			while (enumerator.MoveNext())
    			{
    				IChildPart part = enumerator.Current;
    				part.WriteXml(writer);
    			}
    		}
    		// allowDynamicArray is set when the calculation engine reports volatile cells, even if
    		// the workbook flag is off.
    		if (this.workbook.CalculationEngine.HasVolatileCells || this.workbook.Comments2.AllowDynamicArray)
    		{
    			writer.WriteProperty("allowDynamicArray", true);
    		}
    		if (this.workbook.Comments2.ScrollbarAppearance == 1)
    		{
    			writer.WriteProperty("scrollbarAppearance", 1);
    		}
    		if (this.workbook.NumberFitMode != NumbersFitMode.Mask)
    		{
    			writer.WriteProperty("numbersFitMode", (int)this.workbook.NumberFitMode);
    		}
    		if (this.workbook.Comments2.EnableAccessibility)
    		{
    			writer.WriteProperty("enableAccessibility", true);
    		}
    		if (this.workbook.Comments2.PivotAreaReference == 0)
    		{
    			writer.WriteProperty("pivotAreaReference", 0);
    		}
    		if (!this.workbook.Comments2.FormulaFormatHint)
    		{
    			writer.WriteProperty("formulaFormatHint", false);
    		}
    		if (this.workbook.Comments2.AllowInvalidFormula)
    		{
    			writer.WriteProperty("allowInvalidFormula", true);
    		}
    		if (!this.workbook.CurrentSheetView.TabStrip.AllowSheetReorder)
    		{
    			writer.WriteProperty("allowSheetReorder", false);
    		}
    		if (!this.workbook.CurrentSheetView.ShowHorizontalScroll)
    		{
    			writer.WriteProperty("showHorizontalScrollbar", false);
    		}
    		if (!this.workbook.CurrentSheetView.ShowVerticalScroll)
    		{
    			writer.WriteProperty("showVerticalScrollbar", false);
    		}
    		if (!this.workbook.CurrentSheetView.ShowSheetTabs)
    		{
    			writer.WriteProperty("tabStripVisible", false);
    		}
    		// The ratio is written as a fraction of 1000 and omitted at 500, so a TabRatio of 600
    		// is written as 0.6.
    		if (this.workbook.CurrentSheetView.TabRatio != 500)
    		{
    			writer.WriteProperty("tabStripRatio", (double)this.workbook.CurrentSheetView.TabRatio / 1000.0);
    		}
    		if (this.workbook.CurrentSheetView.TabStrip.Position != SpreadJSTabStripPosition.Bottom)
    		{
    			writer.WriteProperty("tabStripPosition", (int)this.workbook.CurrentSheetView.TabStrip.Position);
    		}
    		if (this.workbook.CurrentSheetView.TabStrip.Width != 80)
    		{
    			writer.WriteProperty("tabStripWidth", this.workbook.CurrentSheetView.TabStrip.Width);
    		}
    		if (!this.workbook.CurrentSheetView.TabStrip.Editable)
    		{
    			writer.WriteProperty("tabEditable", false);
    		}
    		if (!this.workbook.CurrentSheetView.TabStrip.NewTabVisible)
    		{
    			writer.WriteProperty("newTabVisible", false);
    		}
    		if (this.workbook.CurrentSheetView.TabStrip.AllSheetsListVisible != VisibilityMode.Auto)
    		{
    			writer.WriteProperty("allSheetsListVisible", (int)this.workbook.CurrentSheetView.TabStrip.AllSheetsListVisible);
    		}
    		if (!this.workbook.CurrentSheetView.TabStrip.NavigationVisible)
    		{
    			writer.WriteProperty("tabNavigationVisible", false);
    		}
    		// Colors are written only when their Kind is nonzero.
    		if (this.workbook.Comments2.BackColor.Kind != 0)
    		{
    			ColorAttributeWriter.WriteColor(this.workbook, "backColor", this.workbook.Comments2.BackColor, writer, false, true, false);
    		}
    		if (this.workbook.Comments2.HighlightInvalidData)
    		{
    			writer.WriteProperty("highlightInvalidData", this.workbook.Comments2.HighlightInvalidData);
    		}
    		if (this.workbook.Comments2.GrayAreaBackColor.Kind != 0)
    		{
    			ColorAttributeWriter.WriteColor(this.workbook, "grayAreaBackColor", this.workbook.Comments2.GrayAreaBackColor, writer, false, true, false);
    		}
    		if (!this.workbook.Comments2.AllowUserDragDrop)
    		{
    			writer.WriteProperty("allowUserDragDrop", this.workbook.Comments2.AllowUserDragDrop);
    		}
    		if (!this.workbook.Comments2.AllowUserDragFill)
    		{
    			writer.WriteProperty("allowUserDragFill", this.workbook.Comments2.AllowUserDragFill);
    		}
    		if (!this.workbook.Comments2.AllowUserZoom)
    		{
    			writer.WriteProperty("allowUserZoom", this.workbook.Comments2.AllowUserZoom);
    		}
    		if (!this.workbook.Comments2.AllowUserResize)
    		{
    			writer.WriteProperty("allowUserResize", this.workbook.Comments2.AllowUserResize);
    		}
    		if (!this.workbook.Comments2.AllowUndo)
    		{
    			writer.WriteProperty("allowUndo", this.workbook.Comments2.AllowUndo);
    		}
    		if (!this.workbook.Comments2.AllowContextMenu)
    		{
    			writer.WriteProperty("allowContextMenu", this.workbook.Comments2.AllowContextMenu);
    		}
    		if (!this.workbook.Comments2.AllowUserDeselect)
    		{
    			writer.WriteProperty("allowUserDeselect", this.workbook.Comments2.AllowUserDeselect);
    		}
    		if (this.workbook.Comments2.DefaultDragFillType != FillOption.Auto)
    		{
    			writer.WriteProperty("defaultDragFillType", (int)this.workbook.Comments2.DefaultDragFillType);
    		}
    		if (!this.workbook.Comments2.ShowDragFillSmartTag)
    		{
    			writer.WriteProperty("showDragFillSmartTag", this.workbook.Comments2.ShowDragFillSmartTag);
    		}
    		if (!this.workbook.Comments2.ScrollbarShowMax)
    		{
    			writer.WriteProperty("scrollbarShowMax", this.workbook.Comments2.ScrollbarShowMax);
    		}
    		if (this.workbook.Comments2.ScrollbarMaxAlign)
    		{
    			writer.WriteProperty("scrollbarMaxAlign", this.workbook.Comments2.ScrollbarMaxAlign);
    		}
    		if (!this.workbook.Comments2.CutCopyIndicatorVisible)
    		{
    			writer.WriteProperty("cutCopyIndicatorVisible", this.workbook.Comments2.CutCopyIndicatorVisible);
    		}
    		// This is a plain string comparison with "#217346", so any other string, including a
    		// different letter case, is written.
    		if (!this.workbook.Comments2.CutCopyIndicatorBorderColor.Equals("#217346"))
    		{
    			writer.WriteAttribute("cutCopyIndicatorBorderColor", this.workbook.Comments2.CutCopyIndicatorBorderColor);
    		}
    		if (this.workbook.Comments2.ShowResizeTip != HeaderAxes.None)
    		{
    			writer.WriteProperty("showResizeTip", (int)this.workbook.Comments2.ShowResizeTip);
    		}
    		if (!this.workbook.Comments2.ShowDragDropTip)
    		{
    			writer.WriteProperty("showDragDropTip", this.workbook.Comments2.ShowDragDropTip);
    		}
    		if (!this.workbook.Comments2.ShowDragFillTip)
    		{
    			writer.WriteProperty("showDragFillTip", this.workbook.Comments2.ShowDragFillTip);
    		}
    		if (this.workbook.Comments2.ScrollIgnoreHidden)
    		{
    			writer.WriteProperty("scrollIgnoreHidden", this.workbook.Comments2.ScrollIgnoreHidden);
    		}
    		if (this.workbook.Comments2.ShowScrollTip != ResizeDirection.None)
    		{
    			writer.WriteProperty("showScrollTip", (int)this.workbook.Comments2.ShowScrollTip);
    		}
    		if (this.workbook.Comments2.ColumnResizeMode != ViewMode2.Normal)
    		{
    			writer.WriteProperty("columnResizeMode", (int)this.workbook.Comments2.ColumnResizeMode);
    		}
    		if (this.workbook.Comments2.RowResizeMode != ViewMode2.Normal)
    		{
    			writer.WriteProperty("rowResizeMode", (int)this.workbook.Comments2.RowResizeMode);
    		}
    		if (this.workbook.Comments2.UseTouchLayout)
    		{
    			writer.WriteProperty("useTouchLayout", this.workbook.Comments2.UseTouchLayout);
    		}
    		if (this.workbook.Comments2.HideSelection)
    		{
    			writer.WriteProperty("hideSelection", this.workbook.Comments2.HideSelection);
    		}
    		if (!this.workbook.Comments2.AllowUserEditFormula)
    		{
    			writer.WriteProperty("allowUserEditFormula", this.workbook.Comments2.AllowUserEditFormula);
    		}
    		if (!this.workbook.Comments2.EnableFormulaTextbox)
    		{
    			writer.WriteProperty("enableFormulaTextbox", this.workbook.Comments2.EnableFormulaTextbox);
    		}
    		if (this.workbook.Comments2.ResizeZeroIndicator != RenderMode2.Enhanced)
    		{
    			writer.WriteProperty("resizeZeroIndicator", (int)this.workbook.Comments2.ResizeZeroIndicator);
    		}
    		if (this.workbook.Comments2.AutoFitType != CopyTarget.Cell)
    		{
    			writer.WriteProperty("autoFitType", (int)this.workbook.Comments2.AutoFitType);
    		}
    		if (this.workbook.Comments2.CalcOnDemand)
    		{
    			writer.WriteProperty("calcOnDemand", this.workbook.Comments2.CalcOnDemand);
    		}
    		if (!this.workbook.Comments2.DynamicReferences)
    		{
    			writer.WriteProperty("dynamicReferences", this.workbook.Comments2.DynamicReferences);
    		}
    		if (!this.workbook.Comments2.AllowCopyPasteExcelStyle)
    		{
    			writer.WriteProperty("allowCopyPasteExcelStyle", this.workbook.Comments2.AllowCopyPasteExcelStyle);
    		}
    		if (this.workbook.Comments2.AllowExtendPasteRange)
    		{
    			writer.WriteProperty("allowExtendPasteRange", this.workbook.Comments2.AllowExtendPasteRange);
    		}
    		if (this.workbook.Comments2.CopyPasteHeaderOptions != HeaderMode.AllHeaders)
    		{
    			writer.WriteProperty("copyPasteHeaderOptions", (int)this.workbook.Comments2.CopyPasteHeaderOptions);
    		}
    		if (this.workbook.Comments2.AllowUserDragMerge)
    		{
    			writer.WriteProperty("allowUserDragMerge", this.workbook.Comments2.AllowUserDragMerge);
    		}
    		if (this.workbook.Comments2.ScrollByPixel)
    		{
    			writer.WriteProperty("scrollByPixel", this.workbook.Comments2.ScrollByPixel);
    		}
    		if (this.workbook.Comments2.ScrollPixel != 5.0)
    		{
    			writer.WriteProperty("scrollPixel", this.workbook.Comments2.ScrollPixel);
    		}
    		if (!this.workbook.Comments2.AllowAutoCreateHyperlink)
    		{
    			writer.WriteProperty("allowAutoCreateHyperlink", this.workbook.Comments2.AllowAutoCreateHyperlink);
    		}
    		if (this.workbook.Comments2.PasteSkipInvisibleRange)
    		{
    			writer.WriteProperty("pasteSkipInvisibleRange", this.workbook.Comments2.PasteSkipInvisibleRange);
    		}
    		if (this.workbook.Comments2.AllowAutoExtendFilterRange)
    		{
    			writer.WriteProperty("allowAutoExtendFilterRange", this.workbook.Comments2.AllowAutoExtendFilterRange);
    		}
    		if (this.workbook.Comments2.SaveChangesForSheet)
    		{
    			writer.WriteProperty("saveChangesForSheet", this.workbook.Comments2.SaveChangesForSheet);
    		}
    		// The icons value is passed through as raw content under its own part.
    		if (this.workbook.Comments2.BuiltInFileIcons != null)
    		{
    			writer.WriteStartPart("builtInFileIcons");
    			writer.WriteRawValue2(this.workbook.Comments2.BuiltInFileIcons);
    		}
    		// Only when styles are included: the first sheet whose first background picture has
    		// non-empty image bytes supplies backgroundImage as a data URI. The break after it
    		// ends the sheet loop, so at most one image is written.
    		if (this.context.SaveOptions2.IncludeStyles)
    		{
    			foreach (Worksheet3 sheet in this.workbook.EnumerateSheets(false))
    			{
    				if (sheet.BackgroundPictures.Count > 0)
    				{
    					GrapeCity.Documents.Excel.Drawing.ShapeBase shape = sheet.BackgroundPictures[0];
    					GrapeCity.Documents.Excel.Drawing.IExtendedPictureFormat pictureFormat = shape.PictureFormat;
    					if (pictureFormat.Fill != null && pictureFormat.Fill.Length != 0)
    					{
    						writer.WriteAttribute("backgroundImage", StyleWriter.ToDataUri(pictureFormat.Fill, ChartTypeHelper.ToModelImageType(pictureFormat.Type)));
    						// Layout codes: None becomes 3, Center 1, Stretch 0, and both Zoom and
    						// ZoomToFill 2. Any layout not listed keeps the initial 0.
    						int layout = 0;
    						switch (((GrapeCity.Documents.Excel.Drawing.PictureFormat)shape.PictureFormat).Layout)
    						{
    						case ImageLayout.None:
    							layout = 3;
    							break;
    						case ImageLayout.Center:
    							layout = 1;
    							break;
    						case ImageLayout.Stretch:
    							layout = 0;
    							break;
    						case ImageLayout.Zoom:
    							layout = 2;
    							break;
    						case ImageLayout.ZoomToFill:
    							layout = 2;
    							break;
    						case ImageLayout.Tile:
    							break;
    						}
    						writer.WriteProperty("backgroundImageLayout", layout);
    						break;
    					}
    				}
    			}
    		}
    		// Named patterns are written only when the dictionary is non-null and has entries.
    		if (this.workbook.Comments2.NamedPatterns != null && this.workbook.Comments2.NamedPatterns.Count != 0)
    		{
    			writer.WriteStartPart("namedPatterns");
    			this.WriteNamedPatterns(this.workbook, writer);
    		}
    		// customList is always written, even when there are no lists, as an empty children
    		// block.
    		writer.WriteStartPart("customList");
    		this.WriteCustomLists(this.workbook, writer);
    		// sparklineExs is written only when the type list is non-null, even if it is empty.
    		if (this.workbook.Comments2.SparklineTypes != null)
    		{
    			writer.WriteStartPart("sparklineExs");
    			this.WriteSparklineTypes(this.workbook, writer);
    		}
    		// The data manager string is passed through as raw content when it is non-empty.
    		if (!string.IsNullOrEmpty(this.workbook.DataManager))
    		{
    			writer.WriteStartPart("dataManager");
    			writer.WriteRawValue2(this.workbook.DataManager);
    		}
    		if (this.workbook.Comments2.IncrementalCalculation)
    		{
    			writer.WriteProperty("incrementalCalculation", this.workbook.Comments2.IncrementalCalculation);
    		}
    		if (this.workbook.Comments2.AllowDragHeaderToMove != 0)
    		{
    			writer.WriteProperty("allowDragHeaderToMove", this.workbook.Comments2.AllowDragHeaderToMove);
    		}
    		// The workbook's extras dictionary is written last, each value under a part named by
    		// its key.
    		foreach (KeyValuePair<string, object> item in extras)
    		{
    			writer.WriteStartPart(item.Key);
    			XmlWriterHelpers.WriteObject(writer, item.Value);
    		}
    		writer.WriteEndElement();
    	}
    	/// <summary>
    	/// Writes one element per sparkline type, holding only its typeName.
    	/// </summary>
    	private void WriteSparklineTypes(WorkbookDocument document, XmlWriterBase writer)
    	{
    		writer.WriteStartChildren();
    		foreach (SparklineEx sparkline in document.Comments2.SparklineTypes)
    		{
    			writer.WriteStartElement();
    			writer.WriteAttribute("typeName", sparkline.TypeName);
    			writer.WriteEndElement();
    		}
    		writer.WriteEndChildren();
    	}
    	/// <summary>
    	/// Writes all patterns as attributes of one element, using each key as the attribute name
    	/// and its text as the value.
    	/// </summary>
    	private void WriteNamedPatterns(WorkbookDocument document, XmlWriterBase writer)
    	{
    		writer.WriteStartElement();
    		foreach (KeyValuePair<string, string> pattern in document.Comments2.NamedPatterns)
    		{
    			writer.WriteAttribute(pattern.Key, pattern.Value);
    		}
    		writer.WriteEndElement();
    	}
    	/// <summary>
    	/// Writes each custom list as one string array, in list order.
    	/// </summary>
    	private void WriteCustomLists(WorkbookDocument document, XmlWriterBase writer)
    	{
    		writer.WriteStartChildren();
    		foreach (List<string> list in document.Comments2.CustomLists)
    		{
    			writer.WriteArray(list.ToArray());
    		}
    		writer.WriteEndChildren();
    	}
    }
}
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes a version element with fixed file version, product name and product version
    /// attributes. WorkbookPartWriter places it in its lossless extras.
    /// </summary>
    internal class VersionWriter : XmlPart
    {
    	public VersionWriter() : base("version")
    	{
    	}
    	public override void WriteXml(XmlWriterBase writer)
    	{
    		writer.WriteStartPart(this.Name);
    		writer.WriteStartElement();
    		writer.WriteAttribute("fileVer", "1.0");
    		writer.WriteAttribute("proName", "Document Solution for Excel-net");
    		writer.WriteAttribute("proVer", "7.2.0");
    		writer.WriteEndElement();
    	}
    }
}
