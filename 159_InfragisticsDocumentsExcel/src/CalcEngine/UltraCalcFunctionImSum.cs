/*
 * Implements IMSUM: every argument, including values from ranges or arrays, is parsed as a complex
 * number, and the values are added in turn. The first error value met is returned as an error.
 * Text that doesn't parse, or a suffix that differs from the first value's, gives #NUM!. For
 * example, IMSUM("1+2i","3-4i") gives "4-2i".
 */
#region Using directives

using System;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImSum : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue[] stackValues = this.GetArguments(numberStack, argumentCount, true);
			Array.Reverse(stackValues);
			UltraCalcFunctionComplex.ComplexNumber result = null;
			string suffix = null;
			foreach (ExcelCalcValue value in stackValues)
			{
				if (value.IsError)
				{
					return new ExcelCalcValue(value.ToErrorValue());
				}

				UltraCalcFunctionComplex.ComplexNumber complexNumber = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, value.ToString());
				if (!complexNumber.IsValid)
				{
					return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
				}

				// The first value fixes the suffix; a later "j" value among "i" values gives
				// #NUM!.
				if (suffix == null)
				{
					suffix = complexNumber.Suffix;
				}
				else if (complexNumber.Suffix != suffix)
				{
					return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
				}

				if (result == null)
				{
					result = complexNumber;
				}
				else
				{
					result += complexNumber;
				}
			}

			if(result == null || !result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		/// <summary>
		/// Every parameter index accepts enumerable input, so ranges and arrays can be given.
		/// </summary>
		public override bool CanParameterBeEnumerable(int parameterIndex)
		{
			return true;
		}

		public override string Name { get { return "imsum"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return int.MaxValue; } }

    }
}
