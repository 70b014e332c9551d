/*
 * Implements FREQUENCY as an array result. The bin numbers are read and sorted, and each number in
 * the data is counted in the first bin it does not exceed. Numbers above every bin go into one
 * extra final slot. Counts are stored in the bins' original input order. The result is a column
 * when the bins have at least as many rows as columns, otherwise a row, and it is one longer than
 * the bin count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
	class Frequency : GrapeCity.Documents.Excel.ValueFunction
	{
		public Frequency() : base(new string[] { "FREQUENCY" })
		{
			FixedArguments = new OperandList(new Operand[] {
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
			});
			IsRangeResult = true;
		}

		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase dataArray = args.EvaluateAt(context, 0);
			CalcReferenceBase binsArray = args.EvaluateAt(context, 1);
			CalcRange ret = new CalcRange(context.Context, true);

			if (FunctionHelpers.AnyNull(new CalcReferenceBase[] { dataArray, binsArray }))
			{
				context.Error = CalcError.Value;
				return ret;
			}

			// A constant data argument that is not a single area must pass the number check too,
			// while the bins must always pass it.
			if (dataArray.RefKind == ReferenceKind2.Const && !dataArray.HasSingleArea
				&& !FunctionHelpers.AllMatchCriterion(0, CriteriaTypeFlags.Number, CompareOp.GreaterThan, new CalcReferenceBase[] { dataArray }))
			{
				context.Error = CalcError.Value;
				return ret;
			}

			if (!FunctionHelpers.AllMatchCriterion(0, CriteriaTypeFlags.Number, CompareOp.GreaterThan, new CalcReferenceBase[] { binsArray }))
			{
				context.Error = CalcError.Value;
				return ret;
			}

			if (context.Error != CalcError.None)
				return ret;

			// Any error inside the data ends the call with that error before anything is counted.
			context.Error = dataArray.GetError(true);
			if (context.Error != CalcError.None)
				return ret;

			List<double> listData = new List<double>();
			binsArray.Reset();
			double value;
			while (binsArray.TryGetNumber(out value))
			{
				listData.Add(value);
			}

			double[] arBins = listData.OrderBy(x => x).ToArray();

			double[] occurrencesCountList = new double[listData.Count + 1];
			int countBins = listData.Count;
			dataArray.Reset();
			while (dataArray.IsNumericValue())
			{
				// Cells that are not numbers are not counted in any slot.
				if (dataArray.ValueCategory != ValueKind2.Number)
					continue;

				var found = false;
				// Bins are scanned in ascending order, so the first bound at or above the value
				// wins. IndexOf maps that bound back to its input position, and duplicate bins all
				// map to the first copy. Example: bins 3,1 sort to 1,3, and data 2 lands on 3,
				// stored at index 0.
				for (int n = 0; !found && n < countBins; ++n)
				{
					if (dataArray.NumberValue <= arBins[n])
					{
						occurrencesCountList[listData.IndexOf(arBins[n])]++;
						found = true;
					}
				}
				if (found == false)
				{
					occurrencesCountList[countBins]++;
				}
			}

			double[,] matrix;
			if (binsArray.RowCount >= binsArray.ColumnCount)
			{
				matrix = new double[occurrencesCountList.Length, 1];
			}
			else
			{
				matrix = new double[1, occurrencesCountList.Length];
			}
			int fillColumns = matrix.GetLength(1);

			// Fills the matrix row by row, so a single column advances down the rows and a single
			// row advances across the columns.
			for (int i = 0; i < occurrencesCountList.Length; i++)
				matrix[i / fillColumns, i % fillColumns] = occurrencesCountList[i];

			ret.SetNumbers(matrix);
			return ret;
		}
	}
}
