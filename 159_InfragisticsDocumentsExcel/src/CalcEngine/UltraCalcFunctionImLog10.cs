/*
 * Implements IMLOG10: the argument is parsed as a complex number, and its natural log is scaled by
 * log10(e) and returned as text with the same suffix. For example, "100" gives "2". Error inputs
 * are returned unchanged, and text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImLog10 : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue value = numberStack.Pop();
			if (value.IsError)
			{
				return value;
			}

			string complexNumberString = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNumber = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumberString);
			if (!complexNumber.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			UltraCalcFunctionComplex.ComplexNumber result = complexNumber.Log10();

			// The log of zero is negative infinity, so "0" ends here with #NUM!.
			if(!result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		public override string Name { get { return "imlog10"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 1; } }

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}
    }
}
