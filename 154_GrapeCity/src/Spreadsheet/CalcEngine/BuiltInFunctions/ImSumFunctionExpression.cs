/*
 * Sums complex numbers given as numbers, complex-number text, constant arrays or worksheet ranges
 * into an accumulator that starts at zero and is returned as text. Each argument is evaluated into
 * the shared result value and added to the accumulator, and helper overloads for arrays, ranges
 * and single typed blocks return true when evaluation must stop. Plain numbers go straight into
 * the real part, and complex text goes through Complex.Add so that the suffix type is tracked. In
 * ranges, empty cells add nothing, formula cells with logical results are skipped, and a spilled
 * array contributes only its first value. The array-formula single-cell flag is restored at Exit
 * on every path.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;


namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class ImSumFunctionExpression : MultiArgumentsFunctionExpression
    {
		public ImSumFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, true);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			var date1904 = context._date1904;
			// The single-cell request is captured before any argument is evaluated so it can be
			// written back at Exit.
			var isSingleCellFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
			// The additive identity, so with no arguments, or only omitted ones, the text of zero
			// is returned.
			var total = Complex.Zero;
			for (int i = 0, iLen = _arguments.Length; i < iLen; i++)
			{
				if (rebuild)
					_arguments[i].EvaluateRebuild(context, result);
				else
					_arguments[i].EvaluateCore(context, result, true);
				// Every argument writes into the same Value, so its type must be handled before
				// the next argument overwrites it.
				switch (result._valueType)
				{
					case ValueType.MissingArg:
						continue;
					case ValueType.Error:
						context.Error = result._error;
						goto Exit;
					case ValueType.Reference:
					case ValueType.RowRangeReference:
						var reference = result.GetAccessibleReference(context);
						// A true return means a helper set an error, so the result is not written.
						if (ImSum(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, ref total.Real, ref total.Imaginary, ref total.SuffixType))
						{
							goto Exit;
						}
						break;
					// Logical values, indirect references and array formulas give #VALUE!.
					case ValueType.Logical:
					case ValueType.IndirectReference:
					case ValueType.ArrayFormula:
						context.Error = CalcError.Value;
						goto Exit;
					case ValueType.ValuesArray:
						if (ImSum(context, result.GetValuesArray(), ref total.Real, ref total.Imaginary, ref total.SuffixType))
						{
							goto Exit;
						}
						break;
					case ValueType.Text:
						// Text is parsed in the current culture; text that does not parse as a
						// complex number gives #NUM!.
						if (Complex.TryParse(result._text, context.Culture, out var value, excelDateTimeCompatible, date1904))
						{
							Complex.Add(ref total.Real, ref total.Imaginary, ref total.SuffixType, value.Real, value.Imaginary, value.SuffixType, context);
						}
						else
						{
							context.Error = CalcError.Num;
							goto Exit;
						}
						break;
					case ValueType.Number:
						// A number has no imaginary part and no suffix, so it is added straight to
						// the real part.
						total.Real += result._number;
						break;
					// An unknown argument gives #N/A at any position.
					case ValueType.Unknown:
						context.Error = CalcError.NA;
						goto Exit;
				}
			}
			result.SetValue(total.ToString(context));
			Exit:
			if (context.IsCalculatingArrayFormula)
				context._isCalculatingSingleCellFormula = isSingleCellFormula;
		}

		/// <summary>
		/// Adds constant-array items in order. An error item, unparseable text or a logical value
		/// sets the error and returns true, and item types not listed are skipped.
		/// </summary>
		private static bool ImSum(EvaluationContext context, ArrayConstants valuesArray, ref double real, ref double imag, ref Complex.ComplexTypes suffixType)
		{
			var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			var date1904 = context._date1904;
			CellValue[] items = valuesArray.GetArrayItems();
			for (int i = 0, iLen = valuesArray.Length; i < iLen; i++)
			{
				switch (items[i]._valueType)
				{
					case ValueType.Error:
						context.Error = items[i]._error;
						return true;
					case ValueType.Number:
						real += items[i]._number;
						break;
					case ValueType.Text:
						if (Complex.TryParse(items[i]._text, context.Culture, out var value, excelDateTimeCompatible, date1904))
						{
							Complex.Add(ref real, ref imag, ref suffixType, value.Real, value.Imaginary, value.SuffixType, context);

						}
						else
						{
							context.Error = CalcError.Num;
							return true;
						}
						break;
					case ValueType.Logical:
						context.Error = CalcError.Value;
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks the rectangle row..row2 by column..column2 block by block, moving to the next
		/// block in the column and then to the next non-empty column. Returns true when an error
		/// cell or a block helper stops the walk.
		/// </summary>
		private static bool ImSum(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, ref double real, ref double imag, ref Complex.ComplexTypes suffix)
		{
			ColumnData columnData;
			var jumper = new ColumnDataJumper();
			columnData = jumper.Init(worksheet, column, column2, row, row2);
			while (columnData != null)
			{
				// Error blocks are not summed; their error code is read from the byte heap at the
				// block's position.
				if (jumper.DataType != ColumnData.DataType.Error)
				{
					if (ImSum(context, ref jumper, ref real, ref imag, ref suffix))
					{
						if (jumper._isUsedDataBinding)
						{
							jumper.ColumnData.ReleaseInternedStrings();
						}
						return true;
					}
				}
				else
				{
					context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
					if (jumper._isUsedDataBinding)
					{
						jumper.ColumnData.ReleaseInternedStrings();
					}
					return true;
				}
				if (jumper.MoveNextBlock())
				{
					continue;
				}
				columnData = jumper.MoveNextNonEmptyColumn();
				// A pending calculation error ends the walk after the move to the next column.
				if (context._calcError != 0)
				{
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds one block of same-typed cells, Length items starting at ArrayIndex, into the
		/// accumulator. Returns whether context holds any error at the end, so an error already
		/// present before the call also yields true.
		/// </summary>
		private static bool ImSum(EvaluationContext context, ref ColumnDataJumper jumper, ref double real, ref double imag, ref Complex.ComplexTypes suffix)
		{
			var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			var date1904 = context._date1904;
			var columnData = jumper.ColumnData;
			var data = columnData._dataBlock.Values;
			var index = jumper.ArrayIndex;
			var end = index + jumper.Length;
			switch (jumper.DataType)
			{
				// Signed bytes share the byte heap, and the cast restores the sign, so a stored
				// 255 adds -1.
				case ColumnData.DataType.SByte:
					{
						var array = columnData._byteHeap.Values;
						for (; index < end; index++)
						{
							real += (sbyte)array[index];
						}
						break;
					}
				case ColumnData.DataType.Byte:
					{
						var array = columnData._byteHeap.Values;
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				case ColumnData.DataType.Int16:
					{
						var array = columnData._shortHeap.Values;
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				// Unsigned shorts share the short heap, and the cast reads them unsigned, so a
				// stored -1 adds 65535.
				case ColumnData.DataType.UInt16:
					{
						var array = columnData._shortHeap.Values;
						for (; index < end; index++)
						{
							real += (ushort)array[index];
						}
						break;
					}
				case ColumnData.DataType.Int32:
					{
						var array = columnData._intHeap.Values;
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				// Unsigned ints share the int heap, and the cast reads them as unsigned values.
				case ColumnData.DataType.UInt32:
					{
						var array = columnData._intHeap.Values;
						for (; index < end; index++)
						{
							real += (uint)array[index];
						}
						break;
					}
				case ColumnData.DataType.Int64:
					{
						var array = jumper.GetInt64Array();
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				case ColumnData.DataType.UInt64:
					{
						var array = jumper.GetUInt64Array();
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				case ColumnData.DataType.Single:
					{
						var array = jumper.GetFloatArray();
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				case ColumnData.DataType.Double:
					{
						var array = columnData._doubleHeap.Values;
						for (; index < end; index++)
						{
							real += array[index];
						}
						break;
					}
				case ColumnData.DataType.Decimal:
					{
						var array = columnData._decimalHeap.Values;
						for (; index < end; index++)
						{
							real += (double)array[index];
						}
						break;
					}
				// Dates stored as binary Int64 values are converted to serial numbers using the
				// workbook's 1904 setting and the date compatibility mode.
				case ColumnData.DataType.DateTime:
					{
						var array = jumper.GetInt64Array();
						for (; index < end; index++)
						{
							real += CalcHelper.ToNumber(System.DateTime.FromBinary(array[index]), date1904, excelDateTimeCompatible);
						}
						break;
					}
				// Formula cells are calculated on demand, and rowIndex tracks the sheet row of
				// each item as index advances.
				case ColumnData.DataType.Formula:
					{
						var c = (SpreadEvaluationContext)context;
						var array = columnData._formulaDataHeap.Values;
						var rowIndex = jumper.RowIndex;
						for (; index < end; index++)
						{
							// Result 1 flags a circular reference while detection is on; result 2
							// jumps to Exit, and the return then depends only on whether an error
							// is set.
							var val = array[index].EnsureCalculated(c, columnData, rowIndex++);
							switch (val)
							{
								case 1:
									{
										if (context._detectingCircularReferences)
											context._circularDetected = true;
										break;
									}
								case 2:
									goto Exit;
							}

							switch (array[index]._valueType)
							{
								// Logical formula results are ignored and add nothing.
								case FormulaData.ValueType.Logical:
									break;
								case FormulaData.ValueType.Number:
									real += array[index].Value;
									break;
								case FormulaData.ValueType.Error:
									context.Error = array[index].Error;
									goto Exit;
								case FormulaData.ValueType.Text:
									string text;
									text = array[index].TextValue;
									if (Complex.TryParse(text, context.Culture, out var value, excelDateTimeCompatible, date1904))
									{
										Complex.Add(ref real, ref imag, ref suffix, value.Real, value.Imaginary, value.SuffixType, context);
									}
									else
									{
										context.Error = CalcError.Num;
										goto Exit;
									}
									break;
								case FormulaData.ValueType.EmptyText:
									context.Error = CalcError.Num;
									goto Exit;
								// A spill that failed gives #VALUE!.
								case FormulaData.ValueType.SpilledArrayError:
									context.Error = CalcError.Value;
									goto Exit;
								// Only the first value of a spilled array is added; the other
								// spilled cells are not read here.
								case FormulaData.ValueType.SpilledArray:
									{
										ref var u = ref array[index].ArrayReference.FirstValue;
										switch (u._valueType)
										{
											case ValueType.Logical:
												// Continues the outer loop, moving on to the next
												// formula cell without adding anything.
												continue;
											case ValueType.Number:
												real += u._number;
												break;
											case ValueType.Error:
												context.Error = u._error;
												goto Exit;
											// A reference as the first spilled value gives
											// #VALUE!.
											case ValueType.Reference:
												context.Error = CalcError.Value;
												goto Exit;
											case ValueType.Text:
												if (Complex.TryParse(u._text, context.Culture, out value, excelDateTimeCompatible, date1904))
												{
													Complex.Add(ref real, ref imag, ref suffix, value.Real, value.Imaginary, value.SuffixType, context);
												}
												else
												{
													context.Error = CalcError.Num;
													goto Exit;
												}
												break;
										}
										break;
									}
							}
						}
						break;
					}
				case ColumnData.DataType.TimeSpan:
					{
						var array = jumper.GetInt64Array();
						for (; index < end; index++)
						{
							real += SpreadsheetHelper.ToTimeSpanNumber(array[index]);
						}
						break;
					}
				case ColumnData.DataType.String:
					{
						for (; index < end; index++)
						{
							string txt;
							// A non-negative index selects a plain shared string; a negative one
							// is the complement of a rich-text index, so -1 means rich-text entry
							// 0.
							var i = columnData._intHeap.Values[index];
							if (i >= 0)
							{
								txt = columnData._worksheet._workbook._sharedStrings._stringStorage.Get(i);
							}
							else
							{
								txt = columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~i).Text;
							}
							if (Complex.TryParse(txt, context.Culture, out var value, excelDateTimeCompatible, date1904))
							{
								Complex.Add(ref real, ref imag, ref suffix, value.Real, value.Imaginary, value.SuffixType, context);
							}
							else
							{
								context.Error = CalcError.Num;
								return true;
							}
						}
						break;
					}
			}
			// Both the jumps here and normal completion report a stop exactly when context holds
			// an error.
			Exit:
			return context._calcError != CalcError.None;
		}
	}
}
