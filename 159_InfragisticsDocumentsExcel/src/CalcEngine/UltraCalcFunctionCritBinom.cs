using System;
using System.Linq;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Formula function CRITBINOM(trials, probability, alpha): the least success count whose
	/// cumulative binomial probability reaches alpha.
	/// </summary>
	internal class UltraCalcFunctionCritBinom : BuiltInFunctionBase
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

			double alpha = component.ToDouble();

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			double probability = component.ToDouble();

			component = numberStack.Pop();
			if (component.IsError) return new ExcelCalcValue(component.ToErrorValue());

			int trials = (int)component.ToDecimal();
			// Probability and alpha must be strictly between 0 and 1; trials are truncated and
			// must be non-negative.
			if (trials < 0 || probability <= 0 || probability >= 1 || alpha <= 0 || alpha >= 1)
				return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

			int result = 0;
			
			// Large trial counts use the mode-relative method so no factorial over 170 is needed.
			if (trials >= 1030)
			{
				//Algorithm according to: http://arxiv.org/pdf/1303.6124v1.pdf

				/************************************************
				 *           Initialise the function            * 
				 ***********************************************/
				
				// the tolerance is set to 10^-12 as a default
				double tolerance = Math.Pow(10.0, -12.0);
				
				int n = trials;
				double psf = probability;

				// if alpha <= 0.5, we can initialise our search routine from the right, otherwise we have to go from left to right, starting at 0
				double s,pm1;
				// An approximate normal quantile for alpha is taken so the search starts near the
				// answer.
				if (alpha <= 0.5) {
					// we approximate pm1 using the formulae from "A. J. Vudman: "Probability tables", Vycislitelnaja mathematika, 6, M.-1960" (used in the article) or from the "Handbook of Mathematical Functions"
					s = Math.Sqrt(Math.Log(1.0 / (alpha*alpha)));
					pm1 = -s + (2.515517 + 0.802853*s + 0.010328*s*s) / (1 + 1.432788*s + 0.189269*s*s + 0.001308*s*s*s);
				} else {
					// we approximate pm1 using the formulae from "A. J. Vudman: "Probability tables", Vycisl. matematika, 6, M.-1960" (used in the article) or from the "Handbook of Mathematical Functions"
					s = Math.Sqrt(Math.Log(1.0 / (Math.Pow(1.0-alpha,2))));
					pm1 = s - (2.515517 + 0.802853*s + 0.010328*s*s) / (1 + 1.432788*s + 0.189269*s*s + 0.001308*s*s*s);
				}
				
				// We approximate Mp using Bernoulli's law of large numbers in an effort to reduce the number of terms we have to compute overall
				int j = (int)Math.Floor(n * psf + pm1 * Math.Sqrt(n * psf * (1.0 - psf)));
				// j = max(0,j) and j = min(j,n)
				if (j < 0) j=0;
				else if (j > n) j=n;

				// Initialise the function by finding the mode of the distribution and compute an approximation for our target 
				int m = (int)(n * psf);
				double g_k = 0.0, f_k = 0.0, F_k = 0.0;
				double mean_0 = 0.0, mean_j = 0.0, mean_jm1;

				// Initialise the function using j
				g_k += 1;
				// f_k gathers the mass at j and F_k the mass up to j, both relative to 1 at the
				// mode.
				if (m == j) f_k += 1;
				if (m <= j) F_k += 1;

				double p_k = 1.0;
				bool done = false;
				for (int k = m + 1; !done && k <= n; ++k)
				{
					double ff = (p_k * (n - k + 1) * psf) / (k * (1.0 - psf));
					g_k += ff;

					if (k == j) f_k += ff;
					if (k <= j) F_k += ff;

					if (ff <= tolerance)
						done = true;

					p_k = ff;
				}

				p_k = 1.0;
				done = false;
				for (int k = m - 1; !done && k >= 0; --k)
				{
					double ff = (p_k * (k + 1) * (1.0 - psf)) / ((n - k) * psf);
					g_k += ff;

					if (k == j) f_k += ff;
					if (k <= j) F_k += ff;

					if (ff <= tolerance)
						done = true;

					p_k = ff;
				}

				// do the actual computation
				mean_0   = f_k / g_k;
				mean_j   = F_k / g_k;
				// mean_jm1 is the cumulative probability up to j-1, so the answer is j when it
				// lies below alpha and mean_j reaches alpha.
				mean_jm1 = mean_j - mean_0;

				// we search for the crtitical value by first locating the correct interval
				for (done = false; !done;)
				{
					if ((mean_jm1 < alpha) && (mean_j >= alpha))
					{
						result = j;
						break;
					}
					else if ((mean_jm1 < alpha) && (mean_j < alpha))
					{
						// Moving right, the mass at j+1 comes from the mass at j by the forward
						// ratio, and the cumulative value grows by it.
						double ffuj = (mean_0 * (n - j) * psf) / ((j + 1) * (1.0 - psf));
						mean_jm1 = mean_j;
						mean_j += ffuj;
						mean_0  = ffuj;

						++j;
					}
					else if ((mean_jm1 > alpha) && (mean_j > alpha))
					{
						// Moving left, the current mass is removed and the mass at j-1 is found by
						// the backward ratio.
						double ffdj = (mean_0 * j * (1.0 - psf)) / ((n - j + 1) * psf);
						mean_j   = mean_jm1;
						mean_jm1 -= ffdj;
						mean_0   = ffdj;

						--j;
					}
					else
						break;
				}
			}
			else
			{
				double temp = 0.0;

				// For smaller counts the masses are added from 0 upward; if alpha is never
				// reached, the result ends at trials + 1.
				for (result = 0; result <= trials; result++)
				{
					temp += UltraCalcFunctionBinomDist.BinomialProbabilityMass(result, trials, probability);

					if (temp >= alpha)
						break;
				}
			}

			return new ExcelCalcValue(result);
		}

		/// <summary>
		/// Gets the name of the function (for specifying the function name within the formula)
		/// </summary>
		public override string Name
		{
			get { return "critbinom"; }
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
			get { return 3; }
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
			get { return 3; }
		}
		#endregion
	}
}
