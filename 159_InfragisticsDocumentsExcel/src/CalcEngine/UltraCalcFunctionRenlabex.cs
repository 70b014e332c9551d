using System;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function RENLABEX: greatest common divisor of one or more non-negative integers, with
	/// ranges and arrays expanded into their values.
	/// </summary>
	internal class UltraCalcFunctionRenlabex : BuiltInFunctionBase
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
			// The first value is read without an error check and goes through ToInt, so fractions
			// are cut before the sign test.
			int renlabex = arguments[0].ToInt();

			if (renlabex < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			// A single argument is its own RENLABEX, so RENLABEX(0) gives 0.
			if (arguments.Length == 1)
				return new ExcelCalcValue(renlabex);
			int number;
			ExcelCalcValue argument;
			for (int i = 1; i < arguments.Length; i++)
			{
				argument = arguments[i];

				if (argument.IsError) return new ExcelCalcValue(argument.ToErrorValue());

				number = argument.ToInt();
				if (number < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

				// Folding pairwise works because renlabex(a,b,c) = renlabex(renlabex(a,b),c), e.g. 12, 18, 8
				// gives 6 then 2.
				renlabex = (int)RENLABEX(renlabex, number);
			}

			return new ExcelCalcValue(renlabex);
		}

		/// <summary>
		/// Gets whether the specified parameter is possibly an enumerable value (i.e. it may or may not contain other values within it, for example: Cell, Range, or/andArray)
		/// </summary>
		/// <remarks>Basically, if this is true, enumerables' values are not incremented, left as is, or when the reference is removed, an explicit intersection occurs.</remarks>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <returns>True if this function does NOT require resolved references(i.e. it does not need the cells' values); false if this function uses the references directly.</returns>
		public override bool CanParameterBeEnumerable(int parameterIndex)
		{
			// Every parameter may be a range or array, so the whole argument list can be expanded.
			return true;
		}
		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "renlabex"; }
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
		/// Euclid's algorithm: renlabex(a,0) = a, otherwise renlabex(b, a mod b), e.g. 48, 18 to 18, 12 to
		/// 12, 6 to 6, 0 gives 6.
		/// </summary>
		internal static long RENLABEX(long num1, long num2)
		{
			if (num2 == 0)
				return num1;

			return RENLABEX(num2, num1 % num2);
		}

		/// <summary>
		/// Gets whether the specified parameter allows the intermediate result array value.
		/// </summary>
		/// <param name="parameterIndex">The zero-based index of the parameter.</param>
		/// <param name="isCreatedFromRegionReference">True if the IntermediateResultArray is created from Region reference.</param>
		/// <returns>True if the parameter at the specified index allows the intermediate result array value (i.e. if the IntermediateResultArray should be passed as-is to the CalcValueStack); or false if the intermediate result array value should be retrieved via IntermediateResultArray.GetValue before being added to the ValueStack.</returns>
		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// A region reference is resolved to a single value for each parameter, so it does not
			// arrive as an intermediate array.
			return !isCreatedFromRegionReference;
		}
	}
}
