/*
 * Evaluates BIN2DEC by turning the number back into its digit text, which may be at most ten
 * characters long, and parsing that text as base-2 two's complement.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Bin2Dec : NumberFunction
	{
		public Bin2Dec()
			: base("BIN2DEC")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			string text = num.ToString();
			if (text.Length > 10)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			long result = EngineeringFunctions.ParseBaseTwosComplement(text, 2, out int num2);
			// The out value counts the characters consumed. If parsing stops early, as it does at
			// the 2 in 1021, #NUM! is set, but the parsed value is still returned.
			if (text.Length > num2)
			{
				instance.Error = CalcError.Num;
			}
			return result;
		}
	}
}
