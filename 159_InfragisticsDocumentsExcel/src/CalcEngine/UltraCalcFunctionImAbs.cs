/*
 * Implements IMABS: the one argument is turned into text, parsed as a complex number with the
 * stack's culture, and its modulus returned as a number, so "3+4i" gives 5. Error inputs are
 * returned as they are, and text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImAbs : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue value = numberStack.Pop();
			if(value.IsError)
			{
				return value;
			}

			string complexNumber = value.ToString();
			UltraCalcFunctionComplex.ComplexNumber ultraCalcComplexNumber = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumber);
			if (!ultraCalcComplexNumber.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(ultraCalcComplexNumber.Abs());
		}

		public override string Name { get { return "imabs"; } }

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
