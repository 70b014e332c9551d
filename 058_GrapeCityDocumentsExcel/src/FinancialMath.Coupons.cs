using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Coupon schedule (COUP* functions), bond prices (PRICE, ODDFPRICE, DURATION), payments (PMT,
    /// IPMT) and the root solver that RATE, IRR, XIRR, YIELD and ODDFYIELD share. Written from the
    /// callers in Functions/.
    /// </summary>
    internal static partial class FinancialMath
    {
        /// <summary>
        /// The coupon date count periods of 12/frequency months before maturity; a maturity on the
        /// last day of its month keeps every coupon date on the last day of its month.
        /// </summary>
        internal static DateTime CouponDate(DateTime maturity, int frequency, int count)
        {
            DateTime date = maturity.AddMonths(-count * (12 / frequency));
            if (maturity.Day == DateTime.DaysInMonth(maturity.Year, maturity.Month))
                date = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            return date;
        }

        /// <summary>
        /// The number of coupons payable after settlement up to maturity; the coupon dates just
        /// before (or on) and after settlement come out through previous and next.
        /// </summary>
        private static int CouponCount(DateTime settlement, DateTime maturity, int frequency, out DateTime previous, out DateTime next)
        {
            int count = 1;
            next = maturity;
            previous = CouponDate(maturity, frequency, 1);
            while (previous > settlement)
            {
                next = previous;
                previous = CouponDate(maturity, frequency, ++count);
            }
            return count;
        }

        /// <summary>Days from start to end as the basis counts them (30/360 or actual).</summary>
        internal static double DayCount(DateTime start, DateTime end, int basis) => g(start, end, basis);

        /// <summary>COUPDAYBS: days from the previous coupon date to settlement.</summary>
        internal static double o(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            return DayCount(previous, settlement, basis);
        }

        /// <summary>COUPDAYS: days of the coupon period that holds settlement.</summary>
        internal static double p(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            return PeriodDays(previous, next, frequency, basis);
        }

        private static double PeriodDays(DateTime previous, DateTime next, int frequency, int basis)
        {
            switch (basis)
            {
                case 1:
                    return (next - previous).TotalDays;
                case 3:
                    return 365.0 / frequency;
                default:
                    return 360.0 / frequency;
            }
        }

        /// <summary>COUPDAYSNC: days from settlement to the next coupon date.</summary>
        internal static double q(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            if (basis == 0 || basis == 4)
                return PeriodDays(previous, next, frequency, basis) - DayCount(previous, settlement, basis);
            return (next.Date - settlement.Date).TotalDays;
        }

        /// <summary>COUPNCD: serial of the next coupon date after settlement.</summary>
        internal static double r(DateTime settlement, DateTime maturity, int frequency)
        {
            CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            return DateSerial.DateTimeToSerialRounded(next);
        }

        /// <summary>COUPNUM: coupons payable between settlement and maturity.</summary>
        internal static double s(DateTime settlement, DateTime maturity, int frequency)
        {
            return CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
        }

        /// <summary>COUPPCD: serial of the coupon date on or before settlement.</summary>
        internal static double t(DateTime settlement, DateTime maturity, int frequency)
        {
            CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            return DateSerial.DateTimeToSerialRounded(previous);
        }

        /// <summary>
        /// PRICE per 100 face value: the coupons and the redemption discounted at yield from the
        /// settlement date, less the interest accrued since the previous coupon.
        /// </summary>
        internal static double ah(DateTime settlement, DateTime maturity, double rate, double yield, double redemption, int frequency, int basis)
        {
            int count = CouponCount(settlement, maturity, frequency, out DateTime previous, out DateTime next);
            double days = p(settlement, maturity, frequency, basis);
            double accrued = o(settlement, maturity, frequency, basis);
            double toNext = q(settlement, maturity, frequency, basis);
            double coupon = 100.0 * rate / frequency;
            double step = 1.0 + yield / frequency;
            double fraction = toNext / days;
            if (count == 1)
                return (coupon + redemption) / (1.0 + fraction * yield / frequency) - coupon * accrued / days;
            double price = redemption / Math.Pow(step, count - 1 + fraction);
            for (int k = 1; k <= count; ++k)
                price += coupon / Math.Pow(step, k - 1 + fraction);
            return price - coupon * accrued / days;
        }

        /// <summary>
        /// DURATION (Macaulay) in years of a bond given by date serials: the cash-flow times
        /// weighted by their discounted values.
        /// </summary>
        internal static double x(double settlement, double maturity, double coupon, double yield, int frequency, int basis)
        {
            DateTime start = DateConverter.ToDateTime(settlement);
            DateTime end = DateConverter.ToDateTime(maturity);
            int count = CouponCount(start, end, frequency, out DateTime previous, out DateTime next);
            double fraction = q(start, end, frequency, basis) / p(start, end, frequency, basis);
            double step = 1.0 + yield / frequency;
            double payment = 100.0 * coupon / frequency;
            double weighted = 0.0, total = 0.0;
            for (int k = 1; k <= count; ++k)
            {
                double time = k - 1 + fraction;
                double flow = (k == count ? payment + 100.0 : payment) / Math.Pow(step, time);
                weighted += time * flow;
                total += flow;
            }
            return weighted / total / frequency;
        }

        /// <summary>PMT: the payment per period that pays off presentValue down to futureValue.</summary>
        internal static double z(double rate, double periods, double presentValue, double futureValue, int type)
        {
            if (rate == 0.0)
                return -(presentValue + futureValue) / periods;
            double growth = Math.Pow(1.0 + rate, periods);
            return -rate * (futureValue + presentValue * growth) / ((1.0 + rate * type) * (growth - 1.0));
        }

        /// <summary>
        /// The interest of the period after elapsed periods: the balance left after them, times the
        /// rate, with the payments' sign.
        /// </summary>
        internal static double ac(double presentValue, double payment, double rate, double elapsed)
        {
            if (rate == 0.0)
                return 0.0;
            double growth = Math.Pow(1.0 + rate, elapsed);
            double balance = presentValue * growth + payment * (growth - 1.0) / rate;
            return -balance * rate;
        }

        /// <summary>
        /// ODDFPRICE: a bond whose first coupon period is odd (short or long). The first coupon is
        /// counted over the quasi-coupon periods from issue to the first coupon date.
        /// </summary>
        internal static double af(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, double redemption, int frequency, int basis)
        {
            double coupon = 100.0 * rate / frequency;
            double firstAmount = 0.0, accrued = 0.0, time = 0.0;
            bool settled = false;
            // Quasi-coupon periods back from the first coupon date until one starts at or before issue.
            for (int j = 1; ; ++j)
            {
                DateTime end = CouponDate(firstCoupon, frequency, j - 1);
                DateTime start = CouponDate(firstCoupon, frequency, j);
                double length = PeriodDays(start, end, frequency, basis);
                DateTime from = start < issue ? issue : start;
                firstAmount += DayCount(from, end, basis) / length;
                if (settlement > start)
                {
                    DateTime to = settlement < end ? settlement : end;
                    if (to > from)
                        accrued += DayCount(from, to, basis) / length;
                    if (!settled)
                    {
                        time += DayCount(settlement, end, basis) / length;
                        settled = true;
                    }
                }
                else
                    time += 1.0;
                if (start <= issue)
                    break;
            }
            if (!settled)
                time = 0.0;
            int regular = 0;
            while (CouponDate(maturity, frequency, regular) > firstCoupon)
                ++regular;
            double step = 1.0 + yield / frequency;
            double price = coupon * firstAmount / Math.Pow(step, time);
            for (int k = 1; k <= regular; ++k)
                price += coupon / Math.Pow(step, time + k);
            price += redemption / Math.Pow(step, time + regular);
            return price - coupon * accrued;
        }

        /// <summary>
        /// Solver defaults: rates and yields are sought above -1 (where 1 + rate reaches zero) and
        /// below 1E+10; callers narrow the limits after this.
        /// </summary>
        internal static void ad(ref SolverState state)
        {
            state.Low = -1.0 + 1E-10;
            state.High = 1E+10;
            state.Tolerance = 1E-10;
            state.HasNegative = false;
            state.HasPositive = false;
        }

        /// <summary>
        /// Newton's method from the guess. A root within the limits ends in state.Result; every
        /// point seen is kept as a bracket for <see cref="Bisect"/>.
        /// </summary>
        internal static bool Newton(ref SolverState state, Func<double, double> function, double guess)
        {
            double x = guess;
            for (int iteration = 0; iteration < 100; ++iteration)
            {
                if (!(x > state.Low && x < state.High))
                    return false;
                double value = function(x);
                Probe(ref state, x, value);
                if (Math.Abs(value) < state.Tolerance)
                {
                    state.Result = x;
                    return true;
                }
                double delta = 1E-7 * Math.Max(1.0, Math.Abs(x));
                double slope = (function(x + delta) - value) / delta;
                if (slope == 0.0 || double.IsNaN(slope) || double.IsInfinity(slope))
                    return false;
                double nextX = x - value / slope;
                if (double.IsNaN(nextX) || double.IsInfinity(nextX))
                    return false;
                if (Math.Abs(nextX - x) < 1E-12 * Math.Max(1.0, Math.Abs(x)) && nextX > state.Low && nextX < state.High)
                {
                    state.Result = nextX;
                    return true;
                }
                x = nextX;
            }
            return false;
        }

        /// <summary>Evaluates the function at x (inside the limits) and keeps it as a bracket end.</summary>
        internal static void Probe(ref SolverState state, Func<double, double> function, double x)
        {
            if (x > state.Low && x < state.High)
                Probe(ref state, x, function(x));
        }

        private static void Probe(ref SolverState state, double x, double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return;
            if (value < 0.0)
            {
                if (!state.HasNegative || -value < -state.NegativeValue)
                {
                    state.HasNegative = true;
                    state.NegativePoint = x;
                    state.NegativeValue = value;
                }
            }
            else if (!state.HasPositive || value < state.PositiveValue)
            {
                state.HasPositive = true;
                state.PositivePoint = x;
                state.PositiveValue = value;
            }
        }

        /// <summary>
        /// Bisection between the kept points of opposite sign; false when no such pair was seen.
        /// </summary>
        internal static bool Bisect(ref SolverState state, Func<double, double> function)
        {
            if (!state.HasNegative || !state.HasPositive)
                return false;
            double negative = state.NegativePoint, positive = state.PositivePoint;
            double middle = (negative + positive) / 2.0;
            for (int iteration = 0; iteration < 300; ++iteration)
            {
                middle = (negative + positive) / 2.0;
                double value = function(middle);
                if (double.IsNaN(value))
                    return false;
                if (Math.Abs(value) < state.Tolerance || Math.Abs(positive - negative) < 1E-15 * Math.Max(1.0, Math.Abs(middle)))
                    break;
                if (value < 0.0)
                    negative = middle;
                else
                    positive = middle;
            }
            state.Result = middle;
            return true;
        }

        /// <summary>The RATE equation: zero where the payments pay presentValue off to futureValue.</summary>
        private static Func<double, double> RateEquation(RateParameters parameters)
        {
            return rate =>
            {
                if (rate == 0.0)
                    return parameters.PresentValue + parameters.Payment * parameters.Periods + parameters.FutureValue;
                double growth = Math.Pow(1.0 + rate, parameters.Periods);
                return parameters.PresentValue * growth + parameters.Payment * (1.0 + rate * parameters.PaymentType) * (growth - 1.0) / rate + parameters.FutureValue;
            };
        }

        /// <summary>RATE: Newton's method from the guess.</summary>
        internal static bool ai(ref SolverState state, ref RateParameters parameters, double guess) => Newton(ref state, RateEquation(parameters), guess);

        /// <summary>RATE: one more probe for a bracket.</summary>
        internal static void aj(ref SolverState state, ref RateParameters parameters, double guess) => Probe(ref state, RateEquation(parameters), guess);

        /// <summary>RATE: bisection over the bracket found.</summary>
        internal static bool ak(ref SolverState state, ref RateParameters parameters) => Bisect(ref state, RateEquation(parameters));
    }
}
