/*
 * Computes sample excess kurtosis in two passes over the arguments. The first pass sums values and
 * squares to get the count, the mean and the sample standard deviation. The second pass evaluates
 * each argument again and sums the fourth powers of the standardised values. Single-area operands
 * are scanned cell by cell, counting only number cells. Other operands must convert to one number
 * through NumericExtensions.TryGetDouble.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Returns the kurtosis of a data set. Kurtosis characterizes the relative peakedness or flatness of a distribution compared to the normal distribution.
    /// </summary>
    internal class KurtFunction : NumberFunction
    {
        public KurtFunction()
            : base(new string[] { "KURT" })
        {
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            // An omitted argument yields Div0 before anything is evaluated.
            if (FunctionHelpers.ContainsMissingArgument(b))
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            var matrix = b.SliceFrom(0);

            double num = 0;
            double num2 = 0;
            double num3 = 0;
            int count = 0;

            for (int i = 0; i < matrix.Count; i++)
            {
                var operand = matrix.EvaluateAt(a, i);

                if (operand.HasSingleArea)
                {
                    operand.Reset();
                    while (operand.IsNumericValue())
                    {
                        if (operand.ValueCategory == ValueKind2.Number)
                        {
                            num += operand.NumberValue;
                            num2 += operand.NumberValue * operand.NumberValue;
                            count++;
                        }
                        else if (operand.ValueCategory == ValueKind2.Error)
                        {
                            // An error cell found during the first pass ends evaluation with that
                            // error.
                            a.Error = operand.ErrorValue;
                            return 0;
                        }
                    }
                }
                else
                {
                    double temp = 0;
                    CalcError ie = a.Error;
                    if (NumericExtensions.TryGetDouble(ref ie, operand, out temp))
                    {
                        a.Error = ie;
                        num += temp;
                        num2 += temp * temp;
                        count++;
                    }
                    else
                    {
                        // An operand that is not a single area and does not convert to a number
                        // makes the result Value.
                        a.Error = CalcError.Value;
                        return 0;
                    }
                }
            }

            // At least four numbers are needed, because the final formula divides by (n - 1)(n -
            // 2)(n - 3).
            if (count <= 3)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            double num4 = num / count;
            // The sample standard deviation comes from the running sums as sqrt((n * sum x^2 -
            // (sum x)^2) / (n (n - 1))). A zero spread gives Div0, because every standardised
            // value divides by it.
            double num5 = Math.Sqrt((count * num2 - num * num) / (double)(count * (count - 1)));

            if (num5 == 0)
            {
                a.Error = CalcError.Div0;
                return 0;
            }

            // Second pass. Each argument is evaluated again and only number cells add the fourth
            // power of (value - mean) / sd to num3.
            for (int i = 0; i < matrix.Count; i++)
            {
                var operand = matrix.EvaluateAt(a, i);

                if (operand.HasSingleArea)
                {
                    operand.Reset();
                    while (operand.IsNumericValue())
                    {
                        if (operand.ValueCategory == ValueKind2.Number)
                            num3 += Math.Pow((operand.NumberValue - num4) / num5, 4.0);
                    }
                }
                else
                {
                    double temp = 0;
                    CalcError ie = a.Error;
                    if (NumericExtensions.TryGetDouble(ref ie, operand, out temp))
                    {
                        a.Error = ie;
                        num3 += Math.Pow((temp - num4) / num5, 4.0);
                    }
                    a.Error = ie;
                }
            }

            // Excess kurtosis is n(n+1) S4 / ((n-1)(n-2)(n-3)) - 3(n-1)^2 / ((n-2)(n-3)), where S4
            // is num3. The leading double casts make the products double arithmetic, so they
            // cannot overflow int.
            return (double)count * (count + 1) * num3 / ((double)(count - 1) * (count - 2) * (count - 3)) - 3.0 * (count - 1) * (count - 1) / ((double)(count - 2) * (count - 3));
        }

    }
}
