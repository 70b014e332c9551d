/*
 * Implements spreadsheet statistical functions: STEYX, TDIST, TINV and T.INV.2T, TREND, TRIMMEAN,
 * TTEST, the VAR family, ZTEST, WEIBULL and BETA.INV. Each class passes its function names to the
 * base constructor and declares its argument shapes there. The evaluator then calls
 * EvaluateNumber, or EvaluateResult for TREND, with an ArgumentReader that yields evaluated
 * references or coerced numbers. Range arguments are usually walked with Reset followed by an
 * IsNumericValue or TryGetNumber loop, which gathers counts, sums and sums of squares in one pass.
 * Errors travel through EvalContext.Error: helpers that take a ref CalcError get a copy of it,
 * which is written back afterwards, and a failing function returns 0 or null next to the error.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
  /// <summary>
  /// STEYX: standard error of a least-squares fit between two equally sized ranges, computed from
  /// running sums in a single pass.
  /// </summary>
  internal class SteyxFunction : NumberFunction
  {
    /// <summary>
    /// Both arguments are taken as values rather than numbers, so whole ranges reach
    /// EvaluateNumber, and the function is flagged as accepting range results.
    /// </summary>
    public SteyxFunction() : base(new string[] { "STEYX" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
      this.IsRangeResult = true;
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var evalVal1 = args.EvaluateAt(context, 0);
      var evalVal2 = args.EvaluateAt(context, 1);
      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { evalVal1, evalVal2 });

      double dX = 0.0, dY = 0.0, dXX = 0.0, dYY = 0.0, dXY = 0.0;
      double dErrVal = 0.0;
      int nCnt = 0;

      // The two sizes are compared across all cell kinds, so blanks and text count toward them. A
      // 3-cell range against a 4-cell range gives #N/A before any value is read.
      if (evalVal1.CountCells(CriteriaTypeFlags.All) != evalVal2.CountCells(CriteriaTypeFlags.All))
      {
        context.Error = CalcError.NA;
        return dErrVal;
      }

      // Both cursors are rewound so that the loop below reads the two ranges in step, one pair per
      // iteration.
      evalVal1.Reset();
      evalVal2.Reset();
      while (evalVal1.IsNumericValue() && evalVal2.IsNumericValue())
      {
        // A pair is used only when both cells are numbers. Other pairs are skipped, except that an
        // error in either cell ends the evaluation. The first argument is checked first, and an
        // error already in the context is kept.
        if (!(evalVal1.ValueCategory == ValueKind2.Number && evalVal2.ValueCategory == ValueKind2.Number))
        {
          if (evalVal1.ValueCategory == ValueKind2.Error)
          {
            if (context.Error == CalcError.None)
              context.Error = evalVal1.ErrorValue;
            return dErrVal;
          }
          else if (evalVal2.ValueCategory == ValueKind2.Error)
          {
            if (context.Error == CalcError.None)
              context.Error = evalVal2.ErrorValue;
            return dErrVal;
          }
        }
        else
        {
          // The first argument feeds dX and dXX, the second feeds dY and dYY, and dXY collects
          // their products.
          double dValX = evalVal1.NumberValue;
          double dValY = evalVal2.NumberValue;
          dX += dValX;
          dXX += dValX * dValX;
          dY += dValY;
          dYY += dValY * dValY;
          dXY += dValY * dValX;
          nCnt++;
        }
      }

      // The product is zero when the count of numeric pairs is 0 or 2, and either case reports
      // #DIV/0!.
      if ((nCnt * (nCnt - 2)) == 0)
      {
        context.Error = CalcError.Div0;
        return dErrVal;
      }

      // This term is zero when every second-argument value in the used pairs is the same, and it
      // is a divisor below.
      if ((nCnt * dYY - dY * dY) == 0.0)
      {
        context.Error = CalcError.Div0;
        return dErrVal;
      }

      // Example with first values 2,4,5 and second values 1,2,3: n=3, nΣxx−(Σx)²=135−121=14,
      // nΣxy−ΣxΣy=75−66=9, nΣyy−(Σy)²=42−36=6. So (14−81/6)/(3·1)=0.1667 and the result is about
      // 0.408.
      return Math.Sqrt(((nCnt * dXX - dX * dX) -
                        (nCnt * dXY - dY * dX) * (nCnt * dXY - dY * dX) / (nCnt * dYY - dY * dY))
                        / (nCnt * (nCnt - 2)));
    }
  }

  /// <summary>
  /// TDIST: tail probability of Student's t distribution. The work is done in the static TDistCore
  /// so that other code can reuse it.
  /// </summary>
  internal class TDistFunction : NumberFunction
  {
    public TDistFunction() : base(new string[] { "TDIST" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
    }

    /// <summary>
    /// The context error is copied into a local because TDistCore takes it by ref; the value it
    /// leaves is then stored back.
    /// </summary>
    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var x = args.GetNumberAt(context, 0);
      var degFreedom = args.GetNumberAt(context, 1);
      var tails = args.GetNumberAt(context, 2);
      CalcError error = context.Error;
      double result = TDistCore(ref error, x, degFreedom, tails);
      context.Error = error;
      return result;
    }

    /// <summary>
    /// Computes the t tail area with a finite series. The series runs over even terms when degrees
    /// of freedom are even and odd terms when they are odd. The result is scaled by the tail count.
    /// </summary>
    public static double TDistCore(ref CalcError error, double x, double degFreedom, double tails)
    {
      // Degrees of freedom are truncated toward zero, so 2.9 becomes 2.
      degFreedom = (int)degFreedom;
      // Out-of-range input sets #NUM! only if no earlier error is pending, and it returns 0 either
      // way.
      if (degFreedom < 1 || (tails != 1 && tails != 2) || x < 0)
      {
        if (error == CalcError.None)
        {
          error = CalcError.Num;
        }
        return 0;
      }

      double rn, b, s, z, t, A1, A2, res, i2, n;

      n = degFreedom;
      // rn is x/√n, A1 is n/(n+x²) and serves as the ratio between successive series terms, and A2
      // (n−2) is the upper limit of the series index.
      rn = x / Math.Sqrt(n);
      A1 = n / (n + x * x);
      A2 = n - 2.0;

      // b is 1 for odd and 0 for even degrees of freedom. It picks both the series start and the
      // closing formula.
      b = n % 2;

      // t is the running series sum, starting at the first term 1, and s is the current term. n is
      // reused from here on as the previous sum for the convergence test, and z starts at 2 for
      // even and 3 for odd degrees of freedom.
      t = 1;
      s = 1;
      n = 1.0;
      z = 2.0 + b;

      /* Sums */
      if (A2 >= 2)
      {
        // Each pass builds the next term as the previous term times A1·(z−1)/z and adds it to t.
        // The loop stops when z passes n−2 or when adding a term no longer changes t.
        for (i2 = (int)z; i2 <= A2; i2 += 2)
        {
          s = s * A1 * (z - 1.0) / z;
          t += s;
          if (t == n)
          {
            break;
          }
          n = t;
          z += 2.0;
        }
      }

      // Even case, example x=1, df=2, tails=1: the series is empty, so t=1, rn≈0.7071 and
      // √A1≈0.8165. That gives 1−(0.5+0.2887)≈0.2113.
      if (b != 1)
      {
        res = tails * (1 - (0.5 + (0.5 * rn * Math.Sqrt(A1) * t)));
      }
      else
      {
        // With one degree of freedom only the arctangent term remains, so the series sum is
        // dropped.
        if (degFreedom == 1)
          t = 0;
        // 0.3183098862 is approximately 1/π. Example x=1, df=1, tails=1: atan(1)/π=0.25, so the
        // result is 1−0.75=0.25; with tails=2 it would be 0.5.
        res = tails * (1 - (0.5 + ((rn * A1 * t + Math.Atan(rn))) * 0.3183098862));
      }
      return res;
    }
  }

  /// <summary>
  /// TINV and T.INV.2T: two-tailed inverse of Student's t distribution. It uses closed forms for 1
  /// and 2 degrees of freedom and an approximation otherwise.
  /// </summary>
  internal class TInvFunction : NumberFunction
  {
    public TInvFunction() : base(new string[] { "TINV", "T.INV.2T" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      double dMiddle;
      var p = args.GetNumberAt(context, 0);
      var degFreedom = args.GetNumberAt(context, 1);
      // Degrees of freedom are truncated before validation, so 1.9 is treated as 1.
      degFreedom = (int)degFreedom;
      double bound = 0.000000000001;

      // The probability must lie in (0,1] and the truncated degrees of freedom in [1, 10^10].
      // Anything else gives #NUM!.
      if (p <= 0.0 || 1.0 < p || degFreedom < 1.0 || (Math.Pow(10, 10) < degFreedom))
      {
        context.Error = CalcError.Num;
        return 0;
      }

      double p2, A2, B3, B4, prob, vert, neg, dp;
      double half_p = p / 2.0;

      if (degFreedom <= 1e+20)
      {
        int fRevSign = 0;

        dp = half_p;
        prob = dp;

        // Because p is at most 1, half_p is at most 0.5. For p below 1 this branch runs and prob
        // ends up equal to p. For p exactly 1 the other branch runs, with prob=1 and the sign flag
        // set.
        if (prob < 0.5)
        {
          fRevSign = 0;
          prob *= 2.0;
        }
        else
        {
          fRevSign = 1;
          prob = 2.0 * (1.0 - prob);
        }

        // Closed form for 2 degrees of freedom. Example p=0.5: 2/(0.5·1.5)−2≈0.6667, and its
        // square root is ≈0.8165.
        if (Math.Abs(degFreedom - 2) < bound)
        {
          if (prob > 0)
          {
            A2 = Math.Sqrt(2.0 / (prob * (2.0 - prob)) - 2.0);
          }
          else
          {
            A2 = double.MaxValue;
          }
        }
        else if (degFreedom < 1 + bound)
        {
          if (prob > 0)
          {
            A2 = -Math.Tan((prob + 1.0) * Math.PI * 0.5);
          }
          else
          {
            A2 = double.MaxValue;
          }
        }
        else
        {
          // General case: p2, A2, B3 and B4 are coefficients derived from the degrees of freedom,
          // and neg is a first estimate from prob and those coefficients. Its size selects one of
          // two refinement formulas.
          p2 = 1.0 / (degFreedom - 0.5);
          A2 = 48.0 / (p2 * p2);
          B3 = (((20700 * p2 / A2 - 98.0) * p2 - 16.0) * p2 + 96.36);
          B4 = (((94.5 / (A2 + B3) - 3.0) / A2) + 1.0) * Math.Sqrt(p2 * Math.PI * 0.5) *
            degFreedom;
          neg = (Math.Pow(B4 * prob, 2.0 / degFreedom));

          // For larger estimates the standard normal inverse at prob/2 is used as a starting
          // value. A pending or new error from that call ends the evaluation with 0.
          if (neg > 0.05 + p2)
          {
            CalcError error = context.Error;
            vert = NormSInvFunction.StandardNormalInverse(ref error, 0.5 * prob);
            context.Error = error;
            if (context.Error != CalcError.None)
            {
              return 0;
            }
            neg = vert * vert;

            // Below 5 degrees of freedom, B3 gets an extra correction that depends on the normal
            // value.
            if (degFreedom < 5.0)
            {
              B3 += 0.3 * (degFreedom - 4.5) * (vert + 0.6);
            }

            B3 = ((((0.05 * B4 * vert - 5) * vert - 7) * vert - 2) * vert + A2 + B3);

            neg = ((((((0.4 * neg + 6.3) * neg + 36.0) * neg + 94.5) / B3 - neg - 3.0) / A2 + 1.0) * vert);
            neg = p2 * neg * neg;

            // For small neg, 0.5·neg²+neg is used in place of exp(neg)−1. These are the first two
            // series terms, which avoids the cancellation of subtracting 1 from a value close to
            // 1.
            if (neg > 0.002)
            {
              neg = Math.Exp(neg) - 1;
            }
            else
            {
              neg = 0.5 * neg * neg + neg;
            }
          }
          else
          {
            neg = ((1 / (((degFreedom + 6.0) / (degFreedom * neg) - 0.089 * B4 - 0.822) * (degFreedom + 2.0) * 3.0) + 0.5 / (degFreedom + 4.0)) * neg - 1.0) * (degFreedom + 1.0) / (degFreedom + 2.0) + 1.0 / neg;
          }

          // The result magnitude is √(df·neg); the sign is applied next.
          A2 = Math.Sqrt(degFreedom * neg);
        }

        if (fRevSign != 0)
        {
          A2 = -A2;
        }

        dMiddle = A2;
        return dMiddle;
      }
      else
      {
        CalcError error = context.Error;
        double result = NormSInvFunction.StandardNormalInverse(ref error, half_p);
        context.Error = error;
        return result;
      }
    }
  }

  /// <summary>
  /// TREND: fits a least-squares line or plane to known y and x values and evaluates it at new x
  /// values. The result is returned as a range of numbers.
  /// </summary>
  internal class TrendFunction : GrapeCity.Documents.Excel.ValueFunction
  {
    public TrendFunction() : base(new string[] { "TREND" })
    {
      // Arguments are the known y values, the known x values, the new x values, and a logical that
      // chooses whether an intercept is fitted. The result may span a range.
      this.FixedArguments = new OperandList(new Operand[] {
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Logical, true, false, false) });
      this.IsRangeResult = true;
    }

    /// <summary>
    /// Reads the arguments into double matrices and then takes one of three paths. If y and x have
    /// the same shape, it fits a single-variable line. If y is one column or one row matching x
    /// along that direction, it fits a multi-variable plane. Otherwise it reports #N/A. Any failure
    /// returns null with the error set.
    /// </summary>
    public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
    {
      var knownY_sRef = args.EvaluateAt(context, 0);
      var knownX_s = args.EvaluateAt(context, 1);
      var newX_s = args.EvaluateAt(context, 2);
      var c = args.GetLogicalAt(context, 3);

      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { knownY_sRef });
      var knownY = new double[knownY_sRef.RowCount, knownY_sRef.ColumnCount];
      double[,] knownX = null;
      double[,] newX = null;
      CalcError error = context.Error;
      // FillMatrix copies the y values into the pre-sized array; a conversion error stops
      // evaluation with null.
      StatisticalFunctions.FillMatrix(ref error, knownY_sRef, ref knownY, false);
      context.Error = error;
      if (context.Error != CalcError.None)
        return null;
      // With no known x values, x defaults to 1,2,3,… in row-major order over the y shape. A 2×3 y
      // range gets x rows 1,2,3 and 4,5,6.
      if (knownX_s == null)
      {
        int rows = knownY.GetLength(0);
        int cols = knownY.GetLength(1);

        knownX = new double[rows, cols];
        for (int r = 0; r < rows; r++)
        {
          for (int q = 0; q < cols; q++)
          {
            knownX[r, q] = r * cols + q + 1;
          }
        }
      }
      else
      {
        knownX = new double[knownX_s.RowCount, knownX_s.ColumnCount];
        error = context.Error;
        StatisticalFunctions.FillMatrix(ref error, knownX_s, ref knownX, false);
        context.Error = error;
        if (context.Error != CalcError.None) { return null; }
      }

      // With no new x values, the known x array itself is used. Both names then refer to the same
      // array.
      if (newX_s == null)
      {
        newX = knownX;
      }
      else
      {
        newX = new double[newX_s.RowCount, newX_s.ColumnCount];
        error = context.Error;
        StatisticalFunctions.FillMatrix(ref error, newX_s, ref newX, false);
        context.Error = error;
        if (context.Error != CalcError.None)
          return null;
      }

      // Same-shape y and x: one slope and intercept over all cells paired by position.
      if (knownY.GetLength(0) == knownX.GetLength(0) && knownY.GetLength(1) == knownX.GetLength(1))
      {
        double N = knownY_sRef.RowCount * knownY_sRef.ColumnCount;
        double sum_ksq = 0;
        double sum_k = 0;
        double sum_yk = 0;
        double sum_y = 0;

        for (int r = 0; r < knownY_sRef.RowCount; r++)
        {
          for (int q = 0; q < knownY_sRef.ColumnCount; q++)
          {
            // dY holds the x value and dX the y value, so sum_k and sum_ksq sum x while sum_y sums
            // y and sum_yk sums x·y.
            double dY = knownX[r, q];
            double dX = knownY[r, q];

            sum_k += dY;
            sum_ksq += dY * dY;
            sum_y += dX;
            sum_yk += dY * dX;
          }
        }

        double slope;
        double intercept;
        // With an intercept: example y 2,4,6 over default x 1,2,3. N=3, Σx=6, Σx²=14, Σy=12,
        // Σxy=28 and the denominator is 6. Slope is (84−72)/6=2 and intercept is (168−168)/6=0.
        if (c)
        {
          double dDenom1 = N * sum_ksq - sum_k * sum_k;
          // All x equal makes the denominator zero. The fit then becomes a flat line at the mean
          // of y.
          if (dDenom1 == 0.0)
          {
            slope = 0.0;
            intercept = sum_y / N;
          }
          else
          {
            slope = (N * sum_yk - sum_k * sum_y) / dDenom1;
            intercept = (sum_y * sum_ksq - sum_k * sum_yk) / dDenom1;
          }
        }
        else
        {
          // Without an intercept the line passes through the origin: slope is Σxy/Σx².
          slope = sum_yk / sum_ksq;
          intercept = 0.0;
        }

        // The output has the shape of the new x matrix, one fitted value per cell.
        int v = newX.GetLength(0);
        int q_1 = newX.GetLength(1);
        double[,] trendValues = new double[v, q_1];
        for (int r = 0; r < v; r++)
        {
          for (int q = 0; q < q_1; q++)
          {
            trendValues[r, q] = slope * newX[r, q] + intercept;
          }
        }

        var retTable = new CalcRange(knownY_sRef.Owner, true);
        retTable.SetNumbers(trendValues);
        return retTable;

      }
      else if ((knownY.GetLength(1) == 1 && knownY.GetLength(0) == knownX.GetLength(0)) ||
          (knownY.GetLength(0) == 1 && knownY.GetLength(1) == knownX.GetLength(1)))
      {
        // Multi-variable case. y is either a single column whose row count matches x, so each
        // column of x is a predictor, or a single row whose column count matches x, so each row of
        // x is a predictor.
        int rows;
        int cols;
        double[] a;
        double[,] dataNew;

        // Column orientation: the y column and x are copied as they stand, one observation per row
        // of dataNew.
        if (knownY.GetLength(1) == 1)
        {
          rows = knownX.GetLength(0); cols = knownX.GetLength(1);
          dataNew = new double[rows, cols];
          a = new double[rows];

          for (int r = 0; r < rows; r++) { a[r] = knownY[r, 0]; }
          for (int r = 0; r < rows; r++)
          {
            for (int q = 0; q < cols; q++) { dataNew[r, q] = knownX[r, q]; }
          }
        }
        else
        {
          // Row orientation: x is transposed into dataNew, so in both orientations the
          // observations are rows and the predictors are columns.
          rows = knownX.GetLength(1); cols = knownX.GetLength(0);
          dataNew = new double[rows, cols];
          a = new double[rows];

          for (int r = 0; r < rows; r++) { a[r] = knownY[0, r]; }
          for (int r = 0; r < rows; r++)
          {
            for (int q = 0; q < cols; q++) { dataNew[r, q] = knownX[q, r]; }
          }
        }

        // b is the augmented normal-equation matrix. Row and column 0 belong to the intercept,
        // rows and columns 1..cols to the predictors, and the last column to the right-hand side.
        // For one predictor it becomes [[n, Σx, Σy], [Σx, Σx², Σxy]].
        var b = new double[cols + 1, cols + 2];
        for (int r = 0; r < rows; r++)
        {
          b[0, cols + 1] = b[0, cols + 1] + a[r];
          for (int q = 0; q < cols; q++)
          {
            b[0, q + 1] = b[0, q + 1] + dataNew[r, q];
            b[q + 1, 0] = b[0, q + 1];
            b[q + 1, cols + 1] = b[q + 1, cols + 1] + dataNew[r, q] * a[r];
            // Only the lower triangle is accumulated; each entry is mirrored at once, which keeps
            // b symmetric.
            for (int q1 = q; q1 < cols; q1++)
            {
              b[q1 + 1, q + 1] = b[q1 + 1, q + 1] + dataNew[r, q] * dataNew[r, q1];
              b[q + 1, q1 + 1] = b[q1 + 1, q + 1];
            }
          }
        }
        b[0, 0] = rows;

        // With an intercept, Gauss-Jordan elimination runs over all cols+1 unknowns. When it
        // finishes, the last column holds the intercept followed by one coefficient per predictor.
        if (c)
        {
          for (int q = 0; q < cols + 1; q++)
          {
            // A zero pivot is replaced by swapping in the first lower row that has a nonzero entry
            // in this column.
            if (b[q, q] == 0.0)
            {
              bool fFind = false;
              for (int r = q + 1; !fFind && r < cols + 1; r++)
              {
                if (b[r, q] != 0.0)
                {
                  for (int q1 = 0; q1 < cols + 2; q1++)
                  {
                    var temp = b[q, q1];
                    b[q, q1] = b[r, q1];
                    b[r, q1] = temp;
                  }
                  fFind = true;
                }
              }
              // If no usable pivot exists, the system is singular and #N/A is returned.
              if (!fFind)
              {
                context.Error = CalcError.NA;
                return null;
              }
            }

            // The pivot row is scaled so that its diagonal becomes 1. Then the column is
            // eliminated from every other row.
            double zNew = 1.0 / b[q, q];
            for (int t = 0; t < cols + 2; t++)
            {
              b[q, t] = b[q, t] * zNew;
            }
            for (int r = 0; r < cols + 1; r++)
            {
              if (r != q)
              {
                zNew = -b[r, q];
                for (int r1 = 0; r1 < cols + 2; r1++)
                {
                  b[r, r1] = b[r, r1] + zNew * b[q, r1];
                }
              }
            }
          }
        }
        else
        {
          // Without an intercept, elimination skips row and column 0, so the intercept takes no
          // part in solving for the predictor coefficients.
          for (int r = 1; r < cols + 1; r++)
          {
            if (b[r, r] == 0.0)
            {
              bool fFind = false;
              for (int q = r + 1; !fFind && q < cols + 1; q++)
              {
                if (b[q, r] != 0.0)
                {
                  for (int r1 = 0; r1 < cols + 2; r1++)
                  {
                    var temp = b[r, r1];
                    b[r, r1] = b[q, r1];
                    b[q, r1] = temp;
                  }
                  fFind = true;
                }
              }
              if (!fFind)
              {
                context.Error = CalcError.NA;
                return null;
              }
            }

            double zNew = 1.0 / b[r, r];
            for (int t = 1; t < cols + 2; t++)
            {
              b[r, t] = b[r, t] * zNew;
            }
            for (int q = 1; q < cols + 1; q++)
            {
              if (q != r)
              {
                zNew = -b[q, r];
                for (int q1 = 1; q1 < cols + 2; q1++)
                {
                  b[q, q1] = b[q, q1] + zNew * b[r, q1];
                }
              }
            }
            // The intercept slot in the last column is cleared, so predictions below start from 0.
            b[0, cols + 1] = 0;
          }
        }

        double[,] calcL;
        // Predictions are intercept plus coefficient·x. In column orientation each row of new x
        // gives one value in a single-column result. In row orientation each column of new x gives
        // one value in a single-row result.
        if (knownY.GetLength(1) == 1)
        {
          calcL = new double[newX.GetLength(0), 1];
          for (int r = 0; r < newX.GetLength(0); r++)
          {
            double l1 = b[0, cols + 1];
            for (int q = 0; q < cols; q++)
            {
              l1 += b[q + 1, cols + 1] * newX[r, q];
            }
            calcL[r, 0] = l1;
          }

          var retTable1 = new CalcRange(knownY_sRef.Owner, true);
          retTable1.SetNumbers(calcL);
          return retTable1;
        }
        else
        {
          calcL = new double[1, newX.GetLength(1)];
          for (int q = 0; q < newX.GetLength(1); q++)
          {
            double l1 = b[0, cols + 1];
            for (int r = 0; r < cols; r++)
            {
              l1 += b[r + 1, cols + 1] * newX[r, q];
            }
            calcL[0, q] = l1;
          }

          var retTable1 = new CalcRange(knownY_sRef.Owner, true);
          retTable1.SetNumbers(calcL);
          return retTable1;
        }
      }
      else
      {
        // Shapes that fit neither path give #N/A.
        context.Error = CalcError.NA;
        return null;
      }
    }
  }

  /// <summary>
  /// TRIMMEAN: mean of a data set after an equal number of the smallest and largest values are
  /// dropped.
  /// </summary>
  internal class TrimMeanFunction : NumberFunction
  {
    public TrimMeanFunction() : base(new string[] { "TRIMMEAN" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number) });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var values_sRef = args.EvaluateAt(context, 0);
      double percentage = args.GetNumberAt(context, 1);

      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { values_sRef });

      // An error raised while reading the arguments ends evaluation before the percentage is
      // checked.
      if (context.Error != CalcError.None)
      {
        return 0;
      }
      // The trim fraction must lie in [0,1); otherwise the result is #NUM!.
      if (percentage < 0 || percentage >= 1)
      {
        context.Error = CalcError.Num;
        return 0;
      }

      // Any error value inside the data makes that error the result.
      context.Error = values_sRef.GetError(true);
      if (context.Error != CalcError.None)
      {
        return 0;
      }

      double retValue = 0;
      List<double> values = new List<double>();

      // A single-area reference contributes every number TryGetNumber yields. Any other argument
      // must convert to one number through TryGetDouble.
      if (values_sRef.HasSingleArea)
      {
        values_sRef.Reset();
        while (values_sRef.TryGetNumber(out double val))
          values.Add(val);
      }
      else
      {
        CalcError error = context.Error;
        if (!NumericExtensions.TryGetDouble(ref error, values_sRef, out double valTemp))
        {
          context.Error = error;
          return 0;
        }
        context.Error = error;
        values.Add(valTemp);
      }

      // Sorting puts the smallest values at the front and the largest at the back, so trimming is
      // done by index.
      values.Sort();

      if (values.Count == 0)
      {
        context.Error = CalcError.Num;
        return 0;
      }
      // The cut count per end rounds down. Example: 10 values at 0.25 gives (int)2.5=2, then
      // 2/2=1, so one value is dropped from each end and 8 are averaged.
      int frac = (int)(values.Count * percentage) / 2;
      for (int i = frac; i < values.Count - frac; ++i)
      {
        retValue += values[i];
      }

      // The divisor is never zero, because fewer than all values are trimmed whenever percentage <
      // 1, and an empty list has already returned #NUM!.
      return retValue / (double)(values.Count - 2 * frac);
    }
  }

  /// <summary>
  /// TTEST and T.TEST: Student's t-test probability for paired samples (type 1), equal-variance
  /// samples (type 2) or unequal-variance samples (type 3).
  /// </summary>
  internal class TTestFunction : NumberFunction
  {
    public TTestFunction() : base(new string[] { "TTEST", "T.TEST" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
      this.IsRangeResult = true;
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var arrayS1_sRef = args.EvaluateAt(context, 0);
      var arrayS2_sRef = args.EvaluateAt(context, 1);
      var tails = args.GetNumberAt(context, 2);
      var type = args.GetNumberAt(context, 3);

      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { arrayS1_sRef, arrayS2_sRef });

      // Tails and type are truncated before validation, so a type of 2.7 acts as 2.
      tails = (int)tails;
      type = (int)type;

      // Tails must be 1 or 2 and type must be 1, 2 or 3; anything else gives #NUM!.
      if ((tails != 1.0 && tails != 2.0) || (type < 1.0 || 3.0 < type))
      {
        context.Error = CalcError.Num;
        return 0;
      }

      double T;
      double df;
      double mean1;
      double mean2;

      // Paired test on the element-wise differences between the two arrays.
      if (type == 1.0)
      {
        double delta;
        double val;
        double val_sqdiff;
        double diff;

        double count = 0;
        double delta_mean = 0.0;
        double mean = 0.0;
        double sqdiff = 0.0;
        CalcError arrayError = context.Error;
        // A failure inside SubtractArrays ends evaluation with 0 and its error.
        double[] arrayS1 = StatisticalFunctions.SubtractArrays(ref arrayError, arrayS1_sRef, arrayS2_sRef);
        context.Error = arrayError;
        if (context.Error != CalcError.None)
          return 0;
        // Running-variance update: delta_mean is the running mean and sqdiff the sum of squared
        // deviations. mean holds a plain sum and is divided by count later. Example differences
        // 1,3: after both steps delta_mean=2 and sqdiff=2, so the deviation is √2 and
        // T=2/(√2/√2)=2.
        foreach (var curve in arrayS1)
        {
          delta = curve - delta_mean;
          diff = delta / (count + 1.0);
          delta_mean += diff;
          val_sqdiff = count * delta * diff;
          sqdiff += val_sqdiff;
          count++;
          val = curve;
          mean += val;
        }

        // Fewer than two pairs leave no degrees of freedom, which gives #DIV/0!.
        if (count - 1.0 == 0.0 || count == 0)
        {
          context.Error = CalcError.Div0;
          return 0;
        }

        double standardDeviation = Math.Sqrt(sqdiff / (count - 1.0));
        if (double.IsNaN(standardDeviation) || double.IsInfinity(standardDeviation))
        {
          context.Error = CalcError.Num;
          return 0;
        }
        T = (mean / count) /
                (standardDeviation / Math.Sqrt(count));
        df = count - 1;
      }
      else
      {
        // The CashFlowArgs struct is used as an accumulator. Periods is read as the count,
        // FutureValue divided by the count as the mean, and PresentValue divided by count−1 as the
        // variance.
        CashFlowArgs parameters;
        parameters.Periods = 0;
        parameters.Payment = 0.0;
        parameters.PresentValue = 0.0;
        parameters.IsEndOfPeriod = false;
        parameters.FutureValue = 0.0;

        StatisticalFunctions.AccumulateMoments(ref parameters, arrayS1_sRef);
        var variance1 = parameters.PresentValue / (parameters.Periods - 1);
        mean1 = parameters.FutureValue / parameters.Periods;
        var num1 = parameters.Periods;

        // The fields are reset before the second array so that its totals do not mix with the
        // first.
        parameters.Periods = 0;
        parameters.Payment = 0;
        parameters.PresentValue = 0;
        parameters.IsEndOfPeriod = false;
        parameters.FutureValue = 0;

        StatisticalFunctions.AccumulateMoments(ref parameters, arrayS2_sRef);
        var variance2 = parameters.PresentValue / (parameters.Periods - 1);
        mean2 = parameters.FutureValue / parameters.Periods;
        var num2 = parameters.Periods;

        // Type 3 weights each sample's variance of the mean and derives fractional degrees of
        // freedom from the weight k.
        if (type != 2.0)
        {
          var var1 = variance1 / num1;
          var var2 = variance2 / num2;
          var k = var1 / (var1 + var2);
          df = 1d / (k * k / (num1 - 1) + (1d - k) * (1d - k) / (num2 - 1));
        }
        else
        {
          // Type 2 pools both sample variances, weighted by their own degrees of freedom, and uses
          // n1+n2−2 degrees of freedom.
          df = num1 + num2 - 2;
          var pooled = ((num1 - 1) * variance1 + (num2 - 1) * variance2) / df;
          variance1 = pooled;
          variance2 = pooled;
        }

        T = (mean1 - mean2) /
          Math.Sqrt(variance1 / num1 + variance2 / num2);
      }

      // Only the magnitude of T matters because the tail probability is symmetric.
      T = Math.Abs(T);

      CalcError error = context.Error;
      // The regularized incomplete beta at df/(df+T²) with parameters df/2 and 1/2 gives the
      // two-tailed probability. An error from it ends evaluation.
      double p = StatisticalFunctions.IncompleteBetaLentz(ref error, 0.5 * df, 0.5, df / (df + T * T));
      context.Error = error;
      if (context.Error != CalcError.None)
        return 0;
      // Scaling by 0.5·tails halves the probability for a one-tailed test and keeps it for a
      // two-tailed one.
      return 0.5 * tails * p;
    }
  }

  #region VAR
  /// <summary>
  /// VARA: sample variance in which logical values and text inside references also count.
  /// </summary>
  internal class VarAFunction : NumberFunction
  {
    public VarAFunction() : base(new string[] { "VARA" })
    {
      VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var values = args.SliceFrom(0);
      // Calling with no arguments at all throws instead of setting a spreadsheet error.
      if (values == null || values.Count < 1)
        throw new System.ArgumentException("values");

      double sum_k = 0.0;
      double sum_k2 = 0.0;
      double n = 0.0;

      for (int i = 0, ubound = values.Count; i < ubound; i++)
      {
        var value = values.EvaluateAt(context, i);
        // Inside references, numbers count as themselves and logicals as 1 or 0. Text is counted
        // as a 0 value, adding to n but not to the sums, and an error value becomes the result.
        if (value.RefKind == ReferenceKind2.Reference)
        {
          value.Reset();
          while (value.IsNumericValue())
          {
            switch (value.ValueCategory)
            {
              case ValueKind2.Number:
                sum_k += value.NumberValue;
                sum_k2 += value.NumberValue * value.NumberValue;
                n += 1;
                continue;
              case ValueKind2.Logical:
                {
                  var num4 = (value.LogicalValue) ? 1.0 : 0.0;
                  sum_k += num4;
                  sum_k2 += num4 * num4;
                  n += 1;
                  continue;
                }
              case ValueKind2.Text:
                n += 1; continue;
              case ValueKind2.Error:
                context.Error = value.ErrorValue; return 0.0;
            }
          }
        }
        else
        {
          // A non-reference argument must convert to one number, otherwise its conversion error is
          // returned.
          CalcError error = context.Error;
          if (!NumericExtensions.TryGetDouble(ref error, value, out double data))
          {
            context.Error = error;
            return 0.0;
          }
          context.Error = error;
          sum_k += data;
          sum_k2 += data * data;
          n += 1;
        }
      }

      // Sample variance needs at least two values, so zero or one value gives #DIV/0!.
      if (n <= 1.0)
      {
        context.Error = CalcError.Div0;
        return 0;
      }
      // Uses (nΣx²−(Σx)²)/(n(n−1)), clamped at 0 so that rounding cannot produce a negative
      // variance. Example 1,2,3: (42−36)/6=1.
      return Math.Max(0.0, (n * sum_k2 - sum_k * sum_k) / (n * (n - 1.0)));
    }
  }
  #endregion VAR

  #region VAR_S
  /// <summary>
  /// VAR and VAR.S: sample variance that uses only numbers found in ranges. The work is done in the
  /// static VarCore.
  /// </summary>
  internal class VarFunction : NumberFunction
  {
    public VarFunction()
      : base(new string[] { "VAR", "VAR.S" })
    {
      VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      // The error starts at None, not at the context error, and the context is only overwritten
      // when VarCore reports an error.
      CalcError error = CalcError.None;
      double result = VarCore(ref error, args.EvaluateFrom(context, 0));
      if (error != CalcError.None)
        context.Error = error;
      return result;
    }

    /// <summary>
    /// Walks every argument. Single-area ranges contribute only their numbers, and the first error
    /// found stops the walk. Any other argument must convert to one number.
    /// </summary>
    public static double VarCore(ref CalcError error, CalcReferenceBase[] values)
    {
      if (values == null || values.Length < 1)
      {
        error = CalcError.Div0;
        return 0;
      }

      double n = 0.0;
      double sum_k = 0.0;
      double sum_k2 = 0.0;

      for (int i = 0, ubound = values.Length; i < ubound; i++)
      {
        var value = values[i];
        if (value.HasSingleArea)
        {
          value.Reset();
          while (value.IsNumericValue())
          {
            CalcValue current = value.GetValue();
            // Cell kinds other than number and error fall out of the switch and are skipped, so
            // text and logicals in ranges do not count.
            switch (current.RawType)
            {
              case ValueKind2.Number:
                sum_k += current.NumberValue;
                sum_k2 += current.NumberValue * current.NumberValue;
                n += 1;
                continue;
              case ValueKind2.Error:
                if (error == CalcError.None)
                {
                  error = current.ErrorValue;
                }
                return 0.0;

            }
          }
        }
        else
        {
          // Arguments that are not single areas must convert through TryGetDouble. A conversion
          // failure returns 0 with the error set by that call.
          if (!NumericExtensions.TryGetDouble(ref error, value, out double val))
          {
            return 0;
          }
          sum_k += val;
          sum_k2 += val * val;
          n += 1;
        }
      }

      // With one value or none the result is #DIV/0!, unless an error was already recorded.
      if (n <= 1.0)
      {
        if (error == CalcError.None)
        {
          error = CalcError.Div0;
        }
        return 0;
      }
      return Math.Max(0.0, (n * sum_k2 - sum_k * sum_k) / (n * (n - 1.0)));
    }
  }
  #endregion VAR_S

  #region VARPA
  /// <summary>
  /// VARPA: population variance in which logicals and text inside references also count.
  /// </summary>
  internal class VarPAFunction : NumberFunction
  {
    public VarPAFunction() : base(new string[] { "VARPA" })
    {
      VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var values = args.SliceFrom(0);
      if (values == null || values.Count < 1)
        throw new System.ArgumentException("values");

      double sum_k = 0.0;
      double sum_k2 = 0.0;
      double n = 0.0;

      for (int i = 0; i < values.Count; i++)
      {
        var value = values.EvaluateAt(context, i);
        // Constants must convert to one number. Every other argument is iterated cell by cell,
        // with logicals as 1 or 0 and text as a 0 value.
        if (value.RefKind == ReferenceKind2.Const)
        {
          CalcError error = context.Error;
          if (!NumericExtensions.TryGetDouble(ref error, value, out double val))
          {
            context.Error = error;
            return 0.0;
          }
          context.Error = error;
          sum_k += val;
          sum_k2 += val * val;
          n += 1;
        }
        else
        {
          value.Reset();
          while (value.IsNumericValue())
          {
            CalcValue current = value.GetValue();
            switch (current.RawType)
            {
              case ValueKind2.Number:
                sum_k += current.NumberValue;
                sum_k2 += current.NumberValue * current.NumberValue;
                n += 1;
                continue;
              case ValueKind2.Logical:
                double dTempLogVal = current.LogicalValue ? 1.0 : 0.0;
                sum_k += dTempLogVal;
                sum_k2 += dTempLogVal * dTempLogVal;
                n += 1;
                continue;
              case ValueKind2.Text:
                n++; continue;
              case ValueKind2.Error:
                context.Error = current.ErrorValue;
                return 0.0;
            }
          }
        }
      }
      // Population variance needs at least one value.
      if (n <= 0.0)
      {
        context.Error = CalcError.Div0;
        return 0;
      }
      // Divides by n² instead of n(n−1). Example 1,2,3: (42−36)/9≈0.667.
      return Math.Max(0.0, ((n * sum_k2) - (sum_k * sum_k)) / (n * n));
    }
  }
  #endregion VARPA

  #region VarP
  /// <summary>
  /// VARP: population variance. All the work is handed to StatisticalFunctions.PopulationVariance.
  /// </summary>
  internal class VarPFunction : NumberFunction
  {
    public VarPFunction() : base(new string[] { "VARP" })
    {
      VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      CalcError error = context.Error;
      var list = args.EvaluateFrom(context, 0);
      var result = StatisticalFunctions.PopulationVariance(ref error, list, true, true);
      context.Error = error;
      return result;
    }
  }
  #endregion VarP

  #region ZTEST
  /// <summary>
  /// ZTEST and Z.TEST in the two-argument form: one-tailed z-test probability using the sample
  /// standard deviation of the data.
  /// </summary>
  internal class ZTestFunction : NumberFunction
  {
    public ZTestFunction() : base(new string[] { "ZTEST", "Z.TEST" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number) });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var array_sRef = args.EvaluateAt(context, 0);
      var x = args.GetNumberAt(context, 1);

      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { array_sRef });

      // An error value anywhere in the data makes that error the result.
      context.Error = array_sRef.GetError(true);
      if (context.Error != CalcError.None)
        return 0;

      double sum = 0.0;
      double sqrSum = 0.0;
      int nCnt = 0;

      // A single-area reference contributes every number it yields. Otherwise the argument must
      // convert to one number.
      if (array_sRef.HasSingleArea)
      {
        array_sRef.Reset();
        while (array_sRef.TryGetNumber(out double val))
        {
          sum += val;
          sqrSum += val * val;
          nCnt++;
        }
      }
      else
      {
        CalcError error = context.Error;
        if (!NumericExtensions.TryGetDouble(ref error, array_sRef, out double valTemp))
        {
          // A failed conversion reports #VALUE! whatever error the conversion recorded.
          context.Error = CalcError.Value;
          return 0;
        }

        context.Error = error;
        sum += valTemp;
        sqrSum += valTemp * valTemp;
        nCnt++;
      }

      // No numeric values gives #N/A. A single value has no sample deviation and gives #DIV/0!.
      if (nCnt == 0)
      {
        context.Error = CalcError.NA;
        return 0;
      }

      if (nCnt == 1)
      {
        context.Error = CalcError.Div0;
        return 0;
      }

      var mean = sum / nCnt;
      // Sample standard deviation from the running sums: √((nΣx²−(Σx)²)/(n(n−1))).
      var stDev = Math.Sqrt((nCnt * sqrSum - sum * sum) / (nCnt * (nCnt - 1)));

      // Identical values give zero deviation, which would divide z by zero.
      if (stDev == 0)
      {
        context.Error = CalcError.Div0;
        return 0;
      }

      CalcError distError = context.Error;
      // z is (mean−x)/(σ/√n). Example data 1,2,3 with x=1: mean 2, deviation 1, z≈1.732, so the
      // result is 1−Φ(1.732)≈0.0416.
      var normDist = NormSDistFunction.Cdf(ref distError, (mean - x) / (stDev / Math.Sqrt(nCnt)));
      context.Error = distError;
      if (context.Error != CalcError.None)
      {
        return 0;
      }
      return 1 - normDist;
    }
  }
  #endregion ZTEST

  #region ZTEST_S
  /// <summary>
  /// Three-argument ZTEST and Z.TEST: the same test with a supplied standard deviation in place of
  /// the sample one.
  /// </summary>
  internal class ZTestWithSigmaFunction : NumberFunction
  {
    public ZTestWithSigmaFunction() : base(new string[] { "ZTEST", "Z.TEST" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var array_sRef = args.EvaluateAt(context, 0);
      var x = args.GetNumberAt(context, 1);
      var sigma = args.GetNumberAt(context, 2);

      ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[] { array_sRef });

      context.Error = array_sRef.GetError(true);
      if (context.Error != CalcError.None)
        return 0;

      double sum = 0.0;
      double sqrSum = 0.0;
      int nCnt = 0;

      if (array_sRef.HasSingleArea)
      {
        array_sRef.Reset();
        while (array_sRef.TryGetNumber(out double val))
        {
          sum += val;
          sqrSum += val * val;
          nCnt++;
        }
      }
      else
      {
        // A non-area argument must convert to one number; its conversion error is kept as the
        // result.
        CalcError error = context.Error;
        if (!NumericExtensions.TryGetDouble(ref error, array_sRef, out double valTemp))
        {
          context.Error = error;
          return 0;
        }
        context.Error = error;
        sum += valTemp;
        nCnt++;
      }

      // As in the two-argument form, zero values give #N/A and exactly one value gives #DIV/0!.
      if (nCnt == 0)
      {
        context.Error = CalcError.NA;
        return 0;
      }

      if (nCnt == 1)
      {
        context.Error = CalcError.Div0;
        return 0;
      }

      var mean = sum / nCnt;

      // A zero sigma records #DIV/0!. That error is passed into Cdf through distError and checked
      // after the call.
      if (sigma == 0)
      {
        context.Error = CalcError.Div0;
      }
      CalcError distError = context.Error;
      // z is (mean−x)/(σ/√n) with the supplied σ, and the result is the upper-tail probability
      // 1−Φ(z).
      var normDist = NormSDistFunction.Cdf(ref distError, (mean - x) / (sigma / Math.Sqrt(nCnt)));
      context.Error = distError;
      if (context.Error != CalcError.None)
      {
        return 0;
      }
      return 1 - normDist;
    }
  }
  #endregion ZTEST_S

  #region WEIBULL
  /// <summary>
  /// WEIBULL and WEIBULL.DIST: Weibull distribution with shape alpha and scale beta, as a
  /// cumulative or a density value.
  /// </summary>
  internal class WeibullFunction : NumberFunction
  {
    public WeibullFunction() : base(new string[] { "WEIBULL", "WEIBULL.DIST" })
    {
      this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical) });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var x = args.GetNumberAt(context, 0);
      var alpha = args.GetNumberAt(context, 1);
      var beta = args.GetNumberAt(context, 2);
      var cumulative = args.GetLogicalAt(context, 3);

      // x must be non-negative and both parameters strictly positive; otherwise the result is
      // #NUM!.
      if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
      {
        context.Error = CalcError.Num;
        return 0.0;
      }

      if (cumulative)
      {
        // Cumulative form 1−exp(−(x/β)^α). Example x=1, α=1, β=1: 1−e^−1≈0.632.
        return 1.0 - Math.Exp(-Math.Pow(x / beta, alpha));
      }

      // Density form (α/β^α)·x^(α−1)·exp(−(x/β)^α). Example x=1, α=1, β=1: e^−1≈0.368.
      return (alpha / Math.Pow(beta, alpha)) * Math.Pow(x, alpha - 1.0) * Math.Exp(-Math.Pow(x / beta, alpha));
    }
  }
  #endregion WEIBULL

  #region BETA_INV
  /// <summary>
  /// BETA.INV: inverse of the cumulative beta distribution, rescaled to an optional lower and upper
  /// bound.
  /// </summary>
  internal class BetaInvFunction2 : NumberFunction
  {
    public BetaInvFunction2() : base(new string[] { "BETA.INV" })
    {
      // Arguments are probability, alpha, beta, and then lower and upper bounds declared with 0
      // and 1.
      this.FixedArguments = new OperandList(new Operand[] {
        new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false),
        new Operand(ArgumentValueFlags.Number, 1d, false, false) });
    }

    /// <summary>
    /// Makes a starting guess, then refines it with damped Newton steps on the beta cumulative
    /// function until the change is below a tolerance. The answer in [0,1] is then mapped onto
    /// [lowerBound, upperBound].
    /// </summary>
    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      var probability = args.GetNumberAt(context, 0);
      var alpha = args.GetNumberAt(context, 1);
      var beta = args.GetNumberAt(context, 2);
      var lowerBound = args.GetNumberAt(context, 3);
      var upperBound = args.GetNumberAt(context, 4);

      // The probability must lie strictly between 0 and 1 and both shapes must be positive;
      // otherwise the result is #NUM!.
      if (probability <= 0.0 || 1.0 <= probability || alpha <= 0.0 || beta <= 0.0)
      {
        context.Error = CalcError.Num;
        return 0.0;
      }

      const double rcLow = 2.30753;
      const double rcHigh = .27061;
      const double rdLow = .99229;
      const double rdHigh = .04481;
      const double lo = 0.0;
      const double DBL_MIN = 3e-308;
      const double minTolerance = 1e-300;
      const double hi = 0.9999999999999998;
      const double a0 = 5.0;
      const double b0 = 6.0;
      const double c0 = 2.0;
      if (alpha < lo || beta < lo || probability < lo || probability > 1.0) { return double.NaN; }
      if (probability == lo || probability == 1.0)
      {
        return probability;
      }

      double dubLow, dubColin, dubbetaBar, dubPStart, dubOdds_Alpha, dubOdds_Beta, dubPLow, dubPMin, dubp, dubTolerance, dubStep;
      // y is the log of the beta function for the two shapes. Its value does not depend on the
      // order of the shapes, so it stays valid after the swap below.
      double y = StatisticalFunctions.LogBetaStable(alpha, beta);

      // Above 0.5 the problem is mirrored: the shapes are swapped and 1−p is solved. dubColin
      // records the mirror so that every return turns x back into 1−x.
      if (probability <= 0.5)
      {
        dubLow = probability;
        dubOdds_Alpha = alpha;
        dubOdds_Beta = beta;
        dubColin = 0.0;
      }
      else
      {
        dubLow = 1 - probability;
        dubOdds_Alpha = beta;
        dubOdds_Beta = alpha;
        dubColin = 1.0;
      }

      // r=√(−2·ln dubLow); for dubLow=0.05 that is about 2.448. A rational function of r then
      // gives invNormalDist, which feeds both starting-guess formulas.
      double r = Math.Sqrt(-Math.Log(dubLow * dubLow));
      double invNormalDist = r - (rcLow + rcHigh * r) / (1.0 + (rdLow + rdHigh * r) * r);

      double dubTemp1;
      double dubTemp2;

      // When both shapes exceed 1, the starting point comes from a closed form using their
      // harmonic-style mean dubbetaBar.
      if (dubOdds_Alpha > 1.0 && dubOdds_Beta > 1.0)
      {
        r = (invNormalDist * invNormalDist - 3.0) / 6.0;
        dubTemp1 = 1.0 / (dubOdds_Alpha + dubOdds_Alpha - 1.0);
        dubTemp2 = 1.0 / (dubOdds_Beta + dubOdds_Beta - 1.0);
        dubbetaBar = 2.0 / (dubTemp1 + dubTemp2);
        dubTemp2 = invNormalDist * Math.Sqrt(dubbetaBar + r) / dubbetaBar - (dubTemp2 - dubTemp1) * (r + a0 / b0 - c0 / (3.0 * dubbetaBar));
        dubPStart = dubOdds_Alpha / (dubOdds_Alpha + dubOdds_Beta * Math.Exp(dubTemp2 + dubTemp2));
      }
      else
      {
        // Otherwise the guess is chosen by the sign and size of dubTemp2, using power-law forms
        // near 0 or 1 or a simple ratio in between.
        r = dubOdds_Beta + dubOdds_Beta;
        dubTemp2 = 1.0 / (9.0 * dubOdds_Beta);
        dubTemp2 = r * Math.Pow(1.0 - dubTemp2 + invNormalDist * Math.Sqrt(dubTemp2), 3.0);
        if (dubTemp2 <= lo)
        {
          dubPStart = 1.0 - Math.Exp((Math.Log((1.0 - dubLow) * dubOdds_Beta) + y) / dubOdds_Beta);
        }
        else
        {
          dubTemp2 = (4.0 * dubOdds_Alpha + r - c0) / dubTemp2;
          if (dubTemp2 <= 1.0)
          {
            dubPStart = Math.Exp((Math.Log(dubLow * dubOdds_Alpha) + y) / dubOdds_Alpha);
          }
          else
          {
            dubPStart = 1.0 - c0 / (dubTemp2 + 1.0);
          }
        }
      }

      // r and dubTemp1 now hold 1−alpha and 1−beta, the exponents used to divide by the beta
      // density in the Newton step.
      r = 1.0 - dubOdds_Alpha;
      dubTemp1 = 1.0 - dubOdds_Beta;
      dubPLow = lo;
      dubPMin = 1.0;

      // The start is kept strictly inside (0,1) so that the logarithms in the Newton step stay
      // finite.
      if (dubPStart < DBL_MIN)
      {
        dubPStart = DBL_MIN;
      }
      else if (dubPStart > hi)
      {
        dubPStart = hi;
      }
      // The tolerance tightens for small alpha or small tail probability, but it never drops below
      // 1e-300.
      dubTolerance = Math.Max(minTolerance, Math.Pow(10.0, -13.0 - 2.5 / (dubOdds_Alpha * dubOdds_Alpha) - .5 / (dubLow * dubLow)));
      dubTemp2 = dubp = 0.0;
      for (int i = 0; i < 1000; i++)
      {
        // The Newton correction is (F(x)−p)/density(x). Multiplying by exp(y+(1−a)ln
        // x+(1−b)ln(1−x)) is the same as dividing by the density.
        invNormalDist = StatisticalFunctions.BetaCdfSeries(dubPStart, dubOdds_Alpha, dubOdds_Beta);
        invNormalDist = (invNormalDist - dubLow) * Math.Exp(y + r * Math.Log(dubPStart) + dubTemp1 * Math.Log(1.0 - dubPStart));
        // dubPLow holds the previous correction, and it is 0 on the first pass. A sign change or
        // the first pass resets the step bound dubp to the size of the last step, which is 1 at
        // first.
        if (invNormalDist * dubPLow <= lo)
        {
          dubp = Math.Max(Math.Abs(dubPMin), DBL_MIN);
        }
        // Starting at a full step, the step shrinks by a factor of three until it is within the
        // bound and the new point lies in [0,1].
        dubStep = 1.0;
        for (int j = 0; j < 1000; j++)
        {
          dubPMin = dubStep * invNormalDist;
          if (Math.Abs(dubPMin) < dubp)
          {
            dubTemp2 = dubPStart - dubPMin;
            if (dubTemp2 >= lo && dubTemp2 <= 1.0)
            {
              // Converged when the step bound or the correction itself is within tolerance. The
              // current point is un-mirrored if needed and rescaled.
              if (dubp <= dubTolerance)
              {
                if (dubColin != 0.0)
                {
                  dubPStart = 1.0 - dubPStart;
                }
                // Rescaling maps [0,1] onto the bounds: an answer of 0.5 with bounds 0 and 10
                // returns 5.
                return (upperBound - lowerBound) * dubPStart + lowerBound;
              }
              if (Math.Abs(invNormalDist) <= dubTolerance)
              {
                if (dubColin != 0.0)
                {
                  dubPStart = 1.0 - dubPStart;
                }
                return (upperBound - lowerBound) * dubPStart + lowerBound;
              }
              if (dubTemp2 != lo && dubTemp2 != 1.0)
                break;
            }
          }
          dubStep /= 3.0;
        }
        // If the accepted point equals the current point, no further progress is possible and the
        // current point is returned.
        if (dubTemp2 == dubPStart)
        {
          if (dubColin != 0.0)
          {
            dubPStart = 1.0 - dubPStart;
          }
          return (upperBound - lowerBound) * dubPStart + lowerBound;
        }
        dubPStart = dubTemp2;
        dubPLow = invNormalDist;
      }
      // After 1000 outer iterations the last point is returned, un-mirrored and rescaled like
      // every other exit.
      if (dubColin != 0.0)
      {
        dubPStart = 1.0 - dubPStart;
      }
      return (upperBound - lowerBound) * dubPStart + lowerBound;
    }
  }
  #endregion BETA_INV
}
