/*
 * Implements COUNTIF. The first argument must be exactly one area of a reference: no areas gives
 * #NULL!, and more areas or a non-reference gives #VALUE!. The criterion is parsed into a compare
 * operator and a value, and CountMatches counts the cells that meet it.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class CountIf : NumberFunction
	{
		public CountIf() : base(new string[] { "COUNTIF" })
		{
			FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Element),
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			var matrix1 = args.EvaluateAt(context, 0);
			if (context.Error != CalcError.None)
				return 0.0;

			if (matrix1.AreaCount == 0)
			{
				context.Error = CalcError.Null;
				return 0.0;
			}

			if (matrix1.AreaCount > 1 || matrix1.RefKind != ReferenceKind2.Reference)
			{
				context.Error = CalcError.Value;
				return 0.0;
			}

			context.ResetError();

			CalcValue item2 = args.GetScalarAt(context, 1);
			// An error in the criterion is kept as an error value to match against rather than
			// failing the call. #N/A is the exception: it returns 0 and leaves the error set.
			if (context.Error != CalcError.None)
			{
				if (context.IsNotAvailable)
					return 0.0;
				item2.ErrorValue = context.Error;
				context.ResetError();
			}

			CompareOp cr;
			object ovt1;

			ValueConversion.ParseCriteria(matrix1.Context, item2, out cr, out ovt1, matrix1.Calc, false);

			// Number of matched cells
			CalcError valueError = CalcError.None;

			// valueError reports a problem found while matching. It becomes the call's error, but
			// the count is still returned.
			int nCount = matrix1.CountMatches(ref valueError, cr, ovt1);
			if (valueError != CalcError.None)
				context.Error = valueError;
			return nCount;
		}
	}
}
