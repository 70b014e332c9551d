/*
 * Evaluates DEC2HEX with places. The number must lie in -549755813888 to 549755813887 and places
 * in 1 to 10, and the truncated number is then formatted in base 16 with places as the width.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Dec2HexWithPlaces : TextFunction
	{
		public Dec2HexWithPlaces()
			: base("DEC2HEX")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			double num2 = engine.GetNumberAt(instance, 1);
			if (num < -5.49755813888E+11 || 5.49755813887E+11 < num)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num2 < 1.0 || 10.0 < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			string text = EngineeringFunctions.FormatBaseTwosComplement((long)num, 16L, (long)num2);
			// For example, 255 formats as FF, so places 1 gives #NUM! while places 2 passes.
			// Negative values are not checked against places.
			if (0.0 <= num && num2 < (double)text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return text;
		}
	}
}
