/*
 * Implements IMDIV(dividend, divisor): both arguments are parsed as complex numbers and the
 * quotient is returned as text. Error inputs are returned unchanged, and either argument failing
 * to parse gives #NUM!. Mixed suffixes or a zero divisor also give #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImDiv : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// The first pop gives the last argument, which is the divisor.
			ExcelCalcValue value = numberStack.Pop();
			if(value.IsError)
			{
				return value;
			}
			
			string complexNumberString1 = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNumber1 = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumberString1);
			if (!complexNumber1.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			// This second pop is the first argument, the dividend.
			value = numberStack.Pop();
			if(value.IsError)
			{
				return value;
			}

			string complexNumberString2 = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNumber2 = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumberString2);
			if (!complexNumber2.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			// The dividend is the left operand; IMDIV("1+2i","3+4i") gives "0.44+0.08i".
			UltraCalcFunctionComplex.ComplexNumber result = complexNumber2 / complexNumber1;
			// A 0+0i divisor produces NaN or infinite parts, and mixed suffixes produce the shared
			// invalid instance; both land here as #NUM!.
			if (!result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		public override string Name { get { return "imdiv"; } }

		public override int MinArgs { get { return 2; } }

		public override int MaxArgs { get { return 2; } }

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}

    }
}
