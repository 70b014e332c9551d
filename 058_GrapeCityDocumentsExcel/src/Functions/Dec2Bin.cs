/*
 * Evaluates DEC2BIN for numbers from -512 to 511, formatting them in base-2 two's complement with
 * a minimum width of one.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Dec2Bin : TextFunction
	{
		public Dec2Bin()
			: base("DEC2BIN")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			if (num < -512.0 || 511.0 < num)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			int num2 = 1;
			// The cast truncates toward zero, so 5.9 becomes 5 and -1.5 becomes -1.
			return EngineeringFunctions.FormatBaseTwosComplement((long)num, 2L, num2);
		}
	}
}
