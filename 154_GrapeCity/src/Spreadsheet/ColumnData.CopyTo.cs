/*
 * Copies a run of rows from one sparse column store into another, either as raw storage or through
 * a paste-special arithmetic operation. The column's data entries are walked in row order. Each
 * entry's typed heap slice is either block-copied or converted cell by cell for paste operations;
 * formulas are stored again as new or moved expression ranges. Gaps between entries receive empty
 * values when a paste operation must still touch those destination rows. A copy within the same
 * column goes through a caller-supplied scratch column first, and the walk restarts when
 * calculating a formula makes it spill.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;
using System;

namespace GrapeCity.Spreadsheet
{
	internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
    {
		/// <summary>
		/// Returns true only on the same-column path; every other path returns false. clonedData is
		/// used only when destColumnData is this column. mapStringIDs and mapRichTextIDs are passed
		/// by ref, so mappings built by a cross-workbook string import carry back to the caller.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		internal unsafe bool CopyTo(ColumnData destColumnData, int row, int destRow, int rowCount, bool cloneElements, CopyRefBehavior copyRefBehavior, bool values, bool formulas, bool copyNullValues, ColumnData clonedData, ref int[] mapStringIDs, ref int[] mapRichTextIDs, bool createIllusionArrayExpression = false, bool overrideData = false, bool skipSpillValue=false, Worksheet.CopyType copyType = Worksheet.CopyType.General, PasteSpecialOperation pasteOperation = PasteSpecialOperation.None)
		{
			// endRow is exclusive: row 10 with rowCount 5 gives endRow 15, covering rows 10 to 14.
			// It stays fixed while row and rowCount move, and the walk recomputes rowCount from
			// it.
			int endRow = row + rowCount;
			if (destColumnData == this) {
				// With the same start row and no paste operation, copying formulas would write
				// each cell onto itself, so nothing is done.
				bool flag = row == destRow && pasteOperation == PasteSpecialOperation.None;
				if (flag && formulas) {
					return true;
				}
				// Handle source data is modified during the copy, we do the copy once to the temp storage.
				CopyTo(clonedData, row, destRow, rowCount, false/*cloneElements*/, CopyRefBehavior.UpdateReferences/*copyRefBehavior*/, values, formulas, copyNullValues, null, ref mapStringIDs, ref mapRichTextIDs, createIllusionArrayExpression, overrideData, (pasteOperation & ~(PasteSpecialOperation.CreateValues | PasteSpecialOperation.DynamicArrayFill)) == 0 && skipSpillValue, copyType);

				// Then copy from temp storage to our column should match old behavior (clone column data first then copy back)
				clonedData.CopyTo(this, destRow, destRow, rowCount, cloneElements, copyRefBehavior, values, formulas, copyNullValues, null, ref mapStringIDs, ref mapRichTextIDs, createIllusionArrayExpression, overrideData, skipSpillValue, copyType, pasteOperation);
				// The first pass writes the source rows into the scratch column at destRow, with
				// no paste operation. The second pass reads those same scratch rows back onto this
				// column with the real options. Clearing the scratch rows afterwards leaves
				// clonedData empty again.
				clonedData.Clear(destRow, rowCount, true);
				 
				return true;
			}

			// clearDestination holds when the only bit set, if any, is DynamicArrayFill; an
			// arithmetic operation such as Add keeps existing destination values because it
			// combines with them.
			var clearDestination = (pasteOperation & ~PasteSpecialOperation.DynamicArrayFill) == 0;
			var skipStoringSourceCells = (pasteOperation & PasteSpecialOperation.CreateValues) != 0;
			// The two marker flags are stripped so later checks see only the arithmetic operation;
			// noPasteSpecial therefore also holds for CreateValues or DynamicArrayFill alone.
			pasteOperation &= ~(PasteSpecialOperation.CreateValues| PasteSpecialOperation.DynamicArrayFill);
			var noPasteSpecial = pasteOperation == PasteSpecialOperation.None;

			// With overrideData the destination is not cleared here; the formula branch may
			// instead snapshot its values before overwriting them.
			if (!overrideData && ((copyNullValues || !values)) && clearDestination)
				// Clear destination data only if copying only formulas or copying both values and formulas
				// Clearing destination in case when copying only values is performed below once per data entry
				destColumnData.Clear(destRow, rowCount, values, values || formulas);

			// endDestRow stays fixed. At the end of each entry, destRow is rebuilt as endDestRow -
			// rowCount, so destination and source keep the same offset whatever a case did to
			// destRow.
			int endDestRow = destRow + rowCount;
			bool restart;
			do
			{
				restart = false;
				// Perform copy for all data entries inside specified range
				DataEntry[] dataBlockValues = _dataBlock.Values;
				int dataEntryIndex = GetDataEntryRawIndex(row);
				int offset = row - dataBlockValues[dataEntryIndex].RowIndex;

				// GetDataEntryRawIndex can return an entry that ends before row, leaving row in a
				// gap. Example: an entry at row 3 with length 4 covers rows 3 to 6; for row 10 the
				// offset is 7, so the next entry is taken.
				if (offset >= dataBlockValues[dataEntryIndex].Length)
				{
					// Skip data entries that occur before row
					if ((dataEntryIndex = _dataBlock.GetNextRawIndex(dataEntryIndex)) >= dataBlockValues.Length || dataBlockValues[dataEntryIndex].RowIndex >= endRow)
					{
						// When no entry starts before endRow, the source range is empty. A paste
						// operation still applies empty values to every destination row, unless
						// CreateValues was set, and then the method ends.
						if (!skipStoringSourceCells && pasteOperation != 0)
						{
							FormulaData empty = FormulaData.Empty;
							destColumnData.SetValue(destRow, rowCount, ref empty, pasteOperation);
						}
						return false;
					}
					// n is the width of the gap. Example: row 10 with the next entry at row 12
					// gives n 2. Rows 10 and 11 receive empty values, row becomes 12, destRow
					// moves by 2 and rowCount shrinks by 2.
					int n = dataBlockValues[dataEntryIndex].RowIndex - row;

					if (!skipStoringSourceCells && pasteOperation != 0)
					{
						FormulaData empty = FormulaData.Empty;
						destColumnData.SetValue(destRow, n, ref empty, pasteOperation);
					}
					row = dataBlockValues[dataEntryIndex].RowIndex;
					destRow += n;
					rowCount -= n;
				}

				do
				{
					// Perform copy for every data entry
					offset = row - dataBlockValues[dataEntryIndex].RowIndex;
					// count is the part of this entry inside the remaining range. Example: entry
					// length 8, offset 3 and rowCount 10 give count 5.
					int count = Math.Min(rowCount, dataBlockValues[dataEntryIndex].Length - offset);
					DataType dataType = dataBlockValues[dataEntryIndex].DataType;

					switch (dataType)
					{
						// Objects, and the TimeSpan and DateTime types below, are only
						// block-copied for a plain value copy; under a paste operation the
						// destination is left as it is.
						case DataType.Object:
							if (values && noPasteSpecial)
							{
								// PrepareMemorySpaceToStorage returns the start index in the
								// destination heap for count cells at destRow, so Array.Copy moves
								// the slice directly between the two heaps.
								int array2 = destColumnData.PrepareMemorySpaceToStorage<object>(destRow, count, DataType.Object, ref destColumnData._objectHeap);
								Array.Copy(_objectHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._objectHeap.Values, array2, count);
							}
							destRow += count;
							break;

						// Booleans and errors share the byte heap under their own DataType tag, so
						// the block copy keeps their kind; paste operations pass them over.
						case DataType.Boolean:
						case DataType.Error:
							// specialized data types internally stored as byte
							if (values && noPasteSpecial)
							{
								int array2 = destColumnData.PrepareMemorySpaceToStorage<byte>(destRow, count, dataType, ref destColumnData._byteHeap);
								Array.Copy(_byteHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._byteHeap.Values, array2, count);
							}
							else
							{
								destRow += count;
							}
							break;

						case DataType.SByte:
							// sbyte internally stored as byte
							if (values)
							{
								if (noPasteSpecial)
								{ 
									int array2 = destColumnData.PrepareMemorySpaceToStorage<byte>(destRow, count, dataType, ref destColumnData._byteHeap);
									Array.Copy(_byteHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._byteHeap.Values, array2, count);
								}
								else
								{
									// Under a paste operation, each stored byte is read back as
									// signed, turned into a number and combined with its
									// destination cell one row at a time.
									var sourceArray = _byteHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber((sbyte)sourceArray[i]);
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Byte:
							// byte is internally stored in byte storage
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<byte>(destRow, count, dataType, ref destColumnData._byteHeap);
									Array.Copy(_byteHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._byteHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _byteHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber(sourceArray[i]);
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Int16:
							// Int16 is internally stored in 2byte storage
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<short>(destRow, count, dataType, ref destColumnData._shortHeap);
									Array.Copy(_shortHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._shortHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _shortHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber(sourceArray[i]);
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.UInt16:
							// UInt16 internally stored in 2byte storage
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<short>(destRow, count, dataType, ref destColumnData._shortHeap);
									Array.Copy(_shortHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._shortHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _shortHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										// The short heap holds UInt16 values as their bit pattern,
										// so the ushort cast restores the unsigned number: a
										// stored -1 becomes 65535.
										var data = FormulaData.FromNumber((ushort)(sourceArray[i]));
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Int32:
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<int>(destRow, count, dataType, ref destColumnData._intHeap);
									Array.Copy(_intHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._intHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _intHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber(sourceArray[i]);
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.UInt32:
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<int>(destRow, count, dataType, ref destColumnData._intHeap);
									Array.Copy(_intHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._intHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _intHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										// The uint cast restores unsigned values from the int
										// heap: a stored -1 becomes 4294967295.
										var data = FormulaData.FromNumber((uint)(sourceArray[i]));
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Single:
							if (values)
							{
								if (noPasteSpecial)
								{
									// Singles share the int heap, holding the float's bits, so a
									// plain copy moves them as ints.
									int array2 = destColumnData.PrepareMemorySpaceToStorage<int>(destRow, count, dataType, ref destColumnData._intHeap);
									Array.Copy(_intHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._intHeap.Values, array2, count);
								}
								else
								{
									// The heap is pinned so that each int can be reinterpreted as
									// the float whose bits it holds, before it is converted to a
									// number.
									fixed (int* sourceArray=_intHeap.Values)
									{
										int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
										for (int ii = i + count; i < ii; i++)
										{
											float f =*((float*)&sourceArray[i]);
											var data = FormulaData.FromNumber((f));
											destColumnData.SetValue(destRow, ref data, pasteOperation);
											destRow++;
										}
									}
								}
							}
							break;
                        case DataType.Double:
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<double>(destRow, count, dataType, ref destColumnData._doubleHeap);
									Array.Copy(_doubleHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._doubleHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _doubleHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var d = FormulaData.FromNumber(sourceArray[i]);
										destColumnData.SetValue(destRow, ref d, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Int64:
							if (values)
							{
								if (noPasteSpecial)
								{
									// Int64 and UInt64 values are kept as raw bits in the double
									// heap. The plain copy moves those bits, and DoubleToInt64Bits
									// below recovers the integer.
									int array2 = destColumnData.PrepareMemorySpaceToStorage<double>(destRow, count, dataType, ref destColumnData._doubleHeap);
									Array.Copy(_doubleHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._doubleHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _doubleHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber(BitConverter.DoubleToInt64Bits(sourceArray[i]));
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.UInt64:
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<double>(destRow, count, dataType, ref destColumnData._doubleHeap);
									Array.Copy(_doubleHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._doubleHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _doubleHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										var data = FormulaData.FromNumber((ulong)BitConverter.DoubleToInt64Bits(sourceArray[i]));
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;
						case DataType.Decimal:
							if (values)
							{
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<decimal>(destRow, count, dataType, ref destColumnData._decimalHeap);
									Array.Copy(_decimalHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._decimalHeap.Values, array2, count);
								}
								else
								{
									var sourceArray = _decimalHeap.Values;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										// Decimals are converted to double for paste operations,
										// so digits beyond a double's precision are lost.
										var data = FormulaData.FromNumber((double)sourceArray[i]);
										destColumnData.SetValue(destRow, ref data, pasteOperation);
										destRow++;
									}
								}
							}
							break;

						case DataType.TimeSpan:
							if (values && noPasteSpecial)
							{
								int array2 = destColumnData.PrepareMemorySpaceToStorage<double>(destRow, count, dataType, ref destColumnData._doubleHeap);
								Array.Copy(_doubleHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._doubleHeap.Values, array2, count);
							}
							destRow += count;
							break;
						case DataType.DateTime:
							if (values && noPasteSpecial)
							{
								int array2 = destColumnData.PrepareMemorySpaceToStorage<double>(destRow, count, dataType, ref destColumnData._doubleHeap);
								Array.Copy(_doubleHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._doubleHeap.Values, array2, count);
							}
							destRow += count;
							break;
						case DataType.Char:
							if (values)
							{
								// char is internally stored in 2byte storage
							
								if (noPasteSpecial)
								{
									int array2 = destColumnData.PrepareMemorySpaceToStorage<short>(destRow, count, dataType, ref destColumnData._shortHeap);
									Array.Copy(_shortHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destColumnData._shortHeap.Values, array2, count);
								}
								else
								{
									var srcWorksheet = (Worksheet)_worksheet;
									var sourceSharedStrings = srcWorksheet._workbook._sharedStrings;
									var sourceArray = _shortHeap.Values;
									var destColPos = this.ColumnIndex;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									for (int ii = i + count; i < ii; i++)
									{
										char c = (char)sourceArray[i];
										// Subtracting '0' as unsigned makes characters below '0'
										// wrap to large values, so the single test num <= 9
										// accepts only the digits '0' to '9'. Any other character
										// leaves its destination cell unchanged.
										uint num = (uint)(c - '0');
										if (num <= 9)
										{
											var d = FormulaData.FromNumber(num);
											destColumnData.SetValue(destRow, ref d, pasteOperation);
										}
										destRow++;
										row++;
									}
									// row has already advanced along with destRow, so count is
									// zeroed to keep row + count at the end of the processed rows
									// when gaps are filled after the switch.
									count = 0;
								}
							}
							break;
						case DataType.String:
							// string value is stored in shared string
							if (values)
							{
								if (noPasteSpecial)
								{
									// Each string cell stores an int. A non-negative value indexes
									// plain shared strings; a negative value is the bitwise
									// complement of a rich text index.
									int array2 = destColumnData.PrepareMemorySpaceToStorage<int>(destRow, count, dataType, ref destColumnData._intHeap);
									var destValues = destColumnData._intHeap.Values;
									var destWorkbook2 = destColumnData._worksheet._workbook;
									var sourceWorkbook = _worksheet._workbook;
									// Within one workbook the indexes stay valid and are copied as
									// they are. Across workbooks, the strings are imported into
									// the destination table first and each index is rewritten
									// through the maps. Example: source index -3 means rich text
									// 2, so the cell takes mapRichTextIDs[2].
									if (object.ReferenceEquals(destWorkbook2, sourceWorkbook))
									{
										Array.Copy(_intHeap.Values, dataBlockValues[dataEntryIndex].ArrayIndex + offset, destValues, array2, count);
									}
									else
									{
										var source = _intHeap.Values;
										int start = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
										destWorkbook2._sharedStrings.Import(sourceWorkbook._sharedStrings, source, start, count, ref mapStringIDs, ref mapRichTextIDs);
										for (int i = start, last = start + count, j = array2; i != last; ++i)
										{
											int index = source[i];
											if (index < 0)
												destValues[j++] = mapRichTextIDs[~index];
											else
												destValues[j++] = mapStringIDs[index];
										}
									}
									// With UpdateReferences, each copied index adds one reference
									// to its string or rich text entry in the destination table,
									// so every cell using an entry is counted.
									if (copyRefBehavior == CopyRefBehavior.UpdateReferences)
									{
										// update reference counts of data copied
										var destSharedStrings = destWorkbook2._sharedStrings;
										var stringStorage = destSharedStrings._stringStorage;
										var richTextStorage = destSharedStrings._richTextStorage;
										var totalCount = array2 + count;
										for (; array2 < totalCount; array2++)
										{
											int stringIndex;
											if ((stringIndex = destValues[array2]) >= 0)
												stringStorage._refCounts[stringIndex]++;
											else
												richTextStorage._refCounts[~stringIndex]++;
										}
									}
								}
								else
								{
									var srcSheet = (Worksheet)_worksheet;
									var sourceSharedStrings = srcSheet._workbook._sharedStrings;
									var sourceArray = _intHeap.Values;
									var destColPos = this.ColumnIndex;
									int i = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
									PrimitiveValue result = new PrimitiveValue();
									for (int ii = i + count; i < ii; i++)
									{
										string s = sourceSharedStrings.GetText(sourceArray[i]);

										// Under a paste operation, the text is parsed as user
										// input against the source sheet at the current row and
										// this column. Only text that parses to a number is
										// combined with the destination, and row++ keeps the parse
										// position in step.
										if (UIHelper.ParseInput(srcSheet, s, null, row, destColPos, ref result, out var _, out var __) && result._valueType == GrapeCity.CalcEngine.ValueType.Number)
										{
											var d = FormulaData.FromNumber(result._number);
											destColumnData.SetValue(destRow, ref d, pasteOperation);
										}
										destRow++;
										row++;

									}
									count = 0;
								}
							}
							break;

						case DataType.Formula:
							if (formulas)
							{
								// There are only formulas in this data entry
								var sourceCalcEngine = _worksheet._workbookSet._calcEngine;
								var destWorksheet = destColumnData._worksheet;
								var destCalcEngine = destWorksheet._workbookSet._calcEngine;
								// Expressions are deep-cloned when a whole sheet is copied or when
								// the two sides use different calc engines; otherwise the source
								// expression objects are reused.
								bool cloneExpressions = copyType == Worksheet.CopyType.CopySheet || !object.ReferenceEquals(sourceCalcEngine, destCalcEngine);
								FormulaData[] dataBlockFormulas = _formulaDataHeap.Values;
								ColumnData clonedColumn = null;
								CellValue cellValue = new CellValue();
								int row_ = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
								ExpressionRange[] exprRanges = sourceCalcEngine._expressionRanges;
								// r is the last source row of this entry's slice. Each iteration
								// handles r_ rows, then advances row and destRow and shrinks
								// rowCount by r_. row_ tracks the matching index into the formula
								// heap.
								int r = row + count - 1;
								int r_;
								bool dynamicArrayFlag = (sourceCalcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
								for (; row <= r; row += r_, destRow += r_, rowCount -= r_)
								{
									int r2 = row;
									r_ = 0;
									// Get number of rows to copy at once
									ref FormulaData dataRef = ref dataBlockValues[dataEntryIndex].GetFormulaDataRef(this, r2);
									if (dataRef.IsActualFormula())
									{
										if (pasteOperation == PasteSpecialOperation.None)
										{
											// Copying cell range with shared formula - copy all cells with same expression range at once
											int nextFormula = row_;
											do
											{
												// On a plain copy, cells are grouped as far as their
												// expression range reaches, capped at r. Example: r2
												// 5, a range ending at row 8 and r 20 add four rows,
												// so the next check starts at row 9.
												int additionalRows = Math.Min(exprRanges[dataBlockFormulas[nextFormula]._exprRangeIndex]._endRow, r) - r2 + 1;
												r_ += additionalRows;
												r2 += additionalRows;
												nextFormula += additionalRows;
												if (r2 > r)
													break;

												dataRef = ref dataBlockValues[dataEntryIndex].GetFormulaDataRef(this,
													r2);
											} while (dataRef.IsActualFormula());
										}
										else
										{
											// With a paste operation, each formula is combined on
											// its own, one row per iteration.
											r_ = 1;
											r2++;
										}
									}
									else
									{
										// dynamic array formula that has spilled or is starting to spill
										GetDynamicArrayExpression(r2, out int exprRow, out int colOffset);
										ref FormulaData exprData = ref _worksheet._dataStorage.GetColumn(colOffset).GetFormulaDataRef(exprRow);
										var valueType = exprData._valueType;
										if (valueType == FormulaData.ValueType.SpilledArray)
										{
											// When spill values are skipped on a plain copy, the
											// rest of the spill is passed over, down to its bottom
											// row exprRow + RowDelta, capped at r. continue still
											// runs the loop's advance by r_.
											if (skipSpillValue && pasteOperation == PasteSpecialOperation.None)
											{
												var arrayRef = exprData.ArrayReference;
												var bottomRow = exprRow + arrayRef.RowDelta;
												r_ += Math.Min(r, bottomRow) - r2 + 1;
												row_ += r_;
												continue;
											}
											else
											{
												r_ = 1;
												r2++;
											}
										}
									}
									// Before formulas overwrite the destination, its current
									// values are copied into a scratch column so the new formulas
									// can start from them. The inner call passes overrideData
									// false, so it cannot reach this branch again.
									if (overrideData && !values && copyRefBehavior == CopyRefBehavior.UpdateReferences)
									{
										if (clonedColumn == null)
											clonedColumn = new ColumnData(destColumnData._worksheet, destColumnData.ColumnIndex);
										destColumnData.CopyTo(clonedColumn, destRow, destRow, r_, false/*cloneElements*/, CopyRefBehavior.UpdateReferences, true, false, false, null, ref mapStringIDs, ref mapRichTextIDs, overrideData: false/*to prevent recursion*/, skipSpillValue: skipSpillValue, copyType: copyType);
									}
									// Copy full expression ranges
									switch (copyRefBehavior)
									{
										case CopyRefBehavior.UpdateReferences:   // Create new expression ranges and store new indexes in FormulaData
											if (pasteOperation == PasteSpecialOperation.None)
											{
												int destRow_ = destRow;
												// Each destination row gets its own single-row
												// expression range from StoreExpression, even when
												// the source rows shared one range.
												int destArray = destColumnData.PrepareMemorySpaceToStorage<FormulaData>(destRow, r_, DataType.Formula, ref destColumnData._formulaDataHeap);
												FormulaData[] destFormulas = destColumnData._formulaDataHeap.Values;
												int totalCount = destArray + r_;
												while (destArray < totalCount)
												{
													ref FormulaData formulaInfo = ref dataBlockFormulas[row_];
													GrapeCity.CalcEngine.Expression expression = exprRanges[formulaInfo._exprRangeIndex].Expression;
													int exprRangeIndex;
													if (cloneExpressions)
													{
														// Cloning resolves references against the
														// destination sheet by switching the formula
														// engine's ReferenceSource during the clone and
														// restoring it afterwards. The clone is then
														// interned in the destination engine.
														SpreadsheetFormulaEngine old = destWorksheet._workbook._formulaEngine;
														var savedRef = old.ReferenceSource;
														old.ReferenceSource = destWorksheet;
														expression = expression.CloneDeeply(old);
														expression = destCalcEngine.Intern(expression);
														old.ReferenceSource = savedRef;
													}
													else if (createIllusionArrayExpression && expression.IsArrayFormula())
													{
														// For array formulas with illusion copies requested,
														// the expression's cached illusion form is used, or
														// a duplicate when none exists yet.
														ArrayFormulaExpression regularExpr = (ArrayFormulaExpression)expression;
														ArrayFormulaExpression illusionExpr = regularExpr._illusionArrayExpression;
														if (illusionExpr == null)
															illusionExpr = (ArrayFormulaExpression)regularExpr.Duplicate();
														expression = illusionExpr;
													}
													exprRangeIndex = destColumnData.StoreExpression(destRow_, destRow_, expression);
													// Under dynamic arrays, array results take either
													// the snapshot value of the destination or the first
													// value of the source array. Other cells copy the
													// source FormulaData and swap in the snapshot value
													// only when one exists.
													if (dynamicArrayFlag && formulaInfo._valueType >= FormulaData.ValueType.Array)
													{
														if (clonedColumn != null)
														{
															cellValue.SetValue(clonedColumn.GetValue(destRow_));
															destFormulas[destArray].SetValue(sourceCalcEngine._evaluationContext, ref cellValue);
														}
														else
															destFormulas[destArray].SetValue(sourceCalcEngine._evaluationContext, ref formulaInfo.ArrayReference.FirstValue);
													}
													else
													{
														destFormulas[destArray] = formulaInfo;
														if (clonedColumn != null)
														{
															cellValue.SetValue(clonedColumn.GetValue(destRow_));
															destFormulas[destArray].SetValue(sourceCalcEngine._evaluationContext, ref cellValue);
														}
													}
													destFormulas[destArray]._exprRangeIndex = exprRangeIndex;
													// Only the calculation settings flags survive, and
													// UndefinedValue is added, so the copied formula's
													// value counts as not yet known.
													destFormulas[destArray]._flags = destFormulas[destArray]._flags & FormulaData.FormulaDataFlags.CALCULATION_SETTINGS | FormulaData.FormulaDataFlags.UndefinedValue;
													// Update table formula value
													if (destWorksheet.IsTableFormulaAvailable() && expression._exprType != ExpressionTypes.CellTableElement)
													{
														int destColumn = destColumnData.ColumnIndex;
														if (destColumn >= 0)
														{
															var destTableRange = destWorksheet.FindDataTable(destRow_, destColumn, true);
															if (!destTableRange.IsEmpty())
															{
																if ((destWorksheet.GetExpression(destTableRange.Row + 1, destTableRange.Column + 1) is TableFormulaExpression tableExpr))
																{
																	var formulaFlags = TableFormulaExpression.GetFormulaFlags(tableExpr._tableFuncExpr);
																	var copyingFromDeletedCell = (formulaFlags & (FormulaFlags.Input1Deleted | FormulaFlags.Input2Deleted)) != 0;
																	destWorksheet.MarkTableCalculationFormulaCells(ref destTableRange, formulaFlags, null, copyingFromDeletedCell, destColumn);
																}
															}
														}
													}
													// A new range whose calc node is still Unused is
													// added to the engine's untouched node list.
													CalcNodeType exprType = destCalcEngine._expressionRanges[exprRangeIndex].CalcNodeType;
													if (exprType == CalcNodeType.Unused)
														destCalcEngine._untouchedCalcNode.AddNewExpressionRange(exprRangeIndex);
													destArray++; row_++;
													destRow_++;
												}
											}
											else
											{
												var destData = destColumnData.GetDataType(destRow);
												// Paste operations on formulas act only when the
												// destination holds a number, is empty or holds a
												// formula; other destination cells keep their
												// content.
												if (destData >= DataType.SByte && destData <= DataType.Decimal || destData == DataType.Empty || destData == DataType.Formula)
												{
													ref FormulaData formulaInfo = ref dataBlockFormulas[row_];
													GrapeCity.CalcEngine.Expression copiedExpr = exprRanges[formulaInfo._exprRangeIndex].Expression;
													if (copiedExpr.IsArrayFormula())
													{
														copiedExpr = ((ArrayFormulaExpression)copiedExpr)._expression;
													}
													if (cloneExpressions)
													{
														SpreadsheetFormulaEngine old = destWorksheet._workbook._formulaEngine;
														var savedRef = old.ReferenceSource;
														old.ReferenceSource = destWorksheet;
														copiedExpr = copiedExpr.CloneDeeply(old);
														old.ReferenceSource = savedRef;
													}

													GrapeCity.CalcEngine.Expression destExpr;
													// The destination side becomes 0 when the cell is
													// empty or is a formula without an expression. An
													// existing expression is wrapped in parentheses, and
													// any other value becomes a double literal. Example:
													// destination 5 with Subtract and source A1*2 yields
													// 5-(A1*2).
													switch (destData)
													{
														case DataType.Empty:
															destExpr= IntegerExpression.Create(0);
														break;
														case DataType.Formula:
														destExpr = destColumnData.GetExpression(destRow);
														if (destExpr == null)
															goto case DataType.Empty;
														else
															destExpr = new ParenthesesExpression(destExpr);
														break;
														default:
	                                                    FormulaData destValue = default;
														destColumnData.GetValue(destRow, ref destValue);
														destExpr = new DoubleExpression(destValue.Value);	
														break;
													}
													copiedExpr = new ParenthesesExpression(copiedExpr);
													 
													// Only Add, Divide, Multiply and Subtract build an
													// operator; for any other operation the
													// parenthesized source expression is stored as it
													// is.
													switch(pasteOperation)
													{
														case PasteSpecialOperation.Add:
														copiedExpr = AddOperatorExpression.Create(destExpr, copiedExpr);
														break;

														case PasteSpecialOperation.Divide:
														copiedExpr = DivideOperatorExpression.Create(destExpr, copiedExpr);
														break;

														case PasteSpecialOperation.Multiply:
														copiedExpr = MultiplyOperatorExpression.Create(destExpr, copiedExpr);
														break;

														case PasteSpecialOperation.Subtract:
														copiedExpr = SubtractOperatorExpression.Create(destExpr, copiedExpr);
														break;
													}
												    
											        destColumnData.SetExpression(destRow, destCalcEngine.Intern(copiedExpr));
												}
												// row_ moves past the rows just handled, whether or
												// not the destination was changed.
												row_ += r_;
											}
										break;

										case CopyRefBehavior.UpdateColumnData:    // Move expression ranges from source data and change its parent
										{
											int destArray = destColumnData.PrepareMemorySpaceToStorage<FormulaData>(destRow, r_, DataType.Formula, ref destColumnData._formulaDataHeap);
											FormulaData[] destFormulas = destColumnData._formulaDataHeap.Values;
											// UpdateColumnData moves ranges instead of copying
											// them: each range is handed to the destination column
											// and shifted by delta. Example: source row 10 copied
											// to destRow 15 gives delta 5, so a range over rows 10
											// to 12 now covers 15 to 17.
											int delta = destRow - row;
											int totalCount = destArray + r_;
											while (destArray < totalCount)
											{
												ref FormulaData currentInfo = ref dataBlockFormulas[row_];
												int destExprRangeIndex = currentInfo._exprRangeIndex;
												exprRanges[destExprRangeIndex].Container = destColumnData;
												exprRanges[destExprRangeIndex]._startRow += delta;
												exprRanges[destExprRangeIndex]._endRow += delta;
												int destExprRangeRowCount = exprRanges[destExprRangeIndex].RowCount;
												// Every row of the moved range is copied here, so
												// the slot counter and row_ advance by the range's
												// row count.
												for (int i = 0; i < destExprRangeRowCount; i++)
												{
													ref FormulaData currentInfo2 = ref dataBlockFormulas[row_];
													destFormulas[destArray] = currentInfo2;
													// Spilled array results lose their array reference
													// and are reset to Zero, so no moved cell keeps the
													// old spill's array reference.
													if (dynamicArrayFlag && currentInfo2._valueType == FormulaData.ValueType.SpilledArray)
													{
														destFormulas[destArray].ArrayReference = null;
														destFormulas[destArray]._valueType = FormulaData.ValueType.Zero;
													}
													destFormulas[destArray]._exprRangeIndex = destExprRangeIndex;
													++destArray;
													++row_;
												}
											}
											break;
										}
									}
									// The scratch column is emptied after each run, so the next
									// run starts without stale snapshot values.
									if (clonedColumn != null) // Speed up column data cloning during the copy
										clonedColumn.Clear(0, int.MaxValue, true);
								}
							}
							else if (values)
							{
								// Copy the calculated values of the formulas
								var srcWorksheet = _worksheet;
								var workbookSet = srcWorksheet._workbookSet;
								bool sameWorksheet = object.ReferenceEquals(srcWorksheet, destColumnData._worksheet);
								// When value-change events are hooked, calculated cells are
								// recorded between the start and stop tracking calls.
								bool trackValueChanges = workbookSet.IsCellValueChangedEventAvailable();
								if (trackValueChanges)
									workbookSet.StartTrackingValueChangedCells();
								var calcEngine = workbookSet._calcEngine;
								var evaluationContext = calcEngine._evaluationContext;
								FormulaData[] sourceFormulas = _formulaDataHeap.Values;
								int formulaIndex = dataBlockValues[dataEntryIndex].ArrayIndex + offset;
								bool dynamicArrays = (calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;
								bool autoCalculation = calcEngine.IsAutoCalculation(srcWorksheet, true, false);
								calcEngine.StartGettingFormulaValues(false, true, false);
								for (int lastIndex = formulaIndex + count; formulaIndex < lastIndex; formulaIndex++, destRow++)
								{
									if (dynamicArrays && !sourceFormulas[formulaIndex].IsActualFormula())
									{
										// The sheet row is recovered from the heap index. Example:
										// an entry at row 100 whose heap slice starts at 40 maps
										// formulaIndex 43 to row 103.
										int cellRow = dataBlockValues[dataEntryIndex].RowIndex + formulaIndex - dataBlockValues[dataEntryIndex].ArrayIndex;
										GetDynamicArrayExpression(cellRow, out int exprRow, out int exprColumn);
										ref FormulaData exprData = ref _worksheet._dataStorage.GetColumn(exprColumn).GetFormulaDataRef(exprRow);
										if (skipSpillValue)
										{
											// TranslateSpillRow gives the number of further spill
											// rows to pass over, so the source index and the
											// destination row skip them together.
											int skippedRows = TranslateSpillRow(ref exprData, exprRow, cellRow);
											formulaIndex += skippedRows;
											destRow += skippedRows;
											continue;
										}
										if (sameWorksheet)
										{
											ref FormulaData destData = ref destColumnData.TryGetFormulaDataRef(destRow, out bool found);
											// In a same-sheet copy, a destination cell that is
											// already a spilled cell of the same range is not
											// overwritten. If the destination is that spill's
											// anchor, row and destRow move past the spill and the
											// walk restarts.
											if (found && (destData._flags & FormulaData.FormulaDataFlags.SpilledCell) != 0 && destData._exprRangeIndex == sourceFormulas[formulaIndex]._exprRangeIndex)
											{
												int spillRows = TranslateSpillRow(ref exprData, exprRow, cellRow);
												if (destColumnData.ColumnIndex == exprColumn && destRow == exprRow)
												{
													destRow += spillRows;
													row += spillRows;
													restart = true;
													break;
												}
												formulaIndex += spillRows;
												destRow += spillRows;
												continue;
											}
										}
									}
									// With automatic calculation, a formula that is neither
									// calculating nor calculated is evaluated first, so its
									// current value is what gets copied.
									if (autoCalculation && (sourceFormulas[formulaIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0)
									{
										int column = ColumnIndex;
										int cellRow = dataBlockValues[dataEntryIndex].RowIndex + formulaIndex - dataBlockValues[dataEntryIndex].ArrayIndex;
										int calcResult = sourceFormulas[formulaIndex].Calculate(calcEngine, evaluationContext, this, cellRow, true, true, true);
										// A result of 2 in a context that allows it triggers a
										// full-stack calculation. A result of 3, or a spilled
										// dynamic array, makes the copy resume from that cell.
										if (calcResult == 2 && evaluationContext.IsFullStackCalculatable)
										{
											bool fullStackResult = false;
											evaluationContext.CalculateFullStack(ref fullStackResult);
										}
										if (calcResult == 3 || evaluationContext.SpilledDynamicArray)
										{
											// The formula has spilled: continue copying from the calculated cell
											if (trackValueChanges)
											{
												int arrayIndex = GetArrayIndex(cellRow);
												_formulaDataHeap.Values[arrayIndex].GetSpilledDynamicArraySize(out int rowSpan, out int columnSpan);
												workbookSet.TrackCalculatedCell((Worksheet)srcWorksheet, cellRow, column, cellRow + rowSpan - 1, column + columnSpan - 1);
											}
											// The range is rebased on the calculated cell.
											// rowCount shrinks by the rows already passed, row
											// becomes cellRow and endDestRow is rebuilt from the
											// current destRow, then the walk restarts.
											rowCount -= cellRow - row;
											row = cellRow;
											endDestRow = destRow + rowCount;
											restart = true;
											break;
										}
										if (calcResult != 2 && trackValueChanges)
											workbookSet.TrackCalculatedCell((Worksheet)srcWorksheet, cellRow, ColumnIndex);
									}
									// SetValue receives pasteOperation, so under paste special the
									// value is combined with the destination instead of replacing
									// it.
									destColumnData.SetValue(destRow, ref sourceFormulas[formulaIndex], pasteOperation);
								}
								if (restart)
									break;
								if (trackValueChanges)
									workbookSet.StopTrackingValueChangedCells();
							}

							break;

					} // switch

					// A restart leaves the entry loop at once, and the outer loop starts again
					// from the updated row.
					if (restart)
						break;

					// After the last entry, a paste operation still reaches the rows between the
					// end of the copied data and endRow. Example: data ending at row 40 with
					// endRow 50 sends empty values to the next 10 destination rows.
					if ((dataEntryIndex = _dataBlock.GetNextRawIndex(dataEntryIndex)) >= dataBlockValues.Length)
					{
						// No more entries
						if(!skipStoringSourceCells && pasteOperation!=0)
						{
							int endOfData = row + count;
							if (endOfData < endRow)
							{
								FormulaData empty = FormulaData.Empty;
								destColumnData.SetValue(destRow, endRow - endOfData, ref empty, pasteOperation);
							}
						}
						break;
					}

					// Number of rows to set to the right of pasted data
					int lastRow = row + count;

					// Point to the next entry
					row = dataBlockValues[dataEntryIndex].RowIndex;
					if (!skipStoringSourceCells && pasteOperation != 0)
					{
						// For paste operations, the gap between this entry's data and the next
						// entry's first row gets empty values, as long as the gap starts before
						// endRow.
						if (lastRow < endRow && lastRow < row)
						{
							FormulaData empty = FormulaData.Empty;
							destColumnData.SetValue(destRow, row - lastRow, ref empty, pasteOperation);
						}
					}
					
					// Example: endRow 50, endDestRow 70 and the next entry at row 45 give rowCount
					// 5 and destRow 65. When the next entry starts at or after endRow, rowCount is
					// no longer positive and the walk ends.
					rowCount = endRow - row;
					destRow = endDestRow - rowCount;
				}
				while (rowCount > 0);
			}
			while (restart);
			return false;
		}
    }
}
