/*
 * Computes a sum of squares over formula arguments. Each argument is evaluated into the shared
 * result Value and dispatched on its value type. Cell ranges go through the range overload of
 * SumSq, which walks storage blocks with a ColumnDataJumper and hands each numeric block to the
 * block overload; constant arrays go to the array overload; anything else is converted and squared
 * directly. Every error, from an argument, a stored error cell or a formula cell, ends up in
 * context.Error and stops the argument loop, and then no total is written.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class SumSqFunctionExpression : MultiArgumentsFunctionExpression
	{
		public SumSqFunctionExpression(Function function, Expression[] args) :
			base(function, args)
		{
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal((SpreadEvaluationContext)context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal((SpreadEvaluationContext)context, result, true);
		}

		private void EvaluateCoreInternal(SpreadEvaluationContext context, Value result, bool rebuild)
		{
			// The && means RequestSingleCellEvaluating runs only while an array formula is
			// calculating, and only then is the saved flag written back at the end.
			var allowCalcSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

			double total = 0;
			var completed = true;
			// The one result object is scratch space for every argument in turn and receives the
			// total on success, so each argument's value must be consumed before the next one is
			// evaluated.
			for (int i = 0; i < _arguments.Length; i++)
			{
				if (rebuild)
					_arguments[i].EvaluateRebuild(context, result);
				else
					_arguments[i].EvaluateCore(context, result, true);

				switch (result._valueType)
				{
					case ValueType.Error:
						context.Error = (CalcError)result._error;
						completed = false;
						break;
					case ValueType.ReferencedMultiValue:
					case ValueType.AdjustableReference:
					case ValueType.MergedReferencedMultiValue:
						// When the value carries no ReferenceSource, the context's own reference
						// source supplies the sheet.
						var range = result.GetAccessibleReference(context);
						total += SumSq(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
							range.Row, range.Column, range.Row2, range.Column2);
						break;
					case ValueType.MultipleReference:
						var worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
						for (int index = 0, count = result.ReferenceCount; index < count; index++)
						{
							range = result.GetAccessibleMultiReference(context, index);
							total += SumSq(context, worksheet, range.Row, range.Column, range.Row2, range.Column2);
						}
						break;
					case ValueType.MultipleReference3D:
						// Start and end indexes are inclusive, so indexes 2 to 4 sum the same
						// rectangle on three sheets.
						for (int index = result.Start3DReferenceIndex, lastIndex = result.End3DReferenceIndex; index <= lastIndex; index++)
						{
							var refSource = (WorksheetBase)context.GetReferenceSource(index);
							range = result.GetAccessibleReference3D(context, refSource);
							total += SumSq(context, refSource, range.Row, range.Column, range.Row2, range.Column2);
						}
						break;
					case ValueType.ValuesArray:
						total += SumSq(context, result.GetValuesArray());
						break;
					default:
						// Scalars are converted by GetNumber and squared: an argument of 3 adds 9,
						// and -3 also adds 9.
						var num = result.GetNumber(context);
						total += num * num;
						break;
				}
				// context.Error is checked as well because the SumSq helpers report errors only
				// there and return 0.
				if (!completed || context.Error != CalcError.None)
				{
					completed = false;
					break;
				}
			}
			// On failure result still holds the last evaluated argument and the error stays in
			// context.Error.
			if (completed)
				result.SetValue(context, total);

			if (context.IsCalculatingArrayFormula)
				context._isCalculatingSingleCellFormula = allowCalcSingleCell;
		}

		/// <summary>
		/// Visits each non-empty column of the rectangle and each run of same-typed cells within
		/// it. Only numeric, date, time span and formula runs contribute; other run types are
		/// skipped. The first error cell sets context.Error and returns 0, dropping the partial
		/// sum.
		/// </summary>
		internal static double SumSq(SpreadEvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2)
		{
			double retValue = 0.0;
			var jumper = new ColumnDataJumper();
			var columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
			while (columnData != null)
			{
				while (jumper.MoveNextBlock())
				{
					if (jumper.DataType == ColumnData.DataType.Error)
					{
						// The error code of an error cell is stored in the byte heap at the run's
						// ArrayIndex.
						context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
						if (jumper._isUsedDataBinding)
							jumper.ColumnData.ReleaseInternedStrings();
						return default;
					}
					else
					{
						// The SByte-to-DateTime test relies on the ordering of the DataType enum.
						if (jumper.DataType >= ColumnData.DataType.SByte && jumper.DataType <= ColumnData.DataType.DateTime ||
							jumper.DataType == ColumnData.DataType.Formula || jumper.DataType == ColumnData.DataType.TimeSpan)
						{
							retValue += SumSq(context, ref jumper);
						}
					}
				}
				columnData = jumper.MoveNextNonEmptyColumn();
			}

			return retValue;
		}

		/// <summary>
		/// Squares Length entries starting at ArrayIndex from the heap that matches the run's
		/// storage type; an Int32 run holding 2 and -3 returns 13. Unsigned kinds share the signed
		/// heaps and are reinterpreted by casts, so a short of -1 in a UInt16 run reads as 65535.
		/// </summary>
		internal static double SumSq(SpreadEvaluationContext context, ref ColumnDataJumper jumper)
		{
			var columnData = jumper.ColumnData;
			var entries = columnData._dataBlock.Values;
			int index = jumper.ArrayIndex;
			int count = index + jumper.Length;
			switch (entries[jumper.EntryIndex].DataType)
			{
				case ColumnData.DataType.SByte:
					{
						var arr = columnData._byteHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							// The byte heap is read as signed here, so a stored 255 counts as -1
							// and adds 1.
							val = (sbyte)arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Byte:
					{
						var arr = columnData._byteHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Int16:
					{
						var arr = columnData._shortHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.UInt16:
					{
						var arr = columnData._shortHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = (ushort)arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Int32:
					{
						var arr = columnData._intHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.UInt32:
					{
						var arr = columnData._intHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = (uint)arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Int64:
					{
						var arr = jumper.GetInt64Array();
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.UInt64:
					{
						var arr = jumper.GetUInt64Array();
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Single:
					{
						var arr = jumper.GetFloatArray();
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Double:
					{
						var arr = columnData._doubleHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Decimal:
					{
						var arr = columnData._decimalHeap.Values;
						double val, result = 0;
						while (index < count)
						{
							val = (double)arr[index++];
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.DateTime:
					{
						var one = context.ExcelDateTimeCompatible;
						var one1 = context._date1904;
						var arr = jumper.GetInt64Array();
						double val, result = 0;
						while (index < count)
						{
							// Date cells hold DateTime binary values, which are turned into serial
							// numbers using the context's 1904 and compatibility settings before
							// squaring.
							val = CalcHelper.ToNumber(DateTime.FromBinary(arr[index++]), one1, one);
							result += val * val;
						}
						return result;
					}
				case ColumnData.DataType.Formula:
					{
						var arr = columnData._formulaDataHeap.Values;
						double result = 0;
						var rowIndex = jumper.RowIndex;
						while (index < count)
						{
							ref var newFormulaData = ref arr[index];
							// A result of 1 flags a circular reference when detection is on, and a
							// result of 2 aborts; both abandon the whole run with 0.
							switch (newFormulaData.EnsureCalculated(context, columnData, rowIndex++))
							{
								case 1:
									if (context._detectingCircularReferences)
										context._circularDetected = true;
									return 0;
								case 2:
									if (jumper._isUsedDataBinding)
										jumper.ColumnData.ReleaseInternedStrings();
									return 0;
							}

							// Only number, date and time span results add to the sum, so text,
							// logical and empty results are skipped.
							switch (arr[index]._valueType)
							{
								case FormulaData.ValueType.Number:
									result += arr[index].Value * arr[index].Value;
									break;
								case FormulaData.ValueType.Date:
									var val = CalcHelper.ToNumber(arr[index].Date, context._date1904, context.ExcelDateTimeCompatible);
									result += val * val;
									break;
								case FormulaData.ValueType.TimeSpan:
									val = CalcHelper.ToNumber(arr[index].TimeSpan);
									result += val * val;
									break;
								case FormulaData.ValueType.Error:
									context.Error = arr[index].Error;
									return default;
							}
							// index advances only here because the switch above still reads
							// arr[index].
							index++;
						}
						return result;
					}
				case ColumnData.DataType.TimeSpan:
					{
						var arr = jumper.GetInt64Array();
						double result = 0;
						while (index < count)
						{
							var val = SpreadsheetHelper.ToTimeSpanNumber(arr[index++]);
							result += val * val;
						}
						return result;
					}
			}

			// Run types without a case contribute nothing.
			return (0);
		}
		/// <summary>
		/// Squares Number, Date and TimeSpan items of a constant array and ignores other item
		/// types. The first error item sets context.Error and returns 0, dropping the partial sum.
		/// </summary>
		internal static double SumSq(EvaluationContext context, ArrayConstants valuesArray)
		{
			double result = 0;

			var arr = valuesArray.GetArrayItems();
			for (int index = 0, count = valuesArray.Length; index < count; index++)
			{
				double tmp;
				switch (arr[index]._valueType)
				{
					case ValueType.Error:
						context.Error = arr[index]._error;
						return 0;
					case ValueType.Number:
						tmp = arr[index]._number;
						result += tmp * tmp;
						break;
					case ValueType.Date:
						tmp = CalcHelper.ToNumber(arr[index]._date, context._date1904, context.ExcelDateTimeCompatible);
						result += tmp * tmp;
						break;
					case ValueType.TimeSpan:
						tmp = CalcHelper.ToNumber(arr[index]._timeSpan);
						result += tmp * tmp;
						break;
				}
			}
			return result;
		}
	}
}
