/*
 * Implements COUNTA. Every argument is evaluated, and CountValues adds up how many values are
 * present.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class CountA : NumberFunction
	{
		public CountA() : base(new string[] { "COUNTA" })
		{
			VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value,
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			return CountA.CountValues(context, args.EvaluateFrom(context, 0));
		}

		/// <summary>
		/// Clears any pending error before counting. A null operand counts as one value. A constant
		/// operand counts with all type flags. A reference counts numbers, empty and non-empty
		/// text, logicals, errors and user-defined values. A null array gives 0.
		/// </summary>
		public static double CountValues(EvalContext context, CalcReferenceBase[] operands)
		{
			if (context.Error != CalcError.None)
				context.ResetError();
			if (operands == null)
				return 0;

			int nResult = 0;
			var requiredTypes = CriteriaTypeFlags.Number | CriteriaTypeFlags.EmptyText
				| CriteriaTypeFlags.NonEmptyText | CriteriaTypeFlags.Logical
				| CriteriaTypeFlags.Error | CriteriaTypeFlags.UserDefined;
			for (int i = 0; i < operands.Length; i++)
			{
				if (operands[i] == null)
				{
					nResult++;
					continue;
				}

				nResult += operands[i].CountCells((operands[i].RefKind == ReferenceKind2.Const)
					? CriteriaTypeFlags.All : requiredTypes);
			}

			return nResult;
		}
	}
}
