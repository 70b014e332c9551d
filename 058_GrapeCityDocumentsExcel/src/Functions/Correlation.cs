/*
 * Implements CORREL. Both arguments must hold the same number of cells, or the result is #N/A.
 * Values are collected into two lists by position, and only positions where both sides are numbers
 * count. A first pass gives means and sample deviations from sums and sums of squares. A second
 * pass sums the products of deviations, giving Σ(dx·dy)/((n−1)·sx·sy).
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
	class Correlation : NumberFunction
	{
		public Correlation() : base(new string[] { "CORREL" })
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
			if (m1.RowCount * m1.ColumnCount != m2.RowCount * m2.ColumnCount)
			{
				context.Error = CalcError.NA;
				return 0.0;
			}

			int nCount = 0;
			double fSumXBuf = 0.0;
			double fSumYBuf = 0.0;
			double fSumX2 = 0.0;
			double fSumY2 = 0.0;
			double fSum = 0.0, fSqrDeltaX1 = 0.0;

			List<CalcValue> arVal1 = new List<CalcValue>();
			m1.Reset();
			while (m1.IsNumericValue())
				arVal1.Add(m1.GetValue());
			List<CalcValue> arVal2 = new List<CalcValue>();
			m2.Reset();
			while (m2.IsNumericValue())
				arVal2.Add(m2.GetValue());
			double fVal1, fVal2;
			for (int i = 0; i < arVal1.Count; ++i)
			{
				if (arVal1[i].RawType == ValueKind2.Number && arVal2[i].RawType == ValueKind2.Number)
				{
					fVal1 = arVal1[i].NumberValue;
					fVal2 = arVal2[i].NumberValue;
					fSumXBuf += fVal1;
					fSumYBuf += fVal2;
					fSumX2 += fVal1 * fVal1;
					fSumY2 += fVal2 * fVal2;
					nCount++;
				}
			}

			// Fewer than two paired numbers gives #DIV/0!, and so does zero spread in either
			// series below.
			if (nCount <= 1)
			{
				context.Error = CalcError.Div0;
				return 0;
			}

			double fSumX = fSumXBuf / nCount;
			double fSumY = fSumYBuf / nCount;

			double fDeltaXDeltaY;
			double fNVal = nCount * fSumX2 - fSumXBuf * fSumXBuf;
			double fDNVal = nCount * fSumY2 - fSumYBuf * fSumYBuf;

			// sx = √((nΣx² − (Σx)²)/(n(n−1))). Example: x 1,2,3 gives (3·14 − 36)/6 = 1, so sx =
			// 1.
			fSqrDeltaX1 = Math.Sqrt(fNVal / (nCount * (nCount - 1)));
			double fSqrDeltaY1 = Math.Sqrt(fDNVal / (nCount * (nCount - 1)));

			if (fSqrDeltaX1 == 0.0 || fSqrDeltaY1 == 0.0)
			{
				context.Error = CalcError.Div0;
				return 0;
			}

			for (int i = 0; i < arVal1.Count; ++i)
			{
				if (arVal1[i].RawType == ValueKind2.Number && arVal2[i].RawType == ValueKind2.Number)
				{
					fVal1 = arVal1[i].NumberValue;
					fVal2 = arVal2[i].NumberValue;
					fDeltaXDeltaY = (fVal1 - fSumX) * (fVal2 - fSumY);
					fSum += fDeltaXDeltaY;
				}
			}

			// Example: x 1,2,3 and y 2,4,6 give products 2+0+2 = 4, with sx 1 and sy 2, so the
			// result is 4/(2·1·2) = 1.
			return fSum / ((nCount - 1) * fSqrDeltaX1 * fSqrDeltaY1);
		}
	}
}
