/*
 * Implements COUNTBLANK on its single argument. A single-area operand counts its empty cells and
 * its cells holding empty text. Any other operand counts as one only when it is an empty cell, an
 * empty value or empty text.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	class CountBlank : NumberFunction
	{
		public CountBlank() : base(new string[] { "COUNTBLANK" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Value, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			var o = args.EvaluateAt(context, 0);
			int nResult = 0;
			if (o.HasSingleArea)
			{
				nResult += o.CountCells(CriteriaTypeFlags.Empty | CriteriaTypeFlags.EmptyText);
			}
			else if (o.IsEmptyCell || o.ValueType == ValueKind2.Empty)
			{
				nResult++;
			}
			else if (o.ValueCategory == ValueKind2.Text && string.IsNullOrEmpty(o.TextValue) == true)
			{
				nResult++;
			}
			return nResult;
		}
	}
}
