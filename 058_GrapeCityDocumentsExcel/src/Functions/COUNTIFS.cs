/*
 * Implements COUNTIFS over range/criterion pairs. An odd argument count gives #VALUE!, and a
 * single pair is handed to CountIf. Otherwise each criterion is wrapped in a one-value CalcRange,
 * and CriteriaParser parses all ranges and criteria together. Every range must be one area of the
 * same size. Starting from the whole block of positions, each range's FindMatch narrows the set,
 * and the result is the number of positions left.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
	class CountIfs : NumberFunction
	{
		public CountIfs() : base(new string[] { "COUNTIFS" })
		{
			VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value,
				ArgumentValueFlags.Element,
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			if (args.Count % 2 != 0)
			{
				context.Error = CalcError.Value;
				return 0.0;
			}

			if (args.Count == 2)
			{
				var countIf = new CountIf();
				return countIf.EvaluateSafeNumber(context, args);
			}

			int result = 0;
			List<CalcReferenceBase> criteria_range_list = new List<CalcReferenceBase>();
			for (int i = 0; i < args.Count; i++)
			{
				CalcReferenceBase matrix1 = null;
				// Even indices hold ranges and odd indices hold criteria.
				if (i % 2 != 0)
				{
					// Get every other criteria.
					var v = new CalcRange(context.Context, true);
					v.OnValue(args.GetScalarAt(context, i));
					matrix1 = v;
				}
				else
				{
					// Get criteria range.
					matrix1 = args.EvaluateAt(context, i);
				}

				// An error on a criterion is stored in a fresh CalcRange and cleared so matching
				// can go on, while #N/A returns 0 with the error kept. An error on a range returns
				// 0.
				if (context.Error != CalcError.None)
				{
					if (i % 2 != 0)
					{
						if (context.IsNotAvailable)
							return 0.0;

						var v = new CalcRange(args.Host, true);

						v.OnError(context.Error);
						context.ResetError();
						matrix1 = v;
					}
					else
					{
						return 0.0;
					}
				}

				criteria_range_list.Add(matrix1);
			}

			int nCountIf;

			CalcReferenceBase[] ranges;
			CompareOp[] compareOps;
			object[] criteriaValues;
			CriteriaParser.ParseCriteria(criteria_range_list.ToArray(), out nCountIf, out ranges, out compareOps, out criteriaValues);

			int nRows = ranges[0].RowCount;
			int nColumns = ranges[0].ColumnCount;
			for (int i = 0; i < ranges.Length; i++)
			{
				if (ranges[i].AreaCount != 1 || ranges[i].RowCount != nRows || ranges[i].ColumnCount != nColumns)
				{
					context.Error = CalcError.Value;
					return 0.0;
				}
			}

			var error = CalcError.None;
			IntervalList criteriaSet = new IntervalList();
			// The candidate set starts as every position of an nRows×nColumns block at 0,0. Each
			// FindMatch call returns the subset that also meets that range's criterion.
			criteriaSet.AddRegion(new CellRange4(0, 0, nRows, nColumns));
			for (int i = 0; i < ranges.Length; i++)
			{
				ranges[i].GetRanges(context.Sheet.Name, ref error);
				criteriaSet = ranges[i].FindMatch(criteriaSet, compareOps[i], criteriaValues[i]);
			}

			// Each TextSpan's length is multiplied by the total length of its IndexSpan entries.
			// Example: a span of length 2 with inner spans of 3 and 1 adds 8.
			foreach (TextSpan arc in criteriaSet)
			{
				int cc = 0;
				foreach (IndexSpan r in arc.Formats)
					cc += r.Length;
				result += cc * arc.Length;
			}

			return result;
		}
	}
}
