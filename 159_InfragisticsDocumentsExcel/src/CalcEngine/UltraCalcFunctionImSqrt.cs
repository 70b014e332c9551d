using System.Linq;
using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function IMSQRT: returns the square root of one complex-number text argument as
	/// complex-number text.
	/// </summary>
	internal class UltraCalcFunctionImSqrt : BuiltInFunctionBase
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
			// An error argument is passed straight back to the caller.
			if (argument.IsError) return argument;

			string complexNumString = argument.ToString();
			// Parsing depends on the evaluation culture, so the same text can fail in one culture
			// and succeed in another.
			UltraCalcFunctionComplex.ComplexNumber complexNum = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumString);

			// Unparseable text gives #NUM! rather than a text or value error.
			if (!complexNum.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			UltraCalcFunctionComplex.ComplexNumber result = complexNum.Sqrt();

			if (!result.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result.ToString());
		}



		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "imsqrt"; }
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
			// Region references are resolved to one value because the complex-number parameter
			// cannot take a range.
			return !isCreatedFromRegionReference;
		}

		#endregion
	}
}
