using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function FACT: factorial of one non-negative number, with fractional parts dropped.
	/// </summary>
	internal class UltraCalcFunctionFact : BuiltInFunctionBase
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

			// Negatives and values beyond the int range are refused; 3.9 is truncated to 3 and gives 6.
			if (component.ToDouble() > int.MaxValue) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));
			decimal decimalValue = component.ToDecimal();
			if (decimalValue < 0) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			double result = Factorial((int)decimalValue);
			// A double overflows to infinity above 170!, and that is reported as #NUM!.
			if (System.Double.IsInfinity(result)) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "fact"; }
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
		#endregion

		/// <summary>
		/// Multiplies number, number-step, ... down to 2; step 2 gives the double factorial, e.g. 7
		/// gives 7*5*3 = 105 and 6 gives 6*4*2 = 48.
		/// </summary>
		internal static double Factorial(int number, int step = 1)
		{
			// 0 is treated as 1 so that 0! and 0!! both give 1; negative input also gives 1
			// because the loop does not run.
			if (number == 0)
				number = 1;

			double result = 1;
			for (int i = number; i > 1; i -= step)
				result *= i;

			return result;
		}

		protected internal override bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
		{
			// Every intermediate array is accepted here, including ones from region references.
			return true;
        }
	}
}
