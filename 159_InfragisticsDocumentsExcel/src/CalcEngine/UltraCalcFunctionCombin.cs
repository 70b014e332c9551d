using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function COMBIN(number, number_chosen): count of ways to choose without repetition,
	/// both arguments truncated to integers.
	/// </summary>
	internal class UltraCalcFunctionCombin : BuiltInFunctionBase
	{

		#region Overrides of CalcFunctionBase

		/// <summary>
		/// Performs the evaluation of the function.
		/// </summary>
		/// <param name="numberStack">Contains the data that will be used during the evaluation.</param>
		/// <param name="argumentCount">The number of parameters that the function will use.</param>
		protected override ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount)
		{

            // NumberChosen <= Number
            ExcelCalcValue component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal numberChosen = component.ToDecimal();
			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			decimal number = component.ToDecimal();
			// Checks use the truncated values, so COMBIN(4.9, 4.5) is taken as COMBIN(4, 4) = 1.
			int numberChosenV2 = (int)numberChosen;
			int numberV2 = (int)number;
			if (number < 0 || numberChosen < 0 || ((numberV2 < numberChosenV2))) return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			// NaN only comes from the large-number path when chosen exceeds number.
			double result = Combinations(numberV2, numberChosenV2, false);
			if (double.IsNaN(result))
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result);
		}
		#endregion

		/// <summary>
		/// With repetitions the count becomes C(n+k-1, k), e.g. n=3, k=2 gives C(4,2) = 6.
		/// </summary>
		internal static double Combinations(int number, int numberChosen, bool withRepetitions)
		{
			if (withRepetitions)
				number = number + numberChosen - 1;

			// 170 is the largest n whose factorial fits in a double, so up to there the plain
			// factorial ratio is used.
			if (number <= 170)
			{
				double top = UltraCalcFunctionFact.Factorial(number);
				double mid = UltraCalcFunctionFact.Factorial(numberChosen);
				double bottom = UltraCalcFunctionFact.Factorial(number - numberChosen); //n-k!
				return top / (mid * bottom);
			}

			return LargeCombinations(number, numberChosen);
		}

        // (n!)/k!(n-k)!
        private static double LargeCombinations(int n, int k)
		{
			// Here k > n gives NaN, which callers turn into #NUM!.
			if (k > n)
				return Double.NaN;

			// The stacks are per-thread and reused across calls, so they are cleared on entry
			// instead of reallocated.
			if (_tempKs == null)
				_tempKs = new Stack<int>();
			else
				_tempKs.Clear();

			if (_tempNs == null)
				_tempNs = new Stack<int>();
			else
				_tempNs.Clear();

			double result = 1;//(n!)/k!(n-k)!

			while (k > 0)
			{
				// C(n,k) = C(n,n-k); using the smaller k keeps the number of pushed pairs low.
				// After each step k and n both drop, so this can fire again.
				if (k > n / 2)//this minimizes the number of elements that can get too big
				{
					k = n - k;
					continue;
				}

				//save it so it can be used in reverse order later
				_tempKs.Push(k);
				_tempNs.Push(n);

				n--;
				k--;
			}

			while (_tempNs.Count > 0)
			{
				int topN = _tempNs.Pop();
				int bottomN = _tempKs.Pop();
				// Popping in reverse builds C(1,1), C(2,2)... upward so every partial result is
				// itself a binomial coefficient, e.g. C(5,2): 1*4/1 = 4, then 4*5/2 = 10.
				result = (topN * result) / bottomN;
			}
			return result;
		}
		[ThreadStatic]
		private static Stack<int> _tempKs;

		[ThreadStatic]
		private static Stack<int> _tempNs;

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "combin"; }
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
