/*
 * Computes a harmonic mean. ProcessValue runs for each accepted number, adding its reciprocal and
 * a count to context._sharedData, and EvaluateCoreInternal divides the count by the reciprocal
 * sum. The shared fields are saved, zeroed and restored around the evaluation, so an enclosing use
 * of them is left intact.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal class HarMeanFunctionExpression : MultiArgumentsFunctionExpression
	{
		public HarMeanFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		protected internal override void ProcessValue(EvaluationContext context, double value)
		{
			// Zero or negative values give #NUM!, since their reciprocals would not fit a harmonic
			// mean.
			if (value <= 0)
			{
				context.Error = CalcError.Num;
				return;
			}
			context._sharedData.DblValue += 1 / value;
			context._sharedData.Count++;
		}

		/// <summary>
		/// Logical values are refused here but reported as Success below, so they are skipped
		/// without an error.
		/// </summary>
		protected internal override bool IsValueTypeAccepted(ValueType valuetype)
		{
			return valuetype != ValueType.Logical;
		}

		internal override CalcError GetUnacceptedValueTypeError(ValueType type)
		{
			if (type == ValueType.Logical)
				return CalcError.Success;
			else
				return base.GetUnacceptedValueTypeError(type);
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
			// The single-cell request is made, and later undone, only inside an array formula.
			var isCalculatingArrayFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
			var oldDblValue = context._sharedData.DblValue;
			var oldCount = context._sharedData.Count;
			context._sharedData.DblValue = 0;
			context._sharedData.Count = 0;

			var gettingOptions = GettingNumberOptions.Default;
			gettingOptions.AllowEmpty = false;
			FunctionExpressionExtensions.EvaluateArguments(this, context, gettingOptions,0,result, rebuild);

			// With no numbers counted, the result is #N/A; otherwise, for 1, 2 and 4 the
			// reciprocal sum is 1.75 and the mean is 3 / 1.75, about 1.714.
			if (context._sharedData.Count == 0)
			{
				context.Error = CalcError.NA;
			}
			else
			{
				((PrimitiveValue)result).SetValue(context, (double)context._sharedData.Count / context._sharedData.DblValue);
			}

			context._sharedData.DblValue = oldDblValue;
			context._sharedData.Count = oldCount;
			if (context.IsCalculatingArrayFormula)
				context._isCalculatingSingleCellFormula = isCalculatingArrayFormula;
		}
	}
}
