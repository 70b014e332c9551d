/*
 * Implements IMAGINARY: the argument is turned into text, parsed as a complex number, and its
 * imaginary part is returned as a number. For example, "3+4i" gives 4 and "5" gives 0. Text that
 * doesn't parse gives #NUM!.
 */
#region Using directives


#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImaginary : BuiltInFunctionBase
    {
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// The popped value goes straight to text and parsing, with no separate IsError branch.
			string complexNumber = numberStack.Pop().ToString();
			UltraCalcFunctionComplex.ComplexNumber ultraCalcComplexNumber = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumber);
			if(!ultraCalcComplexNumber.IsValid)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			}

			return new ExcelCalcValue(ultraCalcComplexNumber.ImaginaryNumber);
		}

		public override string Name { get { return "imaginary"; } }

		public override int MinArgs { get { return 1; } }

		public override int MaxArgs { get { return 1; } }
    }
}
