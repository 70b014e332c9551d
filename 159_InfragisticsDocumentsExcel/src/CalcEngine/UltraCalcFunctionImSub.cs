/*
 * Implements IMSUB(first, second): both arguments are parsed as complex numbers and the
 * difference, first minus second, is returned as text. Error inputs are returned unchanged. Text
 * that doesn't parse, or mixed suffixes, give #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImSub : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// The first pop gives the last argument, the value being subtracted.
			ExcelCalcValue value = numberStack.Pop();
			if (value.IsError)
			{
				return value;
			}

			string complexNumberString1 = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNumber1 = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumberString1);
			if (!complexNumber1.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			// This second pop is the first argument.
			value = numberStack.Pop();
			if (value.IsError)
			{
				return value;
			}

			string complexNumberString2 = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNumber2 = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumberString2);
			if (!complexNumber2.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			// First argument minus second; IMSUB("5+3i","1+i") gives "4+2i".
			UltraCalcFunctionComplex.ComplexNumber result = complexNumber2 - complexNumber1;
			if (!result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		public override string Name { get { return "imsub"; } }

		public override int MinArgs { get { return 2; } }

		public override int MaxArgs { get { return 2; } }

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}

    }
}
