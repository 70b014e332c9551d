namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements OCT2BIN with a width; the number's decimal digits are read as octal, and the
	/// width must be 1 to 10.
	/// </summary>
	internal sealed class Oct2BinWithPlaces : TextFunction
	{
		public Oct2BinWithPlaces()
			: base("OCT2BIN")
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
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			if (num2 < 1.0 || 10.0 < num2)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			long num3 = EngineeringFunctions.ParseBaseTwosComplement(text, 8, out int num4);
			if (num4 < text.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			// The value must fit the signed 10-bit range of -512 to 511 that binary output allows.
			if (num3 < -512L || 511L < num3)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			string text2 = EngineeringFunctions.FormatBaseTwosComplement(num3, 2L, (int)num2);
			// Only a non-negative result is checked against the width, since negative values come
			// out at full width.
			if (0L <= num3 && num2 < (double)text2.Length)
			{
				instance.Error = CalcError.Num;
				return string.Empty;
			}
			return text2;
		}
	}
}
