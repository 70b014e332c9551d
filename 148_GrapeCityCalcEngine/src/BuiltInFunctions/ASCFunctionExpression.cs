using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// Evaluates ASC, mapping full-width characters to half-width through the Windows string
	/// mapping routine shared with DBCS.
	/// </summary>
	sealed class ASCFunctionExpression : OneArgumentFunctionExpression
	{
		const uint LCMAP_HALFWIDTH = 0x00400000;

		public ASCFunctionExpression(Function func, Expression[] args) : base(func, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			string text = operand.GetText(context, true);
			if (context.Error != CalcError.None)
				return;
			// Null or empty text yields an empty string before the native call, which is given a
			// length of zero otherwise.
			if (String.IsNullOrEmpty(text))
			{
				result.SetValue("");
				return;
			}
			int count = text.Length;
			// The output buffer is sized by asking the mapping routine for the length it needs,
			// since a character may map to more than one.
			int size = DBCSFunctionExpression.LCMapString(DBCSFunctionExpression.LOCALE_SYSTEM_DEFAULT, LCMAP_HALFWIDTH, text, count, null, 0);
			char[] destPart = new char[size];
			int size2 = DBCSFunctionExpression.LCMapString(DBCSFunctionExpression.LOCALE_SYSTEM_DEFAULT, LCMAP_HALFWIDTH, text, count, destPart, size);
			result.SetValue(context, new string(destPart, 0, size2));
		}
	}
}
