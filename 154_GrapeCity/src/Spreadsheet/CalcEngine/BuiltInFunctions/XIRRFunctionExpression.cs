/*
 * Finds the rate at which dated cash flows discount to a net sum of zero. The values and dates
 * arguments are first checked for blanks, matching counts, text, valid dates and the presence of
 * both signs. They are then stored as pairs in a new segment of the context's shared DoubleArray.
 * A root search evaluates the discounted sum at successive rates, moving between a secant mode and
 * a bracketing bisection mode, and writes the final rate to the result. The segment is released at
 * Finish, and the scratch value is freed before returning.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;


namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class XIRRFunctionExpression : MultiArgumentsFunctionExpression
    {
        public XIRRFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // XIRR(Values,Dates,Guess) or XIRR(Values, Dates)
            return expressionIndex == 2 && Expression.IsAppliedImplicitIntersection(_arguments[2]);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 2 && Expression.IsAppliedImplicitIntersection(_arguments[2]);
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            Value value1 = context.GetValue(startIndex);
            Value value2 = context.GetValue(startIndex + 1);
            // A blank argument fails with CalcError.Value before anything is allocated, so this
            // return needs no cleanup.
            if (value1._valueType == ValueType.Blank || value2._valueType == ValueType.Blank)
            {
                context.Error = CalcError.Value;
                return;
            }

            double rate;
            // With two arguments the search starts at 0.1. A supplied guess is read as one number,
            // and logical values are excluded.
            if (this.ExpressionCount == 2)
            {
                rate = 0.1;
            }
            else
            {
                rate = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
            }
            int rowCount1 = 1;
            int columnCount1 = 1;
            value1.UpdateArrayDimensions(context, ref rowCount1, ref columnCount1);
            int rowCount2 = 1;
            int columnCount2 = 1;
            value2.UpdateArrayDimensions(context, ref rowCount2, ref columnCount2);
            // Only the element counts must agree. A 1x5 values array and a 5x1 dates array both
            // hold 5 elements and are each read in their own row-major order.
            int valueCount = rowCount1 * columnCount1;
            Value oneAvailable = context.AllocValue();
            if (valueCount != rowCount2 * columnCount2)
            {
                context.Error = CalcError.NA;
            }
            else
            {
                DoubleArray doubleArray = context._doubleArray;
                // Items are added after state.UsedCount as value, date, value, date and so on.
                // Restore at Finish removes them again.
                DoubleArray.State state = doubleArray.StartNewSegment();
                int r1 = 0;
                int r2 = 0;
                int c1 = 0;
                int c2 = 0;
                bool possitiveValue = false;
                bool negativeValue = false;
                long date1Serial = 0L;
                bool date1904 = context._date1904;
                // With one cash flow this branch always ends in an error: NotBasicType if reading
                // the numbers raised none, otherwise NA.
                if (valueCount == 1)
                {
                    double value = value1.GetOneCellAvailableNumberExceptLogical(context);
                    long date2Serial = context.CastToLong(value2.GetOneCellAvailableNumberExceptLogical(context));
                    if ((byte)context.Error == 0)
                    {
                        context.Error = CalcError.NotBasicType;
                    }
                    else
                    {
                        context.Error = CalcError.NA;
                    }
                }
                else
                {
                    bool dateTime1900Compatible = context.ExcelDateTimeCompatible;
                    for (int k = 0; k < valueCount; k++)
                    {
                        value1.GetArrayItem(context, r1, c1, oneAvailable, false);
                        if (oneAvailable._valueType == ValueType.Text)
                        {
                            context.Error = CalcError.Value;
                            goto Finish;
                        }
                        
                        double value1Item = oneAvailable.GetNumber(context, true);
                        doubleArray.AddValue(value1Item);
                        if (value1Item > 0)
                            possitiveValue = true;
                        else if (value1Item < 0)
                            negativeValue = true;

                        value2.GetArrayItem(context, r2, c2, oneAvailable, false);
                        if (oneAvailable._valueType == ValueType.Text)
                        {
                            context.Error = CalcError.Value;
                            goto Finish;
                        }

                        // Dates are cast to whole day serials. A conversion error, or a date that
                        // is invalid for the workbook's date system, sets NA and leaves the loop.
                        long date2Serial = context.CastToLong(oneAvailable.GetNumber(context, true));
                        if ((byte)context.Error != 0 || !CalcHelper.IsDateValid(date2Serial, date1904, dateTime1900Compatible))
                        {
                            context.Error = CalcError.NA;
                            break;
                        }

                        // The first date is the base for every discount exponent, so the first
                        // flow is never discounted.
                        if (k == 0)
                            date1Serial = date2Serial;


                        doubleArray.AddValue(date2Serial);
                        
                        // Each array keeps its own row and column cursor, and the column wraps at
                        // that array's width.
                        if (++c1 >= columnCount1)
                        {
                            c1 = 0;
                            r1++;
                        }

                        if (++c2 >= columnCount2)
                        {
                            c2 = 0;
                            r2++;
                        }
                    }

                    // If all flows have the same sign, the sum cannot reach zero, so the result is
                    // NA. An error from the loop also skips the search.
                    if (!possitiveValue || !negativeValue)
                    {
                        context.Error = CalcError.NA;
                    }
                    else if ((byte)context.Error == 0)
                    {
                        // iResult is the search mode. 0 is the first pass at the guess, 1 waits
                        // for the sample near -1, 2 is secant, and 3 is bisection between Xl/Fl
                        // and Xh/Fh. x1 and y hold the previous sum and rate.
                        int iResult = 0, iMaxIterations = 100;
                        double dx, x1 = 0, y = 0, x, f_value, Fl = 0, Fh = 0, Xl = 0, Xh = 0, absValue, minDif = 0;
                        int exp, minExp = int.MaxValue;
                        double[] rateArray = doubleArray.Values;
                        int argIndex = state.UsedCount;
                        // f_value is the first cash flow. Its sign is compared with the sum at the
                        // guess to choose the starting mode.
                        f_value = rateArray[argIndex];
                        int firstIndex = state.UsedCount, length = firstIndex + (valueCount << 1);
                        do
                        {
                            argIndex = firstIndex;
                            double dr = 1.0d + rate;
                            // Each flow is divided by (1 + rate) raised to its day offset over
                            // 365. For -1000 on day 0 and 1100 on day 365 at rate 0.1, the sum is
                            // -1000 + 1100/1.1 = 0. w keeps the last term for the stop test.
                            double fx = rateArray[argIndex];
                            double w = fx;
                            argIndex += 2;
                            for (; argIndex < length; argIndex += 2)
                            {
                                w = rateArray[argIndex] / MathOptimizer.Pow(dr, (rateArray[argIndex + 1] - date1Serial) * (1.0 / 365.0));
                                fx += w;
                            }

                            absValue = Math.Abs(fx);
                            // Stops when the finite sum is exactly zero, is below the smallest
                            // normal double, or is more than 49 binary orders of magnitude smaller
                            // than the last term.
                            if ((absValue <= double.MaxValue && (absValue < 2.2250738585072014E-308 || (w != 0.0d && w != -fx && MathOptimizer.ExtractExponent(ref fx) - MathOptimizer.ExtractExponent(ref w) < -49))) || fx == 0.0)
                                break;

                            switch (iResult)
                            {
                                case 0:
                                    if (CoreRT.IsInfinityOrNaN(fx))
                                    {
                                        context.Error = CalcError.NA;
                                        goto Finish;
                                    }

                                    int sign = Math.Sign(fx);
                                    if (sign == 0)
                                        goto IterationDone;

                                    // If the sign differs from the first flow's, secant mode
                                    // starts. The second point is 1.01 times a positive rate, 0.99
                                    // times a negative one, or 0.02 when |rate| < 0.01; a guess of
                                    // 0.1 is followed by 0.101. If the sign matches, the guess
                                    // becomes the high end and the next sample is just above -1.
                                    if (Math.Sign(f_value) != sign)
                                    {
                                        x = (rate >= 0.01 || rate <= -0.01 ? (rate > 0 ? 1.01 : 0.99) * rate : 0.02);
                                        iResult = 2;
                                    }
                                    else
                                    {
                                        x = -0.999999999999999;
                                        Xh = rate;
                                        Fh = fx;
                                        iResult = 1;
                                    }

                                    break;
                                case 1:
                                    // The sum at the near -1 sample becomes the low end, and the
                                    // next rate is the bracket's midpoint.
                                    Xl = rate;
                                    Fl = fx;
                                    x = (Xl + Xh) / 2;
                                    iResult = 3;
                                    break;
                                case 2:
                                    // Secant step from (y, x1) to (rate, fx). With y = 0.1, x1 =
                                    // -5, rate = 0.101 and fx = -4, dx = -1 and x = 0.101 + 0.004
                                    // = 0.105. When one ratio is within 1e-12 of 1, the step is
                                    // replaced by extrapolation or by 0.6 of the last interval,
                                    // chosen by whether the two sums share a sign.
                                    dx = x1 - fx;
                                    if (dx == 0.0)
                                        goto IterationDone;

                                    double factor = Math.Abs(x1 / dx);
                                    double dy = Math.Abs(fx / dx);
                                    if (factor < 1.000000000001 && factor > 0.999999999999)
                                    {
                                        if (Math.Sign(fx) * Math.Sign(x1) > 0)
                                            x = rate + (rate - y);
                                        else
                                            x = y + 0.6 * (rate - y);
                                    }
                                    else if (dy < 1.000000000001 && dy > 0.999999999999)
                                    {
                                        if (Math.Sign(fx) * Math.Sign(x1) > 0)
                                            x = y + (y - rate);
                                        else
                                            x = rate + 0.6 * (y - rate);
                                    }
                                    else
                                    {
                                        x = rate + -fx / dx * (y - rate);
                                    }

                                    // If the step goes below the current rate, the older point is
                                    // put back. The copy after the switch then keeps that older
                                    // point as the next secant partner.
                                    if (x < rate)
                                    {
                                        rate = y;
                                        fx = x1;
                                    }

                                    break;
                                default:
                                    // The new sum replaces the end whose sum has the same sign. If
                                    // the low end moves and dy, computed from the old ends, is
                                    // under 0.8, the next rate is 10% into the bracket and the
                                    // mode switches to secant. An infinite or NaN sum replaces the
                                    // low end.
                                    if (!CoreRT.IsInfinityOrNaN(fx))
                                    {
                                        sign = Math.Sign(fx);
                                        if (sign == 0)
                                            goto IterationDone;

                                        dy = Math.Abs((fx - Fl) / (Fh - Fl));
                                        if (sign * Fh >= 0.0)
                                        {
                                            Xh = rate;
                                            Fh = fx;
                                            x = (Xl + Xh) / 2;
                                        }
                                        else
                                        {
                                            Xl = rate;
                                            Fl = fx;
                                            if (dy < 0.8)
                                            {
                                                x = Xl + 0.1 * (Xh - Xl);
                                                iResult = 2;
                                            }
                                            else
                                            {
                                                x = (Xl + Xh) / 2;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Xl = rate;
                                        Fl = fx;
                                        x = (Xl + Xh) / 2;
                                    }

                                    break;
                            }

                            x1 = fx;
                            y = rate;
                            rate = x;

                            // After the first pass, a step more than 49 binary orders below the
                            // rate ends the loop. Steps more than 23 below are tracked, and the
                            // rate with the smallest one is kept as a fallback.
                            if (iResult != 0)
                            {
                                dx = rate - y;
                                absValue = Math.Abs(dx);
                                if (absValue <= double.MaxValue && absValue >= 2.2250738585072014E-308)
                                {
                                    exp = MathOptimizer.ExtractExponent(ref dx) - MathOptimizer.ExtractExponent(ref rate);
                                    if (exp < -49)
                                        break;
                                    if (exp < -23)
                                    {
                                        if (exp < minExp)
                                        {
                                            minExp = exp;
                                            minDif = rate;
                                        }
                                    }
                                }
                            }
                        } while (iMaxIterations-- > 0);

                        // The loop allows at most 101 passes. When the counter runs out, the
                        // fallback rate is used, or NA is set if no step ever got past 23 binary
                        // orders.
                        IterationDone:
                        if (iMaxIterations <= 0)
                        {
                            if (minExp >= -23)
                            {
                                context.Error = CalcError.NA;
                                goto Finish;
                            }
                            rate = minDif;
                        }

                        result.SetValue(context, rate);
                    }
                }

                // Every path in the matching-count branch, including the goto jumps, ends here so
                // the DoubleArray segment is given back.
                Finish:
                doubleArray.Restore(ref state);
            }

            context.DeallocValue();

        }
    }
}
