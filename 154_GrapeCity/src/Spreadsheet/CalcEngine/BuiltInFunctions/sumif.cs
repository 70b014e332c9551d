/*
 * Implements conditional sum, count, average, minimum and maximum spreadsheet functions as hook
 * classes over base "if" expression classes. Each class keeps its running state in
 * context._sharedData. StartProcessing resets that state, ProcessValue folds in one value, and
 * StopProcessing writes the result, so the reset must come before any value is processed.
 * IsCriteria marks which argument positions hold criteria, and GetDataRange and
 * IsCriteriaRangeFixed describe the rest of the argument layout.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class SumIfFunctionExpression : BaseIfVolatileFunctionExpression
	{
		public SumIfFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override void StartProcessing(EvaluationContext context)
		{
			// The accumulator lives on the shared context rather than on this expression, so it
			// must be cleared here or a previous evaluation's total would carry into this one.
			context._sharedData.Sum = 0;
		}

		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			result.SetValue(context, context._sharedData.Sum);
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			// The value is cast to PrimitiveValue without a check, and any value type not listed
			// (for example text or booleans) falls through and adds nothing to the sum.
			switch(((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					context._sharedData.Sum += ((PrimitiveValue)value)._number;
					break;

				case ValueType.Date:
					// Dates are added as serial numbers, so the total depends on the workbook's
					// 1904 date setting and its Excel-compatibility flag.
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
					break;

				case ValueType.TimeSpan:
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
					break;

				case ValueType.Error:
					// An error value records the error on the context, but the loop keeps adding
					// later values.
					context.Error = ((PrimitiveValue)value)._error;
					break;
			}
		}

		protected override bool IsCriteria(int index)
		{
			// Only argument 1 is a criterion; argument 0 is the range tested and any later
			// argument is not a criterion.
			return index == 1;
		}
	}

	internal sealed class CountIf_CountIfsFunctionExpression : BaseIfFunctionExpression
	{
		public CountIf_CountIfsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// Counting ignores the value's type, so every value that reaches ProcessValue is accepted.
		/// </summary>
		protected override bool AllowAnyDataValue() => true;

		protected override void StartProcessing(EvaluationContext context)
		{
			context._sharedData.Count = 0;
		}

		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			// Clears any error recorded during processing, so a count is always returned as a
			// plain number.
			context.SetErrorDirect(0);
			result.SetValue(context._sharedData.Count);
		}

		protected override int GetDataRange()
		{
			// Returns -1 where the *IFS classes return 0, so no argument is marked as the data
			// range and the criteria ranges themselves supply what is counted.
			return -1;
		}

		protected override bool IsCriteriaRangeFixed()
		{
			// Only the function whose id is 481 treats its criteria range as fixed; the other
			// function sharing this class does not.
			return (int)_function._functionId == 481;
		}
		
		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			++context._sharedData.Count;
		}

		protected override bool IsCriteria(int index)
		{
			// Arguments form range and criteria pairs, so the odd positions 1, 3, 5 and so on are
			// the criteria.
			return (index & 1) == 1;
		}
	}

	//AVERAGEIF
	internal sealed class AverageIfFunctionExpression : BaseIfVolatileFunctionExpression
	{
		public AverageIfFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override void StartProcessing(EvaluationContext context)
		{
			context._sharedData.Count = 0;
			context._sharedData.Sum = 0;
		}

		/// <summary>
		/// A sum of 10 over a count of 4 gives 2.5, while a count of 0 gives a divide-by-zero error
		/// instead of a result.
		/// </summary>
		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			if (context._sharedData.Count == 0)
			{
				context.Error = CalcError.Div0;
			}
			else
			{
				// Clears any error recorded by ProcessValue, so once at least one value was
				// counted the average is returned even if an error value was also seen.
				context._calcError = 0;
				result.SetValue(context, context._sharedData.Sum / context._sharedData.Count);
			}
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			switch (((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					context._sharedData.Sum += ((PrimitiveValue)value)._number;
					// Only numbers, dates and time spans raise the count, so other value types are
					// left out of the divisor as well as the sum.
					++context._sharedData.Count;
					break;

				case ValueType.Date:
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
					++context._sharedData.Count;
					break;

				case ValueType.TimeSpan:
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
					++context._sharedData.Count;
					break;

				case ValueType.Error:
					context.Error = ((PrimitiveValue)value)._error;
					break;
			}
		}

		protected override bool IsCriteria(int index)
		{
			return index == 1;
		}
	}

	//SUMIFS
	internal sealed class SumIfsFunctionExpression : BaseIfFunctionExpression
	{
		public SumIfsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override int GetDataRange()
		{
			// Argument 0 is the range whose values are summed, ahead of the criteria pairs.
			return 0;
		}

		protected override bool IsCriteriaRangeFixed() => true;

		protected override void StartProcessing(EvaluationContext context)
		{
			context._sharedData.Sum = 0;
		}

		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			result.SetValue(context, context._sharedData.Sum);
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			switch(((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					context._sharedData.Sum += ((PrimitiveValue)value)._number;
					break;

				case ValueType.Date:
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
					break;

				case ValueType.TimeSpan:
					context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
					break;

				case ValueType.Error:
					context.Error = ((PrimitiveValue)value)._error;
					break;
			}
		}

		protected override bool IsCriteria(int index)
		{
			// Criteria sit at even positions from 2 upward (2, 4, 6); position 0 is even but is
			// the sum range, so it is excluded.
			return index > 0 && ((index & 1) == 0);
		}
	}

	//AVERAGEIFS
	internal sealed class AverageIfsFunctionExpression : BaseIfFunctionExpression
	{
		public AverageIfsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override int GetDataRange()
		{
			// As in SUMIFS, argument 0 holds the values being averaged.
			return 0;
		}

		protected override bool IsCriteriaRangeFixed() => true;

		protected override void StartProcessing(EvaluationContext context)
		{
			context._sharedData.Sum = 0;
			context._sharedData.Count = 0;
		}

		/// <summary>
		/// A count of 0 means no value was averaged, so a divide-by-zero error is returned.
		/// </summary>
		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			if (context._sharedData.Count == 0)
			{
				context.Error = CalcError.Div0;
			}
			else
			{
				// Any error recorded while processing is cleared here when at least one value was
				// counted.
				context._calcError = 0;
				result.SetValue(context, context._sharedData.Sum / context._sharedData.Count);
			}
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			switch (((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					{
						context._sharedData.Sum += ((PrimitiveValue)value)._number;
						++context._sharedData.Count;
					}
					break;

				case ValueType.Date:
					{
						context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
						++context._sharedData.Count;
					}
					break;

				case ValueType.TimeSpan:
					{
						context._sharedData.Sum += CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
						++context._sharedData.Count;
					}
					break;

				case ValueType.Error:
					context.Error = ((PrimitiveValue)value)._error;
					break;
			}
		}

		protected override bool IsCriteria(int index)
		{
			return index > 0 && ((index & 1) == 0);
		}
	}

	internal sealed class MinIfsFunctionExpression : BaseIfFunctionExpression
	{
		public MinIfsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override bool IsCriteria(int index)
		{
			// Same layout as SUMIFS: argument 0 is the value range and the criteria are at
			// positions 2, 4, 6 and so on.
			return index > 0 && ((index & 1) == 0);
		}

		protected override int GetDataRange()
		{
			return 0;
		}

		protected override bool IsCriteriaRangeFixed() => true;

		protected override void StartProcessing(EvaluationContext context)
		{
			// Starting at positive infinity lets the first finite value replace it, and Count
			// serves only as a "value found" flag.
			context._sharedData.DblValue = Double.PositiveInfinity;
			context._sharedData.Count = 0;
		}

		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			// Count stays 0 unless some value was lower than the starting infinity, and in that
			// case the result is 0 rather than infinity.
			if(context._sharedData.Count == 0)
			{
				//MINIFS return 0 if there's no data
				result.SetValue(0.0);
			}
			else
			{
				// Clears any error recorded by ProcessValue, so a found minimum is returned even
				// if an error value was also seen.
				context._calcError = 0;
				result.SetValue(context, context._sharedData.DblValue);
			}
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			double d;
			switch(((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					d = ((PrimitiveValue)value)._number;
					break;

				case ValueType.Date:
					d = CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
					break;

				case ValueType.TimeSpan:
					d = CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
					break;

				case ValueType.Error:
					context.Error = ((PrimitiveValue)value)._error;
					return;

				// Text, booleans and other value types are skipped without affecting the minimum.
				default:
					return;
			}

			// With values 5, 3 and 7: 5 is below infinity and becomes the minimum, 3 replaces it,
			// 7 does not, so the result is 3. Count is set to 1, not incremented.
			if(context._sharedData.DblValue > d)
			{
				context._sharedData.DblValue = d;
				context._sharedData.Count = 1;
			}
		}
	}

	internal sealed class MaxIfsFunctionExpression : BaseIfFunctionExpression
	{
		public MaxIfsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		protected override int GetDataRange()
		{
			return 0;
		}

		protected override bool IsCriteriaRangeFixed() => true;

		protected override void StartProcessing(EvaluationContext context)
		{
			// Starts at negative infinity so the first finite value replaces it, with Count again
			// acting as a flag.
			context._sharedData.DblValue = Double.NegativeInfinity;
			context._sharedData.Count = 0;
		}

		protected override bool IsCriteria(int index)
		{
			return index > 0 && ((index & 1) == 0);
		}

		protected override void StopProcessing(EvaluationContext context, ref CellValue result)
		{
			// Count of 0 means no value rose above negative infinity, so 0 is returned.
			if(context._sharedData.Count == 0)
			{
				//MAXIFS return 0 if there's no data
				result.SetValue(0.0);
			}
			else
			{
				context._calcError = 0;
				result.SetValue(context, context._sharedData.DblValue);
			}
		}

		protected internal override void ProcessValue(EvaluationContext context, Value value)
		{
			double d;
			switch(((PrimitiveValue)value)._valueType)
			{
				case ValueType.Number:
					d = ((PrimitiveValue)value)._number;
					break;

				case ValueType.Date:
					d = CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible);
					break;

				case ValueType.TimeSpan:
					d = CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan);
					break;

				case ValueType.Error:
					context.Error = ((PrimitiveValue)value)._error;
					return;

				default:
					return;
			}

			// With values 5, 3 and 7: 5 exceeds negative infinity, 3 does not exceed 5, and 7
			// replaces 5, giving 7.
			if(context._sharedData.DblValue < d)
			{
				context._sharedData.DblValue = d;
				context._sharedData.Count = 1;
			}
		}
	}
}
