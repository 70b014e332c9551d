/*
 * Implements spreadsheet financial functions, from ACCRINT through ODDFYIELD, each as a
 * NumberFunction subclass that passes its spreadsheet name to the base constructor and declares
 * its operand list there. Each EvaluateNumber reads its arguments by position from the
 * ArgumentReader and checks them. Bad input is usually reported by setting context.Error, mostly
 * to CalcError.Num, and returning 0; a few functions throw ArgumentException instead. Many date
 * arguments are converted with DateConverter.ToDateTime and handed to helpers in FinanceMath and
 * FinancialMath, and errors reported through a ref CalcError local are copied back onto the
 * context. IRR and ODDFYIELD drive an iterative solver through a SolverState struct that must be
 * fully assigned before its first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class AccruedInterest : NumberFunction
    {
        public AccruedInterest() : base(new string[] { "ACCRINT" })
        {
            // Seven numeric operands; only the seventh, read below as basis, is built with the
            // extra 0d value and two false flags.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double issue = args.GetNumberAt(context, 0); // issue date
            double firstInterest = args.GetNumberAt(context, 1); // first interest date
            double settlement = args.GetNumberAt(context, 2); // settlement date
            double rate = args.GetNumberAt(context, 3); // rate
            double par = args.GetNumberAt(context, 4); // par
            double frequency = args.GetNumberAt(context, 5); // frequency
            double basis = args.GetNumberAt(context, 6); // basis

            // Frequency must be exactly 1, 2 or 4 and basis must lie in 0..4; a fractional basis
            // such as 1.5 passes here and is truncated to 1 by the int casts below. Issue must
            // fall strictly before settlement.
            if (rate <= 0 || par <= 0 ||
                basis < 0 || 4 < basis ||
                (frequency != 1 && frequency != 2 && frequency != 4) ||
                issue >= settlement)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            double days;
            // The context error is routed through a local for the ref call and written back, so
            // any error FinanceMath.ak reports ends evaluation before any division happens.
            CalcError error = context.Error;
            days = FinanceMath.ak(ref error, DateConverter.ToDateTime(issue), DateConverter.ToDateTime(settlement), (int)basis);
            context.Error = error;
            if (context.Error != 0)
                return 0;
            double yearDays = FinancialMath.h(DateConverter.ToDateTime(issue), (int)basis);
            // A negative value from FinanceMath.ak or a non-positive value from FinancialMath.h is
            // rejected with #NUM!, which also keeps the division by yearDays from dividing by
            // zero.
            if (days < 0 || yearDays <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Dividing by frequency and multiplying back cancels out, so the result equals rate *
            // par * days / yearDays: rate 0.1, par 1000, days 180 and yearDays 360 give 50
            // whatever the frequency.
            double coupon = rate * par / Convert.ToDouble(frequency);
            double fraction = days / yearDays;
            return coupon * frequency * fraction;
        }
    }

    class AccruedInterestAtMaturity : NumberFunction
    {
        public AccruedInterestAtMaturity() : base(new string[] { "ACCRINTM" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
               new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double issue = args.GetNumberAt(context, 0); // issue date
            double settlement = args.GetNumberAt(context, 1); // settlement date
            double rate = args.GetNumberAt(context, 2); // rate
            double par = args.GetNumberAt(context, 3); // par
            double basis = args.GetNumberAt(context, 4); // basis

            // Unlike ACCRINT, issue may equal settlement; only an issue date after settlement is
            // rejected, and there is no frequency argument.
            if (rate <= 0 || par <= 0 || basis < 0 || 4 < basis ||
                 issue > settlement)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            double days;
            CalcError error = context.Error;
            days = FinanceMath.ak(ref error, DateConverter.ToDateTime(issue), DateConverter.ToDateTime(settlement), (int)basis);
            context.Error = error;
            if (context.Error != 0)
                return 0;
            double yearDays = FinancialMath.h(DateConverter.ToDateTime(issue), (int)basis);
            if (days < 0 || yearDays <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Same scaling as ACCRINT without a frequency: par 1000, rate 0.05, days 90 and
            // yearDays 360 give 12.5.
            return par * rate * days / yearDays;
        }
    }

    class AmortizationDegressive : NumberFunction
    {
        public AmortizationDegressive() : base(new string[] { "AMORDEGRC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                  new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double cost = args.GetNumberAt(context, 0);
            double purchaseDate = args.GetNumberAt(context, 1);
            double firstPeriod = args.GetNumberAt(context, 2);
            double salvage = args.GetNumberAt(context, 3);
            double period = args.GetNumberAt(context, 4);
            double rate = args.GetNumberAt(context, 5);
            double basis = args.GetNumberAt(context, 6);

            // factor
            double life;
            // life is the reciprocal of the rate, so rate 0.25 gives 4. A rate of 0 gives positive
            // infinity, which passes the next test and is then rejected by the rate check after
            // it.
            life = 1 / System.Convert.ToDouble(rate);
            // test if period uses coefficient specific to life.
            if (0 < life && life < 1 || 1 < life && life < 2 || 2 < life && life < 3 || 4 < life && life < 5)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Basis 2 is refused on top of the 0..4 range check, and a purchase date after the
            // first period end is rejected.
            if (purchaseDate > firstPeriod || basis < 0 || basis > 4 || 0 >= rate || 2 == basis)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            CalcError error;
            error = context.Error;
            // Cost, salvage and period are not checked here. They go to FinanceMath.aj with period
            // and basis truncated to int, and any error it reports through the local is copied to
            // the context.
            double result = FinanceMath.aj(ref error, cost, purchaseDate, firstPeriod, salvage, (int)period, rate, (int)basis);
            context.Error = error;
            return result;
        }
    }

    class AmortizationLinear : NumberFunction
    {
        public AmortizationLinear() : base(new string[] { "AMORLINC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                  new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double cost = args.GetNumberAt(context, 0);
            double purchaseDate = args.GetNumberAt(context, 1);
            double firstPeriod = args.GetNumberAt(context, 2);
            double salvage = args.GetNumberAt(context, 3);
            double period = args.GetNumberAt(context, 4);
            double rate = args.GetNumberAt(context, 5);
            double basis = args.GetNumberAt(context, 6);

            // Salvage above cost and a purchase date after the first period end are rejected
            // before basis and rate are checked, all with #NUM!.
            if (cost < salvage)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            if (purchaseDate > firstPeriod)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // As in AMORDEGRC, basis 2 and a non-positive rate are refused, but no life-range test
            // is made here.
            if (basis < 0 || basis > 4 || 0 >= rate || 2 == basis)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            CalcError error;
            error = context.Error;
            double result = FinanceMath.ai(ref error, cost, purchaseDate, firstPeriod, salvage, (int)period, rate, (int)basis);
            context.Error = error;
            return result;
        }

    }

    class CouponDaysBeforeSettlement : NumberFunction
    {
        public CouponDaysBeforeSettlement() : base(new string[] { "COUPDAYBS" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            // All six coupon functions share this validation: basis 0..4, frequency exactly 1, 2
            // or 4, and settlement strictly before maturity.
            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Both serial dates are converted to DateTime and frequency and basis are truncated to
            // int before FinancialMath.o is called; its value is returned as is.
            return FinancialMath.o(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency, (int)basis);
        }
    }

    class CouponDays : NumberFunction
    {
        public CouponDays() : base(new string[] { "COUPDAYS" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Same inputs as COUPDAYBS, handed to FinancialMath.p instead.
            return FinancialMath.p(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency, (int)basis);
        }
    }

    class CouponDaysNextCoupon : NumberFunction
    {
        public CouponDaysNextCoupon() : base(new string[] { "COUPDAYSNC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            return FinancialMath.q(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency, (int)basis);
        }
    }

    class CouponNextDate : NumberFunction
    {
        public CouponNextDate() : base(new string[] { "COUPNCD" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Basis is validated above but not passed on; FinancialMath.r receives only the two
            // dates and the frequency. COUPNUM and COUPPCD below call s and t the same way.
            return FinancialMath.r(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency);
        }
    }

    class CouponNumber : NumberFunction
    {
        public CouponNumber() : base(new string[] { "COUPNUM" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            return FinancialMath.s(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency);
        }
    }

    class CouponPreviousDate : NumberFunction
    {
        public CouponPreviousDate() : base(new string[] { "COUPPCD" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double frequency = args.GetNumberAt(context, 2); // frequency
            double basis = args.GetNumberAt(context, 3); // basis

            if (basis < 0 || basis > 4 || (frequency != 1 && frequency != 2 && frequency != 4) ||
                 settlement >= maturity)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            return FinancialMath.t(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)frequency);
        }
    }

    class CumulativeInterest : NumberFunction
    {
        public CumulativeInterest() : base(new string[] { "CUMIPMT" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                          new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0); // rate 
            double periods = args.GetNumberAt(context, 1); // nper
            double presentValue = args.GetNumberAt(context, 2); // pv
            double startPeriod = args.GetNumberAt(context, 3); // start_period
            double endPeriod = args.GetNumberAt(context, 4); // end_period
            double type = args.GetNumberAt(context, 5); // type

            // start_period must be at least 1 and no later than end_period, which may not exceed
            // nper. Rate, nper and pv must be positive and type exactly 0 or 1. These checks see
            // the raw doubles, so a start of 1.5 passes and becomes 1 in the int cast.
            if (startPeriod < 1 || endPeriod < startPeriod || rate <= 0 || endPeriod > periods || periods <= 0 || presentValue <= 0 ||
                type != 0 && type != 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return FinanceMath.ah(rate, (int)periods, presentValue, (int)startPeriod, (int)endPeriod, (int)type);
        }
    }

    class CumulativePrincipal : NumberFunction
    {
        public CumulativePrincipal() : base(new string[] { "CUMPRINC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                          new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0); // rate 
            double periods = args.GetNumberAt(context, 1); // nper
            double presentValue = args.GetNumberAt(context, 2); // pv
            double startPeriod = args.GetNumberAt(context, 3); // start_period
            double endPeriod = args.GetNumberAt(context, 4); // end_period
            double type = args.GetNumberAt(context, 5); // type

            // Same validation as CUMIPMT; the two functions differ only in calling FinanceMath.ag
            // instead of ah.
            if (startPeriod < 1 || endPeriod < startPeriod || rate <= 0 || endPeriod > periods || periods <= 0 || presentValue <= 0 ||
                type != 0 && type != 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return FinanceMath.ag(rate, (int)periods, presentValue, (int)startPeriod, (int)endPeriod, (int)type);
        }
    }

    class DecliningBalance : NumberFunction
    {
        public DecliningBalance() : base(new string[] { "DB" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 12d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double cost = args.GetNumberAt(context, 0);
            double salvage = args.GetNumberAt(context, 1);
            double life = args.GetNumberAt(context, 2);
            double period = args.GetNumberAt(context, 3);
            double month = args.GetNumberAt(context, 4);

            // a partial first year allows one period beyond the life
            int lastPeriod = (int)life + (month < 12 ? 1 : 0);

            // With month 12 the last valid period equals the truncated life; with month 6 and life
            // 10 it is 11. Month must be 1..12, cost non-negative, and life and period at least 1.
            if (cost < 0 || life < 1 || period < 1 || lastPeriod < period || month < 1 || 12 < month)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Zero cost returns 0 before the rate formula, which would otherwise divide salvage by
            // zero.
            if (cost == 0)
            {
                return 0;
            }

            // rate rounded to three decimal places
            double rate = Math.Round(1 - Math.Pow(salvage / cost, 1 / life), 3);

            // The loop replays every period up to the requested one, because each amount depends
            // on the total already taken; only the last amount computed is returned.
            double total = 0;
            double depreciation = 0;
            for (int i = 1; i <= period; i++)
            {
                // The first period is prorated by month/12. With cost 1000, salvage 100 and life
                // 10, the rate is 1 - 0.1^0.1 = 0.2057, rounded to 0.206, so month 12 yields 206
                // and month 6 yields 103.
                if (i == 1)
                {
                    depreciation = (cost * rate * month / 12);
                }
                else if (i == (life + 1))
                {
                    // The extra period after the life, reachable only when month < 12, takes the
                    // remaining (12 - month)/12 of a full period's amount on the balance not yet
                    // depreciated.
                    depreciation = (cost - total) * rate * (12 - month) / 12;
                }
                else
                {
                    // Other periods apply the rate to the balance not yet depreciated. In the
                    // example above, period 2 gives (1000 - 206) * 0.206 = 163.564.
                    depreciation = (cost - total) * rate;
                }
                total += depreciation;
            }
            return depreciation;
        }
    }

    class DoubleDecliningBalance : NumberFunction
    {
        public DoubleDecliningBalance() : base(new string[] { "DDB" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                         new Operand(ArgumentValueFlags.Number, 2d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double cost = args.GetNumberAt(context, 0);
            double salvage = args.GetNumberAt(context, 1);
            double life = args.GetNumberAt(context, 2);
            double period = args.GetNumberAt(context, 3);
            double factor = args.GetNumberAt(context, 4);

            double total = 0;
            double depreciation = 0;
            // Period may not exceed life and factor must be positive; salvage has no bound here
            // and is handled next.
            if (life <= 0 || cost < 0 || life < period || factor <= 0 || period <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // When salvage is at or above cost nothing may be depreciated, so 0 is returned
            // without an error.
            if (cost <= salvage)
            {
                return 0;
            }
            // Each pass applies factor/life to the remaining book value and caps it so the total
            // never exceeds cost minus salvage. Cost 1000, salvage 100, life 5 and factor 2 give
            // 400, then 240, then 144. Because i is an int compared with a double, a period of 2.5
            // runs two passes.
            for (int i = 1; i <= period; i++)
            {
                depreciation = (cost - total) * (factor / life);
                depreciation = Math.Min(depreciation, cost - total - salvage);
                total += depreciation;
            }
            return depreciation;
        }
    }

    class Discount : NumberFunction
    {
        public Discount() : base(new string[] { "DISC" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0);
            double maturity = args.GetNumberAt(context, 1);
            double price = args.GetNumberAt(context, 2);
            double redemption = args.GetNumberAt(context, 3);
            double basis = args.GetNumberAt(context, 4);

            double yearbasis, fraction;

            // check errors
            if (settlement - maturity >= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Price and redemption must be positive and basis 0..4; these checks run before either
            // date helper is called.
            if (price <= 0 || redemption <= 0 || basis < 0 || 4 < basis)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // FinancialMath.h is evaluated before FinanceMath.ak, but its value is only checked
            // after the ak error has been handled.
            yearbasis = FinancialMath.h(DateConverter.ToDateTime(settlement), (int)basis);
            CalcError error = context.Error;
            // extrapolate into days for datediff
            fraction = FinanceMath.ak(ref error, DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)basis);
            context.Error = error;
            if (context.Error != 0)
                return 0;

            // Requiring a positive fraction and year basis keeps the division below finite and
            // positive.
            if (fraction <= 0 || yearbasis <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // The discount relative to redemption is scaled by yearbasis/fraction: price 97,
            // redemption 100, yearbasis 360 and fraction 90 give 0.03 * 4 = 0.12.
            return ((redemption - price) / redemption) * (yearbasis / fraction);
        }
    }

    class DollarDecimal : NumberFunction
    {
        public DollarDecimal() : base(new string[] { "DOLLARDE" })  
        { 
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double fractionalDollar = args.GetNumberAt(context, 0); // fractional dollar
            double fraction = args.GetNumberAt(context, 1); // denominator of the fraction

            // A zero denominator gives #DIV/0! and a negative one gives #NUM!. A fractional
            // denominator is not truncated.
            if (fraction == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }
            if (fraction < 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Truncating toward zero keeps the sign on both parts, so -1.02 splits into -1 and
            // -0.02.
            double integerPart = (fractionalDollar < 0) ? Math.Ceiling(fractionalDollar) : Math.Floor(fractionalDollar); // integer part of the dollar
            double remainder = fractionalDollar - integerPart; // remainder
            // power is the smallest power of ten not below the denominator: 16 gives 10^2 = 100, 8
            // gives 10, 10 gives 10 itself and 1 gives 1.
            double power = Math.Pow(10, Math.Ceiling(Math.Log10(fraction))); // power of the denominator
            // The digits after the point are read as a numerator over the denominator: 1.02 with
            // 16 gives 1 + 0.02 * 100 / 16 = 1.125, and -1.02 gives -1.125.
            return integerPart + remainder * power / fraction;
        }
    }

    class DollarFraction : NumberFunction
    {
        public DollarFraction() : base(new string[] { "DOLLARFR" })  
        { 
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double decimalDollar = args.GetNumberAt(context, 0); // dollar to be expressed as a fraction
            double fraction = args.GetNumberAt(context, 1); // denominator of the fraction

            if (fraction == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }
            if (fraction < 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            double integerPart = (decimalDollar < 0) ? Math.Ceiling(decimalDollar) : Math.Floor(decimalDollar); // integer part of the dollar
            double remainder = decimalDollar - integerPart; // decimal remainder
            double power = Math.Pow(10, Math.Ceiling(Math.Log10(fraction))); // power of the denominator
            // Reverses DOLLARDE: 1.125 with 16 gives 1 + 0.125 * 16 / 100 = 1.02.
            return integerPart + (remainder * fraction) / power;
        }
    }

    class Duration : NumberFunction
    {
        public Duration() : base(new string[] { "DURATION" })  
        { 
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double coupon = args.GetNumberAt(context, 2); // coupon rate
            double yield = args.GetNumberAt(context, 3); // yield
            double frequency = args.GetNumberAt(context, 4); // frequency
            double basis = args.GetNumberAt(context, 5); // basis

            // Settlement and maturity are compared by their floors, so two times on the same day
            // count as equal and are rejected. The raw serial numbers, not DateTime values, go to
            // FinancialMath.x.
            if (basis < 0 || basis > 4 ||
                 (frequency != 1 && frequency != 2 && frequency != 4) ||
                 Math.Floor(settlement) >= Math.Floor(maturity))
            {
                context.Error = CalcError.Num;
                return 0;
            }
            return FinancialMath.x(settlement, maturity, coupon, yield, (int)frequency, (int)basis);
        }
    }

    class EffectiveRate : NumberFunction
    {
        public EffectiveRate() : base(new string[] { "EFFECT" }) 
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double nominalRate = args.GetNumberAt(context, 0); // nominal
            double periods = args.GetNumberAt(context, 1); // no of periods in 1 year

            // The period count is not truncated, so 2.5 periods is accepted; any count below 1 is
            // rejected.
            if (nominalRate <= 0 ||
                 periods < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Compounds nominal/periods over the periods: nominal 0.12 with 4 periods gives 1.03^4
            // - 1 = 0.1255.
            return Math.Pow(1 + nominalRate/periods, periods) - 1;
        }
    }

    class FutureValue : NumberFunction
    {
        public FutureValue() : base(new string[] { "FV" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
            new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0);
            double periods = args.GetNumberAt(context, 1);
            double payment = args.GetNumberAt(context, 2);
            double presentValue = args.GetNumberAt(context, 3);
            double type = args.GetNumberAt(context, 4);

            // Any non-zero type counts as 1, which multiplies the payment part by (1 + rate)
            // below.
            if (type != 0)
                type = 1;

            // With no interest the balance is the sum of payments plus present value, negated;
            // this branch also avoids the division by rate below.
            if (rate == 0)
            {
                return -(payment * periods + presentValue);
            }
            // Rate 0.01, 12 periods, payment -100, present value 0 and type 0 give (1.01^12 -
            // 1)/0.01 = 12.6825, so the result is 1268.25. Type 1 multiplies that payment part by
            // 1.01.
            double result = -(presentValue * Math.Pow(1 + rate, periods)
                + payment * (1 + rate * type) * (Math.Pow(1 + rate, periods) - 1) / rate);
            CalcError error;
            error = context.Error;
            // Passes the result through ArgPreparer.CheckResult (a NaN or infinite value gives #NUM!);
            // its error is copied to the context.
            double checkedResult = ArgPreparer.CheckResult(ref error, result);
            context.Error = error;
            return checkedResult;
        }
    }

    class FutureValueSchedule : NumberFunction
    {
        public FutureValueSchedule() : base(new string[] { "FVSCHEDULE" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Value));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double principal = args.GetNumberAt(context, 0); // principal
            CalcReferenceBase schedule = args.EvaluateAt(context, 1); // array containing Percentages/rates

            // A null schedule throws instead of setting an error value.
            if (schedule == null)
                throw new ArgumentException("arr");
            // A single-area schedule is walked cell by cell and compounded one rate at a time, and
            // any non-number cell reached gives #VALUE!. Principal 1000 with 0.09, 0.11 and 0.1
            // gives 1000 * 1.09 * 1.11 * 1.1 = 1330.89.
            if (schedule.HasSingleArea)
            {
                schedule.Reset();
                while (schedule.IsNumericValue())
                {
                    CalcValue value = schedule.GetValue();
                    if (value.RawType != ValueKind2.Number)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                    principal *= 1 + value.NumberValue;
                }
            }
            else
            {
                // Otherwise one value is read with GetValue and applied once.
                CalcValue value = schedule.GetValue();
                if (value.RawType != ValueKind2.Number)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }
                principal *= 1 + value.NumberValue;
            }
            return principal;
        }
    }

    class InterestRate : NumberFunction
    {
        public InterestRate() : base(new string[] { "INTRATE" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double investment = args.GetNumberAt(context, 2); // investment
            double redemption = args.GetNumberAt(context, 3); // redemption
            double basis = args.GetNumberAt(context, 4); // basis

            // All argument checks happen before any date helper is called: settlement must precede
            // maturity, investment and redemption must be positive, and basis must be 0..4.
            if (settlement - maturity >= 0 || investment <= 0 || redemption <= 0 || basis < 0 || 4 < basis)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            double yearbasis, fraction;
            CalcError error;
            error = context.Error;
            // extrapolate into days for datediff
            fraction = FinanceMath.ak(ref error, DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), (int)basis);
            context.Error = error;
            if (context.Error != 0)
                return 0;

            // get basis
            yearbasis = FinancialMath.h(DateConverter.ToDateTime(settlement), (int)basis);

            if (fraction <= 0 || yearbasis <= 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Same scaling as DISC but relative to the investment: 1000 growing to 1020 with
            // yearbasis 360 and fraction 180 gives 0.02 * 2 = 0.04.
            return ((redemption - investment) / investment) * (yearbasis / fraction);
        }
    }

    class InterestPayment : NumberFunction
    {
        public InterestPayment() : base(new string[] { "IPMT" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
            new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false),
            new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0);
            double period = args.GetNumberAt(context, 1);
            double periods = args.GetNumberAt(context, 2);
            double presentValue = args.GetNumberAt(context, 3);
            double futureValue = args.GetNumberAt(context, 4);
            double type = args.GetNumberAt(context, 5);

            // period must be at least 1 and below periods + 1, so period 12.5 is allowed with 12
            // periods. Rate and type are not range-checked.
            if (period < 1 || period >= periods + 1 || periods < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // FinancialMath.z receives the full argument set. Its value, named payment, is then
            // combined with presentValue and the period index by FinancialMath.ac.
            double payment = FinancialMath.z(rate, periods, presentValue, futureValue, (int)type);
            // The cast truncates, so a type of 0.5 takes this branch, while any other non-zero
            // type takes the branch below.
            if ((int)type == 0)
                return FinancialMath.ac(presentValue, payment, rate, period - 1);
            // With payments at the start of a period, the first payment carries no interest.
            return period >= 2 ? FinancialMath.ac(presentValue + payment, payment, rate, period - 2) : 0;
        }
    }

    class InternalRateOfReturn : NumberFunction
    {
        public InternalRateOfReturn() : base(new string[] { "IRR" })
        {
            FixedArguments = new OperandList(
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Number, 0.10, false, false));
            IsRangeResult = true;
        }

        /// <summary>
        /// IRR criteria: at least one negative and one positive value.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase range = args.EvaluateAt(context, 0); // values
            double guess = args.GetNumberAt(context, 1); // guess to start from

            SolverState state;

            // SolverState is a local struct passed by ref, so every field must be assigned before
            // FinancialMath.ad receives it.
            state.Low = 0;
            state.High = 0;
            state.NegativePoint = 0;
            state.HasNegative = false;
            state.NegativeValue = 0;
            state.PositivePoint = 0;
            state.HasPositive = false;
            state.PositiveValue = 0;
            state.Tolerance = 0;
            state.Result = 0;

            FinancialMath.ad(ref state); // default solver settings

            // A guess outside -1..1 is replaced by the same 0.10 given as the operand value in the
            // constructor.
            if (Math.Abs(guess) > 1)
            {
                guess = 0.10;
            }

            // array is empty return error
            int count = range.CountCells(CriteriaTypeFlags.All);
            // Multi-area ranges and ranges with fewer than two cells of any kind fail before any
            // value is read.
            if (!range.HasSingleArea || count < 2)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Numbers keep their order; interior zeros stay so later flows keep their period
            // positions, and only leading and trailing zeros are trimmed afterwards.
            List<double> numbers = new List<double>();
            bool foundpositive = false;
            bool foundnegative = false;
            int index = 0;
            double value = 0;
            int firstNonZeroIdx = -1;
            int lastNonZeroIdx = 0;
            // skim values
            range.Reset();
            while (range.IsNumericValue())
            {
                CalcValue cell = range.GetValue();
                // An error cell stops the scan and its own error becomes the context error. Cells
                // that are neither errors nor numbers are skipped without taking an index.
                if (cell.RawType == ValueKind2.Error)
                {
                    context.Error = cell.ErrorValue;
                    return 0;
                }
                if (cell.RawType == ValueKind2.Number)
                {
                    value = cell.NumberValue;
                    // For {0, -100, 60, 70, 0}, firstNonZeroIdx ends at 1 and lastNonZeroIdx at 4
                    // (one past the last non-zero), so the trim below keeps {-100, 60, 70}.
                    if (value != 0)
                    {
                        lastNonZeroIdx = index + 1; // needed to trim tail 0's
                        if (firstNonZeroIdx == -1) firstNonZeroIdx = index; // needs to trim head 0's
                    }

                    numbers.Add(value);
                    if (value > 0)
                        foundpositive = true;
                    if (value < 0)
                        foundnegative = true;
                    ++index;
                }
            }

            // need to trim the array from the pos of first non zero till the the last non zero value to avoid problems
            double[] values = numbers.Skip(firstNonZeroIdx).Take(lastNonZeroIdx - firstNonZeroIdx).ToArray();

            // if not enough values, irr can't run.
            if (!foundnegative || !foundpositive || values.Length < 2)
            {
                // All-zero input never sets either sign flag, so it lands here whatever the trim
                // produced.
                context.Error = CalcError.Num;
                return 0;
            }

            // On success the solver leaves the rate in state.Result. If it fails to converge, the
            // result is #NUM!.
            if (FinanceMath.ac(ref state, values, guess))
                return state.Result;

            context.Error = CalcError.Num;
            return 0;
        }
    }

    class InterestPaymentSchedule : NumberFunction
    {
        public InterestPaymentSchedule() : base(new string[] { "ISPMT" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0);
            double period = args.GetNumberAt(context, 1);
            double periods = args.GetNumberAt(context, 2);
            double presentValue = args.GetNumberAt(context, 3);

            // prereq to avoid division by 0 err.
            if (periods == 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }
            // Only a zero period count is checked. Rate 0.1, period 1, 4 periods and present value
            // 1000 give 1000 * 0.1 * (0.25 - 1) = -75, and the last period gives 0.
            return presentValue*rate*((period/periods)-1);
        }
    }

    class ModifiedDuration : NumberFunction
    {
        public ModifiedDuration() : base(new string[] { "MDURATION" })  { 
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double coupon = args.GetNumberAt(context, 2); // coupon rate
            double yield = args.GetNumberAt(context, 3); // yield
            double frequency = args.GetNumberAt(context, 4); // frequency
            double basis = args.GetNumberAt(context, 5); // basis
            // Only settlement after maturity is rejected, so equal dates pass, unlike DURATION's
            // floor comparison. The serial numbers go to FinanceMath.y unconverted.
            if (basis < 0 || basis > 4 ||
                 (frequency != 1 && frequency != 2 && frequency != 4) ||
                 (settlement - maturity) > 0)
            {
                context.Error = CalcError.Num;
                return 0;
            }

           return FinanceMath.y(settlement, maturity, coupon, yield, (int)frequency, (int)basis);
        }
    }

    class ModifiedInternalRateOfReturn : NumberFunction
    {
        public ModifiedInternalRateOfReturn() : base(new string[] { "MIRR" })
        {
            FixedArguments = new OperandList(
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number));
            IsRangeResult = true;
        }

        /// <summary>
        /// MIRR criteria: at least one negative and one positive value.
        /// </summary>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase range = args.EvaluateAt(context, 0 /*values*/);
            double financeRate = args.GetNumberAt(context, 1 /*finance rate*/);
            double reinvestRate = args.GetNumberAt(context, 2 /*reinvest rate*/);

            int positiveCount = 0;
            int negativeCount = 0;

            double count = 0;
            double positiveSum = 0;
            double negativeSum = 0;

            // An error already present on the context ends evaluation before the range is
            // inspected.
            if (context.Error != 0)
            {
                return 0;
            }
            if (range == null)
            {
                throw new ArgumentException("arr");
            }
            // process arr
            else if (!range.HasSingleArea)
            {
                // A multi-area range gives #DIV/0! here, not #NUM!.
                context.Error = CalcError.Div0;
                return 0;
            }
            // Any error the range reports through GetError(true) replaces the context error and
            // ends evaluation.
            context.Error = range.GetError(true);
            if (context.Error != 0)
                return 0;

            int cellCount = range.CountCells(CriteriaTypeFlags.All);
            // The array is sized by all cells, but only the numbers TryGetNumber yields are
            // stored, in order; count below limits the loop to those entries.
            double[] values = new double[cellCount];
            int valueIdx = 0;
            range.Reset();

            while (range.TryGetNumber(out double number))
            {
                values[valueIdx++] = number;

                // Zero counts as positive, so it is discounted at the reinvest rate.
                if (number >= 0)
                    ++positiveCount;
                else
                    ++negativeCount;
            }

            count = negativeCount + positiveCount;
            // Each flow is discounted to period 0, positives at reinvestRate and negatives at
            // financeRate. With {-100, 60, 70}, finance 0.1 and reinvest 0.12, negativeSum is -100
            // and positiveSum is 60/1.12 + 70/1.2544 = 109.375.
            for (int i = 0; i < count; i++)
            {
                double value = values[i];
                if (value >= 0)
                    positiveSum += value / Math.Pow(1 + reinvestRate, i);
                else
                    negativeSum += value / Math.Pow(1 + financeRate, i);
            }

            // Both sums must be non-zero, meaning both signs occurred, and reinvestRate must
            // exceed -1; otherwise the result is #DIV/0!.
            if (negativeSum == 0 || positiveSum == 0 || reinvestRate <= -1)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Compounds the positive sum to the end and takes the (count - 1)th root of its ratio
            // to the negative sum. Continuing the example, 109.375 * 1.12^3 / (100 * 1.12) =
            // 1.372, whose square root minus 1 is about 0.1713.
            return Math.Pow((-positiveSum * Math.Pow(1 + reinvestRate, count) / (negativeSum * (1 + reinvestRate))), 1 / (count - 1)) - 1;
        }
    }

    class NominalRate : NumberFunction
    {
        public NominalRate() : base(new string[] { "NOMINAL" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double effectRate = args.GetNumberAt(context, 0);
            double periods = args.GetNumberAt(context, 1);

            if (effectRate <= 0 ||
                periods < 1)
            {
                context.Error = CalcError.Num;
                return 0;
            }
            // Reverses EFFECT: 0.1255088 with 4 periods gives 4 * (1.1255088^0.25 - 1) = 4 * 0.03
            // = 0.12.
            return periods * (Math.Pow(1 + effectRate, 1 / periods) - 1);
        }
    }

    class NumberOfPeriods : NumberFunction
    {
        public NumberOfPeriods() : base(new string[] { "NPER" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number, 0d, false, false), 
                new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

       protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0); // rate
            double payment = args.GetNumberAt(context, 1);
            double presentValue = args.GetNumberAt(context, 2);
            double futureValue = args.GetNumberAt(context, 3);
            double type = args.GetNumberAt(context, 4);

          
            // Any non-zero type counts as 1.
            if (type != 0)
                type = 1;

            if (rate == 0)
            {
                // With zero rate the answer is the amount to cover divided by each payment, so a
                // zero payment has no answer and gives #DIV/0!.
                if (payment == 0)
                {
                    context.Error = CalcError.Div0;
                    return 0;
                }
                return -(presentValue + futureValue) / payment;
            }

            // A rate of -1 or less makes 1 + rate zero or negative, where Math.Log gives negative
            // infinity or NaN.
            if (rate <= -1)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Rate 0.01, payment -100, present value 1000, future value 0 and type 0 give ln(-100
            // / (10 - 100)) / ln(1.01) = 0.10536 / 0.00995, about 10.59 periods.
            return Math.Log((payment * (1 + rate * type) 
                    - futureValue * rate) / (presentValue * rate + payment * (1 + rate * type)))
                    / Math.Log(1 + rate);
        }
    }

    class NetPresentValue : NumberFunction
    {
        public NetPresentValue() : base(new string[] { "NPV" })
        {
            // One fixed numeric rate is followed by any number of value arguments, which are
            // sliced off below as values.
            FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Number });
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double rate = args.GetNumberAt(context, 0); // discount rate
            ArgumentReader values = args.SliceFrom(1); // values
            // Calling NPV with only a rate throws rather than setting an error value.
            if (values == null ||
                values.Count < 1)
            {
                throw new ArgumentException("valueArray");
            }
            double total = 0;
            // period starts at 1, so the first value is discounted one full period: rate 0.1 with
            // values 100 and 100 gives 100/1.1 + 100/1.21 = 173.55.
            int period = 1;
            for (int j = 0; j < values.Count; j++)
            {
                CalcReferenceBase item = values.EvaluateAt(context, j);
                if (item.ValueCategory == ValueKind2.Error)
                {
                    context.Error = item.ErrorValue;
                    return 0;
                }
                // An item without a single area is converted to one number through
                // NumericExtensions.TryGetDouble and takes one period; a failed conversion returns
                // with the error it reports.
                if (!item.HasSingleArea)
                {
                    double number;
                    CalcError error = context.Error;
                    if (!NumericExtensions.TryGetDouble(ref error, item, out number))
                    {
                        context.Error = error;
                        return 0;
                    }
                    context.Error = error;
                    total += number / Math.Pow(1 + rate, period);
                    ++period;
                }
                else
                {
                    // Single-area items are walked cell by cell. Only number cells advance period,
                    // so other cells in a range do not shift later flows, while an error cell
                    // aborts with that error.
                    item.Reset();
                    while (item.IsNumericValue())
                    {
                        if (item.ValueCategory == ValueKind2.Number)
                        {
                            total += item.NumberValue / Math.Pow(1 + rate, period);
                            ++period;
                        }
                        else if (item.ValueCategory == ValueKind2.Error)
                        {
                            context.Error = item.ErrorValue;
                            return 0;
                        }
                    }
                }
            }
            return total;
        }
    }

    class OddFirstPeriodPrice : NumberFunction
    {
        public OddFirstPeriodPrice() : base(new string[] { "ODDFPRICE" })  { 
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number), 
                new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double issue = args.GetNumberAt(context, 2); // issue date
            double firstCoupon = args.GetNumberAt(context, 3); // 1st coupon date
            double rate = args.GetNumberAt(context, 4); // rate
            double yield = args.GetNumberAt(context, 5); // yield
            double redemption = args.GetNumberAt(context, 6); // redemption
            double frequency = args.GetNumberAt(context, 7); // frequency
            double basis = args.GetNumberAt(context, 8); // basis

            // invalidate errors
            if (basis < 0 || basis > 4 ||
                 (frequency != 1 && frequency != 2 && frequency != 4) ||
                 (issue - settlement > 0 ||
                 settlement - firstCoupon > 0 ||
                 firstCoupon - maturity > 0 ||
                 rate < 0 ||
                 yield < 0 ||
                 redemption <= 0))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Requires issue <= settlement <= firstCoupon <= maturity, non-negative rate and
            // yield, and positive redemption. All four dates are converted to DateTime for
            // FinancialMath.af, whose value is returned as is.
            return FinancialMath.af(DateConverter.ToDateTime(settlement), DateConverter.ToDateTime(maturity), DateConverter.ToDateTime(issue),
                            DateConverter.ToDateTime(firstCoupon), rate, yield, redemption, (int)frequency, (int)basis);
        }
    }

    class OddFirstPeriodYield : NumberFunction
    {
        public OddFirstPeriodYield() : base(new string[] { "ODDFYIELD" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 0d, false, false));
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double settlement = args.GetNumberAt(context, 0); // settlement date
            double maturity = args.GetNumberAt(context, 1); // maturity date
            double issue = args.GetNumberAt(context, 2); // issue date
            double firstCoupon = args.GetNumberAt(context, 3); // 1st coupon date
            double rate = args.GetNumberAt(context, 4); // rate
            double price = args.GetNumberAt(context, 5); // price
            double redemption = args.GetNumberAt(context, 6); // redemption
            double frequency = args.GetNumberAt(context, 7); // frequency
            double basis = args.GetNumberAt(context, 8); // basis
            // The first solve always starts from 0.1; this function takes no guess argument.
            double guess = 0.1; // contain initial guess

            // invalidate errors
            if (basis < 0 || basis > 4 ||
                 (frequency != 1 && frequency != 2 && frequency != 4) ||
                 (issue - settlement > 0 ||
                 settlement - firstCoupon > 0 ||
                 firstCoupon - maturity > 0 ||
                 rate < 0 ||
                 price <= 0 ||
                 redemption <= 0))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // solver state
            SolverState state;

            // As in IRR, the struct must be fully assigned before it is passed by ref.
            state.Low = 0;
            state.High = 0;
            state.NegativePoint = 0;
            state.HasNegative = false;
            state.NegativeValue = 0;
            state.PositivePoint = 0;
            state.HasPositive = false;
            state.PositiveValue = 0;
            state.Tolerance = 0;
            state.Result = 0;

            FinancialMath.ad(ref state);
            // The bounds left by FinancialMath.ad are clamped into 0..1000, so the low bound is
            // never negative and the doubling loop below stops by 1000.
            state.Low = Math.Max(state.Low, 0);
            state.High = Math.Min(state.High, 1000);

            // convert the dates once
            DateTime settlementDate = DateConverter.ToDateTime(settlement);
            DateTime maturityDate = DateConverter.ToDateTime(maturity);
            DateTime issueDate = DateConverter.ToDateTime(issue);
            DateTime firstCouponDate = DateConverter.ToDateTime(firstCoupon);

            // Validation matches ODDFPRICE except that price replaces yield and must be positive.
            // A false result from FinanceMath.e skips the remaining solver calls and gives #NUM!.
            bool found = FinanceMath.e(ref state, settlementDate, maturityDate, issueDate, firstCouponDate, rate, price, redemption, (int)frequency, (int)basis, guess);

            if (found)
            {
                // Steps the guess up by doubling, from 1e-10 until it reaches the solver's upper
                // bound state.High, with each call updating the state. With state.High capped at 1000,
                // that is about 44 steps.
                for (guess = 1e-10; guess < state.High; guess *= 2)
                    FinanceMath.h(ref state, settlementDate, maturityDate, issueDate, firstCouponDate, rate, price, redemption, (int)frequency, (int)basis, guess);

                // The final solve runs only after the first attempt succeeded and the doubling
                // pass has run. Its result decides between returning state.Result and giving #NUM!.
                found = FinanceMath.q(ref state, settlementDate, maturityDate, issueDate, firstCouponDate, rate, price, redemption, (int)frequency, (int)basis);
            }

            if (!found)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return state.Result;
        }
    }

}
