using System;
using Infragistics.Documents.Excel.Serialization.OPC;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function DOLLARFR(decimal, fraction): rewrites the decimal part of a price as
	/// numerator digits after the point, e.g. 1.125 with 16 gives 1.02.
	/// </summary>
	internal class UltraCalcFunctionDollarFr : BuiltInFunctionBase
	{
		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{
			// The fraction argument is popped first because it is the last one in the formula.
			ExcelCalcValue component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal fractionalComponent = component.ToDecimal();
			if (fractionalComponent < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			// The fraction is truncated toward zero, so 16.9 is used as 16, and values between 0
			// and 1 become 0 and give #DIV/0!.
			int denominator = (int)fractionalComponent;
			if (denominator == 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			double value = component.ToDouble();
			// Truncation keeps the sign on both parts, so -1.125 splits into -1 and -0.125.
			double wholeComponent = MathUtilities.Truncate(value);
			double decimalComponent = value - wholeComponent;

			// Example: 0.125 * 16 = 2 sixteenths, then 2 / 100 = 0.02, giving 1.02.
			decimalComponent *= denominator;

			// Get the closest power od ten that is higher than the denominator, multiply the decimal component and then divide the value to bring it into the expected range
			double pow10 = CalculateBase(denominator);
			decimalComponent /= pow10;

			return new ExcelCalcValue(wholeComponent + decimalComponent);
		}

		/// <summary>
		/// Returns the smallest power of ten not less than the denominator: 16 gives 100, 8 gives
		/// 10, 10 gives 10, 1 gives 1.
		/// </summary>
		internal static double CalculateBase(int denominator)
		{
			// Rounding the log can undershoot (log10(16) rounds to 1), which the next check
			// corrects by one more factor of ten.
			double log10 = System.Math.Round(System.Math.Log10(denominator));
			double pow10 = System.Math.Pow(10, log10);
			if (pow10 < denominator)
				pow10 *= 10;

			// Rounding removes floating error from Math.Pow so the divisor is an exact power of
			// ten.
			return System.Math.Round(pow10, 0);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "dollarfr"; }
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
