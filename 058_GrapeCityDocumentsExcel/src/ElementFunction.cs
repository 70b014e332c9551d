/*
 * Base for functions whose result is a general value. Subclasses supply EvaluateValue, and every
 * typed entry point here runs it through EvaluateSafeValue, which turns an infinite or NaN number
 * into CalcError.Div0 with value 0. The result is then wrapped in a range or converted to the
 * requested kind.
 */
namespace GrapeCity.Documents.Excel
{
	internal abstract class ElementFunction : FormulaFunction
	{
		public override bool IsAsync => false;

		protected ElementFunction(params string[] parameterNames)
			: base(parameterNames)
		{
			ResultType = ArgumentValueFlags.Element;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader)
		{
			CalcValue value = this.EvaluateSafeValue(context, reader);
			CalcRange range = new CalcRange(reader.Host, true);
			range.OnValue(value);
			return range;
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader reader)
		{
			CalcValue value = this.EvaluateSafeValue(context, reader);
			CalcError error = CalcError.None;
			// A conversion error is written to the context only when one occurs, so an error
			// already recorded during evaluation is not cleared.
			double result = ValueConversion.ToNumber(value, ref error, reader.Settings, reader.Formatting);
			if (error != CalcError.None)
			{
				context.Error = error;
			}
			return result;
		}

		public override string EvaluateText(EvalContext context, ArgumentReader reader)
		{
			CalcValue value = this.EvaluateSafeValue(context, reader);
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
			CalcValue value = this.EvaluateSafeValue(context, reader);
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
