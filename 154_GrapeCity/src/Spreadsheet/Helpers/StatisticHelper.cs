/*
 * Fits least-squares curves over chart series: linear, exponential, logarithmic, power and
 * polynomial, plus plain and vectorized sums. Each fit reads y from an INumericValues and gets x
 * from xValFn(index), or uses the 1-based position i + 1 when xValFn is null. Points whose y, x or
 * transformed value is infinite or NaN are skipped, not treated as zero. Where an intercept is
 * taken, NaN means it is fitted freely; any other value forces the curve through it and turns the
 * solve into a fit through the origin of shifted data.
 */
using GrapeCity.Spreadsheet.Charts.Data;
using System;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Spreadsheet.Helpers
{
    static class StatisticHelper
    {
        // 回帰直線作成のための計算
        // スロープ y=bx+aの微分
        // dy/dx(ここではy'と表記)はこの軸位置において傾きbに等しい
        public static (double min, double max) LinearRegression(GrapeCity.Spreadsheet.Charts.Data.INumericValues yVals, Func<int, double> xValFn, double intercept, out double rSquared, out double yIntercept, out double slope)
        {
            double sumX = 0.0, sumY = 0.0, sumX2 = 0.0, sumY2 = 0.0, sumXY = 0.0;
            int N = 0;
            int count = yVals.Count;
            double min, max;
            double denominator, denominator2, numerator;


            if (double.IsNaN(intercept))
            {
                if (xValFn == null)
                {
                    min = 1.0;
                    max = count;
                    for (int i = 0; i < count; i++)
                    {
                        var y = yVals.GetDoubleValue(i);
                        if (CoreRT.IsInfinityOrNaN(y))
                            continue;
                        var x = i + 1.0;
                        sumX += x;
                        sumX2 += x * x;
                        sumY += y;
                        sumY2 += y * y;
                        sumXY += (x * y);
                        N++;
                    }
                }
                else
                {
                    min = double.MaxValue;
                    max = double.MinValue;
                    for (int i = 0; i < count; i++)
                    {
                        var y = yVals.GetDoubleValue(i);
                        if (CoreRT.IsInfinityOrNaN(y))
                            continue;
                        var x = xValFn(i);
                        if (CoreRT.IsInfinityOrNaN(x))
                            continue;
                        sumX += x;
                        sumX2 += x * x;
                        sumY += y;
                        sumY2 += y * y;
                        sumXY += (x * y);
                        if (x < min)
                            min = x;
                        if (x > max)
                            max = x;
                        N++;
                    }
                }
                // Example: (1,2), (2,4), (3,6) give N 3, Σx 6, Σx² 14, Σy 12 and Σxy 28, so slope
                // (84−72)/(42−36) = 2 and intercept (168−168)/6 = 0. With no points, or all x
                // equal, both come out NaN.
                slope = (N * sumXY - sumX * sumY) / (N * sumX2 - sumX * sumX);
                yIntercept = (sumY * sumX2 - sumX * sumXY) / (N * sumX2 - sumX * sumX);
            }
            else
            {
                if (xValFn == null)
                {
                    min = 1.0;
                    max = count;
                    for (int i = 0; i < count; i++)
                    {
                        var y = yVals.GetDoubleValue(i);
                        if (CoreRT.IsInfinityOrNaN(y))
                            continue;
                        // Subtracting the forced intercept turns the task into fitting a line
                        // through the origin.
                        y -= intercept;
                        var x = i + 1.0;
                        sumX += x;
                        sumX2 += x * x;
                        sumY += y;
                        sumY2 += y * y;
                        sumXY += (x * y);
                        N++;
                    }
                }
                else
                {
                    min = double.MaxValue;
                    max = double.MinValue;
                    for (int i = 0; i < count; i++)
                    {
                        var y = yVals.GetDoubleValue(i);
                        if (CoreRT.IsInfinityOrNaN(y))
                            continue;
                        var x = xValFn(i);
                        if (CoreRT.IsInfinityOrNaN(x))
                            continue;
                        y -= intercept;
                        sumX += x;
                        sumX2 += x * x;
                        sumY += y;
                        sumY2 += y * y;
                        sumXY += (x * y);
                        if (x < min)
                            min = x;
                        if (x > max)
                            max = x;
                        N++;
                    }
                }
                // Example: intercept 1 with y 3 and 5 at x 1 and 2 gives shifted y 2 and 4, Σxy 10
                // and Σx² 5, so the slope is 2.
                slope = sumXY / sumX2;

                // rSquared below is computed from the shifted y values as a fit through the
                // origin.
                yIntercept = intercept;
            }

            // 予定近似値算出
            denominator = N * sumX2 - sumX * sumX;
            denominator2 = N * sumY2 - sumY * sumY;
            numerator = (N * sumXY - sumX * sumY);
            // A free fit uses the squared Pearson correlation: in the (1,2), (2,4), (3,6) example
            // the numerator is 12, the x term 6 and the y term 24, so R² = 144/144 = 1. A forced
            // fit uses the uncentered (Σxy)²/(Σx²Σy²).
            rSquared = double.IsNaN(intercept)
                ? (numerator * numerator) / (denominator * denominator2)
                : (sumXY * sumXY) / (sumX2 * sumY2);
            return (min, max);
        }

        /// <summary>
        /// Counts the finite values and sums them and their squares; [1, NaN, 3] gives count 2, sum
        /// 4 and sum2 10.
        /// </summary>
        internal static void Sum(GrapeCity.Spreadsheet.Charts.Data.INumericValues numberValues, out int count, out double sum, out double sum2)
        {
            count = 0;
            sum = 0.0; sum2 = 0.0;

            int noOfPoints = numberValues.Count;
            for (int pt = 0; pt < noOfPoints; pt++)
            {
                var d = numberValues.GetDoubleValue(pt);
                if (!(CoreRT.IsInfinityOrNaN(d)))
                {
                    count++;
                    sum += d;
                    sum2 += d * d;
                }
            }
        }
        // 作成済み回帰曲線シリーズ
        // exp：指数近似による。(指数)
        public static void ExponentialRegression(GrapeCity.Spreadsheet.Charts.Data.INumericValues yVals, Func<int, double> xValFn, double intercept, out double a, out double b)
        {
            // y=ae^(bx)
            int N = 0;
            int count = yVals.Count;
            double sumX = 0.0, sumY = 0.0, sumX2 = 0.0, sumY2 = 0.0, sumXY = 0.0;
            double y;
            // In the free case, b is the slope of ln y on x and a is e raised to that regression's
            // intercept.
            if (double.IsNaN(intercept))
            {
                for (int i = 0; i < count; i++)
                {
                    y = yVals.GetDoubleValue(i);
                    if (CoreRT.IsInfinityOrNaN(y))
                        continue;
                    var x = xValFn != null ? xValFn(i) : (i + 1.0);
                    if (CoreRT.IsInfinityOrNaN(x))
                        continue;
                    //y = ae^(bx)
                    //lny = lnae^(bx) = lna + bx
                    //Y = a + bXの形に整理
                    y = Math.Log(y);
                    // Log turns y = 0 into −∞ and a negative y into NaN, so non-positive values
                    // are dropped here.
                    if (CoreRT.IsInfinityOrNaN(y))
                        continue;
                    sumX += x;
                    sumX2 += x * x;
                    sumY += y;
                    sumY2 += y * y;
                    sumXY += (x * y);
                    N++;
                }
                // Example: y = e and e² at x 1 and 2 give ln y 1 and 2, so b = 1, the log
                // intercept is 0 and a = e⁰ = 1.
                b = (N * sumXY - sumX * sumY) / (N * sumX2 - sumX * sumX);
                a = (sumY * sumX2 - sumX * sumXY) / (N * sumX2 - sumX * sumX);
                //lna=Aとおくと、a=e^A、a=exp(A)として求めることができます。
                a = Math.Exp(a);
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    y = yVals.GetDoubleValue(i);
                    if (CoreRT.IsInfinityOrNaN(y))
                        continue;
                    var x = xValFn != null ? xValFn(i) : (i + 1.0);
                    if (CoreRT.IsInfinityOrNaN(x))
                        continue;

                    //y = ae^(bx), a=intercept
                    //ln(y/a) = bx
                    y = Math.Log(y / intercept);
                    // Dividing by the forced a before the log keeps only points whose y has the
                    // same sign as a.
                    if (CoreRT.IsInfinityOrNaN(y))
                        continue;
                    sumX += x;
                    sumX2 += x * x;
                    sumY += y;
                    sumY2 += y * y;
                    sumXY += (x * y);
                    N++;
                }
                // This is the through-origin slope of ln(y/a) on x; with no surviving points it is
                // 0/0, which is NaN.
                b = sumXY / sumX2;

                a = intercept;
            }
        }
        // 作成済み回帰曲線シリーズ
        // log：対数近似による。(対数近似曲線)
        public static void LogarithmicRegression(GrapeCity.Spreadsheet.Charts.Data.INumericValues yVals, Func<int, double> xValFn, out double a, out double b)
        {
            // y = a*ln(x) + b
            int count = yVals.Count;
            int N = 0;
            double x, y;
            double sumX = 0.0, sumX2 = 0.0, sumY = 0.0, sumY2 = 0.0, sumXY = 0.0;

            // Here a is the slope on ln x and b the intercept, the reverse of the letters in
            // PowerRegression; x ≤ 0 is dropped before the log.
            for (int i = 0; i < count; i++)
            {
                y = yVals.GetDoubleValue(i);
                if (CoreRT.IsInfinityOrNaN(y))
                    continue;
                x = xValFn != null ? xValFn(i) : (i + 1.0);
                if (x <= 0.0 || CoreRT.IsInfinityOrNaN(x))
                    continue;
                x = Math.Log(x);
                sumX += x;
                sumX2 += x * x;
                sumY += y;
                sumY2 += y * y;
                sumXY += (x * y);
                N++;
            }
            // Example: (1,1) and (e,4) give ln x 0 and 1, so a = 3 and b = 1, which is y = 3 ln x
            // + 1.
            a = (N * sumXY - sumX * sumY) / (N * sumX2 - sumX * sumX);
            b = (sumY * sumX2 - sumX * sumXY) / (N * sumX2 - sumX * sumX);
        }

        // 作成済み回帰曲線シリーズ
        // power：べき乗近似による。(べき近似曲線)
        public static void PowerRegression(GrapeCity.Spreadsheet.Charts.Data.INumericValues yVals, Func<int, double> xValFn, out double a, out double b)
        {
            // y=a*x^(b)
            //lny=lnax^（b)
            // = lna+ln(x^(b))
            // = lna + b*ln(x)

            // L = ln(y) ・・・①
            // M = ln(x) ・・・②

            //b= (nΣLM-ΣLΣM)/(nΣM^2-ΣMΣM)
            //a = (ΣLΣM^2-ΣMΣLM)/(nΣM^2-ΣMΣM)
            //※但しnはデータ列（担当データ件数）

            int count = yVals.Count;
            int N = 0;
            double x, y;
            double sumX = 0.0, sumX2 = 0.0, sumY = 0.0, sumY2 = 0.0, sumXY = 0.0;

            for (int i = 0; i < count; i++)
            {
                // The log is taken before the check, so y ≤ 0 becomes −∞ or NaN and the point is
                // skipped.
                y = Math.Log(yVals.GetDoubleValue(i));
                if (CoreRT.IsInfinityOrNaN(y))
                    continue;
                x = xValFn != null ? xValFn(i) : (i + 1.0);
                if (x <= 0.0 || CoreRT.IsInfinityOrNaN(x))
                    continue;
                x = Math.Log(x);
                sumX += x;
                sumX2 += x * x;
                sumY += y;
                sumY2 += y * y;
                sumXY += (x * y);
                N++;
            }
            // Example: (1,2) and (2,8) give M = 0 and ln 2 and L = ln 2 and 3 ln 2, so b = 2 and a
            // = e^(ln 2) = 2, which is y = 2x².
            b = (N * sumXY - sumX * sumY) / (N * sumX2 - sumX * sumX);
            a = (sumY * sumX2 - sumX * sumXY) / (N * sumX2 - sumX * sumX);
            // lna = A と置くと、a=e^A、a=exp(A)として求めることができます
            a = Math.Exp(a);
        }

        /// <summary>
        /// Returns order + 1 coefficients, highest power first: result[0] multiplies x^order and
        /// result[order] is the constant term. It packs the finite y values, builds the normal
        /// equations XᵀX·c = Xᵀy as an augmented matrix and solves them by Gauss–Jordan
        /// elimination. Null means the free-intercept solve found a pivot column with no nonzero
        /// entry.
        /// </summary>
        public static double[] PolynomialRegression(GrapeCity.Spreadsheet.Charts.Data.INumericValues knowY, Func<int, double> xValFn, double intercept, int order)
        {
            int numValues = 0;
            int numSeriesValues = knowY.Count;
            double[] seriesArray = new double[numSeriesValues];
            int[] indexArray = new int[numSeriesValues];
            if (double.IsNaN(intercept))
            {
                for (int i = 0; i < numSeriesValues; ++i)
                {
                    var v = knowY.GetDoubleValue(i);
                    if (CoreRT.IsInfinityOrNaN(v))
                        continue;
                    indexArray[numValues] = i;
                    seriesArray[numValues++] = v;
                }
            }
            else
            {
                for (int i = 0; i < numSeriesValues; ++i)
                {
                    var v = knowY.GetDoubleValue(i);
                    if (CoreRT.IsInfinityOrNaN(v))
                        continue;
                    indexArray[numValues] = i;
                    seriesArray[numValues++] = v - intercept;
                }
            }
            // From here on, only the finite y values are used, and they are packed to the front of
            // the array. x is taken from each value's original position, kept in indexArray.
            numSeriesValues = numValues;

            // set up the coefficient matrix
            // 取得した数値に対して指数処理を行う
            double[,] X = new double[numSeriesValues, order];
            // Column j holds x^(j+1); the constant column is implicit and handled by row and
            // column 0 of the normal matrix.
            for (int i = 0; i < numSeriesValues; ++i)
            {
                var x = xValFn != null ? xValFn(indexArray[i]) : (indexArray[i] + 1);
                if (CoreRT.IsInfinityOrNaN(x))
                    continue;
                for (int j = 0; j < order; ++j)
                {
                    X[i, j] = Math.Pow(x, j + 1);
                }
            }

            // build the normal equation
            // 変数の二乗の総和の最小値を求める
            double[,] normalMatrix = new double[(order + 1), (order + 2)];
            double[] rightSide = new double[order + 2];
            for (int i = 0; i < numSeriesValues; ++i)
            {
                double y = seriesArray[i];

                // right-hand side vector [Xt]·y:
                rightSide[order + 1] += y * y;
                normalMatrix[0, order + 1] += y;
                rightSide[0] = normalMatrix[0, order + 1];

                for (int j = 0; j < order; ++j)
                {
                    normalMatrix[0, j + 1] += X[i, j];
                    normalMatrix[j + 1, 0] = normalMatrix[0, j + 1];

                    normalMatrix[j + 1, order + 1] += X[i, j] * y;
                    rightSide[j + 1] = normalMatrix[j + 1, order + 1];

                    // XᵀX is symmetric, so only k ≥ j is summed and then mirrored.
                    for (int k = j; k < order; ++k)
                    {
                        normalMatrix[k + 1, j + 1] += X[i, j] * X[i, k]; //  X'・X
                        normalMatrix[j + 1, k + 1] = normalMatrix[k + 1, j + 1];
                    }
                }
            }
            // The constant column's self-product is just the point count, so it is set once after
            // the loop.
            normalMatrix[0, 0] = numSeriesValues;

            if (double.IsNaN(intercept))
            {
                // Gauss–Jordan elimination: find a nonzero pivot, swapping with a lower row if
                // needed, scale its row so the pivot is 1, then clear that column in every other
                // row, leaving the solution in the last column.
                for (int i = 0; i < (order + 1); ++i)
                {
                    // Solve the set of linear equations
                    if (normalMatrix[i, i] == 0)
                    {
                        // pivot upper row
                        bool othersZero = true;

                        for (int j = i + 1; j < (order + 1); ++j)
                        {
                            if (normalMatrix[j, i] != 0)
                            {
                                for (int k = 0; k < (order + 2); ++k)
                                {
                                    double swap = normalMatrix[i, k];
                                    normalMatrix[i, k] = normalMatrix[j, k];
                                    normalMatrix[j, k] = swap;
                                }
                                othersZero = false;
                                break;
                            }
                        }

                        // No usable pivot means the system is singular, for example when there are
                        // no points at all, so no curve is returned.
                        if (othersZero)
                        {
                            return null;
                        }

                    }

                    double ratio = 1 / normalMatrix[i, i];

                    for (int j = 0; j < (order + 2); ++j)
                        normalMatrix[i, j] = (normalMatrix[i, j] * ratio);

                    for (int j = 0; j < (order + 1); ++j)
                    {
                        if (j != i)
                        {
                            ratio = -normalMatrix[j, i];

                            for (int k = 0; k < (order + 2); ++k)
                                normalMatrix[j, k] += ratio * normalMatrix[i, k];

                        }
                    }
                }
            }
            else
            {
                // With a forced intercept, row and column 0 are left out and only the power
                // coefficients are solved against the shifted y. A pivot still zero after the swap
                // search zeroes its row instead of failing, which gives that coefficient 0.
                for (int i = 1; i < (order + 1); ++i)
                {
                    bool isZeroPivot = (normalMatrix[i, i] == 0.0);
                    double ratio;

                    if (isZeroPivot)
                    {
                        for (int j = i + 1; j < (order + 1); ++j)
                        {
                            if (normalMatrix[j, i] != 0)
                            {
                                for (int k = 0; k < (order + 2); ++k)
                                {
                                    double swap = normalMatrix[i, k];
                                    normalMatrix[i, k] = normalMatrix[j, k];
                                    normalMatrix[j, k] = swap;
                                }
                                isZeroPivot = false;
                                break;
                            }
                        }
                    }
                    ratio = 1 / normalMatrix[i, i];
                    if (isZeroPivot)
                    {
                        for (int j = 1; j < (order + 2); ++j)
                            normalMatrix[i, j] = 0.0;
                    }
                    else
                    {
                        for (int j = 1; j < (order + 2); ++j)
                            normalMatrix[i, j] *= ratio;
                    }

                    for (int j = 1; j < (order + 1); ++j)
                    {
                        if (j != i)
                        {
                            ratio = -normalMatrix[j, i];
                            for (int k = 1; k < (order + 2); ++k)
                                normalMatrix[j, k] = normalMatrix[j, k] + ratio * normalMatrix[i, k];

                        }
                    }
                    // Row 0's right-hand side is overwritten with the forced intercept, so
                    // result[order] returns it as the constant term.
                    normalMatrix[0, order + 1] = intercept;
                }
            }

            double[] result = new double[order + 1];
            // For order 2, result is [c2, c1, c0], read from rows 2, 1 and 0.
            for (int i = 0; i <= order; i++)
            {
                result[i] = normalMatrix[order - i, order + 1];
            }

            return result;
        }
        /// <summary>
        /// Adds values in SIMD blocks of Vector&lt;double&gt;.Count, then sums the lanes, then adds
        /// the tail one by one. Example: length 10 with 4 lanes reads elements 0–3 and 4–7 as
        /// vectors and adds elements 8 and 9 singly. The grouping differs from a left-to-right
        /// loop, so the last bits can differ. An empty span returns 0.
        /// </summary>
        public static double SumUnchecked(ReadOnlySpan<double> values)
        {
            double result = 0.0;

            Vector<double> vector = Vector<double>.Zero;

            int i = 0;
            for (int remainder = values.Length % Vector<double>.Count,
                    finalLength = values.Length - remainder; i < finalLength; i += Vector<double>.Count)
            {
                vector += System.Runtime.InteropServices.MemoryMarshal.Read<Vector<double>>(System.Runtime.InteropServices.MemoryMarshal.AsBytes(values.Slice(i)));  // the slice is needed to remove bounds checking
            }
            for (int j = 0; j < Vector<double>.Count; ++j)
                result += vector[j];

            for (; i < values.Length; ++i)
                result += values[i];

            return result;
        }
    }
}
