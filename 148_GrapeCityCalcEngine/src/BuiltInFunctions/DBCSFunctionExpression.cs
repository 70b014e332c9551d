/*
 * Evaluates DBCS by turning the argument's text into its full-width form through the Windows
 * LCMapString routine. LOCALE_SYSTEM_DEFAULT and the imported LCMapString are internal so that the
 * ASC function can reuse them for its half-width mapping.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	sealed class DBCSFunctionExpression : OneArgumentFunctionExpression
	{
		internal const uint LOCALE_SYSTEM_DEFAULT = 0x0800;
		const uint LCMAP_FULLWIDTH = 0x00800000;

		/// <summary>
		/// LCMapString returns the number of characters written to the destination, or the size it
		/// needs when cchDest is 0.
		/// </summary>
		[DllImport("kernel32", CharSet = CharSet.Auto)]
		internal static extern int LCMapString(uint Locale, uint dwMapFlags, string lpSrcStr, int cchSrc, [Out]char[] lpDestStr, int cchDest);

		public DBCSFunctionExpression(Function func, Expression[] args) : base(func, args)
		{
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
		{
			string text = operand.GetText(context, true);
			if (context.Error != CalcError.None)
				return;
			if (String.IsNullOrEmpty(text))
			{
				result.SetValue("");
				return;
			}
			int count = text.Length;
			// The output buffer is the same length as the input; the mapping may combine
			// characters, so only the returned length is used.
			char[] destPart = new char[count];
			int size2 = LCMapString(LOCALE_SYSTEM_DEFAULT, LCMAP_FULLWIDTH, text, count, destPart, count);
			// A returned length of zero gives an empty string result.
			result.SetValue(context, new string(destPart, 0, Math.Max(size2, 0)));
		}
	}
}
