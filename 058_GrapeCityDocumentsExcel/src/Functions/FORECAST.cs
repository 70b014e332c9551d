/*
 * Implements FORECAST and FORECAST.LINEAR. It fits a least-squares line to the pairs from the
 * second and third arguments and evaluates that line at the first argument. Null ranges and ranges
 * failing the AllMatchCriterion check give #VALUE!, as does a first argument that cannot be
 * converted to a number. Ranges failing AllNonBlank give #DIV/0!, and ranges with different cell
 * counts give #N/A.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class Forecast : NumberFunction
	{
		public Forecast() : base(new string[] { "FORECAST", "FORECAST.LINEAR" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
			});

			IsRangeResult = true;
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double x, y1;
			double sumx = 0.0, sumx2 = 0.0;
			double meanx, meany;
			double b;
			double a;
			double fCount = 0.0;
			double sumy = 0.0;
			double sumxy = 0.0;

			double valX = args.GetNumberAt(context, 0);
			CalcReferenceBase c1 = args.EvaluateAt(context, 1);
			CalcReferenceBase c2 = args.EvaluateAt(context, 2);

			if (FunctionHelpers.AnyNull(new CalcReferenceBase[] { c2, c1 }))
			{
				context.Error = CalcError.Value;
				return 0.0;
			}

			if (!FunctionHelpers.AllMatchCriterion(0, CriteriaTypeFlags.Number, CompareOp.GreaterThan, new CalcReferenceBase[] { c2, c1 }))
			{
				context.Error = CalcError.Value;
				return 0.0;
			}

			if (!FunctionHelpers.IsConvertibleToNumber(args.EvaluateAt(context, 0)))
			{
				context.Error = CalcError.Value;
				return 0.0;
			}

			if (!FunctionHelpers.AllNonBlank(new CalcReferenceBase[] { c2, c1 }))
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}

			if (c1.CountCells(CriteriaTypeFlags.All) != c2.CountCells(CriteriaTypeFlags.All))
			{
				context.Error = CalcError.NA;
				return 0.0;
			}

			c1.CountCells(CriteriaTypeFlags.All);

			c1.Reset();
			c2.Reset();

			// c1 values go into sumx and c2 values into sumy. sumx2 squares the c2 value and sumxy
			// multiplies the pair, so c2 acts as the independent variable. Only positions where
			// both are numbers count, and an error cell ends the call with its error.
			while (c1.IsNumericValue() && c2.IsNumericValue())
			{
				if (c1.ValueCategory == ValueKind2.Number && c2.ValueCategory == ValueKind2.Number)
				{
					x = c1.NumberValue;
					y1 = c2.NumberValue;
					sumx += x;
					sumy += y1;
					sumx2 += y1 * y1;
					sumxy += y1 * x;
					fCount++;
				}
				else
				{
					if (c1.ValueCategory == ValueKind2.Error)
					{
						context.Error = c1.ErrorValue;
						return 0.0;
					}
					else if (c2.ValueCategory == ValueKind2.Error)
					{
						context.Error = c2.ErrorValue;
						return 0.0;
					}
				}
			}

			if (fCount == 0)
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}

			// No pairs, or c2 values that are all equal, give #DIV/0!.
			if (fCount * sumx2 - sumy * sumy == 0)
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}

			// The slope is b = (nΣc1c2 − Σc1Σc2)/(nΣc2² − (Σc2)²) and the intercept is mean(c1) −
			// b·mean(c2). Example: c2 1,2,3 and c1 2,4,6 give b = (84 − 72)/(42 − 36) = 2 and a =
			// 0, so x 4 forecasts 8.
			b = (fCount * sumxy - sumy * sumx) / (fCount * sumx2 - sumy * sumy);
			meanx = sumx / fCount;
			meany = sumy / fCount;
			a = meanx - b * (meany);
			return a + b * (valX);
		}
	}
}
