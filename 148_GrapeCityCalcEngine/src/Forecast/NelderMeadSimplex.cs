/*
 * Minimizes a function of several variables with the Nelder-Mead simplex method, optionally inside
 * per-variable bounds and a time limit. The constructor sizes the work arrays for the given
 * variable count and seeds Solution with random values in [-1, 1). Minimize runs Optimize, which
 * evaluates the start point and then calls ExecuteMinimizing. ExecuteMinimizing builds a simplex
 * of n+1 vertices around Solution and keeps them ordered by function value in a RedBlackTree. It
 * then repeatedly replaces the worst vertex through reflection, expansion or contraction, or
 * shrinks the whole simplex toward the best vertex. Each evaluated point passes through
 * CheckEvaluation, which copies the best point so far into Solution and Value and stops the search
 * when a limit is hit. There is no iteration cap, so the search ends only through a return from
 * one of these checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine.Data;

namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// Implement Nelder-Mead simplex optimization algorithm to minimize an N-dimension objective function.
    /// </summary>
    internal sealed class NelderMeadSimplex
    {
        /// <summary>
        /// Active variable count, which the setter keeps at or below _maxNumberOfVariables, the
        /// size the arrays were allocated with.
        /// </summary>
        private int _numberOfVariables;
        private int _maxNumberOfVariables;
        private TimeSpan _maximumTime;
        private DateTime _startTime;
        private double[] _lowerBounds;
        private double[] _upperBounds;
        private double[] _stepSizes;

        private double[][] _simplexPoints;
        private double[] _vertexValues;
        private double[] _centroid;
        private double[] _currentPoints;

        /// <summary>
        /// The coefficients are written as float literals, but 1, 0.5 and 2 are exact, so the
        /// doubles hold exactly these values.
        /// </summary>
        private const double ALPHA = 1.0f; // Reflection coefficient
        private const double BETA = 0.5f;  // Contraction coefficient
        private const double GAMMA = 2.0f; // Expansion coefficient
        private const double DELTA = 0.5f; // Shrink coefficient

        /// <summary>
        /// Restarts the clock for the time limit. With a zero limit the start time is not needed,
        /// because IsMaximumTimeReached then ignores it.
        /// </summary>
        private void Reset()
        {
            if (!_maximumTime.Equals(TimeSpan.Zero))
            {
                _startTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Create a new instance of NelderMeadSimplex class.
        /// </summary>
        /// <param name="numberOfVariables">Function number of variables.</param>
        /// <param name="maxTime">The maximum time.</param>
        /// <param name="function">The objective function.</param>
        public NelderMeadSimplex(int numberOfVariables, TimeSpan maxTime, Func<double[], double> function)
        {
            // Some members needs be initialing at first, or optimize functions may result in mistake.
            _maxValue = double.NegativeInfinity;

            // Set before Initialize, while _maxNumberOfVariables is still 0, so the setter's range
            // check is skipped and a random Solution is created.
            NumberOfVariables = numberOfVariables;
            Function = function;
            Initialize(numberOfVariables, maxTime);
        }

        public double[] Solution { get; private set; }

        /// <summary>
        /// Allocates n+1 vertex arrays of length n plus per-variable work arrays. Each step size
        /// starts at 1e-5, the offset used to build the initial simplex.
        /// </summary>
        private void Initialize(int n, TimeSpan maxTime)
        {
            _maxNumberOfVariables = n;
            _maximumTime = maxTime;

            _simplexPoints = new double[n + 1][];
            for (int i = 0; i < _simplexPoints.Length; i++)
            {
                _simplexPoints[i] = new double[n];
            }

            _vertexValues = new double[n + 1];
            _centroid = new double[n];
            _currentPoints = new double[n];
            _stepSizes = new double[n];

            for (int i = 0; i < _stepSizes.Length; i++)
            {
                _stepSizes[i] = 1.0e-5;
            }
        }

        /// <summary>
        /// Gets or set the objective function.
        /// </summary>
        public Func<double[], double> Function { get; set; }

        /// <summary>
        /// Gets or sets the number of variables (free parameters) in the optimization problem.
        /// </summary>
        public int NumberOfVariables
        {
            get { return _numberOfVariables; }
            // Once arrays exist, values outside 1 to the allocated maximum are ignored. A new
            // random Solution is made only when none exists or the current one is too short, so
            // lowering the count keeps the existing array.
            set
            {
                if (_numberOfVariables != value)
                {
                    if (_maxNumberOfVariables > 0)
                    {
                        if (value <= 0 || value > _maxNumberOfVariables)
                        {
                            return;
                        }
                    }

                    _numberOfVariables = value;

                    if (Solution == null || value > Solution.Length)
                    {
                        Random random = new Random();
                        Solution = new double[value];
                        for (int i = 0; i < value; i++)
                        {
                            Solution[i] = random.NextDouble() * 2 - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower bounds for each parameter in the function being optimized.
        /// </summary>
        /// <remarks>
        /// The <see cref="LowerBounds" /> and <see cref="UpperBounds" /> lengths should be equal to <see cref="NumberOfVariables" />.
        /// </remarks>
        public double[] LowerBounds
        {
            get { return _lowerBounds; }
            set { _lowerBounds = value; }
        }

        /// <summary>
        /// Gets or sets the upper bounds for each parameter in the function being optimized.
        /// </summary>
        public double[] UpperBounds
        {
            get { return _upperBounds; }
            set { _upperBounds = value; }
        }

        /// <summary>
        /// Spread between the worst and best vertex values in the last ordering pass; it is
        /// double.MaxValue before the first pass.
        /// </summary>
        public double Difference
        {
            get { return _difference;  }
        }

        /// <summary>
        /// Gets the best objective value function of all the visited points during the optimization process.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// Minimize objective function based on initial solution.
        /// </summary>
        /// <param name="initialSolution">Initial solution</param>
        /// <returns></returns>
        public bool Minimize(double[] initialSolution)
        {
            // The caller's array is used directly rather than copied, so it receives the best
            // point as the search improves.
            Solution = initialSolution;
            return Minimize();
        }

        /// <summary>
        /// Minimize objective function based on current <see cref="Solution" />.
        /// </summary>
        /// <returns></returns>
        public bool Minimize()
        {
            // Value is recomputed from Solution after the search, so it matches the returned point
            // even when Optimize stopped early.
            bool success = Optimize();
            Value = Function(Solution);
            return success;
        }

        enum NelderMeadStatus
        {
            Success = 0,
            MaximumTimeReached = 1,
            MinimumAllowedValueReached = 2,
            Failure = 3,
            SolutionToleranceReached = 4
        };

        private NelderMeadStatus _status;

        /// <summary>
        /// _maxValue is the stop threshold: a value below it ends the search. The constructor sets
        /// it to negative infinity.
        /// </summary>
        private double _maxValue;
        private double _difference;

        private bool Optimize()
        {
            _status = NelderMeadStatus.Success;

            // The start point is evaluated first. If it already beats the threshold or the time is
            // up, the search is skipped and false is returned.
            Reset();
            Value = Function(Solution);
            if (Value < _maxValue)
            {
                _status = NelderMeadStatus.MinimumAllowedValueReached;
            }
            else if (IsMaximumTimeReached())
            {
                _status = NelderMeadStatus.MaximumTimeReached;
            }

            if (_status != NelderMeadStatus.Success)
            {
                return false;
            }

            _status = ExecuteMinimizing();

            // Reaching the tolerance, where a new point coincides with an old one, counts as
            // success; the time limit, the threshold or a failure give false.
            return _status == NelderMeadStatus.Success ||
                   _status == NelderMeadStatus.SolutionToleranceReached;
        }

        /// <summary>
        /// Missing bounds default to unbounded in each direction and are sized by
        /// NumberOfVariables.
        /// </summary>
        private void EnsureBounds()
        {
            if (_lowerBounds == null)
            {
                _lowerBounds = new double[NumberOfVariables];
                for (int i = 0; i < _lowerBounds.Length; i++)
                {
                    _lowerBounds[i] = double.NegativeInfinity;
                }
            }

            if (_upperBounds == null)
            {
                _upperBounds = new double[NumberOfVariables];
                for (int i = 0; i < _upperBounds.Length; i++)
                {
                    _upperBounds[i] = double.PositiveInfinity;
                }
            }
        }

        private NelderMeadStatus ExecuteMinimizing()
        {
            EnsureBounds();

            double[] xc = Solution;
            int n = NumberOfVariables;
            // c1 is 1/n, used to average the n vertices other than the worst into the centroid.
            double c1 = 1.0 / n;
            NelderMeadStatus rc = NelderMeadStatus.Success;
            // Keyed on function value, with duplicates allowed because different vertices may tie.
            // The tree holds references to the vertex arrays in x, so changing an array in place
            // changes that vertex.
            RedBlackTree<KeyValuePair<double, double[]>> xh = new RedBlackTree<KeyValuePair<double, double[]>>(KeyValuePairComparer<double, double[]>.Default, true);
            double[][] x = _simplexPoints;
            double[] ub = _upperBounds;
            double[] lb = _lowerBounds;
            double[] ss = _stepSizes;
            double[] fvec = _vertexValues;
            double[] xbar = _currentPoints;

            _difference = double.MaxValue;

            // Vertex 0 is the start point, whose value Optimize has already computed.
            Array.Copy(xc, x[0], n);
            fvec[0] = Value;

            if (Value < _maxValue)
            {
                return NelderMeadStatus.MinimumAllowedValueReached;
            }

            // Create initial simplex.
            for (int j = 0; j < n; j++)
            {
                // Vertex j+1 is the start point moved by the step size along axis j.
                double[] top = x[j + 1];
                Array.Copy(xc, top, xc.Length);
                top[j] += ss[j];

                // Ensure bounds
                if (top[j] > ub[j])
                {
                    // If the step crosses the upper bound, the vertex is clamped to the bound when
                    // the room is more than a tenth of a step; otherwise it steps the other way.
                    // With step 1e-5 and bound 1, start 0.999995 gives 1.000005, and the room of
                    // 5e-6 exceeds 1e-6, so the vertex goes to 1. Start 0.9999995 has room 5e-7,
                    // so the vertex goes to 0.9999895.
                    if (ub[j] - xc[j] > Math.Abs(ss[j]) * 0.1)
                    {
                        top[j] = ub[j];
                    }
                    else
                    {
                        top[j] = xc[j] - Math.Abs(ss[j]);
                    }
                }

                if (top[j] < lb[j])
                {
                    // Same rule at the lower bound, stepping upward instead. If that also crosses
                    // the upper bound, the vertex uses the midpoint between the start and
                    // whichever bound is farther away.
                    if (xc[j] - lb[j] > Math.Abs(ss[j]) * 0.1)
                    {
                        top[j] = lb[j];
                    }
                    else
                    {
                        top[j] = xc[j] + Math.Abs(ss[j]);
                        if (top[j] > ub[j])
                        {
                            top[j] = 0.5 * ((((ub[j] - xc[j]) > (xc[j] - lb[j])) ? ub[j] : lb[j]) + xc[j]);
                        }
                    }
                }

                // This condition is only true if the upper and lower bounds are set equal to one parameter

                if (IsFailure(top[j], xc[j]))
                {
                    // A vertex that coincides with the start point would leave the simplex flat
                    // along this axis.
                    return NelderMeadStatus.Failure;
                }

                // Each vertex is checked as soon as it is evaluated, so a better one becomes
                // Solution immediately.
                fvec[j + 1] = Function(top);
                rc = CheckEvaluation(top, fvec[j + 1]);

                if (rc != NelderMeadStatus.Success)
                {
                    return rc;
                }
            }

            // On to the next optimization step

            double[] tbar = _centroid;

            // Start the optimization loop
            do
            {
                // Put vertices in order of best to worst
                for (int k = 0; k <= n; k++)
                {
                    // After a shrink the tree has been cleared, and all vertices are inserted
                    // again here with their new values.
                    xh.Add(new KeyValuePair<double, double[]>(fvec[k], x[k]));
                }

                do
                {
                    // Min is the best vertex and Max the worst, and their arrays are the same
                    // objects as in x.
                    RedBlackTree<KeyValuePair<double, double[]>>.Node xl = xh.Min();
                    RedBlackTree<KeyValuePair<double, double[]>>.Node xh1 = xh.Max();

                    double yl = xl.Value.Key;
                    double[] vl = xl.Value.Value;

                    double yh = xh1.Value.Key;
                    double[] vh = xh1.Value.Value;

                    _difference = yh - yl;

                    // Compute centroid of "best" points

                    Array.Clear(tbar, 0, n);

                    for (int i = 0; i < n + 1; i++)
                    {
                        double[] vt = x[i];
                        // Compared by reference, so exactly the worst vertex's array is left out,
                        // even if another vertex has the same coordinates.
                        if (vt != vh)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                tbar[j] += vt[j];
                            }
                        }
                    }

                    for (int j = 0; j < n; j++)
                    {
                        tbar[j] *= c1;
                    }

                    // Compute reflection coordinates

                    Array.Clear(xbar, 0, n);
                    for (int j = 0; j < n + 1; j++)
                    {
                        double[] vt = x[j];
                        for (int i = 0; i < n; i++)
                        {
                            double d = Math.Abs(vt[i] - tbar[i]);
                            if (d > xbar[i])
                            {
                                xbar[i] = d;
                            }
                        }
                    }

                    for (int i = 0; i < n; i++)
                    {
                        xbar[i] += tbar[i];
                    }

                    // Reflection gives tbar + (tbar - vh), clamped to the bounds. If the result
                    // equals the centroid or the worst vertex in every coordinate, the simplex has
                    // collapsed and the search stops.
                    if (!ReflectPoint(n, xbar, tbar, ALPHA, vh, lb, ub))
                    {
                        return NelderMeadStatus.SolutionToleranceReached;
                    }

                    double fbar = Function(xbar);
                    rc = CheckEvaluation(xbar, fbar);

                    if (rc != NelderMeadStatus.Success)
                    {
                        return rc;
                    }

                    // When the reflected point beats the best vertex, expansion computes tbar +
                    // 2(tbar - vh) directly into the worst vertex, and the lower of the expanded
                    // and reflected points is kept.
                    if (fbar < yl)
                    {
                        // Compute expanded reflection coordinates

                        if (!ReflectPoint(n, vh, tbar, GAMMA, vh, lb, ub))
                        {
                            return NelderMeadStatus.SolutionToleranceReached;
                        }

                        yh = Function(vh);
                        rc = CheckEvaluation(vh, yh);

                        if (rc != NelderMeadStatus.Success)
                        {
                            return rc;
                        }

                        if (yh >= fbar)
                        {
                            yh = fbar;
                            Array.Copy(xbar, vh, n);
                        }
                    }
                    else
                    {
                        // The node before the worst is the second-worst vertex. A reflected point
                        // better than that vertex replaces the worst one directly.
                        double yhOld = xh.GetPreviousNode(xh1).Value.Key;
                        if (fbar < yhOld)
                        {
                            // Keep testpoint as is
                            Array.Copy(xbar, vh, n);
                            yh = fbar;
                        }
                        else
                        {
                            // Compute a point halfway between high and tbar

                            if (!ReflectPoint(n, xbar, tbar, (yh <= fbar ? -BETA : BETA), vh, lb, ub))
                            {
                                return NelderMeadStatus.SolutionToleranceReached;
                            }

                            // The contraction above used scale -0.5 when the reflection was no
                            // better than the worst vertex, giving the point halfway between
                            // centroid and worst vertex. Otherwise it used +0.5, giving the point
                            // halfway between centroid and reflected point.
                            double y = Function(xbar);
                            rc = CheckEvaluation(xbar, y);

                            if (rc != NelderMeadStatus.Success)
                            {
                                return rc;
                            }

                            // The contracted point is accepted only when it beats both the
                            // reflected point and the worst vertex.
                            if (y < fbar && y < yh)
                            {
                                Array.Copy(xbar, vh, n);
                                yh = y;
                            }
                            else
                            {
                                // Contract the simplex

                                xh.Clear();

                                // Each vertex except the best moves to the midpoint between itself
                                // and the best, because vl - 0.5(vl - v) equals (vl + v) / 2. The
                                // values in fvec are refreshed, and the break hands the vertices
                                // back to the outer loop to be re-sorted.
                                for (int j = 0; j < n + 1; j++)
                                {
                                    double[] v = x[j];
                                    if (v != vl)
                                    {
                                        if (!ReflectPoint(n, v, vl, -DELTA, v, lb, ub))
                                        {
                                            return NelderMeadStatus.SolutionToleranceReached;
                                        }

                                        fvec[j] = Function(v);
                                        rc = CheckEvaluation(v, fvec[j]);

                                        if (rc != NelderMeadStatus.Success)
                                        {
                                            return rc;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }

                    // Writes the new worst value back to fvec at the index of the array that is
                    // vh.
                    for (int i = 0; i < n + 1; i++)
                    {
                        if (x[i] == vh)
                        {
                            fvec[i] = yh;
                        }
                    }

                    // Updating the worst node's key and calling Resort lets the next pass see the
                    // new order; the node keeps the same vertex array.
                    xh1.Value = new KeyValuePair<double, double[]>(yh, xh1.Value.Value);
                    xh.Resort(xh1);

                } while (true);

            } while (true);
        }

        /// <summary>
        /// Generate new points for a new simplex.
        /// </summary>
        /// <param name="n">Number of variables.</param>
        /// <param name="xnew">X new point.</param>
        /// <param name="c">X coordinates of the centroid.</param>
        /// <param name="scale">Scale coefficient.</param>
        /// <param name="xold">X old point.</param>
        /// <param name="lb"></param>
        /// <param name="ub"></param>
        /// <returns></returns>
        private bool ReflectPoint(int n, double[] xnew, double[] c, double scale, double[] xold, double[] lb, double[] ub)
        {
            bool fail1 = true;
            bool fail2 = true;

            for (int j = 0; j < n; j++)
            {
                // Each coordinate is c + scale * (c - xold), clamped to [lb, ub]. For example, c =
                // 1, xold = 3 and scale 1 give -1, which is raised to 0 if lb is 0. This works in
                // place when xnew is xold, because coordinate j is read before it is written.
                double xt = c[j] + scale * (c[j] - xold[j]);

                if (xt < lb[j])
                {
                    xt = lb[j];
                }

                if (xt > ub[j])
                {
                    xt = ub[j];
                }

                fail1 = fail1 && IsFailure(xt, c[j]);
                fail2 = fail2 && IsFailure(xt, xold[j]);

                xnew[j] = xt;
            }

            // False when the new point equals c in every coordinate or equals xold in every
            // coordinate, within IsFailure's relative tolerance.
            return !fail1 && !fail2;
        }

        /// <summary>
        /// Check function evaluation.
        /// </summary>
        /// <param name="xc">Point.</param>
        /// <param name="fc">Function value at the point.</param>
        /// <returns></returns>
        private NelderMeadStatus CheckEvaluation(double[] xc, double fc)
        {
            // Ties count as improvements, so Solution moves to the latest equal-valued point.
            // Solution is copied into rather than replaced, so the caller's array receives the
            // point.
            if (fc <= Value)
            {
                Value = fc;
                Array.Copy(xc, Solution, NumberOfVariables);

                if (Value < _maxValue)
                {
                    return NelderMeadStatus.MinimumAllowedValueReached;
                }
            }

            if (IsMaximumTimeReached())
            {
                return NelderMeadStatus.MaximumTimeReached;
            }

            return NelderMeadStatus.Success;
        }

        /// <summary>
        /// True when a and b agree within 1e-13 of their combined magnitude. For example, 1 and 1 +
        /// 1e-14 differ by 1e-14, which is below 2e-13, so they count as equal; two zeros also
        /// count as equal.
        /// </summary>
        private static bool IsFailure(double a, double b)
        {
            return Math.Abs(a - b) <= 1.0e-13 * (Math.Abs(a) + Math.Abs(b));
        }

        /// <summary>
        /// A zero or negative limit turns the time check off.
        /// </summary>
        private bool IsMaximumTimeReached()
        {
            return _maximumTime > TimeSpan.Zero && DateTime.Now - _startTime >= _maximumTime;
        }

        /// <summary>
        /// Orders pairs by key only, using the default comparer of the key type, so pairs with
        /// equal keys compare as 0 whatever their values.
        /// </summary>
        private sealed class KeyValuePairComparer<TKey, TValue> : IComparer<KeyValuePair<TKey, TValue>>, IComparer<TKey>
        {
            internal static readonly KeyValuePairComparer<TKey, TValue> Default = new KeyValuePairComparer<TKey, TValue>();
            private readonly IComparer<TKey> _keyComparer;
            public KeyValuePairComparer()
            {
                _keyComparer = Comparer<TKey>.Default;
            }

            public int Compare(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
            {
                return _keyComparer.Compare(x.Key, y.Key);
            }

            public int Compare(TKey x, TKey y)
            {
                return _keyComparer.Compare(x, y);
            }
        }
    }
}
