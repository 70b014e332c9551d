/*
 * Fits a least-squares line through the first argument (y values) against the second (x values)
 * and returns the coefficients as an array range, optionally with a block of regression
 * statistics. EvaluateResult reads the four arguments and, when the second is absent, supplies x
 * values 1..n. It then picks one of two paths by shape. When y and x have identical dimensions, a
 * closed-form single-predictor path runs, unless statistics are requested with the constant turned
 * off. When y is a single column or row matching x, a normal-equations path solved by Gauss-Jordan
 * elimination runs. Each path fills a CellMatrix of 1 or 5 rows that is wrapped in a CalcRange;
 * failures set op.Error and return null.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// LINEST function 
    /// </summary>
    internal class LinestFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        /// <summary>
        /// Registers the function under the name LINEST and declares its argument list and
        /// array-shaped result.
        /// </summary>
        public LinestFunction()
            : base(new[] { "LINEST" })
        {
            // Two value operands (y values, x values) followed by two logical operands, read by
            // EvaluateResult as the constant flag and the statistics flag; only the first of the
            // three trailing booleans differs between the two logical operands.
            FixedArguments = new OperandList(new Operand[] {
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Logical, true,false,false),
                new Operand(ArgumentValueFlags.Logical, false,false,false)
            });
            // The result is a multi-cell array, so the evaluator receives a range rather than a
            // single value.
            IsRangeResult = true;
            ResultType = ArgumentValueFlags.Array;
        }
        /// <summary>
        /// Returns the parameters of a linear trend.
        /// </summary>
        /// <param name="op">The evaluation context.</param>
        /// <param name="be">The reader of the function's arguments.</param>
        /// <returns>The result array, or null when an error has been set.</returns>
        public override CalcReferenceBase EvaluateResult(EvalContext op, ArgumentReader be)
        {
            // Argument 0 holds the y values and argument 1 the x values (null when omitted).
            // Argument 2, held in flag, chooses whether an intercept is fitted. Argument 3 chooses
            // whether the extra statistics rows are produced.
            CalcReferenceBase array = be.EvaluateAt(op, 0);
            CalcReferenceBase array2 = be.EvaluateAt(op, 1);
            bool flag = be.GetLogicalAt(op, 2);
            bool includeStatistics = be.GetLogicalAt(op, 3);
            // Without y values nothing can be fitted, so the call fails with #VALUE!.
            if (FunctionHelpers.AnyNull(new CalcReferenceBase[] { array }))
            {
                op.Error = CalcError.Value;
                return null;
            }
            // A supplied second argument that FunctionHelpers.IsSingleCell rejects stops
            // evaluation here with #REF!.
            if ((array2 != null) && !FunctionHelpers.IsSingleCell(array2))
            {
                op.Error = CalcError.Ref;
                return null;
            }
            // m_rows and m_columns describe the y range; num3 and num4 below describe the x range
            // and decide which path runs.
            int m_rows = array.RowCount;
            int m_columns = array.ColumnCount;
            int num3;
            int num4;
            // With no x argument, a range shaped like y is filled with 1, 2, 3, ... in row-major
            // order. For example, a 2 by 3 y range gets x rows {1,2,3} and {4,5,6}, so the shapes
            // match and the single-predictor path applies.
            if (array2 == null)
            {
                array2 = new CalcRange(array.Owner, true);
                double[,] tmp = new double[m_rows, m_columns];
                for (int i = 0; i < m_rows; i++)
                {
                    for (int j = 0; j < m_columns; j++)
                    {
                        tmp[i, j] = (i * m_columns) + j + 1;
                    }
                }
                ((CalcRange)array2).SetNumbers(tmp);
            }
            num3 = array2.RowCount;
            num4 = array2.ColumnCount;
            // The x cell count must be a whole multiple of the y cell count. With 4 y cells, 8 x
            // cells (two predictors) pass, while 6 x cells fail with #REF!.
            if ((array2.CountCells(CriteriaTypeFlags.All) % array.CountCells(CriteriaTypeFlags.All)) != 0)
            {
                op.Error = CalcError.Ref;
                return null;
            }
            // Identical shapes mean one predictor paired cell by cell. Requesting statistics with
            // no constant skips this block, and the matrix path below handles it if y is a single
            // column or row.
            if ((m_rows == num3) && (m_columns == num4))
            {
                if (flag || !includeStatistics)
                {
                    // d is the number of observation pairs n, kept as a double so the formulas
                    // below divide in floating point.
                    double d = num3 * num4;
                    double num6 = 0.0;
                    double num7 = 0.0;
                    double num8 = 0.0;
                    double num9 = 0.0;
                    double num10 = 0.0;
                    // Both ranges are rewound before the paired walk so that the sums start from
                    // their first cells.
                    array.Reset();
                    array2.Reset();
                    // num6 = Σx, num7 = Σx², num8 = Σy, num9 = Σy², num10 = Σxy, accumulated pair
                    // by pair.
                    while (array2.IsNumericValue() && array.IsNumericValue())
                    {
                        CalcValue cell = array2.GetValue();
                        CalcValue num12 = array.GetValue();
                        // An error cell in x is reported before one in y. A value that is neither
                        // error nor number ends the call with #VALUE! instead of being skipped.
                        if (cell.RawType == ValueKind2.Error)
                        {
                            op.Error = cell.ErrorValue;
                            return null;
                        }
                        if (num12.RawType == ValueKind2.Error)
                        {
                            op.Error = num12.ErrorValue;
                            return null;
                        }
                        if (cell.RawType != ValueKind2.Number || num12.RawType != ValueKind2.Number)
                        {
                            op.Error = CalcError.Value;
                            return null;
                        }
                        double j = cell.NumberValue;
                        double num14 = num12.NumberValue;
                        num6 += j;
                        num7 += j * j;
                        num8 += num14;
                        num9 += num14 * num14;
                        num10 += j * num14;
                    }
                    double num15;
                    double num16;
                    if (flag)
                    {
                        // A single data point cannot define a slope, so the slope is 0 and the
                        // intercept is that point's y value.
                        if (((m_rows == num3) && (num3 == 1)) && ((m_columns == num4) && (num4 == 1)))
                        {
                            num15 = 0.0;
                            array.Reset();
                            CalcValue num18 = array.GetValue();
                            num16 = num18.NumberValue;
                        }
                        else
                        {
                            // Standard least-squares slope and intercept. For x = 1,2,3 and y =
                            // 2,4,7, Σx=6, Σx²=14, Σy=13, Σxy=31 and the shared denominator is
                            // 3·14−36 = 6. That gives slope (93−78)/6 = 2.5 and intercept
                            // (13·14−6·31)/6 = −0.667.
                            num15 = ((d * num10) - (num6 * num8)) / ((d * num7) - (num6 * num6));
                            num16 = ((num8 * num7) - (num6 * num10)) / ((d * num7) - (num6 * num6));
                        }
                    }
                    else
                    {
                        // With the line forced through the origin, the slope is Σxy/Σx² and the
                        // intercept stays 0.
                        num15 = num10 / num7;
                        num16 = 0.0;
                    }
                    // The output has 2 columns, slope then intercept, and 5 rows when statistics
                    // are requested, otherwise 1.
                    int num20 = includeStatistics ? 5 : 1;
                    int num21 = 2;
                    CalcValue cell2 = new CalcValue();
                    CellMatrix resArray = new CellMatrix(num20, num21, cell2, ArrayOptions.Default, AllocationKind.None);
                    CellMatrix lj3 = resArray;
                    int num23 = 0;
                    int num24 = 0;
                    cell2 = new CalcValue();
                    cell2.NumberValue = num15;
                    lj3[num23, num24] = cell2;
                    CellMatrix lj6 = resArray;
                    int num26 = 0;
                    int num27 = 1;
                    cell2 = new CalcValue();
                    cell2.NumberValue = num16;
                    lj6[num26, num27] = cell2;
                    if (includeStatistics)
                    {
                        // These are n times the centred sums: num28 = n·Sxx, num29 = n·Syy, num30
                        // = n·Sxy. In the example they are 6, 38 and 15.
                        double num28 = (d * num7) - (num6 * num6);
                        double num29 = (d * num9) - (num8 * num8);
                        double num30 = (d * num10) - (num6 * num8);
                        // Residual sum of squares Σy² − bΣy − mΣxy. In the example that is 69 +
                        // 0.667·13 − 2.5·31 = 0.167.
                        double num31 = (num9 - (num16 * num8)) - (num15 * num10);
                        // num32 is r², the squared correlation. In the example it is 15²/(6·38) =
                        // 0.987.
                        double num32 = (num30 * num30) / (num28 * num29);
                        // With fewer than three points there are no residual degrees of freedom
                        // (n−2 ≤ 0), so the standard errors and the F statistic become #NUM!.
                        if (d < 3.0)
                        {
                            CellMatrix j4 = resArray;
                            int num33 = 1;
                            int num34 = 0;
                            cell2 = new CalcValue();
                            cell2.ErrorValue = CalcError.Num;
                            j4[num33, num34] = cell2;
                            CellMatrix j5 = resArray;
                            int num35 = 1;
                            int num36 = 1;
                            cell2 = new CalcValue();
                            cell2.ErrorValue = CalcError.Num;
                            j5[num35, num36] = cell2;
                            CellMatrix j6 = resArray;
                            int num37 = 2;
                            int num38 = 1;
                            cell2 = new CalcValue();
                            cell2.ErrorValue = CalcError.Num;
                            j6[num37, num38] = cell2;
                            CellMatrix j7 = resArray;
                            int num39 = 3;
                            int num40 = 0;
                            cell2 = new CalcValue();
                            cell2.ErrorValue = CalcError.Num;
                            j7[num39, num40] = cell2;
                        }
                        else
                        {
                            CellMatrix j8 = resArray;
                            int num41 = 1;
                            int num42 = 0;
                            cell2 = new CalcValue();
                            // Standard error of the slope, √(SSres/(n−2)/Sxx). The factor d turns
                            // num28 back into Sxx. In the example this gives √(0.167·3/6) = 0.289.
                            cell2.NumberValue = Math.Sqrt(num31 * d / (num28 * (d - 2.0)));
                            j8[num41, num42] = cell2;
                            CellMatrix j9 = resArray;
                            int num43 = 1;
                            int num44 = 1;
                            cell2 = new CalcValue();
                            // Standard error of the intercept, which scales the slope variance by
                            // Σx²/n. In the example it is √(0.167·14/6) = 0.624.
                            cell2.NumberValue = Math.Sqrt(num31 * num7 / (num28 * (d - 2.0)));
                            j9[num43, num44] = cell2;
                            CellMatrix k10 = resArray;
                            int num45 = 2;
                            int num46 = 1;
                            cell2 = new CalcValue();
                            // Standard error of the y estimate. The numerator divided by n equals
                            // SSres, so this is √(SSres/(n−2)). In the example: (38−37.5)/3 =
                            // 0.167, giving 0.408.
                            cell2.NumberValue = Math.Sqrt((num29 - ((num30 * num30) / num28)) / (d * (d - 2.0)));
                            k10[num45, num46] = cell2;
                            // A perfect fit (r² = 1) leaves no residual variance, so the F
                            // statistic r²(n−2)/(1−r²) is #NUM!. In the example F = 0.987·1/0.013
                            // ≈ 75.
                            if (num32 == 1.0)
                            {
                                CellMatrix k11 = resArray;
                                int num47 = 3;
                                int num48 = 0;
                                cell2 = new CalcValue();
                                cell2.ErrorValue = CalcError.Num;
                                k11[num47, num48] = cell2;
                            }
                            else
                            {
                                CellMatrix k12 = resArray;
                                int num49 = 3;
                                int num50 = 0;
                                cell2 = new CalcValue();
                                cell2.NumberValue = (num32 * (d - 2.0)) / (1.0 - num32);
                                k12[num49, num50] = cell2;
                            }
                        }
                        CellMatrix k13 = resArray;
                        int num51 = 2;
                        int num52 = 0;
                        cell2 = new CalcValue();
                        cell2.NumberValue = num32;
                        k13[num51, num52] = cell2;
                        CellMatrix k14 = resArray;
                        int num53 = 3;
                        int num54 = 1;
                        cell2 = new CalcValue();
                        // Residual degrees of freedom n−2, written even when it is below 1.
                        cell2.NumberValue = d - 2.0;
                        k14[num53, num54] = cell2;
                        CellMatrix k15 = resArray;
                        int num55 = 4;
                        int num56 = 0;
                        cell2 = new CalcValue();
                        // Regression sum of squares Syy − SSres. In the example 38/3 − 0.167 =
                        // 12.5.
                        cell2.NumberValue = (num29 / d) - num31;
                        k15[num55, num56] = cell2;
                        CellMatrix k16 = resArray;
                        int num57 = 4;
                        int num58 = 1;
                        cell2 = new CalcValue();
                        cell2.NumberValue = num31;
                        k16[num57, num58] = cell2;
                    }
                    // The filled matrix is attached to a new range owned by the caller's host and
                    // returned as the array result.
                    CalcRange result = new CalcRange(be.Host, true);
                    result.OnArea(resArray);
                    return result;
                }
            }
            // The matrix path needs y to be a single column with as many rows as x, or a single
            // row with as many columns as x. Each x column (or row) is then a separate predictor.
            if (((m_columns == 1) && (m_rows == num3)) || ((m_rows == 1) && (m_columns == num4)))
            {
                int num60;
                int num64;
                double[] numArray;
                double[,] numArray2;
                double[,] numArray3;
                double[] numArray4;
                double[,] numArray5;
                // num60 is the observation count n and num64 the predictor count p. For a y column
                // they are x's rows and columns. For a y row they are x's columns and rows.
                if (m_columns == 1)
                {
                    num60 = num3;
                    num64 = num4;
                    numArray2 = new double[num60, num64];
                    numArray = new double[num60];
                    int index = 0;
                    array.Reset();
                    // The y values are copied in scan order into numArray; any non-number ends the
                    // call with #VALUE!.
                    while (array.IsNumericValue())
                    {
                        if (array.ValueCategory != ValueKind2.Number)
                        {
                            op.Error = CalcError.Value;
                            return null;
                        }
                        numArray[index] = array.NumberValue;
                        index++;
                    }
                    index = 0;
                    array2.Reset();
                    while (array2.IsNumericValue())
                    {
                        if (array2.ValueCategory != ValueKind2.Number)
                        {
                            op.Error = CalcError.Value;
                            return null;
                        }
                        // Consecutive x values fill numArray2 row by row as an n by p matrix: the
                        // k-th value lands at [k / p, k % p].
                        numArray2[index / num64, index % num64] = array2.NumberValue;
                        index++;
                    }
                }
                else
                {
                    // Row orientation swaps the roles: n comes from x's column count and p from
                    // its row count. The same consecutive-fill rule is then used.
                    num60 = num4;
                    num64 = num3;
                    numArray2 = new double[num60, num64];
                    numArray = new double[num60];
                    int num65 = 0;
                    array.Reset();
                    while (array.IsNumericValue())
                    {
                        if (array.ValueCategory != ValueKind2.Number)
                        {
                            op.Error = CalcError.Value;
                            return null;
                        }
                        numArray[num65] = array.NumberValue;
                        num65++;
                    }
                    num65 = 0;
                    array2.Reset();
                    while (array2.IsNumericValue())
                    {
                        if (array2.ValueCategory != ValueKind2.Number)
                        {
                            op.Error = CalcError.Value;
                            return null;
                        }
                        numArray2[num65 / num64, num65 % num64] = array2.NumberValue;
                        num65++;
                    }
                }
                // numArray3 is the augmented normal-equation matrix of size (p+1)×(p+2). Index 0
                // stands for the intercept term, columns 1..p for the predictors, and the last
                // column for the right-hand side Xᵀy. numArray5 starts as the identity and
                // receives the same row operations, so it ends as the inverse of XᵀX when
                // statistics are requested.
                numArray3 = new double[num64 + 1, num64 + 2];
                numArray4 = new double[num64 + 2];
                numArray5 = includeStatistics ? new double[num64 + 1, num64 + 1] : null;
                // Each observation adds to Σx_j in row and column 0, to Σx_j·x_k in the inner
                // block, to Σy and Σx_j·y in the last column, and to Σy² in numArray4.
                for (int k = 0; k < num60; k++)
                {
                    numArray4[num64 + 1] += numArray[k] * numArray[k];
                    numArray3[0, num64 + 1] += numArray[k];
                    // numArray4 keeps the untouched right-hand side: Σy at index 0, Σx_j·y at j+1,
                    // and Σy² at p+1. It is needed after elimination has overwritten numArray3.
                    numArray4[0] = numArray3[0, num64 + 1];
                    for (int num66 = 0; num66 < num64; num66++)
                    {
                        numArray3[0, num66 + 1] += numArray2[k, num66];
                        numArray3[num66 + 1, 0] = numArray3[0, num66 + 1];
                        numArray3[num66 + 1, num64 + 1] += numArray2[k, num66] * numArray[k];
                        numArray4[num66 + 1] = numArray3[num66 + 1, num64 + 1];
                        // Only pairs with k ≥ j are accumulated, and each one is mirrored so the
                        // matrix stays symmetric.
                        for (int num67 = num66; num67 < num64; num67++)
                        {
                            numArray3[num67 + 1, num66 + 1] += numArray2[k, num66] * numArray2[k, num67];
                            numArray3[num66 + 1, num67 + 1] = numArray3[num67 + 1, num66 + 1];
                        }
                    }
                }
                // The intercept's own entry is the count n; for x = 1,2,3 the system is [[3, 6 |
                // 13], [6, 14 | 31]].
                numArray3[0, 0] = num60;
                if (includeStatistics)
                {
                    for (int num68 = 0; num68 < (num64 + 1); num68++)
                    {
                        // Identity start for the inverse that supplies the coefficient variances.
                        numArray5[num68, num68] = 1.0;
                    }
                }
                // Gauss-Jordan elimination over all p+1 equations. In the example, pivot 0 gives
                // rows [1,2|4.333] and [0,2|5]. Pivot 1 then gives [1,0|−0.667] and [0,1|2.5],
                // leaving each coefficient in the last column.
                if (flag)
                {
                    for (int num69 = 0; num69 < (num64 + 1); num69++)
                    {
                        double num70;
                        // A zero pivot is replaced by swapping in the first lower row with a
                        // non-zero entry in that column. numArray5 is swapped in step so it keeps
                        // matching.
                        if (numArray3[num69, num69] == 0.0)
                        {
                            bool flag2 = false;
                            for (int num71 = num69 + 1; (!flag2 && (num71 < (num64 + 1))); num71++)
                            {
                                if (numArray3[num71, num69] != 0.0)
                                {
                                    for (int num72 = 0; num72 < (num64 + 2); num72++)
                                    {
                                        double num73 = numArray3[num69, num72];
                                        numArray3[num69, num72] = numArray3[num71, num72];
                                        numArray3[num71, num72] = num73;
                                    }
                                    if (includeStatistics)
                                    {
                                        for (int num74 = 0; num74 < (num64 + 1); num74++)
                                        {
                                            double num75 = numArray5[num69, num74];
                                            numArray5[num69, num74] = numArray5[num71, num74];
                                            numArray5[num71, num74] = num75;
                                        }
                                    }
                                    flag2 = true;
                                }
                            }
                            // No usable pivot means XᵀX is singular, for instance when one
                            // predictor repeats another, so the call fails with #NUM!.
                            if (!flag2)
                            {
                                op.Error = CalcError.Num;
                                return null;
                            }
                        }
                        // Scaling the pivot row makes its diagonal 1; the inverse row is scaled by
                        // the same factor.
                        num70 = 1.0 / numArray3[num69, num69];
                        for (int num76 = 0; num76 < (num64 + 2); num76++)
                        {
                            numArray3[num69, num76] = numArray3[num69, num76] * num70;
                        }
                        if (includeStatistics)
                        {
                            for (int num77 = 0; num77 < (num64 + 1); num77++)
                            {
                                numArray5[num69, num77] = numArray5[num69, num77] * num70;
                            }
                        }
                        // Subtracting multiples of the pivot row clears the pivot column in every
                        // other row, so after the last pivot the left block is the identity.
                        for (int num78 = 0; num78 < (num64 + 1); num78++)
                        {
                            if (num78 != num69)
                            {
                                num70 = -numArray3[num78, num69];
                                for (int num79 = 0; num79 < (num64 + 2); num79++)
                                {
                                    numArray3[num78, num79] = numArray3[num78, num79] + (num70 * numArray3[num69, num79]);
                                }
                                if (includeStatistics)
                                {
                                    for (int num80 = 0; num80 < (num64 + 1); num80++)
                                    {
                                        numArray5[num78, num80] = numArray5[num78, num80] + (num70 * numArray5[num69, num80]);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a constant, row and column 0 are left out, so only the p predictor
                    // equations are solved.
                    for (int num81 = 1; num81 < (num64 + 1); num81++)
                    {
                        double num82;
                        if (numArray3[num81, num81] == 0.0)
                        {
                            bool flag3 = false;
                            for (int num83 = num81 + 1; (!flag3 && (num83 < (num64 + 1))); num83++)
                            {
                                if (numArray3[num83, num81] != 0.0)
                                {
                                    for (int num84 = 0; num84 < (num64 + 2); num84++)
                                    {
                                        double num85 = numArray3[num81, num84];
                                        numArray3[num81, num84] = numArray3[num83, num84];
                                        numArray3[num83, num84] = num85;
                                    }
                                    if (includeStatistics)
                                    {
                                        for (int num86 = 0; num86 < (num64 + 1); num86++)
                                        {
                                            double num87 = numArray5[num81, num86];
                                            numArray5[num81, num86] = numArray5[num83, num86];
                                            numArray5[num83, num86] = num87;
                                        }
                                    }
                                    flag3 = true;
                                }
                            }
                            if (!flag3)
                            {
                                op.Error = CalcError.Num;
                                return null;
                            }
                        }
                        num82 = 1.0 / numArray3[num81, num81];
                        for (int num88 = 1; num88 < (num64 + 2); num88++)
                        {
                            numArray3[num81, num88] = numArray3[num81, num88] * num82;
                        }
                        if (includeStatistics)
                        {
                            for (int num89 = 1; num89 < (num64 + 1); num89++)
                            {
                                numArray5[num81, num89] = numArray5[num81, num89] * num82;
                            }
                        }
                        for (int num90 = 1; num90 < (num64 + 1); num90++)
                        {
                            if (num90 != num81)
                            {
                                num82 = -numArray3[num90, num81];
                                for (int num91 = 1; num91 < (num64 + 2); num91++)
                                {
                                    numArray3[num90, num91] = numArray3[num90, num91] + (num82 * numArray3[num81, num91]);
                                }
                                if (includeStatistics)
                                {
                                    for (int num92 = 1; num92 < (num64 + 1); num92++)
                                    {
                                        numArray5[num90, num92] = numArray5[num90, num92] + (num82 * numArray5[num81, num92]);
                                    }
                                }
                            }
                        }
                        // Zeroing the intercept's right-hand side makes the intercept read back as
                        // 0 in the output.
                        numArray3[0, num64 + 1] = 0.0;
                    }
                }
                // Output is 1 or 5 rows by p+1 columns.
                int num93 = includeStatistics ? 5 : 1;
                int num94 = num64 + 1;
                CalcValue cell3 = new CalcValue();
                CellMatrix j = new CellMatrix(num93, num94, cell3, ArrayOptions.Default, AllocationKind.None);
                for (int num95 = 0; num95 < (num64 + 1); num95++)
                {
                    CellMatrix j10 = j;
                    int num96 = 0;
                    int num97 = num95;
                    cell3 = new CalcValue();
                    // Coefficients are written in reverse: column 0 gets the last predictor's
                    // slope and the final column gets the intercept. In the example the row is
                    // [2.5, −0.667].
                    cell3.NumberValue = numArray3[num64 - num95, num64 + 1];
                    j10[num96, num97] = cell3;
                }
                if (includeStatistics)
                {
                    double num98;
                    // num99 is the total sum of squares, Σy² − (Σy)²/n, or the uncentered Σy²
                    // without a constant. num98 is the residual sum, Σy² − Σ bᵢ·(Xᵀy)ᵢ, which uses
                    // the saved right-hand side. num102 is the regression sum of squares.
                    double num99 = flag ? numArray4[num64 + 1] - ((numArray4[0] * numArray4[0]) / ((double) num60)) : numArray4[num64 + 1];
                    num98 = numArray4[num64 + 1];
                    for (int num101 = 0; num101 < (num64 + 1); num101++)
                    {
                        // In the example, 69 − (−0.667·13 + 2.5·31) = 0.167, matching the
                        // single-predictor path.
                        num98 -= numArray3[num101, num64 + 1] * numArray4[num101];
                    }
                    double num102 = num99 - num98;
                    // A total sum of squares of 0 (all y equal, with a constant) leaves r²
                    // undefined, so it becomes #NUM!.
                    if (num99 == 0.0)
                    {
                        CellMatrix j11 = j;
                        int num103 = 2;
                        int num104 = 0;
                        cell3 = new CalcValue();
                        cell3.ErrorValue = CalcError.Num;
                        j11[num103, num104] = cell3;
                    }
                    else
                    {
                        CellMatrix j13 = j;
                        int num105 = 2;
                        int num106 = 0;
                        cell3 = new CalcValue();
                        cell3.NumberValue = num102 / num99;
                        j13[num105, num106] = cell3;
                    }
                    CellMatrix j14 = j;
                    int num107 = 4;
                    int num108 = 0;
                    cell3 = new CalcValue();
                    cell3.NumberValue = num102;
                    j14[num107, num108] = cell3;
                    CellMatrix j15 = j;
                    int num109 = 4;
                    int num110 = 1;
                    cell3 = new CalcValue();
                    cell3.NumberValue = num98;
                    j15[num109, num110] = cell3;
                    if (flag)
                    {
                        // With a constant, the residual degrees of freedom are n−p−1. When that is
                        // 0, the standard errors and the y standard error are #NUM!.
                        if ((((double) num60) - num64) - 1.0 == 0.0)
                        {
                            CellMatrix j16 = j;
                            int num111 = 2;
                            int num112 = 1;
                            cell3 = new CalcValue();
                            cell3.ErrorValue = CalcError.Num;
                            j16[num111, num112] = cell3;
                            for (int num113 = 0; num113 < (num64 + 1); num113++)
                            {
                                CellMatrix j17 = j;
                                int num114 = 1;
                                int num115 = num113;
                                cell3 = new CalcValue();
                                cell3.ErrorValue = CalcError.Num;
                                j17[num114, num115] = cell3;
                            }
                        }
                        else
                        {
                            // num116 is the residual variance SSres/(n−p−1). Each coefficient's
                            // standard error is √(variance × its diagonal entry of the inverse).
                            // In the example the inverse diagonal is 14/6 and 3/6, so with
                            // variance 0.167 this gives 0.624 for the intercept and 0.289 for the
                            // slope.
                            double num116 = num98 / ((((double) num60) - num64) - 1.0);
                            for (int num117 = 0; num117 < (num64 + 1); num117++)
                            {
                                CellMatrix j18 = j;
                                int num118 = 1;
                                // The same reversal as the coefficient row keeps each standard
                                // error under its coefficient.
                                int num119 = num64 - num117;
                                cell3 = new CalcValue();
                                cell3.NumberValue = Math.Sqrt(num116 * numArray5[num117, num117]);
                                j18[num118, num119] = cell3;
                            }
                            CellMatrix j19 = j;
                            int num120 = 2;
                            int num121 = 1;
                            cell3 = new CalcValue();
                            // Standard error of the y estimate, √(SSres/df).
                            cell3.NumberValue = Math.Sqrt(num116);
                            j19[num120, num121] = cell3;
                        }
                        // A zero residual sum makes the F statistic df·SSreg/(SSres·p) a division
                        // by zero, so it becomes #NUM!.
                        if (num98 == 0.0)
                        {
                            CellMatrix j20 = j;
                            int num122 = 3;
                            int num123 = 0;
                            cell3 = new CalcValue();
                            cell3.ErrorValue = CalcError.Num;
                            j20[num122, num123] = cell3;
                        }
                        else
                        {
                            CellMatrix j21 = j;
                            int num124 = 3;
                            int num125 = 0;
                            cell3 = new CalcValue();
                            cell3.NumberValue = ((((double) num60) - num64) - 1.0) * num102 / (num98 * num64);
                            j21[num124, num125] = cell3;
                        }
                        CellMatrix j22 = j;
                        int num126 = 3;
                        int num127 = 1;
                        cell3 = new CalcValue();
                        // Residual degrees of freedom n−p−1.
                        cell3.NumberValue = (((double) num60) - num64) - 1.0;
                        j22[num126, num127] = cell3;
                    }
                    else
                    {
                        // Without a constant, the residual degrees of freedom are n−p, since no
                        // intercept is estimated.
                        if ((((double) num60) - num64) == 0.0)
                        {
                            for (int num128 = 0; num128 < (num64 + 1); num128++)
                            {
                                CellMatrix j23 = j;
                                int num129 = 1;
                                int num130 = num128;
                                cell3 = new CalcValue();
                                cell3.ErrorValue = CalcError.Num;
                                j23[num129, num130] = cell3;
                            }
                            CellMatrix j24 = j;
                            int num131 = 2;
                            int num132 = 1;
                            cell3 = new CalcValue();
                            cell3.ErrorValue = CalcError.Num;
                            j24[num131, num132] = cell3;
                        }
                        else
                        {
                            double num133 = num98 / (((double) num60) - num64);
                            CellMatrix j25 = j;
                            int num134 = 1;
                            int num135 = num64;
                            cell3 = new CalcValue();
                            // The intercept was not estimated, so its standard error cell holds
                            // #N/A.
                            cell3.ErrorValue = CalcError.NA;
                            j25[num134, num135] = cell3;
                            for (int num136 = 1; num136 < (num64 + 1); num136++)
                            {
                                CellMatrix j26 = j;
                                int num137 = 1;
                                int num138 = num64 - num136;
                                cell3 = new CalcValue();
                                cell3.NumberValue = Math.Sqrt(num133 * numArray5[num136, num136]);
                                j26[num137, num138] = cell3;
                            }
                            CellMatrix j27 = j;
                            int num139 = 2;
                            int num140 = 1;
                            cell3 = new CalcValue();
                            cell3.NumberValue = Math.Sqrt(num133);
                            j27[num139, num140] = cell3;
                        }
                        if (num98 == 0.0)
                        {
                            CellMatrix j28 = j;
                            int num141 = 3;
                            int num142 = 0;
                            cell3 = new CalcValue();
                            cell3.ErrorValue = CalcError.Num;
                            j28[num141, num142] = cell3;
                        }
                        else
                        {
                            CellMatrix j29 = j;
                            int num143 = 3;
                            int num144 = 0;
                            cell3 = new CalcValue();
                            // F statistic (n−p)·SSreg/(SSres·p) for the through-origin fit.
                            cell3.NumberValue = (((double) num60) - num64) * num102 / (num98 * num64);
                            j29[num143, num144] = cell3;
                        }
                        CellMatrix j30 = j;
                        int num145 = 3;
                        int num146 = 1;
                        cell3 = new CalcValue();
                        cell3.NumberValue = ((double) num60) - num64;
                        j30[num145, num146] = cell3;
                    }
                    // Statistics rows 2 to 4 have values only in their first two columns; the
                    // remaining columns are filled with #N/A.
                    for (int num147 = 2; num147 < 5; num147++)
                    {
                        for (int num148 = 2; num148 < (num64 + 1); num148++)
                        {
                            CellMatrix j31 = j;
                            int num149 = num147;
                            int num150 = num148;
                            cell3 = new CalcValue();
                            cell3.ErrorValue = CalcError.NA;
                            j31[num149, num150] = cell3;
                        }
                    }
                }
                CalcRange result = new CalcRange(be.Host, true);
                result.OnArea(j);
                return result;
            }
            // Shapes that fit neither path, such as a 2D y with a differently shaped x, end with
            // #NUM!.
            op.Error = CalcError.Num;
            return null;
        }
    }
}
