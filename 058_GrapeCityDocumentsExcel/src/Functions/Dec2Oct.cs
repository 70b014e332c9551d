/*
 * Evaluates DEC2OCT. Numbers from -536870912 to 536870911 are truncated to long and formatted in
 * base-8 two's complement with a minimum width of one; any other number gives #NUM!.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Dec2Oct : TextFunction
	{
		public Dec2Oct()
			: base("DEC2OCT")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			if (num < -536870912.0 || 536870911.0 < num)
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
			return EngineeringFunctions.FormatBaseTwosComplement((long)num, 8L, num2);
		}
	}
}
