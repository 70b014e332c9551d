/*
 * Fits y = b * m^x by least squares on ln y and evaluates the fit at new x values, returning a
 * CalcRange of predictions. The arguments are read into double matrices with
 * StatisticalFunctions.FillMatrix. Omitted known x become 1, 2, 3 ... in row-major order, and
 * omitted new x reuse the known x. When y and x have the same shape they are fitted as one
 * predictor. A single y column or row paired with several x columns or rows is fitted by building
 * normal equations and solving them with Gauss-Jordan elimination. Any other pairing of shapes
 * gives NA, and any y at or below zero gives Num.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// It fits the equation y = b * m^x array.
    /// </summary>
    internal class GrowthFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public GrowthFunction()
            : base(new string[] { "GROWTH" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value, null, false, false), new Operand(ArgumentValueFlags.Value, null, false, false), new Operand(ArgumentValueFlags.Logical, true, false, false) });
            this.IsRangeResult = true;
        }

        public override CalcReferenceBase EvaluateResult(EvalContext a, ArgumentReader b)
        {
            var knownY = b.EvaluateAt(a, 0);

            // Empty or missing known y gives Value before the other arguments are read.
            if (knownY == null || knownY.ValueType == ValueKind2.Empty)
            {
                a.Error = CalcError.Value;
                return null;
            }

            var knownX = b.EvaluateAt(a, 1);
            var newX = b.EvaluateAt(a, 2);
            var b2 = b.GetLogicalAt(a, 3);

            // IsValidMatrixOperand accepts null, so omitted x arguments pass this check and are
            // handled below.
            if (!IsValidMatrixOperand(knownY) || !IsValidMatrixOperand(knownX) || !IsValidMatrixOperand(newX))
            {
                a.Error = CalcError.Value;
                return null;
            }

            var knowns_y = new double[knownY.RowCount, knownY.ColumnCount];
            double[,] knowns_x = null;
            double[,] new_xs = null;
            CalcError ie = a.Error;
            StatisticalFunctions.FillMatrix(ref ie, knownY, ref knowns_y, true);
            a.Error = ie;
            if (a.Error != CalcError.None)
            {
                return null;
            }
            if (knownX == null)
            {
                int row = knownY.RowCount;
                int col = knownY.ColumnCount;
                knowns_x = new double[row, col];
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        // Default x values number the cells in row-major order: a 2x3 y gets x
                        // values 1 2 3 in the first row and 4 5 6 in the second.
                        knowns_x[i, j] = i * col + j + 1;
                    }
                }
            }
            else
            {
                knowns_x = new double[knownX.RowCount, knownX.ColumnCount];
                StatisticalFunctions.FillMatrix(ref ie, knownX, ref knowns_x, true);
                a.Error = ie;
                if (a.Error != CalcError.None)
                {
                    return null;
                }
            }
            if (newX == null)
            {
                // Without new x the predictions are made at the known x, so the result has the
                // shape of known x.
                new_xs = knowns_x;
            }
            else
            {
                new_xs = new double[newX.RowCount, newX.ColumnCount];
                StatisticalFunctions.FillMatrix(ref ie, newX, ref new_xs, true);
                a.Error = ie;
                if (a.Error != CalcError.None)
                {
                    return null;
                }
            }

            int kyArrLen1 = knowns_y.GetLength(0);
            int kyArrLen2 = knowns_y.GetLength(1);
            int kxArrLen1 = knowns_x.GetLength(0);
            int kxArrLen2 = knowns_x.GetLength(1);
            int nxArrLen1 = new_xs.GetLength(0);
            int nxArrLen2 = new_xs.GetLength(1);

            // Same-shape case: each pair of cells at one position is one point of a simple
            // regression of ln y on x.
            if (kyArrLen1 == kxArrLen1 && kyArrLen2 == kxArrLen2)
            {
                double n = kxArrLen1 * kxArrLen2;
                double x_sum = 0.0;
                double x2_sum = 0.0;
                double ly_sum = 0.0;
                double xly_sum = 0.0;
                for (int i = 0; i < kxArrLen1; ++i)
                {
                    for (int j = 0; j < kxArrLen2; ++j)
                    {
                        double x = knowns_x[i, j];
                        double ly = knowns_y[i, j];
                        // Zero or negative y gives Num, since its log is not finite.
                        if (ly <= 0)
                        {
                            a.Error = CalcError.Num;
                            return null;
                        }
                        ly = Math.Log(ly);
                        x_sum += x;
                        x2_sum += x * x;
                        ly_sum += ly;
                        xly_sum += x * ly;
                    }
                }
                double m, intercept;
                if (b2)
                {
                    // These are the ordinary least-squares slope and intercept of ln y on x. For
                    // points (1, e) and (2, e^2), ln y is 1 and 2, so the sums give m = (10 - 9) /
                    // (10 - 9) = 1 and intercept = (15 - 15) / 1 = 0. A new x of 3 then predicts
                    // e^3.
                    m = (n * xly_sum - x_sum * ly_sum) / (n * x2_sum - x_sum * x_sum);
                    intercept = (ly_sum * x2_sum - x_sum * xly_sum) / (n * x2_sum - x_sum * x_sum);
                }
                else
                {
                    // Without a constant the fit goes through the origin in log space, so b is 1
                    // and m = sum(x ln y) / sum(x^2).
                    m = xly_sum / x2_sum;
                    intercept = 0.0;
                }

                // Each output cell is exp(m * x + intercept) at the matching new x, so the output
                // takes the shape of new_xs.
                var arr = new double[nxArrLen1, nxArrLen2];
                for (int i = 0; i < nxArrLen1; ++i)
                {
                    for (int j = 0; j < nxArrLen2; ++j)
                    {
                        arr[i, j] = Math.Exp(m * new_xs[i, j] + intercept);
                    }
                }

                // The result range takes its owner from known y and holds the predicted numbers.
                var ret = new CalcRange(knownY.Owner, true);
                ret.SetNumbers(arr);
                return ret;
            }

            // Multi-predictor case. y is one column whose row count matches x, or one row whose
            // column count matches x, and each x column (or row) is a separate predictor.
            if (kyArrLen2 == 1 && kyArrLen1 == kxArrLen1 ||
                kyArrLen1 == 1 && kyArrLen2 == kxArrLen2)
            {
                int xArrLen1, xArrLen2;
                double[] knowns_ly;
                double[,] newKnown_x;

                double[,] newX2;

                // A y column takes the x rows as observations directly. A y row transposes x, so
                // observations are always rows of newKnown_x and predictors are always its
                // columns.
                if (kyArrLen2 == 1)
                {
                    xArrLen1 = kxArrLen1;
                    xArrLen2 = kxArrLen2;

                    newKnown_x = new double[xArrLen1, xArrLen2];
                    knowns_ly = new double[xArrLen1];
                    for (int i = 0; i < xArrLen1; ++i)
                    {
                        if (knowns_y[i, 0] <= 0)
                        {
                            a.Error = CalcError.Num;
                            return null;
                        }

                        knowns_ly[i] = Math.Log(knowns_y[i, 0]);
                    }
                    for (int i = 0; i < xArrLen1; ++i)
                    {
                        for (int j = 0; j < xArrLen2; ++j)
                        {
                            newKnown_x[i, j] = knowns_x[i, j];
                        }
                    }
                }
                else
                {
                    xArrLen1 = kxArrLen2;
                    xArrLen2 = kxArrLen1;

                    newKnown_x = new double[xArrLen1, xArrLen2];
                    knowns_ly = new double[xArrLen1];
                    for (int i = 0; i < xArrLen1; ++i)
                    {
                        if (knowns_y[0, i] <= 0)
                        {
                            a.Error = CalcError.Num;
                            return null;
                        }

                        knowns_ly[i] = Math.Log(knowns_y[0, i]);
                    }
                    for (int i = 0; i < xArrLen1; ++i)
                    {
                        for (int j = 0; j < xArrLen2; ++j)
                        {
                            newKnown_x[i, j] = knowns_x[j, i];
                        }
                    }
                }

                // newX2 is an augmented matrix of size (p + 1) by (p + 2) for p predictors. Row
                // and column 0 belong to the intercept, entry [i, j] sums products of predictors,
                // and the last column sums each predictor times ln y, with row 0 summing ln y.
                newX2 = new double[xArrLen2 + 1, xArrLen2 + 2];

                for (int k = 0; k < xArrLen1; ++k)
                {
                    newX2[0, xArrLen2 + 1] += knowns_ly[k];

                    for (int j = 0; j < xArrLen2; ++j)
                    {
                        newX2[0, j + 1] += newKnown_x[k, j];
                        newX2[j + 1, 0] = newX2[0, j + 1];
                        newX2[j + 1, xArrLen2 + 1] += newKnown_x[k, j] * knowns_ly[k];

                        for (int i = j; i < xArrLen2; ++i)
                        {
                            // Products are added only for i >= j and then mirrored, so the matrix
                            // stays symmetric.
                            newX2[i + 1, j + 1] += newKnown_x[k, j] * newKnown_x[k, i];
                            newX2[j + 1, i + 1] = newX2[i + 1, j + 1];
                        }
                    }
                }

                // The [0, 0] entry is the observation count, which is the sum of the intercept's
                // implicit ones.
                newX2[0, 0] = xArrLen1;
                if (b2)
                {
                    // Gauss-Jordan with a constant. For each column it finds the first row at or
                    // below the diagonal with a non-zero entry and swaps it up. It scales that row
                    // so the pivot is 1 and clears the column from every other row. The last
                    // column then holds the intercept in row 0 and a coefficient for each
                    // predictor in the rows below.
                    for (int i = 0; i < xArrLen2 + 1; ++i)
                    {
                        int n = i;

                        while (n < xArrLen2 + 1 && newX2[n, i] == 0)
                        {
                            n++;
                        }
                        // A column with no non-zero pivot, as with collinear or constant
                        // predictors, gives NA.
                        if (n >= xArrLen2 + 1)
                        {
                            a.Error = CalcError.NA;
                            return null;
                        }
                        for (int j = 0; j < xArrLen2 + 2; ++j)
                        {
                            double temp = newX2[i, j];
                            newX2[i, j] = newX2[n, j];
                            newX2[n, j] = temp;
                        }

                        double val = 1.0 / newX2[i, i];
                        for (int j = 0; j < xArrLen2 + 2; ++j)
                        {
                            newX2[i, j] *= val;
                        }

                        n = 0;
                        while (n < xArrLen2 + 1)
                        {
                            if (n != i)
                            {
                                double coef = -newX2[n, i];
                                for (int j = 0; j < xArrLen2 + 2; ++j)
                                {
                                    newX2[n, j] += coef * newX2[i, j];
                                }
                            }
                            n++;
                        }
                    }
                }
                else
                {
                    // Without a constant, row and column 0 are left out of the elimination, so
                    // only the predictor coefficients are solved.
                    for (int i = 1; i < xArrLen2 + 1; ++i)
                    {
                        int n = i;
                        while (n < xArrLen2 + 1 && newX2[n, i] == 0)
                        {
                            n++;
                        }
                        if (n >= xArrLen2 + 1)
                        {
                            a.Error = CalcError.NA;
                            return null;
                        }

                        for (int j = 1; j < xArrLen2 + 2; ++j)
                        {
                            double temp = newX2[i, j];
                            newX2[i, j] = newX2[n, j];
                            newX2[n, j] = temp;
                        }
                        double val = 1.0 / newX2[i, i];
                        for (int j = 1; j < xArrLen2 + 2; ++j)
                        {
                            newX2[i, j] *= val;
                        }
                        n = 1;
                        while (n < xArrLen2 + 1)
                        {
                            if (n != i)
                            {
                                double coef = -newX2[n, i];
                                for (int j = 1; j < xArrLen2 + 2; ++j)
                                {
                                    newX2[n, j] += coef * newX2[i, j];
                                }
                            }
                            n++;
                        }
                        // Zeroing the intercept entry makes the predictions below use e^0 = 1 as
                        // b.
                        newX2[0, xArrLen2 + 1] = 0.0;
                    }
                }

                // Each prediction is exp(intercept + sum of coefficient times new x). A y column
                // reads each row of new x as one observation; a y row reads each column.
                if (kyArrLen2 == 1)
                {
                    double[,] arr = new double[nxArrLen1, 1];
                    for (int i = 0; i < nxArrLen1; ++i)
                    {
                        double val = newX2[0, xArrLen2 + 1];
                        for (int j = 0; j < xArrLen2; ++j)
                        {
                            val += newX2[j + 1, xArrLen2 + 1] * new_xs[i, j];
                        }
                        arr[i, 0] = Math.Exp(val);
                    }

                    var ret = new CalcRange(knownY.Owner, true);
                    ret.SetNumbers(arr);
                    return ret;
                }
                else
                {
                    double[,] arr = new double[1, nxArrLen2];
                    for (int j = 0; j < nxArrLen2; ++j)
                    {
                        double val = newX2[0, xArrLen2 + 1];
                        for (int i = 0; i < xArrLen2; ++i)
                        {
                            val += newX2[i + 1, xArrLen2 + 1] * new_xs[i, j];
                        }
                        arr[0, j] = Math.Exp(val);
                    }

                    var ret = new CalcRange(knownY.Owner, true);
                    ret.SetNumbers(arr);
                    return ret;
                }
            }
            else
            {
                a.Error = CalcError.NA;
                return null;
            }
        }

        /// <summary>
        /// Returns true for null, for a number-typed operand, or for an operand that
        /// FunctionHelpers.AllNonBlank accepts. GROWTH turns a false result into Value.
        /// </summary>
        public static bool IsValidMatrixOperand(CalcReferenceBase a)
        {
            if (a == null) return true;
            if (!FunctionHelpers.AllNonBlank(new CalcReferenceBase[] { a }) && a.ValueType != ValueKind2.Number)
                return false;
            return true;
        }
    }
}
