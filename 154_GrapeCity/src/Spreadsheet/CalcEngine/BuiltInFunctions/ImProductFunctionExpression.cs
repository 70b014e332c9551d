/*
 * Computes the product of complex numbers given as numbers, complex-number text, constant arrays
 * or worksheet ranges. Each argument is evaluated into the shared result value, and its contents
 * are multiplied into a running complex accumulator that starts at 1+0i. Ranges are walked block
 * by block with a column data jumper, and each typed block is folded in by the lowest-level
 * overload. Failures set context.Error and stop the walk, and the range overloads signal the stop
 * by returning true. The finished product is written to result as text, and the array-formula
 * single-cell flag is restored at Exit on every path.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;


namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal class ImProductFunctionExpression : MultiArgumentsFunctionExpression
	{
		public ImProductFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// Normal evaluation; allowSpilling is not passed on, and every argument is evaluated with
		/// spilling allowed.
		/// </summary>
		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, false);
		}

		/// <summary>
		/// Rebuild evaluation follows the same routine but asks each argument to rebuild instead of
		/// evaluate.
		/// </summary>
		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, true);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			// The single-cell request is captured before any argument runs so it can be written
			// back at Exit once all arguments have been evaluated.
			var isSingleCellFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

			// The multiplicative identity, so with no arguments, or only omitted ones, the text of
			// 1 is returned.
			var value = new Complex(1, 0);
			for (int i = 0, iLen = _arguments.Length; i < iLen; i++)
			{
				if (rebuild)
					_arguments[i].EvaluateRebuild(context, result);
				else
					_arguments[i].EvaluateCore(context, result, true);
				// One Value instance receives every argument, so its type must be acted on before
				// the next argument overwrites it.
				switch (result._valueType)
				{
					// Omitted arguments are skipped and leave the product unchanged.
					case ValueType.MissingArg:
						continue;
					case ValueType.Error:
						context.Error = result._error;
						goto Exit;
					case ValueType.Reference:
					case ValueType.RowRangeReference:
						var reference = result.GetAccessibleReference(context);
						// A range without its own source is resolved against the sheet that holds
						// the formula being calculated.
						ImProduct(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, ref value.Real, ref value.Imaginary, ref value.SuffixType);
						break;
					// Logical values, indirect references and array formulas are rejected with
					// #VALUE!.
					case ValueType.Logical:
					case ValueType.IndirectReference:
					case ValueType.ArrayFormula:
						context.Error = CalcError.Value;
						goto Exit;
					case ValueType.ValuesArray:
						ImProduct(context, result.GetValuesArray(), ref value.Real, ref value.Imaginary, ref value.SuffixType);
						break;
					case ValueType.Text:
						// Parsed text carries a suffix type, so it goes through the Product
						// overload that also updates the accumulator's suffix; text that does not
						// parse as a complex number gives #NUM!.
						if (Complex.TryParse(result._text, context.Culture, out var value2, context.ExcelDateTimeCompatible, context.Date1904))
						{
							Complex.Product(ref value.Real, ref value.Imaginary, ref value.SuffixType, value2.Real, value2.Imaginary, value2.SuffixType, context);
						}
						else
						{
							context.Error = CalcError.Num;
							goto Exit;
						}
						break;
					case ValueType.Number:
						// A plain number is a real-only factor, so the overload that leaves the
						// suffix alone is used.
						Complex.Product(ref value.Real, ref value.Imaginary, result._number);
						break;
					// An unknown first argument gives #N/A; an unknown later argument makes the
					// result the text of zero and ignores the remaining arguments, so a product of
					// "2+i" and an unknown value yields zero.
					case ValueType.Unknown:
						if (i == 0)
						{
							context.Error = CalcError.NA;
							goto Exit;
						}
						value = Complex.Zero;
						result.SetValue(value.ToString(context));
						goto Exit;
				}
			}
			// Reached only when the loop completes; every error path jumps past this to Exit.
			result.SetValue(value.ToString(context));
			Exit:
			if (context.IsCalculatingArrayFormula)
				context._isCalculatingSingleCellFormula = isSingleCellFormula;
		}

		/// <summary>
		/// Multiplies constant-array items in order; an error item, unparseable text or a logical
		/// value sets context.Error and returns at once, leaving the accumulator partly multiplied,
		/// while item types not listed pass without changing it.
		/// </summary>
		internal static void ImProduct(EvaluationContext context, ArrayConstants valuesArray, ref double real, ref double imag, ref Complex.ComplexTypes suffixType)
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
						return;
					case ValueType.Number:
						Complex.Product(ref real, ref imag, items[i]._number);
						break;
					case ValueType.Text:
						if (Complex.TryParse(items[i]._text, context.Culture, out var value, excelDateTimeCompatible, date1904))
						{
							Complex.Product(ref real, ref imag, ref suffixType, value.Real, value.Imaginary, value.SuffixType, context);
						}
						else
						{
							context.Error = CalcError.Num;
							return;
						}
						break;
					case ValueType.Logical:
						context.Error = CalcError.Value;
						return;
				}
			}
		}

		/// <summary>
		/// Multiplies every cell of the rectangle row..row2 by column..column2 into the accumulator
		/// and returns true when an error cell or a failing block stopped it. If Init finds no
		/// column data, the product becomes zero.
		/// </summary>
		private static bool ImProduct(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, ref double real, ref double imag, ref Complex.ComplexTypes suffix)
		{
			var jumper = new ColumnDataJumper();
			var columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
			if (columnData == null)
			{
				real = imag = 0;
				goto Exit;
			}
			do
			{
				// The current column has no further blocks; a pending error ends the walk after
				// releasing any interned strings held for data binding.
				if (!jumper.MoveNextBlock())
				{
					if (context._calcError != 0)
					{
						if (jumper._isUsedDataBinding)
						{
							jumper.ColumnData.ReleaseInternedStrings();
						}
						break;
					}

					// If the next column with data is not adjacent to the one just finished, a
					// column in between is empty, and an empty cell makes the product zero. With
					// columns 2..5 and data only in 2 and 4, finishing column 2 finds 4, and 3
					// differs from 4, so the product is zeroed. With no further column the
					// comparison uses column2+1, so finishing column 4 zeroes for the empty column
					// 5, but finishing column 5 does not.
					var pre = columnData.ColumnIndex;
					columnData = jumper.MoveNextNonEmptyColumn();
					if (pre != column2 && pre + 1 != (columnData?.ColumnIndex ?? column2 + 1))
					{
						real = imag = 0;
					}
					continue;
				}
				switch (jumper.DataType)
				{
					case ColumnData.DataType.Error:
						// The error code of an error block is stored in the byte heap at the
						// block's position.
						context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
						if (jumper._isUsedDataBinding)
						{
							jumper.ColumnData.ReleaseInternedStrings();
						}
						return true;

					// Numeric and other blocks are multiplied only while the accumulator is
					// nonzero, because a zero product stays zero whatever the factors.
					default:
						if (real != 0 || imag != 0)
						{
							if (ImProduct(context, ref jumper, ref real, ref imag, ref suffix))
							{
								if (jumper._isUsedDataBinding)
								{
									jumper.ColumnData.ReleaseInternedStrings();
								}
								return true;
							}
						}
						continue;
					// Text and formula blocks are always visited, even when the product is already
					// zero, because they can still produce an error that must be reported.
					case ColumnData.DataType.String:
					case ColumnData.DataType.Formula:
						if (ImProduct(context, ref jumper, ref real, ref imag, ref suffix))
						{
							if (jumper._isUsedDataBinding)
							{
								jumper.ColumnData.ReleaseInternedStrings();
							}
							return true;
						}
						continue;
				}
			} while (columnData != null);

			Exit:
			return false;
		}

		/// <summary>
		/// Multiplies one block of same-typed cells, Length items starting at ArrayIndex, into the
		/// accumulator by reading the heap that matches the block's data type. Returns true to stop
		/// on an error or when a formula's calculation returns 2, and false otherwise.
		/// </summary>
		private static bool ImProduct(EvaluationContext context, ref ColumnDataJumper jumper, ref double real, ref double imag, ref Complex.ComplexTypes suffix)
		{
			var columnData = jumper.ColumnData;
			var data = columnData._dataBlock.Values;
			var index = jumper.ArrayIndex;
			var end = index + jumper.Length;
			switch (jumper.DataType)
			{
				// Signed bytes share the byte heap, and the cast restores the sign, so a stored
				// 255 multiplies as -1.
				case ColumnData.DataType.SByte:
				{
					var array = columnData._byteHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, (sbyte)array[index]);
					}
					break;
				}

				case ColumnData.DataType.Byte:
				{
					var array = columnData._byteHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				case ColumnData.DataType.Int16:
				{
					var array = columnData._shortHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				// Unsigned shorts share the short heap, and the cast reads them unsigned, so a
				// stored -1 multiplies as 65535.
				case ColumnData.DataType.UInt16:
				{
					var array = columnData._shortHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, (ushort)array[index]);
					}
					break;
				}

				case ColumnData.DataType.Int32:
				{
					var array = columnData._intHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				// Unsigned ints share the int heap, and the cast reads them as unsigned values.
				case ColumnData.DataType.UInt32:
				{
					var array = columnData._intHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, (uint)array[index]);
					}
					break;
				}

				case ColumnData.DataType.Int64:
				{
					var array = jumper.GetInt64Array();
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				case ColumnData.DataType.UInt64:
				{
					var array = jumper.GetUInt64Array();
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				case ColumnData.DataType.Single:
				{
					var array = jumper.GetFloatArray();
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				case ColumnData.DataType.Double:
				{
					var array = columnData._doubleHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, array[index]);
					}
					break;
				}

				case ColumnData.DataType.Decimal:
				{
					var array = columnData._decimalHeap.Values;
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, (double)array[index]);
					}
					break;
				}

				// Dates are stored as binary Int64 values and converted to serial numbers using
				// the workbook's 1904 setting and the date compatibility mode.
				case ColumnData.DataType.DateTime:
				{
					var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
					var date1904 = context._date1904;
					var array = jumper.GetInt64Array();
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag,
							CalcHelper.ToNumber(DateTime.FromBinary(array[index]), date1904, excelDateTimeCompatible));
					}
					break;
				}
				// Formula cells are calculated on demand, and rowIndex follows the sheet row of
				// each item as index advances.
				case ColumnData.DataType.Formula:
				{
					var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
					var date1904 = context._date1904;
					var c = (SpreadEvaluationContext)context;
					var array = columnData._formulaDataHeap.Values;
					var rowIndex = jumper.RowIndex;
					for (; index < end; index++)
					{
						// Result 1 flags a circular reference while detection is on; result 2
						// stops the range with true and sets no error here.
						switch (array[index].EnsureCalculated(c, columnData, rowIndex++))
						{
							case 1:
								if (context._detectingCircularReferences)
								{
									context._circularDetected = true;
								}

								break;
							case 2:
								return true;
						}

						switch (array[index]._valueType)
						{
							case FormulaData.ValueType.Number:
								Complex.Product(ref real, ref imag, array[index].Value);
								break;
							case FormulaData.ValueType.Error:
								context.Error = array[index].Error;
								return true;
							case FormulaData.ValueType.Text:
								var text = array[index].TextValue;
								if (!Complex.TryParse(text, context.Culture, out var value, excelDateTimeCompatible, date1904))
								{
									context.Error = CalcError.Num;
									return true;
								}

								Complex.Product(ref real, ref imag, ref suffix, value.Real, value.Imaginary, value.SuffixType, context);
								break;
							// A formula that evaluates to zero resets the product to 0 and the
							// suffix to a plain real.
							case FormulaData.ValueType.Zero:
								real = 0;
								imag = 0;
								suffix = Complex.ComplexTypes.Real;
								break;
							// A formula that evaluates to empty text cannot be read as a complex
							// number, so it gives #NUM!.
							case FormulaData.ValueType.EmptyText:
								context.Error = CalcError.Num;
								return true;
						}
					}
					break;
				}
				// Time spans stored as Int64 values are converted to their numeric form before
				// multiplying.
				case ColumnData.DataType.TimeSpan:
				{
					var array = jumper.GetInt64Array();
					for (; index < end; index++)
					{
						Complex.Product(ref real, ref imag, SpreadsheetHelper.ToTimeSpanNumber(array[index]));
					}
					break;
				}
				case ColumnData.DataType.String:
				{
					var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
					var date1904 = context._date1904;
					for (; index < end; index++)
					{
						string txt;
						// String cells hold shared-string indices: a non-negative value indexes
						// plain strings, and a negative value is the bitwise complement of a
						// rich-text index, so -1 means rich-text entry 0.
						var i = columnData._intHeap.Values[index];
						if (i >= 0)
						{
							txt = columnData._worksheet._workbook._sharedStrings._stringStorage.Get(i);
						}
						else
						{
							txt = columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~i).Text;
						}
						if (!Complex.TryParse(txt, context.Culture, out var value, excelDateTimeCompatible, date1904))
						{
							context.Error = CalcError.Num;
							return true;
						}
						Complex.Product(ref real, ref imag, ref suffix, value.Real, value.Imaginary, value.SuffixType, context);
					}
					break;
				}
				// An empty block zeroes the real and imaginary parts and leaves the suffix
				// untouched.
				case ColumnData.DataType.Empty:
					real = 0;
					imag = 0;
					break;
			}
			return false;
		}
	}
}
