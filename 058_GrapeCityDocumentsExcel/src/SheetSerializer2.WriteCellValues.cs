/*
 * Converts worksheet content to and from the sheet JSON format. Writing goes through these steps:
 * formulas get array, dynamic-array or shared-formula markers. Values are written by type:
 * numbers, numbers in date cells, errors, rich text runs, and objects handed to a chosen
 * IJsonSerializer. Row and column style arrays are padded so that each position matches its index.
 * Reading starts in ReadSheet, which hands the property walk to ReadSheetProperties; results
 * collect in ref locals and caller lists and are applied only after the whole sheet object is
 * read. While HasFilterState is true, many properties are read to keep the stream aligned but are
 * not applied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	internal partial class SheetSerializer2
	{
		/// <summary>
		/// Writes the formula of one cell, in one of four forms. An array-formula anchor gets
		/// arrayInfo plus the text. A cell inside a dynamic-array state gets arrayInfo with
		/// isDynamicArray. A cell with a shared-formula entry gets only {"si": n}. Any other cell
		/// gets the plain text. Nothing is written when the formatted text is null or empty.
		/// </summary>
		private static void WriteFormula(Worksheet3 sheet, ItemSet state, EntryList dynamicArray, int namedStyleIndex, int row, int col, JsonStreamWriter2 writer)
		{
			string formula = ((IFormulaValues)sheet.CalculationOptions).GetFormattedCellTextById(namedStyleIndex, row, col, false, FormulaFormat.Json, false, false);
			if (!string.IsNullOrEmpty(formula))
			{
				CellRange4? range = null;
				// The call returns true for any cell inside an array formula, but sets range only
				// at the top-left cell. Other cells of the array therefore fall through and write
				// nothing, because the anchor already carries the formula.
				if (TryGetArrayFormula(sheet, namedStyleIndex, row, col, ref range))
				{
					if (range.HasValue)
					{
						writer.WritePropertyName("arrayInfo");
						writer.StartObject();
						writer.WriteProperty("col", range.Value.Column);
						writer.WriteProperty("colCount", range.Value.ColumnCount);
						writer.WriteProperty("row", range.Value.Row);
						writer.WriteProperty("rowCount", range.Value.RowCount);
						writer.EndObject();
						writer.EndProperty();
						writer.WriteProperty("formula", formula);
						return;
					}
				}
				else
				{
					if (state != null)
					{
						bool dynamicStateCleared = true;
						// The returned index is meaningful only when the out flag comes back
						// false.
						int dynamicStateIndex = state.Indices.GetValueFlagged(row, col, out dynamicStateCleared);
						if (!dynamicStateCleared)
						{
							range = state.Items[dynamicStateIndex];
							writer.WritePropertyName("arrayInfo");
							writer.StartObject();
							writer.WriteProperty("col", range.Value.Column);
							writer.WriteProperty("colCount", range.Value.ColumnCount);
							writer.WriteProperty("row", range.Value.Row);
							writer.WriteProperty("rowCount", range.Value.RowCount);
							writer.WriteProperty("isDynamicArray", true);
							writer.EndObject();
							writer.EndProperty();

							writer.WriteProperty("formula", formula);

							return;
						}
					}

					if (dynamicArray != null)
					{
						// The lookup stores the shared index plus one, so 0 means no shared
						// formula. For example, a stored 3 is written as si 2, the key that gy
						// reads back under "sharedFormulas".
						var si = dynamicArray.Lookup.GetValue(row, col);
						if (si > 0)
						{
							writer.WritePropertyName("formula");
							writer.StartObject();
							writer.WriteProperty("si", si - 1);
							writer.EndObject();
							writer.EndProperty();

							return;
						}
					}

					writer.WriteProperty("formula", formula);
				}
			}
		}

		/// <summary>
		/// Looks up the array-formula ranges registered under namedStyleIndex and scans them for
		/// the first one containing the cell. ContainsCell takes the column first. It returns true
		/// for a cell in any such range, and sets range only when the cell is that range's first
		/// row and first column, setting it to null otherwise. It returns false when there is no
		/// list or no range holds the cell.
		/// </summary>
		private static bool TryGetArrayFormula(Worksheet3 sheet, int namedStyleIndex, int row, int col, ref CellRange4? range)
		{
			List<CellRange4> rngs = null;
			if (sheet.CalculationOptions.Sheet.ArrayFormulaMap.TryGetValue(namedStyleIndex, out rngs))
			{
				foreach (var rn in rngs)
				{
					if (rn.ContainsCell(col, row))
					{
						if (rn.FirstRow == row && rn.FirstColumn == col)
						{
							range = rn;
							return true;
						}

						range = null;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Wraps WriteCellValue under a "value" property. With a null value only the property name
		/// and close are issued, since WriteCellValue writes nothing for null.
		/// </summary>
		private static void WriteValueElement(Worksheet3 sheet, object value, int header, int autoText, JsonStreamWriter2 writer)
		{
			writer.WritePropertyName("value");
			WriteCellValue(sheet, value, header, autoText, writer);
			writer.EndProperty();
		}

		/// <summary>
		/// Writes an error as a bare display string when StyleWriter maps it to code -1. Otherwise
		/// it writes an object holding both the display text (_error) and the numeric code (_code).
		/// </summary>
		public static void WriteError(CalcError error, JsonStreamWriter2 writer)
		{
			int errorCode = StyleWriter.ToErrorCode(error);
			string errorString = CalcErrorHelpers.ToDisplayText(error);
			if (errorCode == -1)
				writer.WriteValue(errorString);
			else
			{
				writer.StartObject();
				writer.WriteProperty("_error", errorString);
				writer.WriteProperty("_code", errorCode);
				writer.EndObject();
			}
		}

		/// <summary>
		/// Serializes a value
		/// </summary>
		/// <param name="value">The value to serializer</param>
		/// <param name="writer">The writer to write with</param>
		internal static void WriteCellValue(Worksheet3 sheet, object value, int header, int autoText, JsonStreamWriter2 writer)
		{
			// NaN has no JSON form, so it is turned into the #NUM! error before the type checks
			// and takes the error branch below.
			if (value is double && double.IsNaN((double)value))
				value = CalcError.Num;
			if (value is double || value is string || value is bool)
			{
				if (value is double)
				{
					// Whether a number is written as a date depends on the header and autoText
					// arguments, not on the value. For example, 45000.5 in a date cell becomes the
					// string "/OADate(45000.5)/" formatted with the invariant format, while in any
					// other cell it stays a JSON number.
					if (sheet.IsDateCell(header, autoText))
					{
						writer.WriteValue(string.Format(CultureInfo.InvariantCulture, "/OADate({0})/", ((double)value).ToString(InvariantFormats.e)));
					}
					else
					{
						writer.WriteValue((double)value);
					}
				}
				else if (value is string)
					writer.WriteValue(Convert.ToString(value, InvariantFormats.e));
				else if (value is bool)
					writer.WriteValue((bool)value);
			}
			else if (value is CalcError)
			{
				WriteError((CalcError)value, writer);
			}
			else if (value != null)
			{
				WriteObjectValue(sheet, writer, value);
			}
		}

		/// <summary>
		/// Serializes any value not handled by WriteCellValue. Barcode options, cascade sparklines,
		/// sparklines and RangeKey image references are first wrapped in serializable items. The
		/// chosen serializer must return array or object text. For example, "[1,2]" becomes
		/// StartArray, raw "1,2", EndArray. The writer opens and closes the brackets itself so its
		/// nesting state stays correct around the raw body. Any other non-null text throws
		/// FormatException, and null text writes a JSON null.
		/// </summary>
		private static void WriteObjectValue(Worksheet3 sheet, JsonStreamWriter2 writer, object value)
		{
			string json;

			if (value is BarcodeOptions2)
			{
				value = new BarcodeInfo(value as BarcodeOptions2);
			}
			else if (value is CascadeSparkline)
			{
				value = new CascadeSparklineWrapper(value as CascadeSparkline);
			}
			else
			{
				Sparkline3 sparkline = value as Sparkline3;
				if (sparkline != null)
				{
					value = new SparklineExItem(((SparklineExValueInfo)sparkline).Owner.ToString(), sparkline);
				}
				else
				{
					RangeKey pp = value as RangeKey;
					if (pp != null)
					{
						// A RangeKey is resolved through the sheet into image data, which is then
						// written as an "IMAGE" item.
						ImageSparkline fix = sheet.LoadImageData(pp);
						value = new SparklineExItem("IMAGE", fix);
					}
				}
			}

			json = GetSerializer(value).Serialize(value);

			if (json != null)
			{
				if (json.StartsWith("[", StringComparison.Ordinal) && json.EndsWith("]", StringComparison.Ordinal))
				{
					writer.StartArray();
					string ss = json.Substring(1, json.Length - 2);
					writer.WriteRawContent(ss);
					writer.EndArray();
				}
				else if (json.StartsWith("{", StringComparison.Ordinal) && json.EndsWith("}", StringComparison.Ordinal))
				{
					writer.StartObject();
					string ss = json.Substring(1, json.Length - 2);
					writer.WriteRawContent(ss);
					writer.EndObject();
				}
				else
					throw new FormatException(ResourceStrings.ExceptionInvalidIJsonSerializerSerialize2);
			}
			else
				writer.WriteNull();
		}

		/// <summary>
		/// Chooses the serializer in a fixed order. Extension items come first, then barcode and
		/// cascade wrappers. Next is the static WorkbookDocument.JsonSerializer, which overrides
		/// everything after it when set. Then ObjectJsonSerializer is used if it reports it can
		/// handle the value, and the default instance is the last resort. Reordering these checks
		/// changes which serializer wins when a value qualifies for several.
		/// </summary>
		public static IJsonSerializer GetSerializer(object value)
		{
			if (value is ExtensionItemBase)
			{
				return PrimitiveSerializers.ExtensionItem;
			}
			if (value is BarcodeInfo || value is CascadeSparklineWrapper)
			{
				return ContainerSerializers.Wrapper;
			}

			IJsonSerializer f = WorkbookDocument.JsonSerializer;
			if (f != null)
			{
				return f;
			}

			if (ObjectJsonSerializer.CanSerialize(value))
			{
				return new ObjectJsonSerializer();
			}

			return DefaultJsonSerializer.Instance;
		}

		/// <summary>
		/// JObject.Parse throws when the text is not a JSON object, so this serves only as a check.
		/// The parsed object is not kept.
		/// </summary>
		private static void ValidateJson(string value)
		{
			JObject obj = JObject.Parse(value);
		}

		/// <summary>
		/// Writes a rich text value as {"value": {"richText": [...]}}. The header and autoText
		/// arguments are not read here.
		/// </summary>
		private static void WriteRichTextValue(Worksheet3 sheet, List<RichTextRun> value, int header, int autoText, JsonStreamWriter2 writer)
		{
			writer.WritePropertyName("value");
			writer.StartObject();
			WriteRichTextRuns(sheet, value, writer);
			writer.EndObject();
			writer.EndProperty();
		}

		/// <summary>
		/// Writes a "richText" array with one object per run, in list order. WriteRichTextRun calls
		/// back into this for child runs, so nesting depth follows the run tree.
		/// </summary>
		private static void WriteRichTextRuns(Worksheet3 sheet, List<RichTextRun> runs, JsonStreamWriter2 writer)
		{
			writer.WritePropertyName("richText");
			writer.StartArray();
			foreach (var run in runs)
			{
				WriteRichTextRun(sheet, run, writer);
			}
			writer.EndArray();
			writer.EndProperty();
		}

		/// <summary>
		/// Writes one run. FontSize is written as "level", ColorIndex as "type", and non-empty
		/// child lists as a nested "richText" array. A "style" object is written only when the font
		/// has at least one part flag set. The text is written only when non-empty.
		/// </summary>
		private static void WriteRichTextRun(Worksheet3 sheet, RichTextRun run, JsonStreamWriter2 writer)
		{
			writer.StartObject();

			if (run.FontSize != null)
				writer.WriteProperty("level", run.FontSize.Value);

			if (run.ColorIndex != null)
				writer.WriteProperty("type", run.ColorIndex.Value);

			if (run.Children != null && run.Children.Count > 0)
				WriteRichTextRuns(sheet, run.Children, writer);

			if (run.Font != null && run.Font.Flags != FontParts.None)
			{
				writer.WritePropertyName("style");
				writer.StartObject();

				StyleWriter.WriteColorProperty(sheet.Workbook2, "foreColor", run.Font.Color, writer, false, false, false);

				StyleWriter.WriteFontProperties(sheet.Workbook2.RenderContext.Layout, run.Font, writer, false, false, null, false, true);
				// A theme font is written by role: Major becomes "Headings" and any other non-None
				// scheme becomes "Body".
				if (run.Font.Scheme != ThemeFont.None)
					writer.WriteProperty("themeFont", run.Font.Scheme == ThemeFont.Major ? "Headings" : "Body");
				writer.WriteProperty("vertAlign", (int)run.Font.VertAlign);
				// Outline and shadow are written only when their flag marks them as set on this
				// font, so an unset part is left out rather than written as false.
				if (run.Font.Flags.HasFlag(FontParts.Outline))
					writer.WriteProperty("isOutlineStyle", run.Font.Outline);
				if (run.Font.Flags.HasFlag(FontParts.Shadow))
					writer.WriteProperty("isShadowStyle", run.Font.Shadow);

				writer.EndObject();
			}
			if (!String.IsNullOrEmpty(run.Text))
				writer.WriteProperty("text", run.Text);
			writer.EndProperty();
			writer.EndObject();
		}

		/// <summary>
		/// Writes the column array so that array position equals column index. A column is emitted
		/// when it has a style that is not a separated hidden name, a pivot tag, or a sparkline alt
		/// text. Skipped columns before it are padded with empty objects. For example, data in
		/// columns 0 and 3 gives [{...},{},{},{...}]. Columns after the last emitted one are not
		/// padded.
		/// </summary>
		private void WriteColumnStyles(Worksheet3 sheet, int n, JsonStreamWriter2 writer, RunList<string> styles)
		{
			writer.StartArray();

			int m = 0;
			// The scan stops at the style bounds' EndColumn capped at 16384, but never below n.
			int j = Math.Min(styles.Bounds.EndColumn, 16384);
			j = Math.Max(j, n);

			for (int i = 0; i < j; i++)
			{
				var wi = styles.GetValue(0, i);
				var wj = sheet.Pivots.Columns.GetValueAt(0, i);
				var wk = sheet.Sparklines.Columns.GetValueAt(0, i);
				if ((!string.IsNullOrEmpty(wi) && !WorkbookJsonSerializer.IsSeparatedHiddenName(wi)) || wj != null || wk != null)
				{
					for (var k = m; k < i; k++)
					{
						writer.StartObject();
						writer.EndObject();
					}

					writer.StartObject();

					// With refresh-on-load the style name is left out, while tags and alt text are
					// still written.
					if (!IsRefreshOnLoad())
						writer.WriteProperty("style", wi);

					if (wj != null)
						WriteTag(writer, wj);

					if (wk != null)
						WriteAltText(writer, wk);

					writer.EndObject();

					// m marks the first index not yet written, so the next emitted column pads
					// only the gap after this one.
					m = i + 1;
				}
			}

			writer.EndArray();
		}

		/// <summary>
		/// Returns the value at column from the last run, and only when that run is open-ended (End
		/// == int.MaxValue). An empty list or a bounded last run gives null.
		/// </summary>
		private static string FindStringAt(RunList<string> styles, int column)
		{
			if (styles.IsEmpty)
				return null;

			string defaultStyle = null;
			var item = styles[styles.Count - 1];

			if (item.End == int.MaxValue)
			{
				defaultStyle = item.Values.ValueAt(column);
			}

			return defaultStyle;
		}

		/// <summary>
		/// Finds the run holding index and, if it really starts at or before index, returns the Tag
		/// of its last inner run. That tag is returned only when the inner run is open-ended; every
		/// other case gives null.
		/// </summary>
		private static string FindStringInRange(RunList<string> styles, int index)
		{
			if (styles.IsEmpty)
			{
				return null;
			}

			string defaultStyle = null;
			int ss = styles.FindRunIndex(index);

			if (ss >= 0)
			{
				var block = styles[ss];
				if (block.Start <= index && block.Values != null && block.Values.Count > 0)
				{
					var lastRun = block.Values[block.Values.Count - 1];
					if (lastRun.End == int.MaxValue)
					{
						defaultStyle = lastRun.Tag;
					}
				}
			}

			return defaultStyle;
		}

		/// <summary>
		/// Row counterpart of WriteColumnStyles. It scans rows 0 to m-1 with no cap and pads
		/// skipped rows with empty objects so array position equals row index. n tracks the first
		/// unwritten row.
		/// </summary>
		private void WriteRowStyles(Worksheet3 sheet, int m, JsonStreamWriter2 writer, RunList<string> styles)
		{
			writer.StartArray();

			int n = 0;
			for (var i = 0; i < m; i++)
			{
				var wi = styles.GetValue(i, 0);
				var wj = sheet.Pivots.Rows.GetValueAt(i, 0);
				var wk = sheet.Sparklines.Rows.GetValueAt(i, 0);
				if ((!string.IsNullOrEmpty(wi) && !WorkbookJsonSerializer.IsSeparatedHiddenName(wi)) || wj != null || wk != null)
				{
					for (var k = n; k < i; k++)
					{
						writer.StartObject();
						writer.EndObject();
					}

					writer.StartObject();

					if (!IsRefreshOnLoad())
						writer.WriteProperty("style", wi);

					if (wj != null)
						WriteTag(writer, wj);

					if (wk != null)
						WriteAltText(writer, wk);

					writer.EndObject();

					n = i + 1;
				}
			}

			writer.EndArray();
		}

		private void ResetCache(Worksheet3 sheet)
		{
			sheet.Calculator.ResetSpillCache();
		}

		/// <summary>
		/// A row counts as visible when it is the filter range's first row (its header) or at or
		/// past EndRow. The sheet's AutoFilter is checked only while FilterMode is set. The table
		/// filters are checked only when the sheet-level check passes, and each table's check
		/// replaces the result.
		/// </summary>
		private bool IsRowVisible(Worksheet3 sheet, int r)
		{
			bool overFilterRange = true;
			if (sheet.NamedRanges.AutoFilter != null && sheet.NamedRanges.FilterMode)
			{
				overFilterRange = r < (sheet.NamedRanges.AutoFilter.Range.FirstRow + 1)
					|| (!(r < sheet.NamedRanges.AutoFilter.Range.EndRow));
			}
			if (overFilterRange)
			{
				foreach (TableModel table in sheet.Tables.Tables)
				{
					overFilterRange = r < (table.AutoFilter.AutoFilter.Range.FirstRow + 1)
					|| (!(r < table.AutoFilter.AutoFilter.Range.EndRow));
				}
			}
			return overFilterRange;
		}

		/// <summary>
		/// Loads one sheet while the reader sits on the property whose name is the sheet name; a
		/// later "name" property overrides it. Property reading fills the locals below by ref. The
		/// order of what follows matters: range styles are merged, then frozen panes, spans,
		/// selection and default sizes are applied, and shared formula ids are resolved only after
		/// all cells are read.
		/// </summary>
		public void ReadSheet(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jreader, Dictionary<ColumnSpec, CellSet> styleHandlers, List<StyleDefinition2> cellHandlers, Dictionary<string, NamedStyle> sheetStyleMap, List<PageSetup2> namedStyleHandlers,
			List<PictureModel> oleHandlers, List<CommentModel> commentHandlers, List<PropertyBag2> chartHandlers, List<PropertyBag2> shapeHandlers, RunList<string> rowStyles, ref int index, IList<JsonError> pbiErrors, bool keepRowHeader)
		{
			int autoIndex1 = 0;
			int autoIndex2 = 0;
			// These counts, 200 rows and 20 columns, apply when the JSON has no rowCount or
			// columnCount property.
			int rowCount = 200;
			int columnCount = 20;
			int? frozenamingRowCount = null;
			int? frozenamingColCount = null;
			bool hasSelection = false;
			List<CellRange4> spans = new List<CellRange4>();
			double defaultWidth = 0;
			double defaultHeight = 0;
			Dictionary<string, CellSet> rangeStyleDic = new Dictionary<string, CellSet>();
			Dictionary<string, ColumnSpec> rangeFormatDic = new Dictionary<string, ColumnSpec>();
			Dictionary<string, string> tableNameDic = new Dictionary<string, string>();
			sheet.SetSheetName(jreader.Value as string, false);
			this.ReadSheetProperties(sheet, jreader, styleHandlers, cellHandlers, sheetStyleMap, namedStyleHandlers, oleHandlers, commentHandlers, chartHandlers, shapeHandlers, rowStyles, ref index, pbiErrors,
									ref autoIndex1, ref autoIndex2, ref rowCount, ref columnCount, ref frozenamingRowCount, ref frozenamingColCount, spans, ref defaultWidth, ref defaultHeight, ref hasSelection, rangeStyleDic, rangeFormatDic, tableNameDic, keepRowHeader);

			// These fields are filled during property reading and are handed to the caller's list
			// only after the whole sheet is read.
			cellHandlers.AddRange(columnStyleNames);
			cellHandlers.AddRange(chartNameRefs);
			cellHandlers.AddRange(deferredRangesC);

			sheet.MaxRowCount = rowCount;
			sheet.MaxColumnCount = columnCount;

			// Joins the two dictionaries by range key. The cells, rows and columns of each styled
			// range are added to the styleHandlers entry for its format spec, creating the entry
			// on first use. A range with no format under the same key is dropped.
			foreach (KeyValuePair<string, CellSet> pair in rangeStyleDic)
			{
				ColumnSpec spec;
				if (rangeFormatDic.TryGetValue(pair.Key, out spec))
				{
					CellSet cellSet;
					if (!styleHandlers.TryGetValue(spec, out cellSet))
					{
						cellSet = new CellSet();
						styleHandlers.Add(spec, cellSet);
					}
					cellSet.Cells.UnionWith(pair.Value.Cells);
					cellSet.Rows.UnionWith(pair.Value.Rows);
					cellSet.Columns.UnionWith(pair.Value.Columns);
				}
			}

			// Frozen panes and spans are applied only without filter state, matching the
			// frozen-trailing properties, which are also skipped then.
			if (!this.HasFilterState())
			{
				this.ApplyFrozenPane(sheet, frozenamingRowCount, frozenamingColCount);
				this.ApplyRanges(sheet, spans, rowCount, columnCount);
			}

			this.ApplySelectedCell(sheet, hasSelection, autoIndex1, autoIndex2);

			// A missing or non-positive width falls back to the axis' screen default, converted
			// from pixels to points.
			if (defaultWidth <= 0)
			{
				defaultWidth = FormulaUtil.PixelsToPoints(sheet.ColumnAxis.ScreenDefaultSize);
			}
			// The stored column runs are copied and cleared so the default width is set on an
			// empty list. The saved segments are then added back, keeping their own sizes on top
			// of the new default.
			var pr = sheet.ColumnAxis.RawSizeRuns.Clone();
			sheet.ColumnAxis.RawSizeRuns.Clear();
			sheet.ColumnSize = defaultWidth;
			foreach (var dd in pr)
			{
				sheet.ColumnAxis.RawSizeRuns.AddSegment(dd, true);
			}

			// Without a positive default height, -1 is stored as the default. With one, the same
			// clone, clear, set and replay sequence as for widths is used.
			if (defaultHeight <= 0)
				sheet.ColumnAxis2.SizeRuns.DefaultValue = -1d;
			else
			{
				var pc = sheet.ColumnAxis2.SizeRuns.Clone();
				sheet.ColumnAxis2.SizeRuns.Clear();
				sheet.DefaultColumnWidth2 = defaultHeight;
				foreach (var dd in pc)
				{
					sheet.ColumnAxis2.SizeRuns.AddSegment(dd, true);
				}
			}

			TableSerializer.ApplyDefinedNames(sheet, tableNameDic);

			// Cells read before "sharedFormulas" hold their si as a placeholder id (GetRowIndex).
			sheet.CellData.UpdateFormulaIds(null);
			sheet.CalculationOptions.Workbook.ApplySheetName(sheet.Name);
		}

		/// <summary>
		/// Reads the sheet object's properties until the EndObject at the depth where the call
		/// started. Nested objects end deeper and so do not stop the loop. Known properties consume
		/// their value and apply it to the sheet or to the ref locals. Unknown ones are logged and
		/// skipped so the reader stays aligned. Inside the switch, continue only moves to the next
		/// token, like break, but skips the assignment that follows.
		/// </summary>
		public void ReadSheetProperties(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jreader, Dictionary<ColumnSpec, CellSet> styleHandlers, List<StyleDefinition2> cellHandlers, Dictionary<string, NamedStyle> sheetStyleMap, List<PageSetup2> namedStyleHandlers,
			List<PictureModel> oleHandlers, List<CommentModel> commentHandlers, List<PropertyBag2> chartHandlers, List<PropertyBag2> shapeHandlers, RunList<string> rowStyles, ref int index, IList<JsonError> pbiErrors,
			ref int autoIndex1, ref int autoIndex2, ref int rowCount, ref int columnCount, ref int? frozenamingRowCount, ref int? frozenamingColCount, List<CellRange4> spans, ref double defaultWidth, ref double defaultHeight, ref bool hasSelection, Dictionary<string, CellSet> rangeStyleDic, Dictionary<string, ColumnSpec> rangeFormatDic, Dictionary<string, string> tableNameDic, bool keepRowHeader)
		{
			var depth = jreader.Depth;
			List<PendingChange> pendingChanges = new List<PendingChange>();
			while (jreader.Read())
			{
				if (jreader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == jreader.Depth)
					break;

				if (jreader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (jreader.Value as string)
					{
						case "referenceStyle":
							//the setting of option has not appply
							break;
						case "allowCellOverflow":
							//the setting of option has not appply
							break;
						case "keepUnknownFormulas":
							//the setting of option has not appply
							break;
						case "name":
							sheet.SetSheetName(jreader.ReadAsString(), false);
							break;
						case "index":
							jreader.Read();
							// "index" goes to the caller through the ref parameter; the sheet
							// itself does not receive it.
							index = Convert.ToInt32(jreader.Value);
							break;
						case "order":
							jreader.Read();
							sheet.ActiveRange = Convert.ToInt32(jreader.Value);
							break;
						case "isSelected":
							jreader.Read();
							sheet.SheetView.IsSelected = Convert.ToBoolean(jreader.Value);
							break;
						case "names":
							jreader.Read();
							WorkbookJsonSerializer.ReadDefinedNames(sheet.CalculationOptions.Workbook, jreader);
							break;
						case "rowFilter":
							jreader.Read();
							this.ReadAutoFilter(sheet, jreader);
							break;
						case "columns":
							jreader.Read();
							this.ReadColumnInfos(sheet, jreader);
							break;
						case "rows":
							jreader.Read();
							this.ReadRowHeights(sheet, jreader);
							break;
						case "frozenRowCount":
							jreader.Read();
							frozenamingRowCount = Convert.ToInt32(jreader.Value);
							break;
						case "frozenColCount":
							jreader.Read();
							frozenamingColCount = Convert.ToInt32(jreader.Value);
							break;
						case "frozenTrailingRowCount":
							jreader.Read();
                            // The value token is consumed before the check, so skipping under
                            // filter state leaves the reader on the next property.
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.SheetView.FrozenTrailingRowCount = Convert.ToInt32(jreader.Value);
							break;
						case "frozenTrailingColCount":
							jreader.Read();
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.SheetView.FrozenTrailingColumnCount = Convert.ToInt32(jreader.Value);
							break;
						case "frozenTrailingColumnStickToEdge":
							jreader.Read();
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.SheetView.FrozenTrailingColumnStickToEdge = Convert.ToBoolean(jreader.Value);
							break;
						case "frozenTrailingRowStickToEdge":
							jreader.Read();
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.SheetView.FrozenTrailingRowStickToEdge = Convert.ToBoolean(jreader.Value);
							break;
						case "frozenlineColor":
                            // This check runs before ReadAsString, so under filter state the color
                            // value is left for the next loop pass, which ignores it because it is
                            // not a property name.
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.SheetView.PrintOrder = sheet.Palette.GetCellFormat(StyleWriter.ParseColorInfo(jreader.ReadAsString()));
							break;
						// The count is stored both on the sheet and in the local, which ReadSheet
						// later applies as MaxRowCount.
						case "rowCount":
							jreader.Read();
							rowCount = Convert.ToInt32(jreader.Value);
							sheet.RowCount = rowCount;
							break;
						case "columnCount":
							jreader.Read();
							columnCount = Convert.ToInt32(jreader.Value);
							sheet.ColumnCount = columnCount;
							break;
						case "sparklineGroups":
							jreader.Read();
							SparklineSerializer.ReadSparklineGroups(sheet, jreader, this.HasFilterState());
							break;
						case "comments":
							jreader.Read();
							// Comments are always read so their tokens are consumed, but under
							// filter state they are discarded.
							var ic = CommentWriter.ReadComments(sheet, jreader);
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							commentHandlers.AddRange(ic);
							break;
						case "spans":
							jreader.Read();
							this.ReadRanges(jreader, spans);
							break;
						case "activeRow":
							jreader.Read();
							autoIndex1 = Convert.ToInt32(jreader.Value);
							break;
						case "activeCol":
							jreader.Read();
							autoIndex2 = Convert.ToInt32(jreader.Value);
							break;
						case "gridline":
							jreader.Read();
							this.ReadSheetView(sheet, jreader);
							break;
						case "zoomFactor":
							jreader.Read();
							// The JSON holds a fraction; for example, 1.25 becomes 125 percent.
							sheet.SheetView.ZoomPercent = Convert.ToInt32(Convert.ToDouble(jreader.Value) * 100);
							break;
						case "theme":
							jreader.Read();
							ThemeSerializer.ReadTheme(sheet, jreader, this.HasFilterState());
							break;
						case "conditionalFormats":
							jreader.Read();
							new ConditionalFormatSerializer().ReadRulesFromReader(sheet, jreader, this.HasFilterState());
							break;
						case "states":
							jreader.Read();
							var te = ReadJsonAsString(jreader, false);
							sheet.States = te;
							break;
						case "rowHeaderVisible":
							jreader.Read();
							sheet.SheetView.ShowRowLabels = Convert.ToBoolean(jreader.Value);
							break;
						case "colHeaderVisible":
							jreader.Read();
							sheet.SheetView.ShowColumnLabels = Convert.ToBoolean(jreader.Value);
							break;
						case "isProtected":
							jreader.Read();
							sheet.Protection.PasswordHashed = Convert.ToBoolean(jreader.Value);
							// AllowSelectLockedCells is given the same flag that was just read.
							sheet.Protection.AllowSelectLockedCells = sheet.Protection.PasswordHashed;
							break;
						case "protectionOption":
						case "protectionOptions":
							jreader.Read();
							// The protection options are handed on to another serializer together
							// with the reader.
							ProtectionSerializer.d(sheet.Protection, jreader);
							break;
						case "addition":
							jreader.Read();
							// The nested object is copied back to text after a leading "{" is
							// added. The last appended character is removed before the text is
							// stored under "addition"; the same pattern follows for gantt,
							// templateSetting, dirtyStyle, parameter and parameterUI.
							StringBuilder aa = new StringBuilder();
							aa.Append("{");
							AppendJsonTokens(jreader, aa);
							aa.Remove(aa.Length - 1, 1);
							sheet.ExtraOptions.Add("addition", aa.ToString());
							break;
						case "gantt":
							jreader.Read();
							StringBuilder ab = new StringBuilder();
							ab.Append("{");
							AppendJsonTokens(jreader, ab);
							ab.Remove(ab.Length - 1, 1);
							sheet.ExtraOptions.Add("gantt", ab.ToString());
							break;
						case "templateSetting":
							jreader.Read();
							StringBuilder ac = new StringBuilder();
							ac.Append("{");
							AppendJsonTokens(jreader, ac);
							ac.Remove(ac.Length - 1, 1);
							// The templateSetting property is stored under the key
							// "templateLossless", not under its own name.
							sheet.ExtraOptions.Add("templateLossless", ac.ToString());
							break;
						case "sheetType":
							jreader.Read();
							sheet.SheetType = Convert.ToInt32(jreader.Value);
							break;
						case "reportName":
							sheet.ReportName = jreader.ReadAsString();
							break;
						case "renderMode":
							sheet.RenderMode = (RenderMode)Enum.Parse(typeof(RenderMode), jreader.ReadAsString(), true);
							break;
						case "dirtyStyle":
							jreader.Read();
							StringBuilder ae = new StringBuilder();
							ae.Append("{");
							AppendJsonTokens(jreader, ae);
							ae.Remove(ae.Length - 1, 1);
							sheet.DirtyStyle = ae.ToString();
							break;
						case "template":
							// The template object is read by recursion into this method with the
							// same ref locals and lists, so its properties merge with, and may
							// override, those read at sheet level. Its own depth check stops the
							// recursion at the template's closing brace.
							this.ReadSheetProperties(sheet, jreader, styleHandlers, cellHandlers, sheetStyleMap, namedStyleHandlers, oleHandlers, commentHandlers, chartHandlers, shapeHandlers, rowStyles, ref index, pbiErrors,
			ref autoIndex1, ref autoIndex2, ref rowCount, ref columnCount, ref frozenamingRowCount, ref frozenamingColCount, spans, ref defaultWidth, ref defaultHeight, ref hasSelection, rangeStyleDic, rangeFormatDic, tableNameDic, keepRowHeader);
							break;
						case "parameter":
							jreader.Read();
							StringBuilder af = new StringBuilder();
							af.Append("{");
							AppendJsonTokens(jreader, af);
							af.Remove(af.Length - 1, 1);
							sheet.ReportParameter = af.ToString();
							break;
						case "parameterUI":
							jreader.Read();
							StringBuilder ag = new StringBuilder();
							ag.Append("{");
							AppendJsonTokens(jreader, ag);
							ag.Remove(ag.Length - 1, 1);
							sheet.ReportParameterUI = ag.ToString();
							break;
						case "printAllPages":
							// A null or missing value leaves ReportPrintAllPages unchanged.
							bool? h1 = jreader.ReadAsBoolean();
							if (h1 == null) continue;
							sheet.ReportPrintAllPages = h1.Value;
							break;
						case "tables":
							jreader.Read();
							TableSerializer.ReadTableArray(sheet, tableNameDic, jreader, this.HasFilterState(), null);
							break;
						case "visible":
							string visibility = jreader.ReadAsString();
							int value = 0;
							// Numeric text 0 to 2 is cast to Visibility, and other numbers are
							// ignored. Boolean text "false" hides the sheet, "true" leaves it as
							// is, and text of any other kind is ignored.
							if (int.TryParse(visibility, out value))
							{
								if (value < 0 || value > 2)
									continue;
								sheet.Visible = (Visibility)value;
							}
							else
							{
								if (bool.TryParse(visibility, out bool visible))
								{
									if (visible)
										continue;
									sheet.Visible = Visibility.Hidden;
								}
							}
							break;
						case "rowHeaderData":
							sheet.RowHeaderData = ReadJsonText(jreader);
							break;
						case "colHeaderData":
							sheet.ColumnHeaderData = ReadJsonText(jreader);
							break;
						case "rowHeaderAutoText":
							jreader.Read();
							sheet.RowHeaderAutoText = Convert.ToInt32(jreader.Value);
							break;
						case "colHeaderAutoText":
							jreader.Read();
							sheet.ColumnHeaderAutoText = Convert.ToInt32(jreader.Value);
							break;
						case "rowHeaderAutoTextIndex":
							jreader.Read();
							sheet.RowHeaderAutoTextIndex = Convert.ToInt32(jreader.Value);
							break;
						case "colHeaderAutoTextIndex":
							jreader.Read();
							sheet.ColumnHeaderAutoTextIndex = Convert.ToInt32(jreader.Value);
							break;
						case "data":
							jreader.Read();
							// The "data" reader and the "attachments" reader share pendingChanges.
							// The list lives only for this call, so both must appear in the same
							// sheet object, or template, to share entries.
							this.ReadPivotData(sheet, jreader, sheetStyleMap, rangeStyleDic, rowStyles, pbiErrors, pendingChanges, keepRowHeader);
							break;
						case "rowOutlines":
							jreader.Read();
							new PivotAxisSerializer().ReadAxis(sheet.ColumnAxis, jreader, this.HasFilterState());
							break;
						case "columnOutlines":
							jreader.Read();
							new PivotAxisSerializer().ReadAxis(sheet.ColumnAxis2, jreader, this.HasFilterState());
							break;
						case "outlineColumnOptions":
							jreader.Read();
							this.ReadOutlineColumn(sheet, jreader);
							break;
						case "sharedFormulas":
							// Shared formulas may come before or after "data". Cells read first
							// hold placeholder ids, which ReadSheet resolves once everything is
							// read.
							this.gy(sheet, jreader, pbiErrors, keepRowHeader);
							break;
						case "printInfo":
							jreader.Read();
							PageSetupSerializer.ReadPageSetup(sheet, jreader);
							break;
						case "slicers":
							jreader.Read();
							new SlicerSerializer().ReadSlicers(sheet, jreader, namedStyleHandlers, this.HasFilterState());
							break;
						case "sheetTabColor":
							jreader.Read();
							if (string.IsNullOrEmpty(jreader.Value as string))
								continue;
							sheet.SheetData.Layout = StyleWriter.ParseColorInfo(jreader.Value as string);
							break;
						case "selections":
							this.ReadSelection(sheet, jreader, out hasSelection);
							break;
						case "defaults":
							jreader.Read();
							// Both defaults are replaced by the out parameters, and a non-positive
							// result later falls back in ReadSheet.
							this.ReadSheetDimensions(sheet, jreader, out defaultWidth, out defaultHeight);
							break;
						case "namedStyles":
							jreader.Read();
							this.ReadStyles(sheet, jreader, sheetStyleMap, rangeStyleDic, rangeFormatDic);
							break;
						case "floatingObjects":
							jreader.Read();
							var sd = this.ReadExtendedItems(sheet, jreader);
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							oleHandlers.AddRange(sd);
							break;
						case "charts":
							chartHandlers.AddRange(UserShapeWriter.ReadSheetShapes(sheet, jreader, this.HasFilterState()));
							break;
						case "shapes":
							shapeHandlers.AddRange(ShapeJsonConverter.ReadShapes(sheet, jreader, this.HasFilterState()));
							break;
						case "validations":
							this.ReadShapes(sheet, jreader);
							break;
						case "tag":
							sheet.Tag = this.ReadTagValue(jreader);
							break;
						case "altText":
							object td = this.ReadAltText(jreader);
							if (td == null)
								continue;
							sheet.Sparklines.DefaultValue = td;
							break;
						case "autoGenerateColumns":
							bool? h2 = jreader.ReadAsBoolean();
							if (h2 == null) continue;
							sheet.AutoGenerateColumns = h2.Value;
							break;
						case "showRowOutline":
							jreader.Read();
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.ShowRowOutline = Convert.ToBoolean(jreader.Value);
							break;
						case "showColumnOutline":
							jreader.Read();
                            if (this.HasFilterState())
                            {
                                continue;
                            }
							sheet.ShowColumnOutline = Convert.ToBoolean(jreader.Value);
							break;
						case "autoMergeRangeInfos":
							AutoMergeRangeSerializer.ReadAutoMergeRanges(jreader, sheet);
							break;
						case "rowHeaderColCount":
							jreader.Read();
							sheet.RowHeaderColumnCount = Convert.ToInt32(jreader.Value);
							break;
						case "colHeaderRowCount":
							jreader.Read();
							sheet.ColumnHeaderRowCount = Convert.ToInt32(jreader.Value);
							break;
						case "showFormulas":
							jreader.Read();
							sheet.SheetView.ShowFormulas = Convert.ToBoolean(jreader.Value);
							break;
						case "showZeros":
							jreader.Read();
							sheet.SheetView.ShowZeros = Convert.ToBoolean(jreader.Value);
							break;
						case "cellStates":
							jreader.Read();
							CellStatesSerializer.ReadCellStates(sheet, jreader);
							break;
						case "pivotTables":
							jreader.Read();
							this.ReadPivotTables(jreader, sheet);
							break;
						case "shapeCollectionOption":
							this.ReadShapeCollectionOption(jreader, sheet);
							break;
						case "rowHeaderSpan":
							sheet.RowHeaderSpan = ReadJsonText(jreader);
							break;
						case "colHeaderSpan":
							sheet.ColumnHeaderSpan = ReadJsonText(jreader);
							break;
						case "rowHeaderColInfos":
							sheet.RowHeaderColumnInfos = ReadJsonText(jreader);
							break;
						case "colHeaderRowInfos":
							sheet.ColumnHeaderRowInfos = ReadJsonText(jreader);
							break;
						case "defaultData":
							sheet.DefaultData = ReadJsonText(jreader);
							break;
						case "attachments":
							if (!jreader.Read())
								throw new FormatException("Error reading from JsonReader. File was truncated.");
							AttachmentStore att = ReadJObject(jreader);
							att.Apply(sheet.ChartObjects, pendingChanges, null);
							break;
						case "rightToLeft":
							// A null or missing value counts as false.
							sheet.SheetView.IsRightToLeft = jreader.ReadAsBoolean().GetValueOrDefault();
							break;
						default:
							// Skipping the whole value keeps an unknown nested object from being
							// read as sheet properties.
							logger.LogDebug($"Read unknow node: {jreader.Value?.ToString()}");
							StyleWriter.SkipToEnd(jreader, false);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Reads "sharedFormulas" as WriteSharedFormulas writes it: index -> formula, baseRow,
		/// baseColumn (lastRow and lastColumn give the extent, which the cells' si carry). Each
		/// formula is parsed at its base cell and its id kept under the index, where the cells' si
		/// find it (ICalcEngine.GetRowIndex). A formula that does not parse goes to errors.
		/// </summary>
		private void gy(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jreader, IList<JsonError> errors, bool keepRowHeader)
		{
			// Moves from the property name onto its value, which is loaded whole as a JObject.
			jreader.Read();
			JObject sharedFormulas = JObject.Load(jreader);
			WorksheetCalc engine = (WorksheetCalc)sheet.Calculator.Calculator;
			foreach (JProperty item in sharedFormulas.Properties())
			{
				string formula = (string)item.Value["formula"];
				int row = (int)item.Value["baseRow"];
				int column = (int)item.Value["baseColumn"];
				try
				{
					// Formulas are parsed relative to their base cell, so relative references
					// resolve from baseRow and baseColumn. The property name is then parsed with
					// the invariant culture as the shared index. Only InvalidFormulaException is
					// caught, so other failures, such as a missing key, propagate.
					int id = engine.ParseFormulaIntoIndex(formula, new IntPair { First = row, Second = column }, false, false, false, true);
					engine.SetSharedFormulaId(Convert.ToInt32(item.Name, CultureInfo.InvariantCulture), id);
				}
				catch (InvalidFormulaException e)
				{
					logger.LogWarning(e, "Catch InvalidFormulaException in: sheet[" + sheet.Name + "], shared formula[" + item.Name + "], formula[" + formula + "].");
					if (errors != null)
					{
						errors.Add(new FormulaJsonError("Invalid formula", sheet.Name, row, column, formula));
					}
				}
			}
		}

		/// <summary>
		/// Builds an AttachmentStore from the current object, much as JObject.Load would build a
		/// JObject. A reader that has not started is advanced once. The token must then be
		/// StartObject or FormatException is thrown. After the properties are read, the reader must
		/// be back at the starting depth, which catches content that ends before the closing brace.
		/// </summary>
		private static AttachmentStore ReadJObject(Newtonsoft.Json.JsonTextReader reader)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
			}
			AttachmentStore jObject = new AttachmentStore();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw new FormatException("Error reading from JsonReader. File was truncated.");
			}
			ReadJObjectProperties(reader, jObject);
			if (reader.Depth != depth)
			{
				throw new FormatException("Unexpected end of content while loading.");
			}
			return jObject;
		}

		/// <summary>
		/// Stores each property as an Attachment under its name. A repeated name keeps the last
		/// value, and null values add no entry. Because ReadResourceInfo consumes each whole value,
		/// any token here other than a property name or the closing brace is malformed and throws.
		/// </summary>
		private static void ReadJObjectProperties(Newtonsoft.Json.JsonTextReader reader, AttachmentStore obj)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						string name = (string)reader.Value;
						if (!reader.Read())
						{
							throw new FormatException("Error reading from JsonReader.");
						}
						if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
						{
							obj.Attachments[name] = ReadResourceInfo(reader);
						}
						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw new FormatException("Unexpected token while loading JObject.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one attachment object with the same start, truncation and depth checks as
		/// ReadJObject, filling type, name and dataUrl.
		/// </summary>
		private static Attachment ReadResourceInfo(Newtonsoft.Json.JsonTextReader reader)
		{
			if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
			{
				throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
			}

			Attachment fromJsonReader = new Attachment();
			var depth = reader.Depth;
			if (!reader.Read())
			{
				throw new FormatException("Error reading from JsonReader. File was truncated.");
			}
			ReadResourceProperties(reader, fromJsonReader);
			if (reader.Depth != depth)
			{
				throw new FormatException("Unexpected end of content while loading.");
			}
			return fromJsonReader;
		}

		/// <summary>
		/// Accepts only scalar values for type, name and dataUrl, which are converted to strings.
		/// An object or array there throws, and null leaves the field unset. Other properties are
		/// skipped whole so the loop stays aligned on property names.
		/// </summary>
		private static void ReadResourceProperties(Newtonsoft.Json.JsonTextReader reader, Attachment child)
		{
			do
			{
				switch (reader.TokenType)
				{
					case Newtonsoft.Json.JsonToken.PropertyName:
						switch ((string)reader.Value)
						{
							case "type":
								if (!reader.Read())
								{
									throw new FormatException("Error reading from JsonReader.");
								}
								if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
								{
									if(reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
										throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));

									child.Type = Convert.ToString(reader.Value);
								}
								break;
							case "name":
								if (!reader.Read())
								{
									throw new FormatException("Error reading from JsonReader.");
								}
								if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
										throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));

									child.Name = Convert.ToString(reader.Value);
								}
								break;
							case "dataUrl":
								if (!reader.Read())
								{
									throw new FormatException("Error reading from JsonReader.");
								}
								if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
										throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));

									child.DataUrl = Convert.ToString(reader.Value);
								}
								break;
							default:
								StyleWriter.SkipToEnd(reader, false);
								break;
						}
						break;
					case Newtonsoft.Json.JsonToken.EndObject:
						return;
					default:
						throw new FormatException("Unexpected token while loading JObject.");
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads each object in the pivot table array until the EndArray at the starting depth.
		/// Under filter state the tables are still read so the reader moves past them, and then all
		/// tables in the collection are cleared.
		/// </summary>
		private void ReadPivotTables(Newtonsoft.Json.JsonTextReader reader, Worksheet3 sheet)
		{
			var pvts = sheet.DataTables;

			var depth = reader.Depth;

			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth)
					break;

				if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
				{
					this.ReadPivotTable(reader, pvts);
				}
			}

			if (HasFilterState())
			{
				pvts.Tables.Clear();
			}
		}

		/// <summary>
		/// Reads the shape options object until its closing brace at the starting depth. Only
		/// snapMode is applied, and ReadAsInt32 yields null for a JSON null.
		/// </summary>
		private void ReadShapeCollectionOption(Newtonsoft.Json.JsonTextReader reader, Worksheet3 sheet)
		{
			var depth = reader.Depth;

			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
					break;

				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.Value as string)
					{
						case "snapMode":
							sheet.ShapeSnapMode = reader.ReadAsInt32();
							break;
						default:
							break;
					}
				}
			}
		}

	}
}
