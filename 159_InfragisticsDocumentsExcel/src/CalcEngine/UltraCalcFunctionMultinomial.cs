using System;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function MULTINOMIAL: (a1+...+ak)! / (a1!...ak!) over all given values, with ranges
	/// and arrays expanded.
	/// </summary>
	internal class UltraCalcFunctionMultinomial : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue[] arguments = GetArguments(numberStack, argumentCount, true);
			int numbersSum = 0;
			double denominator = 1;

			for (int i = 0; i < arguments.Length; i++)
			{
				ExcelCalcValue argument = arguments[i];

				if (argument.IsError) return new ExcelCalcValue(argument.ToErrorValue());

				// Each value is cut to an int and must be non-negative, else #NUM!.
				int ai = argument.ToInt();
				if (ai < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

				numbersSum += ai;
				// Zeros contribute 0! = 1, so they leave the result unchanged.
				denominator *= UltraCalcFunctionFact.Factorial(ai);
			}

			// Example: 2, 3, 4 gives 9! / (2!*3!*4!) = 362880 / 288 = 1260.
			return new ExcelCalcValue(UltraCalcFunctionFact.Factorial(numbersSum) / denominator);
		}

		/// <summary>
		/// Gets whether the specified parameter is possibly an enumerable value (i.e. it may or may not contain other values within it, for example: Cell, Range, or/andArray)
		/// </summary>
		/// <remarks>Basically, if this is true, enumerables' values are not incremented, left as is, or when the reference is removed, an explicit intersection occurs.</remarks>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <returns>True if this function does NOT require resolved references(i.e. it does not need the cells' values); false if this function uses the references directly.</returns>
		public override bool CanParameterBeEnumerable(int parameterIndex)
		{
			// Any parameter can be a range or array, so all its cells count as separate terms.
			return true;
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "multinomial"; }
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
			get { return int.MaxValue; }
		}
		#endregion

		/// <summary>
		/// Gets whether the specified parameter allows the intermediate result array value.
		/// </summary>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <param name="isCreatedFromRegionReference">True if the IntermediateResultArray is created from Region reference.</param>
		/// <returns>True if the parameter at the specified index allows the intermediate result array value (i.e. if the IntermediateResultArray should be passed as-is to the CalcValueStack); or false if the intermediate result array value should be retrieved via IntermediateResultArray.GetValue before being added to the ValueStack.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// Values built from region references are reduced to a single value, while other
			// intermediate arrays are passed through.
			return !isCreatedFromRegionReference;
		}
	}
}
