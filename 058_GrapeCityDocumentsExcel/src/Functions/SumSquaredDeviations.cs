/*
 * Implements DEVSQ. Once Count2.CountValues finds at least one value, a first pass over every
 * argument sums the numbers to get the mean. A second pass re-evaluates each argument and adds
 * each number's squared distance from that mean. Both passes must classify arguments the same way,
 * so that the mean and the squares cover the same numbers.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class SumSquaredDeviations : NumberFunction
	{
		public SumSquaredDeviations() : base(new string[] { "DEVSQ" })
		{
			VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value,
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			// With no arguments, an ArgumentException is thrown rather than a calculation error
			// being set.
			ArgumentReader funcArgs = args.SliceFrom(0);
			if (funcArgs == null || funcArgs.Count < 1)
			{
				throw new System.ArgumentException("trials");
			}
			var op1 = args.EvaluateFrom(context, 0);
			if (context.Error != CalcError.None)
				return 0.0;

			// COUNT's rules decide whether any value exists, and a count of zero gives #NUM!.
			if (Count2.CountValues(context, op1) == 0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}

			// You can calculate the deviations squared by using the following formulas,
			double fSum = 0.0, fRes;
			double fVal, fMeanValue;
			int n;
			n = 0;

			for (int i = 0; i < funcArgs.Count; i++)
			{
				CalcReferenceBase m = funcArgs.EvaluateAt(context, i);
				if (m != null)
				{
					// A single area contributes each of its number cells and stops at an error
					// cell. A reference that is not a single area contributes only when its value
					// is a number. Any other operand must convert to a number, or its conversion
					// error ends the call.
					if (m.HasSingleArea)
					{
						m.Reset();
						while (m.IsNumericValue())
						{
							if (m.ValueCategory == ValueKind2.Number)
							{
								fSum += m.NumberValue;
								n++;
							}
							else if (m.ValueCategory == ValueKind2.Error)
							{
								context.Error = m.ErrorValue;
								return 0;
							}
						}
					}
					else if (m.RefKind == ReferenceKind2.Reference)
					{
						if (m.ValueCategory == ValueKind2.Number)
						{
							fSum += m.NumberValue;
							n++;
						}
					}
					else
					{
						var error = context.Error;
						if (!NumericExtensions.TryGetDouble(ref error, m, out fVal))
						{
							context.Error = error;
							return 0.0;
						}
						context.Error = error;
						fSum += fVal;
						n++;
					}
				}
			}

			// Example: 2, 4 and 9 give mean 5, and squared deviations 9 + 1 + 16 = 26.
			fMeanValue = fSum / n;
			fRes = 0.0;

			for (int i = 0; i < funcArgs.Count; i++)
			{
				CalcReferenceBase m = funcArgs.EvaluateAt(context, i);
				if (m != null)
				{
					if (m.HasSingleArea)
					{
						m.Reset();
						// Error cells need no check here, because the first pass already returned
						// on any error cell.
						while (m.IsNumericValue())
						{
							if (m.ValueCategory == ValueKind2.Number)
							{
								fRes += (m.NumberValue - fMeanValue) * (m.NumberValue - fMeanValue);
							}
						}
					}
					else if (m.RefKind == ReferenceKind2.Reference)
					{
						if (m.ValueCategory == ValueKind2.Number)
						{
							fRes += (m.NumberValue - fMeanValue) * (m.NumberValue - fMeanValue);
						}
					}
					else
					{
						var error = context.Error;
						if (!NumericExtensions.TryGetDouble(ref error, m, out fVal))
						{
							context.Error = error;
							return 0.0;
						}
						context.Error = error;
						fRes += (fVal - fMeanValue) * (fVal - fMeanValue);
					}
				}
			}

			return fRes;
		}
	}
}
