/*
 * Implements IMEXP: the argument is parsed as a complex number and e raised to it is returned as
 * text with the same suffix. For example, "0" gives "1". Error inputs are returned unchanged, and
 * text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImExp : BuiltInFunctionBase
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

			UltraCalcFunctionComplex.ComplexNumber result = complexNumber.Exponential();
			// A real part above about 709 makes e^a overflow to infinity, which IsValid rejects,
			// so the function returns #NUM! instead of "#NUM" text.
			if (!result.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(result.ToString());
		}

		public override string Name { get { return "imexp"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 1; } }

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}
    }

}
