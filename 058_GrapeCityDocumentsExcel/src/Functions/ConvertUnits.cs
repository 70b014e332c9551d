namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Implements CONVERT: temperatures are handled by formulas, and all other units by lookup in a
	/// series of tables.
	/// </summary>
	internal sealed class ConvertUnits : NumberFunction
	{
		public ConvertUnits()
			: base("CONVERT")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Text),
				new Operand(ArgumentValueFlags.Text)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			double number = engine.GetNumberAt(instance, 0);
			string text = engine.GetTextAt(instance, 1);
			string text2 = engine.GetTextAt(instance, 2);
			// An empty unit name on either side gives #N/A.
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
			{
				instance.Error = CalcError.NA;
				return 0.0;
			}
			double num = number;
			// Each temperature accepts a short and a long name, so every pair of names is matched.
			if ((text == "C" || text == "cel") && (text2 == "C" || text2 == "cel"))
			{
				return num;
			}
			if ((text == "F" || text == "fah") && (text2 == "F" || text2 == "fah"))
			{
				return num;
			}
			if ((text == "K" || text == "kel") && (text2 == "K" || text2 == "kel"))
			{
				return num;
			}
			if ((text == "C" || text == "cel") && (text2 == "F" || text2 == "fah"))
			{
				// Celsius to Fahrenheit: 100 gives 100*9/5+32 = 212.
				return num * 9.0 / 5.0 + 32.0;
			}
			if ((text == "F" || text == "fah") && (text2 == "C" || text2 == "cel"))
			{
				// Fahrenheit to Celsius: 212 gives (212-32)*5/9 = 100.
				return (num - 32.0) * 5.0 / 9.0;
			}
			if ((text == "F" || text == "fah") && (text2 == "K" || text2 == "kel"))
			{
				// Kelvin is reached through Celsius by adding the offset held in
				// BaseConverter.rvz.
				return (num - 32.0) * 5.0 / 9.0 + BaseConverter.rvz;
			}
			if ((text == "K" || text == "kel") && (text2 == "F" || text2 == "fah"))
			{
				return (num - BaseConverter.rvz) * 9.0 / 5.0 + 32.0;
			}
			if ((text == "C" || text == "cel") && (text2 == "K" || text2 == "kel"))
			{
				return num + BaseConverter.rvz;
			}
			if ((text == "K" || text == "kel") && (text2 == "C" || text2 == "cel"))
			{
				return num - BaseConverter.rvz;
			}
			// The tables are tried in order and the first one that knows both units gives the
			// result; units in different tables are never converted.
			double result = 0.0;
			InvariantFormats formats = engine.Host.Culture;
			if (BaseConverter.d(BaseConverter.bs, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.db, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			// This table is the one searched without the second table argument.
			if (BaseConverter.d(BaseConverter.bd, null, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.bh, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.rwd, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.ay, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.an, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.ap, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.ak, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.dc, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.dd, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			if (BaseConverter.d(BaseConverter.de, BaseConverter.cn, text, text2, num, ref result, formats))
			{
				return result;
			}
			// No table matched both units, so the pair is reported as #N/A.
			instance.Error = CalcError.NA;
			return 0.0;
		}
	}
}
