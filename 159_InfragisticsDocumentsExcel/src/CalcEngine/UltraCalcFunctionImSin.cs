using System.Linq;
using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function IMSIN: returns the sine of one complex-number text argument as
	/// complex-number text.
	/// </summary>
	internal class UltraCalcFunctionImSin : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase
		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue argument = numberStack.Pop();
			// Errors from the argument are returned as they are, before any parsing.
			if (argument.IsError) return argument;

			string complexNumString = argument.ToString();
			// The argument is converted to text and parsed with the evaluation culture; a bare
			// number parses as a complex number with zero imaginary part.
			UltraCalcFunctionComplex.ComplexNumber complexNum = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumString);
			if (!complexNum.IsValid)
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			UltraCalcFunctionComplex.ComplexNumber result = complexNum.Sin();

			// An invalid result, such as one that overflows, is turned into #NUM! instead of being
			// written out as text.
			if (!result.IsValid)
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result.ToString());
		}



		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "imsin"; }
		}

		/// <summary>
		/// Gets the minimum number of arguments that the function receives. If the function receives fewer
		/// arguments a FunctionArgumentException will be thrown.
		/// </summary>
		/// <value>
		/// The minimum number of arguments.
		/// </value>
		public override int MinArgs
		{
			get { return 1; }
		}
		/// <summary>
		/// Gets the maximum number of arguments that the function receives. If the function receives more
		/// arguments a FunctionArgumentException will be thrown.
		/// </summary>
		/// <value>
		/// The maximum number of arguments.
		/// </value>
		public override int MaxArgs
		{
			get { return 1; }
		}

		/// <summary>
		/// Gets whether the specified parameter allows the intermediate result array value.
		/// </summary>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <param name="isCreatedFromRegionReference">True if the IntermediateResultArray is created from Region reference.</param>
		/// <returns>True if the parameter at the specified index allows the intermediate result array value (i.e. if the IntermediateResultArray should be passed as-is to the CalcValueStack); or false if the intermediate result array value should be retrieved via IntermediateResultArray.GetValue before being added to the ValueStack.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// A value built from a region reference is resolved to a single value first; other
			// intermediate arrays are passed through.
			return !isCreatedFromRegionReference;
		}

		#endregion
	}
}
