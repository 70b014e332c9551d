/*
 * Marks formula results in a column entry as dirty, passes that change on to dependents, data
 * tables and the UI, and shifts an entry down together with its expression ranges. Each DataEntry
 * method maps rows to a contiguous slice of the column's formula heap starting at ArrayIndex. The
 * dirtying methods find the first and last Calculated rows of the requested span and give rows
 * outside them lighter bookkeeping. Some variants push ranges onto a DependentCellsData collector;
 * others call the worksheet's dependency tree directly with a running expression range index.
 * SetDirtyDataTableCells turns a change on a data table's top row or left column into a dirty
 * block inside that table, widened by spilled arrays.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using ValueType = GrapeCity.Spreadsheet.FormulaData.ValueType;

namespace GrapeCity.Spreadsheet
{
	internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
	{
		internal enum CopyRefBehavior : byte { UpdateReferences, UpdateColumnData }

		/// <summary>
		/// Byte-backed tag for how an entry stores its values. The members after BooleanFx are
		/// aliases that share a value with an earlier member (Number is Double, Text is String,
		/// RichText is Char), so a stored value cannot tell them apart and a switch may name only
		/// one of each pair.
		/// </summary>
		public enum DataType : byte
		{
			Empty,
			Object,
			Boolean,
			Error,
			SByte,
			Byte,
			Int16,
			UInt16,
			Int32,
			UInt32,
			Single,
			Double,
			Int64,
			UInt64,
			Decimal,
			TimeSpan,
			DateTime,
			Char,
			String,
			Formula,
			Char2,
			Char3,
			Char4,
			Char5,
			Char6,
			Char7,
			Undefined,
			StringFx,
			BooleanFx,
			Zero = SByte,
			Bool = Boolean,
			Number = Double,
			FormulaDataStorage = DateTime,
			Date = DateTime,
			Instant = DateTime,
			Text = String,
			String2 = String,
			InternedString = Char,
			SharedString = Char,
			RichText = Char
		}

		internal partial struct DataEntry
		{
			/// <summary>
			/// Dirties the Calculated rows of startRow..endRow and reports them through
			/// dependentCellsData. Spilled anchors, spill errors and data table cells get their own
			/// handling. Results go to the collector and the UI rather than straight to the
			/// dependency tree.
			/// </summary>
			public void SetDirty(ColumnData columnData, int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched = false, bool spillErrorOnly = false, bool rebuild = false)
			{
				// Rows map onto the heap slice by offset: for an entry at RowIndex 10 with
				// ArrayIndex 40, row 13 reads heap element 43.
				var rowDiff = startRow - RowIndex;
				var formulaIndex = ArrayIndex + rowDiff;
				var formulaDatas = columnData._formulaDataHeap.Values;
				var colIdx = columnData.ColumnIndex;
				var movingToUntouched = dependentCellsData.MovingCircularToUntouched;
				var worksheet = columnData._worksheet;
				var workbookSet = worksheet._workbookSet;
				var uiManagerAttached = workbookSet._isUIManagerAttached;
				var uiManager = workbookSet._uiManager;

				for (var r = startRow; r <= endRow; r++)
				{
					var flags = formulaDatas[formulaIndex]._flags;
					// The first Calculated row becomes the start of the dirty span; rows before it
					// only get the bookkeeping at the bottom of the loop.
					if ((flags & FormulaData.FormulaDataFlags.Calculated) != 0)
					{
						startRow = r;
						// i starts at endRow's heap slot and moves back with endRow. The scan must
						// stop by row r because that row is Calculated, so endRow settles on the
						// last Calculated row.
						var i = endRow - startRow + formulaIndex;
						for (; endRow >= r; endRow--, i--)
						{
							var flags1 = formulaDatas[i]._flags;
							if ((flags1 & FormulaData.FormulaDataFlags.Calculated) != 0)
							{
								if (startRow == endRow)
								{
									// The lone row is skipped when only spill errors are wanted
									// and it has none, or when its expression range is the one the
									// caller excludes.
									if (spillErrorOnly && formulaDatas[formulaIndex]._valueType != ValueType.SpilledArrayError
										|| dependentCellsData.ExcludeExprRangeIndex == formulaDatas[formulaIndex]._exprRangeIndex)
									{
										if (r == startRow)
											startRow++;
										continue;
									}
									SetDirtyPrivate(columnData, startRow, formulaDatas, formulaIndex, ref dependentCellsData, rebuild);
								}
								else
								{
									// Walks the span row by row. Spilled cells, data table cells
									// and plain cells each take a different branch, and the whole
									// span is pushed once afterwards.
									while (r <= endRow)
									{
										if ((formulaDatas[formulaIndex]._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
										{
											switch (formulaDatas[formulaIndex]._valueType)
											{
												case ValueType.SpilledArray:
													// The value type here is SpilledArray, so the first
													// test holds whenever spillErrorOnly is set. In that
													// mode spilled anchors are left alone.
													if (spillErrorOnly && formulaDatas[formulaIndex]._valueType != ValueType.SpilledArrayError
														|| dependentCellsData.ExcludeExprRangeIndex == formulaDatas[formulaIndex]._exprRangeIndex)
													{
														// startRow advances only while r sits on it, so
														// skipped leading rows are trimmed from the range
														// pushed at the end.
														if (r == startRow)
															startRow++;
													}
													else
													{
														// The RowDelta rows below the anchor belong to its
														// spill. Adding RowDelta here and the r++ below
														// jumps past them: an anchor at row 5 with RowDelta
														// 2 resumes at row 8.
														var rowCount = formulaDatas[formulaIndex].ArrayReference.RowDelta;
														SetDirtyPrivate(columnData, r, formulaDatas, formulaIndex, ref dependentCellsData, rebuild);
														r += rowCount;
														formulaIndex += rowCount;
													}
													break;
												case ValueType.SpilledArrayError:
													if (dependentCellsData.ExcludeExprRangeIndex == formulaDatas[formulaIndex]._exprRangeIndex)
													{
														if (r == startRow)
															startRow++;
														break;
													}
													// Data table cells are dirtied only when this cell
													// is not Calculated, no injection is running, the
													// worksheet has table formulas and the cell is not
													// itself a table cell.
													if ((formulaDatas[formulaIndex]._flags & FormulaData.FormulaDataFlags.Calculated) == 0 && dependentCellsData.InjectionMode == InjectionMode.None &&
													    worksheet.IsTableFormulaAvailable() && (formulaDatas[formulaIndex]._flags & FormulaData.FormulaDataFlags.Table) == 0 )
													{
														SetDirtyDataTableCells(worksheet, r, colIdx, ref dependentCellsData, movingUntouched);
													}
													formulaDatas[formulaIndex]._flags &= ~FormulaData.FormulaDataFlags.SpillError;
													break;
												default:
													// Other value types on a spilled cell fall through
													// to the spill-error handling unless only spill
													// errors were requested.
													if (spillErrorOnly)
														break;
													goto case ValueType.SpilledArrayError;
											}
										}
										else if (movingUntouched && dependentCellsData.InjectionMode == InjectionMode.None && (formulaDatas[formulaIndex]._flags & FormulaData.FormulaDataFlags.Table) != 0)
										{
											// While moving untouched cells outside injection, a
											// table cell dirties the table's interior, from one
											// row below and one column right of its corner to
											// Row2/Column2. It then notifies the UI and pushes
											// that block as a data range.
											var dataTableReference = worksheet.FindDataTable(r, colIdx, false);
											var row1 = dataTableReference.Row + 1;
											var col1 = dataTableReference.Column + 1;
											worksheet._dataStorage.SetDirty(row1, col1, dataTableReference.Row2, dataTableReference.Column2, 0);
											if (uiManagerAttached)
												uiManager.AppendDataChanged(worksheet, row1, col1, dataTableReference.Row2, dataTableReference.Column2);
											dependentCellsData.PushDependentRange(worksheet, row1, col1, dataTableReference.Row2, dataTableReference.Column2, true, DependentRangeTypes.Data);
										}
										else
										{
											// Plain cells lose their evaluated value. The flag
											// marks them UndefinedValue when circular cells move
											// to untouched, Rebuild when rebuild was asked, and
											// nothing otherwise.
											var rebuildFlag = movingToUntouched ? FormulaData.FormulaDataFlags.UndefinedValue: (rebuild ? FormulaData.FormulaDataFlags.Rebuild : FormulaData.FormulaDataFlags.None);
											formulaDatas[formulaIndex].ResetEvaluatedValue(rebuildFlag);
										}
										r++;
										formulaIndex++;
										if (r > endRow)
											break;
									}

									// startRow can pass endRow when every row was skipped, and
									// then nothing is pushed.
									if (startRow <= endRow)
									{
										// From Inject on (the injection modes) the
										// range is pushed with the InjectionProcessing tag and the
										// UI is not notified.
										if (dependentCellsData.InjectionMode >= InjectionMode.Inject)
											dependentCellsData.PushDependentRange(worksheet, startRow, colIdx, endRow, colIdx,
												true, DependentRangeTypes.Data | DependentRangeTypes.InjectionProcessing);
										else
										{
											// Outside injection the UI hears of the span before it
											// is pushed as an ordinary data range.
											if (uiManagerAttached)
												uiManager.AppendDataChanged(worksheet, startRow, colIdx, endRow, colIdx);
											dependentCellsData.PushDependentRange(worksheet, startRow, colIdx, endRow, colIdx, true, DependentRangeTypes.Data);
										}
									}
								}
								// Both the one-row and many-row cases end here; rows after endRow
								// were already handled by the backward scan.
								return;
							}

							// Trailing rows after the last Calculated one get the same bookkeeping
							// as leading rows: UndefinedValue when moving to untouched, and data
							// table dirtying when their expression range is not itself data table
							// cells.
							if (movingToUntouched)
								formulaDatas[i]._flags = flags1 | FormulaData.FormulaDataFlags.UndefinedValue;

							if (dependentCellsData.InjectionMode == InjectionMode.None && worksheet.IsTableFormulaAvailable())
							{
								var exprRangeIndex = formulaDatas[i]._exprRangeIndex;
								ref var expressionRange = ref workbookSet._calcEngine._expressionRanges[exprRangeIndex];
								if (!expressionRange.IsDataTableCells())
									SetDirtyDataTableCells(worksheet, endRow, colIdx, ref dependentCellsData, movingUntouched);
							}
						}
						return;
					}
					
					if (movingToUntouched)
						formulaDatas[formulaIndex]._flags = flags | FormulaData.FormulaDataFlags.UndefinedValue;

					if (dependentCellsData.InjectionMode == InjectionMode.None && worksheet.IsTableFormulaAvailable())
					{
						var exprRangeIndex = formulaDatas[formulaIndex]._exprRangeIndex;
						// Expression range index 0 means the row has no range, so it is passed
						// over without touching data tables.
						if (exprRangeIndex == 0)
						{
							formulaIndex++;
							continue;
						}
							
						ref var expressionRange = ref workbookSet._calcEngine._expressionRanges[exprRangeIndex];
						if (!expressionRange.IsDataTableCells())
							SetDirtyDataTableCells(worksheet, r, colIdx, ref dependentCellsData, movingUntouched);
					}

					formulaIndex++;
				}
			}

			/// <summary>
			/// Turns a change at row r of columnIndex into dirty cells inside the data table found
			/// there. It does nothing without table formulas or without a table at that cell.
			/// </summary>
			private void SetDirtyDataTableCells(WorksheetBase worksheet, int r, int columnIndex, ref DependentCellsData dependentCellsData, bool movingUntouched)
			{
				if (!worksheet.IsTableFormulaAvailable())
					return;

				var dataTableReference = worksheet.FindDataTable(r, columnIndex, true);
				if (dataTableReference.IsEmpty())
					return;

				// On the table's top row, the corner cell dirties the whole interior, one row down
				// and one column right.
				if (dataTableReference.Row == r)
				{
					if (dataTableReference.Column == columnIndex)
					{
						worksheet._dataStorage.SetDirty(r + 1, columnIndex + 1, dataTableReference.Row2, dataTableReference.Column2, ref dependentCellsData, movingUntouched, true);
						return;
					}
					
					//혹시나 스필된 Array 셀이 있는지 점검한다.
					var dataEntryColumn = worksheet._dataStorage.GetColumn(columnIndex);
					// For another column on the top row, this column's formula on that row sets
					// the width. A spill across several columns widens the block to its
					// LastColumn, capped at Column2.
					ref var formulaData = ref dataEntryColumn.GetFormulaDataRef(dataTableReference.Row);
					if (formulaData._valueType == ValueType.SpilledArray)
					{
						var arrayReference = formulaData.ArrayReference;
						if (arrayReference.FirstColumn != arrayReference.LastColumn)
						{
							worksheet._dataStorage.SetDirty(dataTableReference.Row + 1, columnIndex, dataTableReference.Row2, Math.Min(arrayReference.LastColumn, dataTableReference.Column2), ref dependentCellsData, movingUntouched, true);
							return;
						}
					}
					// Without such a spill, only this column's rows below the top row are dirtied,
					// through the column's own SetDirty.
					dataEntryColumn.SetDirty(dataTableReference.Row + 1, dataTableReference.Row2,  ref dependentCellsData, movingUntouched);
				}
				else if (dataTableReference.Column == columnIndex)
				{
					// On the table's left column below the top row, the formula at r sets the
					// height. A spill across several rows covers rows r to its LastRow, capped at
					// Row2, in every column right of the left one.
					var dataEntryColumn = worksheet._dataStorage.GetColumn(columnIndex);
					ref var formulaData = ref dataEntryColumn.GetFormulaDataRef(r);
					if (formulaData._valueType == ValueType.SpilledArray)
					{
						var arrayReference = formulaData.ArrayReference;
						if (arrayReference.FirstRow != arrayReference.LastRow)
						{
							worksheet._dataStorage.SetDirty(r, columnIndex + 1, Math.Min(arrayReference.LastRow, dataTableReference.Row2), dataTableReference.Column2, ref dependentCellsData, movingUntouched, true);
							return;
						}
					}
					// Otherwise only row r is dirtied, from the next column to Column2.
					worksheet._dataStorage.SetDirty(r, columnIndex + 1, r, dataTableReference.Column2, ref dependentCellsData, movingUntouched, true);
				}
			}
			/// <summary>
			/// 연산 결과와 관련된 모든 연산결과 데이터를 Dirty로 설정
			/// </summary>
			internal void SetDirty(ColumnData columnData, int startRow, int endRow, bool directProcess, bool movingUntouched)
			{
				// Starts the dependency tree walk with expression range index 0 and discards the
				// index it returns.
				var nextExprRangeIndex = 0;
				SetDirty(columnData, startRow, endRow, directProcess, movingUntouched, ref nextExprRangeIndex);
			}

			/// <summary>
			/// Dirties the Calculated rows of the span and calls the dependency tree directly;
			/// nextExprRangeIndex carries the tree's position between calls.
			/// </summary>
			internal void SetDirty(ColumnData columnData, int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
			{
				var worksheet = columnData._worksheet;
				var workbookSet = worksheet._workbookSet;
				var rowDiff = startRow - RowIndex;
				var formulaIndex = ArrayIndex + rowDiff;
				var formulaDatas = columnData._formulaDataHeap.Values;
				var colIndex = columnData.ColumnIndex;
				for (var r = startRow; r <= endRow; r++)
				{
					var flags = formulaDatas[formulaIndex]._flags;
					if ((flags & FormulaData.FormulaDataFlags.Calculated) != 0)
					{
						startRow = r;
						if (r != endRow)
						{
							bool uiAttached = workbookSet._isUIManagerAttached;
							var uiManager = workbookSet._uiManager;
							// subRange starts as the number of rows after r and then becomes
							// endRow's heap slot; i and subRange move back together.
							var subRange = endRow - r;
							var i = startRow + subRange;
							subRange += formulaIndex;
							// The scan cannot pass startRow without a hit, because startRow itself
							// is Calculated.
							for (; i >= startRow; i--, subRange--)
							{
								flags = formulaDatas[subRange]._flags;
								if ((flags & FormulaData.FormulaDataFlags.Calculated) != 0)
								{
									endRow = i;
									if (startRow != endRow)
									{
										// In a span of many rows, each row here only loses
										// BeingDependentTraced, and table calculation formulas
										// dirty their data table cells. The span is then reported
										// once to the UI and once to the dependency tree.
										while (r <= endRow)
										{
											flags = formulaDatas[formulaIndex]._flags;
											formulaDatas[formulaIndex]._flags = flags & ~FormulaData.FormulaDataFlags.BeingDependentTraced;
											if ((flags & FormulaData.FormulaDataFlags.TableCalculationFormula) != 0)
												worksheet.SetDataTableCellDirty(r, colIndex, movingUntouched);
											++r;
											++formulaIndex;
										}

										if (uiAttached)
											uiManager.AppendDataChanged(worksheet, startRow, colIndex, endRow, colIndex);
										worksheet._dependencyTree.ProcessCellRangeChanged(startRow, colIndex, endRow, colIndex, directProcess,
											movingUntouched, ref nextExprRangeIndex);
									}
									else
									{
										// A single Calculated row goes to SetDirtyPrivate through
										// the heap slot the scan found.
										SetDirtyPrivate(columnData, startRow, formulaDatas, subRange, movingUntouched);
									}

									return;
								}

								// Trailing rows after the last Calculated one get UndefinedValue
								// when moving untouched, and their data table cells dirtied when
								// they hold table calculation formulas.
								if (movingUntouched)
									formulaDatas[subRange]._flags = flags | FormulaData.FormulaDataFlags.UndefinedValue;
								if ((flags & FormulaData.FormulaDataFlags.TableCalculationFormula) != 0)
									worksheet.SetDataTableCellDirty(i, colIndex, movingUntouched);
							}
						}
						else if ((flags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
						{
							// When the only Calculated row is the last one and is a spill with an
							// array reference, the changed range covers the whole spill. Deltas 2
							// and 1 at row 4, column 2 give rows 4 to 6 and columns 2 to 3.
							var arrayReference = formulaDatas[formulaIndex].ArrayReference;
							if (arrayReference != null)
							{
								SetDirtyPrivate(columnData, startRow, formulaDatas, formulaIndex, movingUntouched);
								worksheet._dependencyTree.ProcessCellRangeChanged(startRow, colIndex, startRow + arrayReference.RowDelta, colIndex + arrayReference.ColumnDelta, directProcess, movingUntouched, ref nextExprRangeIndex);
								return;
							}
							
							SetDirtyPrivate(columnData, startRow, formulaDatas, formulaIndex, movingUntouched);
							worksheet._dependencyTree.ProcessCellRangeChanged(startRow, colIndex, startRow, colIndex, directProcess, movingUntouched, ref nextExprRangeIndex);
						}
						else
						{
							SetDirtyPrivate(columnData, startRow, formulaDatas, formulaIndex, movingUntouched);
							worksheet._dependencyTree.ProcessCellRangeChanged(startRow, colIndex, startRow, colIndex, directProcess, movingUntouched, ref nextExprRangeIndex);
						}
						// Reached only from the single-row branches, since the branch for many
						// rows always returns.
						break;
					}

					// Leading rows before the first Calculated row get the same bookkeeping as
					// trailing ones.
					if (movingUntouched)
						formulaDatas[formulaIndex]._flags = flags | FormulaData.FormulaDataFlags.UndefinedValue;
					if ((flags & FormulaData.FormulaDataFlags.TableCalculationFormula) != 0)
						worksheet.SetDataTableCellDirty(r, colIndex, movingUntouched);
					++formulaIndex;
				}
			}

			/// <summary>
			/// 연산 결과와 관련된 연산결과 데이터를 Dirty Cell로 변경하면서 PrecedentTable에 Dependent된 범위들은 Enqueue한다.
			/// </summary>
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public bool SetDirty(ColumnData columnData, int rowIndex, ref DependentCellsData dependentCellsData)
			{
				// A row at or beyond Length returns true without doing anything.
				var rowOffset = rowIndex - RowIndex;
				if (rowOffset >= Length)
					return true;

				var formulaIndex = ArrayIndex + rowOffset;
				var formulaDatas = columnData._formulaDataHeap.Values;
				var flags = formulaDatas[formulaIndex]._flags;
				// Only the Calculated and TableCalculationFormula bits decide. Any Calculated row
				// goes to SetDirtyPrivate. A row with only TableCalculationFormula dirties its
				// data table cells unless injection is being processed. A row with neither returns
				// false.
				switch (flags & (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.TableCalculationFormula))
				{
					case FormulaData.FormulaDataFlags.Calculated:
						SetDirtyPrivate(columnData, rowIndex, formulaDatas, formulaIndex, ref dependentCellsData);
						return true;
					case FormulaData.FormulaDataFlags.TableCalculationFormula:
						if (!dependentCellsData.InjectionProcessing)
							SetDirtyDataTableCells(columnData._worksheet, rowIndex, columnData.ColumnIndex, ref dependentCellsData, false);
						return true;
					case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.TableCalculationFormula:
						SetDirtyPrivate(columnData, rowIndex, formulaDatas, formulaIndex, ref dependentCellsData);
						return true;
				}

				return false;
			}

			/// <summary>
			/// 연산 결과와 관련된 연산결과 데이터를 Dirty Cell로 변경
			/// </summary>
			/// <param name="columnData">아래의 파라미터가 속해 있는 Column의 Column Data</param>
			/// <param name="rowIndex">자기 자신과 관련된 연산 결과를 갱신하고자 하는 Row Index</param>
			internal void SetDirty(ColumnData columnData, int rowIndex, bool movingUntouched)
			{
				// Only a Calculated cell is reset. The UI and the dependency tree then hear of
				// that one cell, with directProcess false and a fresh expression range index.
				var rowOffset = rowIndex - RowIndex;
				var formulaIndex = ArrayIndex + rowOffset;
				var formulaDatas = columnData._formulaDataHeap.Values;
				if ((formulaDatas[formulaIndex]._flags & FormulaData.FormulaDataFlags.Calculated) != 0)
				{
					formulaDatas[formulaIndex].ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);
					var colIndex = columnData.ColumnIndex;
					var worksheet = columnData._worksheet;
					var workbookSet = worksheet._workbookSet;
					if (workbookSet._isUIManagerAttached)
						workbookSet._uiManager.AppendDataChanged(worksheet, rowIndex, colIndex);
					var nextExprRangeIndex = 0;
					worksheet._dependencyTree.ProcessCellRangeChanged(rowIndex, colIndex, rowIndex, colIndex, false, movingUntouched, ref nextExprRangeIndex);
				}
			}

			/// <summary>
			/// Moves every expression range met in a formula entry down by offset, then shifts the
			/// entry's own RowIndex.
			/// </summary>
			internal void MoveDown(int offset, ColumnData columnData)
			{
				if (this.DataType == DataType.Formula)
				{
					var formulaDatas = columnData._formulaDataHeap.Values;
					var exprRanges = columnData._worksheet._workbookSet._calcEngine._expressionRanges;
					// Inside the loop, i jumps past the rows each expression range covers, plus
					// any spill hanging off its last row, before the for step adds one more.
					for (int i = 0; i < this.Length; i++)
					{
						var formulaIndex = this.ArrayIndex + i;
						ref var formulaData = ref formulaDatas[formulaIndex];
						var exprRangeIndex = formulaData._exprRangeIndex;
                        if ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
                        {
                        	// The range's container names the column hosting the spill; when it is
                        	// another column, anchors are read from that host column.
                        	var hostColumnData = exprRanges[exprRangeIndex].Container.ColumnData;
                        	if (ReferenceEquals(hostColumnData, columnData))
                        	{
		                        var len = exprRanges[exprRangeIndex].RowSpan;
		                        // A RowSpan of 0 means a one-row range. Only a SpilledArray anchor
		                        // extends the skip, by its RowDelta.
		                        if (len == 0)
		                        {
			                        if (formulaData._valueType == ValueType.SpilledArray)
				                        i += formulaData.ArrayReference.RowDelta;
			                        else
				                        i++;
		                        }
		                        else
		                        {
			                        // endRow is the range's last row relative to this entry. When
			                        // it lies above i, the current row sits inside a spill from
			                        // that range, and the skip is measured from endRow.
			                        var endRow = exprRanges[exprRangeIndex]._endRow - this.RowIndex;
			                        if (endRow < i)
			                        {
			                        	// Assigning with ref only rebinds the local formulaData;
			                        	// the heap entry it referred to is not written.
			                        	formulaData = ref formulaDatas[this.ArrayIndex + endRow];
				                        if (formulaData._valueType == ValueType.SpilledArray)
					                        i = endRow + formulaData.ArrayReference.RowDelta;
				                        else
					                        i++;
			                        }
			                        else
			                        {
				                        i += len;
				                        formulaData = ref formulaDatas[this.ArrayIndex + i];
				                        if (formulaData._valueType == ValueType.SpilledArray)
					                        i += formulaData.ArrayReference.RowDelta;
			                        }
		                        }
	                        }
	                        else
	                        {
		                        var len = exprRanges[exprRangeIndex].RowSpan;
		                        if (len == 0)
		                        {
			                        // For a one-row range hosted elsewhere, the host column's
			                        // formula at the range's start row decides the skip.
			                        formulaData = ref hostColumnData.GetFormulaDataRef(exprRanges[exprRangeIndex]._startRow);
			                        if (formulaData._valueType == ValueType.SpilledArray)
				                        i += formulaData.ArrayReference.RowDelta;
			                        else
				                        i++;
		                        }
		                        else
		                        {
			                        i += len;
									// For a longer range hosted elsewhere, the host's formula at
									// the range's last row decides whether its spill adds to the
									// skip.
									formulaData = ref hostColumnData.GetFormulaDataRef(exprRanges[exprRangeIndex]._endRow);
			                        if (formulaData._valueType == ValueType.SpilledArray)
				                        i += formulaData.ArrayReference.RowDelta;
			                        else
				                        i++;
		                        }
	                        }
                        }
                        else
                        {
	                        // Without a spill, the skip is the range's RowSpan, plus the RowDelta
	                        // of a SpilledArray found at the row it lands on.
	                        i += exprRanges[exprRangeIndex].RowSpan;
	                        ref var lastFormulaData = ref formulaDatas[this.ArrayIndex + i];
	                        if (lastFormulaData._valueType == ValueType.SpilledArray)
		                        i += lastFormulaData.ArrayReference.RowDelta;
                        }

						// Because covered rows are skipped, MoveDown runs for one row of a range
						// rather than for every row it spans.
						exprRanges[exprRangeIndex].MoveDown(offset);
					}
				}

				// RowIndex shifts for every entry, formula or not, after its expression ranges
				// have moved.
				this.RowIndex += offset;
			}
		}
	}
}
