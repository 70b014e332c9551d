/*
 * Reads one cell's value out of a column's run-length storage. Each DataEntry describes a run of
 * consecutive rows whose values sit in one of the column's typed heaps, starting at ArrayIndex.
 * Non-formula values are decoded from their packed heap form. Formula cells first have their
 * calculation flags checked and, when auto-calculation is on or the value is undefined, are
 * calculated on demand through the workbook set's calculation engine before the cached result is
 * copied out. Calculation paths report through shared SpreadEvaluationContext state (circular
 * detection, FullStack, SpilledDynamicArray). When a value-changed listener exists, they are
 * bracketed by StartTrackingValueChangedCells and StopTrackingValueChangedCells.
 */
#pragma warning disable IDE0019

using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using CalcError = GrapeCity.CalcEngine.CalcError;
using ExpressionFlags = GrapeCity.CalcEngine.ExpressionFlags;
using CellValue = GrapeCity.CalcEngine.CellValue;
using PrimitiveValue = GrapeCity.CalcEngine.PrimitiveValue;
using VisualizationData = GrapeCity.CalcEngine.VisualizationData;

namespace GrapeCity.Spreadsheet
{
	internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
	{
		[StructLayout(LayoutKind.Auto)]
		internal partial struct DataEntry
		{
			/// <summary>
			/// First row covered by the run.
			/// </summary>
			public int RowIndex;

			/// <summary>
			/// Number of rows in the run, so it covers RowIndex through RowIndex + Length - 1;
			/// every value reader treats an offset of Length or more as empty.
			/// </summary>
			public int Length;

			/// <summary>
			/// Slot in the heap chosen by DataType that holds RowIndex's value; row r reads slot
			/// ArrayIndex + (r - RowIndex), e.g. ArrayIndex 40, RowIndex 5, row 7 reads slot 42.
			/// </summary>
			public int ArrayIndex;

			/// <summary>
			/// Selects both the heap that ArrayIndex points into and how its stored bits are
			/// decoded; Empty uses no heap.
			/// </summary>
			public DataType DataType;

			/// <summary>
			/// Builds a run with Length 0 and ArrayIndex 0; with Length 0, Contains is false for
			/// every row and GetValue resets its result for any row at or above RowIndex.
			/// </summary>
			internal DataEntry(DataType dataType, int rowIndex) : this(dataType, rowIndex, 0, 0)
			{
			}

			/// <summary>
			/// Fields are stored exactly as given; nothing checks that the heap of dataType holds
			/// Length slots from arrayIndex.
			/// </summary>
			internal DataEntry(DataType dataType, int rowIndex, int arrayIndex, int length)
			{
				RowIndex = rowIndex;
				Length = length;
				ArrayIndex = arrayIndex;
				DataType = dataType;
			}

			/// <summary>
			/// The row just past the run (RowIndex + Length); a row below it is covered.
			/// </summary>
			internal int BottomRow => RowIndex + Length;

			/// <summary>
			/// The last row of the run.
			/// </summary>
			internal int EndRowIndex => RowIndex + Length - 1;

			/// <summary>
			/// True when the run covers row.
			/// </summary>
			internal bool Contains(int row) => row >= RowIndex && row < BottomRow;

			/// <summary>
			/// Fills cellValue for a formula run, calculating first when needed; offset is the
			/// row's position inside the run (row - RowIndex) and row is the sheet row used for
			/// dependency and tracking calls. Tracking starts before the flag check and stops after
			/// it, with no early return between, so every path is bracketed.
			/// </summary>
			internal void GetFormulaValue(SpreadEvaluationContext context, ColumnData columnData, int row, int offset, ref CellValue cellValue)
			{
				// Only the upper bound is checked, e.g. Length 3 and offset 3 yields an empty
				// value.
				if (offset >= Length)
				{
					cellValue.Reset();
					return;
				}

				WorksheetBase worksheet = columnData._worksheet;
				WorkbookSet workbookSet = worksheet._workbookSet;

				// Tracking of calculated cells is switched on only when a value-changed listener
				// exists, and the same flag guards the stop call further down.
				bool listenCalculatedCells = workbookSet.IsCellValueChangedEventAvailable();
				if (listenCalculatedCells)
					workbookSet.StartTrackingValueChangedCells();

				CalculationEngine calculationEngine = workbookSet._calcEngine;
				bool isAutoCalculation = calculationEngine.IsAutoCalculation(worksheet);
				calculationEngine.StartGettingFormulaValues();

				FormulaData[] formulaDataHeap = columnData._formulaDataHeap.Values;
				int arrayIndex = ArrayIndex + offset;

				// Only the Calculated and CircularReference bits decide the branch: Calculated
				// alone uses the cached value, both bits use it but report circularity, and every
				// other combination goes to the default branch.
				switch (formulaDataHeap[arrayIndex]._flags
					& (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference))
				{
					case FormulaData.FormulaDataFlags.Calculated:
						break;
					case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference:
						if (context._detectingCircularReferences)
							context._circularDetected = true;
						break;
					default:
						{
							// Calculating set means this formula is already being evaluated
							// further up the call stack, so it is not recalculated; the value read
							// below is whatever is stored now.
							if ((formulaDataHeap[arrayIndex]._flags & FormulaData.FormulaDataFlags.Calculating) != 0)
							{
								if ((calculationEngine._expressionRanges[formulaDataHeap[arrayIndex]._exprRangeIndex].Expression._exprFlags
									& (ExpressionFlags.DirectlyOrIndirectlyDependsOnVolatileFunction | ExpressionFlags.HasDependencyRangeManager)) != 0)
								{
									// For volatile or range-manager-dependent expressions, the
									// single-cell range row,column..row,column is handed to
									// MoveDependenciesToUntouchedCalcNode before circularity is
									// reported.
									int columnIndex = columnData.ColumnIndex;
									worksheet._dependencyTree.MoveDependenciesToUntouchedCalcNode(row, columnIndex, row, columnIndex);
								}

								if (context._detectingCircularReferences)
									context._circularDetected = true;
							}
							else if (isAutoCalculation && (formulaDataHeap[arrayIndex]._flags
								& (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0
									|| (formulaDataHeap[arrayIndex]._flags
								& (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue)
							{
								// Reached when auto-calculation is on and neither Calculating nor
								// Calculated is set, or in any mode when UndefinedValue is set
								// without Calculating (&& binds before ||); in manual mode a
								// merely uncalculated cell keeps its stale value.
								int columnIndex = columnData.ColumnIndex;

								switch (formulaDataHeap[arrayIndex].Calculate(calculationEngine, context, columnData, row, true, true, true))
								{
									// On an error, a full-stack calculation is run when the
									// context allows it, and a full-stack error is reported as
									// circularity.
									case FormulaData.CalculationResult.Error:
										if (context.IsFullStackCalculatable)
										{
											bool full_stack_error = false;
											context.CalculateFullStack(ref full_stack_error);
											if (full_stack_error)
											{
												if (context._detectingCircularReferences)
													context._circularDetected = true;
											}
										}

										// An error without a spill tracks no calculated cell; a
										// spill still needs the spill handling below.
										if (!context.SpilledDynamicArray)
											break;
										else
										{
											goto case FormulaData.CalculationResult.SpilledDynamicArray;
										}
									case FormulaData.CalculationResult.SpilledDynamicArray:
										// The column data, slot and heap are re-read from the
										// worksheet after Calculate, so the value switch below
										// reads the slot stored for row now rather than the arrays
										// captured before calculation.
										columnData = worksheet._dataStorage[columnIndex];
										arrayIndex = columnData.GetArrayIndex(row);
										formulaDataHeap = columnData._formulaDataHeap.Values;

										if (listenCalculatedCells)
										{
											columnIndex = columnData.ColumnIndex;

											int rowCount, columnCount;
											formulaDataHeap[arrayIndex].GetSpilledDynamicArraySize(out rowCount, out columnCount);
											// The whole spilled block is tracked, e.g. a 3 by 2
											// spill at row 10, column 4 tracks rows 10..12 and
											// columns 4..5.
											workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnIndex, row + rowCount - 1, columnIndex + columnCount - 1);
										}
										break;
									// A circular result that also spilled is handled as a spill;
									// otherwise only this cell is tracked.
									case FormulaData.CalculationResult.CircularReference:
										if (context.SpilledDynamicArray)
											goto case FormulaData.CalculationResult.SpilledDynamicArray;
										if (listenCalculatedCells)
											workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
										break;
									default:
										if (context.SpilledDynamicArray)
											goto case FormulaData.CalculationResult.SpilledDynamicArray;
										if (listenCalculatedCells)
											workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
										break;
								}
							}
						}
						break;
				}

				// Tracking ends here for every path, before the cached value is converted.
				if (listenCalculatedCells)
					workbookSet.StopTrackingValueChangedCells();

				// Copies the cached result by its stored kind; Zero carries no payload and becomes
				// 0.0, EmptyText becomes "", Null resets, and SpilledArrayError becomes
				// CalcError.Spill.
				switch (formulaDataHeap[arrayIndex]._valueType)
				{
					case FormulaData.ValueType.Zero:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.Double;
						cellValue._number = 0.0;
						break;
					case FormulaData.ValueType.Number:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.Double;
						cellValue._number = formulaDataHeap[arrayIndex].Value;
						break;
					case FormulaData.ValueType.Text:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.String;
						cellValue._text = formulaDataHeap[arrayIndex].TextValue;
						break;
					case FormulaData.ValueType.Logical:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.Boolean;
						cellValue._boolean = formulaDataHeap[arrayIndex].Boolean;
						break;
					case FormulaData.ValueType.Error:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.Error;
						cellValue._error = formulaDataHeap[arrayIndex].Error;
						break;
					case FormulaData.ValueType.EmptyText:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.String;
						cellValue._text = "";
						break;
					case FormulaData.ValueType.Null:
						cellValue.Reset();
						break;
					case FormulaData.ValueType.Date:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.DateTime;
						cellValue._date = formulaDataHeap[arrayIndex].Date;
						break;
					case FormulaData.ValueType.TimeSpan:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.TimeSpan;
						cellValue._timeSpan = formulaDataHeap[arrayIndex].TimeSpan;
						break;
					case FormulaData.ValueType.SpilledArrayError:
						cellValue._valueType = GrapeCity.CalcEngine.ValueType.Error;
						cellValue._error = CalcError.Spill;
						break;
					case FormulaData.ValueType.SpilledArray:
						// A spilled formula yields the first element of its array; if that element
						// is itself a spilled array, CalcError.Reference is returned instead.
						cellValue = formulaDataHeap[arrayIndex].ArrayReference.FirstValue;
						if (cellValue._valueType == GrapeCity.CalcEngine.ValueType.SpilledArray)
							cellValue = new CellValue(CalcError.Reference);
						break;
					case FormulaData.ValueType.Object:
						cellValue.Object = formulaDataHeap[arrayIndex].Obj;
						break;
				}
			}

			/// <summary>
			/// Decodes the row's value into result by DataType. directValue is passed on for
			/// objects and spilled values and stops VisualizationData from being unwrapped. For
			/// formulas, result may be left untouched with context.FullStack set, so callers must
			/// check FullStack.
			/// </summary>
			internal void GetValue(SpreadEvaluationContext context, ColumnData columnData, int row, PrimitiveValue result, bool directValue = false)
			{
				// Position inside the run, e.g. RowIndex 5 and Length 4: row 8 gives index 3, row
				// 9 gives index 4 and an empty result.
				int index = row - RowIndex;
				if (index >= Length)
				{
					result.Reset();
					return;
				}

				switch (DataType)
				{
					case DataType.Empty:
						result.Reset();
						return;
					case DataType.Object:
						result.SetValue(columnData._objectHeap.Values[ArrayIndex + index], directValue);
						return;
					case DataType.Boolean:
						// Booleans are stored as a byte; only 0xff reads as true, any other byte
						// reads as false.
						result.SetValue(columnData._byteHeap.Values[ArrayIndex + index] == 0xff);
						return;
					case DataType.Char:
						// A Char is kept in the short heap and returned as a one-character string.
						result.SetValue(((char)columnData._shortHeap.Values[ArrayIndex + index]).ToString());
						return;
					case DataType.SByte:
						// The stored byte is reinterpreted as signed, e.g. 0xFF becomes -1.
						result.SetValue((double)unchecked((sbyte)columnData._byteHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Byte:
						result.SetValue((double)columnData._byteHeap.Values[ArrayIndex + index]);
						return;
					case DataType.Int16:
						result.SetValue((double)columnData._shortHeap.Values[ArrayIndex + index]);
						return;
					case DataType.UInt16:
						// The stored short is reinterpreted as unsigned, e.g. -1 becomes 65535.
						result.SetValue((double)unchecked((ushort)columnData._shortHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Int32:
						result.SetValue((double)columnData._intHeap.Values[ArrayIndex + index]);
						return;
					case DataType.UInt32:
						// The stored int is reinterpreted as unsigned, e.g. -1 becomes 4294967295.
						result.SetValue((double)unchecked((uint)columnData._intHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Int64:
						// An Int64 is kept as the raw bits of a double slot; DoubleToInt64Bits
						// recovers the long, and converting it to double loses precision above
						// 2^53.
						result.SetValue((double)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index]));
						return;
					case DataType.UInt64:
						// UInt64 uses the same raw bits, reinterpreted as unsigned before
						// conversion to double.
						result.SetValue((double)unchecked((ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
					case DataType.Single:
						// A Single is kept as the raw bits of an int slot; GetBytes and ToSingle
						// both use the machine byte order, so the bits come back unchanged.
						result.SetValue((double)BitConverter.ToSingle(BitConverter.GetBytes(columnData._intHeap.Values[ArrayIndex + index]), 0));
						return;
					case DataType.Double:
						result.SetValue(columnData._doubleHeap.Values[ArrayIndex + index]);
						return;
					case DataType.Decimal:
						result.SetValue((double)columnData._decimalHeap.Values[ArrayIndex + index]);
						return;
					case DataType.DateTime:
						// A DateTime is kept as its ToBinary long packed into a double slot, so
						// FromBinary restores both ticks and kind.
						result.SetValue(DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
					case DataType.String:
						{
							// A non-negative id indexes the shared string table; a negative id is
							// the bitwise complement of a rich-text index, e.g. -1 reads entry 0
							// and -5 reads entry 4, and only its plain text is returned.
							int stringID = columnData._intHeap.Values[ArrayIndex + index];

							if (stringID >= 0)
								result.SetValue(columnData._worksheet._workbook._sharedStrings._stringStorage.Get(stringID));
							else
								result.SetValue(columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~stringID).Text);
						}
						return;
					case DataType.Formula:
						{
							// Same flag logic as GetFormulaValue, but tracking is started only
							// around actual calculation, and a formula that needs a full-stack
							// calculation the context cannot run now ends early.
							WorksheetBase worksheet = columnData._worksheet;
							WorkbookSet workbookSet = worksheet._workbookSet;
							CalculationEngine calculationEngine = workbookSet._calcEngine;
							bool isAutoCalculation = calculationEngine.IsAutoCalculation(worksheet);
							calculationEngine.StartGettingFormulaValues();

							FormulaData[] formulaDataHeap = columnData._formulaDataHeap.Values;
							int arrayIndex = ArrayIndex + index;

							switch (formulaDataHeap[arrayIndex]._flags
								& (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference))
							{
								case FormulaData.FormulaDataFlags.Calculated:
									break;
								case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference:
									if (context._detectingCircularReferences)
										context._circularDetected = true;
									break;
								default:
									FormulaData.FormulaDataFlags flags = formulaDataHeap[arrayIndex]._flags;

									if ((flags & FormulaData.FormulaDataFlags.Calculating) != 0)
									{
										// Without FullStackError this is plain re-entry, handled
										// as in GetFormulaValue; with it, a full-stack calculation
										// is run under tracking when the context allows it.
										if ((flags & FormulaData.FormulaDataFlags.FullStackError) == 0)
										{
											if ((calculationEngine._expressionRanges[formulaDataHeap[arrayIndex]._exprRangeIndex].Expression._exprFlags
												& (ExpressionFlags.DirectlyOrIndirectlyDependsOnVolatileFunction | ExpressionFlags.HasDependencyRangeManager)) != 0)
											{
												int columnIndex = columnData.ColumnIndex;
												worksheet._dependencyTree.MoveDependenciesToUntouchedCalcNode(row, columnIndex, row, columnIndex);
											}

											if (context._detectingCircularReferences)
												context._circularDetected = true;
										}
										else if (context.IsFullStackCalculatable)
										{
											bool listenCalculatedCells = workbookSet.IsCellValueChangedEventAvailable();
											if (listenCalculatedCells)
												workbookSet.StartTrackingValueChangedCells();

											bool full_stack_error = false;
											context.CalculateFullStack(ref full_stack_error);

											if (listenCalculatedCells)
												workbookSet.StopTrackingValueChangedCells();
										}
										else
										{
											// The caller learns through FullStack that a
											// full-stack calculation is required; result keeps
											// whatever it held before.
											context.FullStack = true;
											return;
										}
									}
									else if (isAutoCalculation && (flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0
										|| (flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue)
									{
										bool listenCalculatedCells = workbookSet.IsCellValueChangedEventAvailable();
										if (listenCalculatedCells)
											workbookSet.StartTrackingValueChangedCells();

										int columnIndex = columnData.ColumnIndex;

										// Unlike GetFormulaValue, Calculate is called with only
										// four arguments here.
										switch (formulaDataHeap[arrayIndex].Calculate(calculationEngine, context, columnData, row))
										{
											case FormulaData.CalculationResult.Error:
												// After a full-stack calculation the error is not
												// reported further; the cell is treated like any
												// other finished result.
												if (context.IsFullStackCalculatable)
												{
													bool full_stack_error = false;
													context.CalculateFullStack(ref full_stack_error);
													goto default;
												}
												// When a full-stack calculation is not possible now,
												// tracking is stopped, the caller is signalled through
												// FullStack and the method returns without setting result.
												if (listenCalculatedCells)
													workbookSet.StopTrackingValueChangedCells();
												context.FullStack = true;
												return;
											case FormulaData.CalculationResult.SpilledDynamicArray:
												columnData = worksheet._dataStorage[columnIndex];
												arrayIndex = columnData.GetArrayIndex(row);
												formulaDataHeap = columnData._formulaDataHeap.Values;

												if (listenCalculatedCells)
												{
													columnIndex = columnData.ColumnIndex;

													int rowCount, columnCount;
													formulaDataHeap[arrayIndex].GetSpilledDynamicArraySize(out rowCount, out columnCount);
													workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnIndex, row + rowCount - 1, columnIndex + columnCount - 1);
												}
												break;
											case FormulaData.CalculationResult.CircularReference:
												if (context.SpilledDynamicArray)
													goto case FormulaData.CalculationResult.SpilledDynamicArray;
												if (listenCalculatedCells)
													workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
												break;
											// An invalid reference is reported as circularity when
											// detection is active, then tracked like a normal
											// result.
											case FormulaData.CalculationResult.InvalidReference:
												if (context._detectingCircularReferences)
													context._circularDetected = true;
												goto default;
											default:
												if (context.SpilledDynamicArray)
													goto case FormulaData.CalculationResult.SpilledDynamicArray;
												if (listenCalculatedCells)
													workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
												break;
										}

										// Stops tracking for every case that leaves the switch by
										// break, including the cases that jump to the spill
										// handling.
										if (listenCalculatedCells)
											workbookSet.StopTrackingValueChangedCells();
									}
									break;
							}

							switch (formulaDataHeap[arrayIndex]._valueType)
							{
								case FormulaData.ValueType.Zero:
									result.SetZero();
									break;
								case FormulaData.ValueType.Number:
									result.SetValue(formulaDataHeap[arrayIndex].Value);
									break;
								case FormulaData.ValueType.Text:
									result.SetValue(formulaDataHeap[arrayIndex].TextValue);
									break;
								case FormulaData.ValueType.Logical:
									result.SetValue(formulaDataHeap[arrayIndex].Boolean);
									break;
								case FormulaData.ValueType.Error:
									result.SetValue(formulaDataHeap[arrayIndex].Error);
									break;
								case FormulaData.ValueType.EmptyText:
									result.SetValue("");
									break;
								case FormulaData.ValueType.Null:
									result.Reset();
									break;
								case FormulaData.ValueType.Date:
									result.SetValue(formulaDataHeap[arrayIndex].Date);
									break;
								case FormulaData.ValueType.TimeSpan:
									result.SetValue(formulaDataHeap[arrayIndex].TimeSpan);
									break;
								case FormulaData.ValueType.SpilledArrayError:
									result.SetValue(CalcError.Spill);
									break;
								case FormulaData.ValueType.SpilledArray:
									// Unless directValue is set, a VisualizationData in the first
									// spilled element is replaced by its MainValue.
									if (!directValue && formulaDataHeap[arrayIndex].ArrayReference.FirstValue._valueType == GrapeCity.CalcEngine.ValueType.Object
										&& formulaDataHeap[arrayIndex].ArrayReference.FirstValue._obj is VisualizationData visualizationData)
									{
										result.SetValue(visualizationData.MainValue);
									}
									else
									{
										result.SetValue(ref formulaDataHeap[arrayIndex].ArrayReference.FirstValue, directValue);
									}
									break;
								case FormulaData.ValueType.Object:
									result.SetValue(formulaDataHeap[arrayIndex].Obj, directValue);
									break;
							}
						}
						return;
					case DataType.Error:
						// Error values are kept as a byte and cast straight back to CalcError.
						result.SetValue((CalcError)columnData._byteHeap.Values[ArrayIndex + index]);
						return;
					case DataType.TimeSpan:
						// A TimeSpan's ticks are kept as the raw bits of a double slot.
						result.SetValue(new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
				}
			}

			/// <summary>
			/// Same decoding as GetValue except that strings come back as their integer id with
			/// type StringId. The formula path never sets FullStack or returns early.
			/// CircularReference and InvalidReference results are tracked like any other result,
			/// and objects are unwrapped as well as spilled values.
			/// </summary>
			internal void GetValueWithStringId(SpreadEvaluationContext context, ColumnData columnData, int row, PrimitiveValue result, bool directValue = false)
			{
				int index = row - RowIndex;
				if (index >= Length)
				{
					result.Reset();
					return;
				}

				switch (DataType)
				{
					case DataType.Empty:
						result.Reset();
						return;
					case DataType.Object:
						result.SetValue(columnData._objectHeap.Values[ArrayIndex + index], directValue);
						return;
					case DataType.Boolean:
						result.SetValue(columnData._byteHeap.Values[ArrayIndex + index] == 0xff);
						return;
					case DataType.Char:
						result.SetValue(((char)columnData._shortHeap.Values[ArrayIndex + index]).ToString());
						return;
					case DataType.SByte:
						result.SetValue((double)unchecked((sbyte)columnData._byteHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Byte:
						result.SetValue((double)columnData._byteHeap.Values[ArrayIndex + index]);
						return;
					case DataType.Int16:
						result.SetValue((double)columnData._shortHeap.Values[ArrayIndex + index]);
						return;
					case DataType.UInt16:
						result.SetValue((double)unchecked((ushort)columnData._shortHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Int32:
						result.SetValue((double)columnData._intHeap.Values[ArrayIndex + index]);
						return;
					case DataType.UInt32:
						result.SetValue((double)unchecked((uint)columnData._intHeap.Values[ArrayIndex + index]));
						return;
					case DataType.Int64:
						result.SetValue((double)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index]));
						return;
					case DataType.UInt64:
						result.SetValue((double)unchecked((ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
					case DataType.Single:
						result.SetValue((double)BitConverter.ToSingle(BitConverter.GetBytes(columnData._intHeap.Values[ArrayIndex + index]), 0));
						return;
					case DataType.Double:
						result.SetValue(columnData._doubleHeap.Values[ArrayIndex + index]);
						return;
					case DataType.Decimal:
						result.SetValue((double)columnData._decimalHeap.Values[ArrayIndex + index]);
						return;
					case DataType.DateTime:
						result.SetValue(DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
					case DataType.String:
						// The raw id is stored unchanged, so a rich-text entry keeps its negative
						// complemented form, e.g. -5 stays -5 and must be resolved by the
						// consumer.
						result._valueType = GrapeCity.CalcEngine.ValueType.StringId;
						result._integer = columnData._intHeap.Values[ArrayIndex + index];
						return;
					case DataType.Formula:
						{
							WorksheetBase worksheet = columnData._worksheet;
							WorkbookSet workbookSet = worksheet._workbookSet;
							CalculationEngine calculationEngine = workbookSet._calcEngine;
							bool isAutoCalculation = calculationEngine.IsAutoCalculation(worksheet);
							calculationEngine.StartGettingFormulaValues();

							FormulaData[] formulaDataHeap = columnData._formulaDataHeap.Values;
							int arrayIndex = ArrayIndex + index;

							switch (formulaDataHeap[arrayIndex]._flags
								& (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference))
							{
								case FormulaData.FormulaDataFlags.Calculated:
									break;
								case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference:
									if (context._detectingCircularReferences)
										context._circularDetected = true;
									break;
								default:
									if ((formulaDataHeap[arrayIndex]._flags & FormulaData.FormulaDataFlags.Calculating) != 0)
									{
										if ((calculationEngine._expressionRanges[formulaDataHeap[arrayIndex]._exprRangeIndex].Expression._exprFlags
											& (ExpressionFlags.DirectlyOrIndirectlyDependsOnVolatileFunction | ExpressionFlags.HasDependencyRangeManager)) != 0)
										{
											int columnIndex = columnData.ColumnIndex;
											worksheet._dependencyTree.MoveDependenciesToUntouchedCalcNode(row, columnIndex, row, columnIndex);
										}

										if (context._detectingCircularReferences)
											context._circularDetected = true;
									}
									else if (isAutoCalculation && (formulaDataHeap[arrayIndex]._flags
										& (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0
											|| (formulaDataHeap[arrayIndex]._flags
										& (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue)
									{
										bool listenCalculatedCells = workbookSet.IsCellValueChangedEventAvailable();
										if (listenCalculatedCells)
											workbookSet.StartTrackingValueChangedCells();

										int columnIndex = columnData.ColumnIndex;
										switch (formulaDataHeap[arrayIndex].Calculate(calculationEngine, context, columnData, row))
										{
											case FormulaData.CalculationResult.Error:
												if (context.IsFullStackCalculatable)
												{
													bool full_stack_error = false;
													context.CalculateFullStack(ref full_stack_error);
												}
												// An error is followed by a full-stack calculation
												// when possible, but never ends the read; the stored
												// value is returned either way.
												goto default;
											case FormulaData.CalculationResult.SpilledDynamicArray:
												columnData = worksheet._dataStorage[columnIndex];
												arrayIndex = columnData.GetArrayIndex(row);
												formulaDataHeap = columnData._formulaDataHeap.Values;

												if (listenCalculatedCells)
												{
													columnIndex = columnData.ColumnIndex;

													int rowCount, columnCount;
													formulaDataHeap[arrayIndex].GetSpilledDynamicArraySize(out rowCount, out columnCount);
													workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnIndex, row + rowCount - 1, columnIndex + columnCount - 1);
												}
												break;
											default:
												if (context.SpilledDynamicArray)
													goto case FormulaData.CalculationResult.SpilledDynamicArray;
												if (listenCalculatedCells)
													workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
												break;
										}

										if (listenCalculatedCells)
											workbookSet.StopTrackingValueChangedCells();
									}
									break;
							}

							switch (formulaDataHeap[arrayIndex]._valueType)
							{
								case FormulaData.ValueType.Zero:
									result.SetZero();
									break;
								case FormulaData.ValueType.Number:
									result.SetValue(formulaDataHeap[arrayIndex].Value);
									break;
								case FormulaData.ValueType.Text:
									result.SetValue(formulaDataHeap[arrayIndex].TextValue);
									break;
								case FormulaData.ValueType.Logical:
									result.SetValue(formulaDataHeap[arrayIndex].Boolean);
									break;
								case FormulaData.ValueType.Error:
									result.SetValue(formulaDataHeap[arrayIndex].Error);
									break;
								case FormulaData.ValueType.EmptyText:
									result.SetValue("");
									break;
								case FormulaData.ValueType.Null:
									result.Reset();
									break;
								case FormulaData.ValueType.Date:
									result.SetValue(formulaDataHeap[arrayIndex].Date);
									break;
								case FormulaData.ValueType.TimeSpan:
									result.SetValue(formulaDataHeap[arrayIndex].TimeSpan);
									break;
								case FormulaData.ValueType.SpilledArrayError:
									result.SetValue(CalcError.Spill);
									break;
								case FormulaData.ValueType.SpilledArray:
									result.SetValue(ref formulaDataHeap[arrayIndex].ArrayReference.FirstValue, directValue);
									break;
								case FormulaData.ValueType.Object:
									// directValue hands the object back as a custom value;
									// otherwise VisualizationData is reduced to its MainValue and
									// other objects are set normally.
									if (directValue)
									{
										result.SetCustomValue(formulaDataHeap[arrayIndex].Obj);
									}
									else if (formulaDataHeap[arrayIndex].Obj is VisualizationData visualizationData)
									{
										result.SetValue(visualizationData.MainValue);
									}
									else
									{
										result.SetValue(formulaDataHeap[arrayIndex].Obj, false);
									}
									break;
							}
						}
						return;
					case DataType.Error:
						result.SetValue((CalcError)columnData._byteHeap.Values[ArrayIndex + index]);
						return;
					case DataType.TimeSpan:
						result.SetValue(new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + index])));
						return;
				}
			}

			/// <summary>
			/// Returns the heap slot itself, so writes through the ref change the stored formula;
			/// nothing checks that the run holds formulas or that row is inside it.
			/// </summary>
			internal ref FormulaData GetFormulaDataRef(ColumnData columnData, int row)
			{
				int index = row - RowIndex;
				return ref columnData._formulaDataHeap.Values[ArrayIndex + index];
			}

			/// <summary>
			/// Returns this column's slot with available true only for a formula run and a row
			/// below the run's end. Otherwise the ref points to FormulaData.Empty rather than to
			/// any slot of this column, so callers should check available before reading or writing
			/// through it.
			/// </summary>
			internal ref FormulaData TryGetFormulaDataRef(ColumnData columnData, int row, out bool available)
			{
				if (DataType == DataType.Formula)
				{
					int index = row - RowIndex;
					if (index >= Length)
					{
						available = false;
						return ref FormulaData.Empty;
					}

					available = true;
					return ref columnData._formulaDataHeap.Values[ArrayIndex + index];
				}

				available = false;
				return ref FormulaData.Empty;
			}
		}
	}
}
