/*
 * Feeds a function's arguments to it as doubles, one number at a time, through
 * FunctionExpression.ProcessValue. The entry points walk argument expressions or values stored in
 * the context, and each value is routed by the type GetProcessedValueType reports. Ranges are read
 * straight from the worksheet's typed column storage, one run of same-typed cells at a time, with
 * a ColumnDataJumper, or cell by cell in the row-by-row variant. Problems are reported by setting
 * context.Error, and walks stop once a helper returns a stop signal or the context holds an error.
 * GettingNumberOptions decides whether booleans, text, empty cells and errors are counted, skipped
 * or turned into #VALUE!.
 */
using GrapeCity.Spreadsheet;
using System;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Static helpers. The public and internal methods extend FunctionExpression and share private
	/// range, block and scalar walkers that all report through the same EvaluationContext.
	/// </summary>
	internal static class ExpressionExtensions
	{
		/// <summary>
		/// Evaluates each argument from argStartIndex onward into the one shared temporaryValue,
		/// then hands it to EvaluateDoubleValue before the next argument overwrites it. rebuild
		/// selects EvaluateRebuild over EvaluateCore. With argStartIndex equal to ExpressionCount,
		/// no argument is evaluated.
		/// </summary>
		public static void EvaluateDoubleValues(this FunctionExpression expression, EvaluationContext context, GettingNumberOptions options, int argStartIndex, Value temporaryValue, bool rebuild)
		{
			// Because of the short-circuit &&, RequestSingleCellEvaluating is called only during
			// array-formula calculation. Its result is taken once, before any argument is
			// evaluated, and is stored into the context's single-cell flag after the loop.
			bool isCalculatingSingleCellFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
			int i = argStartIndex;
			int expressionCount = expression.ExpressionCount;
			while (i < expressionCount)
			{
				if (rebuild)
				{
					expression.GetExpression(i).EvaluateRebuild(context, temporaryValue);
				}
				else
				{
					expression.GetExpression(i).EvaluateCore(context, temporaryValue, true);
				}
				// A false result from EvaluateDoubleValue or any error code above None in the
				// context ends the loop, so later arguments are never evaluated.
				if (!ExpressionExtensions.EvaluateDoubleValue(expression, context, options, temporaryValue) || context.Error > CalcError.None)
				{
					break;
				}
				i++;
			}
			// The flag is written only in array-formula mode, the same condition under which
			// RequestSingleCellEvaluating was called.
			if (context.IsCalculatingArrayFormula)
			{
				context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
			}
		}

		/// <summary>
		/// Walks context values at indexes startValueIndex through startValueIndex + valueLength -
		/// 1; for example, 3 and 2 visit indexes 3 and 4. References in these values are read cell
		/// by cell in row order instead of by column blocks.
		/// </summary>
		internal static void EvaluateDoubleValuesByRows(this FunctionExpression expression, EvaluationContext context, GettingNumberOptions options, int startValueIndex, int valueLength)
		{
			int i = startValueIndex;
			int end = startValueIndex + valueLength;
			while (i < end)
			{
				// GetValue(i) reads the value already stored in the context, so nothing is
				// evaluated here; the walk stops at the first value reporting an error or leaving
				// context.Error set.
				if (!ExpressionExtensions.EvaluateDoubleValueByRows(expression, context, options, context.GetValue(i)) || context.Error > CalcError.None)
				{
					break;
				}
				i++;
			}
		}

		/// <summary>
		/// Same index range as the row-by-row variant, but each value goes through
		/// EvaluateDoubleValue, so references are scanned block by block. A valueLength of zero
		/// processes nothing.
		/// </summary>
		internal static void EvaluateDoubleValues(this FunctionExpression expression, EvaluationContext context, GettingNumberOptions options, int startValueIndex, int valueLength)
		{
			int i = startValueIndex;
			int end = startValueIndex + valueLength;
			while (i < end)
			{
				if (!ExpressionExtensions.EvaluateDoubleValue(expression, context, options, context.GetValue(i)) || context.Error > CalcError.None)
				{
					break;
				}
				i++;
			}
		}

		/// <summary>
		/// Routes one argument value by its processed type. It returns false when the value is an
		/// error, whose code is copied into context.Error, or when a range walk asked to stop.
		/// Otherwise it returns true, and the caller moves on to the next argument.
		/// </summary>
		internal static bool EvaluateDoubleValue(FunctionExpression expression, EvaluationContext context, GettingNumberOptions options, Value temporaryValue)
		{
			ValueType processedValueType = expression.GetProcessedValueType(temporaryValue);
			switch (processedValueType)
			{
			case ValueType.Error:
				context.Error = ((PrimitiveValue)temporaryValue)._error;
				return false;
			case ValueType.Reference:
			case ValueType.AdjustableReference:
			case ValueType.R1C1:
			{
				// The accessible reference gives the rectangle Row..Row2 by Column..Column2. The
				// sheet is the value's own ReferenceSource, or the context's sheet when that is
				// null.
				RangeReference accessibleReference = temporaryValue.GetAccessibleReference(context);
				// The range walker returns true when it stopped early, so its result is negated: a
				// stopped walk makes this method return false.
				return !ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, (Worksheet)(temporaryValue.ReferenceSource ?? context._contextRefSource), accessibleReference.Row, accessibleReference.Column, accessibleReference.Row2, accessibleReference.Column2);
			}
			case ValueType.MultiReference:
			{
				// All areas of a multi-area reference share one sheet. They are walked in order,
				// and the first area that stops ends the whole argument.
				Worksheet worksheet = (Worksheet)(temporaryValue.ReferenceSource ?? context._contextRefSource);
				int i = 0;
				int referenceCount = temporaryValue.ReferenceCount;
				while (i < referenceCount)
				{
					RangeReference accessibleMultiReference = temporaryValue.GetAccessibleMultiReference(context, i);
					if (ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, worksheet, accessibleMultiReference.Row, accessibleMultiReference.Column, accessibleMultiReference.Row2, accessibleMultiReference.Column2))
					{
						return false;
					}
					i++;
				}
				break;
			}
			case ValueType.MultiReference3D:
			{
				// A 3D reference spans sheets Start3DReferenceIndex to End3DReferenceIndex
				// inclusive; for example, 2 and 4 walk three sheets. The same reference is
				// resolved against each sheet before it is scanned.
				int j = temporaryValue.Start3DReferenceIndex;
				int end3DReferenceIndex = temporaryValue.End3DReferenceIndex;
				while (j <= end3DReferenceIndex)
				{
					Worksheet worksheet2 = (Worksheet)context.GetReferenceSource(j);
					RangeReference accessibleReference3D = temporaryValue.GetAccessibleReference3D(context, worksheet2);
					if (ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, worksheet2, accessibleReference3D.Row, accessibleReference3D.Column, accessibleReference3D.Row2, accessibleReference3D.Column2))
					{
						return false;
					}
					j++;
				}
				break;
			}
			case ValueType.List:
				// Array constants use the ArrayConstants overload, which reports problems only
				// through context.Error. This case therefore still returns true, and the caller's
				// Error check decides whether to stop.
				ExpressionExtensions.EvaluateDoubleValues(context, expression, temporaryValue.GetValuesArray());
				break;
			// Booleans and every other scalar type are turned into a number by GetNumber and
			// processed directly. GettingNumberOptions is not consulted for them here.
			case ValueType.Boolean:
				expression.ProcessValue(context, ((PrimitiveValue)temporaryValue).GetNumber(context, true));
				break;
			default:
				expression.ProcessValue(context, ((PrimitiveValue)temporaryValue).GetNumber(context, true));
				break;
			}
			return true;
		}

		/// <summary>
		/// Same routing as EvaluateDoubleValue, except references are read cell by cell and the
		/// range walk cannot stop the argument. After any non-error value, this method returns
		/// true.
		/// </summary>
		internal static bool EvaluateDoubleValueByRows(FunctionExpression expression, EvaluationContext context, GettingNumberOptions options, Value temporaryValue)
		{
			ValueType processedValueType = expression.GetProcessedValueType(temporaryValue);
			switch (processedValueType)
			{
			case ValueType.Error:
				context.Error = ((PrimitiveValue)temporaryValue)._error;
				return false;
			case ValueType.Reference:
			case ValueType.AdjustableReference:
			case ValueType.R1C1:
			{
				RangeReference accessibleReference = temporaryValue.GetAccessibleReference(context);
				// The row-by-row walker returns nothing, so errors found inside the range surface
				// only through context.Error, which the calling loop checks.
				ExpressionExtensions.EvaluateDoubleValuesByRows(context, ref options, expression, (Worksheet)(temporaryValue.ReferenceSource ?? context._contextRefSource), accessibleReference.Row, accessibleReference.Column, accessibleReference.Row2, accessibleReference.Column2);
				break;
			}
			case ValueType.MultiReference:
			{
				Worksheet worksheet = (Worksheet)(temporaryValue.ReferenceSource ?? context._contextRefSource);
				int i = 0;
				int referenceCount = temporaryValue.ReferenceCount;
				while (i < referenceCount)
				{
					RangeReference accessibleMultiReference = temporaryValue.GetAccessibleMultiReference(context, i);
					ExpressionExtensions.EvaluateDoubleValuesByRows(context, ref options, expression, worksheet, accessibleMultiReference.Row, accessibleMultiReference.Column, accessibleMultiReference.Row2, accessibleMultiReference.Column2);
					i++;
				}
				break;
			}
			case ValueType.MultiReference3D:
			{
				int j = temporaryValue.Start3DReferenceIndex;
				int end3DReferenceIndex = temporaryValue.End3DReferenceIndex;
				while (j <= end3DReferenceIndex)
				{
					Worksheet worksheet2 = (Worksheet)context.GetReferenceSource(j);
					RangeReference accessibleReference3D = temporaryValue.GetAccessibleReference3D(context, worksheet2);
					ExpressionExtensions.EvaluateDoubleValuesByRows(context, ref options, expression, worksheet2, accessibleReference3D.Row, accessibleReference3D.Column, accessibleReference3D.Row2, accessibleReference3D.Column2);
					j++;
				}
				break;
			}
			case ValueType.List:
				ExpressionExtensions.EvaluateDoubleValues(context, expression, temporaryValue.GetValuesArray());
				break;
			case ValueType.Boolean:
				expression.ProcessValue(context, ((PrimitiveValue)temporaryValue).GetNumber(context, true));
				break;
			default:
				expression.ProcessValue(context, ((PrimitiveValue)temporaryValue).GetNumber(context, true));
				break;
			}
			return true;
		}

		/// <summary>
		/// Scans a rectangle column by column. Init positions the jumper on the first column, and
		/// the loop ends when a column lookup returns null. MoveNextBlock steps through runs of
		/// same-typed cells in the current column, and each run goes to the block evaluator.
		/// Returns true as soon as a block asks to stop, and false once every column has been
		/// scanned.
		/// </summary>
		private static bool EvaluateDoubleValues(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, Worksheet worksheet, int row, int column, int row2, int column2)
		{
			ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
			ColumnData columnData = columnDataJumper.Init(worksheet, column, column2, row, row2, false, true);
			while (columnData != null)
			{
				while (columnDataJumper.MoveNextBlock())
				{
					if (ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, ref columnDataJumper))
					{
						// For columns that come from data binding, interned strings are released
						// before the early return.
						if (columnDataJumper._isUsedDataBinding)
						{
							columnDataJumper.ColumnData.ReleaseInternedStrings();
						}
						return true;
					}
				}
				// Once a column's blocks are used up, the jumper moves to the next column that
				// holds data, skipping empty columns in between.
				columnData = columnDataJumper.MoveNextNonEmptyColumn();
			}
			return false;
		}

		/// <summary>
		/// Reads every cell of the rectangle in row-major order. For example, rows 1..2 by columns
		/// 1..2 visit (1,1), (1,2), (2,1), (2,2). Each cell is loaded into one reused Value and
		/// passed to the scalar rules. Errors only set context.Error; they do not end this scan.
		/// </summary>
		private static void EvaluateDoubleValuesByRows(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, Worksheet worksheet, int row, int column, int row2, int column2)
		{
			SpreadEvaluationContext spreadEvaluationContext = (SpreadEvaluationContext)context;
			// The value comes from the context's pool and is reused for every cell; it is paired
			// with the DeallocValue call after the loops. This requires the context to be a
			// SpreadEvaluationContext.
			Value value = spreadEvaluationContext.AllocValue();
			while (row <= row2)
			{
				int currentColumn = column;
				while (currentColumn <= column2)
				{
					worksheet.GetValue(spreadEvaluationContext, row, currentColumn, (PrimitiveValue)value, false);
					ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, value);
					currentColumn++;
				}
				row++;
			}
			spreadEvaluationContext.DeallocValue();
		}

		/// <summary>
		/// Converts one run of same-typed cells to doubles and passes each to ProcessValue. The run
		/// occupies heap positions ArrayIndex through ArrayIndex + Length - 1. Returns true to stop
		/// the whole range walk, in every such path after setting context.Error or after an
		/// EnsureCalculated result of 2, and false to go on to the next block.
		/// </summary>
		private static bool EvaluateDoubleValues(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, ref ColumnDataJumper jumper)
		{
			ColumnData columnData = jumper.ColumnData;
			int arrayIndex = jumper.ArrayIndex;
			int end = arrayIndex + jumper.Length;
			switch (jumper.DataType)
			{
			// Only the first cell's error code is read for the whole block. IncludeError copies
			// that code into context.Error without stopping the range. ThrowError alone turns it
			// into #VALUE! and stops. Otherwise the block is skipped.
			case ColumnData.DataType.Error:
				if (options.IncludeError)
				{
					context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			case ColumnData.DataType.Boolean:
				// Booleans count only when both IncludeTextAndLogical and AllowLogical are set:
				// true as 1 and false as 0, so a run of true, false, true adds 1, 0, 1. If they
				// are included but not allowed, ThrowError gives #VALUE!. If they are not
				// included, the block is ignored.
				if (options.IncludeTextAndLogical)
				{
					if (options.AllowLogical)
					{
						byte[] booleans = columnData._byteHeap.Values;
						while (arrayIndex < end)
						{
							double number = (double)((booleans[arrayIndex] != 0) ? 1 : 0);
							expression.ProcessValue(context, number);
							arrayIndex++;
						}
					}
					else if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return true;
					}
				}
				break;
			case ColumnData.DataType.Empty:
				// Empty runs are skipped unless IncludeEmpty is set. AllowEmpty then counts them
				// as zeros; otherwise ThrowError fails with #VALUE!.
				if (options.IncludeEmpty)
				{
					if (options.AllowEmpty)
					{
						// An empty block adds one 0 for each cell it spans.
						for (; arrayIndex < end; arrayIndex++)
						{
							expression.ProcessValue(context, 0.0);
						}
					}
					else if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return true;
					}
				}
				break;
			case ColumnData.DataType.SByte:
			{
				// SByte and Byte share the byte heap. The cast to sbyte reinterprets the stored
				// byte, so 0xFF yields -1 here and 255 in the Byte case.
				byte[] sbytes = columnData._byteHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((sbyte)sbytes[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Byte:
			{
				byte[] bytes = columnData._byteHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)bytes[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int16:
			{
				short[] shorts = columnData._shortHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)shorts[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt16:
			{
				// UInt16 values are kept in the signed short heap and cast back to ushort, so a
				// stored -1 reads as 65535.
				short[] ushorts = columnData._shortHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((ushort)ushorts[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int32:
			{
				int[] ints = columnData._intHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)ints[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt32:
			{
				// UInt32 values are kept in the signed int heap and cast back to uint, so a stored
				// -1 reads as 4294967295.
				int[] uints = columnData._intHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((uint)uints[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int64:
			{
				// 64-bit, single-precision, date and time-span runs get their arrays from the
				// jumper rather than from a heap field.
				long[] int64Array = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)int64Array[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt64:
			{
				// Integers with magnitude above 2^53 cannot all be represented exactly as double
				// and are rounded by the conversion.
				ulong[] uInt64Array = jumper.GetUInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)uInt64Array[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Single:
			{
				float[] floatArray = jumper.GetFloatArray();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)floatArray[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Double:
			{
				double[] doubles = columnData._doubleHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, doubles[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Decimal:
			{
				decimal[] decimals = columnData._decimalHeap.Values;
				while (arrayIndex < end)
				{
					// The decimal-to-double conversion rounds to the nearest double.
					expression.ProcessValue(context, (double)decimals[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.DateTime:
			{
				// The two flags are read once before the loop. Cells hold the long form that
				// DateTime.FromBinary decodes, and CalcHelper.ToNumber turns each date into a
				// number under the context's 1904 and compatibility settings.
				bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
				bool date1904 = context._date1904;
				long[] dateTimes = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, CalcHelper.ToNumber(DateTime.FromBinary(dateTimes[arrayIndex]), date1904, excelDateTimeCompatible));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Formula:
			{
				// Formula cells are brought up to date with EnsureCalculated, and then their
				// cached result is converted according to its type. rowIndex advances with
				// arrayIndex, so each formula is calculated for its own row.
				ExpressionRange[] expressionRanges = columnData._worksheet._workbookSet._calcEngine._expressionRanges;
				FormulaData[] formulas = columnData._formulaDataHeap.Values;
				int rowIndex = jumper.RowIndex;
				SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
				for (; arrayIndex < end; arrayIndex++, rowIndex++)
				{
					// Unless AllowAggregateFunctions is set, a formula whose expression contains
					// an aggregate function is skipped entirely: it is neither calculated nor
					// counted.
					if (options.AllowAggregateFunctions || !expressionRanges[formulas[arrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
					{
						// A result of 1 sets _circularDetected only while
						// _detectingCircularReferences is on, and the cached value is still used.
						// A result of 2 ends the walk with true, after releasing interned strings
						// for data-bound columns. Any other result goes straight on to the cached
						// value.
						switch (formulas[arrayIndex].EnsureCalculated(spreadContext, columnData, rowIndex))
						{
						case 1:
							if (context._detectingCircularReferences)
							{
								context._circularDetected = true;
							}
							break;
						case 2:
							if (jumper._isUsedDataBinding)
							{
								jumper.ColumnData.ReleaseInternedStrings();
							}
							return true;
						}
						// Date and time-span results become numbers, Number passes through, and
						// Zero adds 0.0. An Error result is copied into context.Error and stops
						// the walk.
						switch (formulas[arrayIndex]._valueType)
						{
						case FormulaData.ValueType.Date:
							expression.ProcessValue(context, CalcHelper.ToNumber(formulas[arrayIndex].Date, context.Date1904, context.ExcelDateTimeCompatible));
							break;
						case FormulaData.ValueType.TimeSpan:
							expression.ProcessValue(context, CalcHelper.ToNumber(formulas[arrayIndex].TimeSpan));
							break;
						case FormulaData.ValueType.Number:
							expression.ProcessValue(context, formulas[arrayIndex].Value);
							break;
						case FormulaData.ValueType.Error:
							context.Error = formulas[arrayIndex].Error;
							return true;
						case FormulaData.ValueType.EmptyText:
							if (options.AllowText)
							{
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Text:
							if (options.AllowText)
							{
								// Formula text is tried only as a number. Text that does not parse
								// stops with #VALUE!, whereas string cells also try a date/time
								// parse.
								string textValue = formulas[arrayIndex].TextValue;
								double number = 0.0;
								if (context.TryConvertToDouble(textValue, ref number))
								{
									expression.ProcessValue(context, number);
									break;
								}
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Logical:
							if (!options.AllowLogical)
							{
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Zero:
							expression.ProcessValue(context, 0.0);
							break;
						}
					}
				}
				break;
			}
			case ColumnData.DataType.TimeSpan:
			{
				// Time spans are stored as longs and converted to numbers by
				// SpreadsheetHelper.ToTimeSpanNumber.
				long[] timeSpans = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, SpreadsheetHelper.ToTimeSpanNumber(timeSpans[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Char:
				// Single-character cells follow the same include, allow and throw rules as
				// booleans, with AllowText in place of AllowLogical.
				if (options.IncludeTextAndLogical)
				{
					if (options.AllowText)
					{
						short[] chars = columnData._shortHeap.Values;
						while (arrayIndex < end)
						{
							char character = (char)chars[arrayIndex];
							// Only the digits '0' to '9' are accepted, and each maps to its
							// value. For example, '0' gives 0 and '9' gives 9. Any other
							// character ends the walk with #VALUE!.
							if (character >= '0' && character <= '9')
							{
								expression.ProcessValue(context, (double)(character - '0'));
							}
							else
							{
								context.Error = CalcError.Value;
								return true;
							}
							arrayIndex++;
						}
					}
					else if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return true;
					}
				}
				break;
			case ColumnData.DataType.String:
				// String cells hold an index into the workbook's shared strings. A non-negative
				// value indexes plain strings; a negative one is the bitwise complement of a
				// rich-text index, so -1 gives rich-text entry 0 and -3 gives entry 2.
				if (options.IncludeTextAndLogical)
				{
					if (options.AllowText)
					{
						while (arrayIndex < end)
						{
							string value;
							int stringIndex = columnData._intHeap.Values[arrayIndex];
							if (stringIndex >= 0)
							{
								value = columnData._worksheet._workbook._sharedStrings._stringStorage.Get(stringIndex);
							}
							else
							{
								value = columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~stringIndex).Text;
							}
							double number = 0.0;
							// Each string is tried first as a number, then as a date/time. Either
							// success adds the parsed value; a string matching neither stops the
							// walk with #VALUE!.
							if (context.TryConvertToDouble(value, ref number))
							{
								expression.ProcessValue(context, number);
							}
							else if (context.TryConvertToDateTime(value, ref number))
							{
								expression.ProcessValue(context, number);
							}
							else
							{
								context.Error = CalcError.Value;
								return true;
							}
							arrayIndex++;
						}
					}
					else if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return true;
					}
				}
				break;
			}
			// Reaching here means the block was fully processed or skipped, so the range walk
			// continues.
			return false;
		}

		/// <summary>
		/// Applies the options to one scalar cell value for the row-by-row walk. It follows the
		/// block rules except that string cells may also be parsed as dates. It reports problems
		/// only through context.Error and has no way to stop the walk itself.
		/// </summary>
		private static void EvaluateDoubleValues(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, Value value)
		{
			switch (value._valueType)
			{
			case ValueType.Error:
				// An error cell keeps its own code when IncludeError is set. With only ThrowError
				// it becomes #VALUE!. Otherwise it is ignored.
				if (options.IncludeError)
				{
					context.Error = value._error;
					return;
				}
				if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return;
				}
				break;
			case ValueType.Boolean:
				if (options.IncludeTextAndLogical)
				{
					if (options.AllowLogical)
					{
						expression.ProcessValue(context, (double)(value._boolean ? 1 : 0));
						return;
					}
					if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return;
					}
				}
				break;
			case ValueType.Empty:
				if (options.IncludeEmpty)
				{
					if (options.AllowEmpty)
					{
						expression.ProcessValue(context, 0.0);
						return;
					}
					if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return;
					}
				}
				break;
			// Numbers, dates and time spans are always counted, whatever the options say.
			case ValueType.Number:
				expression.ProcessValue(context, value._number);
				return;
			case ValueType.Date:
				expression.ProcessValue(context, CalcHelper.ToNumber(value._date, context.Date1904, context.ExcelDateTimeCompatible));
				return;
			case ValueType.TimeSpan:
				expression.ProcessValue(context, CalcHelper.ToNumber(value._timeSpan));
				return;
			case ValueType.Text:
				// Text follows IncludeTextAndLogical and AllowText. Accepted text must parse as a
				// number or as a date/time, or the value sets #VALUE!. If included but not
				// allowed, ThrowError gives #VALUE!.
				if (options.IncludeTextAndLogical)
				{
					if (options.AllowText)
					{
						double number = 0.0;
						if (context.TryConvertToDouble(value._text, ref number))
						{
							expression.ProcessValue(context, number);
							return;
						}
						if (context.TryConvertToDateTime(value._text, ref number))
						{
							expression.ProcessValue(context, number);
							return;
						}
						context.Error = CalcError.Value;
						return;
					}
					if (options.ThrowError)
					{
						context.Error = CalcError.Value;
						return;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Feeds an array constant's items to the expression. Which types are accepted is decided
		/// by the expression itself through IsValueTypeAccepted, not by GettingNumberOptions. The
		/// first error item, or a rejected type whose GetUnacceptedValueTypeError is above None,
		/// sets context.Error and ends the walk. Item types with no case here are skipped.
		/// </summary>
		private static void EvaluateDoubleValues(EvaluationContext context, FunctionExpression expression, ArrayConstants array)
		{
			CellValue[] arrayItems = array.GetArrayItems();
			int i = 0;
			int length = array.Length;
			while (i < length)
			{
				switch (arrayItems[i]._valueType)
				{
				case ValueType.Error:
					context.Error = arrayItems[i]._error;
					return;
				case ValueType.Boolean:
					if (!expression.IsValueTypeAccepted(ValueType.Boolean))
					{
						// A rejected boolean only stops the walk when the expression names an
						// error for it. With CalcError.None it is passed over.
						CalcError unacceptedValueTypeError = expression.GetUnacceptedValueTypeError(ValueType.Boolean);
						if (unacceptedValueTypeError > CalcError.None)
						{
							context.Error = unacceptedValueTypeError;
							return;
						}
					}
					break;
				case ValueType.Date:
					expression.ProcessValue(context, CalcHelper.ToNumber(arrayItems[i]._date, context.Date1904, context.ExcelDateTimeCompatible));
					break;
				case ValueType.TimeSpan:
					expression.ProcessValue(context, CalcHelper.ToNumber(arrayItems[i]._timeSpan));
					break;
				case ValueType.Number:
					expression.ProcessValue(context, arrayItems[i]._number);
					break;
				case ValueType.Text:
					// Accepted text is added when it parses as a number. Unparsable text is
					// skipped if IsNaNTextAccepted returns true, and gives #VALUE! otherwise.
					if (expression.IsValueTypeAccepted(ValueType.Text))
					{
						double number = 0.0;
						if (context.TryConvertToDouble(arrayItems[i]._text, ref number))
						{
							expression.ProcessValue(context, number);
						}
						else if (!expression.IsNaNTextAccepted())
						{
							context.Error = CalcError.Value;
							return;
						}
					}
					else
					{
						CalcError unacceptedValueTypeError2 = expression.GetUnacceptedValueTypeError(ValueType.Text);
						if (unacceptedValueTypeError2 > CalcError.None)
						{
							context.Error = unacceptedValueTypeError2;
							return;
						}
					}
					break;
				}
				i++;
			}
		}

		private static bool EvaluateDoubleValues(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, Worksheet worksheet, int row, int column, int row2, int column2, Value temporaryValue)
		{
			ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
			ColumnData columnData = columnDataJumper.Init(worksheet, column, column2, row, row2, false, true);
			while (columnData != null)
			{
				while (columnDataJumper.MoveNextBlock())
				{
					if (ExpressionExtensions.EvaluateDoubleValues(context, ref options, expression, ref columnDataJumper, temporaryValue))
					{
						if (columnDataJumper._isUsedDataBinding)
						{
							columnDataJumper.ColumnData.ReleaseInternedStrings();
						}
						return true;
					}
				}
				if (columnDataJumper._isUsedDataBinding)
				{
					columnDataJumper.ColumnData.ReleaseInternedStrings();
				}
				columnData = columnDataJumper.MoveNextNonEmptyColumn();
			}
			return false;
		}

		private static bool EvaluateDoubleValues(EvaluationContext context, ref GettingNumberOptions options, FunctionExpression expression, ref ColumnDataJumper jumper, Value temporaryValue)
		{
			ColumnData columnData = jumper.ColumnData;
			int arrayIndex = jumper.ArrayIndex;
			int end = arrayIndex + jumper.Length;
			switch (jumper.DataType)
			{
			case ColumnData.DataType.Error:
				if (options.IncludeError)
				{
					context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			case ColumnData.DataType.Boolean:
				if (options.AllowLogical)
				{
					byte[] booleans = columnData._byteHeap.Values;
					while (arrayIndex < end)
					{
						double number = (double)((booleans[arrayIndex] != 0) ? 1 : 0);
						expression.ProcessValue(context, number);
						arrayIndex++;
					}
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			case ColumnData.DataType.Empty:
				if (options.AllowEmpty)
				{
					for (; arrayIndex < end; arrayIndex++)
					{
						expression.ProcessValue(context, 0.0);
					}
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			case ColumnData.DataType.SByte:
			{
				byte[] sbytes = columnData._byteHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((sbyte)sbytes[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Byte:
			{
				byte[] bytes = columnData._byteHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)bytes[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int16:
			{
				short[] shorts = columnData._shortHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)shorts[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt16:
			{
				short[] ushorts = columnData._shortHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((ushort)ushorts[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int32:
			{
				int[] ints = columnData._intHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)ints[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt32:
			{
				int[] uints = columnData._intHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)((uint)uints[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Int64:
			{
				long[] int64Array = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)int64Array[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.UInt64:
			{
				ulong[] uInt64Array = jumper.GetUInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)uInt64Array[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Single:
			{
				float[] floatArray = jumper.GetFloatArray();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)floatArray[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Double:
			{
				double[] doubles = columnData._doubleHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, doubles[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Decimal:
			{
				decimal[] decimals = columnData._decimalHeap.Values;
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, (double)decimals[arrayIndex]);
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.DateTime:
			{
				bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
				bool date1904 = context._date1904;
				long[] dateTimes = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, CalcHelper.ToNumber(DateTime.FromBinary(dateTimes[arrayIndex]), date1904, excelDateTimeCompatible));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Formula:
			{
				ExpressionRange[] expressionRanges = columnData._worksheet._workbookSet._calcEngine._expressionRanges;
				FormulaData[] formulas = columnData._formulaDataHeap.Values;
				int rowIndex = jumper.RowIndex;
				SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
				for (; arrayIndex < end; arrayIndex++, rowIndex++)
				{
					if (options.AllowAggregateFunctions || !expressionRanges[formulas[arrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
					{
						switch (formulas[arrayIndex].EnsureCalculated(spreadContext, columnData, rowIndex))
						{
						case 1:
							if (context._detectingCircularReferences)
							{
								context._circularDetected = true;
							}
							break;
						case 2:
							if (jumper._isUsedDataBinding)
							{
								jumper.ColumnData.ReleaseInternedStrings();
							}
							return true;
						}
						switch (formulas[arrayIndex]._valueType)
						{
						case FormulaData.ValueType.Number:
							expression.ProcessValue(context, formulas[arrayIndex].Value);
							break;
						case FormulaData.ValueType.Error:
							context.Error = formulas[arrayIndex].Error;
							return true;
						case FormulaData.ValueType.EmptyText:
							if (options.AllowText)
							{
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Text:
							if (options.AllowText)
							{
								string textValue = formulas[arrayIndex].TextValue;
								double number = 0.0;
								if (context.TryConvertToDouble(textValue, ref number))
								{
									expression.ProcessValue(context, number);
									break;
								}
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Logical:
							if (!options.AllowLogical)
							{
								context.Error = CalcError.Value;
								return true;
							}
							if (options.ThrowError)
							{
								context.Error = CalcError.Value;
								return true;
							}
							break;
						case FormulaData.ValueType.Zero:
							expression.ProcessValue(context, 0.0);
							break;
						}
					}
				}
				break;
			}
			case ColumnData.DataType.TimeSpan:
			{
				long[] timeSpans = jumper.GetInt64Array();
				while (arrayIndex < end)
				{
					expression.ProcessValue(context, SpreadsheetHelper.ToTimeSpanNumber(timeSpans[arrayIndex]));
					arrayIndex++;
				}
				break;
			}
			case ColumnData.DataType.Char:
				if (options.AllowText)
				{
					short[] chars = columnData._shortHeap.Values;
					while (arrayIndex < end)
					{
						char character = (char)chars[arrayIndex];
						if (character >= '0' && character <= '9')
						{
							expression.ProcessValue(context, (double)(character - '0'));
						}
						else
						{
							context.Error = CalcError.Value;
							return true;
						}
						arrayIndex++;
					}
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			case ColumnData.DataType.String:
				if (options.AllowText)
				{
					while (arrayIndex < end)
					{
						string value;
						int stringIndex = columnData._intHeap.Values[arrayIndex];
						if (stringIndex >= 0)
						{
							value = columnData._worksheet._workbook._sharedStrings._stringStorage.Get(stringIndex);
						}
						else
						{
							value = columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~stringIndex).Text;
						}
						double number = 0.0;
						if (context.TryConvertToDouble(value, ref number))
						{
							expression.ProcessValue(context, number);
						}
						else
						{
							context.Error = CalcError.Value;
							return true;
						}
						arrayIndex++;
					}
				}
				else if (options.ThrowError)
				{
					context.Error = CalcError.Value;
					return true;
				}
				break;
			}
			return false;
		}

		private static void EvaluateStrictDoubleValues(EvaluationContext context, FunctionExpression expression, ArrayConstants array)
		{
			CellValue[] arrayItems = array.GetArrayItems();
			int i = 0;
			int length = array.Length;
			while (i < length)
			{
				switch (arrayItems[i]._valueType)
				{
				case ValueType.Error:
					context.Error = arrayItems[i]._error;
					return;
				case ValueType.Number:
					expression.ProcessValue(context, arrayItems[i]._number);
					break;
				case ValueType.Boolean:
					if (!expression.IsValueTypeAccepted(ValueType.Boolean))
					{
						context.Error = CalcError.Value;
						return;
					}
					break;
				case ValueType.Text:
					if (!expression.IsValueTypeAccepted(ValueType.Text))
					{
						context.Error = CalcError.Value;
						return;
					}
					break;
				}
				i++;
			}
		}

		/// <summary>
		/// Builds options from the expression's own argument rules. It starts from
		/// AggregateFunctionExpression.AllowAllData and clears AllowLogical, AllowText,
		/// IncludeError or AllowEmpty for each value type the expression does not accept.
		/// IncludeTextAndLogical, IncludeEmpty and ThrowError keep AllowAllData's values, so those
		/// flags decide whether a rejected type is skipped or becomes #VALUE!.
		/// </summary>
		public static GettingNumberOptions CreateGettingNumberOptions(this FunctionExpression expression)
		{
			GettingNumberOptions allowAllData = AggregateFunctionExpression.AllowAllData;
			if (!expression.IsValueTypeAccepted(ValueType.Boolean))
			{
				allowAllData.AllowLogical = false;
			}
			if (!expression.IsValueTypeAccepted(ValueType.Text))
			{
				allowAllData.AllowText = false;
			}
			if (!expression.IsValueTypeAccepted(ValueType.Error))
			{
				allowAllData.IncludeError = false;
			}
			if (!expression.IsValueTypeAccepted(ValueType.Empty))
			{
				allowAllData.AllowEmpty = false;
			}
			return allowAllData;
		}
	}
}
