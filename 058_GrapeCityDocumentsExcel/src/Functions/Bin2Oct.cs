/*
 * Evaluates BIN2OCT without places. The number's digit text is parsed as binary two's complement,
 * checked for bad digits and range, and then formatted in base 8 with a minimum width of one.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Bin2Oct : TextFunction
	{
		public Bin2Oct()
			: base("BIN2OCT")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			int num2 = 1;
			string text = num.ToString();
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			long num3 = EngineeringFunctions.ParseBaseTwosComplement(text, 2, out int num4);
			// A consumed count shorter than the text means the parser hit a non-binary digit, so
			// the result is #NUM! and empty text.
			if (num4 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num3 < -549755813888L || 549755813887L < num3)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return EngineeringFunctions.FormatBaseTwosComplement(num3, 8L, num2);
		}
	}
}
