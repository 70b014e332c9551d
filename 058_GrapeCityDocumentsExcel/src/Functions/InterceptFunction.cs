/*
 * Computes the y-intercept of the least-squares line through paired known y and known x values.
 * CheckPairOperands first turns null, mismatched or unsuitable operands into Value, NA or Div0.
 * Both cursors are then reset and stepped together, so the i-th x pairs with the i-th y. Only
 * pairs where both values are numbers add to the sums, and an error value in either operand stops
 * with that error.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Calculates the point at which a line will intersect the y-axis by using existing x-values and y-values.
    /// </summary>
    internal class InterceptFunction : NumberFunction
    {
        public InterceptFunction()
            : base(new string[] { "INTERCEPT" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
            this.IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            CalcReferenceBase knownY = b.EvaluateAt(a, 0);
            CalcReferenceBase knownX = b.EvaluateAt(a, 1);

            CalcError ie = CalcError.None;
            CheckPairOperands(knownY, knownX, ref ie);
            if (ie != CalcError.None)
            {
                a.Error = ie;
                return 0;
            }

            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            int num5 = 0;
            knownX.Reset();
            knownY.Reset();
            // The loop stops as soon as either IsNumericValue call returns false.
            while (knownX.IsNumericValue() && knownY.IsNumericValue())
            {
                if (knownX.ValueCategory == ValueKind2.Number && knownY.ValueCategory == ValueKind2.Number)
                {
                    num += knownY.NumberValue;
                    num2 += knownX.NumberValue;
                    num3 += knownX.NumberValue * knownX.NumberValue;
                    num4 += knownX.NumberValue * knownY.NumberValue;
                    num5++;
                }
                else if (knownX.ValueCategory == ValueKind2.Error)
                {
                    a.Error = knownX.ErrorValue;
                    return 0;
                }
                else if (knownY.ValueCategory == ValueKind2.Error)
                {
                    a.Error = knownY.ErrorValue;
                    return 0;
                }
            }

            // No numeric pairs at all gives Div0.
            if (num5 == 0)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            // Identical x values make n * sum(x^2) - (sum x)^2 zero, which gives Div0.
            if (num5 * num3 - num2 * num2 == 0)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            // num6 is the slope, and the intercept is mean(y) - slope * mean(x). For points (1, 3)
            // and (2, 5) the slope is (2*13 - 3*8) / (2*5 - 9) = 2, so the intercept is 4 - 2 *
            // 1.5 = 1.
            double num6 = (num5 * num4 - num2 * num) / (num5 * num3 - num2 * num2);
            return num / num5 - num6 * (num2 / num5);
        }

        /// <summary>
        /// Checks a y/x operand pair and reports through c. A null operand gives Value. A constant
        /// array whose cell count differs from the other operand gives NA. Multi-area operands give
        /// Div0 or Value depending on FunctionHelpers.AllMatchCriterion. Two references with
        /// different cell counts give NA. Otherwise c is left as passed in.
        /// </summary>
        public static void CheckPairOperands(CalcReferenceBase a, CalcReferenceBase b, ref CalcError c)
        {
            if (FunctionHelpers.AnyNull(new CalcReferenceBase[] { a, b }))
            {
                c = CalcError.Value;
                return;
            }

            // A constant array on either side must have the same number of cells as the other
            // operand.
            if ((b.HasSingleArea && b.RefKind == ReferenceKind2.Const) || (a.HasSingleArea && a.RefKind == ReferenceKind2.Const))
            {
                if (b.CountCells(CriteriaTypeFlags.All) != a.CountCells(CriteriaTypeFlags.All))
                {
                    // Range arguments must have the same number of cells;
                    c = CalcError.NA;
                    return;
                }
            }

            if (!b.HasSingleArea || !a.HasSingleArea)
            {
                if (FunctionHelpers.AllMatchCriterion(1, CriteriaTypeFlags.Number, CompareOp.EqualsTo, new CalcReferenceBase[] { b, a }))
                {
                    c = CalcError.Div0;
                    return;
                }

                c = CalcError.Value;
                return;
            }

            // Two references must also have equal cell counts.
            if (b.RefKind == ReferenceKind2.Reference && a.RefKind == ReferenceKind2.Reference && b.CountCells(CriteriaTypeFlags.All) != a.CountCells(CriteriaTypeFlags.All))
            {
                // Range references must have the same number of cells;
                c = CalcError.NA;
            }
        }
    }
}
