namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function COMBINA: count of ways to choose with repetition, arguments truncated to
	/// integers.
	/// </summary>
	internal class UltraCalcFunctionCombina : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			ExcelCalcValue component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal numberChosen = component.ToDecimal();
			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal number = component.ToDecimal();
			int numberChosenV2 = (int)numberChosen;
			int numberV2 = (int)number;
			// Choosing at least one item from nothing is refused; COMBINA(0,0) goes through and
			// gives 1.
			if (number < 0 || numberChosen < 0 || (numberV2 == 0 && numberChosenV2 > 0)) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			// Passing true makes the helper use C(number+chosen-1, chosen).
			double result = UltraCalcFunctionCombin.Combinations(numberV2, numberChosenV2, true);
			if (double.IsNaN(result))
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result);
		}
		#endregion

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "combina"; }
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
	}
}
