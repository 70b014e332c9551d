using System;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function N: turns one value into a number, giving 0 for anything that is not
	/// numeric.
	/// </summary>
	internal class UltraCalcFunctionN : BuiltInFunctionBase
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
			// Errors are the only input that does not become a number.
			if (argument.IsError) return new ExcelCalcValue(argument.ToErrorValue());

			double result;
			// Booleans are checked before the resolved value so TRUE gives 1 and FALSE gives 0.
			if (argument.IsBoolean)
			{
				result = argument.ToBoolean() ? 1 : 0;
				return new ExcelCalcValue(result);
			}

			object value = argument.GetResolvedValue();
			// Dates are returned as dates rather than as their serial numbers.
			if (value is DateTime)
				return new ExcelCalcValue((DateTime)value);
			else if (value is string)
				return new ExcelCalcValue(0);

			// Any other value that can become a double is returned as that number; anything else,
			// such as an empty value that fails conversion, gives 0.
			if (argument.ToDouble(out result))
				return new ExcelCalcValue(result);

			return new ExcelCalcValue(0);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "n"; }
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
			return !isCreatedFromRegionReference;
		}
		#endregion
	}
}
