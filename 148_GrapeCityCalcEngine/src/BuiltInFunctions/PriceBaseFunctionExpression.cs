/*
 * Base for price functions whose subclasses supply CalculatePrice, the price at a given yield.
 * Evaluate works the other way, searching for the yield whose price equals pr. It does so by
 * repeated linear interpolation between a near and a far point, starting from yield 0 and a far
 * point of -0.1 or 0.1. ProcessFirstCouponPeriod and ProcessLastCouponPeriod use the context's
 * coupon-date helpers to turn settlement, issue, coupon and maturity dates into coupon counts and
 * fractions of coupon periods. Their out values match CalculatePrice's parameters by name. Either
 * returns false when the coupon date it starts from is not positive or an error is set.
 */
using System;
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal abstract class PriceBaseFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Must return the price for yield yld; Evaluate calls it repeatedly with every other
        /// argument held fixed.
        /// </summary>
        protected abstract double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod);

        public PriceBaseFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        /// <summary>
        /// Returns a yield, not a price. After 100 steps without convergence it returns the last
        /// guess, and it returns positive infinity when the price on the negative side cannot be
        /// brought back to a finite value.
        /// </summary>
        public double Evaluate(double rate, double pr, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
        {
            double Price(double yld) => CalculatePrice(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc, coupdaysncLastPeriod, totalCouponsFirstPeriod, totalCouponsLastPeriod);

            // The price at yield 0 decides the side: a target above it is searched among negative
            // yields, and any other target among positive ones.
            double basePrice = Price(0.0);
            double nearYield = 0.0;
            double nearPrice = basePrice;
            double guess = 0.0;
            if (pr > basePrice)
            {
                double farYield = -0.1;
                double farPrice = Price(-0.1);
                for (int iteration = 0; iteration < 100; iteration++)
                {
                    // guess is the yield where the line through the near and far points reaches
                    // pr: near 0 at price 100 and far -0.1 at price 110 with pr 105 give -0.05.
                    guess = nearYield + (pr - nearPrice) / (farPrice - nearPrice) * (farYield - nearYield);
                    // A guess beyond the far point pushes the bracket outward, and the old far
                    // point becomes the near one.
                    if (guess < farYield)
                    {
                        nearPrice = farPrice;
                        nearYield = farYield;
                        farYield = guess;
                        farPrice = Price(farYield);
                        // A far price above 20 times pr, infinite or NaN is halved back toward the
                        // near yield up to ten times, until it is finite and at most 5 times pr.
                        // If it stays infinite or NaN, the search gives positive infinity.
                        if ((farPrice > (20.0 * pr)) || double.IsInfinity(farPrice) || double.IsNaN(farPrice))
                        {
                            for (int step = 0; step < 10; step++)
                            {
                                if ((farPrice <= (5.0 * pr)) && !double.IsInfinity(farPrice) && !double.IsNaN(farPrice))
                                {
                                    break;
                                }
                                guess = farYield + (0.5 * (nearYield - farYield));
                                farYield = guess;
                                farPrice = Price(farYield);
                            }
                            if (double.IsInfinity(farPrice) || double.IsNaN(farPrice))
                            {
                                return double.PositiveInfinity;
                            }
                        }
                    }
                    else if (guess < (nearYield + (0.8 * (farYield - nearYield))))
                    {
                        // The 0.8 mark splits the bracket. With near 0 and far -0.1 it is -0.08,
                        // so a guess from -0.1 to -0.08 becomes the near point and one from -0.08
                        // up to 0 becomes the far point.
                        nearYield = guess;
                        nearPrice = Price(nearYield);
                    }
                    else if (guess < nearYield)
                    {
                        farYield = guess;
                        farPrice = Price(farYield);
                    }
                    else
                    {
                        // A guess at or past the near yield turns the near point into the far one.
                        // The new near point is the guess, or yield 0 with the base price if the
                        // guess has crossed to the other sign.
                        farPrice = nearPrice;
                        farYield = nearYield;
                        if (guess >= 0.0)
                        {
                            guess = 0.0;
                            nearYield = 0.0;
                            nearPrice = basePrice;
                        }
                        else
                        {
                            nearYield = guess;
                            nearPrice = Price(nearYield);
                        }
                    }
                    // Stops when both prices agree within 1e-14 of the near price, when the near
                    // price is below 1e-14, or when the far price is exactly zero.
                    if ((Math.Abs(nearPrice - farPrice) <= Math.Abs(1E-14 * nearPrice)) || (Math.Abs(nearPrice) < 1E-14) || (farPrice == 0.0))
                    {
                        return guess;
                    }
                }
            }
            else
            {
                // The positive side mirrors the loop above with the comparisons reversed and
                // without the guard on runaway prices; with near 0 and far 0.1 the 0.8 mark is
                // 0.08.
                double farYield = 0.1;
                double farPrice = Price(0.1);
                for (int iteration = 0; iteration < 100; iteration++)
                {
                    guess = nearYield + (pr - nearPrice) / (farPrice - nearPrice) * (farYield - nearYield);
                    if (guess > farYield)
                    {
                        nearPrice = farPrice;
                        nearYield = farYield;
                        farYield = guess;
                        farPrice = Price(farYield);
                    }
                    else if (guess > (nearYield + (0.8 * (farYield - nearYield))))
                    {
                        nearYield = guess;
                        nearPrice = Price(nearYield);
                    }
                    else if (guess > nearYield)
                    {
                        farYield = guess;
                        farPrice = Price(farYield);
                    }
                    else
                    {
                        farPrice = nearPrice;
                        farYield = nearYield;
                        if (guess <= 0.0)
                        {
                            guess = 0.0;
                            nearYield = 0.0;
                            nearPrice = basePrice;
                        }
                        else
                        {
                            nearYield = guess;
                            nearPrice = Price(nearYield);
                        }
                    }
                    if ((Math.Abs(nearPrice - farPrice) <= Math.Abs(1E-14 * nearPrice)) || (Math.Abs(nearPrice) < 1E-14) || (farPrice == 0.0))
                    {
                        return guess;
                    }
                }
            }
            // Reached only when neither loop converged within 100 iterations, so the last guess
            // stands as the answer.
            return guess;
        }
        /// <summary>
        /// Sums fractions of coupon periods from the coupon date before last_interest up to
        /// maturity, each divided by that period's length. coupdaybs collects accrued days and
        /// coupdaysnc the days still to run after settlement. coupdaysncLastPeriod collects the
        /// period's days, counted from last_interest when that is later than the period start.
        /// </summary>
        protected bool ProcessLastCouponPeriod(EvaluationContext context, int settlement, int maturity, int last_interest, int frequency, int basis, out double coupdaybs, out double coupdaysnc, out double coupdaysncLastPeriod)
        {
            coupdaysncLastPeriod = 0.0;
            coupdaysnc = 0.0;
            coupdaybs = 0.0;
            int num = context.Couppcd(last_interest, maturity, frequency);
            if (num <= 0)
            {
                context.Error = CalcError.Number;
                return false;
            }
            // A positive date is still rejected if the call left an error on the context.
            if (context.Error != CalcError.None)
            {
                return false;
            }
            var date = CalcHelper.ToDate((double)maturity, context._date1904, context.ExcelDateTimeCompatible);
            var date2 = CalcHelper.ToDate((double)num, context._date1904, context.ExcelDateTimeCompatible);
            // The period count is whole months times frequency over 12, truncated: 12 months at
            // frequency 4 give 4, and 5 months at frequency 2 give 0.
            var num2 = (((12 * (date.Year - date2.Year)) + (date.Month - date2.Month)) * frequency) / 12;
            for (int i = 0; i < num2; i++)
            {
                // num3 is the coupon date after num, so each pass covers the period from num to
                // num3 and then moves num forward.
                int num3 = (int)context.Coupncd(num, maturity, frequency, basis);
                double num4 = context.Coupdays(num, maturity, frequency, basis);
                double num5 = 0.0;
                double num6 = 0.0;
                double num8 = 0.0;
                // A period ending by settlement counts as wholly accrued, or as accrued from
                // last_interest when that is later than its start; a period ending after maturity
                // adds nothing.
                if (num3 <= settlement)
                {
                    if (last_interest <= num)
                    {
                        num5 = num4;
                        num6 = num4;
                    }
                    else
                    {
                        num5 = context.Coupdaysnc(last_interest, maturity, frequency, basis);
                        num6 = num5;
                    }
                }
                else if (num3 <= maturity)
                {
                    // With settlement inside the period, the days still to run are counted from
                    // settlement. The accrued days are settlement's days since the period start,
                    // less those before last_interest when last_interest is later. With settlement
                    // at or before the start, the whole period is still to run.
                    if (num < settlement)
                    {
                        num8 = context.Coupdaysnc(settlement, maturity, frequency, basis);
                        if (num < last_interest)
                        {
                            num6 = context.Coupdaysnc(last_interest, maturity, frequency, basis);
                            num5 = context.Coupdaybs(settlement, maturity, frequency, basis) - context.Coupdaybs(last_interest, maturity, frequency, basis);
                        }
                        else
                        {
                            num6 = num4;
                            num5 = context.Coupdaybs(settlement, maturity, frequency, basis);
                        }
                    }
                    else
                    {
                        num6 = num4;
                        num8 = num4;
                    }
                }
                coupdaybs += num5 / num4;
                coupdaysncLastPeriod += num6 / num4;
                coupdaysnc += num8 / num4;
                num = num3;
            }
            return true;
        }
        /// <summary>
        /// Fills in the counts and fractions for a first coupon period that ends at first_coupon.
        /// coupnum is the number of periods from first_coupon to maturity, and
        /// totalCouponsLastPeriod the periods from the coupon date before issue to first_coupon.
        /// totalCouponsFirstPeriod is the periods from the coupon after settlement to first_coupon.
        /// </summary>
        protected bool ProcessFirstCouponPeriod(EvaluationContext context, int settlement, int maturity, int issue, int first_coupon, int frequency, int basis, out int coupnum, out double coupdaybs, out double coupdaysnc, out double coupdaysncLastPeriod, out int totalCouponsFirstPeriod, out int totalCouponsLastPeriod)
        {
            int num2 = context.Couppcd(issue, maturity, frequency);
            // On failure every out value is zeroed before returning false, so callers still
            // receive defined values.
            if ((num2 <= 0) || (context.Error != CalcError.None))
            {
                context.Error = CalcError.Number;
                coupnum = totalCouponsFirstPeriod = totalCouponsLastPeriod = 0;
                coupdaybs = coupdaysnc = coupdaysncLastPeriod = 0.0;
                return false;
            }
            var date = CalcHelper.ToDate((double)maturity, context._date1904, context.ExcelDateTimeCompatible);
            var date2 = CalcHelper.ToDate((double)first_coupon, context._date1904, context.ExcelDateTimeCompatible);
            // Maturity in June 2030 and first_coupon in December 2025 at frequency 2 give (60 - 6)
            // * 2 / 12 = 9 periods.
            coupnum = (((12 * (date.Year - date2.Year)) + (date.Month - date2.Month)) * frequency) / 12;
            int num4 = context.Couppcd(issue, first_coupon, frequency);
            var firstCploDate = CalcHelper.ToDate((double)num4, context._date1904, context.ExcelDateTimeCompatible);
            totalCouponsLastPeriod = (((12 * (date2.Year - firstCploDate.Year)) + (date2.Month - firstCploDate.Month)) * frequency) / 12;
            double num6 = context.Coupdaysnc(settlement, first_coupon, frequency, basis);
            double num7 = context.Coupdays(settlement, first_coupon, frequency, basis);
            // coupdaysnc is the share of the period containing settlement that is still to run
            // until first_coupon's schedule reaches its next date.
            coupdaysnc = num6 / num7;
            // With a single period, accrued days run from issue to settlement. They are a plain
            // day difference for basis 1, or YearFrac times 365 for basis 3 and times 360
            // otherwise, rounded half away from zero.
            if (totalCouponsLastPeriod == 1)
            {
                double num = 0.0;
                if (basis == 1)
                {
                    num = settlement - issue;
                }
                else
                {
                    num = (context.YearFrac(issue, settlement, basis) * ((basis == 3) ? 365.0 : 360.0));
                }
                num = Math.Round(num, MidpointRounding.AwayFromZero);
                coupdaybs = num / num7;
                coupdaysncLastPeriod = (num + num6) / num7;
                totalCouponsFirstPeriod = 0;
                return true;
            }
            coupdaybs = 0.0;
            coupdaysncLastPeriod = 0.0;
            // Walks backward one period per pass. first_coupon - 30 lands inside the period ending
            // at first_coupon, and Couppcd gives that period's start num9. num10 = num9 - 30 then
            // sets up the next earlier period, so num10 + 30 is always the end of the period being
            // examined.
            int num10 = first_coupon - 30;
            for (int i = 0; i < totalCouponsLastPeriod; i++)
            {
                int num9 = context.Couppcd(num10, first_coupon, frequency);
                double num11 = context.Coupdays(num10, first_coupon, frequency, basis);
                double num12 = 0.0;
                double num13 = 0.0;
                // Only periods starting before settlement accrue. They accrue from their start
                // when that is after issue, otherwise from issue, in full when they end by
                // settlement and up to settlement otherwise.
                if (num9 < settlement)
                {
                    if (num9 > issue)
                    {
                        if ((num10 + 30) <= settlement)
                        {
                            num13 = num11;
                        }
                        else
                        {
                            num13 = context.Coupdaybs(settlement, first_coupon, frequency, basis);
                        }
                    }
                    else
                    {
                        if ((num10 + 30) <= settlement)
                        {
                            num13 = context.Coupdaysnc(issue, first_coupon, frequency, basis);
                        }
                        else if (basis == 1)
                        {
                            num13 = settlement - issue;
                        }
                        else
                        {
                            num13 = context.YearFrac(issue, settlement, basis) * ((basis == 3) ? 365.0 : 360.0);
                        }
                    }
                }
                // The last-period share counts the whole period when it starts on or after issue,
                // and otherwise only the days from issue.
                if (num9 >= issue)
                {
                    num12 = num11;
                }
                else
                {
                    num12 = context.Coupdaysnc(issue, first_coupon, frequency, basis);
                }
                coupdaybs += num13 / num11;
                coupdaysncLastPeriod += num12 / num11;
                num10 = num9 - 30;
            }
            // totalCouponsFirstPeriod counts the periods between the coupon date after settlement
            // and first_coupon, by the same month formula.
            num10 = (int)context.Coupncd(settlement, first_coupon, frequency, basis);
            var date4 = CalcHelper.ToDate((double)num10, context._date1904, context.ExcelDateTimeCompatible);
            totalCouponsFirstPeriod = (((12 * (date2.Year - date4.Year)) + (date2.Month - date4.Month)) * frequency) / 12;
            return true;
        }
    }
}
