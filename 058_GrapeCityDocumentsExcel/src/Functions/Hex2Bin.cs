/*
 * Evaluates HEX2BIN. Up to ten hex characters are parsed as two's complement, and a character the
 * parser stops at gives #NUM!. Values outside -512 to 511 are then rejected before the base-2
 * formatting with a minimum width of one.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class Hex2Bin : TextFunction
	{
		public Hex2Bin()
			: base("HEX2BIN")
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
			if (num2 < -512L || 511L < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return EngineeringFunctions.FormatBaseTwosComplement(num2, 2L, num);
		}
	}
}
