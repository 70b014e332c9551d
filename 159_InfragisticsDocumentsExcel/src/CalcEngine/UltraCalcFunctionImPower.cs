using System.Linq;
using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function IMPOWER(inumber, number): raises a complex number given as text to a real
	/// power.
	/// </summary>
	internal class UltraCalcFunctionImPower : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// Arguments come off the stack in reverse order, so the power is popped before the
			// complex number.
			ExcelCalcValue argument = numberStack.Pop();
			// An error in the power is rebuilt as a fresh error value, while an error in the
			// complex number below is returned as-is.
			if (argument.IsError) return new ExcelCalcValue(argument.ToErrorValue());

			// The power is a plain double; it is never parsed as a complex number.
			double power = argument.ToDouble();

			argument = numberStack.Pop();
			if (argument.IsError) return argument;

			string complexNumString = argument.ToString();
			UltraCalcFunctionComplex.ComplexNumber complexNum = new UltraCalcFunctionComplex.ComplexNumber(numberStack.Culture, complexNumString);

			// The power is converted before the complex text is checked, so a bad power wins over
			// bad complex text.
			if (!complexNum.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			UltraCalcFunctionComplex.ComplexNumber result = complexNum.Power(power);

			// An invalid power result, such as overflow, becomes #NUM!.
			if (!result.IsValid) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result.ToString());
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "impower"; }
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
			get { return 2; }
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
			get { return 2; }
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
