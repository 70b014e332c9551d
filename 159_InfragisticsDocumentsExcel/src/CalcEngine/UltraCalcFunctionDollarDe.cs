using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function DOLLARDE(fractional, fraction): reads the digits after the point as a
	/// numerator over the fraction, e.g. 1.02 with 16 gives 1.125.
	/// </summary>
	internal class UltraCalcFunctionDollarDe : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// The fraction is the second argument, so it is popped first.
			ExcelCalcValue component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal fractionalComponent = component.ToDecimal();
			if (fractionalComponent < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			// Fractions below 1 truncate to 0 and give #DIV/0!; negative fractions have already
			// given #NUM!.
			int denominator = (int)fractionalComponent;
			if (denominator == 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			double value = component.ToDouble();
			// The whole part is kept as-is and only the part after the point is converted, with
			// the same sign.
			double wholeComponent = MathUtilities.Truncate(value);
			double decimalComponent = value - wholeComponent;

			// Example: 0.02 / 16 = 0.00125, then times 100 = 0.125, giving 1.125.
			decimalComponent /= denominator;

			// Get the closest power od ten that is higher than the denominator, multiply the decimal component and then divide the value to bring it into the expected range
			double pow10 = UltraCalcFunctionDollarFr.CalculateBase(denominator);
			decimalComponent *= pow10;

			return new ExcelCalcValue(wholeComponent + decimalComponent);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "dollarde"; }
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
		#endregion
	}
}
