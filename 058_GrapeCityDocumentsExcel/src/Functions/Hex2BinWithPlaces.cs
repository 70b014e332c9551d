/*
 * Evaluates HEX2BIN with places. The text may be at most ten characters long and places must lie
 * in 1 to 10. The parsed two's complement value must fall in -512 to 511, and it is formatted in
 * base 2 with places as the width.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Hex2BinWithPlaces : TextFunction
	{
		public Hex2BinWithPlaces()
			: base("HEX2BIN")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			string text = engine.GetTextAt(instance, 0);
			double num = engine.GetNumberAt(instance, 1);
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num < 1.0 || 10.0 < num)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			long num2 = EngineeringFunctions.ParseBaseTwosComplement(text, 16, out int num3);
			if (num3 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num2 < -512L || 511L < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			string text2 = EngineeringFunctions.FormatBaseTwosComplement(num2, 2L, (int)num);
			// For example, 1F parses to 31, whose binary form 11111 is too long for places 4, so
			// the result is #NUM!. Negative values skip this test.
			if (0L <= num2 && num < (double)text2.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return text2;
		}
	}
}
