/*
 * Evaluates HEX2DEC. Text longer than ten characters, or text containing a character where the
 * base-16 parser stops, gives #NUM!; otherwise the two's complement value is returned as a double.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Hex2Dec : NumberFunction
	{
		public Hex2Dec()
			: base("HEX2DEC")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			string text = engine.GetTextAt(instance, 0);
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			long result = EngineeringFunctions.ParseBaseTwosComplement(text, 16, out int num);
			if (num < text.Length)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			return result;
		}
	}
}
