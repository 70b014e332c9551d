/*
 * Evaluates HEX2OCT. Up to ten hex characters are parsed as two's complement, and a bad character
 * gives #NUM!. Values outside -536870912 to 536870911 are rejected, and the rest are formatted in
 * base 8 with a minimum width of one.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Hex2Oct : TextFunction
	{
		public Hex2Oct()
			: base("HEX2OCT")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			string text = engine.GetTextAt(instance, 0);
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			int num = 1;
			long num2 = EngineeringFunctions.ParseBaseTwosComplement(text, 16, out int num3);
			if (num3 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num2 < -536870912L || 536870911L < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return EngineeringFunctions.FormatBaseTwosComplement(num2, 8L, num);
		}
	}
}
