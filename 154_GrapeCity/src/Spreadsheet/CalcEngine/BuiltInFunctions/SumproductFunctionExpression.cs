/*
 * Computes a sum of element-wise products over arguments of equal shape. First every argument is
 * evaluated into a value slot allocated on the context, and the loop stops inspecting results at
 * the first error. Then the first argument's numbers are laid out in a fresh segment of the
 * context's double array. Each later argument is multiplied into that segment element by element:
 * a cell range through MultiElementtoList, a constant array item by item, or a scalar into the
 * single entry. Finally the segment is summed into the result. Shape mismatches produce a value
 * error and 3-D references a reference error. Every single-cell, implicit-intersection and
 * array-export override answers false or returns the expression unchanged.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class SumproductFunctionExpression : MultiArgumentsFunctionExpression
	{
		public SumproductFunctionExpression(Function function, Expression[] args) :
			base(function, args)
		{
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
		{
			return false;
		}

		protected internal override bool IsImplicitIntersectionOperatorAdded()
		{
			return false;
		}

		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			return this;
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
			// The single-cell flag is saved before any argument runs and restored on the last
			// line, on both the success and the failure path.
			var calculatingSingleCell = context.RequestSingleCellEvaluating();
			// AllocValue reserves one Value slot per argument starting at valueIndex.
			// DeallocValue(argLength) releases them, and nothing in between returns early.
			var valueIndex = context.AllocValue(_arguments.Length);
			var argLength = _arguments.Length;

			var failed = false;
			Value value = null;
			for (var i = 0; i < argLength; i++)
			{
				// After a failure, later arguments still go through EvaluateRebuild, writing into
				// the failing argument's slot, and their values are not checked.
				if (failed)
				{
					_arguments[i].EvaluateRebuild(context, value);
					continue;
				}
				value = context.GetValue(valueIndex + i);
				if (rebuild)
					_arguments[i].EvaluateRebuild(context, value);
				else
					_arguments[i].EvaluateCore(context, value, true);
				if (value._valueType == ValueType.Error)
				{
					context.Error = value._error;
					failed = true;
				}
				else if (context.Error != CalcError.None)
					failed = true;
			}

			if (!failed)
			{
				// StartNewSegment opens a fresh region of _doubleArray for the numbers SumProduct
				// adds, and Restore rewinds the array afterwards.
				var doubleArrayState = context._doubleArray.StartNewSegment();
				SumProduct(context, result, valueIndex);
				context._doubleArray.Restore(ref doubleArrayState);
			}
            context.DeallocValue(argLength);
            context._isCalculatingSingleCellFormula = calculatingSingleCell;
        }

		private void SumProduct(EvaluationContext context, Value result, int valueIndex)
		{
			var firstValue = context.GetValue(valueIndex);

			int rowCount;
			int columnCount;
			int startIndex;

			// The first argument fixes the shape rowCount by columnCount that every later argument
			// must match; a scalar gives 1 by 1 with one entry.
			switch (firstValue._valueType)
			{
				case ValueType.Error:
					context.Error = CalcError.Value;
					return;
				case ValueType.Number:
					rowCount = 1;
					columnCount = 1;
					context._doubleArray.AddValue(firstValue._number);
					// StartIndex is read from _doubleArray after its segment was started, and
					// marks where the first argument's numbers begin.
					startIndex = context._doubleArray.StartIndex;
					break;
				case ValueType.Date:
					rowCount = 1;
					columnCount = 1;
					context._doubleArray.AddValue(CalcHelper.ToNumber(firstValue._date, context.Date1904, context.ExcelDateTimeCompatible));
					startIndex = context._doubleArray.StartIndex;
					break;
				case ValueType.TimeSpan:
					rowCount = 1;
					columnCount = 1;
					context._doubleArray.AddValue(CalcHelper.ToNumber(firstValue._timeSpan));
					startIndex = context._doubleArray.StartIndex;
					break;
				case ValueType.MultipleReference3D:
					context.Error = CalcError.Ref;
					return;
				case ValueType.ValuesArray:
				case ValueType.ReferencedMultiValue:
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				case ValueType.MergedReferencedMultiValue:
					// Empty, text and logical cells are included so that AddNumbers can give the
					// segment an entry for every position of the shape.
					rowCount = firstValue.GetRowCount(context);
					columnCount = firstValue.GetColumnCount(context);
					var options = GettingNumberOptions.Default;
					options.IncludeEmpty = true;
					options.IncludeTextAndLogical = true;
					// A 1 by 1 reference is read as its single value, and the Direct options then
					// turn an empty, text or logical cell into an error.
					if (rowCount == 1 && columnCount == 1)
					{
						firstValue.ReadValueFromNonPrimitive(context, false);
						options.DirectEmptyAsError = true;
						options.DirectTextAndLogicalAsError = true;
					}
					context.AddNumbers(firstValue, ref options);
					if (context.Error != CalcError.None)
						return;

					startIndex = context._doubleArray.StartIndex;
					break;
				default:
					context.Error = CalcError.Value;
					return;
			}

			var values = context._doubleArray.Values;
			// Starting at index 1, each later argument is evaluated again through EvaluateCore
			// into its own slot before it is multiplied in.
			for (int i = 1; i < _arguments.Length; i++)
			{
				var value = context.GetValue(valueIndex + i);
				_arguments[i].EvaluateCore(context, value, true);
				// A one-cell range or array of type ValuesArray or above is collapsed to its
				// value, so it can pair with a 1 by 1 first argument through the scalar cases.
				if (value._valueType >= ValueType.ValuesArray && value.GetRowCount(context) == 1 && value.GetColumnCount(context) == 1)
				{
					value.ReadValueFromNonPrimitive(context, false);
				}
				switch (value._valueType)
				{
					case ValueType.Error:
						context.Error = (CalcError)value._error;
						return;
					case ValueType.ReferencedMultiValue:
					case ValueType.Reference:
					case ValueType.AdjustableReference:
					case ValueType.MergedReferencedMultiValue:
						// Shapes must match exactly: a 2 by 3 first argument against a 3 by 2
						// range gives a value error, although both hold 6 cells.
						if (rowCount != value.GetRowCount(context) || columnCount != value.GetColumnCount(context))
						{
							context.Error = CalcError.Value;
							return;
						}
						var range = value.GetAccessibleReference(context);
						// The range cells are multiplied into the segment from startIndex on; the
						// method's return value is not used, and errors arrive through
						// context.Error.
						MultiElementtoList(context, (WorksheetBase)(value.ReferenceSource ?? context._contextRefSource),
							range.Row, range.Column, range.Row2, range.Column2,
							context._doubleArray.Values, startIndex);
						break;
					case ValueType.MultipleReference3D:
						context.Error = CalcError.Ref;
						return;
					case ValueType.ValuesArray:
						if (rowCount != value.GetRowCount(context) || columnCount != value.GetColumnCount(context))
						{
							context.Error = CalcError.Value;
							return;
						}
						var arr = value.GetValuesArray().GetArrayItems();
						var arrValueIndex = 0;

						// Numeric items multiply their entry, while empty, logical and text items
						// zero it. For example {2, "x", 3} against a segment of 4, 5, 6 leaves 8,
						// 0, 18.
						for (int index = 0, count = value.GetValuesArray().Length; index < count; index++)
						{
							switch (arr[index]._valueType)
							{
								case ValueType.Error:
									context.Error = arr[index]._error;
									return; //There is any erros
								case ValueType.Number:
									values[startIndex + arrValueIndex] *= arr[index]._number;
									arrValueIndex++;
									break;
								case ValueType.Date:
									values[startIndex + arrValueIndex] *= CalcHelper.ToNumber(arr[index]._date, context._date1904, context.ExcelDateTimeCompatible);
									arrValueIndex++;
									break;
								case ValueType.TimeSpan:
									values[startIndex + arrValueIndex] *= CalcHelper.ToNumber(arr[index]._timeSpan);
									arrValueIndex++;
									break;
								case ValueType.Empty:
								case ValueType.Boolean:
								case ValueType.Text:
									values[startIndex + arrValueIndex] = 0;
									arrValueIndex++;
									break;
							}
						}
						break;
					case ValueType.Number:
						if (columnCount != 1 || rowCount != 1)
						{
							context.Error = CalcError.Value;
							return;
						}
						// A scalar is accepted only when the first argument was 1 by 1, and then
						// it multiplies the single entry.
						values[startIndex] *= value._number;
						break;
					case ValueType.Date:
						if (columnCount != 1 || rowCount != 1)
						{
							context.Error = CalcError.Value;
							return;
						}
						values[startIndex] *= CalcHelper.ToNumber(value._date, context._date1904, context.ExcelDateTimeCompatible);
						break;
					case ValueType.TimeSpan:
						if (columnCount != 1 || rowCount != 1)
						{
							context.Error = CalcError.Value;
							return;
						}
						values[startIndex] *= CalcHelper.ToNumber(value._timeSpan);
						break;
					default:
						context.Error = CalcError.Value;
						return;
				}
			}

			// count2 is the number of entries to sum. Asking for more entries than the backing
			// array holds gives a value error.
			var count2 = columnCount * rowCount;

			if (count2 > values.Length)
			{
				context.Error = CalcError.Value;
				return;
			}

			double res = 0;
			// The loop bound adds startIndex, so count2 entries are summed from the segment start.
			for (int i = startIndex; i < startIndex + count2; i++)
			{
				res += values[i];
			}

			// res is the sum of the products at each position; 2 by 1 arguments {1,2} and {3,4}
			// give 3 + 8 = 11.
			result.SetValue(context, res);
		}

		/// <summary>
		/// Multiplies each cell of the rectangle into array starting at startIndex. Non-empty
		/// columns are walked left to right and each column's runs top to bottom, so a column takes
		/// row2 - row + 1 consecutive entries. Columns without data and non-numeric runs zero their
		/// entries. Returns true when it stops early on an error or abort, and false otherwise.
		/// </summary>
		static bool MultiElementtoList(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, double[] array, int startIndex)
		{
			var jumper = new ColumnDataJumper();
			var columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
			// With no data column inside the rectangle, the whole span is cleared; 3 columns by 4
			// rows clears 12 entries.
			if (columnData == null || columnData.ColumnIndex > column2)
			{
				Array.Clear(array, startIndex, (column2 - column + 1) * (row2 - row + 1));
				return false;
			}
			var arrayLength = array.Length;
			// Starts one before the first column so leading empty columns count like later gaps.
			column--;
			do
			{
				// If the previous column was 5 and the next data column is 8, columns 6 and 7 are
				// cleared: 2 times the row count entries.
				if (columnData.ColumnIndex > column + 1)
				{
					var n = (columnData.ColumnIndex - column - 1) * (row2 - row + 1);
					Array.Clear(array, startIndex, n);
					startIndex += n;
				}
				column = columnData.ColumnIndex;
				while (jumper.MoveNextBlock())
				{
					// Each run is bounds-checked against the array before it is written, and an
					// overflow becomes a value error.
					if (startIndex + jumper.Length > arrayLength)
					{
						context.Error = CalcError.Value;
						if (jumper._isUsedDataBinding)
							jumper.ColumnData.ReleaseInternedStrings();
						return true;
					}

					switch (jumper.DataType)
					{
						case ColumnData.DataType.Error:
							context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
							if (jumper._isUsedDataBinding)
								jumper.ColumnData.ReleaseInternedStrings();
							return true;
						case ColumnData.DataType.SByte:
							{
								var arr = jumper.GetSByteArray();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									// GetSByteArray supplies signed values for this run, unlike
									// the Byte case, which reads the byte heap unsigned.
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Byte:
							{
								var arr = columnData._byteHeap.Values;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Int16:
							{
								var arr = columnData._shortHeap.Values;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.UInt16:
							{
								var arr = jumper.GetUInt16Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Int32:
							{
								var arr = columnData._intHeap.Values;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.UInt32:
							{
								var arr = jumper.GetUInt32Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Single:
							{
								var arr = jumper.GetFloatArray();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Double:
							{
								var arr = columnData._doubleHeap.Values;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Int64:
							{
								var arr = jumper.GetInt64Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.UInt64:
							{
								var arr = jumper.GetUInt64Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= arr[index++];
								}
							}
							break;
						case ColumnData.DataType.Decimal:
							{
								var arr = columnData._decimalHeap.Values;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= (double)arr[index++];
								}
							}
							break;
						case ColumnData.DataType.TimeSpan:
							{
								var arr = jumper.GetInt64Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									array[startIndex++] *= SpreadsheetHelper.ToTimeSpanNumber(arr[index++]);
								}
							}
							break;
						case ColumnData.DataType.DateTime:
							{
								var excelCompatible = context.ExcelDateTimeCompatible;
								var date1904 = context._date1904;
								var arr = jumper.GetInt64Array();
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								while (index < lastIndex)
								{
									// Date cells are stored as DateTime binary values and
									// converted to serial numbers using the context's 1904 and
									// compatibility settings.
									array[startIndex++] *= CalcHelper.ToNumber(DateTime.FromBinary(arr[index++]), date1904, excelCompatible);
								}
							}
							break;
						case ColumnData.DataType.Formula:
							{
								var arr = columnData._formulaDataHeap.Values;
								var rowIndex = jumper.RowIndex;
								var index = jumper.ArrayIndex;
								var lastIndex = index + jumper.Length;
								var calcContext = ((SpreadEvaluationContext)context);
								while (index < lastIndex)
								{
									ref var newFormulaData = ref arr[index];
									// On a result of 1 while circular detection is on, an error
									// that is already set stops the walk; otherwise the cycle is
									// flagged and the cell's current value is still used. A result
									// of 2 stops at once.
									switch (newFormulaData.EnsureCalculated(calcContext, columnData, rowIndex++))
									{
										case 1:
											if (context._detectingCircularReferences)
											{
												if (context._calcError != CalcError.None)
												{
													if (jumper._isUsedDataBinding)
														jumper.ColumnData.ReleaseInternedStrings();
													return true;
												}
												context._circularDetected = true;
											}
											break;
										case 2:
											if (jumper._isUsedDataBinding)
												jumper.ColumnData.ReleaseInternedStrings();
											return true;
									}
									switch (arr[index]._valueType)
									{
										case FormulaData.ValueType.Number:
											array[startIndex++] *= arr[index].Value;
											break;
										case FormulaData.ValueType.TimeSpan:
											array[startIndex++] *= CalcHelper.ToNumber(arr[index].TimeSpan);
											break;
										case FormulaData.ValueType.Date:
											array[startIndex++] *= CalcHelper.ToNumber(arr[index].Date, context._date1904, context.ExcelDateTimeCompatible);
											break;
										case FormulaData.ValueType.Error:
											context.Error = arr[index].Error;
											if (jumper._isUsedDataBinding)
												jumper.ColumnData.ReleaseInternedStrings();
											return true;
										// Text, logical and other formula results zero their
										// entry, matching how constant arrays treat them.
										default:
											array[startIndex++] = 0;
											break;
									}
									index++;
								}
							}
							break;
						// Any other run type zeroes its entries and advances past them.
						default:
							Array.Clear(array, startIndex, jumper.Length);
							startIndex += jumper.Length;
							break;
					}
				}
				columnData = jumper.MoveNextNonEmptyColumn();
			} while (columnData != null);
			// Columns after the last data column up to column2 are cleared; with column2 = 10 and
			// the last data in column 8, two columns are cleared.
			if (column2 != column)
			{
				Array.Clear(array, startIndex, (column2 - column) * (row2 - row + 1));
			}
			return false;
		}
	}
}
