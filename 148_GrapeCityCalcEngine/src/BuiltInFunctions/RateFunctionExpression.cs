using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Evaluates RATE by finding the per-period rate that makes the cash-flow balance RateF zero.
    /// Newton iteration runs first, and a bracketed search runs only if Newton fails.
    /// </summary>
    internal sealed class RateFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RateFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        /// <summary>
        /// Arguments are nper, pmt and pv, then optional fv (default 0), type (default 0) and guess
        /// (default 0.1). An error raised while reading them skips the solve at the context.Error
        /// check.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double nper, pmt, pv, fv, guess;
            int type;

            nper = context.GetValue(startIndex).GetNumber(context, true);
            pmt = context.GetValue(startIndex + 1).GetNumber(context, true);
            pv = context.GetValue(startIndex + 2).GetNumber(context, true);
            if (_arguments.Length >= 4)
            {
                fv = context.GetValue(startIndex + 3).GetNumber(context, true);
                if (_arguments.Length >= 5)
                {
                    type = context.CastToInt(context.GetValue(startIndex + 4).GetNumber(context, true));
                    if (_arguments.Length == 6)
                    {
                        guess = context.GetValue(startIndex + 5).GetNumber(context, true);
                    }
                    else
                    {
                        guess = 0.1;
                    }
                }
                else
                {
                    type = 0;
                    guess = 0.1;
                }
            }
            else
            {
                fv = 0;
                type = 0;
                guess = 0.1;
            }

            // A period count of zero or below is #NUM!. The bounds below take 1/nper, which needs
            // a positive count.
            if (nper <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            // A type below zero is #VALUE!. Any type above 1 is clamped, so the solver only ever
            // sees 0 or 1.
            if (type < 0)
            {
                context.Error = CalcError.Value;
                return;
            }

            if (type > 1)
            {
                type = 1;
            }

            if (context.Error == CalcError.None)
            {
                GoalSeekData g_data;
                RateData local_rate_data;
                bool success = false;

                g_data.xmin = 0;
                g_data.xmax = 0;
                g_data.precision = 0;
                g_data.havexpos = false;
                g_data.xpos = 0;
                g_data.ypos = 0;

                g_data.havexneg = false;
                g_data.xneg = 0;
                g_data.yneg = 0;

                g_data.root = 0;

                GoalSeekInitialise(ref g_data);
                // Keeps (1+rate)^nper below about 1.8e298 so it cannot overflow a double. For
                // nper=1000 the range is about -0.987..0.987; for nper=10 the ±1e10 limits from
                // GoalSeekInitialise stay in force.
                g_data.xmin = Math.Max(g_data.xmin, -Math.Pow(1.7976931348623157e+298, 1 / nper) + 1);
                g_data.xmax = Math.Min(g_data.xmax, Math.Pow(1.7976931348623157e+298, 1 / nper) - 1);

                local_rate_data.nper = nper;
                local_rate_data.pmt = pmt;
                local_rate_data.pv = pv;
                local_rate_data.fv = fv;
                local_rate_data.type = type;

                // Every point Newton evaluates also goes through UpdateData. A failed run can
                // therefore still leave one or both bracket ends set for the search below.
                success = GoalSeekNewton(ref g_data, ref local_rate_data, guess);
                if (!success)
                {
                    /*
                     * Try to get some end-points. These are very expensive for this function
                     * so only get some if we need to. Look first at 'close' values to do the
                     * least amount of searching. If these don't get the solution, we will
                     * find the severe end-points that do.
                     */

                    for (int multiple = 2; ((!g_data.havexneg) || (!g_data.havexpos)) && (multiple < 100); multiple *= 2)
                    {
                        // Probes guess×2..×64 and guess/2../64 until both signs are found; the
                        // loop stops once multiple reaches 128. Probes outside [xmin,xmax] are
                        // ignored. A guess of 0 makes every probe 0, which RateF rejects.
                        GoalSeekPoint(ref g_data, ref local_rate_data, guess * multiple);
                        GoalSeekPoint(ref g_data, ref local_rate_data, guess / multiple);
                    }
                    // Without both a positive and a negative end, bisection returns false and the
                    // result is #NUM!.
                    success = GoalSeekBisection(ref g_data, ref local_rate_data);
                }
                if (success)
                {
                    // root was set either by an exact zero in UpdateData or by a convergence test.
                    result.SetValue(context, g_data.root);
                    return;
                }
                else
                {
                    context.Error = CalcError.Number;
                    return;
                }

            }
        }

        /* Find the root within a bracket, using bisection, Ridders' method and interpolation */
        private bool GoalSeekBisection(ref GoalSeekData data, ref RateData user_data)
        {
            // Requires a sign-change bracket (xpos has f>0, xneg has f<0). Each accepted guess
            // narrows one end through UpdateData.
            int i;
            double nupper;
            // as in solver, we repeat until we hit a relative error of precision
            int flip = 0;
            /*
             * If we don't have the bracket, we can't do this at all.
             * We insist we have +ve at the positive end, -ve at the
             * negative end, and havexneg and havexpos both TRUE.
             */

            if (!data.havexpos || !data.havexneg)
            {
                return false;
            }

            // Relative bracket width, e.g. xpos=0.06, xneg=0.04 gives 0.02/0.10 = 0.2. While it
            // stays above 0.1 the derivative step falls back to bisection.
            nupper = Math.Abs(data.xpos - data.xneg) / (Math.Abs(data.xpos) + Math.Abs(data.xneg));

            // At most 160 rounds. Index mod 4 picks Ridders (0), bisection (1 and 3) or the
            // derivative step (2).
            for (i = 0; i < 160; i++)
            {
                double xguess = 0, yguess = 0;
                bool success;
                int alg = 0;

                switch (i & 0x3)
                {
                    case 0:
                        alg = 1;
                        break;
                    case 2:
                        alg = 2;
                        break;
                    case 1:
                    case 3:
                    default:
                        alg = 3;
                        break;
                }

                double xt, yt, xdt;
                bool haveGuess = false;
                // Runs once, except when the derivative step redirects to bisection with continue.
                // Breaking out with haveGuess false skips the round.
                while (true)
                {
                    switch (alg)
                    {
                        default:
                            return false;
                        case 0:
                            /* Try interpolation */
                            xguess = data.xpos - data.ypos * ((data.xneg - data.xpos) / (data.yneg - data.ypos));
                            haveGuess = true;
                            break;
                        case 1:
                            /* Try Ridders' method */
                            xguess = 0.5 * (data.xpos + data.xneg);
                            success = RateF(xguess, ref yguess, ref user_data);
                            if (!success)
                                break;

                            if (yguess == 0)
                            {
                                UpdateData(xguess, yguess, ref data);
                                return true;
                            }

                            // ypos*yneg is negative for a valid bracket, so the square-root
                            // argument stays positive. A zero result would divide by zero, so the
                            // round is skipped.
                            xt = Math.Sqrt(yguess * yguess - data.ypos * data.yneg);
                            if (xt == 0)
                            {
                                break;
                            }

                            xguess = xguess + (xguess - data.xpos) * yguess / xt;
                            haveGuess = true;
                            break;
                        case 3:
                            /* It is time to do a good old bisection, after all. */
                            xguess = 0.5 * (data.xpos + data.xneg);
                            haveGuess = true;
                            break;
                        case 2:
                            /* use df/dx at one end to guess the zero, with a weak check. */
                            yt = 0;
                            xdt = 0;
                            if (nupper > 0.1)  /* go bisection before things get mad */
                            {
                                alg = 3;
                                continue;
                            }

                            // Across four derivative rounds the base point cycles xpos, midpoint,
                            // xneg, midpoint.
                            switch (flip++ & 0x3)	/* use much more weight for closer .. */
                            {
                                case 0:
                                    xt = data.xpos;
                                    yt = data.ypos;
                                    success = true;
                                    break;
                                case 2:
                                    xt = data.xneg;
                                    yt = data.yneg;
                                    success = true;
                                    break;
                                case 3:
                                default:
                                    xt = 0.5 * (data.xpos + data.xneg);
                                    success = RateF(xt, ref yt, ref user_data);
                                    break;
                            }
                            if (!success)
                            {
                                break;
                            }

                            // The finite-difference step is a millionth of the bracket width.
                            double dxt = Math.Abs(data.xpos - data.xneg) / 1e6;
                            success = FakeDf(xt, ref xdt, dxt, ref data, ref user_data);
                            if (!success)
                            {
                                break;
                            }

                            if (xdt == 0)
                            {
                                break;
                            }

                            // 1.01 oversteps the Newton step slightly. A guess outside the bracket
                            // is discarded for this round.
                            xguess = xt - 1.01 * yt / xdt;
                            if ((xguess < data.xpos) && (xguess < data.xneg) ||
                                (xguess > data.xpos) && (xguess > data.xneg))
                                break;
                            haveGuess = true;
                            break;
                    }

                    break;
                }

                if (!haveGuess)
                {
                    continue;
                }

                /* Got a potential result - see if it is converged and/or terminate */
                success = RateF(xguess, ref yguess, ref user_data);
                if (success)
                {
                    bool update;
                    // UpdateData returns true only on an exact zero, which has already stored
                    // xguess as the root.
                    update = UpdateData(xguess, yguess, ref data);
                    if (update)
                    {
                        return true;
                    }

                    /* see Numerical Recipes for explanation of this convergence condition */
                    nupper = Math.Abs(data.xpos - data.xneg) / (Math.Abs(data.xpos) + Math.Abs(data.xneg));
                    // Converged once the relative width is under precision (1e-10). xpos, the end
                    // with f>0, is returned as the root.
                    if (nupper < data.precision)
                    {
                        data.root = data.xpos;
                        return true;
                    }
                }
            }
            return false;
        }

        /*
         * Find a fake derivative. To do this, we need to be very careful
         * about not walking out of bounds. An easy solution is to try and
         * evaluate a little away from the point where we want it and see.
         */
        private bool FakeDf(double x, ref double dfx, double xstep, ref GoalSeekData data, ref RateData user_data)
        {
            // Central difference over [x-xstep, x+xstep]. An end outside [xmin,xmax] is pulled
            // back to x, and if both collapse onto x there is no slope and the call fails.
            double x2;
            bool success;
            double y1 = 0, y2 = 0;

            x2 = (x - xstep);
            if (x2 < data.xmin)
            {
                x2 = x;
            }

            xstep = x + xstep;
            if (xstep > data.xmax)
            {
                xstep = x;
            }

            if (x2 == xstep)
            {
                return false;
            }

            success = RateF(x2, ref y1, ref user_data);
            if (!success)
            {
                return success;
            }

            success = RateF(xstep, ref y2, ref user_data);
            if (!success)
            {
                return success;
            }

            dfx = (y2 - y1) / (xstep - x2);
            return true;
        }

        /*
         * Evaluate the function at x0 and use the point to narrow the bracket.
         * Returns true only if x0 is a root.
         */
        private bool GoalSeekPoint(ref GoalSeekData data, ref RateData user_data, double x0)
        {
            // Out-of-range or unevaluable points return false and leave the bracket untouched.
            bool success;
            double yguess = 0;

            if ((x0 < data.xmin) || (x0 > data.xmax))
            {
                return false;
            }

            success = RateF(x0, ref yguess, ref user_data);
            if (!success)
            {
                return success;
            }

            if (UpdateData(x0, yguess, ref data))
            {
                return true;
            }

            return false;
        }

        private void GoalSeekInitialise(ref GoalSeekData data)
        {
            data.havexpos = data.havexneg = false;
            // These limits and the 1e-10 relative precision are later tightened by the caller from
            // nper.
            data.xmin = -1e10;
            data.xmax = 1e10;
            data.precision = 1e-10;
        }

        /*
         * Iterate f(x)/df(x) from the initial point x0 until the relative
         * change drops below the precision.
         */
        private bool GoalSeekNewton(ref GoalSeekData data, ref RateData user_data, double x0)
        {
            int i;
            // Newton uses half the bracket precision (5e-11). Leaving the range, an undefined
            // point or a zero slope ends it with false after at most 100 steps.
            double precision = data.precision / 2;
            // we simply iterate until we hit a specified relative error.
            for (i = 0; i < 100; i++)
            {
                double newx, nxdiff;
                bool success;
                double yguess = 0;
                double dyguess = 0;

                /*
                 * Check Xo is still within bounds
                 */
                if ((x0 < data.xmin) || (x0 > data.xmax))
                {
                    return false;
                }

                success = RateF(x0, ref yguess, ref user_data);
                if (!success)
                {
                    return success;
                }

                /* don't enter an infinite loop searching for a 0 that doesn't exist */

                if (UpdateData(x0, yguess, ref data))
                {
                    return true;
                }

                success = RateDf(x0, ref dyguess, ref user_data);
                if (!success)
                {
                    return success;
                }

                if (dyguess == 0)
                {
                    return false;
                }

                // Steps 0.0001% past the plain Newton step.
                const double newdamp = 1.000001;
                newx = x0 - newdamp * yguess / dyguess;
                // A step below double resolution leaves x0 unchanged, so x0 is accepted as the
                // root.
                if (newx == x0)
                {
                    data.root = x0;
                    return true;
                }

                // Relative change, e.g. x0=0.1 and newx=0.1000000001 give about 5e-10, still above
                // 5e-11.
                nxdiff = Math.Abs(newx - x0) / (Math.Abs(x0) + Math.Abs(newx));
                x0 = newx;
                if (nxdiff < precision)
                {
                    data.root = x0;
                    return true;
                }
            }
            return false;
        }

        // f: rate-function(rate)		== pv*pow(1+rate,nper) + pmt*(1.0+rate*type)*(pow(1+rate,nper)-1)/rate + fv;
        // df: rate-dfunction(rate) = -pmt*(pow(1+rate,nper)-1)/(rate*rate) + pow(1+rate,nper-1)*nper * (pv + pmt*(type + 1/rate))
        private bool RateDf(double rate, ref double y, ref RateData user_data)
        {
            double pow1nm1, a;
            // Defined only for rate > -1 and rate != 0. At 0 the annuity term divides by zero, and
            // at -1 or below the power base is not positive. Otherwise it returns false and y is
            // left as it was.
            if (rate > -1.0 && rate != 0.0)
            {
                RateData rd = user_data;

                pow1nm1 = Math.Pow(1.0 + rate, rd.nper - 1.0);
                a = (Math.Pow(1.0 + rate, rd.nper) - 1.0) / rate;
                y = -rd.pmt * a / rate + pow1nm1 * rd.nper *
                    (rd.pv + rd.pmt * (rd.type + 1 / rate));

                return true;
            }

            return false;
        }

        // pv*pow(1+rate,nper) + pmt*(1.0+rate*type)*(pow(1+rate,nper)-1)/rate + fv;
        private bool RateF(double rate, ref double y, ref RateData user_data)
        {
            double pow1n, a;

            // Same domain as RateDf. Example: pv=-100, pmt=0, fv=121, nper=2 gives f(0.1) =
            // -100·1.21 + 121 = 0, so 0.1 is the root.
            if ((rate > -1.0) && (rate != 0.0))
            {
                RateData rd = user_data;

                pow1n = Math.Pow(1.0 + rate, rd.nper);
                a = (Math.Pow(1.0 + rate, rd.nper) - 1.0) / rate;
                y = rd.pv * pow1n + rd.pmt * (1.0 + rate * rd.type) * a + rd.fv;
                return true;
            }

            return false;
        }

        /*
         * Try to see if the new point is better than either of the two brackets
         * we know. Returns true if the point is a root.
         */

        private static bool UpdateData(double x, double y, ref GoalSeekData data)
        {
            // A positive y replaces xpos; a negative y replaces xneg. Once both ends exist, a
            // point is kept only if it lies nearer the opposite end than the current one, so the
            // bracket only shrinks. Before that, the point with the smaller |y| is kept.
            if (y > 0)
            {
                /* This is a positive root */
                if (data.havexpos)
                {
                    /* We have a positive root bracket set up */
                    if (data.havexneg)
                    {
                        /* Keep the one with the closest x */
                        if (Math.Abs(x - data.xneg)
                            < Math.Abs(data.xpos - data.xneg))
                        {
                            data.xpos = x;
                            data.ypos = y;
                        }
                    }
                    else
                    {
                        /* Keep the one with the closest y */
                        if (y < data.ypos)
                        {
                            /* Yes - this is closer to the root, so update the bracket */
                            data.xpos = x;
                            data.ypos = y;
                        }
                    }
                }
                else
                {
                    /* First +ve */
                    data.xpos = x;
                    data.ypos = y;
                    data.havexpos = true;
                }
                return false;
            }

            if (y < 0)
            {
                /* This is a negative root */
                if (data.havexneg)
                {
                    /* We have a negative root bracket set up */
                    if (data.havexpos)
                    {
                        /* Keep the one with the closest x */
                        if (Math.Abs(x - data.xpos)
                            < Math.Abs(data.xpos - data.xneg))
                        {
                            data.xneg = x;
                            data.yneg = y;
                        }
                    }
                    else
                    {
                        /* Keep the one with the closest y */
                        if (-y < -data.yneg)
                        {
                            /* Yes - this is closer to the root, so update the bracket */
                            data.xneg = x;
                            data.yneg = y;
                        }
                    }
                }
                else
                {
                    /* First -ve */
                    data.xneg = x;
                    data.yneg = y;
                    data.havexneg = true;
                }
                return false;
            }

            // An exact zero is taken as the root.
            data.root = x;
            return true;
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 9;
        }

        /// <summary>
        /// xpos/ypos is the best point found with f&gt;0 and xneg/yneg the best with f&lt;0. The
        /// have flags show whether each has been set. root is meaningful only after a solver
        /// returns true.
        /// </summary>
        private struct GoalSeekData
        {
            public double xmin;
            public double xmax;
            public double precision;
            public bool havexpos;
            public double xpos;
            public double ypos;
            public bool havexneg;
            public double xneg;
            public double yneg;
            public double root;
        }

        private struct RateData
        {
            public double nper;
            public double pmt;
            public double pv;
            public double fv;
            public int type;
        }
    }
}
