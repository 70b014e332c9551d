namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements OCT2DEC; the number's decimal digits, at most ten, are read as octal.
	/// </summary>
	internal sealed class Oct2Dec : NumberFunction
	{
		public Oct2Dec()
			: base("OCT2DEC")
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double num = engine.GetNumberAt(instance, 0);
			string text = num.ToString();
			if (10 < text.Length)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			long result = EngineeringFunctions.ParseBaseTwosComplement(text, 8, out int num2);
			// A parsed length shorter than the text means some digit was 8, 9 or another character
			// outside octal.
			if (num2 < text.Length)
			{
				instance.Error = CalcError.Num;
				return 0.0;
			}
			return result;
		}
	}
}
