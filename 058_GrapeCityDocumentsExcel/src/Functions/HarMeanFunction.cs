/*
 * Computes the harmonic mean, which is the count of numbers divided by the sum of their
 * reciprocals. Single-area ranges and references are scanned cell by cell, counting only number
 * cells. Any other operand goes to StatisticalFunctions.AccumulateReciprocals, which adds to the
 * same running sum and count by ref.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Returns the harmonic mean of the supplied set of numbers: the reciprocal of the arithmetic mean of reciprocals.
    /// </summary>
    internal class HarMeanFunction : NumberFunction
    {
        public HarMeanFunction()
            : base(new string[] { "HARMEAN" })
        {
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double num = 0.0;
            int num2 = 0;
            // An omitted argument gives Num before any argument is evaluated.
            if (FunctionHelpers.ContainsMissingArgument(b))
            {
                a.Error = CalcError.Num;
                return 0;
            }

            var matrix = b.SliceFrom(0);

            if (matrix == null || matrix.Count < 1)
                throw new ArgumentException("numbers");

            for (int i = 0, len1 = matrix.Count; i < len1; i++)
            {
                var resultL = matrix.EvaluateAt(a, i);
                if (resultL.HasSingleArea || resultL.RefKind == ReferenceKind2.Reference)
                {
                    resultL.Reset();
                    while (resultL.IsNumericValue())
                    {
                        if (resultL.ValueType == ValueKind2.Number)
                        {
                            // Zero and negatives are rejected here; a zero would add infinity to the
                            // reciprocal sum.
                            if (resultL.NumberValue <= 0)
                            {
                                a.Error = CalcError.Num;
                                return 0;
                            }
                            num += 1.0 / resultL.NumberValue;
                            num2++;
                        }
                    }
                }
                else
                {
                    CalcError c = a.Error;
                    // An error reported by the helper ends evaluation with that error.
                    StatisticalFunctions.AccumulateReciprocals(ref c, resultL, ref num, ref num2);
                    a.Error = c;
                    if (a.Error != CalcError.None)
                    {
                        return 0;
                    }
                }
            }
            // A reciprocal sum of zero means no numbers were counted, which is reported as NA.
            if (num == 0.0)
            {
                a.Error = CalcError.NA;
                return 0;
            }
            // For 1, 2 and 4 the reciprocals sum to 1.75, so the result is 3 / 1.75, about 1.714.
            return (double)num2 / num;
        }
    }
}
