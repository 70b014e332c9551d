/*
 * Turns calculation-engine values into display strings and builds the lists and references behind
 * the spreadsheet's dropdown and name box. Format saves the caller's evaluation error, formats the
 * value by its type, and restores the saved error before it returns. GetPickupDropDownList finds a
 * run of data entries above the cell and one below it in the same column, then passes each run to
 * CollectDistinctTexts. TryGetNameBoxReference parses a formula, and TryGetReferences evaluates it
 * into worksheet references. AddDefinedName uses BuildReferenceExpression to turn references into
 * an expression for a new or existing name, and IsMatchedNameBoxItem checks a name box entry
 * against a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.UI
{
	public static partial class UIHelper
	{
		/// <summary>
		/// Returns the general-format display text of value, using the culture and language package
		/// of the worksheet's workbook set. Errors come back through calcError and also as
		/// formatted error text. When isCalcArray is true, text is quoted and arrays are written as
		/// {…;…}. context.ReferenceSource must be a Worksheet, because the result of the as-cast is
		/// dereferenced without a null check.
		/// </summary>
		public static string Format(IEvaluationContext context, IValue value, out CalcError calcError, int maxDisplayLength, bool isCalcArray = true)
		{
			calcError = CalcError.None;

			FormatResult formatResult = new FormatResult();
			Worksheet worksheet = context.ReferenceSource as Worksheet;
			Formatter generalFormatter = Formatter.GetGeneral(worksheet.WorkbookSet.Culture, worksheet.WorkbookSet.LanguagePackage, worksheet.WorkbookSet);
			// True when the calculation engine uses A1 style. It only decides which relative flags
			// go on whole-row and whole-column ranges.
			Boolean ISA1Reference1 = (Boolean)(worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);

			// The caller's error is cleared so that context.Error shows only errors raised by the
			// conversions below. It is put back before the method returns, so the caller's error
			// state stays as it was.
			CalcError callerCalculationErrorBackup = context.Error;
			context.Error = CalcError.None;


			String result;
			result = String.Empty;

			// Rows are separated by this character and columns always by ',', so a 2x2 array
			// prints as {1,2;3,4} in calc-array form and as 1,2,3,4 otherwise.
			char arrayItemListSeperator = isCalcArray ? ';' : ',';

			// The loop runs again only when a one-cell reference has been replaced by that cell's
			// own value, which then has to be formatted by its new type.
			bool restart;
			do
			{
				restart = false;
				switch (value.ValueType)
				{
					case ValueType.Error:
						{
							// The error itself is not formatted here; the block after the loop
							// turns any calcError into text.
							calcError = ((IReadonlyPrimitiveValue)value).GetError(null);
						}
						break;

					case ValueType.Blank:
						{
							result = "0";
						}
						break;

					case ValueType.Logical:
						{
							// With catchError false, a failed conversion is left in context.Error.
							// It is copied into calcError next, and the break skips formatting so
							// that the error path after the loop runs instead.
							bool logical = ((IReadonlyPrimitiveValue)value).GetLogical(context, catchError: false);
							calcError = context.Error;
							if (calcError != CalcError.None)
							{
								break;
							}
							formatResult = generalFormatter.Format(logical);
						}
						break;
					case ValueType.Text:
						{
							string text = ((IReadonlyPrimitiveValue)value).GetText(context, catchError: true);
							formatResult = generalFormatter.Format(text);
							// In calc-array form, embedded quotes are doubled, so a"b becomes
							// "a""b". result is set directly, so the formatResult fallback after
							// the loop is not used for text.
							result = isCalcArray ? $"\"{formatResult.Text.Replace("\"", "\"\"")}\"" : formatResult.Text;
						}
						break;
					case ValueType.Number:
						{
							double number = ((IReadonlyPrimitiveValue)value).GetNumber(context, catchError: false);
							calcError = context.Error;
							if (calcError != CalcError.None)
							{
								break;
							}
							formatResult = generalFormatter.Format(number);
						}
						break;
					case ValueType.DateTime:
						{
							DateTime date = ((IReadonlyPrimitiveValue)value).GetDate(context, catchError: false);
							calcError = context.Error;

							if (calcError != CalcError.None)
							{
								break;
							}
							formatResult = generalFormatter.Format(date);
						}
						break;
					case ValueType.TimeSpan:
						{
							TimeSpan time = ((IReadonlyPrimitiveValue)value).GetTime(context, catchError: false);
							calcError = context.Error;
							if (calcError != CalcError.None)
							{
								break;
							}
							formatResult = generalFormatter.Format(time);
						}
						break;
					case ValueType.Reference:
					case ValueType.ReferenceNoData:
						{
							// A reference whose source is not a Worksheet falls out of the switch
							// with an empty result.
							Worksheet targetWorksheet = value.GetReferenceSource(context) as Worksheet;
							if (targetWorksheet == null)
							{
								break;
							}
							GrapeCity.CalcEngine.RangeReference reference1 = value.GetReference(context);

							WorksheetReference worksheetReference = new WorksheetReference(targetWorksheet, (Reference)reference1);

							FormulaEngine formulaEngine = worksheet.Workbook.FormulaEngine;

							Reference reference = worksheetReference.Range;

							// Passing null to the unparse calls below marks a reference on the
							// formatting sheet itself.
							if (targetWorksheet == worksheet)
							{
								targetWorksheet = null;
							}
							// For a single cell, the passed value object is overwritten in place
							// with the cell's content, and the loop restarts to format that
							// content.
							if (reference.IsOneCell())
							{
								((Value)value).ReadValueFromNonPrimitive((EvaluationContext)context, false);
								restart = true;
								break;
							}
							StringBuilder stringBuilder = GrapeCity.StringBuilderCache.Acquire(maxDisplayLength);
							RangeReference range;
							// A negative Row marks a whole-column span and a negative Column marks
							// a whole-row span. The range is rebuilt with -1 on the missing axis,
							// and in A1 style only the present axis is made relative.
							if (reference.Row < 0)
							{
								CellRelation relation = (ISA1Reference1 ? CellRelation.RelativeColumn : CellRelation.None);
								range = new RangeReference(-1, reference.Column, relation, -1, reference.Column2, relation);
							}
							else if (reference.Column < 0)
							{
								CellRelation relation;
								relation = ISA1Reference1 ? CellRelation.RelativeRow : CellRelation.None;
								range = new RangeReference(reference.Row, -1, relation, reference.Row2, -1, relation);
							}
							else
							{
								CellRelation relation = (ISA1Reference1 ? (CellRelation.RelativeRow | CellRelation.RelativeColumn) : CellRelation.None);
								range = new RangeReference(reference.Row, reference.Column, relation, reference.Row2, reference.Column2, relation);
							}
							// The text style follows the workbook formula engine's setting, not
							// the calculation-engine flag used for the relative flags above.
							if (formulaEngine.IsA1Reference)
							{
								FormulaEngine.UnparseA1Reference(range, stringBuilder, targetWorksheet);
							}
							else
							{
								FormulaEngine.UnparseR1C1Reference(range, stringBuilder, targetWorksheet);
							}
							result = StringBuilderCache.GetStringAndRelease(stringBuilder);
						}
						break;
					case ValueType.Array:
						{
							StringBuilder stringBuilder = StringBuilderCache.Acquire(maxDisplayLength);
							IValuesArray valuesArray = value.GetValuesArray();
							int rowCount = valuesArray.RowCount;
							int columnCount = valuesArray.ColumnCount;
							// maxDisplayLength counts cells here. Example: a 100x3 array with a
							// limit of 50 keeps 16 rows (48 cells). A 2x100 array gives 50/100 = 0
							// rows, so it becomes 1 row of 50 columns.
							bool truncated = rowCount * columnCount > maxDisplayLength;
							if (truncated)
							{
								rowCount = maxDisplayLength / columnCount;
								if (rowCount < 1)
								{
									rowCount = 1;
									columnCount = maxDisplayLength;
								}
							}
							if (isCalcArray)
							{
								stringBuilder.Append('{');
							}
							for (int j = 0; j < rowCount; j++)
							{
								for (int k = 0; k < columnCount; k++)
								{
									IPrimitiveValue primitiveValue = valuesArray[j, k];
									// Text items are always quoted with quotes doubled, even when
									// isCalcArray is false. Every other item goes through the
									// general formatter.
									if (primitiveValue.ValueType == PrimitiveValueType.Text)
									{
										stringBuilder.Append('"');
										stringBuilder.Append(primitiveValue.GetText(null, catchError: false)
											.Replace("\"", "\"\""));
										stringBuilder.Append('"');
									}
									else
									{
										StringBuilder target = stringBuilder;
										FormatResult itemResult = (generalFormatter.Format(primitiveValue));
										target.Append(itemResult.Text);
									}
									if (k < columnCount - 1)
									{
										stringBuilder.Append(",");
									}
								}
								if (j < rowCount - 1)
								{
									stringBuilder.Append(arrayItemListSeperator);
								}
							}
							// A truncated array ends in "..." and gets no closing brace, for
							// example {1,2;3,4...
							if (truncated)
							{
								stringBuilder.Append("...");
							}
							else if (isCalcArray)
							{
								stringBuilder.Append('}');
							}
							result = StringBuilderCache.GetStringAndRelease(stringBuilder);
						}
						break;
					case ValueType.SpilledArray:
						// Spilled arrays are not expanded; they always show this fixed
						// placeholder.
						result = "{...}";
						break;
					case ValueType.Object:
						{
							object obj = ((IReadonlyPrimitiveValue)value).GetObject(context, catchError: false);
							calcError = context.Error;

							if (calcError != CalcError.None)
							{
								break;
							}
							// A web image whose connection state is still unknown is loaded
							// synchronously first. A loaded image shows as an empty string, and
							// one in an error state reports that error.
							if (obj is GrapeCity.CalcEngine.WebImage webImage)
							{
								if (!webImage.Connected.HasValue)
								{
									webImage.Load(true, synchronously: true);
								}
								IReadonlyPrimitiveValue imageValue = webImage;
								if (imageValue.ValueType != PrimitiveValueType.Error)
								{
									result = "";
									break;
								}
								calcError = imageValue.GetError(null);
							}
							else
							{
								formatResult = generalFormatter.Format(obj);
							}
						}
						break;
					default:
						{
							// Any other value type reports an error already pending on the
							// context; otherwise the formatter is given the IValue itself.
							calcError = context.Error;
							if (calcError == CalcError.None)
							{
								formatResult = generalFormatter.Format(value);
							}
						}
						break;
				}
			} while (restart);
			// The caller's error is restored before the error is formatted, so the formatting call
			// sees the caller's state rather than the error just found.
			if (calcError != CalcError.None)
			{
				context.Error = callerCalculationErrorBackup;
				formatResult = generalFormatter.Format(calcError);
				result = formatResult.Text;
			}
			// Logical, number, date, time, object and default cases fill only formatResult, and
			// their text is taken here. Cases that set result directly keep it.
			if (string.IsNullOrEmpty(result) && formatResult.Success)
			{
				result = formatResult.Text;
			}
			context.Error = callerCalculationErrorBackup;
			return result;
		}

		/// <summary>
		/// Collects distinct texts from the filled cells next to (row, column) in the same column,
		/// to offer as a pick list. Inside a table, the whole data column of that table is used.
		/// Outside a table, the search stops at tables above and below. Returns null when the
		/// column has no data, no text run is found, or no text is collected.
		/// </summary>
		public static List<string> GetPickupDropDownList(Worksheet worksheet, int row, int column)
		{
			ColumnData columnData = worksheet._dataStorage[column];
			if (columnData != null)
			{
				// Each raw entry covers the rows from RowIndex up to BottomRow. Two entries are
				// contiguous when one's BottomRow equals the next one's RowIndex. Raw index 0 is
				// treated as "no entry", which is why the checks below use > 0.
				ColumnData.DataEntry[] values = columnData._dataBlock.Values;
				int lastRow = worksheet._rowCount - 1;
				int topRow = 0;
				int bottomRow = lastRow;
				// These bound two runs of raw entries: an upper run that ends next to the cell and
				// a lower run that starts below it. -1 means there is no run.
				int upperStart = -1;
				int upperEnd = -1;
				int lowerStart = -1;
				int lowerEnd = -1;
				bool insideTable = false;
				if (worksheet._listTables != null)
				{
					Table table = worksheet._listTables.Find(row, column);
					if (table != null)
					{
						// Inside a table, the upper run is set to span the table's data rows, and
						// the lower run stays unused. The method returns null if the first data
						// row has no usable entry.
						topRow = table.DataRow;
						upperStart = columnData.GetDataEntryRawIndex(topRow);
						if (upperStart == 0 || upperStart >= values.Length || values[upperStart].RowIndex > bottomRow)
						{
							return null;
						}
						bottomRow = table.DataRow2;
						upperEnd = columnData.GetDataEntryRawIndex(bottomRow);
						// An index at the array length is stepped back to the last entry.
						if (upperEnd >= values.Length)
						{
							upperEnd--;
						}
						insideTable = true;
					}
					else
					{
						// topRow moves down to the lowest limit set by the tables above. That
						// limit is the row after the table when its totals row is shown, and its
						// DataRow otherwise. bottomRow moves up to the row just above the nearest
						// table below.
						if (row > 0)
						{
							Table[] tablesAbove = worksheet._listTables.Query(0, column, row - 1, column, intersecting: true);
							if (tablesAbove != null)
							{
								for (int i = 0; i < (tablesAbove?.Length ?? 0); i++)
								{
									Table tableAbove = tablesAbove[i];
									topRow = Math.Max(topRow, (!tableAbove.ShowTotals) ? tableAbove.DataRow : (tableAbove._rangeRef.Row2 + 1));
								}
							}
						}
						if (row < lastRow)
						{
							Table[] tablesBelow = worksheet._listTables.Query(row + 1, column, lastRow, column, intersecting: true);
							if (tablesBelow != null)
							{
								for (int j = 0; j < (tablesBelow?.Length ?? 0); j++)
								{
									Table tableBelow = tablesBelow[j];
									bottomRow = Math.Min(bottomRow, tableBelow._rangeRef.Row - 1);
								}
							}
						}
					}
				}
				if (!insideTable)
				{
					LayoutManager layoutManager = worksheet._layoutManager;
					Reference mergedCellRef;
					// The upper search starts from the row above, or from the top of a merged cell
					// covering that row. It walks backward over contiguous entries until it finds
					// one holding text: a string, an object, or a formula with a text or object
					// result. A gap or the start of the data means there is no upper run.
					if (row > topRow)
					{
						int aboveRow = row - 1;
						if (layoutManager.FindMergedCell(aboveRow, column, out mergedCellRef))
						{
							aboveRow = mergedCellRef.Row;
						}
						if (!columnData.IsEmpty(aboveRow))
						{
							upperEnd = columnData.GetDataEntryRawIndex(aboveRow);
							while (true)
							{
								ColumnData.DataType dataType = values[upperEnd].DataType;
								if (dataType == ColumnData.DataType.String || dataType == ColumnData.DataType.Object)
								{
									break;
								}
								if (dataType == ColumnData.DataType.Formula && (columnData.ContainsDataType(upperEnd, FormulaData.ValueType.Text) || columnData.ContainsDataType(upperEnd, FormulaData.ValueType.Object)))
								{
									break;
								}
								int prevRawIndex = columnData._dataBlock.GetPrevRawIndex(upperEnd);
								if (prevRawIndex <= 0)
								{
									upperEnd = -1;
									break;
								}
								int rowIndex = values[upperEnd].RowIndex;
								if (values[prevRawIndex].BottomRow != rowIndex)
								{
									upperEnd = -1;
									break;
								}
								upperEnd = prevRawIndex;
							}
							if (upperEnd > 0)
							{
								// The run is kept only if it reaches below topRow. upperStart then
								// moves backward while the previous entries are non-empty and
								// contiguous. A merged cell that ends just above the run also
								// counts as contiguous.
								if (values[upperEnd].BottomRow > topRow)
								{
									upperStart = upperEnd;
									int prevIndex = columnData._dataBlock.GetPrevRawIndex(upperEnd);
									while (values[prevIndex].DataType != ColumnData.DataType.Empty)
									{
										int startRow = values[upperStart].RowIndex;
										int prevBottom = values[prevIndex].BottomRow;
										if (layoutManager.FindMergedCell(prevBottom - 1, column, out mergedCellRef))
										{
											prevBottom = mergedCellRef.Row2 + 1;
										}
										if (startRow != prevBottom)
										{
											break;
										}
										upperStart = prevIndex;
										prevIndex = columnData._dataBlock.GetPrevRawIndex(prevIndex);
									}
								}
								else
								{
									upperEnd = -1;
								}
							}
						}
					}
					// The lower search starts below the cell or below the merged cell containing
					// it, and never inside the upper run's last entry. Example: with an entry over
					// rows 3–9 (BottomRow 10) and the cell at row 5, the search starts at row 10.
					int belowRow = (layoutManager.FindMergedCell(row, column, out mergedCellRef) ? (mergedCellRef.Row2 + 1) : (row + 1));
					if (upperEnd > 0)
					{
						belowRow = Math.Max(belowRow, values[upperEnd].BottomRow);
					}
					if (belowRow <= bottomRow && !columnData.IsEmpty(belowRow))
					{
						int entryCount = columnData._dataBlock.Values.Length;
						lowerStart = columnData.GetDataEntryRawIndex(belowRow);
						// Mirrors the upper walk, moving forward to the first entry that holds
						// text. Reaching the end of the entries or a gap cancels the lower run.
						while (true)
						{
							ColumnData.DataType dataType = values[lowerStart].DataType;
							if (dataType == ColumnData.DataType.String || dataType == ColumnData.DataType.Object)
							{
								break;
							}
							if (dataType == ColumnData.DataType.Formula && (columnData.ContainsDataType(lowerStart, FormulaData.ValueType.Text) || columnData.ContainsDataType(lowerStart, FormulaData.ValueType.Object)))
							{
								break;
							}
							int nextRawIndex = columnData._dataBlock.GetNextRawIndex(lowerStart);
							if (nextRawIndex >= entryCount)
							{
								lowerStart = -1;
								break;
							}
							int bottom = values[lowerStart].BottomRow;
							if (values[nextRawIndex].RowIndex != bottom)
							{
								lowerStart = -1;
								break;
							}
							lowerStart = nextRawIndex;
						}
						if (lowerStart > 0)
						{
							// The run is kept only if it starts within bottomRow. lowerEnd then
							// extends over contiguous non-empty entries, and a merged cell at a
							// run's end bridges to the next entry.
							if (values[lowerStart].RowIndex <= bottomRow)
							{
								lowerEnd = lowerStart;
								int nextIndex = columnData._dataBlock.GetNextRawIndex(lowerEnd);
								while (nextIndex < entryCount && values[nextIndex].DataType != ColumnData.DataType.Empty)
								{
									int endRow = values[lowerEnd].BottomRow;
									if (layoutManager.FindMergedCell(endRow, column, out mergedCellRef))
									{
										endRow = mergedCellRef.Row2 + 1;
									}
									if (endRow != values[nextIndex].RowIndex)
									{
										break;
									}
									lowerEnd = nextIndex;
									nextIndex = columnData._dataBlock.GetNextRawIndex(nextIndex);
								}
							}
							else
							{
								lowerStart = -1;
							}
						}
					}
				}
				if (upperStart > 0 || lowerStart > 0)
				{
					List<string> list = new List<string>();
					// Duplicates are found ignoring case under the current culture, and the first
					// spelling seen is kept. Upper-run texts come before lower-run texts.
					HashSet<string> hashSet = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
					if (upperStart > 0)
					{
						CollectDistinctTexts(worksheet._workbook._sharedStrings, list, hashSet, columnData, upperStart, upperEnd, row, topRow, bottomRow);
					}
					if (lowerStart > 0)
					{
						CollectDistinctTexts(worksheet._workbook._sharedStrings, list, hashSet, columnData, lowerStart, lowerEnd, row, topRow, bottomRow);
					}
					if (list.Count != 0)
					{
						return list;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Walks raw entries from startIndex through endIndex. Each entry stores Length consecutive
		/// rows starting at ArrayIndex in the heap for its data type. Rows above topRow are
		/// skipped, reading stops after bottomRow, and selectedRow is left out so that the cell's
		/// own value is not offered.
		/// </summary>
		private static void CollectDistinctTexts(SharedStringTable sst1, List<string> stringList, HashSet<string> set, ColumnData columnData, int startIndex, int endIndex, int selectedRow, int topRow, int bottomRow)
		{
			ColumnData.DataEntry[] values = columnData._dataBlock.Values;
			for (int index = startIndex; index <= endIndex; index = columnData._dataBlock.GetNextRawIndex(index))
			{
				ColumnData.DataType dataType = values[index].DataType;
				if (dataType != ColumnData.DataType.String && dataType != ColumnData.DataType.Object && dataType != ColumnData.DataType.Formula)
				{
					continue;
				}
				int arrayIndex = values[index].ArrayIndex;
				int rowIndex = values[index].RowIndex;
				int arrayEnd = arrayIndex + values[index].Length;
				// Example: an entry that starts at row 2 with Length 5, and topRow 4, gets its
				// arrayIndex advanced by 2, so only rows 4–6 are read.
				if (rowIndex < topRow)
				{
					arrayIndex += topRow - rowIndex;
					if (arrayIndex >= arrayEnd)
					{
						continue;
					}
					rowIndex = topRow;
				}
				switch (dataType)
				{
					case ColumnData.DataType.String:
						{
							int[] stringIndices = columnData._intHeap.Values;
							for (; arrayIndex < arrayEnd && rowIndex <= bottomRow; arrayIndex++, rowIndex++)
							{
								if (rowIndex != selectedRow)
								{
									// String entries hold indices into the workbook's shared
									// string table.
									string text = sst1.GetText(stringIndices[arrayIndex]);
									if (!set.Contains(text))
									{
										set.Add(text);
										stringList.Add(text);
									}
								}
							}
							break;
						}
					case ColumnData.DataType.Object:
						{
							object[] objects = columnData._objectHeap.Values;
							for (; arrayIndex < arrayEnd && rowIndex <= bottomRow; arrayIndex++, rowIndex++)
							{
								// Object entries contribute only primitive values whose type is
								// text.
								if (rowIndex != selectedRow && objects[arrayIndex] is IReadonlyPrimitiveValue readonlyPrimitiveValue && readonlyPrimitiveValue.ValueType == PrimitiveValueType.Text)
								{
									string text = readonlyPrimitiveValue.GetText(null, catchError: false);
									if (!set.Contains(text))
									{
										set.Add(text);
										stringList.Add(text);
									}
								}
							}
							break;
						}
					case ColumnData.DataType.Formula:
						{
							FormulaData[] formulas = columnData._formulaDataHeap.Values;
							for (; arrayIndex < arrayEnd && rowIndex <= bottomRow; arrayIndex++, rowIndex++)
							{
								if (rowIndex == selectedRow)
								{
									continue;
								}
								string text;
								// Formula cells contribute their stored result: text, empty text
								// as "", text objects, or the first value of a spill range. A
								// continue inside this switch skips to the next row, so web images
								// and other result types add nothing.
								switch (formulas[arrayIndex]._valueType)
								{
									case FormulaData.ValueType.Text:
										text = formulas[arrayIndex].TextValue;
										break;
									case FormulaData.ValueType.EmptyText:
										text = "";
										break;
									case FormulaData.ValueType.Object:
										{
											object obj = formulas[arrayIndex].Obj;
											if (obj is WebImage)
											{
												continue;
											}
											if (!(obj is IReadonlyPrimitiveValue objectValue) || objectValue.ValueType != PrimitiveValueType.Text)
											{
												continue;
											}
											text = objectValue.GetText(null, catchError: false);
											break;
										}
									case FormulaData.ValueType.SpilledArray:
										{
											global::CellRange spilledRange = formulas[arrayIndex].ArrayReference;
											switch (spilledRange.FirstValue._valueType)
											{
												case ValueType.Text:
													text = spilledRange.FirstValue._text;
													break;
												case ValueType.Blank:
													text = "";
													break;
												case ValueType.Object:
													{
														IReadonlyPrimitiveValue spilledObject = spilledRange.FirstValue._obj as IReadonlyPrimitiveValue;
														if (spilledObject == null || spilledObject.ValueType != PrimitiveValueType.Text)
														{
															continue;
														}
														text = spilledObject.GetText(null, catchError: false);
														break;
													}
												default:
													continue;
											}
											break;
										}
									default:
										continue;
								}
								if (!set.Contains(text))
								{
									set.Add(text);
									stringList.Add(text);
								}
							}
							break;
						}
				}
			}
		}

		/// <summary>
		/// Returns names scoped to the worksheet followed by names scoped to the workbook, sorted
		/// with the default DefinedName comparer, or null if there are none. With preferUniqueName,
		/// the pass after sorting keeps only the first of any adjacent names that are equal
		/// ignoring case, so a sheet name and a workbook name with the same spelling appear once.
		/// </summary>
		public static IName[] GetPastingNameList(IWorksheet worksheet, FilterOptions filterOption = FilterOptions.All, bool preferUniqueName = false)
		{
			Worksheet worksheet2 = (Worksheet)(object)worksheet;
			Names names = worksheet2._workbook._names;
			DynamicArray<IName> dynamicArray = new DynamicArray<IName>();
			IName[] names2 = names.GetNamesInternal(FilterScopes.Worksheet, filterOption, worksheet2);
			dynamicArray.AppendArray(names2);
			names2 = names.GetNamesInternal(FilterScopes.Workbook, filterOption, null);
			dynamicArray.AppendArray(names2);
			int size = dynamicArray._size;
			switch (size)
			{
				case 0:
					return null;
				// A single name needs no sorting and no duplicate check.
				case 1:
					break;
				default:
					{
						Array.Sort(dynamicArray._innerArray, 0, size, Comparer<DefinedName>.Default);
						if (preferUniqueName)
						{
							IName[] innerArray = dynamicArray._innerArray;
							string name = innerArray[0].Name;
							for (int i = 1; i < dynamicArray._size;)
							{
								string name2 = innerArray[i].Name;
								if (string.Compare(name, name2, StringComparison.CurrentCultureIgnoreCase) == 0)
								{
									dynamicArray.RemoveAt(i);
								}
								else
								{
									i++;
									name = name2;
								}
							}
						}
						break;
					}
			}
			return dynamicArray.ToArray();
		}

		/// <summary>
		/// Builds the name box entries in this order: visible sheet-scoped names that point
		/// directly at a reference, then visible workbook names of that kind that no sheet name of
		/// the same spelling hides, then every table in the workbook. Entries are DefinedName or
		/// Table objects; the result is null when nothing qualifies.
		/// </summary>
		public static object[] GetNameBoxList(IWorksheet worksheet)
		{
			Worksheet targetWorksheet = (Worksheet)worksheet;
			Names names = targetWorksheet._workbook._names;
			DynamicArray<object> result = new DynamicArray<object>();

			var defnames = names.GetNamesInternal(FilterScopes.Worksheet, FilterOptions.All, targetWorksheet);
			int definedNameCount = defnames?.Length ?? 0;
			if (definedNameCount != 0)
			{
				for (Int32 i = 0; i < definedNameCount; i++)
				{
					DefinedName dn = defnames[i];
					if (((IName)dn).Visible)
					{
						string dnname = dn.Name;
						if (dn._expression != null && dn._expression.IsDirectReferenceExpression(true))
						{
							result.Add(dn);
						}
					}
				}
			}

			defnames = names.GetNamesInternal(FilterScopes.Workbook, FilterOptions.All);
			definedNameCount = defnames?.Length ?? 0;
			if (definedNameCount != 0)
			{
				INames names2 = worksheet.Names;
				for (Int32 i = 0; i < definedNameCount; i++)
				{
					DefinedName dn = defnames[i];
					if (((IName)dn).Visible)
					{
						string dnname = dn.Name;
						// names2.Get finds a sheet-level name with this spelling, which takes
						// precedence, so the workbook name is left out.
						if (names2.Get(dnname) == null && dn._expression != null && dn._expression.IsDirectReferenceExpression(true))
						{
							result.Add(dn);
						}
					}
				}
			}

			if (targetWorksheet._workbook._tables != null && targetWorksheet._workbook._tables.Count > 0)
			{
				foreach (Table value in targetWorksheet._workbook._tables.Values)
				{
					result.Add(value);
				}
			}

			if (result._size == 0) return null;

			return result.ToArray();
		}

		/// <summary>
		/// Returns true with the references from TryGetReferences when the formula parses. On a
		/// parse failure, references is null and the result is false.
		/// </summary>
		public static bool TryGetNameBoxReference(IWorksheet worksheet, int row, int column, string formula, out WorksheetReference[] references)
		{
			Worksheet worksheet2 = (Worksheet)worksheet;
			FormulaEngine formulaEngine = worksheet2._workbook._formulaEngine;
			// Parsing happens in the context of the given cell so relative references resolve
			// against it; parsing evaluates nothing.
			formulaEngine.EnterContext(worksheet2, row, column);
			bool result = formulaEngine.Parse(formula, out var expression);
			formulaEngine.ExitContext();
			if (result)
			{
				return TryGetReferences(worksheet2, row, column, expression, out references);
			}
			references = null;
			return false;
		}

		/// <summary>
		/// Evaluates expression at (row, column) and accepts only a single reference or a reference
		/// group; any other value type gives false with null references. Each range is replaced by
		/// the merged cell that FindMergedCell reports for it. An external worksheet is used only
		/// when linked, and then through its associated worksheet.
		/// </summary>
		internal static bool TryGetReferences(Worksheet ws, int row, int column, Expression expression, out WorksheetReference[] references)
		{
			bool result = false;
			Worksheet worksheet = null;
			FormulaEngine formulaEngine = ws._workbook._formulaEngine;
			references = null;
			ws.Evaluate(row, column, expression, out var value);
			switch (value.ValueType)
			{
				case ValueType.Reference:
				case ValueType.ReferenceNoData:
					{
						Reference reference = (Reference)value.GetReference(null);
						Worksheet worksheet3 = value.GetReferenceSource(null) as Worksheet;

						if (worksheet3 != null)
							worksheet = worksheet3;
						else
						{
							ExternalWorksheet extWorksheet = value.GetReferenceSource(null) as ExternalWorksheet;
							if (extWorksheet != null)
							{
								if (!extWorksheet.IsLinked())
									return false;
								worksheet = extWorksheet._associatedWorksheet;
							}
							else
							{
								// A null reference source stands for the worksheet doing the
								// evaluation.
								worksheet = !(value.GetReferenceSource(null) == null) ? null : ws;
							}
						}

						references = new WorksheetReference[1]
						{
						new WorksheetReference(worksheet, (worksheet.LayoutManager.FindMergedCell(reference.Row, reference.Column, reference.Row2, reference.Column2, out var mergedCellRef)) ? mergedCellRef : reference)
						};
						result = true;
						break;
					}
				case ValueType.ReferenceGroup:
					{
						int referenceCount = value.ReferenceCount;
						references = new WorksheetReference[referenceCount];
						Worksheet worksheet2Clone = ws;
						for (int i = 0; i < referenceCount; i++)
						{
							Reference reference2 = (Reference)value.GetReference(null, i);
							IReferenceSource referenceSource = value.GetReferenceSource(null, i);

							// In a group, the first non-null source fixes the target sheet. Any
							// later source that differs from it makes the whole call return false.
							if (referenceSource != null)
							{
								if (worksheet == null)
								{
									Worksheet worksheet4 = value.GetReferenceSource(null) as Worksheet;
									if (worksheet4 != null)
										worksheet = worksheet4;
									else
									{
										var worksheet5 = value.GetReferenceSource(null) as ExternalWorksheet;
										if (worksheet5 != null)
										{
											if (!worksheet5.IsLinked())
												return false;

											worksheet = worksheet5._associatedWorksheet;
										}
										else
										{
											worksheet = ws;
										}
									}
								}
								else if (worksheet != referenceSource)
								{
									return false;
								}
							}

							// References without a source use the evaluating worksheet.
							if (worksheet == null) worksheet = worksheet2Clone;

							references[i] = new WorksheetReference(worksheet, worksheet.LayoutManager.FindMergedCell(reference2.Row, reference2.Column, reference2.Row2, reference2.Column2, out var mergedCellRef2) ? mergedCellRef2 : reference2);
						}
						result = true;
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// references must hold at least one element. A sheet-scoped name is looked up before a
		/// workbook-scoped one. If either exists, it is pointed at the new expression, and the UI's
		/// data-changed notifications are resumed when a UI manager is attached. Otherwise a valid
		/// name is created with this worksheet as its scope, and an invalid name returns false.
		/// </summary>
		public static bool AddDefinedName(Worksheet worksheet, string name, Reference[] references)
		{
			Expression expression = BuildReferenceExpression(worksheet, references);

			Workbook workbook = worksheet._workbook;
			IName definedName = worksheet.Names[name, worksheet];

			if (definedName == null)
			{
				definedName = worksheet.Workbook.Names[name, null];
			}

			if (definedName != null)
			{
				workbook._names.SetRefersTo((DefinedName)definedName, expression);
				if (workbook._workbookSet._isUIManagerAttached)
				{
					workbook._workbookSet._uiManager.ResumeDataChanged(false, true);
				}
				return true;
			}
			else if (FormulaEngine.IsValidDefinedName(name, (ICalcWorksheet)worksheet,  worksheet._workbook._formulaEngine._isA1Reference))
			{
				DefinedName _temp = workbook._names.CreateInternal(name, expression, null, null, worksheet);
				workbook._names.OnDefinedNameCreated(_temp, true);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Each reference becomes a cell or range expression tied to worksheet by a source constant
		/// operator. These are chained left to right with union, so [A1, B2:C3] becomes
		/// Union(Src(A1), Src(B2:C3)). Only references[0] is written back with the value left by
		/// the by-ref Create call.
		/// </summary>
		private static Expression BuildReferenceExpression(Worksheet worksheet, Reference[] references)
		{
			RangeReference rangeReference = (RangeReference)references[0];
			ReferenceSourceExpression referenceSourceExpression = new ReferenceSourceExpression(worksheet);
			Expression expression = ((!rangeReference.IsOneCell()) ? RangeReferenceExpression.Create(ref rangeReference, null) : CellReferenceExpression.Create(rangeReference.TopLeft, null));
			Expression expression2 = new SourceConstantOperatorExpression(referenceSourceExpression, expression, worksheet, rangeReference);
			references[0] = (Reference)rangeReference;
			for (int i = 1; i < references.Length; i++)
			{
				rangeReference = (RangeReference)references[i];
				expression = ((!rangeReference.IsOneCell()) ? RangeReferenceExpression.Create(ref rangeReference, null) : CellReferenceExpression.Create(rangeReference.TopLeft, null));
				expression2 = UnionOperatorExpression.Create(expression2, new SourceConstantOperatorExpression(referenceSourceExpression, expression, worksheet, rangeReference));
			}
			return expression2;
		}

		/// <summary>
		/// A table matches when it sits on this worksheet and its data range equals reference. A
		/// defined name is checked by IsMatchingDefinedName, and any other item never matches.
		/// </summary>
		public static bool IsMatchedNameBoxItem(Worksheet worksheet, Reference reference, object item, int row, int column)
		{
			Reference reference2 = reference;
			if (item is Table table)
			{
				if (table.Worksheet == worksheet)
				{
					return table.DataRangeRef.Equals(reference2);
				}
				return false;
			}
			return item is DefinedName name && IsMatchingDefinedName(worksheet, name, reference, row, column);
		}

		private static bool IsMatchingDefinedName(Worksheet worksheet, DefinedName name, Reference reference, int row, int column)
		{
			if (name == null || name._expression == null)
			{
				return false;
			}
			Expression expression = name._expression;
			// Only direct-reference expressions without bit 8 in _exprFlags can match.
			if (!expression.IsDirectReferenceExpression(true) || ((long)expression._exprFlags & 8L) != 0L)
			{
				return false;
			}
			switch (expression._exprType)
			{
				case ExpressionTypes.CellReference:
				case ExpressionTypes.Range:
				case ExpressionTypes.RangeReference:
				case ExpressionTypes.SourceConstantOperator:
					{
						// The name is evaluated at (row, column) so that relative parts resolve
						// against the selected cell. It matches when the result is on this
						// worksheet, or has no source, and equals reference.
						worksheet.Evaluate(row, column, expression, out var value);
						switch (value.ValueType)
						{
							case ValueType.ReferenceNoData:
							case ValueType.Reference:
								{
									IEvaluationContext evaluationContext = worksheet.WorkbookSet.CalculationEngine.EvaluationContext;
									evaluationContext.EnterContext(worksheet, row, column);
									Reference reference2 = (Reference)value.GetReference(evaluationContext);
									Worksheet worksheet2 = value.GetReferenceSource(evaluationContext) as Worksheet;
									evaluationContext.ExitContext();
									if (worksheet2 == null || worksheet2 == worksheet)
									{
										return reference2.Equals(reference);
									}
									return false;
								}
							default:
								return false;
						}
					}
				default:
					return false;
			}
		}

		/// <summary>
		/// Chart sheets and other sheets draw on separate counters. startFrom is passed by ref to
		/// the collection's generator, and the updated value is not kept here.
		/// </summary>
		public static string GenerateNewSheetName(IWorkbook workbook, WorksheetType worksheetType)
		{
			WorksheetCollection worksheets = ((Workbook)workbook)._worksheets;
			int startFrom = ((worksheetType == WorksheetType.Chart) ? worksheets.GeneratedChartSheetId : worksheets.GeneratedSheetId);
			return worksheets.GenerateNewSheetName(ref startFrom, worksheetType);
		}
	}
}
