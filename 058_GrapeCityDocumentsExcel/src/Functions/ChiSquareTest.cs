/*
 * Implements CHITEST and CHISQ.TEST. Observed and expected ranges must have the same shape, or the
 * result is #N/A. Degrees of freedom are (columns−1)·(rows−1), or one less than the length of a
 * single row or column, and a 1×1 pair gives #N/A. Both ranges are walked in step to sum
 * (observed−expected)²/expected, and that sum goes to ChiSquareRightTail.RightTailProbability.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class ChiSquareTest : NumberFunction
	{
		public ChiSquareTest() : base(new string[] { "CHITEST", "CHISQ.TEST" })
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
			ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { m1, m2 });
			int nDF;
			int m = m1.ColumnCount;
			int n = m1.RowCount;

			if (m != m2.ColumnCount || n != m2.RowCount)
			{
				context.Error = CalcError.NA;
				return 0.0;
			}

			if (m > 1 && n > 1)
				nDF = (m - 1) * (n - 1);
			else if (m > 1 && n == 1)
				nDF = m - 1;
			else if (m == 1 && n > 1)
				nDF = n - 1;
			else
			{
				context.Error = CalcError.NA;
				return 0.0;
			}
			double fSum = 0.0;
			m1.Reset();
			m2.Reset();

			// Iteration stops when either range runs out. An error value in either cell ends the
			// call with that error, a failed number conversion gives #NUM!, and an expected value
			// of 0 gives #DIV/0!.
			while (m1.IsNumericValue() && m2.IsNumericValue())
			{
				var val1 = m1.GetValue();
				var val2 = m2.GetValue();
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

				double f1, f2;
				var error = context.Error;
				if (NumericExtensions.TryGetDouble(ref error, m1, out f1) == false
					|| NumericExtensions.TryGetDouble(ref error, m2, out f2) == false)
				{
					context.Error = CalcError.Num;
					return 0;
				}
				context.Error = error;

				if (f2 == 0.0)
				{
					context.Error = CalcError.Div0;
					return 0;
				}

				fSum += (f1 - f2) * (f1 - f2) / f2;
			}

			{
				var error = context.Error;
				var v = ChiSquareRightTail.RightTailProbability(ref error, fSum, nDF);
				context.Error = error;
				return v;
			}
		}
	}
}
