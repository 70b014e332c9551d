/*
 * Implements COUNT. CountValues is also used by SumSquaredDeviations to test for any values.
 */
namespace GrapeCity.Documents.Excel.Functions
{
	class Count2 : NumberFunction
	{
		public Count2() : base(new string[] { "COUNT" })
		{
			VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value,
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			return Count2.CountValues(context, args.EvaluateFrom(context, 0));
		}

		/// <summary>
		/// Clears any pending error before counting. References and single-area operands count only
		/// their number cells, and a null operand counts as one. A scalar number or logical counts
		/// as one. Text counts only when the sheet's EvaluateName turns it into a double.
		/// </summary>
		public static double CountValues(EvalContext context, CalcReferenceBase[] operands)
		{
			if (context.Error != CalcError.None)
				context.ResetError();
			int nResult = 0;

			foreach (var arg in operands)
			{
				if (arg == null)
				{
					nResult++;
					continue;
				}

				if (arg.RefKind == ReferenceKind2.Reference || arg.HasSingleArea)
				{
					nResult += arg.CountCells(CriteriaTypeFlags.Number);
					continue;
				}

				switch (arg.ValueCategory)
				{
					case ValueKind2.Number:
					case ValueKind2.Logical:
						nResult++;
						break;
					case ValueKind2.Text:
						var vCalc = context.Sheet;
						var sCalc = arg.EvaluateText(context);
						string sOut;
						var vaueObject = vCalc.EvaluateName(sCalc, out sOut);
						if (vaueObject is double)
							nResult++;
						break;
				}
			}
			return nResult;
		}
	}
}
