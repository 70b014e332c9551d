/*
 * Implements IMARGUMENT: the argument is parsed as a complex number and its angle returned in
 * radians through Atan2, in the range (-π, π]. For example, "1+i" gives about 0.785 (π/4) and "-1"
 * gives π. Error inputs are returned unchanged, and text that doesn't parse gives #NUM!.
 */
#region Using directives

using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.CalcEngine.Internal;

#endregion // Using directives

namespace Infragistics.Documents.Excel.CalcEngine
{
    internal class UltraCalcFunctionImArgument : BuiltInFunctionBase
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

			// A zero input throws DivideByZeroException from Argument, which is returned as #DIV/0!.
			try
			{
				return new ExcelCalcValue(ultraCalcComplexNumber.Argument());
			}
			catch (System.DivideByZeroException)
			{
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
			}
		}

		public override string Name { get { return "imargument"; } }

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
