using System;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function LCM: least common multiple of one or more non-negative integers, with
	/// ranges and arrays expanded into their values.
	/// </summary>
	internal class UltraCalcFunctionLcm : BuiltInFunctionBase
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
			// The first value is read without an error check and is cut to an int before the sign
			// test.
			long lcm = arguments[0].ToInt();

			if (lcm < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			// A single argument is returned as its own LCM.
			if (arguments.Length == 1) 
				return new ExcelCalcValue(lcm);
			int number;
			ExcelCalcValue argument;
			for (int i = 1; i < arguments.Length; i++)
			{
				argument = arguments[i];

				if (argument.IsError) return new ExcelCalcValue(argument.ToErrorValue());

				number = argument.ToInt();
				if (number < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

				// Folding pairwise gives lcm(a,b,c) = lcm(lcm(a,b),c); once a zero is met, every
				// later step stays 0.
				lcm = LCM(lcm, number);
			}

			return new ExcelCalcValue(lcm);
		}

		/// <summary>
		/// Gets whether the specified parameter is possibly an enumerable value (i.e. it may or may not contain other values within it, for example: Cell, Range, or/andArray)
		/// </summary>
		/// <remarks>Basically, if this is true, enumerables' values are not incremented, left as is, or when the reference is removed, an explicit intersection occurs.</remarks>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <returns>True if this function does NOT require resolved references(i.e. it does not need the cells' values); false if this function uses the references directly.</returns>
		public override bool CanParameterBeEnumerable(int parameterIndex)
		{
			// Any parameter can be a range or array, so the full list of values is taken.
			return true;
		}
		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "lcm"; }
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
		/// lcm(a,b) = a*b / renlabex(a,b), e.g. 4 and 6 give 24/2 = 12; both zero returns 0 so the
		/// division by zero is not reached.
		/// </summary>
		internal static long LCM(long num1, long num2)
		{
			if (num1 == 0 && num2 == 0)
				return 0;

			// One input is divided before multiplying, so only the result's range limits the inputs
			// that can be combined.
			return (num1 / UltraCalcFunctionRenlabex.RENLABEX(num1, num2)) * num2;
		}

		/// <summary>
		/// Gets whether the specified parameter allows the intermediate result array value.
		/// </summary>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <param name="isCreatedFromRegionReference">True if the IntermediateResultArray is created from Region reference.</param>
		/// <returns>True if the parameter at the specified index allows the intermediate result array value (i.e. if the IntermediateResultArray should be passed as-is to the CalcValueStack); or false if the intermediate result array value should be retrieved via IntermediateResultArray.GetValue before being added to the ValueStack.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// Values built from region references are resolved before evaluation and are not
			// passed as intermediate arrays.
			return !isCreatedFromRegionReference;
		}
	}
}
