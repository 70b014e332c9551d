using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Kernels of the financial functions, with the names their callers use (ACCRINT, AMORDEGRC,
    /// AMORLINC, CUMIPMT, CUMPRINC, IRR, XIRR, MDURATION, YIELD, ODDFYIELD, ODDLPRICE, ODDLYIELD,
    /// VDB, YIELDMAT, EUROCONVERT and the day counts of PRICEDISC, PRICEMAT, RECEIVED, DISC,
    /// INTRATE). Written from the callers; the coupon schedule, prices and the root solver are in
    /// FinancialMath.
    /// </summary>
    internal static class FinanceMath
    {
        /// <summary>
        /// Days from start to end under the basis; a basis outside 0..4 gives #NUM! (kept when
        /// an error is already set) and 0.
        /// </summary>
        public static double ak(ref CalcError error, DateTime start, DateTime end, int basis)
        {
            if (basis < 0 || basis > 4)
            {
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0.0;
            }
            return FinancialMath.g(start, end, basis);
        }

        /// <summary>
        /// The year fraction from start to end under the basis; actual/actual divides by the
        /// length of the year (or the average length of the years spanned).
        /// </summary>
        private static double YearFraction(DateTime start, DateTime end, int basis)
        {
            if (end < start)
                return YearFraction(end, start, basis);
            double days = FinancialMath.g(start, end, basis);
            switch (basis)
            {
                case 1:
                    if (start.Year == end.Year || (end <= start.AddYears(1)))
                    {
                        bool leap = DateTime.IsLeapYear(start.Year) && start <= new DateTime(start.Year, 2, 29)
                            || DateTime.IsLeapYear(end.Year) && end >= new DateTime(end.Year, 2, 29) && start.Year != end.Year
                            || DateTime.IsLeapYear(end.Year) && start.Year == end.Year && end >= new DateTime(end.Year, 2, 29);
                        return days / (leap ? 366.0 : 365.0);
                    }
                    double total = 0.0;
                    for (int year = start.Year; year <= end.Year; ++year)
                        total += DateTime.IsLeapYear(year) ? 366.0 : 365.0;
                    return days / (total / (end.Year - start.Year + 1));
                case 3:
                    return days / 365.0;
                default:
                    return days / 360.0;
            }
        }

        /// <summary>
        /// AMORDEGRC: the French degressive depreciation of the period. The rate is raised by the
        /// life coefficient (1, 1.5, 2, 2.5); each period's amount is rounded, and the last two
        /// periods share the rest.
        /// </summary>
        public static double aj(ref CalcError error, double cost, double purchaseDate, double firstPeriod, double salvage, int period, double rate, int basis)
        {
            double life = 1.0 / rate;
            double coefficient = life < 3.0 ? 1.0 : life < 5.0 ? 1.5 : life <= 6.0 ? 2.0 : 2.5;
            rate *= coefficient;
            double amount = Math.Round(YearFraction(DateConverter.ToDateTime(purchaseDate), DateConverter.ToDateTime(firstPeriod), basis) * rate * cost, 0, MidpointRounding.AwayFromZero);
            cost -= amount;
            double rest = cost - salvage;
            for (int n = 0; n < period; ++n)
            {
                amount = Math.Round(rate * cost, 0, MidpointRounding.AwayFromZero);
                rest -= amount;
                if (rest < 0.0)
                    return period - n <= 1 ? Math.Round(cost * 0.5, 0, MidpointRounding.AwayFromZero) : 0.0;
                cost -= amount;
            }
            return amount;
        }

        /// <summary>
        /// AMORLINC: linear depreciation, with a pro-rata first period and the rest in the period
        /// after the last full one.
        /// </summary>
        public static double ai(ref CalcError error, double cost, double purchaseDate, double firstPeriod, double salvage, int period, double rate, int basis)
        {
            double full = cost * rate;
            double first = YearFraction(DateConverter.ToDateTime(purchaseDate), DateConverter.ToDateTime(firstPeriod), basis) * rate * cost;
            int fullPeriods = (int)((cost - salvage - first) / full);
            if (period == 0)
                return first;
            if (period <= fullPeriods)
                return full;
            if (period == fullPeriods + 1)
                return cost - salvage - full * fullPeriods - first;
            return 0.0;
        }

        /// <summary>FV with its sign convention: what is left after periods payments.</summary>
        private static double FutureValue(double rate, double periods, double payment, double presentValue, int type)
        {
            if (rate == 0.0)
                return -(presentValue + payment * periods);
            double growth = Math.Pow(1.0 + rate, periods);
            return -(presentValue * growth + payment * (1.0 + rate * type) * (growth - 1.0) / rate);
        }

        /// <summary>CUMIPMT: the interest paid from start to end (both 1-based, inclusive).</summary>
        public static double ah(double rate, int periods, double presentValue, int start, int end, int type)
        {
            double payment = FinancialMath.z(rate, periods, presentValue, 0.0, type);
            double interest = 0.0;
            if (start == 1)
            {
                if (type <= 0)
                    interest = -presentValue;
                start++;
            }
            for (int i = start; i <= end; ++i)
                interest += type > 0 ? FutureValue(rate, i - 2, payment, presentValue, 1) - payment : FutureValue(rate, i - 1, payment, presentValue, 0);
            return interest * rate;
        }

        /// <summary>CUMPRINC: the principal paid from start to end (both 1-based, inclusive).</summary>
        public static double ag(double rate, int periods, double presentValue, int start, int end, int type)
        {
            double payment = FinancialMath.z(rate, periods, presentValue, 0.0, type);
            double principal = 0.0;
            if (start == 1)
            {
                principal = type <= 0 ? payment + presentValue * rate : payment;
                start++;
            }
            for (int i = start; i <= end; ++i)
                principal += type > 0 ? payment - (FutureValue(rate, i - 2, payment, presentValue, 1) - payment) * rate : payment - FutureValue(rate, i - 1, payment, presentValue, 0) * rate;
            return principal;
        }

        /// <summary>The net present value of the values, the first one at time 0.</summary>
        private static Func<double, double> PresentValueEquation(double[] values)
        {
            return rate =>
            {
                double total = 0.0;
                for (int i = 0; i < values.Length; ++i)
                    total += values[i] / Math.Pow(1.0 + rate, i);
                return total;
            };
        }

        /// <summary>
        /// IRR: Newton's method from the guess, then probes over (-1, 1000) and bisection; the
        /// rate ends in state.Result.
        /// </summary>
        public static bool ac(ref SolverState state, double[] values, double guess)
        {
            Func<double, double> equation = PresentValueEquation(values);
            if (FinancialMath.Newton(ref state, equation, guess))
                return true;
            for (double step = 1.0; step <= 1024.0; step *= 2.0)
            {
                FinancialMath.Probe(ref state, equation, 9.0 / (step + 9.0) - 1.0);
                FinancialMath.Probe(ref state, equation, step - 1.0);
            }
            return FinancialMath.Bisect(ref state, equation);
        }

        /// <summary>The XIRR equation: each amount discounted over its days from the first date / 365.</summary>
        private static Func<double, double> DatedValueEquation(double[] days, double[] amounts)
        {
            return rate =>
            {
                double total = 0.0;
                for (int i = 0; i < amounts.Length; ++i)
                    total += amounts[i] / Math.Pow(1.0 + rate, (days[i] - days[0]) / 365.0);
                return total;
            };
        }

        /// <summary>XIRR: Newton's method from the guess.</summary>
        public static bool d(ref SolverState state, double[] days, double[] amounts, double guess) => FinancialMath.Newton(ref state, DatedValueEquation(days, amounts), guess);

        /// <summary>
        /// XIRR: probes the rate whose growth factor (1 + rate) is given in rate; rate comes back
        /// as the rate probed.
        /// </summary>
        public static void g(ref SolverState state, double guess, ref double rate, double[] days, double[] amounts)
        {
            rate -= 1.0;
            FinancialMath.Probe(ref state, DatedValueEquation(days, amounts), rate);
        }

        /// <summary>XIRR: bisection over the bracket found.</summary>
        public static bool o(ref SolverState state, double[] days, double[] amounts) => FinancialMath.Bisect(ref state, DatedValueEquation(days, amounts));

        /// <summary>MDURATION: DURATION / (1 + yield / frequency).</summary>
        public static double y(double settlement, double maturity, double coupon, double yield, int frequency, int basis)
        {
            return FinancialMath.x(settlement, maturity, coupon, yield, frequency, basis) / (1.0 + yield / frequency);
        }

        private static Func<double, double> PriceEquation(DateTime settlement, DateTime maturity, double coupon, double price, double redemption, int frequency, int basis)
        {
            return yield => FinancialMath.ah(settlement, maturity, coupon, yield, redemption, frequency, basis) - price;
        }

        /// <summary>YIELD: Newton's method from the guess. The price falls as the yield rises.</summary>
        public static bool c(ref SolverState state, DateTime settlement, DateTime maturity, double coupon, double price, double redemption, int frequency, int basis, double guess)
            => FinancialMath.Newton(ref state, PriceEquation(settlement, maturity, coupon, price, redemption, frequency, basis), guess);

        /// <summary>YIELD: one more probe for a bracket.</summary>
        public static void f(ref SolverState state, DateTime settlement, DateTime maturity, double coupon, double price, double redemption, int frequency, int basis, double guess)
            => FinancialMath.Probe(ref state, PriceEquation(settlement, maturity, coupon, price, redemption, frequency, basis), guess);

        /// <summary>YIELD: bisection over the bracket found.</summary>
        public static bool n(ref SolverState state, DateTime settlement, DateTime maturity, double coupon, double price, double redemption, int frequency, int basis)
            => FinancialMath.Bisect(ref state, PriceEquation(settlement, maturity, coupon, price, redemption, frequency, basis));

        private static Func<double, double> OddFirstEquation(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, double redemption, int frequency, int basis)
        {
            return yield => FinancialMath.af(settlement, maturity, issue, firstCoupon, rate, yield, redemption, frequency, basis) - price;
        }

        /// <summary>ODDFYIELD: Newton's method from the guess.</summary>
        public static bool e(ref SolverState state, DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, double redemption, int frequency, int basis, double guess)
            => FinancialMath.Newton(ref state, OddFirstEquation(settlement, maturity, issue, firstCoupon, rate, price, redemption, frequency, basis), guess);

        /// <summary>ODDFYIELD: one more probe for a bracket.</summary>
        public static void h(ref SolverState state, DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, double redemption, int frequency, int basis, double guess)
            => FinancialMath.Probe(ref state, OddFirstEquation(settlement, maturity, issue, firstCoupon, rate, price, redemption, frequency, basis), guess);

        /// <summary>ODDFYIELD: bisection over the bracket found.</summary>
        public static bool q(ref SolverState state, DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, double redemption, int frequency, int basis)
            => FinancialMath.Bisect(ref state, OddFirstEquation(settlement, maturity, issue, firstCoupon, rate, price, redemption, frequency, basis));

        /// <summary>
        /// The sums over the quasi-coupon periods from the last interest date to maturity of an
        /// odd last period: days counted (DC), days accrued before settlement (A) and days from
        /// settlement on (DSC), each over its period's length.
        /// </summary>
        private static void OddLastSums(DateTime settlement, DateTime maturity, DateTime lastInterest, int frequency, int basis, out double counted, out double accrued, out double remaining)
        {
            counted = accrued = remaining = 0.0;
            for (int i = 1; ; ++i)
            {
                DateTime start = lastInterest.AddMonths((i - 1) * (12 / frequency));
                DateTime end = lastInterest.AddMonths(i * (12 / frequency));
                double length = basis == 1 ? (end - start).TotalDays : basis == 3 ? 365.0 / frequency : 360.0 / frequency;
                DateTime stop = end < maturity ? end : maturity;
                counted += FinancialMath.g(start, stop, basis) / length;
                if (settlement > start)
                    accrued += FinancialMath.g(start, settlement < stop ? settlement : stop, basis) / length;
                if (settlement < stop)
                    remaining += FinancialMath.g(settlement > start ? settlement : start, stop, basis) / length;
                if (end >= maturity)
                    break;
            }
        }

        /// <summary>ODDLPRICE: price per 100 face value of a bond with an odd last period.</summary>
        public static double w(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yield, double redemption, int frequency, int basis)
        {
            OddLastSums(settlement, maturity, lastInterest, frequency, basis, out double counted, out double accrued, out double remaining);
            double coupon = 100.0 * rate / frequency;
            return (redemption + counted * coupon) / (1.0 + remaining * yield / frequency) - accrued * coupon;
        }

        /// <summary>ODDLYIELD: the yield of a bond with an odd last period.</summary>
        public static double v(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, double redemption, int frequency, int basis)
        {
            OddLastSums(settlement, maturity, lastInterest, frequency, basis, out double counted, out double accrued, out double remaining);
            double coupon = 100.0 * rate / frequency;
            double paid = price + accrued * coupon;
            return (redemption + counted * coupon - paid) / paid * frequency / remaining;
        }

        /// <summary>
        /// VDB: declining balance at factor / life per period, switching to straight line over the
        /// remaining life when that is larger (unless noSwitch); fractional start and end periods
        /// take their share of the period's amount.
        /// </summary>
        public static double s(double cost, double salvage, double life, double start, double end, double factor, bool noSwitch)
        {
            double book = cost, total = 0.0;
            bool straight = false;
            int periods = (int)Math.Ceiling(life);
            for (int i = 1; i <= periods && i - 1 < end; ++i)
            {
                double declining = Math.Min(book * factor / life, Math.Max(book - salvage, 0.0));
                double remainingLife = life - (i - 1);
                double line = remainingLife > 0.0 ? Math.Max(book - salvage, 0.0) / Math.Max(remainingLife, 1.0) : 0.0;
                if (!noSwitch && (straight || line > declining))
                {
                    straight = true;
                    declining = line;
                }
                double share = Math.Min(end, i) - Math.Max(start, i - 1);
                if (share > 0.0)
                    total += declining * share;
                book -= declining;
            }
            return total;
        }

        /// <summary>
        /// YIELDMAT: the yield of a security paying interest at maturity. Dates must run issue &lt;
        /// settlement &lt; maturity and the price must be positive, else #NUM!.
        /// </summary>
        public static double a(ref CalcError error, double settlement, double maturity, double issue, double rate, double price, int basis)
        {
            if (!(issue < settlement && settlement < maturity) || price <= 0.0)
            {
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0.0;
            }
            DateTime settled = DateConverter.ToDateTime(settlement);
            DateTime matures = DateConverter.ToDateTime(maturity);
            DateTime issued = DateConverter.ToDateTime(issue);
            double year = FinancialMath.h(settled, basis);
            double issueToMaturity = FinancialMath.g(issued, matures, basis);
            double settlementToMaturity = FinancialMath.g(settled, matures, basis);
            double issueToSettlement = FinancialMath.g(issued, settled, basis);
            double paid = price / 100.0 + issueToSettlement / year * rate;
            return (1.0 + issueToMaturity / year * rate - paid) / paid * year / settlementToMaturity;
        }

        private static readonly string[] EuroCodes = { "EUR", "BEF", "LUF", "DEM", "ESP", "FRF", "IEP", "ITL", "NLG", "ATS", "PTE", "FIM", "GRD", "SIT" };
        private static readonly double[] EuroRates = { 1.0, 40.3399, 40.3399, 1.95583, 166.386, 6.55957, 0.787564, 1936.27, 2.20371, 13.7603, 200.482, 5.94573, 340.75, 239.64 };
        private static readonly int[] EuroDecimals = { 2, 0, 0, 2, 0, 2, 2, 0, 2, 2, 1, 2, 0, 2 };
        private static readonly int[] EuroDisplayDecimals = { 2, 0, 0, 2, 0, 2, 2, 0, 2, 2, 2, 2, 2, 2 };

        /// <summary>EUROCONVERT: the fixed rate of a currency to the euro; false for an unknown code.</summary>
        public static bool al(string code, out double rate)
        {
            int index = Array.FindIndex(EuroCodes, c => string.Equals(c, code, StringComparison.OrdinalIgnoreCase));
            rate = index < 0 ? 0.0 : EuroRates[index];
            return index >= 0;
        }

        /// <summary>EUROCONVERT: the decimals a currency is computed and shown with.</summary>
        public static void am(string code, out int decimals, out int displayDecimals)
        {
            int index = Array.FindIndex(EuroCodes, c => string.Equals(c, code, StringComparison.OrdinalIgnoreCase));
            decimals = index < 0 ? 2 : EuroDecimals[index];
            displayDecimals = index < 0 ? 2 : EuroDisplayDecimals[index];
        }
    }
}
