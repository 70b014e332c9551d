using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Calculates single variable formulas.
  /// </summary>
  internal class RootFinder
  {
    /// <summary>
    /// Calculates a single variable formula by the Newton-Raphson algorithm. If there is no convergence, attempts to use the
    /// bisection method.
    /// </summary>
    /// <param name="function">Provides a formula to solve.</param>
    /// <param name="target">The expected result of the F(x) function.</param>
    /// <param name="initial">
    /// The initial value of x.
    /// </param>
    /// <param name="tolerance">
    /// Measures the accuracy of the solution. The lower the value, the more accurate the solution. For
    /// example, if the <paramref name="tolerance"/> is 1e-20 then the solution of F(x) = 0 should satisfy the condition |F(x)| &lt; 1E-20.
    /// </param>
    /// <param name="maxIterations">The maximum number of iterations for one algorithm.</param>
    /// <returns>The x such that F(x) = <paramref name="target"/>.</returns>
    public static double FindRoot(Func<double, Tuple<bool, double>> function, double target, double initial,
      double tolerance = 1e-20, int maxIterations = 1000)
    {
      // An early exit when the initial guess already meets the tolerance skips both searches. The
      // validity flag (Item1) is not checked here.
      if (Math.Abs(function(initial).Item2 - target) < tolerance)
        return initial;
      var newtonShare = 0.3;
      // With the default 1000 iterations and a 0.3 share, Newton gets Ceiling(300) = 300
      // iterations and bisection gets the remaining 700.
      var newtonIterations = (int)Math.Ceiling(maxIterations * newtonShare);
      var bisectionIterations = maxIterations - newtonIterations;

      // Newton-Raphson iteration
      Func<double, double> step = x =>
      {
        var delta = 1e-6;
        double result = 0;
        // The step is retried with a tenfold larger delta while it comes out as zero. The first
        // pass uses delta = 1e-5, because 1e-6 is multiplied before use.
        while (result == 0)
        {
          delta *= 10;
          var current = function(x).Item2 - target;
          var next = function(x + delta).Item2 - target;
          // This is the Newton step f/f', with f' taken as the forward difference (next - current)
          // / delta. For f(x) = x*x - 4 at x = 3, the step is about 5 / 6, so the next estimate is
          // about 2.17.
          result = current / ((current - next) / -delta);
        }

        return result;
      };

      var estimate = initial;
      for (int iteration = 0; iteration < newtonIterations; iteration++)
      {
        estimate -= step(estimate);
        // A divergent estimate ends the Newton phase early. Control then goes to bisection, which
        // starts again from the initial value, not from this estimate.
        if (double.IsInfinity(estimate) || double.IsNaN(estimate))
          break;
        if (Math.Abs(target - function(estimate).Item2) <= tolerance)
          return estimate;
      }

      // Bisection method
      // Find an interval containing the root
      var scales = new[] { 0.1, 1, 10, 100, 1000, 10000 };
      // Each count is paired with each scale. A grid spans initial ± scale * count with count
      // points per side, and smaller spans are tried first.
      var counts = new double[] { 10, 100, 1000, 10000, 100000 };

      double lower = 0, upper = 0;

      for (int countIndex = 0; countIndex < counts.Length; countIndex++)
      {
        var found = false;
        for (int scaleIndex = 0; scaleIndex < scales.Length; scaleIndex++)
        {
          var right = LinearSpace(initial, initial + scales[scaleIndex] * counts[countIndex], (int)counts[countIndex]);
          // The left half is reversed so the points ascend, and Skip(1) drops the duplicate
          // initial value, giving 2 * count - 1 points. With count 10 and scale 0.1, this covers
          // initial - 1 to initial + 1 in steps of 1/9.
          var points = LinearSpace(initial, initial - scales[scaleIndex] * counts[countIndex], (int)counts[countIndex]).AsEnumerable().Reverse().Concat(right.Skip(1)).ToArray();

          var differences = new List<double>();
          var invalid = new List<int>();
          for (int pointIndex = 0; pointIndex < points.Length; pointIndex++)
          {
            var point = points[pointIndex];
            var value = function(point);
            differences.Add(value.Item2 - target);
            if (!value.Item1)
              invalid.Add(pointIndex);
          }

          var values = differences.ToArray();
          // Math.Sign of an exact zero is 0, so a point that hits the target also counts as a sign
          // change with either neighbour.
          bool[] signChanges = values.Zip(values.Skip(1), (m, n) => Math.Sign(m) != Math.Sign(n)).ToArray();
          var index = Array.FindIndex(signChanges, changed => changed);
          // A sign change is skipped when its left point produced an invalid result. The right
          // point's validity is not checked.
          while (invalid.Contains(index))
            index = Array.FindIndex(signChanges, index + 1, changed => changed);
          if (index != -1)
          {
            lower = points[index];
            upper = points[index + 1];

            found = true;
            break;
          }
        }

        if (found)
          break;
      }

      // Both bounds stay at 0 only when no grid bracketed a root. In that case 0 is returned
      // instead of throwing.
      if (lower == 0 && upper == 0)
        return 0;
      if (function(lower).Item2 - target == 0)
        return lower;
      if (function(upper).Item2 - target == 0)
        return upper;

      double middle = 0;
      for (int iteration = 0; iteration < bisectionIterations; iteration++)
      {
        middle = (lower + upper) / 2;
        var difference = function(middle).Item2 - target;

        var error = Math.Abs(difference);

        // The half whose endpoint values differ in sign is kept. If neither half qualifies, the
        // bounds stay as they are for the next iteration.
        if ((function(lower).Item2 - target) * difference < 0)
          upper = middle;
        else if ((function(upper).Item2 - target) * difference < 0)
          lower = middle;

        // The tolerance is checked after narrowing, so the returned value is the midpoint that met
        // it, or the last midpoint tried.
        if (error <= tolerance)
          break;
      }

      return middle;
    }

    /// <summary>
    /// Produces an equally spaced array of values.
    /// </summary>
    /// <param name="first">The first value.</param>
    /// <param name="last">The last value.</param>
    /// <param name="count">The number of values.</param>
    /// <returns>The array of values.</returns>
    public static double[] LinearSpace(double first, double last, int count)
    {
      var result = new double[count];
      // count must be at least 2. With a count of 1, the division by zero makes the increment
      // infinite or NaN.
      var increment = (last - first) / (count - 1);
      for (int index = 0; index < count; index++)
        result[index] = first + increment * index;
      return result;
    }

    /// <summary>
    /// The array containing integer and non-integer values.
    /// </summary>
    public static readonly double[] SeedValues = CreateSeedValues();

    /// <summary>
    /// This builds 117 values: 0, ±10^0..10^15, ±10^0..10^-4, ±2^0..2^31 and ±2^0..2^-4. Duplicates
    /// such as ±1 are kept.
    /// </summary>
    private static double[] CreateSeedValues()
    {
      var values = new List<double>();
      values.Add(0);
      for (int power = 0; power < 16; power++)
      {
        var value = Math.Pow(10, power);
        values.Add(value);
        values.Add(-value);
        if (power < 5)
        {
          values.Add(1 / value);
          values.Add(-1 / value);
        }
      }

      for (int power = 0; power < 32; power++)
      {
        var value = Math.Pow(2, power);
        values.Add(value);
        values.Add(-value);
        if (power < 5)
        {
          values.Add(1 / value);
          values.Add(-1 / value);
        }
      }

      return values.ToArray();
    }

    /// <summary>
    /// Tries to detect if F(x) is a linear function.
    /// </summary>
    /// <param name="function">F(x); takes x as an argument and returns a <see cref="Tuple"/> consisting of two elements - a <see cref="bool"/>
    /// value indicating whether the result is valid, and a <see cref="double"/> value storing the actual result.</param>
    /// <returns>A <see cref="Tuple"/> consisting of three elements. If the <see cref="bool"/> value of the first element is <see langword="true"/>,
    /// <paramref name="function"/> is considered a linear function. The second element contains the slope of the linear function, and the third
    /// element contains the value (intercept) of the linear function when x = 0.</returns>
    public static Tuple<bool, double, double> TryLinearFit(Func<double, Tuple<bool, double>> function)
    {
      // F is sampled at 0, 10000 and 20000. It counts as linear when the two slopes from 0 differ
      // by at most 1e-5. For F(x) = 2x + 3, both slopes are 2 and the intercept is 3. The validity
      // flags of the samples are ignored.
      double start = 0, end = 10000;

      var intercept = function(start).Item2;
      var slope = (function(end).Item2 - intercept) / (end - start);

      end = 20000;

      if (Math.Abs((function(end).Item2 - intercept) / (end - start) - slope) > 1e-5)
        return new Tuple<bool, double, double>(false, -1, -1);

      return new Tuple<bool, double, double>(true, slope, intercept);
    }
  }
}
