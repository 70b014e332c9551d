/*
 * Evaluates DEC2HEX. Numbers from -549755813888 to 549755813887 are truncated to long and
 * formatted in base-16 two's complement with a minimum width of one; any other number gives #NUM!.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Dec2Hex : TextFunction
	{
		public Dec2Hex()
			: base("DEC2HEX")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			if (num < -5.49755813888E+11 || 5.49755813887E+11 < num)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			int num2 = 1;
			if (num2 < 1 || 10 < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return EngineeringFunctions.FormatBaseTwosComplement((long)num, 16L, num2);
		}
	}
}
