/*
 * Computes the geometric mean of every number in the arguments. Single-area ranges and references
 * are scanned cell by cell through TryGetNumber; any other operand is converted to a single
 * number. Each value is folded into the product by GeoMeanFunctionExpression.Multiply, which
 * reports through scale how many factors of Scale it has taken out. The final root restores those
 * factors. The first error or invalid value stops evaluation with 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// GEOMEAN calculates and returns the average of an array of positive numbers.
    /// </summary>
    internal class GeoMeanFunction : NumberFunction
    {
        public GeoMeanFunction()
            : base(new string[] { "GEOMEAN" })
        {
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            // An omitted argument is reported as Num before any argument is evaluated.
            if (FunctionHelpers.ContainsMissingArgument(b))
            {
                a.Error = CalcError.Num;
                return 0;
            }

            var matrix = b.SliceFrom(0);

            if (matrix == null || matrix.Count < 1)
                throw new ArgumentException("numbers");

            if (a.Error != CalcError.None)
                return 0;

            double product = 1;
            long scale = 0;
            int count = 0;

            for (int i = 0; i < matrix.Count; i++)
            {
                var operand = matrix.EvaluateAt(a, i);

                // Each operand's own error, if any, becomes the result's error at once.
                a.Error = operand.GetError(true);
                if (a.Error != CalcError.None)
                    return 0;

                if (operand.HasSingleArea || operand.RefKind == ReferenceKind2.Reference)
                {
                    double v;
                    var valList = new List<double>();
                    operand.Reset();
                    while (operand.TryGetNumber(out v))
                    {
                        valList.Add(v);
                    }
                    for (int n = 0, c = valList.Count; n < c; n++)
                    {
                        double val = valList[n];
                        // Cell values below zero give Num. A zero cell is multiplied in, which
                        // makes the mean 0.
                        if ((double)val < 0)
                        {
                            a.Error = CalcError.Num;
                            return 0;
                        }

                        product = GeoMeanFunctionExpression.Multiply(product, val, ref scale);
                        count++;
                    }
                }
                else
                {
                    double temp;
                    temp = operand.EvaluateNumber(a);
                    // A direct argument must be strictly positive. Zero or a negative value gives
                    // Num, and a conversion error ends evaluation with that error left in place.
                    if (a.Error == CalcError.None && temp > 0)
                    {
                        product = GeoMeanFunctionExpression.Multiply(product, temp, ref scale);
                        count++;
                    }
                    else
                    {
                        if (a.Error == CalcError.None && temp <= 0)
                        {
                            a.Error = CalcError.Num;
                            return 0;
                        }

                        return 0;
                    }
                }
            }

            // If no numbers were found, for example a range holding only text, the result is Num
            // rather than a root of order zero.
            if (count <= 0)
            {
                a.Error = CalcError.Num;
                return 0;
            }

            // The nth root of the product, for example (2 * 8)^(1/2) = 4. The factors of 2^300
            // moved out of the product are put back as (2^300)^(k/n).
            return Math.Pow(product, 1.0 / count) * Math.Pow(GeoMeanFunctionExpression.Scale, (double)scale / count);
        }
    }
}
