/*
 * Evaluates BIN2OCT with places. It works like the one-argument form, except that places must lie
 * in 1 to 10 and is handed to the base-8 formatter as the width.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Bin2OctWithPlaces : TextFunction
	{
		public Bin2OctWithPlaces()
			: base("BIN2OCT")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			double num2 = engine.GetNumberAt(instance, 1);
			string text = num.ToString();
			// Places is compared as a double, so 10.5 is rejected while 9.5 passes and is later
			// truncated to 9.
			if (text.Length > 10 || num2 < 1.0 || 10.0 < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			long num3 = EngineeringFunctions.ParseBaseTwosComplement(text, 2, out int num4);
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
			string text2 = EngineeringFunctions.FormatBaseTwosComplement(num3, 8L, (int)num2);
			// Only non-negative values are checked against places. For example, 11111111 parses to
			// 255, which is 377 in octal, so with places 2 the result is #NUM!.
			if (0L <= num3 && num2 < text2.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return text2;
		}
	}
}
