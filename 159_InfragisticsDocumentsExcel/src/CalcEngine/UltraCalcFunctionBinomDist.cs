using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function BINOMDIST(number_s, trials, probability, cumulative).
	/// </summary>
	internal class UltraCalcFunctionBinomDist : BuiltInFunctionBase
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

			// The cumulative flag is the last argument, so it is popped first.
			bool cumulative = component.ToBoolean();

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			double probability = component.ToDouble();

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			// Trials and successes are truncated toward zero before range checks.
			int trials = (int)component.ToDecimal();

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			int number = (int)component.ToDecimal();

			// Cumulative sums from 0 to number; otherwise the range is just number itself.
			return BinomDist(trials, probability, cumulative ? 0 : number, number);
		}

		/// <summary>
		/// Returns the probability of between numberLower and numberUpper successes inclusive, or
		/// #NUM! for bad ranges or a probability outside 0..1.
		/// </summary>
		internal static ExcelCalcValue BinomDist(int trials, double probability, int numberLower, int numberUpper)
		{
			if (numberLower < 0 ||
				numberLower > trials ||
				probability < 0 ||
				probability > 1 ||
				numberLower > numberUpper ||
				numberUpper > trials)
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			double result = 0;
			// At 1030 or more trials the direct sum would overflow the factorials, so masses are
			// built relative to the mode instead.
			if (trials >= 1030)
			{
				//Algorithm according to: http://arxiv.org/pdf/1303.6124v1.pdf

				/****************************************
				 *            Intializations            * 
				 ***************************************/

				// the tolerance is set to 10^-12 as a default
				double tolerance = Math.Pow(10.0, -12.0);

				// We store the cumulative unnormalised masses in g_k, and the sum of all our unnormalised masses in T
				double g_k = 0.0, T = 0.0;

				/****************************************
				 *        Initialise the function       * 
				 ***************************************/
				int lower = numberLower;
				int upper = numberUpper;
				int n = trials;
				double psf = probability;
				// Starting at m = floor(n*p) keeps the first unnormalised mass, 1, at the largest
				// term, so all others stay below it.
				int m = (int)(n * psf);

				g_k += 1;
				if (lower <= m && m <= upper)
					T += 1;

				double p_k = 1.0;
				bool done = false;
				for (int k = m + 1; !done && k <= n; ++k)
				{
					// Ratio of neighbouring masses: f(k)/f(k-1) = (n-k+1)p / (k(1-p)).
					double ff = (p_k * (n - k + 1) * psf) / (k * (1.0 - psf));
					g_k += ff;

					if (lower <= k && k <= upper)
						T += ff;

					// Once a term falls below the tolerance the remaining tail is dropped.
					if (ff <= tolerance)
						done = true;

					p_k = ff;
				}

				p_k = 1.0;
				done = false;
				for (int k = m - 1; !done && k >= 0; --k)
				{
					// Going left the ratio is f(k)/f(k+1) = (k+1)(1-p) / ((n-k)p).
					double ff = (p_k * (k + 1) * (1.0 - psf)) / ((n - k) * psf);
					g_k += ff;

					if (lower <= k && k <= upper)
						T += ff;

					if (ff <= tolerance)
						done = true;

					p_k = ff;
				}

				// Dividing by the total of all computed masses normalises the selected part to a
				// probability.
				result = T / g_k;
			}
			else
			{
				// Summing stops early once a term turns NaN.
				for (int i = numberLower; i <= numberUpper && !double.IsNaN(result); i++)
					result += BinomialProbabilityMass(i, trials, probability);
			}


			if (double.IsNaN(result))
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			return new ExcelCalcValue(result);
		}


		/// <summary>
		/// C(trials, number) * p^number * (1-p)^(trials-number); for example 3 trials at 0.5 with 1
		/// success gives 3 * 0.5 * 0.25 = 0.375.
		/// </summary>
		internal static double BinomialProbabilityMass(int number, int trials, double probability)
		{
			return UltraCalcFunctionCombin.Combinations(trials, number, false) * Math.Pow(probability, number) * Math.Pow(1.0 - probability, trials - number);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "binomdist"; }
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
			get { return 4; }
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
			get { return 4; }
		}
		#endregion
	}
}
