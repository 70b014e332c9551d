/*
 * Implements COVAR and COVARIANCE.P as the population covariance Σ(x−x̄)(y−ȳ)/n. Null arguments
 * give #VALUE!, an error-valued argument returns its error, and
 * CovarianceSampleFunction.ValidateRanges must leave no error. Single-area arguments are walked in
 * step twice: once for the means, then once for the products of deviations. Only positions where
 * both values are numbers are used. Other arguments are read as one number each.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class Covariance : NumberFunction
	{
		public Covariance() : base(new string[] { "COVAR", "COVARIANCE.P" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
			});

			IsRangeResult = true;
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			var m1 = args.EvaluateAt(context, 0);
			var m2 = args.EvaluateAt(context, 1);
			int n = 0;
			double fMeanX, fMeanY;
			double fSumX = 0.0, fSumY = 0.0;
			double fSum = 0.0;
			if (m1 == null || m2 == null)
			{
				context.Error = CalcError.Value;
				return 0.0;
			}
			if (m1.ValueCategory == ValueKind2.Error)
			{
				context.Error = m1.ErrorValue;
				return 0.0;
			}
			if (m2.ValueCategory == ValueKind2.Error)
			{
				context.Error = m2.ErrorValue;
				return 0.0;
			}

			CovarianceSampleFunction.ValidateRanges(m1, m2, context);
			if (context.Error != CalcError.None)
				return 0;

			if (m1.HasSingleArea)
			{
				m1.Reset();
				m2.Reset();
				// Pairs where one side is not a number are skipped. An error in either cell ends
				// the call with that error, and the first argument is checked first.
				while (m1.IsNumericValue() && m2.IsNumericValue())
				{
					var val1 = m1.GetValue();
					var val2 = m2.GetValue();
					if (val1.RawType == ValueKind2.Number && val2.RawType == ValueKind2.Number)
					{
						fSumX += val1.NumberValue;
						fSumY += val2.NumberValue;
						n++;
					}
					else
					{
						if (val1.RawType == ValueKind2.Error)
						{
							context.Error = val1.ErrorValue;
							return 0;
						}
						else if (val2.RawType == ValueKind2.Error)
						{
							context.Error = val2.ErrorValue;
							return 0;
						}
					}
				}
			}
			else
			{
				// A non-single-area argument is read as one scalar pair, so n ends at 1 and the
				// covariance below is 0 for finite input.
				double x, y;
				var error = context.Error;
				if (NumericExtensions.TryGetDouble(ref error, m1, out x) == false
					|| NumericExtensions.TryGetDouble(ref error, m2, out y) == false)
				{
					context.Error = error;
					return 0;
				}
				context.Error = error;
				fSumX += x;
				fSumY += y;
				n++;
			}

			// No numeric pairs gives #DIV/0!.
			if (n == 0)
			{
				context.Error = CalcError.Div0;
				return 0;
			}

			fMeanX = fSumX / n;
			fMeanY = fSumY / n;

			if (m1.HasSingleArea)
			{
				m1.Reset();
				m2.Reset();
				while (m1.IsNumericValue() && m2.IsNumericValue())
				{
					var val1 = m1.GetValue();
					var val2 = m2.GetValue();
					if (val1.RawType == ValueKind2.Number && val2.RawType == ValueKind2.Number)
					{
						fSum += (val1.NumberValue - fMeanX) * (val2.NumberValue - fMeanY);
					}
				}
			}
			else
			{
				double x, y;
				var error = context.Error;
				if (NumericExtensions.TryGetDouble(ref error, m1, out x) == false
					|| NumericExtensions.TryGetDouble(ref error, m2, out y) == false)
				{
					context.Error = error;
					return 0;
				}
				context.Error = error;
				fSum += (x - fMeanX) * (y - fMeanY);
			}

			if (n == 0)
			{
				context.Error = CalcError.Div0;
				return 0;
			}

			// Example: x 1,2,3 and y 2,4,6 give products 2+0+2 = 4, and dividing by n 3 gives ≈
			// 1.333.
			return fSum / n;
		}
	}
}
