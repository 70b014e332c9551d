using System.Linq;
using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function IMLOG2: parses one complex-number text argument and returns its base-2
	/// logarithm as complex-number text.
	/// </summary>
	internal class UltraCalcFunctionImLog2 : BuiltInFunctionBase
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
			// An incoming error value is passed through unchanged rather than replaced by #NUM!.
			if (argument.IsError) return argument;

			// The argument is always read as text, so a plain number is parsed by the same
			// complex-number parser as "3+4i".
			string complexNumString = argument.ToString();
			// Parsing uses the evaluation culture, so the decimal separator accepted depends on
			// the workbook's culture.
			UltraCalcFunctionComplex.ComplexNumber complexNum = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumString);

			// Text that does not parse as a complex number gives #NUM!.
			if (!complexNum.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			UltraCalcFunctionComplex.ComplexNumber result = complexNum.Log2();

			// A logarithm that cannot be formed (for example of zero) comes back invalid and is
			// reported as #NUM!.
			if (!result.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result.ToString());
		}



		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "imlog2"; }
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
			// The complex number parameter does not support array reference.
			return !isCreatedFromRegionReference;
		}

		#endregion
	}
}
