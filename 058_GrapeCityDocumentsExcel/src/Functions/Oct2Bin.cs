namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements OCT2BIN without a width, reading the number's decimal digits as octal.
	/// </summary>
	internal sealed class Oct2Bin : TextFunction
	{
		public Oct2Bin()
			: base("OCT2BIN")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			string text = num.ToString();
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			int num2 = 1;
			// Every character must parse as an octal digit, else #NUM!.
			long num3 = EngineeringFunctions.ParseBaseTwosComplement(text, 8, out int num4);
			if (num4 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			// The value must fit the signed 10-bit range of -512 to 511.
			if (num3 < -512L || 511L < num3)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return EngineeringFunctions.FormatBaseTwosComplement(num3, 2L, num2);
		}
	}
}
