/*
 * Fits regression coefficients by solving the least-squares normal equations with matrices stored
 * as lists of rows. _regress gets the design and response matrices from the equation object and
 * forms X·Xᵀ. It inverts that with Gauss-Jordan elimination and multiplies Y·Xᵀ·(X·Xᵀ)⁻¹ to get a
 * single row of coefficients. The helpers return null instead of throwing when shapes don't match
 * or the matrix is singular, and _regress returns null when inversion fails.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    /**
     * OLSMultipleLinearRegression uses Ordinary Least Squares (OLS) to estimate the parameters.
     * 
     * Suppose we have n data points {x1i, x2i, ... , xji; yi}.  Estimating b0, b1, b2, ... , bj that minimize
     *   sum{ yi - (b0 + b1 * x1i + b2 * x2i + ... + bj * xji) }^2;
     */
    public class _OLSMultipleLinearRegression<T> : _AbstractLinearRegression<T> where T : IEquation
    {
        public _OLSMultipleLinearRegression(T equation, List<double?> xs, List<double?> ys)
            : base(equation, xs, ys)
        {
        }

        protected override List<double> _regress(List<double?> xs, List<double?> ys)
        {
            // The products below only line up if X has one row per coefficient and one column per
            // data point, and Y is a single row; then X·Xᵀ is square, p×p.
            List<List<double>> Y = null, Xtranspose = null, invXxXtranspose = null;
            List<List<double>> X = this._equation.matrixX(xs);
            Y = this._equation.matrixY(ys);
            Xtranspose = this._transpose(X);
            invXxXtranspose = this._inverse(this._multiply(X, Xtranspose));
            if (invXxXtranspose != null)
            {
                // Y (1×n) times Xᵀ (n×p) times the p×p inverse gives a 1×p matrix, and row 0 is
                // the coefficient list.
                return this._multiply(Y, this._multiply(Xtranspose, invXxXtranspose))[0];
            }
            return null;
        }

        /// <summary>
        /// Row-by-column product; a and b must each have at least one row, and the result is null
        /// when a's column count differs from b's row count.
        /// </summary>
        private List<List<double>> _multiply(List<List<double>> a, List<List<double>> b)
        {
            int aRow = a.Count,
                aCol = a[0].Count,
                bRow = b.Count,
                bCol = b[0].Count;
            if (aCol != bRow)
            {
                return null;
            }
            else
            {
                List<List<double>> ret = ArrayExtension.initialize(new List<List<double>>(), aRow);
                for (int i = 0; i < aRow; i++)
                {
                    ret[i] = ArrayExtension.initialize(new List<double>(), bCol);
                    for (int j = 0; j < bCol; j++)
                    {
                        ret[i][j] = 0;
                        for (int k = 0; k < aCol; k++)
                        {
                            ret[i][j] = ret[i][j] + a[i][k] * b[k][j];
                        }
                    }
                }
                return ret;
            }
        }

        private List<List<double>> _transpose(List<List<double>> a)
        {
            if (a != null)
            {
                // Assumes every row is as long as the first: for each column index i of a[0],
                // collects row[i] from every row, so column i becomes row i.
                return ArrayExtension.map<List<double>, double>(a[0], (value, i) => ArrayExtension.map<double, List<double>>(a, row => row[i]));
            }
            return null;
        }

        /// <summary>
        /// Gauss-Jordan inverse: every row operation is applied to both qR (a copy of a) and qQ
        /// (starting as identity); once qR is reduced to identity, qQ holds a⁻¹. Non-square input
        /// gives null.
        /// </summary>
        private List<List<double>> _inverse(List<List<double>> a)
        {
            if (a.Count != a[0].Count)
            {
                return null;
            }
            int size = a.Count;
            List<List<double>> qQ = new List<List<double>>(),
                qR = new List<List<double>>();
            for (int i = 0; i < size; i++)
            {
                qQ.Add(new List<double>());
                qR.Add(new List<double>());
                for (int j = 0; j < size; j++)
                {
                    if (i == j)
                    {
                        qQ[i].Add(1);
                    }
                    else
                    {
                        qQ[i].Add(0);
                    }
                    qR[i].Add(a[i][j]);
                }
            }

            double temp;
            for (int j = 0; j < size; j++)
            {
                temp = qR[j][j];
                // Rows are swapped only when the pivot is exactly zero: the first lower row with a
                // nonzero entry in column j is exchanged with row j, in both matrices.
                if (temp == 0)
                {
                    for (int i = j + 1; i < size; i++)
                    {
                        if (qR[i][j] != 0)
                        {
                            for (int k = 0; k < size; k++)
                            {
                                temp = qR[j][k];
                                qR[j][k] = qR[i][k];
                                qR[i][k] = temp;
                                temp = qQ[j][k];
                                qQ[j][k] = qQ[i][k];
                                qQ[i][k] = temp;
                            }
                            break;
                        }
                    }
                    temp = qR[j][j];
                    // No nonzero entry in or below the pivot position means the matrix is
                    // singular, so there is no inverse.
                    if (temp == 0)
                    {
                        return null;
                    }
                }
                // Scale the pivot row so the pivot becomes 1, e.g. [[2,0],[0,4]] turns qQ's first
                // row into [0.5,0].
                for (int k = 0; k < size; k++)
                {
                    qR[j][k] = qR[j][k] / temp;
                    qQ[j][k] = qQ[j][k] / temp;
                }
                // Subtract multiples of the pivot row to clear column j in every other row,
                // leaving a unit column in qR.
                for (int k = 0; k < size; k++)
                {
                    if (k != j)
                    {
                        temp = qR[k][j];
                        for (int l = 0; l < size; l++)
                        {
                            qR[k][l] = qR[k][l] - temp * qR[j][l];
                            qQ[k][l] = qQ[k][l] - temp * qQ[j][l];
                        }
                    }
                }
            }
            return qQ;
        }
    }
}
