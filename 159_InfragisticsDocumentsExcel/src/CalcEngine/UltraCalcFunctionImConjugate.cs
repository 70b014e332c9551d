/*
 * Implements IMCONJUGATE: the argument is parsed as a complex number and returned as text with the
 * sign of its imaginary part flipped. The suffix is kept, so "3+4i" gives "3-4i" and "2-j" gives
 * "2+j". Error inputs are returned unchanged, and text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImConjugate : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue value = numberStack.Pop();
			if (value.IsError)
			{
				return value;
			}

			string complexNumber = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber ultraCalcComplexNumber = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumber);

			if (!ultraCalcComplexNumber.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(ultraCalcComplexNumber.Conjugate().ToString());
		}

		public override string Name { get { return "imconjugate"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 1; } }

		/// <summary>
		/// Returns true only when the argument does not come from a region reference.
		/// </summary>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			return !isCreatedFromRegionReference;
		}
    }
}
