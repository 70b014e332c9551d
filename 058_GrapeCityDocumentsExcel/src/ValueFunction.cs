/*
 * Base for functions with a general value result. Subclasses must supply EvaluateResult, and the
 * value, number, text and logical paths evaluate the returned reference in the context and convert
 * it. A null reference gives the empty result for each kind: a default CalcValue, 0, an empty
 * string or false.
 */
namespace GrapeCity.Documents.Excel
{
	internal abstract class ValueFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected ValueFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Value;
		}

		protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
		{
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
			// Only a conversion failure writes to context.Error; a successful conversion leaves
			// any existing error untouched.
			double num = ValueConversion.ToNumber(value, ref error, reader.Settings, reader.Formatting);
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
