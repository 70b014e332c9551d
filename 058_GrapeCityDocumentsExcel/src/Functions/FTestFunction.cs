/*
 * Computes a two-tailed F-test probability for two data sets given as references or arrays. Both
 * operands are evaluated and single-cell references are dereferenced. Shape and count checks then
 * choose Value or Div0 before any arithmetic. Each set's sample variance comes from
 * StatisticalFunctions.AccumulateMoments filling one reused CashFlowArgs: the code divides its
 * PresentValue by Periods - 1. The ratio of the two variances, with both degrees of freedom, goes
 * to FDistributionRightTail.RightTailProbability, and the tail it returns is folded into a
 * two-tailed probability.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Returns the result of an F-test.
    /// </summary>
    internal class FTestFunction : NumberFunction
    {
        public FTestFunction()
            : base(new string[] { "FTEST", "F.TEST" })
        {
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
            IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            var array1 = b.EvaluateAt(a, 0);
            var array2 = b.EvaluateAt(a, 1);
            ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { array1, array2 });

            // Either operand being null after evaluation and dereferencing gives Value.
            if (array1 == null || array2 == null)
            {
                a.Error = CalcError.Value;
                return 0;
            }

            int count1 = array1.CountCells(CriteriaTypeFlags.All);
            int count2 = array2.CountCells(CriteriaTypeFlags.All);

            int countNonNumber1 = array1.CountCells(CriteriaTypeFlags.EmptyText | CriteriaTypeFlags.NonEmptyText | CriteriaTypeFlags.Logical);
            int countNonNumber2 = array2.CountCells(CriteriaTypeFlags.EmptyText | CriteriaTypeFlags.NonEmptyText | CriteriaTypeFlags.Logical);

            // A CalcRange made of more than one area, in either argument, gives Value.
            if ((array1 is CalcRange && array1.Ranges.Count() > 1) || (array2 is CalcRange && array2.Ranges.Count() > 1))
            {
                a.Error = CalcError.Value;
                return 0;
            }

            // Two single cells that are text, empty text or logical give Value. Two single numbers
            // fall through to the Div0 check below, since one value per set has no variance.
            if (count1 == 1 && count2 == 1)
            {
                if (countNonNumber1 != 0 || countNonNumber2 != 0)
                {
                    a.Error = CalcError.Value;
                    return 0;
                }
            }

            // Fewer than two cells in either set leaves no degrees of freedom.
            if (count1 < 2 || count2 < 2)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            // Both cursors are rewound so the error scan covers the data from its start. The first
            // error value found in either set becomes the function's error.
            array1.Reset();
            array2.Reset();

            while (array1.IsNumericValue())
            {
                if (array1.ValueCategory == ValueKind2.Error)
                {
                    a.Error = array1.ErrorValue;
                    return 0;
                }
            }

            while (array2.IsNumericValue())
            {
                if (array2.ValueCategory == ValueKind2.Error)
                {
                    a.Error = array2.ErrorValue;
                    return 0;
                }
            }

            // The fields are zeroed before each accumulation because the same CashFlowArgs is
            // reused for the second set below.
            var f1 = new CashFlowArgs();
            f1.Periods = 0;
            f1.Payment = 0;
            f1.PresentValue = 0;
            f1.IsEndOfPeriod = false;
            f1.FutureValue = 0;
            StatisticalFunctions.AccumulateMoments(ref f1, array1);

            int df1 = f1.Periods - 1;
            if (f1.Periods == 1)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            // A zero variance would make the F ratio undefined or infinite, so it is reported as
            // Div0. The second set gets the same check below.
            double variance1 = f1.PresentValue / (f1.Periods - 1);
            if (variance1 == 0)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            f1.Periods = 0;
            f1.Payment = 0;
            f1.PresentValue = 0;
            f1.IsEndOfPeriod = false;
            f1.FutureValue = 0;
            StatisticalFunctions.AccumulateMoments(ref f1, array2);

            int df2 = f1.Periods - 1;
            if (f1.Periods == 1)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            double variance2 = f1.PresentValue / (f1.Periods - 1);
            if (variance2 == 0)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            CalcError a1 = a.Error;
            // The ratio variance1 / variance2 goes in with df1 = n1 - 1 and df2 = n2 - 1, where n
            // is each set's Periods count.
            double v = FDistributionRightTail.RightTailProbability(ref a1, variance1 / variance2, df1, df2);
            a.Error = a1;
            if (a.Error != CalcError.None)
            {
                return 0;
            }

            // Folding to two tails. With a right tail v = 0.3, (1 - 0.3) * 2 = 1.4 exceeds 1, so
            // the result is 2 - 1.4 = 0.6. With v = 0.8 the result is (1 - 0.8) * 2 = 0.4. Either
            // way it is twice the smaller tail.
            double result = (1.0 - v) * 2.0;
            if (result > 1.0)
            {
                result = 2.0 - result;
            }
            return result;
        }
    }
}
