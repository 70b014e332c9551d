/*
 * Evaluates DEC2OCT with places. The number must lie in -536870912 to 536870911 and places in 1 to
 * 10, and the truncated number is then formatted in base 8 with places as the width.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Dec2OctWithPlaces : TextFunction
	{
		public Dec2OctWithPlaces()
			: base("DEC2OCT")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
				);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			double num2 = engine.GetNumberAt(instance, 1);
			if (num < -536870912.0 || 536870911.0 < num)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num2 < 1.0 || 10.0 < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			string text = EngineeringFunctions.FormatBaseTwosComplement((long)num, 8L, (long)num2);
			// For example, 8 formats as 10, so places 1 gives #NUM!. Negative values skip this
			// check.
			if (0.0 <= num && num2 < (double)text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return text;
		}
	}
}
