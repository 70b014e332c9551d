/*
 * Base for functions that return cell references. Subclasses yield the cells from
 * EnumerateResults, and EvaluateResult collects them into a CalcRange. The value, number, text and
 * logical paths each rebuild that range and evaluate it in the context before converting.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
	internal abstract class ReferenceFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected ReferenceFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Reference;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			CalcRange range = new CalcRange(context.Context, true);
			// Without an override, the base EnumerateResults yields one error-flagged reference
			// and sets CalcError.Ref once it is enumerated.
			IEnumerable<CellReference> enumerable = EnumerateResults(context, reader);
			if (enumerable == null)
			{
				// A null sequence leaves the range empty and records CalcError.Ref.
				context.Error = CalcError.Ref;
			}
			else
			{
				range.SetReferences(enumerable);
			}
			return range;
		}

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
			// Each typed call re-runs EvaluateResult, so the references are enumerated afresh
			// every time.
			CalcReferenceBase reference = this.EvaluateResult(context, reader);
			if (reference == null)
			{
				return default(CalcValue);
			}
			return reference.Evaluate(context);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
		{
			CalcReferenceBase reference = this.EvaluateResult(context, reader);
			if (reference == null)
			{
				return 0.0;
			}
			CalcValue value = reference.Evaluate(context);
			CalcError error = CalcError.None;
			double num = ValueConversion.ToNumber(value, ref error, reader.Settings, reader.Formatting);
			// A conversion error is recorded only when one occurs, leaving any earlier error in
			// place.
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return num;
		}

		public override string EvaluateText(EvalContext context, ArgumentReader reader)
		{
			CalcReferenceBase reference = this.EvaluateResult(context, reader);
			if (reference == null)
			{
				return string.Empty;
			}
			CalcValue value = reference.Evaluate(context);
			CalcError error = CalcError.None;
			string result = ValueConversion.ToText(value, ref error, reader.Settings, reader.Formatting);
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return result;
		}

		public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
		{
			CalcReferenceBase reference = this.EvaluateResult(context, reader);
			if (reference == null)
			{
				return false;
			}
			CalcValue value = reference.Evaluate(context);
			CalcError error = CalcError.None;
			bool flag = ValueConversion.ToBool(value, ref error, reader.Settings);
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return flag;
		}
	}
}
