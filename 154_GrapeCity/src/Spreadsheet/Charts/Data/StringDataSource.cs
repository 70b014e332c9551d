/*
 * Serves a chart's text data, such as category labels, from a worksheet formula, with an optional
 * filter that narrows a multi-level source to one row or column. Import reads the formula, the
 * cached strings and an extension that splits the full source from the chosen level; the level
 * stays as formula text in _filterRef until LoadFormulaBindings resolves it into FilterReference.
 * During evaluation, OnCollectValues swaps the source for the filter range and flattens
 * references, reference lists, arrays and scalars into sparse StringValue arrays keyed by point
 * index. GetValue reads the evaluated values first and falls back to the imported cache; Export
 * writes the formula, the optional filter extension and the cache.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.UI;
using Expression = GrapeCity.CalcEngine.Expression;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Charts.Data
{
	/// <summary>
	/// 圖表的字串資料來源
	/// </summary>
	internal class StringDataSource : CellRangeDataSource<StringValue>
	{
		/// <summary>
		/// 圖表對象
		/// </summary>
		private ChartObject _chartObj;
		
		
		/// <summary>
		/// 字串的Cache
		/// </summary>
		private protected DynamicArray<StringValue> _strCache;
		
		/// <summary>
		/// 篩選源參照
		/// </summary>
		private string _filterRef;
		
		/// <summary>
		/// 篩選範圍是典型的參照範圍
		/// </summary>
		private WorksheetReference FilterReference;
		
		/// <summary>
		/// FilterReference starts empty, which means no level filter, so GetFilterLevel returns -1
		/// until a level is set.
		/// </summary>
		public StringDataSource()
		{
			FilterReference = WorksheetReference.Empty;
		}
		
		public StringDataSource(string refersTo)
		{
			_refersTo = refersTo;
			FilterReference = WorksheetReference.Empty;
		}
		
		internal override PrecedentFlags GetPrecedentFlags()
		{
			// Adds one extra flag to those reported by the base class.
			return base.GetPrecedentFlags() | (PrecedentFlags)1024;
		}
		
		/// <summary>
		/// 取得圖表對象
		/// </summary>
		internal ChartObject ChartObject
		{
			get
			{
				return _chartObj;
			}
		}
		
		private protected override bool AllowMultiRanges
		{
			get
			{
				return true;
			}
		}
		
		private protected override bool DisplayHidden
		{
			get
			{
				// Without an owning chart object, hidden cells are never displayed.
				return _chartObj != null && _chartObj.DisplayHidden;
			}
		}
		
		/// <summary>
		/// 取得篩選來源參照（公式字串）
		/// </summary>
		internal string FilterSourceReference
		{
			get
			{
				return _filterRef;
			}
		}
		
		/// <summary>
		/// 取得篩選層級
		/// </summary>
		/// <param name="direction">維度</param>
		internal int GetFilterLevel(FormulaDirection direction)
		{
			// Returns -1 when no filter is set and -3 when the filter was set with an empty range,
			// matching the codes SetFilterLevel accepts.
			if (FilterReference.IsEmpty)
			{
				return -1;
			}
			Reference filterRange = FilterReference._range;
			if (filterRange.IsEmpty())
			{
				return -3;
			}
			// Row direction measures the column offset and column direction the row offset.
			// Example: source columns 3 to 4 and filter column 4 give level 1 for Row.
			Reference sourceRange = Reference._range;
			if (direction != FormulaDirection.Row)
			{
				return filterRange.Row - sourceRange.Row;
			}
			return filterRange.Column - sourceRange.Column;
		}
		
		/// <summary>
		/// 設定快取層級
		/// </summary>
		/// <param name="level">層級索引，-1=使用自帶來源區域，-2=不變更，-3=隱藏該層級</param>
		/// <param name="direction">The direction.</param>
		internal void SetFilterLevel(int level, FormulaDirection direction)
		{
			// An empty range that is still tied to the sheet marks the level as hidden;
			// UpdateFilterredValue then yields null, so no values are collected.
			if (level == -3)
			{
				FilterReference = new WorksheetReference(Reference.Worksheet, GrapeCity.Spreadsheet.Reference.Empty);
				SetDirty(false, false);
				return;
			}
			bool reset = level == -1;
			// A level that falls outside the source range changes nothing, and so does -2, because
			// neither sets reset nor a new filter.
			if (level >= 0)
			{
				WorksheetReference worksheetReference = Reference;
				Reference range = worksheetReference._range;
				if (direction == FormulaDirection.Row)
				{
					// A single-column source has only level 0, which is the whole source, so the
					// filter is cleared.
					if (level == 0 && range.ColumnCount == 1)
					{
						reset = true;
					}
					else
					{
						// Example: source columns 3 to 4, level 1 gives column 4, which is within
						// Column2, so the filter becomes column 4 across all source rows.
						int num = range.Column + level;
						if (num <= range.Column2)
						{
							FilterReference = new WorksheetReference(worksheetReference.Worksheet, range.Row, num, range.Row2, num);
							SetDirty(false, false);
						}
					}
				}
				else
				{
					if (level == 0 && range.RowCount == 1)
					{
						reset = true;
					}
					else
					{
						// Same as the row case, with rows: the filter is one whole row of the
						// source at Row + level.
						int num2 = range.Row + level;
						if (num2 <= range.Row2)
						{
							FilterReference = new WorksheetReference(worksheetReference.Worksheet, num2, range.Column, num2, range.Column2);
							SetDirty(false, false);
						}
					}
				}
			}
			if (reset)
			{
				FilterReference = WorksheetReference.Empty;
				SetDirty(false, false);
			}
		}
		
		internal override Expression AutoCorrectExpression(IReferenceSource activeSheet, WorksheetBase ownerWorksheet, FormulaEngine formulaEngine, Expression expr)
		{
			// A single-child expression of this type is replaced by its only child before the base
			// class corrects it.
			if (expr._exprType == (ExpressionTypes)31 && expr.ExpressionCount == 1)
			{
				expr = expr.GetExpression(0);
			}
			return base.AutoCorrectExpression(activeSheet, ownerWorksheet, formulaEngine, expr);
		}
		
		/// <summary>
		/// 取得指定索引之稀疏值
		/// </summary>
		/// <param name="index">索引</param>
		/// <returns>索引之稀疏值</returns>
		internal StringValue GetValue(int index)
		{
			// Values holds the evaluated points sorted by index and may skip indices; a missing
			// index gets an empty text carrying that index.
			StringValue[] values = Values;
			if (values != null)
			{
				int num = ArrayHelper.BinarySearch(values, index, 0, values.Length);
				if (num < 0)
				{
					return new StringValue(index, "");
				}
				return values[num];
			}
			// Before evaluation, such as right after import, the cache read from the file supplies
			// the text.
			if (_strCache._size > 0)
			{
				int num2 = _strCache.BinarySearch(index);
				if (num2 >= 0)
				{
					return _strCache._innerArray[num2];
				}
			}
			return new StringValue(index, string.Empty);
		}
		
		/// <summary>
		/// 取得字串值陣列
		/// </summary>
		/// <returns>
		/// 資料集合
		/// </returns>
		internal string[] AsStringArray()
		{
			// Texts come in stored order, not by index, so with skipped indices array position and
			// point index can differ; null is returned when there are no values.
			StringValue[] values = Values;
			if (values != null)
			{
				int num = values.Length;
				if (num > 0)
				{
					string[] array = new string[num];
					for (int i = 0; i < num; i++)
					{
						array[i] = values[i].Text;
					}
					return array;
				}
			}
			return null;
		}
		
		private protected Value UpdateFilterredValue(Value value)
		{
			// With a filter set, the evaluated source is replaced by the filter range, so only
			// that row or column is collected.
			if (!FilterReference.IsEmpty)
			{
				Reference range = FilterReference._range;
				if (range.IsEmpty())
				{
					// An empty filter range is the hidden-level marker and yields null, which
					// makes OnCollectValues return null.
					return null;
				}
				value = new Value();
				value.SetReference(range.Row, range.Column, range.Row2, range.Column2, FilterReference.WorksheetInternal);
			}
			return value;
		}
		
		private protected override StringValue[] OnCollectValues(EvaluationContext context, Value result, StringValue emptyValue, bool skipHiddenCells)
		{
			int num = 0;
			// num is the starting point index that the recursive collector advances.
			result = UpdateFilterredValue(result);
			if (result == null)
			{
				return null;
			}
			var tuple = OnCollectValues(context, result, emptyValue, skipHiddenCells, ref num);
			StringValue[] item = tuple.Item1;
			// A result flagged as empty becomes null, so callers cannot tell it from a hidden
			// level.
			if (!tuple.Item2)
			{
				return item;
			}
			return null;
		}

		#region OnCollectValues

		private static (StringValue[] values, bool empty) OnCollectValues(EvaluationContext context, Value result,
			StringValue emptyValue, bool skipHiddenCells, ref int index)
		{
			bool? empty = null;
			var dynArray = new DynamicArray<StringValue>(0);
			switch (((PrimitiveValue)result)._valueType)
			{
				case (ValueType)(ValueType.Reference | ValueType.SpecialStringRange):
				case ValueType.Reference:
					var rangeInfo = (Reference)result.GetAccessibleReference(context);
					// Blocks with more than one row and more than one column are handed to
					// CombinedStringDataSource.CollectValuesMulti; they count as empty when it
					// returns no values.
					if (rangeInfo.RowCount > 1 && rangeInfo.ColumnCount > 1)
					{
						int rowCount = rangeInfo.RowCount;
						int columnCount = rangeInfo.ColumnCount;
						StringValue[] multiValues = CombinedStringDataSource.CollectValuesMulti(context, result, rangeInfo, skipHiddenCells,
							ref rowCount, ref columnCount, true, rowCount < columnCount, out bool _, '\n');
						return (multiValues, multiValues.Length == 0);
					}
					var refSource = result.ReferenceSource ?? context._contextRefSource;
					// Cells are calculated before their text is read, so formula cells give
					// current text.
					refSource.EnsureCalculated(context, rangeInfo.Row, rangeInfo.Column, rangeInfo.Row2, rangeInfo.Column2);
					var sheet = refSource as WorksheetBase;
					var layoutManager = sheet?._layoutManager;
					IndexBitmap rowVisiblity;
					IndexBitmap colVisiblity;
					if (layoutManager == null)
					{
						// A source that is not a worksheet has no layout, so hidden-cell skipping
						// is turned off and the bitmaps are never read.
						skipHiddenCells = false;
						colVisiblity = null;
						rowVisiblity = null;
					}
					else
					{
						rowVisiblity = layoutManager.GetRowAxisVisibility();
						colVisiblity = layoutManager.GetColumnAxisVisibility();
					}
					// Stays true only if no column is visited at all, for example when every row
					// is hidden.
					empty = true;
					var row = rangeInfo.Row;
					var row2 = rangeInfo.Row2;
					var col = rangeInfo.Column;
					var col2 = rangeInfo.Column2;
					// A one-row range numbers points by column offset, otherwise by row offset.
					bool isRow = rangeInfo.ColumnCount > 1;
					ColumnDataJumper jumper = default(ColumnDataJumper);

					for (int r = row; r <= row2; r++)
					{
						if (skipHiddenCells)
						{
							// A row whose bit is set in the row bitmap is skipped when hidden
							// cells are skipped.
							if (rowVisiblity.Get(r))
							{
								continue;
							}
						}

						// The jumper visits only non-empty columns of the range, restarted for
						// each row.
						for (var cd = jumper.Init(sheet, col, col2, row, row2, false, true);
						     cd != null;
						     cd = jumper.MoveNextNonEmptyColumn())
						{
							var c = cd.ColumnIndex;
							if (skipHiddenCells && colVisiblity.Get(c)) continue;
							empty = false;
							string str = refSource.GetText(context, r, c);
							// Blank text is not stored, leaving a gap in the indices. Example:
							// rows 5 to 7 with index 0 and only row 6 filled give one value at
							// index 1.
							if (!string.IsNullOrEmpty(str))
							{
								var newIndex = (isRow ? c - col : r - row) + index;
								dynArray.Add(new StringValue(newIndex, str));
							}
						}
					}

					break;
				case (ValueType)(ValueType.Reference | ValueType.ReferenceList):
					var tempResult = context.AllocValue();
					var tempSource = result.GetReferenceSource(context, 0);
					// Each area is collected with the running index, which then grows by the
					// number of values stored, not cells, so a three-cell area with two texts
					// shifts the next area by 2.
					for (int i = 0, num = result.ReferenceCount; i < num; i++)
					{
						tempResult.SetReference(result.GetReference(context, i), tempSource);
						var collectValues = OnCollectValues(context, tempResult, emptyValue, skipHiddenCells, ref index);
						StringValue[] values = collectValues.values;
						if (empty.HasValue)
						{
							// The list is empty only if every area was empty.
							empty = collectValues.empty && empty.Value;
						}
						else
						{
							empty = collectValues.empty;
						}

						dynArray.AddRange(values);
						index += values.Length;
					}

					// Frees the temporary value taken by AllocValue above.
					context.DeallocValue();
					break;
				case ValueType.Values:
					var arrayValue = result.GetValuesArray();
					var rc = arrayValue.RowCount;
					var cc = arrayValue.ColumnCount;
					// Array elements get consecutive indices in row-major order, including blank
					// ones, which are stored as empty text.
					for (int r = 0; r < rc; r++)
					{
						for (int c = 0; c < cc; c++)
						{
							var pv = arrayValue[r, c];
							switch (pv.ValueType)
							{
								case PrimitiveValueType.Error:
									dynArray.Add(new StringValue(index,
										FormulaEngine.ERROR_2_STRING_MAP[(byte)pv.GetError(null)]));
									break;
								case PrimitiveValueType.Number:
									var n = pv.GetNumber(context, false);
									string s = context.ConvertToString(n);
									dynArray.Add(new StringValue(index, s));
									break;
								case PrimitiveValueType.Date:
									dynArray.Add(new StringValue(index, context.Format(pv.GetDate(context, true))));
									break;
								case PrimitiveValueType.Time:
									dynArray.Add(new StringValue(index, context.Format(pv.GetTime(context, true))));
									break;
								case PrimitiveValueType.Logical:
									dynArray.Add(new StringValue(index,
										pv.GetLogical(null, true) ? BuiltInDatas.TRUE : BuiltInDatas.FALSE));
									break;
								case PrimitiveValueType.Text:
									dynArray.Add(new StringValue(index, pv.GetText(null, true)));
									break;
								default:
									dynArray.Add(new StringValue(index, ""));
									break;
							}

							index++;
						}
					}

					break;
				case ValueType.Number:
				{
					// Scalar results become a single point at index 0 and are never flagged empty.
					return (new[] { new StringValue(0, context.Format(result._number)) }, false);
				}
				case ValueType.Error:
					// An invalid reference maps to the shared StringValue.ReferenceError; other
					// errors use their text from the formula engine's error map.
					return result._error == CalcError.ReferenceIsInvalid
						? (new[] { StringValue.ReferenceError }, false)
						: (new[]
						{
							new StringValue(0,
								FormulaEngine.ERROR_2_STRING_MAP[(byte)result._error])
						}, false);
				case ValueType.Logical:
					return (new[]
					{
						new StringValue(0, result._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE)
					}, false);
				case ValueType.ObjectReference:
					return result._obj is IReadonlyPrimitiveValue primitive
						? (new[]
						{
							new StringValue(0, primitive.GetText(context, false))
						}, false)
						: (new[]
						{
							new StringValue(0, result._obj.ToString())
						}, false);
				default:
					return (new StringValue[] { new StringValue(0, "") }, false);
			}

			// A null flag, as for an array or a reference list with no areas, counts as not empty.
			return (dynArray.ToArray(), empty != null && empty.Value);
		}
		#endregion
		
		internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context, bool isFilterred = false)
		{
			// Set once an extension supplied the full source formula; a later "f" then holds only
			// the level formula and is skipped.
			bool formulaIsFullSouresRef = false;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
					{
						switch (reader.LocalName)
						{
							case "f":
							{
								if (formulaIsFullSouresRef)
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
									continue;
								}
								break;
							}
							case "strCache":
							case "dlblRangeCache":
							case "dlblFieldTableCache":
								// Each of the three cache elements is read into the same
								// _strCache; a later one replaces an earlier one.
								_strCache = reader.ReadStringData();
								continue;
							case "extLst":
								// When the extension is not a source extension the formula stays
								// as it is.
								if (!ChartReader.ReadExtLst(reader, packagePart, context, ReadExt))
								{
									continue;
								}
								formulaIsFullSouresRef = (_refersTo != null);
								continue;
							default:
								OpenXmlHelper.IgnoreReadingElement(reader);
								continue;
						}
						// Reached only from the "f" case when no full source was read; "f" text
						// becomes the source formula.
						_refersTo = OpenXmlHelper.ReadContentText(reader);
						break;
					}
					case XmlNodeType.EndElement:
						return;
				}
			}
		}
		
		private bool ReadExt(XmlReader reader, PackagePart packagePart, ImportContext context, string uri)
		{
			if (ChartReader.ReadSourceExt(reader, packagePart, context, uri, out string fullSourceFormula, out string refersTo))
			{
				// An extension without a level formula records a hidden level; otherwise the level
				// text waits in _filterRef for LoadFormulaBindings.
				if (refersTo == null)
				{
					FilterReference = new WorksheetReference(Worksheet.UndefinedWorksheet, GrapeCity.Spreadsheet.Reference.Empty);
				}
				else
				{
					_filterRef = refersTo;
				}
				// The full source replaces any formula read so far.
				_refersTo = fullSourceFormula;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Writes the element holding a formula reference extension, with the formula inside the
		/// nested sqref element.
		/// </summary>
		internal static void ExportSourceExt(XmlWriter writer, string formula, string elementName, string prefix = "c")
		{
			writer.WriteStartElement(prefix, elementName, null);
			writer.WriteStartElement(prefix, "extLst", null);
			writer.WriteStartElement(prefix, "ext", null);
			writer.WriteAttributeString("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
			writer.WriteStartElement("c15", "formulaRef", null);
			writer.WriteStartElement("c15", "sqref", null);
			writer.WriteString(formula);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c", string elementName = "strRef", string rangeCacheName = "strCache")
		{
			Export(writer, packagePart, context, parent, Guid.Empty, prefix, elementName, rangeCacheName, prefix);
		}
		
		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Guid id, string prefix = "c", string elementName = "strRef", string rangeCacheName = "strCache", string cachePointPrefix = "c")
		{
			// Nothing is written when there is neither a formula nor a cached string.
			string refersTo = GetRefersTo(0, 0, context);
			bool flag = !string.IsNullOrEmpty(refersTo);
			if (flag || _strCache._size != 0)
			{
				writer.WriteStartElement(prefix, elementName, null);
				if (id != Guid.Empty)
				{
					// The id is written in braces and upper case.
					writer.WriteElementString("c15", "txfldGUID", null, id.ToString("B").ToUpper());
				}
				if (flag)
				{
					if (!FilterReference.IsEmpty)
					{
						// With a filter, the full formula goes to the extension and the filter
						// range's A1 text to "f", the layout Import expects.
						ExportFilterSource(writer, GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference((GrapeCity.CalcEngine.RangeReference)FilterReference._range, FilterReference.WorksheetInternal, null), refersTo, prefix);
					}
					else
					{
						writer.WriteStartElement(prefix, "f", null);
						writer.WriteString(refersTo);
						writer.WriteEndElement();
					}
				}
				ExportCache(writer, prefix, rangeCacheName, cachePointPrefix);
				writer.WriteEndElement();
			}
		}
		
		internal static void ExportFilterSource(XmlWriter writer, string filterFormula, string fullSourceFormula, string prefix = "c")
		{
			// The c15 namespace is declared on both extLst and ext before the c15 elements inside.
			writer.WriteStartElement(prefix, "extLst", null);
			writer.WriteAttributeString("xmlns", "c15", null, "http://schemas.microsoft.com/office/drawing/2012/chart");
			writer.WriteStartElement(prefix, "ext", null);
			writer.WriteAttributeString("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
			writer.WriteAttributeString("xmlns", "c15", null, "http://schemas.microsoft.com/office/drawing/2012/chart");
			writer.WriteStartElement("c15", "fullRef", null);
			writer.WriteStartElement("c15", "sqref", null);
			writer.WriteString(fullSourceFormula);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement("c15", "levelRef", null);
			writer.WriteStartElement("c15", "sqref", null);
			writer.WriteString(filterFormula);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement(prefix, "f", null);
			writer.WriteString(filterFormula);
			writer.WriteEndElement();
		}
		
		internal static void ExportCache(XmlWriter writer, string prefix, string rangeCacheName, string cachePointPrefix, DynamicArray<StringValue> values)
		{
			writer.WriteStartElement(prefix, rangeCacheName, null);
			// Writes _size items from the backing array, since the array may be longer than the
			// used part.
			ChartWriter.WriteArrayValue(writer, values._innerArray, values._size, true, cachePointPrefix);
			writer.WriteEndElement();
		}
		
		private protected virtual void ExportCache(XmlWriter writer, string prefix, string rangeCacheName, string cachePointPrefix)
		{
			// An empty cache writes no cache element at all.
			if (_strCache._size != 0)
			{
				ExportCache(writer, prefix, rangeCacheName, cachePointPrefix, _strCache);
			}
		}
		
		private protected override void ResetCache()
		{
			base.ResetCache();
			// Imported strings are dropped with the base cache, so GetValue relies on evaluated
			// values afterwards.
			_strCache.Clear();
		}
		
		private void SetOwner(ChartObject chartObj, ICellRangeDataSourceOwner<StringValue> owner)
		{
			_chartObj = chartObj;
			// Without a given owner, the chart object is the owner.
			SetOwner(owner ?? chartObj);
			ResetCache();
		}
		
		internal virtual bool LoadFormulaBindings(Workbook workbook, ChartObject chartObj, bool isA1, ICellRangeDataSourceOwner<StringValue> owner = null)
		{
			// A chart on a worksheet resolves references against that sheet; otherwise the active
			// sheet is used.
			Worksheet defaultSheet = (chartObj.WorksheetDrawing != null) ? chartObj.Worksheet : workbook.ActiveSheet;
			string refersTo = _refersTo;
			// Returns false without binding when the formula is empty or cannot be registered.
			if (!string.IsNullOrEmpty(refersTo) && workbook._names.AddExternalVariable(defaultSheet, 0, 0, null, this, refersTo, isA1, null, false))
			{
				SetOwner(chartObj, owner);
				AttachToCalcEngine();
				RangeReference Range;
				Worksheet Sheet;
				// The level text is resolved once and cleared, so later calls keep the resolved
				// FilterReference; text that fails to parse is kept.
				if (_filterRef != null && UIHelper.ParseRangeReference(defaultSheet, 0, 0, _filterRef, true, true, out Range, out Sheet))
				{
					FilterReference = new WorksheetReference(Sheet, Range.Row, Range.Column, Range.Row2, Range.Column2);
					_filterRef = null;
				}
				return true;
			}
			return false;
		}
		
		private protected override CellRangeDataSource<StringValue> CreateInstance()
		{
			return new StringDataSource();
		}
	}
}
