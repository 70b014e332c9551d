/*
 * Implements IMLN: the argument is parsed as a complex number and its principal natural log is
 * returned as text with the same suffix. For example, "-1" gives a real part of 0 and an imaginary
 * part of π. Error inputs are returned unchanged, and text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImLn : BuiltInFunctionBase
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

			UltraCalcFunctionComplex.ComplexNumber result = complexNumber.LN();
			// Zero has a log of negative infinity, which IsValid rejects, so "0" gives #NUM!.
			if (!result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		public override string Name { get { return "imln"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 1; } }

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}
    }

}
